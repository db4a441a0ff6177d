/*
 * Portal settings: timings for being disabled and open, the owning player, the waypoint paths, a
 * destination portal, an initial flag, optional buildings and flags for unit exit and arrival
 * effects.
 */
using zaltanix.util;

namespace zaltanix.osiris.gameplay
{
	public class PortalModelo : MonoBehaviour
	{
		public float tiempoDesactivadoInicial;
		public float maximoTiempoAbierto;
		public float tiempoDesactivado;
		public JugadorControlador owner;
		public Waypoint[] caminos;
		public PortalControlador portalDestino;
		public bool esInicial;
		
		// Si este portal es edificio tiene edificio
		public EdificioDestruibleControlador edificio;
		public EdificioDestruibleControlador edificioEspejo;
		
		public bool efectoSalidaUnidades = true;
		public bool unidadesAparecen = true;
		
		public bool efectoLlegadaUnidades = true;
    } 
}
