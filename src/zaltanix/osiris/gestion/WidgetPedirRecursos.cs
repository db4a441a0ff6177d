/*
 * Drives the panel for asking the clan for gold or stone. Activar stores the building, the clan
 * and a callback, captures the button label's enabled colours once, and shows the request cap for
 * the building's tier. Both request buttons are greyed when the local player has no clan. Each
 * request button sends a request-donation action to the server while a wait popup is shown. On
 * success it builds a local donation record with nothing donated yet, attaches it to the player's
 * entry in the stored clan, and invokes the callback.
 */
using System.Collections;
using zaltanix.osiris.almacen;
using zaltanix.util;
using UnityEngine;

namespace zaltanix.osiris.gestion
{
	public class WidgetPedirRecursos : zaltanix.util.MonoBehaviour
	{
		private const string SPRITE_BOTON_GRIS = "boton_gris";
		private const string SPRITE_BOTON_NORMAL = "boton_premium";

		public Color colorOutlineTextoBotonPedirDeshabilitado;
		public Color colorFillTextoBotonPedirDeshabilitado;
		public UILabel textoMaximoPedirOro;
		public UILabel textoMaximoPedirPiedra;
		public UISprite botonPedirOro;
		public UISprite botonPedirPiedra;
		public UILabel textoBotonPedirOro;
		public UILabel textoBotonPedirPiedra;
		public UILabel tituloPedir;

		private Color colorOutlineTextoBotonPedirHabilitado;
		private Color colorFillTextoBotonPedirHabilitado;
		/// <summary>
		/// Guards a one-time capture of the gold button label's colours. The same captured colours
		/// are reused to re-enable both buttons.
		/// </summary>
		private bool inicializado = false;
		private EdificioControlador edificio;
		private EventDelegate.Callback callbackRecursosPedidos;
		private ClanModelo clan;

		private void Start()
		{
			textoBotonPedirOro.text = Language.Get("GS_POPUP_EDIFICIO_CLAN_PEDIR_BOTON", "GESTION");
			textoBotonPedirPiedra.text = Language.Get("GS_POPUP_EDIFICIO_CLAN_PEDIR_BOTON", "GESTION");
		}

		public void Activar(EdificioControlador _edificio, ClanModelo _clan, EventDelegate.Callback _callbackRecursosPedidos)
		{
			Debug.Log("WidgetPedirRecursos::Activar");
			gameObject.SetActive(true);

			if (!inicializado)
			{
				inicializado = true;
				colorOutlineTextoBotonPedirHabilitado = textoBotonPedirOro.effectColor;
				colorFillTextoBotonPedirHabilitado = textoBotonPedirOro.color;
			}

			edificio = _edificio;
			clan = _clan;
			callbackRecursosPedidos = _callbackRecursosPedidos;

			RefrescarPedirRecursos();
		}

		public void Desactivar()
		{
			gameObject.SetActive(false);
		}

		private void RefrescarPedirRecursos()
		{
			// The cap table is indexed by tier minus one, and tier 0 also falls back to entry 0.
			// For example, tier 3 reads index 2.
			int maximoPedir = GeneralConfig.solicitudDonacionMaximaPorNivel[0];
			if (edificio.modelo.tier > 0)
				maximoPedir = GeneralConfig.solicitudDonacionMaximaPorNivel[edificio.modelo.tier - 1];

			string strMaximoPedir = maximoPedir.CalcularPrecioConPuntos();
			textoMaximoPedirOro.text = strMaximoPedir;
			textoMaximoPedirPiedra.text = strMaximoPedir;

			// Only the presence of a clan id decides whether the buttons are enabled. The cap
			// labels are filled either way.
			if (string.IsNullOrEmpty(Usuario.GetInstance().IdClan))
			{
				botonPedirOro.spriteName = SPRITE_BOTON_GRIS;
				botonPedirOro.collider.enabled = false;
				textoBotonPedirOro.effectColor = colorOutlineTextoBotonPedirDeshabilitado;
				textoBotonPedirOro.color = colorFillTextoBotonPedirDeshabilitado;

				botonPedirPiedra.spriteName = SPRITE_BOTON_GRIS;
				botonPedirPiedra.collider.enabled = false;
				textoBotonPedirPiedra.effectColor = colorOutlineTextoBotonPedirDeshabilitado;
				textoBotonPedirPiedra.color = colorFillTextoBotonPedirDeshabilitado;

				tituloPedir.text = Language.Get("GS_POPUP_EDIFICIO_CLAN_PEDIR_TITULO_SIN_CLAN", "GESTION");
			}
			else
			{
				botonPedirOro.spriteName = SPRITE_BOTON_NORMAL;
				botonPedirOro.collider.enabled = true;
				textoBotonPedirOro.effectColor = colorOutlineTextoBotonPedirHabilitado;
				textoBotonPedirOro.color = colorFillTextoBotonPedirHabilitado;

				botonPedirPiedra.spriteName = SPRITE_BOTON_NORMAL;
				botonPedirPiedra.collider.enabled = true;
				textoBotonPedirPiedra.effectColor = colorOutlineTextoBotonPedirHabilitado;
				textoBotonPedirPiedra.color = colorFillTextoBotonPedirHabilitado;

				tituloPedir.text = Language.Get("GS_POPUP_EDIFICIO_CLAN_PEDIR_TITULO_CON_CLAN", "GESTION");
			}
		}

