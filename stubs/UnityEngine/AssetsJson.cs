// Stand-in for the Unity engine: the JSON asset loader behind Resources and AssetBundle (prefab trees, assets, field values set by reflection).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Builds assets from JSON. A prefab tree: { "name", "active", "tag", "layer", "position", "rotation" (Euler), "scale",
	/// "components": [ { "type", "enabled", "fields": { ... } } ], "children": [ tree, ... ] }. A field value: number, string,
	/// bool, enum name, array (vectors, colours, arrays, lists), object (a new instance of the field's type or of "$type"),
	/// "@path[:Type]" (an object of the same prefab), "res:path" (Resources.Load), "#name" (an asset of the same bundle).
	/// </summary>
	internal static class AssetsJson
	{
		internal static readonly JsonDocumentOptions Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static bool referencesLoaded;

		/// <summary>The loaded assemblies, after loading once the ones the program references (the game's may not be loaded yet).</summary>
		internal static Assembly[] Assemblies()
		{
			if (!referencesLoaded)
			{
				referencesLoaded = true;
				var seen = new HashSet<string>();
				var todo = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
				while (todo.Count > 0)
					foreach (AssemblyName r in todo.Dequeue().GetReferencedAssemblies())
					{
						if (r.Name.StartsWith("System") || r.Name.StartsWith("Microsoft") || r.Name == "netstandard" || !seen.Add(r.Name)) continue;
						try { todo.Enqueue(Assembly.Load(r)); } catch (Exception) { }
					}
			}
			return AppDomain.CurrentDomain.GetAssemblies();
		}

		/// <summary>A type by full or short name, in the engine first, then in the program's other assemblies.</summary>
		internal static Type FindType(string name)
		{
			Type found;
			if (types.TryGetValue(name, out found)) return found;
			found = typeof(Object).Assembly.GetType("UnityEngine." + name);
			if (found == null)
				foreach (Assembly a in Assemblies())
				{
					found = a.GetType(name);
					if (found == null)
						foreach (Type t in SafeTypes(a))
							if (t.Name == name) { found = t; break; }
					if (found != null) break;
				}
			if (found != null) types[name] = found;
			return found;
		}

		static Type[] SafeTypes(Assembly a)
		{
			try { return a.GetTypes(); }
			catch (ReflectionTypeLoadException e) { return Array.FindAll(e.Types, t => t != null); }
		}

		/// <summary>A bundle's asset: "prefab" for a GameObject, else the other keys (and those in "fields") set its members.</summary>
		internal static Object MakeAsset(string name, Type type, JsonElement json, AssetBundle bundle)
		{
			if (type == typeof(GameObject))
				return BuildPrefab(json.GetProperty("prefab"), name, bundle);
			var asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			var ctx = new Context { bundle = bundle };
			foreach (JsonProperty p in json.EnumerateObject())
			{
				if (p.Name == "name" || p.Name == "type") continue;
				if (p.Name == "fields") SetMembers(asset, p.Value, ctx);
				else SetMember(asset, p.Name, p.Value, ctx);
			}
			return asset;
		}

		sealed class Context
		{
			public AssetBundle bundle;
			public GameObject root;
		}

		/// <summary>An asset GameObject (Engine.CreatePrefab) with its children and components, then their fields.</summary>
		internal static GameObject BuildPrefab(JsonElement tree, string defaultName, AssetBundle bundle)
		{
			var ctx = new Context { bundle = bundle };
			var pending = new List<KeyValuePair<object, JsonElement>>();
			ctx.root = Build(tree, null, defaultName, pending);
			foreach (var p in pending) SetMembers(p.Key, p.Value, ctx);
			return ctx.root;
		}

		static GameObject Build(JsonElement tree, Transform parent, string defaultName, List<KeyValuePair<object, JsonElement>> pending)
		{
			JsonElement v;
			GameObject go = Engine.CreatePrefab(tree.TryGetProperty("name", out v) ? v.GetString() : defaultName);
			Transform t = go.transform;
			if (parent != null) t.SetParent(parent, false);
			if (tree.TryGetProperty("tag", out v)) go.tag = v.GetString();
			if (tree.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
			if (tree.TryGetProperty("position", out v)) t.localPosition = (Vector3)Value(v, typeof(Vector3), null);
			if (tree.TryGetProperty("rotation", out v)) t.localEulerAngles = (Vector3)Value(v, typeof(Vector3), null);
			if (tree.TryGetProperty("scale", out v)) t.localScale = (Vector3)Value(v, typeof(Vector3), null);
			if (tree.TryGetProperty("components", out v))
			{
				var added = new List<Component>();
				foreach (JsonElement c in v.EnumerateArray())
				{
					string typeName = c.GetProperty("type").GetString();
					Type type = FindType(typeName);
					if (type == null || !typeof(Component).IsAssignableFrom(type)) throw new InvalidOperationException("Prefab " + go.name + ": no component type " + typeName);
					// The Transform, and a component added already (as a RequireComponent), is taken as it is.
					Component comp = null;
					foreach (Component have in go.GetComponents(type))
						if (have.GetType() == type && !added.Contains(have)) { comp = have; break; }
					if (comp == null) comp = go.AddComponent(type);
					added.Add(comp);
					JsonElement e;
					if (c.TryGetProperty("enabled", out e)) SetMember(comp, "enabled", e, null);
					if (c.TryGetProperty("fields", out e)) pending.Add(new KeyValuePair<object, JsonElement>(comp, e));
				}
			}
			if (tree.TryGetProperty("children", out v))
				foreach (JsonElement child in v.EnumerateArray())
					Build(child, t, "GameObject", pending);
			if (tree.TryGetProperty("active", out v)) go.active = v.GetBoolean();
			return go;
		}

		static void SetMembers(object target, JsonElement fields, Context ctx)
		{
			foreach (JsonProperty p in fields.EnumerateObject())
				SetMember(target, p.Name, p.Value, ctx);
		}

		/// <summary>Sets a field (public or not, inherited included) or a settable property by name.</summary>
		static void SetMember(object target, string name, JsonElement value, Context ctx)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, Instance);
				if (f != null) { f.SetValue(target, Value(value, f.FieldType, ctx)); return; }
				PropertyInfo p = t.GetProperty(name, Instance);
				if (p != null && p.GetSetMethod(true) != null) { p.SetValue(target, Value(value, p.PropertyType, ctx)); return; }
			}
			throw new InvalidOperationException("No field or property " + name + " on " + target.GetType().Name);
		}

		/// <summary>A JSON value as an object of the given type.</summary>
		static object Value(JsonElement v, Type type, Context ctx)
		{
			if (v.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (v.ValueKind == JsonValueKind.String)
			{
				string s = v.GetString();
				if (typeof(Object).IsAssignableFrom(type) || type == typeof(object) && s.Length > 0 && "@#".IndexOf(s[0]) >= 0)
				{
					if (s.StartsWith("@")) return Reference(s.Substring(1), type, ctx);
					if (s.StartsWith("res:")) return Resources.Load(s.Substring(4), type);
					if (s.StartsWith("#"))
					{
						if (ctx == null || ctx.bundle == null) throw new InvalidOperationException("No bundle for " + s);
						return ctx.bundle.Load(s.Substring(1), type);
					}
				}
				if (type.IsEnum) return Enum.Parse(type, s, true);
				if (type == typeof(string) || type == typeof(object)) return s;
				if (type == typeof(char)) return s[0];
				return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
			}
			if (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) return v.GetBoolean();
			if (v.ValueKind == JsonValueKind.Number)
			{
				if (type.IsEnum) return Enum.ToObject(type, v.GetInt64());
				if (type == typeof(object)) return v.GetDouble();
				return Convert.ChangeType(v.GetDouble(), type, CultureInfo.InvariantCulture);
			}
			if (v.ValueKind == JsonValueKind.Array)
			{
				if (type.IsArray)
				{
					Array a = Array.CreateInstance(type.GetElementType(), v.GetArrayLength());
					int i = 0;
					foreach (JsonElement e in v.EnumerateArray()) a.SetValue(Value(e, type.GetElementType(), ctx), i++);
					return a;
				}
				if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				{
					var list = (IList)Activator.CreateInstance(type);
					foreach (JsonElement e in v.EnumerateArray()) list.Add(Value(e, type.GetGenericArguments()[0], ctx));
					return list;
				}
				// Vectors, colours, quaternions, rects: the constructor that takes as many numbers.
				foreach (ConstructorInfo c in type.GetConstructors())
				{
					ParameterInfo[] ps = c.GetParameters();
					if (ps.Length != v.GetArrayLength() || !Array.TrueForAll(ps, p => p.ParameterType.IsPrimitive)) continue;
					var args = new object[ps.Length];
					int i = 0;
					foreach (JsonElement e in v.EnumerateArray()) { args[i] = Convert.ChangeType(e.GetDouble(), ps[i].ParameterType, CultureInfo.InvariantCulture); i++; }
					return c.Invoke(args);
				}
				throw new InvalidOperationException("Cannot make a " + type.Name + " from an array");
			}
			// An object: a dictionary, or a new instance of the type (or of "$type") with its members set.
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				var dict = (IDictionary)Activator.CreateInstance(type);
				Type[] kv = type.GetGenericArguments();
				foreach (JsonProperty p in v.EnumerateObject())
					dict[Convert.ChangeType(p.Name, kv[0], CultureInfo.InvariantCulture)] = Value(p.Value, kv[1], ctx);
				return dict;
			}
			JsonElement typeName;
			Type made = type;
			if (v.TryGetProperty("$type", out typeName))
			{
				made = FindType(typeName.GetString());
				if (made == null) throw new InvalidOperationException("No type " + typeName.GetString());
			}
			object obj = Activator.CreateInstance(made, true);
			foreach (JsonProperty p in v.EnumerateObject())
				if (p.Name != "$type") SetMember(obj, p.Name, p.Value, ctx);
			return obj;
		}

		/// <summary>"path[:Type]" from the prefab root ("" is the root): the GameObject, its Transform, or its component of the type.</summary>
		static object Reference(string path, Type type, Context ctx)
		{
			if (ctx == null || ctx.root == null) throw new InvalidOperationException("A reference @" + path + " outside a prefab");
			string typeName = null;
			int colon = path.IndexOf(':');
			if (colon >= 0) { typeName = path.Substring(colon + 1); path = path.Substring(0, colon); }
			Transform t = path.Length == 0 ? ctx.root.transform : ctx.root.transform.Find(path);
			if (t == null) throw new InvalidOperationException("Prefab " + ctx.root.name + ": no object " + path);
			if (typeName != null) return t.gameObject.GetComponent(FindType(typeName));
			if (type == typeof(GameObject) || type == typeof(Object) || type == typeof(object)) return t.gameObject;
			if (type == typeof(Transform)) return t;
			return t.gameObject.GetComponent(type);
		}
	}
}
