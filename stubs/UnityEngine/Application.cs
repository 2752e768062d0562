// Stand-in for the Unity engine: Application (platform, paths, levels, log callback), RuntimePlatform, LogType.
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11
	}

	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static LogCallback logHandler;

		// Host settings (kept by Engine.Reset).
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static string dataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "data");

		public static string streamingAssetsPath
		{
			// Off Android this is dataPath plus "/StreamingAssets" even for IPhonePlayer, whereas
			// Unity's iOS player uses dataPath plus "/Raw".
			get { return platform == RuntimePlatform.Android ? "jar:file://" + dataPath + "!/assets" : dataPath + "/StreamingAssets"; }
		}
		public static string persistentDataPath { get { return dataPath + "/persistent"; } }
		public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; } }
		/// <summary>
		/// Always true in this stub, unlike Unity, where it is false in the editor outside play
		/// mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;

		public static string loadedLevelName { get; internal set; } = "";
		public static int levelCount { get { return Engine.SceneNames.Count; } }

		// The level is changed at the end of the frame (Engine.Step).
		public static void LoadLevel(string name) { Engine.RequestLoad(name, -1); }
		public static void LoadLevel(int index) { Engine.RequestLoad(null, index); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(name, -1); }
		public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestLoad(null, index); }

		// Everything is local: every level is streamed.
		public static float GetStreamProgressForLevel(string levelName) { return 1f; }

		public static void RegisterLogCallback(LogCallback handler) { logHandler = handler; }

		internal static void Reset()
		{
			logHandler = null;
			loadedLevelName = "";
			targetFrameRate = -1;
		}
	}
}
