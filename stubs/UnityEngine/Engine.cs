// Stand-in for the Unity engine: Engine, the host's handle (frame loop, lifecycle, messages, invokes, coroutines, scenes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// Builds the named scene's objects; LoadLevel calls it inside BeginScene/EndScene.
		public static Action<string> SceneBuilder;
		public static List<string> SceneNames = new List<string>();
		public static Action<string> Log = Console.WriteLine;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static int componentOrder;
		internal static int building;
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static string pendingLevel;
		static int invokeSeq;
		static AsyncOperation pendingOp;

		internal class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float due, repeat;
			public int seq;
		}

		// Wipes the world (scene objects are destroyed without callbacks; prefabs are left alone).
		public static void Reset()
		{
			foreach (GameObject g in objects)
				if (!g.IsAsset)
				{
					g.destroyed = true;
					foreach (Component c in g.components) c.destroyed = true;
				}
			objects.Clear();
			components.Clear();
			destroyQueue.Clear();
			invokes.Clear();
			coroutines.Clear();
			building = 0;
			pendingLevel = null;
			pendingOp = null;
			Time.Reset();
			Input.Reset();
			Application.Reset();
			GUI.Reset();
		}

		public static void BeginScene() { building++; }

		// Wakes what was made since BeginScene: every Awake, then every OnEnable, in creation order.
		public static void EndScene()
		{
			if (building == 0 || --building > 0) return;
			var list = LiveComponents();
			foreach (Component c in list) if (c.enabledState && !ShouldBeEnabled(c)) Sleep(c);
			foreach (Component c in list)
				if (!c.awoken && !c.destroyed && c.go.activeInHierarchy && IsLive(c.go)) { c.awoken = true; Call(c, "Awake"); }
			foreach (Component c in list)
				if (c.awoken && !c.enabledState && ShouldBeEnabled(c)) { c.enabledState = true; Call(c, "OnEnable"); }
		}

		// An asset object, not in the scene: Resources.Load returns such prefabs.
		public static GameObject CreatePrefab(string name)
		{
			var g = new GameObject(name);
			g.isPrefab = true;
			return g;
		}

		/// <summary>
		/// One Step is one frame with no FixedUpdate or physics phase, unlike Unity, which calls
		/// FixedUpdate at its fixed timestep alongside the frame loop.
		/// </summary>
		public static void Step(float dt)
		{
			Time.Advance(dt);
			Input.NextFrame();
			List<Component> live = LiveComponents();
			foreach (Component c in live)
				if (c is MonoBehaviour && !c.started && c.enabledState && !c.destroyed) { c.started = true; Call(c, "Start"); }
			RunPhase(live, "Update");
			RunInvokes();
			ResumeCoroutines(false);
			foreach (Component c in live)
				if (c.enabledState && !c.destroyed) Guard(c.EngineTick);
			RunPhase(live, "LateUpdate");
			// OnGUI runs once per Step here, while Unity calls it several times a frame, once for
			// each GUI event such as layout, repaint and input.
			RunPhase(live, "OnGUI");
			ResumeCoroutines(true);
			foreach (var d in destroyQueue.ToArray())
				if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
			if (pendingLevel != null) DoLoad();
			objects.RemoveAll(g => g.destroyed);
			components.RemoveAll(c => c.destroyed);
			coroutines.RemoveAll(c => c.done || c.stopped);
		}

		static void RunPhase(List<Component> live, string method)
		{
			foreach (Component c in live)
				if (c is MonoBehaviour && c.started && c.enabledState && !c.destroyed) Call(c, method);
		}

		static List<Component> LiveComponents()
		{
			var l = new List<Component>(components.Count);
			foreach (Component c in components) if (!c.destroyed && !(c is Transform) && !c.go.IsAsset) l.Add(c);
			return l;
		}

		internal static bool IsLive(GameObject g) { return building == 0 && !g.destroyed && !g.IsAsset; }

		static bool ShouldBeEnabled(Component c)
		{
			return !c.destroyed && (!(c is Behaviour b) || b.enabledFlag) && c.go.activeInHierarchy && IsLive(c.go);
		}

		internal static void Wake(Component c)
		{
			if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
			if (!c.enabledState && ShouldBeEnabled(c)) { c.enabledState = true; Call(c, "OnEnable"); }
		}

		static void Sleep(Component c)
		{
			if (c.enabledState) { c.enabledState = false; Call(c, "OnDisable"); }
		}

		internal static void Refresh(Behaviour b)
		{
			if (building > 0 || b.destroyed || !b.go.activeInHierarchy || !IsLive(b.go)) return;
			if (b.enabledFlag) Wake(b); else Sleep(b);
		}

		internal static List<GameObject> Tree(GameObject g, List<GameObject> l = null)
		{
			l = l ?? new List<GameObject>();
			l.Add(g);
			foreach (Transform c in g.t.children) Tree(c.go, l);
			return l;
		}

		// Applies an activation or parent change and calls Awake/OnEnable/OnDisable where the state changed.
		internal static void ChangeTree(GameObject g, Action change)
		{
			var tree = Tree(g);
			var before = new bool[tree.Count];
			for (int i = 0; i < tree.Count; i++) before[i] = IsLive(tree[i]) && tree[i].activeInHierarchy;
			change();
			if (building > 0) return;
			for (int i = 0; i < tree.Count; i++)
			{
				GameObject x = tree[i];
				bool after = IsLive(x) && x.activeInHierarchy;
				if (after && !before[i])
					foreach (Component c in x.components.ToArray()) { if (!c.destroyed) Wake(c); }
				else if (!after && before[i])
				{
					foreach (Component c in x.components.ToArray()) Sleep(c);
					foreach (Coroutine co in coroutines) if (ReferenceEquals(co.owner.go, x)) co.stopped = true;
				}
			}
		}

		// After Instantiate: Awake and OnEnable for each component of the active copy.
		internal static void WakeTree(GameObject root)
		{
			if (!IsLive(root)) return;
			foreach (GameObject x in Tree(root))
				if (x.activeInHierarchy) foreach (Component c in x.components.ToArray()) if (!c.destroyed) Wake(c);
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				var tree = Tree(g);
				foreach (GameObject x in tree) foreach (Component c in x.components.ToArray()) Sleep(c);
				foreach (GameObject x in tree)
					foreach (Component c in x.components.ToArray()) if (c.awoken && !c.destroyed) Call(c, "OnDestroy");
				foreach (GameObject x in tree)
				{
					foreach (Component c in x.components) Forget(c);
					x.destroyed = true;
				}
				Transform p = g.t.parentT;
				if (!ReferenceEquals(p, null)) p.children.Remove(g.t);
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (o is Component c)
			{
				Sleep(c);
				if (c.awoken) Call(c, "OnDestroy");
				Forget(c);
				c.go.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			invokes.RemoveAll(i => ReferenceEquals(i.target, c));
			foreach (Coroutine co in coroutines) if (ReferenceEquals(co.owner, c)) co.stopped = true;
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject g in objects.ToArray()) if (!g.destroyed && !g.IsAsset) yield return g;
		}

		// FindObjectOfType: objects and components of active scene objects.
		internal static IEnumerable<Object> FindAll(Type type)
		{
			if (type.IsAssignableFrom(typeof(GameObject)))
				foreach (GameObject g in SceneObjects()) if (g.activeInHierarchy) yield return g;
			if (typeof(Component).IsAssignableFrom(type))
				foreach (Component c in components.ToArray())
					if (!c.destroyed && type.IsInstanceOfType(c) && !c.go.IsAsset && c.go.activeInHierarchy) yield return c;
		}

		// ---- calls by name ----

		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		// Methods of that name, public or not, most derived first (the engine's own bases excluded).
		static MethodInfo[] Methods(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			var l = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) l.Add(m);
			return methodCache[(type, name)] = l.ToArray();
		}

		// The overload for the argument's type; a method without parameters also takes a call with an argument.
		static MethodInfo Pick(Type type, string name, object value)
		{
			MethodInfo[] ms = Methods(type, name);
			if (value != null)
				foreach (MethodInfo m in ms)
				{
					var ps = m.GetParameters();
					if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(value)) return m;
				}
			foreach (MethodInfo m in ms) if (m.GetParameters().Length == 0) return m;
			if (value == null)
				foreach (MethodInfo m in ms) return m;
			return null;
		}

		// The arguments for m: none, or the value (the parameter type's default when it is null).
		static object[] Args(MethodInfo m, object value)
		{
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 0) return null;
			Type pt = ps[0].ParameterType;
			return new[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
		}

		static object Run(Component c, MethodInfo m, object value)
		{
			object r = null;
			try { r = m.Invoke(c, Args(m, value)); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
			if (r is IEnumerator e2 && c is MonoBehaviour mb) StartCoroutine(mb, e2, null);
			return r;
		}

		// Lifecycle message without arguments; an IEnumerator result (Start) runs as a coroutine.
		static void Call(Component c, string name)
		{
			foreach (MethodInfo m in Methods(c.GetType(), name))
				if (m.GetParameters().Length == 0) { Run(c, m, null); return; }
		}

		static void Guard(Action a)
		{
			try { a(); } catch (Exception e) { Debug.LogException(e); }
		}

		// SendMessage: to the scripts of the active objects given.
		internal static void Deliver(IEnumerable<GameObject> targets, string name, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject g in targets)
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
				{
					if (!(c is MonoBehaviour) || c.destroyed) continue;
					MethodInfo m = Pick(c.GetType(), name, value);
					if (m == null) continue;
					received = true;
					Run(c, m, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static object CallByName(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = Pick(mb.GetType(), name, value);
			if (m == null) { Debug.LogError("Coroutine '" + name + "' couldn't be started!"); return null; }
			try { return m.Invoke(mb, Args(m, value)); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			invokes.Add(new Invocation { target = target, method = method, due = Time.time + time, repeat = repeat, seq = ++invokeSeq });
		}

		static void RunInvokes()
		{
			var due = invokes.FindAll(i => i.due <= Time.time);
			due.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.seq.CompareTo(b.seq));
			foreach (Invocation i in due)
			{
				if (!invokes.Contains(i)) continue;
				if (i.target.destroyed) { invokes.Remove(i); continue; }
				if (i.repeat >= 0f) i.due += i.repeat; else invokes.Remove(i);
				MethodInfo m = null;
				foreach (MethodInfo x in Methods(i.target.GetType(), i.method)) if (x.GetParameters().Length == 0) { m = x; break; }
				if (m == null) Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
				else Run(i.target, m, null);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine, methodName = name };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more)
			{
				co.done = true;
				// Whoever waits for this coroutine goes on at once.
				foreach (Coroutine waiter in coroutines.ToArray())
					if (ReferenceEquals(waiter.wait, co) && !waiter.done && !waiter.stopped) Advance(waiter);
				return;
			}
			object y = co.routine.Current;
			co.wait = y;
			co.resumeFrame = Time.frameCount + 1;
			if (y is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
			else if (y is IEnumerator nested) co.wait = StartCoroutine(co.owner, nested, null);
		}

		// Waits: a frame (null or anything else), game seconds, end of frame, another coroutine, or isDone (AsyncOperation, WWW...).
		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object y = co.wait;
			if (y is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || Time.frameCount < co.resumeFrame) return false;
			if (y is WaitForSeconds) return Time.time >= co.resumeTime;
			if (y is Coroutine c) return c.done;
			if (y is AsyncOperation a) return a.isDone;
			// Any other yielded object with a public bool isDone is polled here until it is true,
			// whereas Unity waits just one frame for a yielded object it does not recognise.
			if (y != null)
			{
				PropertyInfo p = y.GetType().GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
				if (p != null && p.PropertyType == typeof(bool)) return (bool)p.GetValue(y);
			}
			return true;
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && !co.stopped && Ready(co, endOfFrame)) Advance(co);
		}

		// ---- levels ----

		internal static AsyncOperation RequestLoad(string name, int index)
		{
			// With no scene names registered, every name or index is accepted here, and an index
			// loads under its number as the name; Unity instead logs an error for a level that is
			// not in the build settings.
			if (SceneNames.Count > 0)
			{
				if (name == null && index >= 0 && index < SceneNames.Count) name = SceneNames[index];
				else if (name != null) index = SceneNames.IndexOf(name);
				if (name == null || index < 0)
				{
					Debug.LogError("Level '" + name + "' (" + index + ") couldn't be loaded because it has not been added to the build settings.");
					return new AsyncOperation();
				}
			}
			else if (name == null) name = index.ToString();
			pendingLevel = name;
			pendingOp = new AsyncOperation();
			return pendingOp;
		}

		// Ends the scene (all but DontDestroyOnLoad objects) and builds the next one.
		static void DoLoad()
		{
			string name = pendingLevel;
			AsyncOperation op = pendingOp;
			pendingLevel = null;
			pendingOp = null;
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && ReferenceEquals(g.t.parentT, null) && !g.isPrefab && !g.keepOnLoad) DestroyNow(g);
			Application.loadedLevelName = name;
			BeginScene();
			try { if (SceneBuilder != null) SceneBuilder(name); }
			finally { EndScene(); }
			op.prog = 1f;
			op.done = true;
		}
	}
}
