// Stand-in for the Unity engine: Resources, which loads assets from <dataPath>/Resources (prefab JSON, text, WAV; blank placeholders for other art).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, null); }

		/// <summary>
		/// &lt;path&gt;.prefab.json is a prefab (a component type gives its component), .txt/.bytes a TextAsset, .wav an AudioClip;
		/// other art, present or not, is a blank placeholder named after the path, of the type asked for or guessed from the
		/// path. A missing prefab is null. The same path gives the same asset.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Path.Combine(Application.dataPath, "Resources", path);
			Object asset = Cached(file, () => Read(file, Path.GetFileName(path)));
			if (asset == null)
			{
				Type type = systemTypeInstance ?? Guess(path);
				asset = Cached(file + "|" + type, () => Placeholder(type, Path.GetFileName(path)));
			}
			if (asset is GameObject && systemTypeInstance != null && typeof(Component).IsAssignableFrom(systemTypeInstance))
				return ((GameObject)asset).GetComponent(systemTypeInstance);
			return systemTypeInstance == null || systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		static Object Cached(string key, Func<Object> make)
		{
			Object asset;
			if (!loaded.TryGetValue(key, out asset) || asset == null)
			{
				asset = make();
				if (asset != null) loaded[key] = asset;
			}
			return asset;
		}

		static Object Read(string file, string name)
		{
			if (File.Exists(file + ".prefab.json"))
				return AssetsJson.BuildPrefab(JsonDocument.Parse(File.ReadAllText(file + ".prefab.json"), AssetsJson.Options).RootElement, name, null);
			foreach (string ext in new[] { ".txt", ".bytes" })
				if (File.Exists(file + ext))
				{
					byte[] bytes = File.ReadAllBytes(file + ext);
					return new TextAsset { name = name, bytes = bytes, text = Encoding.UTF8.GetString(bytes) };
				}
			if (File.Exists(file + ".wav"))
				return AudioClip.FromBytes(name, File.ReadAllBytes(file + ".wav"));
			return null;
		}

		static Type Guess(string path)
		{
			return path.StartsWith("Prefabs/") ? typeof(GameObject)
				: path.Contains("Audio/") || path.Contains("Sound") ? typeof(AudioClip)
				: path.Contains("Shaders/") ? typeof(Shader)
				: path.Contains("Material") ? typeof(Material)
				: typeof(Texture2D);
		}

		static Object Placeholder(Type type, string name)
		{
			if (type == typeof(Object) || type == typeof(Texture)) type = typeof(Texture2D);
			if (type == typeof(GameObject) || type.IsAbstract || typeof(Component).IsAssignableFrom(type) || !typeof(Object).IsAssignableFrom(type)) return null;
			var placeholder = (Object)Activator.CreateInstance(type, true);
			placeholder.name = name;
			return placeholder;
		}

		/// <summary>Nothing to free here.</summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true, prog = 1f }; }
	}
}
