// Stand-in for Unity's Transform (engine, not available here): the position, rotation and scale of a
// GameObject relative to its parent, the tree of children (Find/FindChild by path, GetChild, foreach) and
// the world values worked out through the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> hijos = new List<Transform>();
		Transform padre;
		Vector3 lp = Vector3.zero, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;

		internal Transform() { }

		public Transform parent { get { return padre; } set { SetParent(value); } }
		public int childCount { get { return hijos.Count; } }
		public Transform GetChild(int index) { return hijos[index]; }
		public IEnumerator GetEnumerator() { return hijos.ToArray().GetEnumerator(); }

		internal void PadreDirecto(Transform p) { padre = p; p.hijos.Add(this); }

		/// <summary>Moves it under the parent keeping its world position, rotation and scale.</summary>
		void SetParent(Transform parent)
		{
			if (ReferenceEquals(parent, padre)) return;
			Vector3 pos = position, esc = lossyScale;
			Quaternion rot = rotation;
			Motor.CambiarActivacion(gameObject, () =>
			{
				padre?.hijos.Remove(this);
				padre = parent;
				padre?.hijos.Add(this);
			});
			position = pos;
			rotation = rot;
			Vector3 pe = padre == null ? Vector3.one : padre.lossyScale;
			ls = new Vector3(Div(esc.x, pe.x), Div(esc.y, pe.y), Div(esc.z, pe.z));
		}

		/// <summary>The child (or descendant, with "a/b") of that name, active or not.</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string parte in name.Split('/'))
			{
				Transform hallado = null;
				foreach (Transform h in t.hijos) if (h.name == parte) { hallado = h; break; }
				if (hallado == null) return null;
				t = hallado;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return padre == null ? lp : padre.TransformPoint(lp); }
			set { lp = padre == null ? value : padre.InverseTransformPoint(value); }
		}
		internal Quaternion rotation
		{
			get { return padre == null ? lr : padre.rotation * lr; }
			set { lr = padre == null ? value : Quaternion.Inverse(padre.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		internal Vector3 lossyScale { get { return padre == null ? ls : Vector3.Scale(padre.lossyScale, ls); } }

		public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		internal Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public void Rotate(Vector3 eulerAngles) { localRotation = lr * Quaternion.Euler(eulerAngles); }
		/// <summary>Turns it by angle degrees about the axis, in its own space.</summary>
		public void Rotate(Vector3 axis, float angle)
		{
			Vector3 e = axis.normalized * (float)System.Math.Sin(angle * System.Math.PI / 360.0);
			localRotation = lr * new Quaternion(e.x, e.y, e.z, (float)System.Math.Cos(angle * System.Math.PI / 360.0));
		}
	}
}
