// Stand-in for the Unity engine: Time, Application, Screen, SystemInfo and Debug on this machine (an Android device of 1920x1080).
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Time
	{
		public static float timeScale { get; set; } = 1f;
		public static float deltaTime => (float)(Runtime.FrameSeconds * timeScale);
		public static float time => (float)Runtime.s_time;
		public static float realtimeSinceStartup => (float)Runtime.s_unscaledTime;
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;

		static string DataRoot
		{
			get
			{
				string root = Environment.GetEnvironmentVariable("MU_DATA");
				return string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "mu-data") : root;
			}
		}

		static string Dir(params string[] parts)
		{
			string dir = Path.Combine(new[] { DataRoot }.Concat(parts).ToArray());
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isPlaying => true;
		public static string version { get; set; } = "1.0.0";
		public static string bundleIdentifier => identifier;
		public static string identifier => "jp.co.weltavan.mu";
		/// <summary>
		/// Resolves under MU_DATA or the temp folder and creates the folder on each read, while
		/// Unity uses the app's own storage.
		/// </summary>
		public static string persistentDataPath => Dir("files");
		public static string temporaryCachePath => Dir("cache");
		public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Data");
		public static int targetFrameRate { get; set; } = -1;
		public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;
		public static bool isQuitting { get; private set; }

		/// <summary>
		/// Only logs the address here, while Unity opens it with the system's handler.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

		/// <summary>
		/// Sends OnApplicationQuit once but does not end the process, while Unity shuts the player
		/// down.
		/// </summary>
		public static void Quit()
		{
			if (isQuitting)
				return;
			isQuitting = true;
			Runtime.Broadcast("OnApplicationQuit", null);
		}

		internal static void Reset()
		{
			isQuitting = false;
			logMessageReceived = null;
			logMessageReceivedThreaded = null;
		}

		internal static void Log(string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(condition, stackTrace, type);
			logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1920 by 1080 in this stub, while Unity reports the real display size.
		/// </summary>
		public static int width => 1920;
		public static int height => 1080;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
	}

	public static class SystemInfo
	{
		public static string deviceModel => "Stand-in Android device";
		public static string operatingSystem => "Android OS 7.0 / API-24";
	}

	public static class Debug
	{
		static void Write(LogType type, string text, string stack = "")
		{
			string prefix = type == LogType.Log ? "[log] " : type == LogType.Warning ? "[warning] " : "[error] ";
			Console.Out.WriteLine(prefix + text);
			Application.Log(text, stack, type);
		}

		static string Text(object message) => message == null ? "Null" : message.ToString();

		public static void Log(object message) => Write(LogType.Log, Text(message));
		public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
		public static void LogWarning(object message) => Write(LogType.Warning, Text(message));
		public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
		public static void LogError(object message) => Write(LogType.Error, Text(message));
		public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));

		public static void LogException(Exception exception)
		{
			string stack = exception.StackTrace ?? "";
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message + (stack.Length > 0 ? "\n" + stack : ""), stack);
		}
	}
}
