// Stand-in for Unity's 3D physics queries (engine, not available here): Ray, RaycastHit and Physics.Raycast,
// which tests a ray against the enabled box and sphere colliders of the active objects and gives the nearest.
using System;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float mejor = float.PositiveInfinity;
			foreach (Object o in Motor.Buscar(typeof(Collider)))
			{
				Collider c = (Collider)o;
				float d = c.enabled ? c.Distancia(ray) : -1f;
				if (d >= 0f && d < mejor) { mejor = d; hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(d), distance = d }; }
			}
			return hitInfo.collider != null;
		}
	}

	public partial class Collider
	{
		/// <summary>Distance along the ray to where it enters this collider; negative when it misses.</summary>
		internal virtual float Distancia(Ray ray) { return -1f; }
	}

	public partial class BoxCollider
	{
		internal override float Distancia(Ray ray)
		{
			// Slab test in the collider's local space, where the box is axis-aligned.
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			float t0 = 0f, t1 = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				float h = (i == 0 ? size.x : i == 1 ? size.y : size.z) / 2f;
				if (Math.Abs(di) < 1e-9f) { if (oi < -h || oi > h) return -1f; continue; }
				float a = (-h - oi) / di, b = (h - oi) / di;
				t0 = Math.Max(t0, Math.Min(a, b));
				t1 = Math.Min(t1, Math.Max(a, b));
				if (t0 > t1) return -1f;
			}
			return t0;  // d has the length of one world unit along the ray, so t is a world distance
		}
	}

	public partial class SphereCollider
	{
		internal override float Distancia(Ray ray)
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			Vector3 m = ray.origin - transform.TransformPoint(center);
			float b = m.x * ray.direction.x + m.y * ray.direction.y + m.z * ray.direction.z, c = m.sqrMagnitude - r * r;
			if (c > 0f && b > 0f) return -1f;
			float disc = b * b - c;
			if (disc < 0f) return -1f;
			return Math.Max(0f, -b - (float)Math.Sqrt(disc));
		}
	}
}
