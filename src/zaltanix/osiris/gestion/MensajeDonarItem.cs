/*
 * Draws the donation request view inside a clan chat row. Activar records the row and the
 * requesting member. Refrescar then fills the row's name, rank and shield through ChatClanItem and
 * blanks its message and time labels. It also shows the resource icon, the donated and requested
 * amounts and a progress bar, and greys the donate button when the request is full or is the local
 * player's own. Donar opens a scene object named PopupDonar for the request and refreshes this
 * view when that popup reports changes.
 */
using UnityEngine;
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
	public class MensajeDonarItem : zaltanix.util.MonoBehaviour
	{
		private const string SPRITE_BOTON_GRIS = "boton_gris";
		private const string SPRITE_BOTON_NORMAL = "boton_premium";

		public UISlider barraProgreso;
		public UISprite tipoRecurso;
		public UILabel tituloDonado;
		public UILabel textoDonado;
		public UILabel textoBotonDonar;
		public UISprite botonDonar;
		public UILabel textoTiempoTranscurrido;
		public Color colorOutlineTextoBotonDonarDeshabilitado;
		public Color colorFillTextoBotonDonarDeshabilitado;

		private ChatClanItem chatClanItem;
		private ClanModelo.MiembroClan miembroClan;
		private char[] separadores = new char[] {'_'};
		private Color colorOutlineTextoBotonDonarHabilitado;
		private Color colorFillTextoBotonDonarHabilitado;
		/// <summary>
		/// Makes sure the button label's enabled colours, as set in the inspector, are captured
		/// only once, so the disabled look can be undone later.
		/// </summary>
		private bool inicializado = false;

		private void Start()
		{
			tituloDonado.text = Language.Get("MENSAJE_DONAR_TITULO_DONADO", "GESTION");
			textoBotonDonar.text = Language.Get("MENSAJE_DONAR_BOTON_DONAR", "GESTION");
		}

		public void Activar(ChatClanItem _chatClanItem, ChatClan.ElementoOrdenado _data)
		{
			gameObject.SetActive(true);

			if (!inicializado)
			{
				inicializado = true;
				// The capture happens before any Refrescar, which could otherwise overwrite these
				// colours with the disabled ones.
				colorOutlineTextoBotonDonarHabilitado = textoBotonDonar.effectColor;
				colorFillTextoBotonDonarHabilitado = textoBotonDonar.color;
			}

			chatClanItem = _chatClanItem;
			miembroClan = _data.solicitanteDonacion;
			Refrescar();
			// This runs after Refrescar has blanked the row's own time label. It repoints the
			// row's time display to this view's label, using the donation start date.
			chatClanItem.RefrescarTiempoTranscurrido(textoTiempoTranscurrido, miembroClan.Donacion.FechaInicioDonacion);
		}

		private void Refrescar()
		{
			ClanModelo clanJugador = ClanesControlador.GetInstance().GetClanPorIdSinRefrescar(Usuario.GetInstance().IdClan);
			if (clanJugador != null)
			{
				chatClanItem.SetEscudo(clanJugador.IdEscudo);
			}

			chatClanItem.SetNombre(miembroClan.Nick, miembroClan.Elo);
			chatClanItem.SetRango(miembroClan.Rango);
			chatClanItem.textoMensaje.text = string.Empty;
			chatClanItem.textoTiempoTranscurrido.text = string.Empty;

			string strTipoRecurso = string.Empty;
			// Type 0 shows the coin icon and type 1 the stone icon. Any other type asserts and
			// leaves the sprite name empty.
			switch (miembroClan.Donacion.TipoRecurso)
			{
				case 0:
					strTipoRecurso = "icono_moneda";
					break;
				case 1:
					strTipoRecurso = "icono_piedra";
					break;
				default:
					DebugExtra.ASSERT(false, "No esta configurado Activar en MensajeDonarItem para el tipo de recurso " + miembroClan.Donacion.TipoRecurso);
					break;
			}
			tipoRecurso.spriteName = strTipoRecurso;

			textoDonado.text = miembroClan.Donacion.CantidadDonada.CalcularPrecioConPuntos() + " / " + miembroClan.Donacion.CantidadSolicitada.CalcularPrecioConPuntos();
			// For example, 250 donated of 1000 requested gives 0.25. A requested amount of 0 does
			// not throw here, because this is float division.
			float donadoPorcentaje = (float)miembroClan.Donacion.CantidadDonada / (float)miembroClan.Donacion.CantidadSolicitada;
			barraProgreso.value = donadoPorcentaje;

			// The button is disabled once the donated amount reaches the requested amount, or when
			// the request is the local player's own, so nobody can donate to themselves.
			if (miembroClan.Donacion.CantidadDonada >= miembroClan.Donacion.CantidadSolicitada || miembroClan.Id == Usuario.GetInstance().Id)
			{
				botonDonar.spriteName = SPRITE_BOTON_GRIS;
				botonDonar.collider.enabled = false;
				textoBotonDonar.effectColor = colorOutlineTextoBotonDonarDeshabilitado;
				textoBotonDonar.color = colorFillTextoBotonDonarDeshabilitado;
			}
			else
			{
				botonDonar.spriteName = SPRITE_BOTON_NORMAL;
				botonDonar.collider.enabled = true;
				textoBotonDonar.effectColor = colorOutlineTextoBotonDonarHabilitado;
				textoBotonDonar.color = colorFillTextoBotonDonarHabilitado;
			}
		}

		public void Desactivar()
		{
			gameObject.SetActive(false);
		}

		public void Donar()
		{
			Debug.Log("MensajeDonarItem::Donar");

			// GameObject.Find returns null when no active object has this name, and then clicking
			// does nothing.
			GameObject popupDonarGO = GameObject.Find("PopupDonar");
			if (popupDonarGO == null)
				return;

			PopupDonar popupDonar = popupDonarGO.GetComponent<PopupDonar>();
			popupDonar.Activar(miembroClan.Donacion, OnCambiosRealizados, chatClanItem.transform, false);
		}

		private void OnCambiosRealizados()
		{
			Refrescar();
		}
	}
}
