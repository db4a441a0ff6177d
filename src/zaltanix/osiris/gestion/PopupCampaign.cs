/*
 * Popup listing the campaigns. Activar does nothing while the tutorial is showing. Otherwise it
 * opens the panel, stretches the click blocker over the UI root, registers Desactivar with the
 * back-button stack, notifies the player view, stops camera movement, refreshes every campaign
 * button and the title, and plays the tween. Desactivar reverses these steps, and
 * OnPopupTweenFinished hides the panel once the closing tween ends.
 */
using System;
using UnityEngine;

using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{	
	public class PopupCampaign : zaltanix.util.MonoBehaviour
	{
		public GameObject oContenedor;
		public UITweener tween;
		public UIWidget bloqueoClicks;
		public UILabel titulo;

		private bool estaMostrandose;
		private UIPanel panel;
		private JugadorControlador jugador;
		private CamaraMovimiento camaraMovimiento;
		private bool inicializado;

		/// <summary>
		/// Two slots by default; every element must be assigned, because Refrescar calls Activar on
		/// each one.
		/// </summary>
		public BotonCampaign[] botonesCampaign = new BotonCampaign[2];

		public bool EstaMostrandose {
			get {
				return estaMostrandose;
			}
		}

		private void Start() {
			// Activar may run Start before Unity does; the flag makes Unity's later call a no-op,
			// so a popup that is already open is not hidden again.
			if (inicializado) {
				return;
			}
			inicializado				= true;
			panel						= GetComponent<UIPanel>();
			panel.enabled				= false;
			oContenedor.SetActive(false);
		}

		public void Activar()
		{
			if (!inicializado) {
				Start();
			}
			if (TutorialControlador.Instance.EstaMostrandose) {
				return;
			}
			estaMostrandose	= true;
			panel.enabled	= true;
			
			if (bloqueoClicks.bottomAnchor.target == null) {
				Transform transformRootNgui		= GameObject.Find("RootNGUI").transform;
				bloqueoClicks.bottomAnchor.target	= transformRootNgui;
				bloqueoClicks.topAnchor.target		= transformRootNgui;
				bloqueoClicks.leftAnchor.target		= transformRootNgui;
				bloqueoClicks.rightAnchor.target	= transformRootNgui;
			}
			bloqueoClicks.cachedGameObject.SetActive(true);
			
			oContenedor.SetActive(true);

			GestionBotonAtras.Instance.Apilar(Desactivar);
			
			if (jugador == null) {
				InicializarJugador();
			}
			jugador.vista.OnPopupMostrado();

			camaraMovimiento.SendMessage("OnDisable");
			
			Refrescar();
			
			tween.PlayForward();
		}

		private void Refrescar()
		{	
			foreach (BotonCampaign boton in botonesCampaign) {
				boton.Activar();
			}

			titulo.text				= Language.Get("GS_POPUP_CAMPAIGN_TITLE", "GESTION");
		}

		private void InicializarJugador()
		{
			jugador							= GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
			camaraMovimiento				= GameObject.Find("tk2dCamera").GetComponent<CamaraMovimiento>();
		}
		
		private void Desactivar()
		{	
			bloqueoClicks.cachedGameObject.SetActive(false);
			
			tween.PlayReverse();
			estaMostrandose	= false;
			if (jugador == null) {
				// If Desactivar runs before any Activar has found the player, the error is logged
				// instead of thrown, and camera movement is left unchanged.
				AnalyticsApi.GetInstance().RegistrarError("NullReferenceException de jugador en Desactivar de PopupOpciones");
			} else {
				jugador.vista.OnPopupOcultado();
				if (!jugador.vista.MostrandoPopup) {
					camaraMovimiento.SendMessage("OnEnable");
				}
			}
		}
		
		private void Cerrar()
		{	
			Debug.Log("Cerrar");
			GestionBotonAtras.Instance.Desapilar();
			Desactivar();
		}

		public void MostrarCampaigns()
		{
			Debug.Log("MostrarCampaña");
			if (TutorialControlador.Instance.EstaMostrandose) {
				return;
			}
			Activar();
		}

		/// <summary>
		/// Hides the panel only after the closing tween, which is the case when Desactivar has
		/// switched the blocker off.
		/// </summary>
		public void OnPopupTweenFinished() {
			if (!bloqueoClicks.cachedGameObject.activeSelf) {
				panel.enabled	= false;
				oContenedor.SetActive(false);
			}
		}
	}
}
