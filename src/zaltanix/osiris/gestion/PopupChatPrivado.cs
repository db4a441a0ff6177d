/*
 * Shows one private conversation at a time and keeps every conversation of the session in memory,
 * keyed by the other player's nick. IniciarChat subscribes to OnMensajePrivado, so it needs the
 * network controller to exist. Each message lands in its nick's list, capped at maximoLineas, and
 * is redrawn only while that friend's popup is open. Activar also clears the friend's unread count
 * and pushes Desactivar onto the back-button stack.
 */
using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.osiris.gestion
{
	/// <summary>
	/// Conversacion privada con un amigo. Guarda las conversaciones de la sesion por nick; los
	/// mensajes de otro amigo, o con el popup cerrado, cuentan como no leidos en ListaAmigos. Solo se
	/// puede escribir si el amigo esta conectado.
	/// </summary>
	public class PopupChatPrivado : zaltanix.util.MonoBehaviour
	{
		public GameObject oContenedor;
		public UITweener tween;
		public UILabel titulo;
		public UILabel textoConversacion;
		public UIInput inputMensaje;
		public GameObject oBotonEnviar;
		public ListaAmigos listaAmigos;
		public int maximoLineas = 30;

		private Dictionary<string, List<string>> conversaciones = new Dictionary<string, List<string>>();
		private Friend amigo;
		private bool estaMostrandose;
		private bool chatIniciado;

		public Friend Amigo { get { return amigo; } }

		void Start()
		{
			// Hides the container at start, unless Activar already ran before Start.
			if (!estaMostrandose)
				oContenedor.SetActive(false);
		}

		public void IniciarChat()
		{
			if (chatIniciado)
				return;
			chatIniciado = true;
			PhotonNetworkController._instance.chat.OnMensajePrivado += OnMensajePrivado;
		}

		void OnDestroy()
		{
			if (chatIniciado && PhotonNetworkController._instance != null)
				PhotonNetworkController._instance.chat.OnMensajePrivado -= OnMensajePrivado;
		}

		public void Activar(Friend nuevoAmigo)
		{
			amigo = nuevoAmigo;
			estaMostrandose = true;
			titulo.text = amigo.GetNick();
			oContenedor.SetActive(true);
			if (amigo.IsConectado())
				ActivarInput();
			else
				DesactivarInput();
			if (listaAmigos != null)
				listaAmigos.MarcarMensajesLeidos(amigo.GetNick());
			MostrarConversacion();
			if (GestionBotonAtras.Instance != null)
				GestionBotonAtras.Instance.Apilar(Desactivar);
			tween.PlayForward();
		}

		public void Cerrar()
		{
			if (GestionBotonAtras.Instance != null)
				GestionBotonAtras.Instance.Desapilar();
			Desactivar();
		}

		private void Desactivar()
		{
			estaMostrandose = false;
			// With amigo cleared, Enviar ignores input, and later messages from this friend go to
			// the unread count.
			amigo = null;
			tween.PlayReverse();
		}

		public void OnPopupTweenFinished()
		{
			// The container is disabled only after the reverse tween ends, and only if no Activar
			// has reopened it in the meantime.
			if (!estaMostrandose)
				oContenedor.SetActive(false);
		}

		public void ActivarInput()
		{
			// Activar calls this or DesactivarInput according to the friend's connection state.
			// Disabling the collider stops the input from receiving clicks.
			inputMensaje.collider.enabled = true;
			oBotonEnviar.SetActive(true);
		}

		public void DesactivarInput()
		{
			inputMensaje.collider.enabled = false;
			oBotonEnviar.SetActive(false);
		}

		public void Enviar()
		{
			string texto = inputMensaje.value;
			if (amigo == null || string.IsNullOrEmpty(texto))
				return;
			PhotonNetworkController._instance.chat.EnviarPrivado(amigo.GetNick(), texto);
			inputMensaje.value = string.Empty;
		}

		/// <summary>
		/// Photon also hands back our own private messages, with us as sender, so the conversation
		/// is the other nick in either case.
		/// </summary>
		private void OnMensajePrivado(string remite, string destino, string texto)
		{
			bool propio = remite == Usuario.GetInstance().Nick;
			string otro = propio ? destino : remite;
			List<string> lineas;
			if (!conversaciones.TryGetValue(otro, out lineas))
			{
				lineas = new List<string>();
				conversaciones[otro] = lineas;
			}
			lineas.Add((propio ? "[197b8d]" : "[a34821]") + remite + ":[-] " + texto);
			while (lineas.Count > maximoLineas)
				lineas.RemoveAt(0);

			// Messages the player sent never raise an unread count, even when the popup for that
			// nick is closed.
			if (estaMostrandose && amigo != null && amigo.GetNick() == otro)
				MostrarConversacion();
			else if (!propio && listaAmigos != null)
				listaAmigos.SumarMensajePorLeer(otro);
		}

		private void MostrarConversacion()
		{
			List<string> lineas;
			// Needs amigo to be set. A nick with no stored lines shows an empty text.
			textoConversacion.text = conversaciones.TryGetValue(amigo.GetNick(), out lineas) ? string.Join("\n", lineas.ToArray()) : string.Empty;
		}
	}
}
