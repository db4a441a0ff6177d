using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.osiris.gestion
{
	/// <summary>
	/// Fila de jugador del ranking. Global y local leen las listas del servidor (top 100 PvP mundial
	/// y del pais); amigos se monta en el cliente con los amigos y el propio jugador, ordenados por
	/// copas, que es el mismo recuento que usa PopupRanking para la lista.
	/// </summary>
	public class FichaRankingJugadores : zaltanix.util.MonoBehaviour
	{
		public UISprite avatar;
		public UILabel textoNombre;
		public UILabel textoNivelCiudad;
		public UILabel textoElo;
		public UILabel textoPosicionRanking;
		public UISprite fondo;
		public Color colorFondoPrimerPuesto;
		public Color colorFondoSegundoPuesto;
		public Color colorFondoTercerPuesto;
		public Color colorFondoJugadorLocal;

		private PopupRanking popupRanking;

		public void ActualizarFicha(int indice)
		{
			if (popupRanking == null)
				popupRanking = GameObject.Find("PopupRanking").GetComponent<PopupRanking>();

			if (popupRanking.CategoriaRankingActual == PopupRanking.CategoriaRanking.AMIGOS)
			{
				MostrarAmigo(indice);
				return;
			}

			List<RankingUser> lista = popupRanking.CategoriaRankingActual == PopupRanking.CategoriaRanking.LOCAL ? Rankings.GetInstance().GetTop100CountryPVP() : Rankings.GetInstance().GetTop100WorldPVP();
			if (indice >= lista.Count)
			{
				Debug.LogWarning("No hay un jugador de ranking para esta FichaRankingJugadores con indice : " + indice);
				return;
			}
			RankingUser usuario = lista[indice];
			int skin = usuario.Id == Usuario.GetInstance().Id ? Usuario.GetInstance().Skin : int.Parse(usuario.Skin);
			Mostrar(usuario.Nick, usuario.Nivel, usuario.Elo, skin, indice + 1);
		}

		private void MostrarAmigo(int indice)
		{
			List<Friend> amigos = new List<Friend>(Usuario.GetInstance().GetFriendsConectadosOrdenados());
			amigos.AddRange(Usuario.GetInstance().GetFriendsDesconectadosOrdenados());

			// The player goes in with their own data; the list is then sorted by cups, highest first.
			int eloLocal = Usuario.GetInstance().Elo;
			int posicion = 1;
			foreach (Friend amigo in amigos)
			{
				if (amigo.GetElo() > eloLocal)
					posicion++;
			}
			amigos.Sort((a, b) => b.GetElo().CompareTo(a.GetElo()));

			int indiceAmigo = indice < posicion - 1 ? indice : indice - 1;
			if (indice == posicion - 1)
			{
				Mostrar(Usuario.GetInstance().Nick, Usuario.GetInstance().Nivel.ToString(), eloLocal.ToString(), Usuario.GetInstance().Skin, indice + 1);
			}
			else if (indiceAmigo < amigos.Count)
			{
				Friend amigo = amigos[indiceAmigo];
				Mostrar(amigo.GetNick(), amigo.GetNivelCiudad().ToString(), amigo.GetElo().ToString(), amigo.GetSkin(), indice + 1);
			}
		}

		private void Mostrar(string nick, string nivel, string elo, int skin, int posicion)
		{
			textoNombre.text = nick;
			textoNivelCiudad.text = nivel;
			textoElo.text = elo;
			textoPosicionRanking.text = posicion.ToString();
			avatar.spriteName = Usuario.CalcularSkin(skin);

			if (nick == Usuario.GetInstance().Nick)
				Fondo(colorFondoJugadorLocal);
			else if (posicion == 1)
				Fondo(colorFondoPrimerPuesto);
			else if (posicion == 2)
				Fondo(colorFondoSegundoPuesto);
			else if (posicion == 3)
				Fondo(colorFondoTercerPuesto);
			else
				fondo.cachedGameObject.SetActive(false);
		}

		private void Fondo(Color color)
		{
			fondo.color = color;
			fondo.cachedGameObject.SetActive(true);
		}
	}
}
