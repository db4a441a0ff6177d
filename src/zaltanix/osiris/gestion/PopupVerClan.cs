/*
 * Shows a clan's details, its member list and the actions the viewer may take on it. Activar runs
 * Start first if it has not run yet, blocks clicks behind the popup and pushes Desactivar onto the
 * back-button stack. It then tells the player view a popup is showing, stops camera movement,
 * fills everything in through Refrescar and slides the popup in. While alive, the popup registers
 * itself in MiembroClanItem.popupVerClan, and OnDestroy clears it. Editing, joining and
 * OnCambiosRealizados all end in Refrescar, and the last two also forward to the caller's
 * callback.
 */
using UnityEngine;
using zaltanix.util;
using zaltanix.osiris.almacen;
using System;
using System.Collections;

namespace zaltanix.osiris.gestion {
	public class PopupVerClan : zaltanix.util.MonoBehaviour {
    	private const string SPRITE_BOTON_GRIS = "boton_gris";
        private const string SPRITE_BOTON_NORMAL = "boton_premium";

		public GameObject oContenedor;
		public TweenPosition tween;
		public UILabel titulo;
		public UIWidget bloqueoClicks;
		public UIPanel panelListaMiembrosClan;
		public InfiniteListPopulator listaMiembrosClan;
		public UILabel textoNombreClan;
		public UILabel textoPrivacidad;
	    public UILabel textoFiltroCopas;
		public UILabel tituloLider;
		public UILabel textoLider;
		public UISprite iconoClan;
		public UILabel textoDescripcion;
		public UILabel textoCopas;
		public UILabel textoBotonEnviarMensaje;
		public UILabel textoBotonEditarClan;
		public UILabel textoBotonAbandonarClan;
		public UILabel textoBotonUnirseClan;
		public GameObject oBotonEnviarMensaje;	
		public GameObject oBotonEditarClan;	
		public GameObject oBotonAbandonarClan;	
		public GameObject oBotonUnirseClan;		
		public PopupEnviarMensajeClan popupEnviarMensajeClan;	
		public PopupEditarClan popupEditarClan;	
		public PopupMiembroClan popupMiembroClan;
	    public Color colorOutlineTextoBotonPedirDeshabilitado;
	    public Color colorFillTextoBotonPedirDeshabilitado;
		
		private bool estaMostrandose = false;
		public bool EstaMostrandose {
			get { return estaMostrandose; }
		}
		
		public ClanModelo Clan {
			get { return clan; }
		}

		private UIPanel panel;
		private JugadorControlador jugador;
		private CamaraMovimiento camaraMovimiento;
		/// <summary>
		/// Guards Start so the setup runs once, whether Unity or Activar calls it first.
		/// </summary>
		private bool inicializado = false;
		
		private EventDelegate.Callback callbackCambiosRealizados;
		
		private ClanModelo clan;
		
		private Color colorOutlineTextoBotonPedirHabilitado;
	    private Color colorFillTextoBotonPedirHabilitado;

		void Start() {
			if(inicializado) {
				return;
			}
			inicializado = true;
			
			panel = GetComponent<UIPanel>();
			panel.enabled = false;
			oContenedor.SetActive(false);
			
			titulo.text = Language.Get("GS_POPUP_VER_CLAN_TITULO", "GESTION");
			tituloLider.text = Language.Get("GS_POPUP_VER_CLAN_LIDER", "GESTION");
			textoBotonEnviarMensaje.text = Language.Get("GS_POPUP_VER_CLAN_BOTON_ENVIAR_MENSAJE", "GESTION");
			textoBotonEditarClan.text = Language.Get("GS_POPUP_VER_CLAN_BOTON_EDITAR_CLAN", "GESTION");
			textoBotonAbandonarClan.text = Language.Get("GS_POPUP_VER_CLAN_BOTON_ABANDONAR", "GESTION");
			textoBotonUnirseClan.text = Language.Get("GS_POPUP_VER_CLAN_BOTON_UNIRSE", "GESTION");
			
	        // The label's colors as set in the scene are kept as the enabled look. They are
	        // restored whenever the join button becomes usable.
	        colorOutlineTextoBotonPedirHabilitado = textoBotonUnirseClan.effectColor;
	        colorFillTextoBotonPedirHabilitado = textoBotonUnirseClan.color;

            MiembroClanItem.popupVerClan = this;
		}
		
