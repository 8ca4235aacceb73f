// Stand-in for the Unity engine: Debug, Application, Screen, Input, PlayerPrefs, Caching, ColorUtility, Hash128 and the attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's static services as plain settable values. Debug writes each line, with its
	/// prefix, to standard output and to the logged event. Application's folders are made under
	/// dataRoot on first use rather than in the platform's own locations. PlayerPrefs and Caching
	/// keep their data as files under persistentDataPath. Unity reads the platform, the screen and
	/// the input from the device, while here the host sets them.
	/// </summary>
	public static class Debug
	{
		/// <summary>Receives every line written, with its "[warn] " / "[error] " prefix.</summary>
		public static event Action<string> logged;
		public static bool isDebugBuild { get; set; } = true;

		static void Write(string prefix, object message)
		{
			string line = prefix + (message == null ? "Null" : message.ToString());
			Console.Out.WriteLine(line);
			logged?.Invoke(line);
		}

		public static void Log(object message) { Write("", message); }
		/// <summary>
		/// The context object is ignored here; Unity's console uses it to highlight that object
		/// when the message is selected.
		/// </summary>
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("[warn] ", message); }
		public static void LogWarning(object message, Object context) { Write("[warn] ", message); }
		public static void LogError(object message) { Write("[error] ", message); }
		public static void LogError(object message, Object context) { Write("[error] ", message); }
		public static void LogException(Exception exception) { Write("[error] ", exception); }
		public static void LogException(Exception exception, Object context) { Write("[error] ", exception); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogFormat(Object context, string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarningFormat(string format, params object[] args) { Write("[warn] ", string.Format(format, args)); }
		public static void LogWarningFormat(Object context, string format, params object[] args) { Write("[warn] ", string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { Write("[error] ", string.Format(format, args)); }
		public static void LogErrorFormat(Object context, string format, params object[] args) { Write("[error] ", string.Format(format, args)); }
		public static void Assert(bool condition) { if (!condition) Write("[error] ", "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write("[error] ", message); }
		public static void Assert(bool condition, object message, Object context) { Assert(condition, message); }
		public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) Write("[error] ", string.Format(format, args)); }
		public static void Break() { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
		Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		static readonly HashSet<string> created = new HashSet<string>();

		/// <summary>The root of all the folders: $UNITY_DATA_ROOT, else {temp}/gameclient. Read on every access.</summary>
		public static string dataRoot
		{
			get
			{
				var env = Environment.GetEnvironmentVariable("UNITY_DATA_ROOT");
				return string.IsNullOrEmpty(env) ? Path.Combine(Path.GetTempPath(), "gameclient") : env;
			}
		}

		static string Folder(params string[] parts)
		{
			string path = Path.Combine(new[] { dataRoot }.Concat(parts).ToArray());
			lock (created)
				if (created.Add(path)) Directory.CreateDirectory(path);
			return path;
		}

		public static string dataPath { get { return Folder("data"); } }
		public static string streamingAssetsPath { get { return Folder("data", "StreamingAssets"); } }
		public static string persistentDataPath { get { return Folder("persistent"); } }
		public static string temporaryCachePath { get { return Folder("cache"); } }

		public static string version { get; set; } = "1.0.0";
		public static string productName { get; set; } = "gameclient";
		public static string identifier { get; set; } = "com.example.gameclient";
		/// <summary>
		/// Settable here and Android by default; in Unity it is read-only and names the platform
		/// the player runs on.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		/// <summary>
		/// These are fixed here: isEditor is always false and isPlaying always true, while in Unity
		/// both reflect whether the editor is running and is in play mode.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>The last URL given to OpenURL (nothing is opened).</summary>
		public static string lastOpenedURL { get; set; }
		/// <summary>
		/// Only records and logs the URL, whereas Unity opens it with the platform's handler.
		/// </summary>
		public static void OpenURL(string url)
		{
			lastOpenedURL = url;
			Debug.Log("[Application.OpenURL] " + url);
		}

		/// <summary>Set by Quit; the host decides what to do with it.</summary>
		public static bool quitRequested { get; set; }
		/// <summary>
		/// Only sets quitRequested; in a Unity player Quit shuts the application down.
		/// </summary>
		public static void Quit() { quitRequested = true; }
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		/// <summary>
		/// Width and height are settable here and default to a 750 by 1334 portrait screen; in
		/// Unity they are read-only and come from the display.
		/// </summary>
		public static int width { get; set; } = 750;
		public static int height { get; set; } = 1334;
		public static float dpi { get; set; } = 326f;
		public static bool fullScreen { get; set; } = true;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; } = true;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		/// <summary>
		/// Takes effect at once here; Unity applies a resolution change when the current frame
		/// ends.
		/// </summary>
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>Plain values: the host writes them (and clears the per-frame Down/Up flags itself).</summary>
	public static class Input
	{
		public static Vector3 mousePosition { get; set; }
		public static readonly bool[] mouseButtonsHeld = new bool[3];
		public static readonly bool[] mouseButtonsDown = new bool[3];
		public static readonly bool[] mouseButtonsUp = new bool[3];
		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && mouseButtonsHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && mouseButtonsDown[button]; }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && mouseButtonsUp[button]; }

		public static Touch[] touches { get; set; } = new Touch[0];
		public static int touchCount { get { return touches == null ? 0 : touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool touchSupported { get; set; } = true;
		public static bool mousePresent { get; set; }
	}

	public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

	public static class Handheld
	{
		/// <summary>
		/// These Handheld methods do nothing here; in Unity, Vibrate vibrates a handheld device and
		/// the activity indicator methods show or hide the spinner.
		/// </summary>
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
		public static void Vibrate() { }
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}

	/// <summary>Kept in memory; stored as {"strings":{..},"ints":{..},"floats":{..}} in persistentDataPath/playerprefs.json.</summary>
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
		}

		static readonly object gate = new object();
		static Store store;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		// Loaded on first use, and again when the data root has changed since.
		static Store Data
		{
			get
			{
				string path = FilePath;
				if (store != null && loadedFrom == path) return store;
				loadedFrom = path;
				store = null;
				if (File.Exists(path))
				{
					try { store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path)); }
					catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message); }
				}
				store = store ?? new Store();
				store.strings = store.strings ?? new Dictionary<string, string>();
				store.ints = store.ints ?? new Dictionary<string, int>();
				store.floats = store.floats ?? new Dictionary<string, float>();
				return store;
			}
		}

		/// <summary>
		/// Every Set, DeleteKey and DeleteAll writes the whole file at once, while Unity keeps
		/// changes in memory until Save or quit.
		/// </summary>
		static void Write() { File.WriteAllText(loadedFrom, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true })); }

		static void Set<T>(string key, T value, Func<Store, Dictionary<string, T>> pick)
		{
			lock (gate)
			{
				var d = Data;
				d.strings.Remove(key); d.ints.Remove(key); d.floats.Remove(key);
				pick(d)[key] = value;
				Write();
			}
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { lock (gate) return Data.strings.TryGetValue(key, out var v) ? v : defaultValue; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { lock (gate) return Data.ints.TryGetValue(key, out var v) ? v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { lock (gate) return Data.floats.TryGetValue(key, out var v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Set(key, value ?? "", s => s.strings); }
		public static void SetInt(string key, int value) { Set(key, value, s => s.ints); }
		public static void SetFloat(string key, float value) { Set(key, value, s => s.floats); }
		public static bool HasKey(string key) { lock (gate) { var d = Data; return d.strings.ContainsKey(key) || d.ints.ContainsKey(key) || d.floats.ContainsKey(key); } }
		public static void DeleteKey(string key) { lock (gate) { var d = Data; d.strings.Remove(key); d.ints.Remove(key); d.floats.Remove(key); Write(); } }
		public static void DeleteAll() { lock (gate) { var d = Data; d.strings.Clear(); d.ints.Clear(); d.floats.Clear(); Write(); } }
		public static void Save() { lock (gate) { _ = Data; Write(); } }
	}

	/// <summary>The bundle cache: the downloaded bytes of each url + hash, kept on disk as persistentDataPath/UnityCache/{url}/{hash}.</summary>
	public static class Caching
	{
		static readonly object gate = new object();
		static string Root { get { return Path.Combine(Application.persistentDataPath, "UnityCache"); } }
		static string FilePath(string url, Hash128 hash) { return Path.Combine(Root, Uri.EscapeDataString(url), hash.ToString()); }

		public static bool ready { get { return true; } }
		public static bool IsVersionCached(string url, Hash128 hash) { lock (gate) return File.Exists(FilePath(url, hash)); }
		public static bool IsVersionCached(string url, int version) { return IsVersionCached(url, Hash128.FromVersion(version)); }
		public static bool CleanCache() { lock (gate) if (Directory.Exists(Root)) Directory.Delete(Root, true); return true; }

		internal static void Record(string url, Hash128 hash, byte[] data) { lock (gate) { Directory.CreateDirectory(Path.GetDirectoryName(FilePath(url, hash))); File.WriteAllBytes(FilePath(url, hash), data); } }
		internal static byte[] Get(string url, Hash128 hash) { lock (gate) return File.Exists(FilePath(url, hash)) ? File.ReadAllBytes(FilePath(url, hash)) : null; }
	}

	public static class ColorUtility
	{
		static readonly Dictionary<string, string> names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{
			{ "red", "FF0000" }, { "cyan", "00FFFF" }, { "blue", "0000FF" }, { "darkblue", "0000A0" }, { "lightblue", "ADD8E6" },
			{ "purple", "800080" }, { "yellow", "FFFF00" }, { "lime", "00FF00" }, { "fuchsia", "FF00FF" }, { "white", "FFFFFF" },
			{ "silver", "C0C0C0" }, { "grey", "808080" }, { "gray", "808080" }, { "black", "000000" }, { "orange", "FFA500" },
			{ "brown", "A52A2A" }, { "maroon", "800000" }, { "green", "008000" }, { "olive", "808000" }, { "navy", "000080" },
			{ "teal", "008080" }, { "aqua", "00FFFF" }, { "magenta", "FF00FF" },
		};

		/// <summary>#RGB, #RGBA, #RRGGBB, #RRGGBBAA or a color name; on failure color is default (0,0,0,0).</summary>
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = default(Color);
			if (string.IsNullOrEmpty(htmlString)) return false;
			string hex;
			if (htmlString[0] == '#') hex = htmlString.Substring(1);
			else if (!names.TryGetValue(htmlString, out hex)) return false;
			if (hex.Length == 3 || hex.Length == 4) hex = string.Concat(hex.Select(c => new string(c, 2)));
			if (hex.Length == 6) hex += "FF";
			if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uint v)) return false;
			color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
			return true;
		}

		public static string ToHtmlStringRGB(Color color) { Color32 c = color; return string.Format("{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b); }
		public static string ToHtmlStringRGBA(Color color) { Color32 c = color; return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", c.r, c.g, c.b, c.a); }
	}

	public struct Hash128 : IEquatable<Hash128>, IComparable<Hash128>
	{
		readonly ulong hi, lo;
		Hash128(ulong hi, ulong lo) { this.hi = hi; this.lo = lo; }
		public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) : this(((ulong)u32_0 << 32) | u32_1, ((ulong)u32_2 << 32) | u32_3) { }

		internal static Hash128 FromVersion(int version) { return new Hash128(0, 0, 0, (uint)version); }
		public bool isValid { get { return hi != 0 || lo != 0; } }

		/// <summary>Up to 32 hex digits; a shorter string is padded with zeros on the right, a bad one gives the zero hash.</summary>
		public static Hash128 Parse(string hashString)
		{
			string s = (hashString ?? "").Trim();
			if (s.Length > 32) s = s.Substring(0, 32);
			s = s.PadRight(32, '0');
			if (!ulong.TryParse(s.Substring(0, 16), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out ulong h)
				|| !ulong.TryParse(s.Substring(16), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out ulong l))
				return default(Hash128);
			return new Hash128(h, l);
		}
		public override string ToString() { return hi.ToString("x16") + lo.ToString("x16"); }

		public bool Equals(Hash128 o) { return hi == o.hi && lo == o.lo; }
		public override bool Equals(object o) { return o is Hash128 h && Equals(h); }
		public override int GetHashCode() { return HashCode.Combine(hi, lo); }
		public int CompareTo(Hash128 o) { int c = hi.CompareTo(o.hi); return c != 0 ? c : lo.CompareTo(o.lo); }
		public static bool operator ==(Hash128 a, Hash128 b) { return a.Equals(b); }
		public static bool operator !=(Hash128 a, Hash128 b) { return !a.Equals(b); }
		public static bool operator <(Hash128 a, Hash128 b) { return a.CompareTo(b) < 0; }
		public static bool operator >(Hash128 a, Hash128 b) { return a.CompareTo(b) > 0; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field, Inherited = true)]
	public abstract class PropertyAttribute : Attribute
	{
		public int order { get; set; }
	}

	public sealed class TooltipAttribute : PropertyAttribute
	{
		public readonly string tooltip;
		public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class SpaceAttribute : PropertyAttribute
	{
		public readonly float height;
		public SpaceAttribute() { height = 8f; }
		public SpaceAttribute(float height) { this.height = height; }
	}

	public sealed class MultilineAttribute : PropertyAttribute
	{
		public readonly int lines;
		public MultilineAttribute() { lines = 3; }
		public MultilineAttribute(int lines) { this.lines = lines; }
	}

	public sealed class TextAreaAttribute : PropertyAttribute
	{
		public readonly int minLines, maxLines;
		public TextAreaAttribute() { minLines = 3; maxLines = 3; }
		public TextAreaAttribute(int minLines, int maxLines) { this.minLines = minLines; this.maxLines = maxLines; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DisallowMultipleComponent : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public readonly string componentMenu;
		public AddComponentMenu(string menuName) { componentMenu = menuName; }
		/// <summary>
		/// The order argument is dropped here; Unity's attribute keeps it as componentOrder.
		/// </summary>
		public AddComponentMenu(string menuName, int order) { componentMenu = menuName; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string menuName { get; set; }
		public string fileName { get; set; }
		public int order { get; set; }
	}
}
