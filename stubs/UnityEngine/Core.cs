// Stand-in for Unity's static services and assets (Time, Screen, Input, Application, Debug,
// PlayerPrefs, Resources, textures and sprites, WWW, yield instructions, inspector attributes).
// Not Unity: plain code that does what the scripts rely on; the host sets its options.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Fixed at one thirtieth of a second, unlike Unity, which gives the time the last frame
		/// actually took.
		/// </summary>
		public static float deltaTime { get { return 1f / 30; } }
		public static float time { get; internal set; }
	}

	public enum ScreenOrientation { Portrait, AutoRotation }

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1080 by 1920 pixels whatever the display, unlike Unity, which reports the real
		/// screen size.
		/// </summary>
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
	}

	public enum TouchPhase { Began }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static readonly List<Touch> touches = new List<Touch>();
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		/// <summary>The host queues a touch (screen pixels) for the next frame.</summary>
		public static void QueueTouch(Vector2 screenPosition) { touches.Add(new Touch { position = screenPosition, phase = TouchPhase.Began }); }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "solleren");
		/// <summary>A host setting: NotReachable unless the host is started with --online.</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.NotReachable;
		/// <summary>A host setting (--net URL): every WWW request goes to this server instead, path kept.</summary>
		public static string NetRedirect { get; set; }

		/// <summary>
		/// Only prints the url, where Unity opens it in the browser or the app that handles it.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }

		/// <summary>The renderer is not rebuilt: writes a blank PNG of the screen's size.</summary>
		public static void CaptureScreenshot(string filename)
		{
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), Png.Blank(Screen.width, Screen.height));
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	/// <summary>A real store: one plain-text file (key, type, value a line) in persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		public static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (var line in File.ReadAllLines(FilePath))
					{
						var parts = line.Split('\t');
						if (parts.Length < 3) continue;
						string v = Unescape(string.Join("\t", parts.Skip(2)));
						if (parts[1] == "int") values[parts[0]] = int.Parse(v, CultureInfo.InvariantCulture);
						else values[parts[0]] = v;
					}
				return values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n"); }
		static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\\\", "\\"); }

		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static void DeleteAll() { Values.Clear(); }

		/// <summary>
		/// Only Save writes the file, so values set and not saved are lost when the process ends;
		/// Unity also writes preferences to disk when the application quits.
		/// </summary>
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			var sb = new StringBuilder();
			foreach (var pair in Values.OrderBy(p => p.Key, StringComparer.Ordinal))
			{
				string type = pair.Value is int ? "int" : "string";
				string v = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				sb.Append(pair.Key).Append('\t').Append(type).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString());
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public enum TextureFormat { RGB24 }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }
		public void Apply() { }
		/// <summary>Nothing is rendered: the pixels read stay blank.</summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
	}

	public static class ImageConversion
	{
		/// <summary>
		/// Always a blank PNG of the texture's size whatever its pixels, unlike Unity, which
		/// encodes the texture's contents.
		/// </summary>
		public static byte[] EncodeToPNG(this Texture2D tex) { return Png.Blank(tex.width, tex.height); }

		/// <summary>Takes the PNG's size from its header, as Unity resizes the texture to the image.</summary>
		public static bool LoadImage(this Texture2D tex, byte[] data)
		{
			// Only PNG data is accepted and no pixels are read; Unity's LoadImage also takes JPG
			// data.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			tex.width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			tex.height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; internal set; }
		/// <summary>
		/// The rect and pivot are ignored.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, objectName = "Sprite" };
		}
	}

	public class AsyncOperation
	{
	}

	/// <summary>Reads Resources/ beside the game's assembly; paths match without regard to case.</summary>
	public static class Resources
	{
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		static IEnumerable<string> Files
		{
			get { return Directory.Exists(Root) ? Directory.GetFiles(Root, "*", SearchOption.AllDirectories) : new string[0]; }
		}

		static string Relative(string file) { return Path.GetRelativePath(Root, file).Replace('\\', '/'); }
		static string WithoutExtension(string rel)
		{
			int slash = rel.LastIndexOf('/'), dot = rel.LastIndexOf('.');
			return dot > slash ? rel.Substring(0, dot) : rel;
		}

		static Object LoadFile(string file)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			if (file.EndsWith(".json", StringComparison.OrdinalIgnoreCase) || file.EndsWith(".txt", StringComparison.OrdinalIgnoreCase))
				return new TextAsset { text = File.ReadAllText(file), objectName = name };
			var tex = new Texture2D(1, 1) { objectName = name };
			tex.LoadImage(File.ReadAllBytes(file));
			return new Sprite { texture = tex, objectName = name };
		}

		public static Object Load(string path)
		{
			string file = Files.FirstOrDefault(f => string.Equals(WithoutExtension(Relative(f)), path, StringComparison.OrdinalIgnoreCase));
			return file == null ? null : LoadFile(file);
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string prefix = path.TrimEnd('/') + "/";
			return Files.Where(f => Relative(f).StartsWith(prefix, StringComparison.OrdinalIgnoreCase) || string.Equals(WithoutExtension(Relative(f)), path, StringComparison.OrdinalIgnoreCase))
				.OrderBy(f => Relative(f), StringComparer.Ordinal).Select(LoadFile).OfType<T>().ToArray();
		}

		/// <summary>
		/// Frees nothing, where Unity unloads the assets no longer in use.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	/// <summary>A real HTTP GET; the host's --net setting sends it to a server on this machine.</summary>
	public class WWW
	{
		readonly Task task;
		public string text { get; private set; } = "";
		public string error { get; private set; }
		// A poll while the request is pending takes up to one frame of real time, as a frame does in Unity.
		public bool isDone { get { return task.Wait(TimeSpan.FromSeconds(Time.deltaTime)); } }

		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public WWW(string url)
		{
			string target = url;
			if (!string.IsNullOrEmpty(Application.NetRedirect))
				target = Application.NetRedirect.TrimEnd('/') + new Uri(url).PathAndQuery;
			task = Fetch(target);
		}

		async Task Fetch(string target)
		{
			try
			{
				var response = await client.GetAsync(target).ConfigureAwait(false);
				text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception ex)
			{
				error = ex.Message;
			}
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame { }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class SpaceAttribute : Attribute
	{
		public SpaceAttribute() { }
	}
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		/// <summary>
		/// The bounds are dropped, unlike Unity's RangeAttribute, which keeps them as min and max.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}

	/// <summary>A blank (black) PNG of the given size.</summary>
	internal static class Png
	{
		public static byte[] Blank(int width, int height)
		{
			var ms = new MemoryStream();
			ms.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
			var ihdr = new byte[13];
			WriteInt(ihdr, 0, width);
			WriteInt(ihdr, 4, height);
			ihdr[8] = 8; ihdr[9] = 2;
			Chunk(ms, "IHDR", ihdr);
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			{
				var row = new byte[1 + width * 3];
				for (int y = 0; y < height; y++) z.Write(row);
			}
			Chunk(ms, "IDAT", raw.ToArray());
			Chunk(ms, "IEND", new byte[0]);
			return ms.ToArray();
		}

		static void WriteInt(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			WriteInt(head, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			s.Write(head);
			s.Write(data);
			uint crc = 0xffffffff;
			foreach (byte b in head.Skip(4).Concat(data))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xedb88320 : crc >> 1;
			}
			var tail = new byte[4];
			WriteInt(tail, 0, (int)~crc);
			s.Write(tail);
		}
	}
}
