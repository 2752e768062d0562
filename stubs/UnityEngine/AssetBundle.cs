// Stand-in for the Unity engine: AssetBundle and AssetBundleRequest; a bundle file is JSON text (see AssetsJson.cs).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		sealed class Entry { public string name; public Type type; public JsonElement json; public Object asset; public bool made; }

		readonly List<Entry> entries = new List<Entry>();
		string mainName;
		bool unloaded;

		/// <summary>Reads a bundle file's text: { "mainAsset": "...", "assets": [ { "name": "...", "type": "...", ... } ] }.</summary>
		internal static AssetBundle FromJson(string json, string file)
		{
			JsonElement root;
			try { root = JsonDocument.Parse(json, AssetsJson.Options).RootElement; }
			catch (JsonException e) { Debug.LogError("Not an asset bundle: " + file + " (" + e.Message + ")"); return null; }
			var bundle = new AssetBundle { name = System.IO.Path.GetFileNameWithoutExtension(file) };
			JsonElement v;
			if (root.TryGetProperty("mainAsset", out v)) bundle.mainName = v.GetString();
			if (root.TryGetProperty("assets", out v))
				foreach (JsonElement a in v.EnumerateArray())
				{
					string typeName = a.GetProperty("type").GetString();
					Type type = AssetsJson.FindType(typeName);
					if (type == null) throw new InvalidOperationException("Asset bundle " + file + ": no type " + typeName);
					bundle.entries.Add(new Entry { name = a.GetProperty("name").GetString(), type = type, json = a });
				}
			return bundle;
		}

		Object Make(Entry e)
		{
			if (!e.made)
			{
				e.made = true;
				e.asset = AssetsJson.MakeAsset(e.name, e.type, e.json, this);
			}
			return e.asset;
		}

		public Object mainAsset { get { return mainName == null ? null : Load(mainName); } }

		public Object Load(string name) { return Load(name, typeof(Object)); }

		/// <summary>The asset of that name and type; a component type gives the component of a GameObject asset.</summary>
		public Object Load(string name, Type type)
		{
			if (unloaded) return null;
			foreach (Entry e in entries)
				if (string.Equals(e.name, name, StringComparison.OrdinalIgnoreCase))
				{
					if (type.IsAssignableFrom(e.type)) return Make(e);
					if (e.type == typeof(GameObject) && typeof(Component).IsAssignableFrom(type)) return ((GameObject)Make(e)).GetComponent(type);
				}
			return null;
		}

		public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest(Load(name, type)); }

		public Object[] LoadAll(Type type)
		{
			var all = new List<Object>();
			if (!unloaded)
				foreach (Entry e in entries)
					if (type.IsAssignableFrom(e.type)) all.Add(Make(e));
			return all.ToArray();
		}

		/// <summary>The bundle can no longer be read; with true, the assets made from it are destroyed too.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			unloaded = true;
			if (unloadAllLoadedObjects)
				foreach (Entry e in entries)
					if (e.asset != null) Object.Destroy(e.asset);
		}
	}

	/// <summary>Done at once.</summary>
	public sealed class AssetBundleRequest : AsyncOperation
	{
		internal AssetBundleRequest(Object asset) { this.asset = asset; done = true; prog = 1f; }
		public Object asset { get; private set; }
	}
}
