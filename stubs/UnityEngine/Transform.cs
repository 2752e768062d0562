// Stand-in for the Unity engine: Transform (hierarchy, local and world pose) and Space.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		internal Transform() { }

		public Transform parent
		{
			get { return parentT; }
			set { SetParent(value, true); }
		}

		// Keeps the world pose unless worldPositionStays is false.
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, parentT)) return;
			// As in Unity, a transform cannot go under itself or under one of its children.
			for (Transform r = p; !ReferenceEquals(r, null); r = r.parentT)
				if (ReferenceEquals(r, this)) { Debug.LogError("Cannot make '" + name + "' a child of itself or of its own child."); return; }
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			Engine.ChangeTree(go, () =>
			{
				if (!ReferenceEquals(parentT, null)) parentT.children.Remove(this);
				parentT = p;
				if (!ReferenceEquals(p, null)) p.children.Add(this);
			});
			if (!worldPositionStays) return;
			position = pos;
			rotation = rot;
			Vector3 ps = ReferenceEquals(p, null) ? Vector3.one : p.lossyScale;
			localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
		}
		static float Div(float a, float b) { return b != 0f ? a / b : a; }

		public Transform root
		{
			get
			{
				Transform r = this;
				while (!ReferenceEquals(r.parentT, null)) r = r.parentT;
				return r;
			}
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		// By name or "a/b" path below this transform, inactive children included.
		public Transform Find(string name)
		{
			Transform r = this;
			foreach (string part in name.Split('/'))
			{
				r = r.FindDirect(part);
				if (ReferenceEquals(r, null)) return null;
			}
			return r;
		}
		public Transform FindChild(string name) { return Find(name); }
		internal Transform FindDirect(string name)
		{
			foreach (Transform c in children) if (!c.destroyed && c.go.name == name) return c;
			return null;
		}

		public Vector3 position
		{
			get { return ReferenceEquals(parentT, null) ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = ReferenceEquals(parentT, null) ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return ReferenceEquals(parentT, null) ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = ReferenceEquals(parentT, null) ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale
		{
			// Multiplies the scales down the hierarchy and ignores rotation. Unity derives
			// lossyScale from the world matrix, so the two differ under a rotated parent that is
			// not scaled evenly.
			get { return ReferenceEquals(parentT, null) ? localScale : Vector3.Scale(parentT.lossyScale, localScale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return ReferenceEquals(parentT, null) ? v : parentT.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = ReferenceEquals(parentT, null) ? p : parentT.InverseTransformPoint(p);
			v = Quaternion.Inverse(localRotation) * (v - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public void Translate(Vector3 v, Space relativeTo)
		{
			position += relativeTo == Space.World ? v : TransformDirection(v);
		}
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(Vector3 v, Transform relativeTo)
		{
			position += ReferenceEquals(relativeTo, null) ? v : relativeTo.TransformDirection(v);
		}

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }
		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		// Unity 3: the axis is local and the angle is in radians.
		public void RotateAroundLocal(Vector3 axis, float angle)
		{
			rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, TransformDirection(axis)) * rotation;
		}

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}
}
