// Stand-in for Unity's Time, Debug, Application, PlayerPrefs, Screen, Input, SystemInfo, Gizmos and TextAsset
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		internal static float _fixedStep = 0.02f;
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		/// <summary>
		/// Equals unscaledTime, so it stands still within a frame; Unity's reads the real clock.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get { return _fixedStep; } set { _fixedStep = value; } }
		public static float fixedTime { get; internal set; }
		public static float fixedUnscaledTime { get; internal set; }
		public static float fixedUnscaledDeltaTime { get { return _fixedStep; } }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum StackTraceLogType { None, ScriptOnly, Full }

	public interface ILogHandler
	{
		void LogFormat(LogType logType, Object context, string format, params object[] args);
		void LogException(Exception exception, Object context);
	}

	public interface ILogger : ILogHandler
	{
		ILogHandler logHandler { get; set; }
		bool logEnabled { get; set; }
		LogType filterLogType { get; set; }
		bool IsLogTypeAllowed(LogType logType);
		void Log(LogType logType, object message);
		void Log(LogType logType, object message, Object context);
		void Log(object message);
		void LogFormat(LogType logType, string format, params object[] args);
		void LogException(Exception exception);
	}

	public class Logger : ILogger
	{
		public Logger(ILogHandler logHandler) { this.logHandler = logHandler; }
		public ILogHandler logHandler { get; set; }
		public bool logEnabled { get; set; } = true;
		public LogType filterLogType { get; set; } = LogType.Log;
		public bool IsLogTypeAllowed(LogType logType) { return logEnabled && (logType == LogType.Exception || logType <= filterLogType); }
		public void Log(LogType logType, object message) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, "{0}", message); }
		public void Log(LogType logType, object message, Object context) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, "{0}", message); }
		public void Log(object message) { Log(LogType.Log, message); }
		public void LogFormat(LogType logType, string format, params object[] args) { LogFormat(logType, (Object)null, format, args); }
		public void LogException(Exception exception) { LogException(exception, null); }
		public void LogFormat(LogType logType, Object context, string format, params object[] args) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, format, args); }
		public void LogException(Exception exception, Object context) { if (logEnabled) logHandler.LogException(exception, context); }
	}

	public static class Debug
	{
		sealed class ConsoleHandler : ILogHandler
		{
			public void LogFormat(LogType logType, Object context, string format, params object[] args)
			{
				string text = args == null || args.Length == 0 ? format : string.Format(format, args);
				Write(logType, text);
			}
			public void LogException(Exception e, Object context) { Write(LogType.Exception, e.ToString()); }
		}

		public static ILogger unityLogger { get; } = new Logger(new ConsoleHandler());

		internal static void Write(LogType type, string text)
		{
			string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type.ToString() + ": ";
			lock (unityLogger) Console.WriteLine(prefix + text);
			Application.RaiseLog(text, type);
		}

		static string Str(object m) { return m == null ? "Null" : m.ToString(); }
		static void Out(LogType type, Object context, string format, params object[] args)
		{
			if (unityLogger.IsLogTypeAllowed(type)) unityLogger.logHandler.LogFormat(type, context, format, args);
		}
		public static void Log(object message) { Out(LogType.Log, null, "{0}", Str(message)); }
		public static void Log(object message, Object context) { Out(LogType.Log, context, "{0}", Str(message)); }
		public static void LogWarning(object message) { Out(LogType.Warning, null, "{0}", Str(message)); }
		public static void LogWarning(object message, Object context) { Out(LogType.Warning, context, "{0}", Str(message)); }
		public static void LogError(object message) { Out(LogType.Error, null, "{0}", Str(message)); }
		public static void LogError(object message, Object context) { Out(LogType.Error, context, "{0}", Str(message)); }
		public static void LogException(Exception exception) { unityLogger.LogException(exception, null); }
		public static void LogException(Exception exception, Object context) { unityLogger.LogException(exception, context); }
		public static void LogFormat(string format, params object[] args) { Out(LogType.Log, null, format, args); }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew,
		Hungarian = 18, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak,
		Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}


	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		/// <summary>
		/// The stack trace is always empty here; Unity passes one.
		/// </summary>
		internal static void RaiseLog(string text, LogType type) { logMessageReceived?.Invoke(text, "", type); }
		static readonly Dictionary<LogType, StackTraceLogType> _stackTrace = new Dictionary<LogType, StackTraceLogType>();

		internal static string _persistent;
		public static bool runInBackground { get; set; }
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static bool isPlaying { get { return true; } }
		public static string persistentDataPath
		{
			get { if (_persistent == null) _persistent = Path.Combine(AppContext.BaseDirectory, "PersistentData"); Directory.CreateDirectory(_persistent); return _persistent; }
		}
		public static string version { get; set; } = "1.0";
		public static string identifier { get; set; } = "com.vellatix.duels";
		public static int targetFrameRate { get; set; } = -1;
		[Obsolete] public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
		public static bool isQuitting { get; private set; }
		public static event Action quitting;
		/// <summary>
		/// Only logs; Unity opens the address.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void Quit() { Quit(0); }
		/// <summary>
		/// Leaves the process running and ignores exitCode; Unity's ends the player.
		/// </summary>
		public static void Quit(int exitCode)
		{
			if (isQuitting) return;
			isQuitting = true;
			Engine.RunMessage("OnApplicationQuit", false);
			quitting?.Invoke();
			PlayerPrefs.Save();
		}
		/// <summary>
		/// Stored only; log output never changes with it, unlike Unity.
		/// </summary>
		public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType) { _stackTrace[logType] = stackTraceType; }
		public static StackTraceLogType GetStackTraceLogType(LogType logType) { return _stackTrace.TryGetValue(logType, out var t) ? t : StackTraceLogType.ScriptOnly; }
	}

	public static class PlayerPrefs
	{
		static bool _loaded;
		static readonly Dictionary<string, object> _set = new Dictionary<string, object>();
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static void Load()
		{
			if (_loaded) return;
			_loaded = true;
			if (!File.Exists(FilePath)) return;
			try
			{
				// A float with a whole value, as 3f, reloads as int 3, so GetInt then finds it;
				// Unity keeps the type and gives GetInt's default.
				using (var doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
					foreach (var p in doc.RootElement.EnumerateObject()) _set[p.Name] = p.Value.ValueKind == JsonValueKind.String ? (object)p.Value.GetString() : p.Value.TryGetInt32(out int i) ? (object)i : (object)p.Value.GetSingle();
			}
			catch (Exception e) { Debug.LogWarning("PlayerPrefs: " + e.Message); }
		}

		static T Get<T>(string key, T def) { Load(); return _set.TryGetValue(key, out var v) && v is T t ? t : def; }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { Load(); return _set.TryGetValue(key, out var v) ? v is float f ? f : v is int i ? i : defaultValue : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Load(); _set[key] = value; }
		public static void SetFloat(string key, float value) { Load(); _set[key] = value; }
		public static void SetString(string key, string value) { Load(); _set[key] = value; }
		public static bool HasKey(string key) { Load(); return _set.ContainsKey(key); }
		public static void DeleteAll() { Load(); _set.Clear(); }
		public static void Save()
		{
			Load();
			try { File.WriteAllText(FilePath, JsonSerializer.Serialize(_set)); }
			catch (Exception e) { Debug.LogWarning("PlayerPrefs: " + e.Message); }
		}
	}

	public sealed class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class Screen
	{
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, A = 97, D = 100, S = 115, W = 119, Mouse0 = 323, Mouse1, Mouse2 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		public static Vector3 mousePosition { get; set; }
		public static Touch[] touches { get; set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static bool GetKeyUp(KeyCode key) { return key == _key && Time.frameCount == _keyFrame; }
		static KeyCode _key; static int _keyFrame = -1;
		// the key is down and up again in the next frame
		public static void PressKey(KeyCode key) { _key = key; _keyFrame = Time.frameCount + 1; }
		/// <summary>
		/// Always false; Unity reports the mouse.
		/// </summary>
		public static bool GetMouseButton(int button) { return false; }
	}

	public enum BatteryStatus { Unknown, Charging, Discharging, NotCharging, Full }

	public class TouchScreenKeyboard
	{
		public string text { get; set; } = "";
		public bool active { get; set; }
		public bool done { get; set; } = true;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// A fixed name; Unity gives the device's model.
		/// </summary>
		public static string deviceModel { get { return "Host"; } }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}

	public class TextAsset : Object
	{
		readonly string _text;
		public TextAsset() : this("") { }
		public TextAsset(string text) { _text = text; }
		public string text { get { return _text; } }
		public override string ToString() { return _text; }
	}
}