		public void Activar(ClanModelo _clan, EventDelegate.Callback _callbackCambiosRealizados) {
			if(!inicializado) {
				Start();
			}
			estaMostrandose = true;
			panel.enabled = true;
			// The click blocker covers the NGUI root. Its anchors are bound only on first
			// activation, to the root object found by name.
			if(bloqueoClicks.bottomAnchor.target == null) {
				Transform root = GameObject.Find("RootNGUI").transform;
				bloqueoClicks.bottomAnchor.target = root;
				bloqueoClicks.topAnchor.target = root;
				bloqueoClicks.leftAnchor.target = root;
				bloqueoClicks.rightAnchor.target = root;
			}
			bloqueoClicks.cachedGameObject.SetActive(true);
			oContenedor.SetActive(true);
			GestionBotonAtras.Instance.Apilar(Desactivar);
			
			if(jugador == null) {
				InicializarJugador();
			}
			jugador.vista.OnPopupMostrado();
			// Camera movement is paused by sending OnDisable. Desactivar sends OnEnable when no
			// popup remains.
			camaraMovimiento.SendMessage("OnDisable");
			
			clan = _clan;
			callbackCambiosRealizados = _callbackCambiosRealizados;
			Refrescar();
			tween.PlayForward();
		}
		
		private void InicializarJugador() {
			jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
			camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<CamaraMovimiento>();
		}
		
		private void Desactivar() {
			bloqueoClicks.cachedGameObject.SetActive(false);
			tween.PlayReverse();
			estaMostrandose = false;
			// Desactivar can run before any Activar has set jugador. In that case it hides the
			// blocker and tween, logs an analytics error and stops.
			if(jugador == null) {
				AnalyticsApi.GetInstance().RegistrarError("NullReferenceException de jugador en Desactivar de PopupOpciones");
				return;
			}
			// The player view is told the popup hid only when no change callback was given. The
			// camera is re-enabled only if the view then reports no other popup showing.
			if(callbackCambiosRealizados == null) {
				jugador.vista.OnPopupOcultado();
				if(!jugador.vista.MostrandoPopup) {
					camaraMovimiento.SendMessage("OnEnable");
				}
			}
		}
		
		private void Cerrar() {
			Debug.Log("Cerrar");
			GestionBotonAtras.Instance.Desapilar();
			Desactivar();
		}
		
		public void OnPopupTweenFinished() {
			// Desactivar turns the click blocker off, so its state shows whether the tween that
			// finished was the closing one.
			if(!bloqueoClicks.cachedGameObject.activeSelf) {
				panel.enabled = false;
				oContenedor.SetActive(false);
			}
		}
		
		void OnDestroy() {
			MiembroClanItem.popupVerClan = null;
		}

