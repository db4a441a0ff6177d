/*
 * Extends the building popup for the clan building. It fetches the player's clan before the base
 * popup opens, then switches the buttons by clan membership and the donation widgets by the age of
 * the request. Activar and OnCambiosRealizados both store the fetched clan, the second through the
 * no-wait lookup, and reopen the base popup with it. The search, view and create popups are opened
 * from button handlers, with callbacks that lead back here.
 */
using UnityEngine;
using zaltanix.util;

namespace zaltanix.osiris.gestion
{
	public class PopupEdificioClan : PopupConstruccion
	{
		public UILabel textoBotonCrearClan;
		public UILabel textoBotonBuscarClan;
		public UILabel textoBotonVerClan;
		public GameObject oBotonCrearClan;
		public GameObject oBotonVerClan;
		public UILabel textoLimitePedir;

		public PopupEditarClan popupCrearClan;
		public PopupVerClan popupVerClan;
		public PopupBuscarClan popupBuscarClan;

		public WidgetPedirRecursos widgetPedirRecursos;
		public WidgetYaPedido widgetYaPedido;

		ClanModelo clan;

		public override void Start()
		{
			base.Start();

			textoBotonCrearClan.text = Language.Get ("GS_POPUP_EDIFICIO_CLAN_CREAR_CLAN_BOTON", "GESTION");
			textoBotonVerClan.text = Language.Get ("GS_POPUP_EDIFICIO_CLAN_VER_CLAN_BOTON", "GESTION");

			textoBotonBuscarClan.text = Language.Get ("GS_POPUP_EDIFICIO_CLAN_BUSCAR_CLAN_BOTON", "GESTION");
			textoLimitePedir.text = Language.Get ("GS_POPUP_EDIFICIO_CLAN_PEDIR_LIMITE", "GESTION");
		}

		public virtual void Activar(EdificioControlador controlador)
		{
			edificio = controlador;
			// Without a clan id the lookup is skipped and a null clan is used.
			if (string.IsNullOrEmpty(Usuario.GetInstance().IdClan))
				OnClanRecibidoActivar(null);
			else
				ClanesControlador.GetInstance().GetClanPorId(Usuario.GetInstance().IdClan, OnClanRecibidoActivar);
		}
		void OnClanRecibidoActivar (ClanModelo _clan)
		{
			clan = _clan;
			base.Activar(edificio);
		}
		
		public override void RefrescaAspecto()
		{
			// Does nothing until a building has been set.
			if (Edificio == null)
				return;

			base.RefrescaAspecto();
			
			if (string.IsNullOrEmpty(Usuario.GetInstance().IdClan))
			{
				oBotonCrearClan.SetActive(true);
				oBotonVerClan.SetActive(false);
			}
			else
			{
				oBotonCrearClan.SetActive(false);
				oBotonVerClan.SetActive(true);
			}
			
			DonacionModelo donacion = null;
			if (clan != null)
			{
				ClanModelo.MiembroClan miembroClan = clan.GetMiembroPorId(Usuario.GetInstance().Id);
				donacion = miembroClan.Donacion;
			}

			// The request widget shows when there is no donation or it began more than 24 hours
			// ago. A request started 30 hours earlier gives 30 > 24, while exactly 24 still shows
			// the pending widget.
			if (donacion == null || GameConfig.GetFechaActual().Subtract(donacion.FechaInicioDonacion).TotalHours > 24)
			{
				widgetPedirRecursos.Activar(Edificio, clan, OnRecursosPedidos);
				widgetYaPedido.Desactivar();

			}
			else
			{
				widgetPedirRecursos.Desactivar();
				widgetYaPedido.Activar(Edificio, clan, OnPeticionFinalizada);
			}
		}

		public void CrearClan()
		{
			Debug.Log("PopupEdificioClan::CrearClan");
			popupCrearClan.Activar(null, OnClanCreado);
		}
		void OnClanCreado ()
		{
			// Reads the new clan from the cache without a refresh before redrawing.
			clan = ClanesControlador.GetInstance().GetClanPorIdSinRefrescar(Usuario.GetInstance().IdClan);
			Debug.LogWarning("Usuario.GetInstance ().IdClan: " + Usuario.GetInstance().IdClan + ", clan: " + clan);
			RefrescaAspecto();
		}
		public void VerClan()
		{
			Debug.Log("PopupEdificioClan::VerClan");
			popupVerClan.Activar(clan, OnCambiosRealizados);
		}
		public void BuscarClan()
		{
			Debug.Log("PopupEdificioClan::BuscarClan");
			popupBuscarClan.Activar (OnCambiosRealizados);
		}
		
		/// <summary>
		/// Each handler swaps the two widgets and passes the other handler as the next callback, so
		/// the two alternate.
		/// </summary>
		public void OnRecursosPedidos()
		{
			widgetPedirRecursos.Desactivar();
			widgetYaPedido.Activar(Edificio, clan, OnPeticionFinalizada);
		}
		public void OnPeticionFinalizada()
		{
			widgetYaPedido.Desactivar();
			widgetPedirRecursos.Activar(Edificio, clan, OnRecursosPedidos);
		}

		public void OnCambiosRealizados ()
		{
			// Refetches the clan after a child popup reports changes, then reopens the base popup
			// so the buttons and widgets match.
			if (string.IsNullOrEmpty(Usuario.GetInstance().IdClan))
				OnClanRecibidoRefrescar(null);
			else
				ClanesControlador.GetInstance().GetClanPorIdSinEsperar(Usuario.GetInstance().IdClan, OnClanRecibidoRefrescar);
		}
		void OnClanRecibidoRefrescar (ClanModelo _clan)
		{
			clan = _clan;
			base.Activar(edificio);
		}
	}
}
