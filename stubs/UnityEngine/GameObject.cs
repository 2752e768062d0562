// Stand-in for the Unity engine: GameObject (components, activation, tags, Find, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly Transform t;
		internal bool activeFlag = true;
		internal bool keepOnLoad;              // DontDestroyOnLoad
		internal bool isPrefab;                // an asset root (Engine.CreatePrefab)

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			t = (Transform)AttachNew(typeof(Transform));
			Engine.objects.Add(this);
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type c in components) AddComponent(c);
		}

		public Transform transform { get { return t; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is kept as the tag here, while Unity rejects a tag that is not defined in the
		/// project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is kept as the layer here, while Unity accepts only 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy
		{
			get { return activeFlag && (ReferenceEquals(t.parentT, null) || t.parentT.go.activeInHierarchy); }
		}
		// Unity 3's flag as Unity 4 keeps it: reads the state in the hierarchy, sets the object's own flag.
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			Engine.ChangeTree(this, () => activeFlag = value);
		}

		public void SetActiveRecursively(bool state)
		{
			Engine.ChangeTree(this, () => SetFlags(t, state));
		}
		static void SetFlags(Transform tr, bool state)
		{
			tr.go.activeFlag = state;
			foreach (Transform c in tr.children) SetFlags(c, state);
		}

		// An asset (prefab) object or a child of one: no lifecycle, not found by Find.
		internal bool IsAsset
		{
			get
			{
				Transform r = t;
				while (!ReferenceEquals(r.parentT, null)) r = r.parentT;
				return r.go.isPrefab;
			}
		}

		internal Component AttachNew(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			c.order = ++Engine.componentOrder;
			components.Add(c);
			Engine.components.Add(c);
			return c;
		}

		// [RequireComponent] types come first when missing.
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = AttachNew(componentType);
			if (activeInHierarchy && Engine.IsLive(this)) Engine.Wake(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public Component[] GetComponents(Type type) { return Collect(type, false, false).ToArray(); }
		public T[] GetComponents<T>() { return Cast<T>(Collect(typeof(T), false, false)); }

		// Depth first, this object first; only active objects.
		public Component GetComponentInChildren(Type type)
		{
			List<Component> l = Collect(type, true, false);
			return l.Count > 0 ? l[0] : null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public T[] GetComponentsInChildren<T>() { return Cast<T>(Collect(typeof(T), true, false)); }

		List<Component> Collect(Type type, bool children, bool includeInactive)
		{
			var l = new List<Component>();
			if (children) CollectTree(this, type, includeInactive, l);
			else foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) l.Add(c);
			return l;
		}
		static void CollectTree(GameObject g, Type type, bool includeInactive, List<Component> l)
		{
			if (!includeInactive && !g.activeInHierarchy) return;
			foreach (Component c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) l.Add(c);
			foreach (Transform ch in g.t.children) CollectTree(ch.go, type, includeInactive, l);
		}
		static T[] Cast<T>(List<Component> l)
		{
			var a = new T[l.Count];
			for (int i = 0; i < a.Length; i++) a[i] = (T)(object)l[i];
			return a;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Engine.Deliver(new[] { this }, methodName, value, options);
		}

		// By name anywhere, or by path ("a/b", "/root/b"); active scene objects only.
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool rooted = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject g in Engine.SceneObjects())
			{
				if (!g.activeInHierarchy || g.name != parts[0]) continue;
				if (rooted && !ReferenceEquals(g.t.parentT, null)) continue;
				Transform r = g.t;
				for (int i = 1; i < parts.Length && !ReferenceEquals(r, null); i++) r = r.FindDirect(parts[i]);
				if (!ReferenceEquals(r, null) && r.go.activeInHierarchy) return r.go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// A tag that was never defined simply finds nothing (null) in this stub, unlike Unity,
		/// which throws for an undefined tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in Engine.SceneObjects()) if (g.tag == tag && g.activeInHierarchy) return g;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var l = new List<GameObject>();
			foreach (GameObject g in Engine.SceneObjects()) if (g.tag == tag && g.activeInHierarchy) l.Add(g);
			return l.ToArray();
		}
	}
}