		private void Refrescar() {
			textoNombreClan.text = clan.Nombre;
			if(clan.EsPublico) {
				textoPrivacidad.text = Language.Get("GS_POPUP_EDITAR_CLAN_PRIVACIDAD_OPCION_PUBLICO", "GESTION");
			} else {
				textoPrivacidad.text = Language.Get("GS_POPUP_EDITAR_CLAN_PRIVACIDAD_OPCION_PRIVADO", "GESTION");
			}
	        textoFiltroCopas.text = MiscExtra.CalcularPrecioConPuntos(clan.MinimoCopas);
			textoLider.text = string.Empty;
			ClanModelo.MiembroClan lider = clan.GetMiembroPorId(clan.IdLider);
			if(lider != null) {
				textoLider.text = lider.Nick;
			}
			iconoClan.spriteName = GeneralConfig.GetEscudoClan(clan.IdEscudo);
			textoDescripcion.text = clan.Descripcion;
			textoCopas.text = MiscExtra.CalcularPrecioConPuntos(clan.Elo);
			// This is null when the viewer is not in the clan's member list. Member buttons appear
			// only when it exists and the clan id matches the viewer's IdClan.
			ClanModelo.MiembroClan miMiembroClan = clan.GetMiembroPorId(Usuario.GetInstance().Id);
			if(clan.Id == Usuario.GetInstance().IdClan && miMiembroClan != null) {
				oBotonAbandonarClan.SetActive(true);
				oBotonUnirseClan.SetActive(false);
				// A rank of 3 or more also allows messaging and editing the clan.
				if(miMiembroClan.Rango >= 3) {
					oBotonEnviarMensaje.SetActive(true);
					oBotonEditarClan.SetActive(true);
				} else {
					oBotonEnviarMensaje.SetActive(false);
					oBotonEditarClan.SetActive(false);
				}
			} else {
				oBotonEnviarMensaje.SetActive(false);
				oBotonEditarClan.SetActive(false);
				oBotonAbandonarClan.SetActive(false);
				oBotonUnirseClan.SetActive(true);
	            // Joining is allowed only for a public clan that has at least one member and whose
	            // MinimoCopas the viewer's Elo reaches. For example, a viewer Elo of 900 against a
	            // minimum of 1000 gives the grey button with its collider off.
	            if (clan.EsPublico && Usuario.GetInstance().Elo >= clan.MinimoCopas && clan.MiembrosClan.Count > 0) {
	                oBotonUnirseClan.GetComponent<UISprite>().spriteName = SPRITE_BOTON_NORMAL;
	                textoBotonUnirseClan.color = colorFillTextoBotonPedirHabilitado;
	                textoBotonUnirseClan.effectColor = colorOutlineTextoBotonPedirHabilitado;
	                oBotonUnirseClan.collider.enabled = true;
	            } else {
	                oBotonUnirseClan.GetComponent<UISprite>().spriteName = SPRITE_BOTON_GRIS;
	                textoBotonUnirseClan.color = colorFillTextoBotonPedirDeshabilitado;
	                textoBotonUnirseClan.effectColor = colorOutlineTextoBotonPedirDeshabilitado;
	                oBotonUnirseClan.collider.enabled = false;
	            }
			}
			// The list receives one index string per member rather than the members themselves.
			// For example, 3 members give "0", "1" and "2".
			ArrayList miembros = new ArrayList();
			for(int i = 0; i < clan.MiembrosClan.Count; i++) {
				miembros.Add(i.ToString());
			}
			listaMiembrosClan.Clear();
			listaMiembrosClan.InitTableView(miembros, 0);
			// Scrolls the member list back to the top for the new clan.
			panelListaMiembrosClan.cachedTransform.localPosition = Vector3.zero;
			// Coroutines cannot start on an inactive object. When the object is active, the grid
			// is repositioned one frame after the list is rebuilt.
			if(gameObject.activeInHierarchy) {
				StartCoroutine("EsperaYReposiciona");
			}
		}
		private IEnumerator EsperaYReposiciona() {
			yield return null;
			listaMiembrosClan.grid.Reposition();
		}
		
		public void EnviarMensaje() {
			Debug.Log("PopupVerClan::EnviarMensaje");
			popupEnviarMensajeClan.Activar(clan);
		}
		
		public void EditarClan() {
			Debug.Log("PopupVerClan::EditarClan");
			popupEditarClan.Activar(clan, OnClanEditado);
		}
		
		private void OnClanEditado() {
			Refrescar();
		} 
		
		/// <summary>
		/// Leaves through the controller, closes at once and then notifies the caller.
		/// </summary>
		public void AbandonarClan() {
			Debug.Log("PopupVerClan::AbandonarClan");
			ClanesControlador.GetInstance().AbandonarClan();
			Cerrar();
			if(callbackCambiosRealizados != null) {
				callbackCambiosRealizados();
			}
		}
		
		public void UnirseAlClan() {
			Debug.Log("PopupVerClan::UnirseAlClan");
			// OnUnidoClan is passed as the completion callback. It refreshes the popup and
			// notifies the caller.
			ClanesControlador.GetInstance().UnirseAlClan(clan, OnUnidoClan);
		}
		
		private void OnUnidoClan() {
			Refrescar();
			if(callbackCambiosRealizados != null) {
				callbackCambiosRealizados();
			}
		}
		
		public void OnCambiosRealizados() {
			Refrescar();
			if(callbackCambiosRealizados != null) {
				callbackCambiosRealizados();
			}
		}
	}
}
