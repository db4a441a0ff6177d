/*
 * Fills one row of the challenge ranking list. Awake hooks ActualizarFicha into the Item's update
 * callback. That callback takes the entry at the row index from the top challenge list and writes
 * its name, level, score, time, position and avatar. It then tints the background for the local
 * player or the top three places. A reward is shown when the last loaded challenge lists one for
 * that position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.osiris.gestion
{
	public class FichaRankingReto : zaltanix.util.MonoBehaviour
	{
		public UISprite avatar;
		public UILabel textoNombre, textoNivelCiudad, textoPosicionRanking, textoPuntuacion, textoTiempo;
		public UISprite iconoRecompensa;
		public UILabel textoRecompensa;
		public UISprite fondo;
		public Color colorFondoPrimerPuesto, colorFondoSegundoPuesto, colorFondoTercerPuesto, colorFondoJugadorLocal;

		Item item;
		RankingUser usuarioRanking;
		zaltanix.osiris.gameplay.RetosController retosController;

		void Awake ()
		{
			item = GetComponent <Item>();
			// The Item calls this with the row index whenever the row has to be redrawn.
			item.onUpdateItem = ActualizarFicha;
		}

		void ActualizarFicha (int indice)
		{
			// Looked up by name once and cached here; RefrescarFondo reads it, so it must be set
			// before any row is drawn.
			if (retosController == null) {
				retosController = GameObject.Find ("RetosController").GetComponent <zaltanix.osiris.gameplay.RetosController> ();
			}
			MostrarRanking (indice, Rankings.GetInstance ().GetTopRetos ());
		}

		void MostrarRanking (int indice, List<RankingUser> listaRanking)
		{
			// An index past the end of the list leaves the row showing whatever it held before.
			if (indice >= listaRanking.Count) {
				Debug.LogWarning ("No hay un jugador de ranking para esta FichaRanking con indice : " + indice);
				return;
			}
			usuarioRanking = listaRanking [indice];
			// Positions are 1-based, so index 0 is place 1.
			int posicion = indice + 1;
			MostrarDatosJugadorRanking (posicion);
		}

		void MostrarDatosJugadorRanking (int posicion)
		{
			textoNombre.text = usuarioRanking.Nick;
			textoNivelCiudad.text = usuarioRanking.Nivel;

			string elo = usuarioRanking.Elo;
			// Elo packs score and time: chars 0-2 are the score, and chars 3-4 and 5-6 are
			// subtracted from 99 and 60. For example, "4502030" gives score "450" and time 79:30.
			if (string.IsNullOrEmpty(usuarioRanking.Elo)) {
				textoPuntuacion.text = "0";
				textoTiempo.text = "99:59";
			}
			else {
				textoPuntuacion.text = elo.Substring (0, 3);
				string tiempo = (99 - int.Parse (elo.Substring (3, 2))).ToString ("00") + ":" + (60 - int.Parse (elo.Substring (5, 2))).ToString ("00");
				textoTiempo.text = tiempo;
			}
			
			textoPosicionRanking.text = posicion.ToString ();
			// For the local player the skin comes from Usuario rather than from the ranking entry.
			int skinUsuario = (usuarioRanking.Id == Usuario.GetInstance ().Id) ? Usuario.GetInstance ().Skin : int.Parse (usuarioRanking.Skin);
			avatar.spriteName = Usuario.CalcularSkin (skinUsuario);

			RefrescarFondo (usuarioRanking.Nick, posicion);
		}

		void RefrescarFondo (string nombre, int posicion)
		{
			// Matched by nick, and checked first, so the local player's colour wins over the
			// podium colours.
			if (nombre == Usuario.GetInstance().Nick) {
				fondo.color = colorFondoJugadorLocal;
				fondo.cachedGameObject.SetActive (true);
			}
			else if (posicion == 1) {
				fondo.color = colorFondoPrimerPuesto;
				fondo.cachedGameObject.SetActive (true);
			}
			else if (posicion == 2) {
				fondo.color = colorFondoSegundoPuesto;
				fondo.cachedGameObject.SetActive (true);
			}
			else if (posicion == 3) {
				fondo.color = colorFondoTercerPuesto;
				fondo.cachedGameObject.SetActive (true);
			}
			else {
				fondo.cachedGameObject.SetActive (false);
			}

			// RecompensaRanking holds rewards from place 1 down. With 3 rewards, places 1 to 3
			// show one, while place 4 hides both the icon and the label.
			if (retosController.UltimoRetoCargado.RecompensaRanking.Count >= posicion) {
				iconoRecompensa.cachedGameObject.SetActive (true);
				textoRecompensa.cachedGameObject.SetActive (true);
				textoRecompensa.text = zaltanix.util.MiscExtra.CalcularPrecioConPuntos (retosController.UltimoRetoCargado.RecompensaRanking [posicion - 1]);
			}
			else {
				iconoRecompensa.cachedGameObject.SetActive (false);
				textoRecompensa.cachedGameObject.SetActive (false);
			}
		}
	}
}
