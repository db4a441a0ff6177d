/*
 * Keeps a rolling log of general-channel chat and sends what the player types. IniciarChat
 * subscribes once to the network chat's OnMensajeChat. Each received line is appended, the oldest
 * lines are dropped past maximoLineas, and the whole label is rebuilt.
 */
using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.osiris.gestion
{
	/// <summary>
	/// Chat del canal general: las ultimas lineas recibidas y un campo para escribir.
	/// </summary>
	public class ChatGeneral : zaltanix.util.MonoBehaviour
	{
		public UILabel textoLineas;
		public UIInput inputMensaje;
		public int maximoLineas = 20;

		private List<string> lineas = new List<string>();
		private bool iniciado;

		public void IniciarChat()
		{
			if (iniciado)
				return;
			iniciado = true;
			PhotonNetworkController._instance.chat.OnMensajeChat += OnMensajeChat;
		}

		void OnDestroy()
		{
			if (iniciado && PhotonNetworkController._instance != null)
				PhotonNetworkController._instance.chat.OnMensajeChat -= OnMensajeChat;
		}

		public void Enviar()
		{
			string texto = inputMensaje.value;
			if (string.IsNullOrEmpty(texto))
				return;
			PhotonNetworkController._instance.chat.EnviarChat(texto);
			inputMensaje.value = string.Empty;
		}

		private void OnMensajeChat(string remite, string mensaje)
		{
			lineas.Add("[197b8d]" + remite + ":[-] " + mensaje);
			// A while loop rather than an if, so a lowered maximoLineas trims several lines at
			// once. With the default 20, a 21st line drops the first.
			while (lineas.Count > maximoLineas)
				lineas.RemoveAt(0);
			textoLineas.text = string.Join("\n", lineas.ToArray());
		}
	}
}
