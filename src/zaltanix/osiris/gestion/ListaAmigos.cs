/*
 * Rebuilds the sidebar's friend cards from the user's connected friends followed by the
 * disconnected ones, and keeps unread private-message counts keyed by nick. PopupChatPrivado
 * raises and clears these counts through SumarMensajePorLeer and MarcarMensajesLeidos. Each change
 * is pushed only to the cards whose friend has that nick, and each card then reads the dictionary
 * itself in ActualizarMensajesPorLeer.
 */
using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.osiris.gestion
{
	/// <summary>
	/// Lista de amigos de la barra lateral, primero los conectados. Lleva la cuenta de los mensajes
	/// privados sin leer de cada amigo, por nick.
	/// </summary>
	public class ListaAmigos : zaltanix.util.MonoBehaviour
	{
		public UIGrid grid;
		public FichaJugador prefabFichaJugador;
		public PopupAmigo popupAmigo;
		public GameObject oSinAmigos;

		private Dictionary<string, int> mensajesPorLeer = new Dictionary<string, int>();
		private List<FichaJugador> fichas = new List<FichaJugador>();

		public Dictionary<string, int> MensajesPorLeer { get { return mensajesPorLeer; } }

		public void RefrescarWidgetAmigos()
		{
			// Every refresh destroys and recreates all cards. Unread counts survive this only
			// because they live in the dictionary, not in the cards.
			foreach (FichaJugador ficha in fichas)
				Destroy(ficha.gameObject);
			fichas.Clear();

			List<Friend> amigos = new List<Friend>(Usuario.GetInstance().GetFriendsConectadosOrdenados());
			amigos.AddRange(Usuario.GetInstance().GetFriendsDesconectadosOrdenados());
			foreach (Friend amigo in amigos)
			{
				FichaJugador ficha = (FichaJugador)Instantiate(prefabFichaJugador);
				ficha.name = "FichaJugador_" + amigo.GetNick();
				ficha.transform.parent = grid.transform;
				ficha.transform.localScale = Vector3.one;
				ficha.gameObject.SetActive(true);
				ficha.Activar(amigo, this);
				fichas.Add(ficha);
			}
			if (oSinAmigos != null)
				oSinAmigos.SetActive(amigos.Count == 0);
			grid.Reposition();
		}

		public void SumarMensajePorLeer(string nick)
		{
			int porLeer;
			// A missing nick leaves porLeer at 0, so the first message stores 1 and the next one
			// 2.
			mensajesPorLeer.TryGetValue(nick, out porLeer);
			mensajesPorLeer[nick] = porLeer + 1;
			ActualizarFicha(nick);
		}

		public void MarcarMensajesLeidos(string nick)
		{
			mensajesPorLeer[nick] = 0;
			ActualizarFicha(nick);
		}

		private void ActualizarFicha(string nick)
		{
			foreach (FichaJugador ficha in fichas)
			{
				if (ficha.Amigo.GetNick() == nick)
					ficha.ActualizarMensajesPorLeer();
			}
		}
	}
}
