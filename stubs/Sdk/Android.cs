// Stand-in for Unity's Android bridge (UnityEngine.AndroidJavaClass / AndroidJavaObject) and the
// game's Java activity behind it.
// This is a stand-in: the only Java object is the share activity,
// AndroidJavaClass("...UnityPlayerCustomActivity").GetStatic<AndroidJavaObject>("currentActivity").
// Its IntentShare prints the share and, when a callback waits, sends CallBackAndroid to the
// UtilityManager object as the activity does through UnitySendMessage.
using System;
using System.IO;

namespace UnityEngine
{
	public class AndroidJavaClass
	{
		private readonly string className;

		public AndroidJavaClass(string className)
		{
			this.className = className;
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			if (fieldName == "currentActivity" && className.EndsWith("UnityPlayerCustomActivity") && typeof(FieldType) == typeof(AndroidJavaObject))
			{
				return (FieldType)(object)new AndroidJavaObject();
			}
			throw new NotSupportedException("AndroidJavaClass stand-in: no static " + fieldName + " of " + className);
		}
	}

	public class AndroidJavaObject
	{
		internal AndroidJavaObject()
		{
		}

		/// <summary>
		/// IntentShare(int id (0 Twitter, 1 Facebook), string message, string imagePath, bool hasCallback).
		/// </summary>
		public void Call(string methodName, params object[] args)
		{
			if (methodName != "IntentShare")
			{
				throw new NotSupportedException("AndroidJavaObject stand-in: no method " + methodName);
			}
			int id = (int)args[0];
			string message = (string)args[1];
			string imagePath = (string)args[2];
			bool hasCallback = (bool)args[3];

			string target = (id == 0) ? "Twitter" : (id == 1) ? "Facebook" : "share" + id;
			Console.WriteLine("[share] " + target
				+ " message=" + (message ?? string.Empty).Replace("\r", "").Replace("\n", "\\n")
				+ " image=" + imagePath
				+ " exists=" + (!string.IsNullOrEmpty(imagePath) && File.Exists(imagePath)));

			if (hasCallback)
			{
				GameObject utilityManager = GameObject.Find("UtilityManager");
				if (utilityManager != null)
				{
					utilityManager.SendMessage("CallBackAndroid");
				}
			}
		}
	}
}
