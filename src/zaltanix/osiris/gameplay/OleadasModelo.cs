using zaltanix.util;

namespace zaltanix.osiris.gameplay
{
	/// <summary>
	/// Wave lists per difficulty, with repeat settings and the index of the current wave.
	/// </summary>
	public class OleadasModelo : MonoBehaviour
	{
		public bool autoIniciar = true;
		public Oleada[] oleadas;
		public Oleada[] oleadasFacil;
		public Oleada[] oleadasDificil;

		public int repetirInicio = 0;

        /// <summary>
        /// Tiempo mínimo mostrando texto de oleada.
        /// </summary>
        public float tiempoMostrarCartel = 10f;

        /// <summary>
        /// Indica que al acabar las oleadas se comiencen de nuevo.
        /// </summary>
        public bool repetirOleadas = true;

		public bool completada = false;
		
		public bool unidadesNeutrales = true;
		
		/// <summary>
		/// Starts at zero; counts queued neutral units.
		/// </summary>
		public int colaUnidadesNeutrales = 0;
		
		[UnityEngine.HideInInspector]
		public int oleadaActual;
		
		public int UID;
	}
}
