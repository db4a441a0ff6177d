/*
 * Unity component that keeps a static reference to the first instance awakened and sends tracking
 * events through a coroutine that logs a warning when the request fails.
 */
using System.Collections;

namespace zaltanix.osiris
{
	public class GestionPeticionesBI : zaltanix.util.MonoBehaviour
	{
		private static GestionPeticionesBI instancia;
		public static GestionPeticionesBI Instancia
		{
			get
			{
				return instancia;
			}
		}

		private void Awake()
		{
			if (instancia == null)
			{
				instancia = this;
			}
		}

		/// <summary>
		/// Disabling or destroying any instance, even one not stored, clears the shared reference.
		/// </summary>
		private void OnDisable()
		{
			instancia = null;
		}

		private void OnDestroy()
		{
			instancia = null;
		}

		public void EnviarEvento(string evento)
		{
			StartCoroutine("PedirBI",evento);
		}

		private IEnumerator PedirBI(string evento)
		{
			PeticionBI peticionBI = new PeticionBI(PeticionBI.PETICION_BI_ACCION.TRACK, evento);
			yield return StartCoroutine(peticionBI.WaitEjecucion());
			if (!peticionBI.resultadoOk)
			{
				UnityEngine.Debug.LogWarning("Fallo en el envio de la peticion BI");
				yield break;
			}
		}
	}
}
