// Stand-in for Unity's UnityEngine API: Time, Random, Debug, Application, Screen, SystemInfo, PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeSinceLevelLoad => time;
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float fixedTime => time;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static float smoothDeltaTime => deltaTime;
		public static int frameCount => EngineLoop.frameCount;
		public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;

		internal static void Advance(float step)
		{
			unscaledDeltaTime = step;
			unscaledTime += step;
			deltaTime = step * timeScale;
			time += deltaTime;
		}
		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = 0;
			timeScale = 1f;
		}
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		static int seedValue;
		public static int seed { get => seedValue; set { seedValue = value; rng = new System.Random(value); } }
		public static void InitState(int s) => seed = s;
		public static float value => (float)rng.NextDouble();
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
		public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(value, 1.0 / 3);
		public static Vector2 insideUnitCircle
		{
			get { var a = Range(0, Mathf.PI * 2); var r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); }
		}
		public static Vector3 onUnitSphere
		{
			get { var z = Range(-1f, 1f); var a = Range(0, Mathf.PI * 2); var r = Mathf.Sqrt(1 - z * z); return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z); }
		}
		public static Quaternion rotation => Quaternion.Euler(Range(0, 360f), Range(0, 360f), Range(0, 360f));
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static bool isDebugBuild => true;
		public static bool logEnabled = true;
		static void Write(string kind, object message, Object context)
		{
			if (logEnabled) Console.Error.WriteLine(kind + message);
		}
		public static void Log(object message) => Write("", message, null);
		public static void Log(object message, Object context) => Write("", message, context);
		public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args), null);
		public static void LogWarning(object message) => Write("Warning: ", message, null);
		public static void LogWarning(object message, Object context) => Write("Warning: ", message, context);
		public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args), null);
		public static void LogError(object message) => Write("Error: ", message, null);
		public static void LogError(object message, Object context) => Write("Error: ", message, context);
		public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args), null);
		public static void LogException(Exception exception) => Write("Exception: ", exception, null);
		public static void LogException(Exception exception, Object context) => Write("Exception: ", exception, context);
		public static void Assert(bool condition) { if (!condition) Write("Assertion failed", "", null); }
		public static void Assert(bool condition, object message) { if (!condition) Write("Assertion failed: ", message, null); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void Break() { }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WindowsEditor = 7,
		IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WP8Player = 18,
		MetroPlayerX86 = 18, MetroPlayerX64 = 19, MetroPlayerARM = 20, BlackBerryPlayer = 22,
	}
	public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		static string Under(string name)
		{
			var p = Path.Combine(AppContext.BaseDirectory, name);
			Directory.CreateDirectory(p);
			return p;
		}
		public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
		public static string persistentDataPath { get; set; } = Under("PersistentData");
		public static string temporaryCachePath { get; set; } = Under("TemporaryCache");
		public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
		public static bool isPlaying => true;
		public static bool isEditor => false;
		public static bool isMobilePlatform => false;
		public static bool isLoadingLevel => false;
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static string version => "1.0";
		public static string unityVersion => "5.0.0";
		public static string bundleIdentifier => "game";
		public static SystemLanguage systemLanguage => SystemLanguage.ChineseSimplified;
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static void Quit()
		{
			PlayerPrefs.Save();
			EngineLoop.quitRequested = true;
		}
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
		public static void LoadLevel(string name) => loadedLevelName = name;
		public static void LoadLevel(int index) => loadedLevel = index;
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi => 96f;
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		public static int processorCount => Environment.ProcessorCount;
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
		public static int graphicsMemorySize => 512;
		public static int graphicsPixelFillrate => -1;
		public static string graphicsDeviceName => "Stand-in renderer";
		public static string deviceUniqueIdentifier => Environment.MachineName + "-" + Environment.UserName;
		public static string deviceModel => "PC";
		public static string deviceName => Environment.MachineName;
		public static string operatingSystem => Environment.OSVersion.ToString();
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> values;
		static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (values == null)
					values = System.IO.File.Exists(File)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(File))
						: new Dictionary<string, JsonElement>();
				return values;
			}
		}
		static void Set(string key, object v) => Values[key] = JsonSerializer.SerializeToElement(v);
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value);
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) =>
			Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? (v.TryGetInt32(out var i) ? i : (int)v.GetDouble()) : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) =>
			Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? (float)v.GetDouble() : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) =>
			Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) => Values.Remove(key);
		public static void DeleteAll() => Values.Clear();
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
		}
	}
}
