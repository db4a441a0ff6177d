/*
 * Limits the local player in this level: tower id 40 can never be built, and every other id is
 * decided by the base rules.
 */
using UnityEngine;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	public class LimitadorJugador1_10 : LimitadorJugadorLocalGameplay
	{
		public LimitadorJugador1_10 ()
		{
			CondicionesPartida.GetInstance().Actualizar();
		}
		
		public override bool PuedeConstruirTorre (int torreId)
		{
			if(torreId == 40) return false;
			else return base.PuedeConstruirTorre (torreId);
		}

	}
}
