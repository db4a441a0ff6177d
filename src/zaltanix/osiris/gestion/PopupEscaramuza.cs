/*
 * Shows the skirmish popup and starts a skirmish match from it. Activar turns the panel on,
 * stretches a click blocker over RootNGUI, registers Desactivar on the back-button stack and
 * slides the popup in. Cerrar or the back button run Desactivar, which hides the blocker and plays
 * the slide in reverse; OnPopupTweenFinished then hides the panel and container. BuscarPartida
 * records an analytics event and, while the PvP tutorial is unfinished, asks through
 * popupConfirmacionSimple whether to start it. Declining shows a second message and then starts
 * the match through IniciarPartida.
 */
using System.Collections;
using UnityEngine;
using zaltanix.util;


namespace zaltanix.osiris.gestion
{
	public class PopupEscaramuza : zaltanix.util.MonoBehaviour
	{
		public bool EstaMostrandose{
			get{ return estaMostrandose; }
		}
		public GameObject oContenedor;
		public TweenPosition tween;
		public UILabel titulo;
		public UILabel textoDescripcion;
		public UILabel textoBotonBuscarPartida;
		public UILabel textoExplicacionRanking;
		public UILabel textoSinCoste;
		public PopupConfirmacionSimple popupConfirmacionSimple;
		public UIWidget bloqueoClicks;
		
		private bool estaMostrandose = false;
		private UIPanel panel;
		
		/// <summary>
		/// Start must run before Activar, because Activar uses the panel fetched here; only titulo
		/// is null-checked, so the other labels are filled only when it is assigned.
		/// </summary>
		private void Start()
		{
			if(titulo != null){
				titulo.text = Language.Get("GS_SKIRMISH_TITLE","GESTION");
				textoDescripcion.text = Language.Get("GS_SKIRMISH_POPUP_DESCRIPTION","GESTION");
				textoBotonBuscarPartida.text = Language.Get("GS_LOOK_FOR_MATCH","GESTION");
				textoExplicacionRanking.text = Language.Get("GS_SKIRMISH_RANKING_EXPLANATION","GESTION");
				textoSinCoste.text = Language.Get("GS_SKIRMISH_NO_COST","GESTION");
			}
			
			panel = GetComponent<UIPanel>();
			panel.enabled = false;
			oContenedor.SetActive(false);
		}
		
		public void Activar()
		{
			
			estaMostrandose = true;
			panel.enabled = true;
			
			// The blocker is anchored to RootNGUI only once; checking the bottom anchor is enough
			// because all four anchors are assigned together.
			if(bloqueoClicks.bottomAnchor.target == null){
				
				Transform rootNGUI = GameObject.Find("RootNGUI").transform;
				
				bloqueoClicks.bottomAnchor.target = rootNGUI;
				bloqueoClicks.topAnchor.target = rootNGUI;
				bloqueoClicks.leftAnchor.target = rootNGUI;
				bloqueoClicks.rightAnchor.target = rootNGUI;
			}
			
			bloqueoClicks.cachedGameObject.SetActive(true);
			
			oContenedor.SetActive(true);
			
			// Desactivar is pushed here, so Cerrar pops this entry before calling Desactivar
			// itself.
			GestionBotonAtras.Instance.Apilar(Desactivar);
			
			tween.PlayForward();
		}
		
		private void Desactivar()
		{
			// TUTORIAL
			if(TutorialControlador.Instance.EstaMostrandose){
				if(TutorialControlador.Instance.BotonCerrarHabilitado)
                    TutorialControlador.Instance.Continuar();
                else
				    TutorialControlador.Instance.Retroceder();
            }
			
			bloqueoClicks.cachedGameObject.SetActive(false);
			tween.PlayReverse();
			
		}
		
		
		private void BuscarPartida()
		{
			Debug.Log("BuscarPartida");

			
			AnalyticsApi.GetInstance().EventoTrackJugarPartida("ESCARAMUZA");
			
			// Comprobar si ya ha completado el tutorial
			if(!WidgetVs.TutorialPvpAcabado)
				popupConfirmacionSimple.ActivarDosBotones(Language.Get("GS_PVP_TUTORIAL_POPUP_EXPLANATION_1","GESTION"), OnTutorialPvpAceptado, OnTutorialPvpCancelado);
			else
				IniciarPartida();
		}
		
		private void OnTutorialPvpAceptado()
		{
			Debug.Log("OnTutorialPvpAceptado");
			
			// The tutorial is marked as started before WidgetVs begins it.
			InicializacionGestion.GetInstance().MarcarTutorialPvpComoIniciado();
			
			WidgetVs.GetInstance().IniciarTutorialPvp();
		}
		
		
		private void OnTutorialPvpCancelado()
		{
			Debug.Log("OnTutorialPvpCancelado");
			
			// With the flag set, later BuscarPartida calls skip the prompt and go straight to
			// IniciarPartida.
			WidgetVs.TutorialPvpAcabado = true;
			
			// Started by name. It polls each frame because the same confirmation popup shows the
			// follow-up message and must close first.
			StartCoroutine("EsperaYMuestraPopupFinal");
		}
		
		private IEnumerator EsperaYMuestraPopupFinal()
		{
			while(popupConfirmacionSimple.EstaMostrandose)
				yield return null;
			
			popupConfirmacionSimple.ActivarUnBoton(Language.Get("GS_PVP_TUTORIAL_POPUP_EXPLANATION_2","GESTION"), OnPopupFinalTutorialAceptado);
		}
		
		private void OnPopupFinalTutorialAceptado()
		{
			Debug.Log("OnPopupFinalTutorialAceptado");
			
			IniciarPartida();
		}
		
		private void IniciarPartida()
		{
			// The tier comes from the player's level and is stored in CondicionesPartida before
			// Conectar receives the same value.
			int tier = BalanceoGeneral.CalcularTierEscaramuza(Usuario.GetInstance().Nivel);
			
			CondicionesPartida.GetInstance().Tier = tier;
			WidgetVs.GetInstance().Conectar(CondicionesPartida.enumTipoPartida.ESCARAMUZA, tier);
		}
		
		
		private void Cerrar()
		{
			Debug.Log("Cerrar");
			
			GestionBotonAtras.Instance.Desapilar();
			
			Desactivar();
		}
		
		public void OnPopupTweenFinished()
		{
			// The tween reports its end after both PlayForward and PlayReverse; the blocker is
			// hidden only by Desactivar, so only the reverse run clears the flag and hides
			// everything.
			if(bloqueoClicks.cachedGameObject.activeSelf == false){
				estaMostrandose = false;
				panel.enabled = false;
				oContenedor.SetActive(false);
			}
		}
		
	}
}
