/*
 * Per-player state: towers, portals, the selected and original portal, a nick, stat counters and
 * four multipliers that start at 1.0. Gold and lives are held in encoded backing fields. Start
 * records the inspector-selected portal as the original.
 */
using UnityEngine;
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	public class JugadorModelo : zaltanix.util.MonoBehaviour
	{		
		public int numPlayer;
		public bool _esJugador = false; // NO USAR DIRECTO
		public TorreControlador[] torres;
		public PortalControlador portalInicial;
		public PortalControlador[] portales;
		public PortalControlador portalSeleccionado;
		public PortalControlador portalOriginal;
		public bool caminoEspejado;
		
		protected int _oro = 15;
		protected int _vidas = 15;
		
		public string nick = string.Empty;

	    public ValorModificable modificadorAtaqueTorres = new ValorModificable(1.0f);
		public ValorModificable modificadorVelocidadUnidades = new ValorModificable(1.0f);
		public ValorModificable modificadorCoste = new ValorModificable(1.0f);
        public ValorModificable modificadorArmadura = new ValorModificable(1.0f);
        
		/// <summary>
		/// The property stores value*3+15 and reads it back with (stored-15)/3. For example,
		/// setting 10 stores 45 and reads back 10; the initial backing value of 15 reads as 0.
		/// </summary>
		public int oro
		{
			get
			{
				return (_oro-15)/3;
			}
			set
			{
				_oro = value*3+15;
			}
		}
		
		/// <summary>
		/// Uses the same encoding as oro: setting 4 stores 27, and (27-15)/3 reads back 4.
		/// </summary>
		public int vidas
		{
			get
			{
				return (_vidas-15) / 3;
			}
			set
			{
				_vidas = value*3+15;
			}
		}
		
		// Estadisticas UI
		public int numUnidadesMatadas;
		public int numUnidadesInvocadas;
		public int numTorresCreadas;

		void Start()
		{
			portalOriginal = portalSeleccionado;
		}
	}
}
