/*
 * Shares a message, and optionally a screenshot, to Twitter or Facebook by calling IntentShare on
 * the Android activity held in currentActivity. twitter and facebook set IsEnable to true and hand
 * any callback to UtilityManager. They then pass a target ID, text, image path and a has-callback
 * flag to android_share. IsEnable returns to false only when native code calls _CompleteCallback.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using AOT;

namespace Solleren
{
	/// <summary>
	/// SNS投稿.
	/// </summary>
	public class SocialPost
	{
		/***********************************/
		/// <summary>
		/// 投稿先.
		/// </summary>
		const int TWITTER_ID = 0;
		/// <summary>
		/// These IDs go as the first IntentShare argument and select the share target on the Java
		/// side.
		/// </summary>
		const int FACEBOOK_ID = 1;
		/***********************************/

		/***********************************/
		/// <summary>
		/// ポストコールバック.
		/// </summary>
		public delegate void Callback();
		public delegate void CompleteCallback();
		/***********************************/

		/***********************************/
		[DllImport ("__Internal")]
		private static extern void twitter_ (string message, CompleteCallback completecallback);
		[DllImport ("__Internal")]
		private static extern void twitterCallBack_ (string message, Callback callback, CompleteCallback completecallback);

		[DllImport ("__Internal")]
		private static extern void twitterImage_ (string message, byte[] imageBuffer, uint imageBufferLength, CompleteCallback completecallback);
		[DllImport ("__Internal")]
		private static extern void twitterImageCallBack_ (string message, byte[] imageBuffer, uint imageBufferLength, Callback callback, CompleteCallback completecallback);

		[DllImport ("__Internal")]
		private static extern void facebook_ (string facebookURL, CompleteCallback completecallback);
		[DllImport ("__Internal")]
		private static extern void facebookCallBack_ (string facebookURL, Callback callback, CompleteCallback completecallback);

		[DllImport ("__Internal")]
		private static extern void facebookImage_ (byte[] imageBuffer, uint imageBufferLength, CompleteCallback completecallback);
		[DllImport ("__Internal")]
		private static extern void facebookImageCallBack_ (byte[] imageBuffer, uint imageBufferLength, Callback callback, CompleteCallback completecallback);
		/***********************************/

		/***********************************/
		private static AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.velnozo.lib.UnityPlayerCustomActivity");
		/// <summary>
		/// Both fields are created during type initialization, so the first use of this class
		/// fetches the activity object.
		/// </summary>
		private static AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
		/*****************************/

		public static bool IsEnable { get; set; }

		/// <summary>
		/// Ahead-of-time compiled platforms can pass only static methods marked with this attribute
		/// to native code as callbacks.
		/// </summary>
		[MonoPInvokeCallback(typeof(CompleteCallback))]
		public static void _CompleteCallback ()
		{
			IsEnable = false;
		}

		public static void twitter (string message, byte[] imageByte, Callback callback = null)
		{
			IsEnable = true;

			UtilityManager.instance.AndroidCallBack = callback;
			string imagePath = string.Empty;
			// Only whether imageByte is null matters here. The bytes themselves are not sent, so
			// the screenshot must already be written at ScreenShotFilePath. Without an image the
			// path stays empty.
			if (imageByte != null)
			{
				imagePath = UtilityManager.instance.ScreenShotFilePath;
			}

			android_share (TWITTER_ID, message, imagePath, callback);
		}

		public static void facebook (byte[] imageByte, Callback callback = null)
		{
			IsEnable = true;

			// Facebook gets this fixed link in the message slot instead of any text.
			string url = "http://app.example/app/r";

			UtilityManager.instance.AndroidCallBack = callback;
			string imagePath = string.Empty;
			if (imageByte != null)
			{
				imagePath = UtilityManager.instance.ScreenShotFilePath;
			}

			android_share (FACEBOOK_ID, url, imagePath, callback);
		}

		private static void android_share (int shareId, string message, string imagePath, Callback callback)
		{
			// The final argument tells IntentShare whether a callback was registered with
			// UtilityManager.
			if (callback == null)
			{
					currentActivity.Call ("IntentShare", shareId, message, imagePath, false);
			}
			else if (callback != null)
			{
				currentActivity.Call ("IntentShare", shareId, message, imagePath, true);
			}
		}
	}
}
