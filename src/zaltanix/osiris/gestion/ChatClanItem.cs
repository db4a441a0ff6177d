/*
 * Draws one clan chat row, which holds either a plain text message or a donation request. Entries
 * with an empty message are drawn by the attached MensajeDonarItem. Plain messages are parsed into
 * sender, points, date and text. If the local player's clan is cached and the sender is a member
 * of it, the member's rank and stored points replace the parsed points. The donation view calls
 * back into SetNombre, SetRango, SetEscudo and RefrescarTiempoTranscurrido to fill this row's
 * shared labels.
 */
using System;
using System.Collections;
using zaltanix.osiris.almacen;
using zaltanix.util;
using UnityEngine;

namespace zaltanix.osiris.gestion
{
	public class ChatClanItem : InfiniteItem
	{
		public UILabel textoNombre;
		public UILabel textoMensaje;
		public UILabel textoTiempoTranscurrido;
		public UISprite escudo;
		public UILabel textoRango;
		public Color colorLocal;
		public Color colorAmigo;
		public MensajeDonarItem mensajeDonarItem;

		public static ChatClan chatClan;

		private const string FORMATO_FECHA_OUTPUT = "HH:mm";
		private char[] separadores = new char[] {'_'};
		private DateTime fechaMensaje;
		/// <summary>
		/// Holds the label last handed to RefrescarTiempoTranscurrido. This is either this row's
		/// own time label or the donation view's label. The elapsed-time coroutine writes to it.
		/// </summary>
		private UILabel textoTiempoTranscurridoActualizado;

		private void OnEnable()
		{
		}

		public override void UpdateItem(object _data)
		{
			ChatClan.ElementoOrdenado mensaje = (ChatClan.ElementoOrdenado)_data;
			if (!string.IsNullOrEmpty(mensaje.mensaje))
			{
				MostrarMensaje(mensaje.mensaje);
			}
			else
			{
				mensajeDonarItem.Activar(this, mensaje);
			}
		}

		public void SetNombre(string _nombre, int _elo)
		{
			string colorNombre;
			// The colour is picked by comparing the sender with the local player's nick. The hex
			// value is wrapped in brackets to form an inline colour tag at the start of the label
			// text.
			if (_nombre == Usuario.GetInstance().Nick)
				colorNombre = "[" + MathExtra.ColorToHex(colorLocal) + "]";
			else
				colorNombre = "[" + MathExtra.ColorToHex(colorAmigo) + "]";

			textoNombre.text = colorNombre + _nombre + " (" + _elo + ")";
		}

		public void SetRango(int _rango)
		{
			textoRango.text = ClanModelo.MiembroClan.GetNombreRango(_rango);
		}

		public void SetEscudo(int _idEscudo)
		{
			escudo.spriteName = GeneralConfig.GetEscudoClan(_idEscudo);
		}

		private void MostrarMensaje(string _mensaje)
		{
			// Plain messages are nick_elo_date_text split on '_' into at most four parts, so any
			// '_' in the text itself stays in the fourth part.
			string[] formateoMensaje = _mensaje.Split(separadores, 4);

			if (formateoMensaje == null || formateoMensaje.Length < 4)
			{
				Debug.Log("Recibido mensaje de chat de clan erroneo: " + _mensaje);
				return;
			}

			string nombre = formateoMensaje[0];
			string elo = formateoMensaje[1];
		    string time= formateoMensaje[2];
			// ParseExact throws a FormatException when the date part does not match this pattern
			// exactly. Because the provider is null, the current culture is used.
			fechaMensaje = DateTime.ParseExact(time, "dd-MM-yyyy H:mm:ssZ", null);
			string mensaje = formateoMensaje[3];
			textoMensaje.text = mensaje;

			bool encontradoClan = false;
			int rango = 0;
		
			// With no clan id, or with no cached clan for it, the shield is left as it was, the
			// rank stays 0 and the points come from the message.
			if (!string.IsNullOrEmpty(Usuario.GetInstance().IdClan))
			{
				ClanModelo clanJugador = ClanesControlador.GetInstance().GetClanPorIdSinRefrescar(Usuario.GetInstance().IdClan);
				if (clanJugador != null)
				{
					SetEscudo(clanJugador.IdEscudo);

					ClanModelo.MiembroClan miembroClan = clanJugador.GetMiembroPorNick(nombre);
					if (miembroClan != null)
					{
						encontradoClan = true;
						rango = miembroClan.Rango;
						elo = miembroClan.Elo.ToString();
					}
				}
			}

			SetRango(rango);
			// If the sender was not found in the clan, the points part of the message must be
			// numeric, or int.Parse throws.
			SetNombre(nombre, int.Parse(elo));

			// Rows are recycled, so a donation view left over from an earlier entry is hidden
			// here.
			mensajeDonarItem.Desactivar();

			RefrescarTiempoTranscurrido(textoTiempoTranscurrido, fechaMensaje);
		}

		public void RefrescarTiempoTranscurrido(UILabel _label, DateTime _fechaMensaje)
		{
			fechaMensaje = _fechaMensaje;
			textoTiempoTranscurridoActualizado = _label;

			// The label shows the absolute timestamp, not an elapsed time.
			textoTiempoTranscurridoActualizado.text = fechaMensaje.ToString("dd-MM-yyyy H:mm:ss");
		}

		private IEnumerator DoRefrescarTiempoTranscurrido()
		{
			while (true)
			{
				TimeSpan tiempoTranscurrido = GameConfig.GetFechaActual().Subtract(fechaMensaje);
				textoTiempoTranscurridoActualizado.text = string.Format(Language.Get("GS_MENSAJE_CHAT_TIEMPO_TRANSCURRIDO", "GESTION"), tiempoTranscurrido.CalcularTextoTiempoRestanteSimple());

				// A message younger than one minute waits 15 seconds before the next update; an
				// older one waits 1 second.
				if (tiempoTranscurrido.TotalMinutes < 1f)
					yield return new WaitForSeconds(15f);
				else
					yield return new WaitForSeconds(1f);
			}
		}
	}
}
