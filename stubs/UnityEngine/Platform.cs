// Stand-in for the Unity engine: platform settings (PlayerPrefs, Screen, QualitySettings, RenderSettings, lightmaps) and their enums.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ThreadPriority { Low = 0 }

	public enum TextureFormat { RGB24 = 3 }

	public enum FogMode { }

	public enum LightmapsMode { Single = 0, Dual = 1 }

	/// <summary>Saved preferences, kept in memory only.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> store = new Dictionary<string, string>();

		public static string GetString(string key, string defaultValue) { string v; return store.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetString(string key, string value) { store[key] = value; }
		public static void DeleteKey(string key) { store.Remove(key); }
	}

	/// <summary>The screen size in pixels; the host may set it (default 960x640).</summary>
	public static class Screen
	{
		public static int width = 960;
		public static int height = 640;
	}

	public static class QualitySettings
	{
		public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level = 3;

		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public sealed class LightmapData
	{
		public Texture2D lightmapFar;
		public Texture2D lightmapNear;
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps = new LightmapData[0];
		public static LightmapsMode lightmapsMode = LightmapsMode.Single;
	}
}
