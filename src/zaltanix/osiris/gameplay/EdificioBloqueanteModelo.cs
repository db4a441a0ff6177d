/*
 * Blocking building: a destructible building that adds an active flag, a destroyed time and portal
 * links for its built and destroyed states.
 */
using UnityEngine;
using zaltanix.util;

namespace zaltanix.osiris.gameplay
{
	public class EdificioBloqueanteModelo : EdificioDestruibleModelo
	{
		public bool activado = true;
		public float tiempoDestruido;
		public PortalControlador[] portalesOrigen;
		public PortalControlador portalDestinoConstruido;
		public PortalControlador portalDestinoDestruido;
	}
}
