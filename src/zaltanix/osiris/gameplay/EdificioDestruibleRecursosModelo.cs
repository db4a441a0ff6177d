/*
 * Destructible building that also holds gold and stone amounts with their maxima, plus a target
 * object for the resources.
 */
using UnityEngine;

namespace zaltanix.osiris.gameplay
{
	public class EdificioDestruibleRecursosModelo : EdificioDestruibleModelo
	{
		public int recursosOro;
		public int recursosPiedra;
		public int maxRecursosOro;
		public int maxRecursosPiedra;
		public GameObject destinoRecursos;
		
		/// <summary>
		/// Unity calls this Start, which hides the base one, so base.Start must stay or vidaInicial
		/// is never captured.
		/// </summary>
		void Start()
		{
			base.Start();
		}
		
		/// <summary>
		/// Sets the current and the maximum to the same amount. For example, 50 gives recursosOro =
		/// maxRecursosOro = 50.
		/// </summary>
		public void InicializaOro(int cantidad)
		{
			recursosOro = cantidad;
			maxRecursosOro = cantidad;
		}
		
		public void InicializaPiedra(int cantidad)
		{
			recursosPiedra = cantidad;
			maxRecursosPiedra = cantidad;
		}
	}
}