		public void PedirOro()
		{
			Debug.Log("PopupEdificioClan::PedirOro");
			// As in the refresh, tier 0 falls back to the first entry.
			int cantidad = GeneralConfig.solicitudDonacionMaximaPorNivel[Mathf.Max(edificio.modelo.tier - 1, 0)];
			// Type 0 is gold and 1 is stone, matching the codes MensajeDonarItem and
			// WidgetYaPedido use to pick icons.
			StartCoroutine(PedirRecursos(0, cantidad));
		}

		public void PedirPiedra()
		{
			Debug.Log("PopupEdificioClan::PedirPiedra");
			int cantidad = GeneralConfig.solicitudDonacionMaximaPorNivel[Mathf.Max(edificio.modelo.tier - 1, 0)];
			StartCoroutine(PedirRecursos(1, cantidad));
		}

		private IEnumerator PedirRecursos(int _tipoRecurso, int _cantidad)
		{
			// This needs an active object named PopupEspera in the scene.
			PopupEspera popupEspera = GameObject.Find("PopupEspera").GetComponent<PopupEspera>();
			popupEspera.ActivarEspera(Language.Get("GS_REQUESTING_DONATION", "GESTION"));
			
			string idClan = Usuario.GetInstance().IdClan;
			string strTipoRecurso = _tipoRecurso.ToString();
			string strCantidad = _cantidad.ToString();
			// The resource type and the amount are sent as decimal strings; for example, type 1
			// and amount 5000 become "1" and "5000".
			PeticionClan peticionClan = new PeticionClan(PeticionClan.PETICION_CLAN_ACCION.REQUEST_DONATION, idClan, strTipoRecurso, strCantidad, string.Empty, string.Empty, true, string.Empty, string.Empty, string.Empty);
			yield return StartCoroutine(peticionClan.WaitEjecucion());
			// On failure an error sound plays, the wait popup shows a connection error, and the
			// coroutine ends without changing the clan model or calling the callback.
			if (!peticionClan.resultadoOk)
			{
				AudioCollection._instance.Play("gui_error");
				popupEspera.MostrarError(Language.Get("GS_CONNECTION_ERROR", "GESTION"), true);
				yield break;
			}

			popupEspera.Cerrar();

			DonacionModelo donacion = new DonacionModelo();
			donacion.IdUsuarioReceptor = Usuario.GetInstance().Id;
			donacion.CantidadDonada = 0;
			// The requested amount is recomputed from the building's current tier with the same
			// formula the buttons used to pick _cantidad.
			donacion.CantidadSolicitada = GeneralConfig.solicitudDonacionMaximaPorNivel[Mathf.Max(edificio.modelo.tier - 1, 0)];
			donacion.TipoRecurso = _tipoRecurso;
			donacion.FechaInicioDonacion = GameConfig.GetFechaActual();

			// The record goes on the local player's member entry, which is where WidgetYaPedido
			// reads the donation from the clan it is given.
			ClanModelo.MiembroClan miembro = clan.GetMiembroPorId(donacion.IdUsuarioReceptor);
			miembro.Donacion = donacion;

			if (callbackRecursosPedidos != null)
				callbackRecursosPedidos();
		}
	}
}
