/*
 * Fills one clan row of the world PVP top-100 ranking. ActualizarFicha takes the row index, and
 * MostrarRanking picks the clan at that index from the Rankings list. MostrarDatosClanRanking then
 * writes the name, Elo, one-based position and shield sprite, and picks a highlight background.
 */
using zaltanix.osiris.almacen;
using zaltanix.util;
using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.osiris.gestion
{
	public class FichaRankingClanes : zaltanix.util.MonoBehaviour
	{
		public UILabel textoNombre;
		public UILabel textoElo;
		public UISprite escudo;
		public UILabel textoCantidadMiembros;
		public UILabel textoPrivacidad;
		public UILabel textoPosicionRanking;
		public UISprite fondo;
		public Color colorFondoPrimerPuesto;
		public Color colorFondoSegundoPuesto;
		public Color colorFondoTercerPuesto;
		public Color colorFondoJugadorLocal;

		private PopupRanking popupRanking;
		private bool inicializado;
		private ClanModelo clanRanking;

	    public void ActualizarFicha(int indice)
		{
			if(!inicializado)
			{
				inicializado = true;
				popupRanking = GameObject.Find("PopupRanking").GetComponent<PopupRanking>();
			}

			MostrarRanking(indice, Rankings.GetInstance().GetTop100ClanesWorldPVP());
		}
		
		void MostrarRanking(int indice, List<ClanModelo> listaRanking)
		{
			// An index past the end of the list only logs a warning, and the row keeps whatever it
			// displayed before.
			if(indice >= listaRanking.Count)
			{
				Debug.LogWarning("No hay un jugador de ranking para esta FichaRanking con indice : " + indice);
				return;
			}

			clanRanking = listaRanking[indice];
			// Positions are one-based, so index 0 is shown as position 1.
			int posicionRanking = indice + 1;

			MostrarDatosClanRanking(posicionRanking);
		}

		private void MostrarDatosClanRanking(int posicion)
		{
			textoNombre.text = clanRanking.Nombre;
			textoElo.text = clanRanking.Elo.ToString();
			textoPosicionRanking.text = posicion.ToString();

			escudo.spriteName = GeneralConfig.GetEscudoClan(clanRanking.IdEscudo);
			RefrescarFondo(clanRanking.Id, posicion);

			textoCantidadMiembros.text = "";
			textoPrivacidad.text = "";
		}
		
		void RefrescarFondo(string id, int posicion)
		{
			// The local user's own clan takes precedence over the podium colors. If that clan is
			// in first place, it gets colorFondoJugadorLocal rather than the first-place color.
			// Positions 4 and below hide the background entirely.
			if(id == Usuario.GetInstance().IdClan)
			{
				fondo.color = colorFondoJugadorLocal;
				fondo.cachedGameObject.SetActive(true);
			}
			else if(posicion == 1)
			{
				fondo.color = colorFondoPrimerPuesto;
				fondo.cachedGameObject.SetActive(true);
			}
			else if(posicion == 2)
			{
				fondo.color = colorFondoSegundoPuesto;
				fondo.cachedGameObject.SetActive(true);
			}
			else if(posicion == 3)
			{
				fondo.color = colorFondoTercerPuesto;
				fondo.cachedGameObject.SetActive(true);
			}
			else
			{
				fondo.cachedGameObject.SetActive(false);
			}
		}
	}
}
