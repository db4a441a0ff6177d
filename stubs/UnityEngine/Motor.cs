// Stand-in for the Unity player's frame loop (engine, not available here): keeps the live objects, runs
// the behaviours' messages in the engine's order (Awake/OnEnable, Start, triggers, Update, coroutines,
// LateUpdate, OnGUI, end-of-frame waits, destroys), loads the scenes that the host registers, and clones objects.
// Single-threaded: everything runs on the thread that calls Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Motor
	{
		public const float PasoInicial = 1f / 30f;
		/// <summary>Simulated seconds per frame (before Time.timeScale).</summary>
		public static float Paso = PasoInicial;
		/// <summary>Every exception thrown by game code during the loop (also logged with Debug.LogException).</summary>
		public static readonly List<Exception> Excepciones = new List<Exception>();
		/// <summary>Raised for each exception of game code, as it is caught.</summary>
		public static event Action<Exception> AlFallar;
		/// <summary>The URLs that Application.OpenURL was asked to open.</summary>
		public static readonly List<string> UrlsAbiertas = new List<string>();
		/// <summary>Set by Application.Quit.</summary>
		public static bool SalidaPedida;

		internal static double tiempo;
		/// <summary>The real time since the start, as Unity's realtimeSinceStartup counts it.</summary>
		internal static readonly System.Diagnostics.Stopwatch reloj = System.Diagnostics.Stopwatch.StartNew();
		internal static int frame;
		internal static string escena = "";
		internal static int indiceEscena = -1;

		static readonly List<GameObject> objetos = new List<GameObject>();
		static readonly List<MonoBehaviour> comportamientos = new List<MonoBehaviour>();
		static readonly List<Coroutine> corrutinas = new List<Coroutine>();
		static readonly List<(Object obj, double hasta)> porDestruir = new List<(Object, double)>();
		static readonly List<(string nombre, bool aditiva, AsyncOperation op)> cargas = new List<(string, bool, AsyncOperation)>();
		static readonly List<string> nombresEscenas = new List<string>();
		static readonly Dictionary<string, Action> escenas = new Dictionary<string, Action>();
		static readonly List<MonoBehaviour> pendientes = new List<MonoBehaviour>();
		static readonly Dictionary<(Type, string), MethodInfo[]> metodos = new Dictionary<(Type, string), MethodInfo[]>();
		static int construyendo, creandoRecurso;
		static bool enFrame;

		// ---- Host interface

		/// <summary>Registers the builder of a scene; its build index is the order of registration (from 0).</summary>
		public static void RegistrarEscena(string nombre, Action construir)
		{
			if (!escenas.ContainsKey(nombre)) nombresEscenas.Add(nombre);
			escenas[nombre] = construir;
		}

		/// <summary>Builds objects outside the scene, as prefabs and assets are: no life cycle, not found by
		/// Find, kept across loads; Instantiate makes live copies of them.</summary>
		public static T CrearRecurso<T>(Func<T> construir)
		{
			creandoRecurso++;
			try { return construir(); }
			finally { creandoRecurso--; }
		}

		/// <summary>Sends OnApplicationPause(pausa) to every live behaviour, as when the player leaves or comes back.</summary>
		public static void PausarAplicacion(bool pausa) { Difundir("OnApplicationPause", pausa); }

		/// <summary>Runs one frame.</summary>
		public static void Frame()
		{
			if (enFrame) throw new InvalidOperationException("Motor.Frame called from inside a frame");
			enFrame = true;
			try
			{
				frame++;
				tiempo += Paso * Time.timeScale;
				while (cargas.Count > 0)
				{
					var c = cargas[0];
					cargas.RemoveAt(0);
					Cargar(c.nombre, c.aditiva, c.op);
				}
				IniciarPendientes();
				Physics.Disparadores();
				Cada("Update");
				foreach (Coroutine c in corrutinas.ToArray()) if (c.Lista(false)) c.Avanzar();
				Cada("LateUpdate");
				GUILayout.Dibujar(() => Cada("OnGUI"));
				foreach (Coroutine c in corrutinas.ToArray()) if (c.Lista(true)) c.Avanzar();
				corrutinas.RemoveAll(c => c.terminada || c.parada);
				foreach (var d in porDestruir.ToArray())
					if (d.hasta <= tiempo + 1e-6) { porDestruir.Remove(d); Destruir(d.obj); }
				objetos.RemoveAll(g => g.destruido);
				comportamientos.RemoveAll(m => m.destruido);
			}
			finally { enFrame = false; }
		}

		/// <summary>Runs the Start of the enabled behaviours that have not started yet (those that a Start enables
		/// too), as the frame does first and as Unity does before input reaches them.</summary>
		public static void IniciarPendientes()
		{
			for (bool hubo = true; hubo;)
			{
				hubo = false;
				foreach (MonoBehaviour mb in comportamientos.ToArray())
					if (!mb.iniciado && mb.encendido && !mb.destruido)
					{
						hubo = true;
						mb.iniciado = true;
						Llamar(mb, "Start", null, r => { if (r is IEnumerator e) Iniciar(mb, e, null); });
					}
			}
		}

		/// <summary>Forgets every object, scene, resource, coroutine, pending destroy and load, and resets the
		/// clock, the step, the records and Application's settings; the objects become destroyed (== null)
		/// without their callbacks. AlFallar's handlers and PlayerPrefs stay.</summary>
		public static void Reiniciar()
		{
			foreach (GameObject g in objetos)
			{
				g.destruido = true;
				foreach (Component c in g.componentes) c.destruido = true;
			}
			objetos.Clear(); comportamientos.Clear(); corrutinas.Clear(); porDestruir.Clear(); cargas.Clear();
			escenas.Clear(); nombresEscenas.Clear(); pendientes.Clear(); Excepciones.Clear(); UrlsAbiertas.Clear();
			Resources.Limpiar();
			Physics.Limpiar();
			construyendo = creandoRecurso = 0;
			tiempo = 0; frame = 0;
			reloj.Restart();
			Paso = PasoInicial; Time.timeScale = 1f;
			escena = ""; indiceEscena = -1; SalidaPedida = false;
			Application.targetFrameRate = -1;
		}

		// ---- Objects

		internal static void Registrar(GameObject go)
		{
			if (creandoRecurso > 0) go.esRecurso = true;
			objetos.Add(go);
		}

		internal static IEnumerable<GameObject> Objetos()
		{
			foreach (GameObject g in objetos.ToArray()) if (!g.destruido && !g.esRecurso) yield return g;
		}

		internal static IEnumerable<Object> Buscar(Type tipo)
		{
			foreach (GameObject g in Objetos())
			{
				if (!g.activeInHierarchy) continue;
				if (tipo.IsInstanceOfType(g)) yield return g;
				foreach (Component c in g.componentes.ToArray()) if (tipo.IsInstanceOfType(c) && !c.destruido) yield return c;
			}
		}

		internal static Component Agregar(GameObject go, Type tipo)
		{
			Component c = (Component)Activator.CreateInstance(tipo, true);
			c.go = go;
			go.componentes.Add(c);
			if (c is MonoBehaviour mb)
			{
				comportamientos.Add(mb);
				if (go.activeInHierarchy) Activar(mb);
			}
			return c;
		}

		/// <summary>Applies a change of activation or parent, then runs Awake/OnEnable or OnDisable on the
		/// behaviours whose activeInHierarchy it changed.</summary>
		internal static void CambiarActivacion(GameObject go, Action cambio)
		{
			List<(GameObject g, bool antes)> l = new List<(GameObject, bool)>();
			Arbol(go, g => l.Add((g, g.activeInHierarchy)));
			cambio();
			foreach (var (g, antes) in l)
			{
				bool ahora = g.activeInHierarchy;
				if (antes == ahora) continue;
				foreach (Component c in g.componentes.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.destruido) continue;
					if (ahora) Activar(mb);
					else { Apagar(mb); Parar(mb, x => true); }
				}
			}
		}

		internal static void CambiarHabilitado(MonoBehaviour mb)
		{
			if (!mb.despierto || mb.destruido || !mb.gameObject.activeInHierarchy) return;
			if (!mb.enabled) Apagar(mb);
			else if (!mb.encendido) { mb.encendido = true; Llamar(mb, "OnEnable", null); }
		}

		static void Activar(MonoBehaviour mb)
		{
			if (construyendo > 0) { if (!pendientes.Contains(mb)) pendientes.Add(mb); return; }
			if (!mb.despierto)
			{
				mb.despierto = true;
				Llamar(mb, "Awake", null);
			}
			if (mb.enabled && !mb.encendido && !mb.destruido && mb.gameObject.activeInHierarchy)
			{
				mb.encendido = true;
				Llamar(mb, "OnEnable", null);
			}
		}

		static void Apagar(MonoBehaviour mb)
		{
			if (!mb.encendido) return;
			mb.encendido = false;
			Llamar(mb, "OnDisable", null);
		}

		/// <summary>Runs construir holding back the Awake/OnEnable of the behaviours it adds until it ends, as a
		/// scene load does, so that their fields can be set first.</summary>
		public static void Construir(Action construir)
		{
			construyendo++;
			try { construir(); }
			finally
			{
				if (--construyendo == 0)
					while (pendientes.Count > 0)
					{
						MonoBehaviour mb = pendientes[0];
						pendientes.RemoveAt(0);
						if (!mb.destruido && mb.gameObject.activeInHierarchy) Activar(mb);
					}
			}
		}

		static void Arbol(GameObject go, Action<GameObject> f)
		{
			f(go);
			foreach (Transform h in go.transform.hijos.ToArray()) Arbol(h.gameObject, f);
		}

		// ---- Destroy

		internal static void DestruirLuego(Object obj, float t) { porDestruir.Add((obj, tiempo + t)); }

		internal static void Destruir(Object obj)
		{
			if (obj.destruido) return;
			if (obj is GameObject go)
			{
				List<GameObject> arbol = new List<GameObject>();
				Arbol(go, arbol.Add);
				foreach (GameObject g in arbol)
					foreach (Component c in g.componentes.ToArray()) if (c is MonoBehaviour mb) Apagar(mb);
				foreach (GameObject g in arbol)
				{
					foreach (Component c in g.componentes.ToArray()) Quitar(c);
					g.destruido = true;
				}
				go.transform.parent?.hijos.Remove(go.transform);
			}
			else if (obj is Transform)
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb) Apagar(mb);
				Quitar(c);
				c.gameObject.componentes.Remove(c);
			}
			else obj.destruido = true;
		}

		static void Quitar(Component c)
		{
			if (c.destruido) return;
			if (c is MonoBehaviour mb)
			{
				Parar(mb, x => true);
				if (mb.despierto) Llamar(mb, "OnDestroy", null);
			}
			c.destruido = true;
		}

		// ---- Messages

		static MethodInfo[] Metodos(Type t, string nombre)
		{
			if (metodos.TryGetValue((t, nombre), out MethodInfo[] r)) return r;
			List<MethodInfo> l = new List<MethodInfo>();
			for (Type x = t; x != null && x != typeof(MonoBehaviour); x = x.BaseType)
				foreach (MethodInfo m in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == nombre && !m.IsAbstract && !m.ContainsGenericParameters && m.GetParameters().Length <= 1) l.Add(m);
			return metodos[(t, nombre)] = l.ToArray();
		}

		/// <summary>Calls the behaviour's method of that name (any access, inherited too), with the value when it
		/// takes one. False when there is none. An exception it throws is logged and recorded.</summary>
		internal static bool Llamar(MonoBehaviour mb, string nombre, object valor, Action<object> resultado = null)
		{
			MethodInfo[] ms = Metodos(mb.GetType(), nombre);
			if (ms.Length == 0) return false;
			MethodInfo m = Array.Find(ms, x => valor == null
				? x.GetParameters().Length == 0
				: x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(valor)) ?? ms[0];
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null
				: new[] { valor ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try
			{
				object r = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
				resultado?.Invoke(r);
			}
			catch (Exception e) { Fallo(e); }
			return true;
		}

		static void Cada(string nombre)
		{
			foreach (MonoBehaviour mb in comportamientos.ToArray())
				if (mb.iniciado && mb.encendido && !mb.destruido) Llamar(mb, nombre, null);
		}

		static void Difundir(string nombre, object valor)
		{
			foreach (MonoBehaviour mb in comportamientos.ToArray())
				if (mb.despierto && !mb.destruido && mb.gameObject.activeInHierarchy) Llamar(mb, nombre, valor);
		}

		internal static void Fallo(Exception e)
		{
			Excepciones.Add(e);
			Debug.LogException(e);
			AlFallar?.Invoke(e);
		}

		// ---- Coroutines

		internal static bool PuedeIniciar(MonoBehaviour mb)
		{
			if (mb && mb.gameObject.activeInHierarchy) return true;
			Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
			return false;
		}

		internal static Coroutine Iniciar(MonoBehaviour mb, IEnumerator rutina, string nombre)
		{
			if (!PuedeIniciar(mb)) return null;
			Coroutine c = new Coroutine(mb, rutina, nombre);
			corrutinas.Add(c);
			c.Avanzar();
			return c;
		}

		internal static void Parar(MonoBehaviour mb, Predicate<Coroutine> cual)
		{
			foreach (Coroutine c in corrutinas) if (c.duenio == (object)mb && cual(c)) c.parada = true;
		}

		// ---- Scenes

		internal static AsyncOperation PedirCarga(string nombre, bool aditiva)
		{
			AsyncOperation op = new AsyncOperation();
			cargas.Add((nombre, aditiva, op));
			return op;
		}

		internal static string NombreEscena(int indice)
		{
			return indice >= 0 && indice < nombresEscenas.Count ? nombresEscenas[indice] : "#" + indice;
		}

		static void Cargar(string nombre, bool aditiva, AsyncOperation op)
		{
			int indice = nombresEscenas.IndexOf(nombre);
			if (!aditiva)
			{
				foreach (GameObject g in Objetos())
					if (g.transform.parent == null && !g.conservar) Destruir(g);
				escena = nombre;
				indiceEscena = indice;
			}
			if (escenas.TryGetValue(nombre, out Action construir))
			{
				try { Construir(construir); }
				catch (Exception e) { Fallo(e); }
			}
			else Debug.LogError("Level '" + nombre + "' couldn't be loaded because it has not been registered (Motor.RegistrarEscena).");
			op.hecho = true;
			if (!aditiva) Difundir("OnLevelWasLoaded", indice);
		}

		// ---- Instantiate

		internal static Object Clonar(Object original, Vector3? posicion, Quaternion? rotacion)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject raiz = original as GameObject ?? (original as Component)?.gameObject;
			if (raiz == null)
			{
				Object copia = original.Copia();
				copia.name = original.name + "(Clone)";
				return copia;
			}
			Dictionary<object, object> mapa = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject nuevo = null;
			Construir(() =>
			{
				nuevo = CopiarArbol(raiz, null, mapa);
				nuevo.name = raiz.name + "(Clone)";
				if (posicion.HasValue) nuevo.transform.localPosition = posicion.Value;
				if (rotacion.HasValue) nuevo.transform.localRotation = rotacion.Value;
				foreach (var par in new List<KeyValuePair<object, object>>(mapa))
					if (par.Key is Component c && !(c is Transform)) CopiarCampos(c, par.Value, mapa);
			});
			return (Object)mapa[original];
		}

		static GameObject CopiarArbol(GameObject o, Transform padre, Dictionary<object, object> mapa)
		{
			GameObject n = new GameObject(o.name) { tag = o.tag, layer = o.layer, activo = o.activo };
			mapa[o] = n;
			mapa[o.transform] = n.transform;
			n.transform.localPosition = o.transform.localPosition;
			n.transform.localRotation = o.transform.localRotation;
			n.transform.localScale = o.transform.localScale;
			if (padre != null) n.transform.PadreDirecto(padre);
			foreach (Component c in o.componentes.ToArray())
			{
				if (c is Transform || c.destruido) continue;
				Component k = (Component)Activator.CreateInstance(c.GetType(), true);
				k.go = n;
				n.componentes.Add(k);
				mapa[c] = k;
				if (c is Behaviour b) ((Behaviour)k).enabled = b.enabled;
				if (k is MonoBehaviour mb) { comportamientos.Add(mb); pendientes.Add(mb); }
			}
			foreach (Transform h in o.transform.hijos.ToArray()) CopiarArbol(h.gameObject, n.transform, mapa);
			return n;
		}

		static readonly HashSet<Type> bases = new HashSet<Type> { typeof(MonoBehaviour), typeof(Behaviour), typeof(Component), typeof(Object), typeof(object) };

		/// <summary>Copies the fields that Unity serializes (the game's public or [SerializeField] fields, and all
		/// the fields of these stand-ins, whose real ones are serialized), arrays, lists and [Serializable] classes
		/// (and the stand-ins' classes) as new copies, with the references into the copied tree remapped.</summary>
		static void CopiarCampos(object de, object a, Dictionary<object, object> mapa)
		{
			for (Type t = de.GetType(); t != null && !bases.Contains(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serializado(f) && Copiar(f.GetValue(de), mapa, out object v)) f.SetValue(a, v);
		}

		static bool Serializado(FieldInfo f)
		{
			if (f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			if (f.IsPublic || f.DeclaringType.Assembly == typeof(Motor).Assembly) return true;
			foreach (CustomAttributeData d in f.CustomAttributes) if (d.AttributeType.Name == "SerializeField") return true;
			return false;
		}

		static bool Copiar(object v, Dictionary<object, object> mapa, out object r)
		{
			r = v;
			if (v == null || v is string || v.GetType().IsValueType) return true;
			if (mapa.TryGetValue(v, out r)) return true;
			r = v;
			if (v is Object) return true;
			Type t = v.GetType();
			if (v is Array arr)
			{
				Array n = Array.CreateInstance(t.GetElementType(), arr.Length);
				mapa[v] = r = n;
				for (int i = 0; i < arr.Length; i++) n.SetValue(Copiar(arr.GetValue(i), mapa, out object x) ? x : arr.GetValue(i), i);
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				mapa[v] = r = n;
				foreach (object e in (IList)v) n.Add(Copiar(e, mapa, out object x) ? x : e);
				return true;
			}
			if (!t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(Motor).Assembly) return false;
			object c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			mapa[v] = r = c;
			CopiarCampos(v, c, mapa);
			return true;
		}
	}
}
