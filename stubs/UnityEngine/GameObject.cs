// Stand-in for Unity's GameObject (engine, not available here): a node of the scene tree holding its
// Transform and components; activation runs the behaviours' Awake/OnEnable/OnDisable, lookups by name,
// path and tag see the active objects of the live scene, messages are sent by name through reflection.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> componentes = new List<Component>();
		internal bool activo = true;
		internal bool conservar;  // DontDestroyOnLoad
		internal bool esRecurso;  // a prefab or asset: outside the scene, no life cycle
		Transform t;

		public GameObject(string name)
		{
			this.name = name;
			t = new Transform();
			t.go = this;
			componentes.Add(t);
			Motor.Registrar(this);
		}

		public Transform transform { get { return t; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as the tag in this stub, unlike Unity, which reports an error for
		/// a tag not defined in the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is accepted as the layer in this stub, unlike Unity, which keeps layers within 0
		/// to 31 and reports an error for other values.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf { get { return activo; } }
		public bool activeInHierarchy
		{
			get { return activo && !destruido && !esRecurso && (t.parent == null || t.parent.gameObject.activeInHierarchy); }
		}
		public void SetActive(bool value)
		{
			if (activo == value) return;
			Motor.CambiarActivacion(this, () => activo = value);
		}

		// Components
		public Component AddComponent(Type componentType) { return Motor.Agregar(this, componentType); }
		public T AddComponent<T>() where T : Component { return (T)Motor.Agregar(this, typeof(T)); }
		/// <summary>Adds the component class of that name, looked up in the loaded assemblies.</summary>
		public Component AddComponent(string className)
		{
			foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				foreach (Type t in a.GetTypes())
					if (t.Name == className && typeof(Component).IsAssignableFrom(t)) return AddComponent(t);
			Debug.LogError("AddComponent: class '" + className + "' not found");
			return null;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in componentes) if (type.IsInstanceOfType(c) && !c.destruido) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		/// <summary>The first component whose class has that name.</summary>
		public Component GetComponent(string type)
		{
			foreach (Component c in componentes) if (c.GetType().Name == type && !c.destruido) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> l = new List<T>();
			foreach (Component c in componentes) if (c is T x && !c.destruido) l.Add(x);
			return l.ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> l = new List<T>();
			Recorrer(this, includeInactive, go => l.AddRange(go.GetComponents<T>()));
			return l.ToArray();
		}

		static void Recorrer(GameObject go, bool inactivos, Action<GameObject> f)
		{
			if (!inactivos && !go.activeInHierarchy) return;
			f(go);
			foreach (Transform h in go.t.hijos.ToArray()) Recorrer(h.gameObject, inactivos, f);
		}

		// Messages
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Mensaje(new[] { this }, methodName, value, options);
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			List<GameObject> l = new List<GameObject>();
			Recorrer(this, false, l.Add);
			Mensaje(l, methodName, parameter, options);
		}

		/// <summary>Calls the method on every behaviour (enabled or not) of the active objects.</summary>
		void Mensaje(IEnumerable<GameObject> objetos, string metodo, object valor, SendMessageOptions opciones)
		{
			bool recibido = false;
			foreach (GameObject go in objetos)
				if (go.activeInHierarchy)
				foreach (Component c in go.componentes.ToArray())
					if (c is MonoBehaviour mb && !mb.destruido && Motor.Llamar(mb, metodo, valor)) recibido = true;
			if (!recibido && opciones == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + metodo + " has no receiver!");
		}

		// Scene lookups (active objects only)
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			string[] partes = name.Trim('/').Split('/');
			bool desdeRaiz = name.StartsWith("/");
			foreach (GameObject go in Motor.Objetos())
			{
				if (!go.activeInHierarchy || go.name != partes[partes.Length - 1]) continue;
				Transform p = go.t;
				int i = partes.Length - 1;
				while (i > 0 && p.parent != null && p.parent.name == partes[i - 1]) { p = p.parent; i--; }
				if (i == 0 && (!desdeRaiz || p.parent == null)) return go;
			}
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
		/// a UnityException; null and empty tags are simply compared here.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject go in Motor.Objetos()) if (go.activeInHierarchy && go.tag == tag) l.Add(go);
			return l.ToArray();
		}
	}
}
