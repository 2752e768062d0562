// Stand-in for the Unity engine: Object (null semantics, Instantiate with field copy, Destroy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal static int nextId;
		internal int id = ++nextId;
		internal bool destroyed;
		string objectName = "";

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return objectName; }
		internal virtual void SetName(string value) { objectName = value; }

		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// A destroyed object compares equal to null.
		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }
		public override int GetHashCode() { return id; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }

		/// <summary>
		/// This stub flags any game object, child or root, whereas Unity's DontDestroyOnLoad only
		/// takes effect on root game objects or components on them and warns otherwise.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component c ? c.gameObject : null);
			if (!ReferenceEquals(go, null)) go.keepOnLoad = true;
		}

		// Active scene objects only.
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.FindAll(type)) return o;
			return null;
		}
		public static Object[] FindObjectsOfType(Type type) { return new List<Object>(Engine.FindAll(type)).ToArray(); }

		public static Object Instantiate(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			return Cloner.Clone(original, false, Vector3.zero, Quaternion.identity);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			return Cloner.Clone(original, true, position, rotation);
		}
	}

	// Copies objects as Unity's serialization does: game classes keep only their serialized fields
	// (public or [SerializeField], of serializable types); the engine's own classes are copied whole.
	// References to objects inside the copied tree point at the copy.
	static class Cloner
	{
		static readonly Assembly engineAsm = typeof(Object).Assembly;

		internal static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (ReferenceEquals(srcRoot, null))
			{
				Type type = original.GetType();
				Object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? (Object)Activator.CreateInstance(type, true) : (Object)RuntimeHelpers.GetUninitializedObject(type);
				if (copy.id == 0) copy.id = ++Object.nextId;
				map[original] = copy;
				CopyFields(original, copy, original.GetType(), map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyTree(srcRoot, null, map, pairs);
			root.name = srcRoot.name + "(Clone)";
			root.transform.localPosition = placed ? position : srcRoot.transform.position;
			root.transform.localRotation = placed ? rotation : srcRoot.transform.rotation;
			foreach (var p in pairs)
			{
				if (p.Key is Behaviour b) ((Behaviour)p.Value).enabledFlag = b.enabledFlag;
				CopyFields(p.Key, p.Value, p.Key.GetType(), map);
			}
			Engine.WakeTree(root);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeFlag = src.activeFlag;
			Transform t = go.transform;
			t.parentT = parent;
			if (!ReferenceEquals(parent, null)) parent.children.Add(t);
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			map[src] = go;
			map[src.transform] = t;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component copy = go.AttachNew(c.GetType());
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in src.transform.children) CopyTree(child.gameObject, t, map, pairs);
			return go;
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(object) || t == typeof(ValueType);
		}

		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
			{
				bool engine = t.Assembly == engineAsm;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (engine) f.SetValue(dst, CloneAny(f.GetValue(src), map));
					else if (IsSerialized(f)) f.SetValue(dst, CloneSerialized(f.GetValue(src), f.FieldType, map));
				}
			}
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			return IsSerializableType(f.FieldType);
		}

		// [Serializable], or a delegate type (as the obsolete Type.IsSerializable counts them).
		static bool MarkedSerializable(Type t)
		{
			return t.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(t);
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// If the element type qualifies, jagged arrays here and lists of lists on the next
			// line count as serialized, unlike Unity, whose serializer skips such nested
			// containers.
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (t.Assembly == engineAsm) return t.IsValueType || MarkedSerializable(t);
			if (t.Assembly == typeof(object).Assembly || t.IsAbstract || t.IsInterface || t.IsGenericType) return false;
			return MarkedSerializable(t);
		}

		// A value of a serialized field: Unity never keeps nulls for strings, arrays, lists and serializable classes.
		static object CloneSerialized(object v, Type ft, Dictionary<object, object> map)
		{
			if (v == null)
			{
				if (ft == typeof(string)) return "";
				if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
				if (typeof(Object).IsAssignableFrom(ft)) return null;
				if (ft.IsClass && ft.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(ft);
				return null;
			}
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (t.Assembly == engineAsm) return CloneAny(v, map);
			if (v is Array a)
			{
				Type et = t.GetElementType();
				Array na = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CloneSerialized(a.GetValue(i), et, map), i);
				return na;
			}
			if (v is IList list && t.IsGenericType)
			{
				Type et = t.GetGenericArguments()[0];
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in list) nl.Add(CloneSerialized(e, et, map));
				return nl;
			}
			// The copy takes the value's runtime type, so a subclass instance stays a subclass,
			// whereas Unity's plain field serialization without SerializeReference rebuilds the
			// declared field type and drops the subclass data.
			object copy = RuntimeHelpers.GetUninitializedObject(t);
			if (!t.IsValueType)
			{
				ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (ctor != null) copy = ctor.Invoke(null);
			}
			CopyFields(v, copy, t, map);
			return copy;
		}

		// Deep copy of the engine's own state (classes of this assembly, collections); other objects are shared.
		static object CloneAny(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || v is Type) return v;
			if (!t.IsValueType && map.TryGetValue(v, out object done)) return done;
			if (v is Array a)
			{
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(CloneAny(a.GetValue(i), map), i);
				return na;
			}
			if (t.IsGenericType && (v is IList || v is IDictionary) && t.GetConstructor(Type.EmptyTypes) != null)
			{
				object n = Activator.CreateInstance(t);
				map[v] = n;
				if (v is IDictionary d) foreach (DictionaryEntry e in d) ((IDictionary)n)[CloneAny(e.Key, map)] = CloneAny(e.Value, map);
				else foreach (object e in (IList)v) ((IList)n).Add(CloneAny(e, map));
				return n;
			}
			if (t.Assembly != engineAsm) return v;
			object copy = RuntimeHelpers.GetUninitializedObject(t);
			if (!t.IsValueType) map[v] = copy;
			for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(copy, CloneAny(f.GetValue(v), map));
			return copy;
		}
	}
}
