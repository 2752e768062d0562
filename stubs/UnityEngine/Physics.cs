// Stand-in for the Unity engine: colliders, Physics.Raycast (against the colliders' bounds) and Gizmos.
namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		// The world box around the local box (center, size) through the transform.
		protected Bounds WorldBounds(Vector3 center, Vector3 size)
		{
			Vector3 e = size * 0.5f;
			Vector3 min = transform.TransformPoint(center - e), max = min;
			for (int i = 1; i < 8; i++)
			{
				Vector3 p = transform.TransformPoint(center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z));
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
			Bounds b = new Bounds();
			b.SetMinMax(min, max);
			return b;
		}

		public virtual Bounds bounds { get { return WorldBounds(Vector3.zero, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds { get { return WorldBounds(center, size); } }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		/// <summary>The nearest enabled collider of an active object on the mask whose bounds the ray enters within distance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				float d;
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && Enter(c.bounds, ray, out d) && d <= distance && (!found || d < hitInfo.distance))
				{
					hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
					found = true;
				}
			}
			return found;
		}

		// Slab test: the distance at which the ray enters the box from outside (a ray starting inside does not hit).
		static bool Enter(Bounds b, Ray ray, out float enter)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			Vector3 min = b.min, max = b.max, o = ray.origin, d = ray.direction;
			enter = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (d[i] == 0f)
				{
					if (o[i] < min[i] || o[i] > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				tmin = Mathf.Max(tmin, Mathf.Min(t1, t2));
				tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
			}
			if (tmin > tmax || tmin < 0f) return false;
			enter = tmin;
			return true;
		}
	}

	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawIcon(Vector3 center, string name) { }
	}
}
