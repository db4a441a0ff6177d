/*
 * Wraps one Photon Chat client: Conectar creates it once and connects, and Service must be called
 * regularly so that callbacks such as OnConnected and OnGetMessages arrive. When it connects, it
 * subscribes to the general channel and, if the user has a clan, to that clan's channel. canales
 * holds only the subscriptions the server confirmed. Sends made while disconnected are dropped and
 * not queued. Private messages start with an order and '|'; OnPrivateMessage splits them and calls
 * the matching delegate.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ExitGames.Client.Photon.Chat;
using UnityEngine;

namespace zaltanix.osiris
{
	/// <summary>
	/// Chat de Photon del controlador de red: un canal general, el canal del clan y mensajes
	/// privados. Los retos entre amigos viajan como mensajes privados con una orden delante. Photon
	/// devuelve cada privado tambien a quien lo envia, asi que los eventos llegan con el propio nick
	/// en ese caso, y quienes escuchan lo tienen en cuenta.
	/// </summary>
	public class ControladorChat : IChatClientListener
	{
		private const string APPID_CHAT = "YOUR_PHOTON_CHAT_APP_ID";
		private const string CANAL_GENERAL = "general";
		private const string PREFIJO_CANAL_CLAN = "clan_";
		/// <summary>
		/// Splits the order from its fields; OnPrivateMessage cuts on it into at most three parts.
		/// </summary>
		private const char SEPARADOR = '|';
		private const string ORDEN_RETO = "RETO";
		private const string ORDEN_ACEPTAR = "ACEPTA";
		private const string ORDEN_CANCELAR = "CANCELA";
		private const string ORDEN_DENEGAR = "DENIEGA";
		private const string ORDEN_MENSAJE = "MSG";

		public delegate void OnRetoEvent(string rival, string datos);
		public delegate void OnRivalEvent(string rival);
		public delegate void OnMensajeEvent(string remite, string mensaje);
		public delegate void OnMensajePrivadoEvent(string remite, string destino, string mensaje);
		public delegate void OnMensajeClanEvent(string mensaje);

		public OnRetoEvent OnReto;
		public OnRivalEvent OnRetoAceptado;
		public OnRivalEvent OnRetoCancelado;
		public OnRivalEvent OnRetoDenegado;
		public OnMensajeEvent OnMensajeChat;
		public OnMensajePrivadoEvent OnMensajePrivado;
		public OnMensajeClanEvent OnMensajeClan;

		/// <summary>
		/// Canales a los que se esta suscrito.
		/// </summary>
		public List<string> canales = new List<string>();

		/// <summary>
		/// Created on the first Conectar and reused for later connections.
		/// </summary>
		private ChatClient cliente;
		private bool conectado;
		/// <summary>
		/// Clan channel to join; kept so that OnConnected can subscribe to it when
		/// ConnectToClanChat ran before the connection was up. Empty means no clan channel.
		/// </summary>
		private string canalClanPendiente = string.Empty;

		public bool Conectado { get { return conectado; } }

		public void Conectar(string nick)
		{
			if (cliente == null)
				cliente = new ChatClient(this);
			cliente.Connect(APPID_CHAT, "3.1", nick, null);
		}

		public void Desconectar()
		{
			if (cliente != null)
				cliente.Disconnect();
		}

		public void Service()
		{
			if (cliente != null)
				cliente.Service();
		}

		public void EnviarChat(string texto)
		{
			if (conectado && !string.IsNullOrEmpty(texto))
				cliente.PublishMessage(CANAL_GENERAL, texto);
		}

		/// <summary>
		/// Clan messages travel already formatted as nick_elo_date_text, the shape ChatClanItem reads.
		/// </summary>
		public void EnviarChatClan(string texto)
		{
			string canal = CanalClan();
			// Publishes only to a clan channel that OnSubscribed has confirmed: with IdClan "7",
			// "clan_7" must already be in canales.
			if (!conectado || string.IsNullOrEmpty(texto) || !canales.Contains(canal))
				return;
			// Underscores in the text become spaces so the text cannot add extra
			// underscore-separated fields to the message.
			string fecha = DateTime.UtcNow.ToString("dd-MM-yyyy H:mm:ss", CultureInfo.InvariantCulture) + "Z";
			cliente.PublishMessage(canal, Usuario.GetInstance().Nick + "_" + Usuario.GetInstance().Elo + "_" + fecha + "_" + texto.Replace('_', ' '));
		}

		public void EnviarPrivado(string destino, string texto)
		{
			// The destination travels inside the payload so that the echoed copy reports it as
			// destino: EnviarPrivado("rival", "a|b") sends "MSG|rival|a|b", which splits into
			// "MSG", "rival" and "a|b".
			EnviarOrden(destino, ORDEN_MENSAJE + SEPARADOR + destino + SEPARADOR + texto);
		}

		public void Retar(string destino, string datos)
		{
			EnviarOrden(destino, ORDEN_RETO + SEPARADOR + datos);
		}

		public void AceptarReto(string destino)
		{
			EnviarOrden(destino, ORDEN_ACEPTAR);
		}

		public void CancelarReto(string destino)
		{
			EnviarOrden(destino, ORDEN_CANCELAR);
		}

		public void DenegarReto(string destino)
		{
			EnviarOrden(destino, ORDEN_DENEGAR);
		}

		private void EnviarOrden(string destino, string orden)
		{
			// While disconnected or with an empty destination, nothing is sent or stored.
			if (conectado && !string.IsNullOrEmpty(destino))
				cliente.SendPrivateMessage(destino, orden);
		}

		public void ConnectToClanChat()
		{
			// Stored even while disconnected, so OnConnected subscribes to it later.
			canalClanPendiente = CanalClan();
			if (conectado && !string.IsNullOrEmpty(canalClanPendiente))
				cliente.Subscribe(new string[] { canalClanPendiente });
		}

		public void DisconnectFromClanChat()
		{
			canalClanPendiente = string.Empty;
			// Leaves every channel with the clan prefix, not only the current one; canales is
			// updated later, by OnUnsubscribed.
			List<string> canalesClan = canales.FindAll(c => c.StartsWith(PREFIJO_CANAL_CLAN));
			if (conectado && canalesClan.Count > 0)
				cliente.Unsubscribe(canalesClan.ToArray());
		}

		private string CanalClan()
		{
			string idClan = Usuario.GetInstance().IdClan;
			// Empty when the user has no clan, which every caller here treats as "no clan
			// channel".
			return string.IsNullOrEmpty(idClan) ? string.Empty : PREFIJO_CANAL_CLAN + idClan;
		}

		//---------------- IChatClientListener ----------------

		public void DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message)
		{
			Debug.Log("Chat: " + message);
		}

		public void OnConnected()
		{
			conectado = true;
			List<string> suscribir = new List<string>();
			suscribir.Add(CANAL_GENERAL);
			// With nothing pending, the channel is recomputed from the current clan id, so a
			// reconnect rejoins the clan even after DisconnectFromClanChat.
			if (string.IsNullOrEmpty(canalClanPendiente))
				canalClanPendiente = CanalClan();
			if (!string.IsNullOrEmpty(canalClanPendiente))
				suscribir.Add(canalClanPendiente);
			cliente.Subscribe(suscribir.ToArray());
		}

		public void OnDisconnected()
		{
			conectado = false;
			// Subscriptions end with the connection; OnConnected builds the list again.
			canales.Clear();
		}

		public void OnChatStateChange(ChatState state)
		{
		}

		public void OnSubscribed(string[] channels, bool[] results)
		{
			for (int i = 0; i < channels.Length; i++)
			{
				// Records only channels whose subscription succeeded, and no channel twice.
				if (results[i] && !canales.Contains(channels[i]))
					canales.Add(channels[i]);
			}
		}

		public void OnUnsubscribed(string[] channels)
		{
			foreach (string canal in channels)
				canales.Remove(canal);
		}

		public void OnGetMessages(string channelName, string[] senders, object[] messages)
		{
			for (int i = 0; i < senders.Length; i++)
			{
				string mensaje = messages[i].ToString();
				// Clan messages already carry the sender inside the formatted text, so only the
				// text is passed on; other channels pass the sender too.
				if (channelName.StartsWith(PREFIJO_CANAL_CLAN))
				{
					if (OnMensajeClan != null)
						OnMensajeClan(mensaje);
				}
				else if (OnMensajeChat != null)
				{
					OnMensajeChat(senders[i], mensaje);
				}
			}
		}

		public void OnPrivateMessage(string sender, object message, string channelName)
		{
			// "RETO|x" splits into "RETO" and "x"; "ACEPTA" gives a single part. Orders that match
			// no case are ignored.
			string[] partes = message.ToString().Split(new char[] { SEPARADOR }, 3);
			switch (partes[0])
			{
			case ORDEN_RETO:
				if (OnReto != null)
					OnReto(sender, partes.Length > 1 ? partes[1] : string.Empty);
				break;
			case ORDEN_ACEPTAR:
				if (OnRetoAceptado != null)
					OnRetoAceptado(sender);
				break;
			case ORDEN_CANCELAR:
				if (OnRetoCancelado != null)
					OnRetoCancelado(sender);
				break;
			case ORDEN_DENEGAR:
				if (OnRetoDenegado != null)
					OnRetoDenegado(sender);
				break;
			case ORDEN_MENSAJE:
				// A MSG with fewer than three parts is dropped.
				if (OnMensajePrivado != null && partes.Length == 3)
					OnMensajePrivado(sender, partes[1], partes[2]);
				break;
			}
		}
	}
}
