// Stand-in for Unity's MonoBehaviour (engine, not available here): a script component whose messages
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy...) the frame loop in Motor finds by
// name, and which starts and stops coroutines.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool despierto, iniciado, encendido;  // Awake run, Start run, OnEnable run last (not OnDisable)

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Motor.Iniciar(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		/// <summary>Calls the method of that name (public or not, with the value if it takes one) and runs what it
		/// returns as a coroutine; a method that returns no enumerator has simply run.</summary>
		public Coroutine StartCoroutine(string methodName, object value)
		{
			if (!Motor.PuedeIniciar(this)) return null;
			IEnumerator rutina = null;
			if (!Motor.Llamar(this, methodName, value, r => rutina = r as IEnumerator))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return rutina == null ? null : Motor.Iniciar(this, rutina, methodName);
		}

		public void StopCoroutine(string methodName) { Motor.Parar(this, c => c.nombre == methodName); }
		public void StopAllCoroutines() { Motor.Parar(this, c => true); }
	}
}
