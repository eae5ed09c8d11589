// Stand-in for Unity's runtime services: Time, Screen, Input, Application, SystemInfo, QualitySettings, Debug, PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Time
	{
		internal const float FrameTime = 1f / 60f;
		internal static double _time, _unscaled;
		public static float timeScale = 1;
		public static float time => (float)_time;
		public static float unscaledTime => (float)_unscaled;
		/// <summary>
		/// This follows the simulated 1/60 s steps, whereas Unity reads the wall clock.
		/// </summary>
		public static float realtimeSinceStartup => (float)_unscaled;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// The value is not smoothed here; Unity averages deltaTime over recent frames.
		/// </summary>
		public static float smoothDeltaTime => deltaTime;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float fixedUnscaledDeltaTime => fixedDeltaTime;
		public static int frameCount { get; private set; }

		internal static void Step()
		{
			frameCount++;
			// Each Step advances by exactly 1/60 s, scaled by timeScale for deltaTime, whereas
			// Unity measures the real duration of each frame.
			unscaledDeltaTime = FrameTime;
			deltaTime = FrameTime * timeScale;
			_unscaled += FrameTime;
			_time += deltaTime;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed portrait values, whereas Unity reports the screen of the device it runs
		/// on.
		/// </summary>
		public static int width => 720;
		public static int height => 1280;
		public static float dpi => 320;
	}

	// One pointer (mouse button 0 / finger 0), moved by the Engine driver.
	public static class Input
	{
		internal static Vector2 _pos;
		internal static bool _pressed;
		static int _upFrame = -1;
		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 mousePosition => _pos;
		/// <summary>
		/// The single pointer counts as one touch while it is pressed, and again for the one frame
		/// after Release. Unity counts the real touches.
		/// </summary>
		public static int touchCount => _pressed || _upFrame == Time.frameCount ? 1 : 0;

		internal static void Press(Vector2 p) { _pos = p; _pressed = true; }
		internal static void MoveTo(Vector2 p) { _pos = p; }
		internal static void Release() { _pressed = false; _upFrame = Time.frameCount + 1; }
	}

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
	public enum SystemLanguage { English = 10 }
	public enum DeviceType { Handheld = 1 }

	public static class Application
	{
		public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);
		static string _dataPath;
		public static bool isPlaying => true;
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static string version { get; set; } = "1.0.5";
		public static string identifier { get; set; } = "com.match3.game";
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>The last URL given to OpenURL (the stand-in opens no browser).</summary>
		public static string LastOpenedURL { get; private set; }

		/// <summary>From the environment variable MATCH3_SAVE_DIR, else "save" under the current directory.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (_dataPath == null)
				{
					string dir = Environment.GetEnvironmentVariable("MATCH3_SAVE_DIR");
					_dataPath = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "save" : dir);
					Directory.CreateDirectory(_dataPath);
				}
				return _dataPath;
			}
		}
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

		public static void OpenURL(string url)
		{
			LastOpenedURL = url;
			Debug.Log("OpenURL: " + url);
		}
		public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
		{
			delegateMethod?.Invoke("", false, "Advertising identifier is not available");
			return false;
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier => "00000000000000000000000000000000";
		public static string deviceName => "<unknown>";
		public static string deviceModel => "Stand-in Device";
		public static DeviceType deviceType => DeviceType.Handheld;
		public static string operatingSystem => "Android OS";
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
	}

	public static class Debug
	{
		static void Write(string kind, object message) => Console.Out.WriteLine(kind + message);
		public static void Log(object message) => Write("", message);
		public static void LogError(object message) => Write("Error: ", message);
		/// <summary>
		/// Besides printing the exception, this adds it to Engine.Errors, which Unity's Debug does
		/// not do.
		/// </summary>
		public static void LogException(Exception exception)
		{
			Engine.Errors.Add(exception);
			Write("Exception: ", exception);
		}
	}

	// Kept in memory and written to PlayerPrefs.json under Application.persistentDataPath on Save and at each frame's end.
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> Int = new Dictionary<string, int>();
			public Dictionary<string, string> String = new Dictionary<string, string>();
		}
		static Store _store;
		static bool _dirty;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
		static Store S
		{
			get
			{
				if (_store == null)
					_store = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store();
				return _store;
			}
		}
		static void Remove(string key) { S.Int.Remove(key); S.String.Remove(key); }

		public static void SetInt(string key, int value) { Remove(key); S.Int[key] = value; _dirty = true; }
		public static void SetString(string key, string value) { Remove(key); S.String[key] = value; _dirty = true; }
		public static int GetInt(string key, int defaultValue = 0) => S.Int.TryGetValue(key, out var v) ? v : defaultValue;
		public static string GetString(string key, string defaultValue = "") => S.String.TryGetValue(key, out var v) ? v : defaultValue;
		public static bool HasKey(string key) => S.Int.ContainsKey(key) || S.String.ContainsKey(key);
		public static void DeleteKey(string key) { Remove(key); _dirty = true; }
		public static void Save()
		{
			if (_store == null) return;
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(_store));
			_dirty = false;
		}
		internal static void Flush() { if (_dirty) Save(); }
	}
}
