// Replacement for iTween: move/scale/rotate/value tweens as a component on the moved object, Catmull-Rom paths, by-name callbacks.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only these two ease types exist here. Any other easetype name given as a string makes
	/// Enum.Parse throw in Launch, where iTween would accept it.
	/// </summary>
	public enum EaseType { easeOutExpo, linear }

	/// <summary>
	/// There is no plain loop type here, unlike iTween, so looptype "loop" as a string also throws
	/// in Launch.
	/// </summary>
	public enum LoopType { none, pingPong }

	enum Kind { Move, Scale, Rotate, RotateAdd, Value }

	Kind kind;
	Hashtable args;
	string tweenName;
	float time, delay, elapsed;
	EaseType easeType;
	LoopType loopType;
	bool isLocal, begun, reverse;
	Vector3 a, b;
	Color colorA, colorB;
	Quaternion startRotation;
	Path path;

	// Keys of args are lower-case; values may be any numeric type.
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		// A trailing key with no value is silently dropped. iTween instead logs an error and
		// returns null when it gets an odd number of arguments.
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }

	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }

	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateAdd); }

	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }

	public static void ScaleFrom(GameObject target, Vector3 scale, float time)
	{
		ScaleFrom(target, Hash("scale", scale, "time", time));
	}

	// Sets the given scale at once and tweens back to the scale the object had.
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		args = Clean(args);
		Vector3 original = target.transform.localScale;
		target.transform.localScale = Axes(args, args.ContainsKey("scale") ? (Vector3)args["scale"] : original);
		args.Remove("x");
		args.Remove("y");
		args.Remove("z");
		args["scale"] = original;
		Launch(target, args, Kind.Scale);
	}

	// Places the object at the given fraction of the path's length.
	public static void PutOnPath(GameObject target, Transform[] path, float percent)
	{
		target.transform.position = new Path(Positions(path)).At(percent);
	}

	public static void DrawPath(Transform[] path)
	{
		List<Vector3> points = new Path(Positions(path)).points;
		for (int i = 1; i < points.Count; i++)
			Gizmos.DrawLine(points[i - 1], points[i]);
	}

	public static void StopByName(string name)
	{
		foreach (iTween tween in UnityEngine.Object.FindObjectsOfType(typeof(iTween)))
			if (tween.tweenName == name)
				UnityEngine.Object.Destroy(tween);
	}

	public static void Resume()
	{
		foreach (iTween tween in UnityEngine.Object.FindObjectsOfType(typeof(iTween)))
			tween.enabled = true;
	}

	static Hashtable Clean(Hashtable args)
	{
		Hashtable clean = new Hashtable();
		foreach (DictionaryEntry entry in args)
			clean[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
		return clean;
	}

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = Clean(args);
		tween.tweenName = tween.args["name"] as string;
		tween.time = Number(tween.args, "time", 1f);
		tween.delay = Number(tween.args, "delay", 0f);
		tween.easeType = (EaseType)Named(tween.args, "easetype", typeof(EaseType), EaseType.easeOutExpo);
		tween.loopType = (LoopType)Named(tween.args, "looptype", typeof(LoopType), LoopType.none);
		tween.isLocal = tween.args.ContainsKey("islocal") && (bool)tween.args["islocal"];
	}

	static float Number(Hashtable args, string key, float fallback)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	static object Named(Hashtable args, string key, Type type, object fallback)
	{
		object value = args[key];
		if (value is string)
			return Enum.Parse(type, (string)value, true);
		return value ?? fallback;
	}

	// The given vector with its x, y, z replaced by the "x", "y", "z" arguments present.
	static Vector3 Axes(Hashtable args, Vector3 v)
	{
		return new Vector3(Number(args, "x", v.x), Number(args, "y", v.y), Number(args, "z", v.z));
	}

	static Vector3[] Positions(Transform[] path)
	{
		Vector3[] points = new Vector3[path.Length];
		for (int i = 0; i < path.Length; i++)
			points[i] = path[i].position;
		return points;
	}

	Vector3 Position
	{
		get { return isLocal ? transform.localPosition : transform.position; }
		set { if (isLocal) transform.localPosition = value; else transform.position = value; }
	}

	// Takes the start values when the delay is over.
	void Begin()
	{
		switch (kind) {
		case Kind.Move:
			if (args.ContainsKey("path")) {
				List<Vector3> points = new List<Vector3>(args["path"] is Transform[] ? Positions((Transform[])args["path"]) : (Vector3[])args["path"]);
				if ((!args.ContainsKey("movetopath") || (bool)args["movetopath"]) && Position != points[0])
					points.Insert(0, Position);
				path = new Path(points.ToArray());
			} else {
				a = Position;
				b = (Vector3)args["position"];
			}
			break;
		case Kind.Scale:
			a = transform.localScale;
			b = Axes(args, args.ContainsKey("scale") ? (Vector3)args["scale"] : a);
			break;
		case Kind.Rotate:
			a = isLocal ? transform.localEulerAngles : transform.eulerAngles;
			Vector3 to = (Vector3)args["rotation"];
			b = a + new Vector3(Turn(a.x, to.x), Turn(a.y, to.y), Turn(a.z, to.z));
			break;
		case Kind.RotateAdd:
			startRotation = transform.localRotation;
			b = Axes(args, Vector3.zero);
			break;
		case Kind.Value:
			object from = args["from"], target = args["to"];
			if (from is Color) {
				colorA = (Color)from;
				colorB = (Color)target;
			} else if (from is Vector3) {
				a = (Vector3)from;
				b = (Vector3)target;
			} else {
				a = new Vector3(Convert.ToSingle(from), 0, 0);
				b = new Vector3(Convert.ToSingle(target), 0, 0);
			}
			break;
		}
	}

	// The shortest turn in degrees from one angle to another.
	static float Turn(float from, float to)
	{
		float d = (to - from) % 360f;
		if (d > 180f) d -= 360f;
		if (d < -180f) d += 360f;
		return d;
	}

	void Update()
	{
		if (delay > 0f) {
			delay -= Time.deltaTime;
			return;
		}
		if (!begun) {
			begun = true;
			Begin();
			Call("onstart", null);
		}
		elapsed += Time.deltaTime;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		float p = Ease(t);
		Call("onupdate", Apply(reverse ? 1f - p : p));
		if (t < 1f)
			return;
		if (loopType == LoopType.none)
			UnityEngine.Object.Destroy(this);
		else {
			elapsed = 0f;
			reverse = !reverse;
		}
		Call("oncomplete", null);
	}

	float Ease(float t)
	{
		if (easeType == EaseType.linear || t >= 1f)
			return t;
		return 1f - Mathf.Pow(2f, -10f * t);
	}

	// Sets the tweened property at fraction p; for ValueTo returns the value for onupdate.
	object Apply(float p)
	{
		switch (kind) {
		case Kind.Move:
			if (path == null) {
				Position = a + (b - a) * p;
			} else {
				Position = path.At(p);
				if (args.ContainsKey("orienttopath") && (bool)args["orienttopath"]) {
					Vector3 ahead = path.At(reverse ? p - 0.05f : p + 0.05f);
					if (ahead != Position)
						transform.LookAt(ahead);
				}
			}
			break;
		case Kind.Scale:
			transform.localScale = a + (b - a) * p;
			break;
		case Kind.Rotate:
			if (isLocal)
				transform.localRotation = Quaternion.Euler(a + (b - a) * p);
			else
				transform.rotation = Quaternion.Euler(a + (b - a) * p);
			break;
		case Kind.RotateAdd:
			transform.localRotation = startRotation * Quaternion.Euler(b * p);
			break;
		case Kind.Value:
			if (args["from"] is Color)
				return colorA + (colorB - colorA) * p;
			if (args["from"] is Vector3)
				return a + (b - a) * p;
			return a.x + (b.x - a.x) * p;
		}
		return null;
	}

	// Sends the method named by args[key] to args[key + "target"] (default: this object), with
	// args[key + "params"], else the given value, else no argument.
	void Call(string key, object value)
	{
		string method = args[key] as string;
		if (method == null)
			return;
		GameObject target = args[key + "target"] as GameObject;
		if (target == null)
			target = gameObject;
		object arg = args.ContainsKey(key + "params") ? args[key + "params"] : value;
		if (arg != null)
			target.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
		else
			target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}

	// A Catmull-Rom curve through the points (ends extended by mirroring), sampled by length.
	class Path
	{
		const int Steps = 16;
		public List<Vector3> points = new List<Vector3>();
		List<float> lengths = new List<float>();

		public Path(Vector3[] p)
		{
			int n = p.Length;
			Vector3[] c = new Vector3[n + 2];
			Array.Copy(p, 0, c, 1, n);
			c[0] = n > 1 ? p[0] + (p[0] - p[1]) : p[0];
			c[n + 1] = n > 1 ? p[n - 1] + (p[n - 1] - p[n - 2]) : p[n - 1];
			points.Add(p[0]);
			lengths.Add(0f);
			for (int i = 0; i < n - 1; i++) {
				for (int s = 1; s <= Steps; s++) {
					float t = s / (float)Steps;
					Vector3 q = 0.5f * (2f * c[i + 1] + (c[i + 2] - c[i]) * t
						+ (2f * c[i] - 5f * c[i + 1] + 4f * c[i + 2] - c[i + 3]) * (t * t)
						+ (3f * c[i + 1] - c[i] - 3f * c[i + 2] + c[i + 3]) * (t * t * t));
					lengths.Add(lengths[lengths.Count - 1] + Vector3.Distance(points[points.Count - 1], q));
					points.Add(q);
				}
			}
		}

		public Vector3 At(float percent)
		{
			float d = Mathf.Clamp01(percent) * lengths[lengths.Count - 1];
			int i = lengths.BinarySearch(d);
			if (i >= 0)
				return points[i];
			i = ~i;
			if (i >= points.Count)
				return points[points.Count - 1];
			return Vector3.Lerp(points[i - 1], points[i], (d - lengths[i - 1]) / (lengths[i] - lengths[i - 1]));
		}
	}
}
