/*
 * Drives the panel shown while the local player has an open donation request. Activar stores the
 * building, the clan and a callback, then Refrescar reads the player's donation from that clan.
 * Refrescar shows the resource name and icon, the amount received and a progress bar. It then
 * starts a coroutine that updates the remaining time each second for 24 hours from the request
 * start, and calls the callback once that time has passed.
 */
using System;
using zaltanix.util;
using System.Collections;
using UnityEngine;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
	public class WidgetYaPedido : zaltanix.util.MonoBehaviour
	{
		public UILabel tituloPedir;
		public UILabel tituloRecibidos;
		public UILabel tituloTiempoRestante;
		public UILabel textoRecursosRecibidos;
		public UISlider barraProgresoRecibido;
		public UISprite iconoRecurso;
		public UILabel textoTiempoRestante;

		private EdificioControlador edificio;
		private EventDelegate.Callback callbackPeticionFinalizada;
		private ClanModelo clan;

		private void Start()
		{
			tituloRecibidos.text = Language.Get("GS_POPUP_EDIFICIO_CLAN_YA_PEDIDO_RECIBIDOS", "GESTION");
			tituloTiempoRestante.text = Language.Get("GS_POPUP_EDIFICIO_CLAN_YA_PEDIDO_TIEMPO_RESTANTE", "GESTION");
		}

		public void Activar(EdificioControlador _edificio, ClanModelo _clan, EventDelegate.Callback _callbackPeticionFinalizada)
		{
			Debug.Log("WidgetYaPedido::Activar");
			gameObject.SetActive(true);

			edificio = _edificio;
			clan = _clan;
			callbackPeticionFinalizada = _callbackPeticionFinalizada;

			Refrescar();
		}

		public void Desactivar()
		{
			gameObject.SetActive(false);
		}

		private void Refrescar()
		{
			ClanModelo.MiembroClan miembro = clan.GetMiembroPorId(Usuario.GetInstance().Id);
			DonacionModelo donacion = miembro.Donacion;

			string strRecurso = string.Empty;
			string strIcono = string.Empty;
			switch (donacion.TipoRecurso)
			{
				case 0:
					strRecurso = Language.Get("GS_GOLD", "GESTION");
					strIcono = "icono_moneda";
					break;
				case 1:
					strRecurso = Language.Get("GS_STONE", "GESTION");
					strIcono = "icono_piedra";
					break;
				default:
					DebugExtra.ASSERT(false, "No esta configurado Refrescar en WidgetYaPedido para el tipo de recurso " + donacion.TipoRecurso);
					break;
			}

			tituloPedir.text = string.Format(Language.Get("GS_POPUP_EDIFICIO_CLAN_YA_PEDIDO_TITULO", "GESTION"), strRecurso);
			iconoRecurso.spriteName = strIcono;
			textoRecursosRecibidos.text = donacion.CantidadDonada.CalcularPrecioConPuntos();
			// For example, 400 received of 1000 requested fills the bar to 0.4.
			barraProgresoRecibido.value = (float)donacion.CantidadDonada / (float)donacion.CantidadSolicitada;

			// Each Refrescar starts a new countdown. Desactivar's SetActive(false) stops the
			// coroutines running on this object.
			StartCoroutine("RefrescarTiempoRestante");
		}

		private IEnumerator RefrescarTiempoRestante()
		{
			ClanModelo.MiembroClan miembro = clan.GetMiembroPorId(Usuario.GetInstance().Id);
			DonacionModelo donacion = miembro.Donacion;
			// A request stays open for 24 hours after its start date.
			DateTime fechaFinDonacion = donacion.FechaInicioDonacion.AddHours(24);

			// The loop runs while the current time is at or before the end. If the request has
			// already expired, the callback fires during the Refrescar call that started the
			// coroutine, and the label is not updated.
			while (GameConfig.GetFechaActual() <= fechaFinDonacion)
			{
				TimeSpan tiempoRestante = fechaFinDonacion.Subtract(GameConfig.GetFechaActual());
				textoTiempoRestante.text = tiempoRestante.CalcularTextoTiempoRestanteLargo();
				yield return new WaitForSeconds(1f);
			}

			if (callbackPeticionFinalizada != null)
				callbackPeticionFinalizada();
		}
	}
}
