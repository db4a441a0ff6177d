using UnityEngine;

namespace zaltanix.util
{
	public static class DebugExtra
	{
		/// <summary>
		/// Registra un error si la condicion no se cumple. No lanza excepcion: el juego sigue.
		/// </summary>
		public static void ASSERT(bool condicion, string mensaje)
		{
			if (!condicion)
				Debug.LogError("ASSERT: " + mensaje);
		}
	}
}
