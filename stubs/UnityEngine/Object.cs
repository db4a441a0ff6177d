// Stand-in for Unity's Object (engine, not available here): the base of every engine object, with its
// "fake null" (a destroyed object compares equal to null), Destroy at the end of the frame, Instantiate as a
// deep copy of a GameObject tree, DontDestroyOnLoad and FindObjectOfType(s) over the live scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int siguienteId;
		int id = ++siguienteId;
		string nombre = "";
		internal bool destruido;

		public virtual string name { get { return nombre; } set { nombre = value ?? ""; } }
		internal Object Copia()
		{
			Object o = (Object)MemberwiseClone();
			o.id = ++siguienteId;
			return o;
		}
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return id; }
		public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && destruido); }

		static bool Nulo(Object o) { return ReferenceEquals(o, null) || o.destruido; }
		public static bool operator ==(Object a, Object b)
		{
			if (Nulo(a) || Nulo(b)) return Nulo(a) && Nulo(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Nulo(o); }

		/// <summary>Destroys the object at the end of the current frame (of the next one when called outside the loop).</summary>
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (Nulo(obj)) return;
			Motor.DestruirLuego(obj, t);
		}
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go == null) return;
			if (go.transform.parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
			go.conservar = true;
		}

		public static Object Instantiate(Object original) { return Motor.Clonar(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Motor.Clonar(original, position, rotation); }

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Motor.Buscar(type)) return o;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> l = new List<T>();
			foreach (Object o in Motor.Buscar(typeof(T))) l.Add((T)o);
			return l.ToArray();
		}
	}
}
