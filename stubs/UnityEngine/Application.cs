// Stand-in for the engine's Application: the platform and version (set by the host), the data
// folder (env var PERSISTENT_DATA_PATH), the log event, and Quit/OpenURL recorded.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor,
		OSXPlayer,
		WindowsPlayer,
		WindowsEditor,
		IPhonePlayer,
		Android,
		LinuxPlayer,
		LinuxEditor
	}

	public static partial class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		/// <summary>Set by the host; the default is the desktop player of the machine's OS.</summary>
		public static RuntimePlatform platform { get; set; } = DefaultPlatform();

		public static string version { get; set; } = "1.0";

		/// <summary>Recorded calls (for the host and tests).</summary>
		public static bool QuitRequested { get; private set; }
		public static readonly List<string> OpenedURLs = new List<string>();

		public static bool isMobilePlatform
		{
			get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; }
		}

		public static bool isEditor
		{
			get
			{
				return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor
					|| platform == RuntimePlatform.LinuxEditor;
			}
		}

		/// <summary>The env var PERSISTENT_DATA_PATH (read at each access), else a folder under the
		/// temp dir; created if missing.</summary>
		public static string persistentDataPath
		{
			get
			{
				var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "GamePersistentData");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>The env var STREAMING_ASSETS_PATH, else the folder StreamingAssets beside the Game
		/// assembly.</summary>
		public static string streamingAssetsPath
		{
			get
			{
				var path = Environment.GetEnvironmentVariable("STREAMING_ASSETS_PATH");
				return string.IsNullOrEmpty(path)
					? Path.Combine(Path.GetDirectoryName(typeof(Application).Assembly.Location), "StreamingAssets") : path;
			}
		}

		/// <summary>Recorded; PlayerPrefs are saved, as the engine does on quitting.</summary>
		public static void Quit()
		{
			QuitRequested = true;
			PlayerPrefs.SaveIfUsed();
		}

		public static void OpenURL(string url)
		{
			OpenedURLs.Add(url);
		}

		/// <summary>True for a scene the host registered with SceneManager.RegisterScene.</summary>
		public static bool CanStreamedLevelBeLoaded(string levelName)
		{
			return SceneManager.IsRegistered(levelName);
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}

		private static RuntimePlatform DefaultPlatform()
		{
			if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
			if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
			return RuntimePlatform.LinuxPlayer;
		}

		internal static void Reset()
		{
			logMessageReceived = null;
			platform = DefaultPlatform();
			version = "1.0";
			QuitRequested = false;
			OpenedURLs.Clear();
		}
	}
}
