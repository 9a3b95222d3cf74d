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
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount => EngineLoop.frameCount;
		public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;

		internal static void Advance(float step)
		{
			deltaTime = step * timeScale;
			time += deltaTime;
		}
		internal static void Reset()
		{
			time = deltaTime = 0;
			timeScale = 1f;
		}
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		static int seedValue;
		public static int seed { get => seedValue; set { seedValue = value; rng = new System.Random(value); } }
		public static float value => (float)rng.NextDouble();
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
		public static Vector3 onUnitSphere
		{
			get { var z = Range(-1f, 1f); var a = Range(0, Mathf.PI * 2); var r = Mathf.Sqrt(1 - z * z); return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z); }
		}
	}

	public static class Debug
	{
		static void Write(string kind, object message) => Console.Error.WriteLine(kind + message);
		public static void Log(object message) => Write("", message);
		public static void LogWarning(object message) => Write("Warning: ", message);
		public static void LogError(object message) => Write("Error: ", message);
		/// <summary>
		/// The context object is ignored here; Unity uses it to point at that object in the editor.
		/// </summary>
		public static void LogError(object message, Object context) => Write("Error: ", message);
		public static void LogException(Exception exception) => Write("Exception: ", exception);
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		static string Under(string name)
		{
			var p = Path.Combine(AppContext.BaseDirectory, name);
			Directory.CreateDirectory(p);
			return p;
		}
		public static string persistentDataPath { get; set; } = Under("PersistentData");
		public static string temporaryCachePath { get; set; } = Under("TemporaryCache");
		public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
		public static bool isPlaying => true;
		public static bool isEditor => false;
		public static string loadedLevelName { get; internal set; } = "";
		public static int targetFrameRate { get; set; } = -1;
		public static void Quit()
		{
			PlayerPrefs.Save();
			EngineLoop.quitRequested = true;
		}
		/// <summary>
		/// Only logs the address here, whereas Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		/// <summary>
		/// Fixed at 96 here, whereas Unity reports the display's DPI.
		/// </summary>
		public static float dpi => 96f;
		public static Resolution currentResolution => new Resolution { width = width, height = height };
	}

	public static class SystemInfo
	{
		public static int processorCount => Environment.ProcessorCount;
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
		/// <summary>
		/// This value and the device name below are fixed here; Unity reports the real device's
		/// video memory and name.
		/// </summary>
		public static int graphicsMemorySize => 512;
		public static int graphicsPixelFillrate => -1;
		public static string graphicsDeviceName => "Stand-in renderer";
		public static string deviceUniqueIdentifier => Environment.MachineName + "-" + Environment.UserName;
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
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
		}
	}
}
