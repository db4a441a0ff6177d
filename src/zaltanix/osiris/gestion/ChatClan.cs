using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.osiris.gestion
{
	/// <summary>
	/// Chat del clan en la barra lateral: los mensajes que llegan por el canal del clan y las
	/// peticiones de donacion abiertas de los miembros, mezclados y ordenados del mas nuevo al mas
	/// antiguo. Cada elemento lo pinta un ChatClanItem.
	/// </summary>
	public class ChatClan : zaltanix.util.MonoBehaviour
	{
		private const string FORMATO_FECHA = "dd-MM-yyyy H:mm:ssZ";

		/// <summary>
		/// Un elemento de la lista: o un mensaje (nick_elo_fecha_texto) o una peticion de donacion.
		/// </summary>
		public class ElementoOrdenado
		{
			public string mensaje;
			public ClanModelo.MiembroClan solicitanteDonacion;
			public DateTime fecha;
		}

		public InfiniteListPopulator lista;
		public UIInput inputMensaje;

		private List<string> mensajes = new List<string>();
		private bool iniciado;

		public void Iniciar()
		{
			ChatClanItem.chatClan = this;
			if (!iniciado && PhotonNetworkController._instance != null)
			{
				iniciado = true;
				PhotonNetworkController._instance.chat.OnMensajeClan += OnMensajeClan;
			}
			Refrescar();
		}

		void OnDestroy()
		{
			if (iniciado && PhotonNetworkController._instance != null)
				PhotonNetworkController._instance.chat.OnMensajeClan -= OnMensajeClan;
		}

		private void OnMensajeClan(string mensaje)
		{
			mensajes.Add(mensaje);
			Refrescar();
		}

		public void LimpiarMensajes()
		{
			mensajes.Clear();
			Refrescar();
		}

		public void EnviarMensaje()
		{
			string texto = inputMensaje.value;
			if (string.IsNullOrEmpty(texto))
				return;
			PhotonNetworkController._instance.chat.EnviarChatClan(texto);
			inputMensaje.value = string.Empty;
		}

		public void Refrescar()
		{
			List<ElementoOrdenado> elementos = new List<ElementoOrdenado>();
			foreach (string mensaje in mensajes)
			{
				ElementoOrdenado elemento = new ElementoOrdenado();
				elemento.mensaje = mensaje;
				string[] partes = mensaje.Split('_');
				DateTime fecha;
				if (partes.Length >= 4 && DateTime.TryParseExact(partes[2], FORMATO_FECHA, null, System.Globalization.DateTimeStyles.None, out fecha))
					elemento.fecha = fecha;
				elementos.Add(elemento);
			}

			ClanModelo clan = string.IsNullOrEmpty(Usuario.GetInstance().IdClan) ? null : ClanesControlador.GetInstance().GetClanPorIdSinRefrescar(Usuario.GetInstance().IdClan);
			if (clan != null)
			{
				foreach (ClanModelo.MiembroClan miembro in clan.MiembrosClan)
				{
					if (miembro.Donacion == null || miembro.Donacion.CantidadSolicitada <= 0)
						continue;
					ElementoOrdenado elemento = new ElementoOrdenado();
					elemento.mensaje = string.Empty;
					elemento.solicitanteDonacion = miembro;
					elemento.fecha = miembro.Donacion.FechaInicioDonacion;
					elementos.Add(elemento);
				}
			}

			elementos.Sort((a, b) => b.fecha.CompareTo(a.fecha));
			lista.InitTableView(new ArrayList(elementos), 0);
		}
	}
}
