using UnityEngine;
using System.Collections;

namespace zaltanix.osiris.gameplay
{
	/// <summary>
	/// Still alive.
	/// </summary>
	public class StillAlive : zaltanix.util.MonoBehaviour 
	{
		public float timeOut = 5.0f;   // Segundos entre cada aviso de conexión



		void Start()
		{
			StartCoroutine(StillAliveCo());
		}

		/// <summary>
		/// Each request is awaited before the next wait, so the period is timeOut plus the request
		/// time. Runs until the object is destroyed.
		/// </summary>
		IEnumerator StillAliveCo()
		{
			while(true)  // Infinito while, hasta que se salga de la escena
			{
				yield return new WaitForSeconds(timeOut);
				// Only sent once the user Id is longer than five characters.
				if (Usuario.GetInstance ().Id.Length > 5)
				{
					//mandamos el still alive 
					PeticionGeneral pet = new PeticionGeneral(PeticionGeneral.PETICION_GENERAL_ACCION.UPDATE_CONNECTED, string.Empty);
					yield return pet.WaitEjecucion();
				}


			}
		}
	}
}
