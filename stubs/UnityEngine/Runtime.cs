// Stand-in for the engine's runtime services (not the engine): simulated time, input, screen,
// application settings, logging, player preferences kept in a file, and resources on disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Time
	{
		internal const float FrameSeconds = 1f / 60f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }

		/// <summary>
		/// Each frame is exactly 1/60 s of simulated time, scaled by timeScale, whatever the wall
		/// clock, where Unity measures the real time between frames.
		/// </summary>
		internal static void Advance()
		{
			frameCount++;
			unscaledDeltaTime = FrameSeconds;
			deltaTime = FrameSeconds * timeScale;
			time += deltaTime;
		}

		internal static void Reset() { time = 0; deltaTime = 0; unscaledDeltaTime = 0; timeScale = 1f; fixedDeltaTime = 0.02f; frameCount = 0; }
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
		public float pressure { get; set; }
		public float maximumPossiblePressure { get; set; }
		public float radius { get; set; }
		public float radiusVariance { get; set; }
		public float altitudeAngle { get; set; }
		public float azimuthAngle { get; set; }
	}

	public static class Input
	{
		internal static Touch[] touches = new Touch[0];
		internal static Vector3 mouse;
		internal static bool mouseHeld, mouseHeldBefore, mouseHeldNow;

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Only button 0 is simulated, so other buttons are always false here, unlike Unity, which
		/// reports them.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeldNow; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseHeldNow && !mouseHeldBefore; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseHeldNow && mouseHeldBefore; }

		internal static void BeginFrame()
		{
			mouseHeldBefore = mouseHeldNow;
			mouseHeldNow = mouseHeld;
		}
	}

	/// <summary>
	/// Fixed at 1080 by 1920, where Unity reports the real screen or window size.
	/// </summary>
	public static class Screen
	{
		public static int width { get; } = 1080;
		public static int height { get; } = 1920;
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}

	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}

	public static class Application
	{
		// Settings: UNITY_PLATFORM and UNITY_PERSISTENT_DATA_PATH.
		public static RuntimePlatform platform
		{
			get
			{
				string value = Environment.GetEnvironmentVariable("UNITY_PLATFORM");
				return string.IsNullOrEmpty(value) ? RuntimePlatform.Android : (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), value, true);
			}
		}

		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "engine-standin", "player");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// Prints the address to standard output instead of opening it, as Unity would.
		/// </summary>
		public static void OpenURL(string url) { Console.Out.WriteLine("[open] " + url); Console.Out.Flush(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				string path = FilePath;
				if (values == null || loadedFrom != path)
				{
					loadedFrom = path;
					values = File.Exists(path)
						? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) ?? new Dictionary<string, object>()
						: new Dictionary<string, object>();
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0) { return HasKey(key) ? Convert.ToInt32(Values[key]) : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return HasKey(key) ? Convert.ToString(Values[key]) : defaultValue; }
		/// <summary>
		/// Each set rewrites the whole file at once, where Unity keeps changes in memory until Save
		/// or quit.
		/// </summary>
		public static void SetInt(string key, int value) { Values[key] = value; Save(); }
		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented)); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

		// Text assets are the files under Assets/Resources of the working folder, named without
		// their extension.
		internal static string Root { get { return Path.Combine("Assets", "Resources"); } }

		public static Object Load(string path)
		{
			if (prefabs.TryGetValue(path, out Object prefab)) return prefab;
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta"))
				.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
			return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new T[0];
			return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => new TextAsset(File.ReadAllText(f)) { name = Path.GetFileNameWithoutExtension(f) }).OfType<T>().ToArray();
		}
	}
}
