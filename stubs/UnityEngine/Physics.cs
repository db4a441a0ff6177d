// Stand-in for Unity's 3D physics (engine, not available here): Ray, RaycastHit and Physics.Raycast, which
// tests a ray against the enabled box and sphere colliders of the active objects and gives the nearest, and the
// trigger messages: each frame, before Update, the objects of two colliders that start or stop overlapping
// get OnTriggerEnter/OnTriggerExit with the other collider (none when one is disabled or destroyed, as in Unity).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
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
				if (d >= 0f && d < mejor) { mejor = d; hitInfo = new RaycastHit { collider = c }; }
			}
			return hitInfo.collider != null;
		}

		static readonly HashSet<(Collider, Collider)> contactos = new HashSet<(Collider, Collider)>();

		internal static void Limpiar() { contactos.Clear(); }

		/// <summary>Sends the trigger messages of this frame's overlaps.</summary>
		internal static void Disparadores()
		{
			List<Collider> l = new List<Collider>();
			foreach (Object o in Motor.Buscar(typeof(Collider))) if (((Collider)o).enabled) l.Add((Collider)o);
			HashSet<Collider> vivos = new HashSet<Collider>(l);
			HashSet<(Collider, Collider)> ahora = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < l.Count; i++)
				for (int j = i + 1; j < l.Count; j++)
					if (l[i].gameObject != l[j].gameObject && l[i].Solapa(l[j])) ahora.Add((l[i], l[j]));
			foreach (var (a, b) in new List<(Collider, Collider)>(contactos))
				if (!ahora.Contains((a, b)) && !ahora.Contains((b, a)))
				{
					contactos.Remove((a, b));
					if (vivos.Contains(a) && vivos.Contains(b)) Avisar("OnTriggerExit", a, b);
				}
			foreach (var (a, b) in ahora)
				if (!contactos.Contains((a, b)) && !contactos.Contains((b, a)))
				{
					contactos.Add((a, b));
					Avisar("OnTriggerEnter", a, b);
				}
		}

		static void Avisar(string mensaje, Collider a, Collider b)
		{
			a.gameObject.SendMessage(mensaje, b, SendMessageOptions.DontRequireReceiver);
			b.gameObject.SendMessage(mensaje, a, SendMessageOptions.DontRequireReceiver);
		}
	}

	public partial class Collider
	{
		/// <summary>Distance along the ray to where it enters this collider; negative when it misses.</summary>
		internal virtual float Distancia(Ray ray) { return -1f; }
		/// <summary>The point of this collider nearest to p (p itself when inside).</summary>
		internal virtual Vector3 Cercano(Vector3 p) { return transform.position; }

		internal bool Solapa(Collider otro)
		{
			if (otro is SphereCollider s) return s.Toca(this);
			if (this is SphereCollider t) return t.Toca(otro);
			// Two boxes: their boxes in world space (the corners' extent) overlap.
			Vector3[] a = ((BoxCollider)this).Esquinas(), b = ((BoxCollider)otro).Esquinas();
			return a[0].x <= b[1].x && b[0].x <= a[1].x && a[0].y <= b[1].y && b[0].y <= a[1].y && a[0].z <= b[1].z && b[0].z <= a[1].z;
		}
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

		internal override Vector3 Cercano(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p) - center, h = size / 2f;
			Vector3 c = new Vector3(Math.Clamp(l.x, -h.x, h.x), Math.Clamp(l.y, -h.y, h.y), Math.Clamp(l.z, -h.z, h.z));
			return transform.TransformPoint(center + c);
		}

		/// <summary>Min and max corners of the box in world space.</summary>
		internal Vector3[] Esquinas()
		{
			Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
			for (int i = 0; i < 8; i++)
			{
				Vector3 e = transform.TransformPoint(center + Vector3.Scale(size / 2f, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1)));
				min = Vector3.Min(min, e);
				max = Vector3.Max(max, e);
			}
			return new[] { min, max };
		}
	}

	public partial class SphereCollider
	{
		float Radio { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
		Vector3 Centro { get { return transform.TransformPoint(center); } }

		internal override Vector3 Cercano(Vector3 p)
		{
			Vector3 d = p - Centro;
			return d.magnitude <= Radio ? p : Centro + d.normalized * Radio;
		}

		internal bool Toca(Collider otro) { return (otro.Cercano(Centro) - Centro).magnitude <= Radio; }

		internal override float Distancia(Ray ray)
		{
			float r = Radio;
			Vector3 m = ray.origin - Centro;
			float b = m.x * ray.direction.x + m.y * ray.direction.y + m.z * ray.direction.z, c = m.sqrMagnitude - r * r;
			if (c > 0f && b > 0f) return -1f;
			float disc = b * b - c;
			if (disc < 0f) return -1f;
			return Math.Max(0f, -b - (float)Math.Sqrt(disc));
		}
	}
}
