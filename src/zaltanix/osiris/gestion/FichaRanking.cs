/*
 * Routes each row update of an Item list to one of two child cards. Awake registers
 * ActualizarFicha as the Item's update callback. Each update shows the players card or the clans
 * card according to the popup's current ranking type, hides the other card and passes the row
 * index on.
 */
using zaltanix.util;
using UnityEngine;

namespace zaltanix.osiris.gestion
{
	public class FichaRanking : zaltanix.util.MonoBehaviour 
	{
		public FichaRankingJugadores fichaRankingJugadores;
		public FichaRankingClanes fichaRankingClanes;

		private Item item;
		private PopupRanking popupRanking;
		private bool inicializado;

		private void Awake()
		{
			item = GetComponent<Item>();
			item.onUpdateItem = ActualizarFicha;
		}

		void ActualizarFicha(int indice)
		{
			// The popup is resolved on the first row update rather than in Awake, so it only has
			// to exist by the time a row is drawn.
			if(!inicializado)
			{
				inicializado = true;
				popupRanking = GameObject.Find("PopupRanking").GetComponent<PopupRanking>();
			}
			
			switch(popupRanking.TipoRankingActual)
			{
			case PopupRanking.TipoRanking.JUGADORES:
				fichaRankingJugadores.gameObject.SetActive(true);
				fichaRankingJugadores.ActualizarFicha(indice);
				fichaRankingClanes.gameObject.SetActive(false);
				break;
			case PopupRanking.TipoRanking.CLANES:
				fichaRankingClanes.gameObject.SetActive(true);
				fichaRankingClanes.ActualizarFicha(indice);
				fichaRankingJugadores.gameObject.SetActive(false);
				break;
			default:
				DebugExtra.ASSERT(false, "No esta configurado ActualizarFicha en FichaRanking para el tipo de ranking " + popupRanking.TipoRankingActual);
				break;
			}
		}
	}
}
