/*
 * Popup that explains the plunder shield and counts down its remaining time. Start must run first,
 * because Activar uses the UIPanel it fetches. Activar shows the popup, anchors the click blocker
 * to RootNGUI, pushes Desactivar onto the back-button stack, notifies the player view, stops
 * camera scrolling, plays the tween and starts the countdown. When the countdown reaches zero,
 * Cerrar pops the stack and calls Desactivar, which reverses these steps. OnPopupTweenFinished
 * hides the panel only after a close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using zaltanix.osiris.almacen;
using zaltanix.util;


namespace zaltanix.osiris.gestion
{
    public class PopupAyudaEscudoSaqueos : zaltanix.util.MonoBehaviour {
        public GameObject oContenedor;
        public UITweener tween;
        public UIWidget bloqueoClicks;		
		public UILabel textoExplicacion;
		public UILabel textoTiempoPopup;

        private bool estaMostrandose;
        public bool EstaMostrandose
        {
            get{return estaMostrandose;}
        }

        private UIPanel panel;
        private CamaraMovimiento camaraMovimiento;
		private JugadorControlador jugador;

        /// <summary>
        /// The panel and content start hidden; they are shown only through Activar.
        /// </summary>
        void Start () {
            this.panel = GetComponent<UIPanel>();
            this.panel.enabled = false;
			this.oContenedor.SetActive(false);
        }

        public void Activar(){
            this.estaMostrandose = true;
            this.panel.enabled = true;
            
			// Anchors are assigned on the first activation only, while the bottom target is still
			// unset, and then reused.
			if (this.bloqueoClicks.bottomAnchor.target == null){
				Transform rootNGUI = GameObject.Find("RootNGUI").transform;
				
				this.bloqueoClicks.bottomAnchor.target = rootNGUI;
				this.bloqueoClicks.topAnchor.target = rootNGUI;
	            this.bloqueoClicks.leftAnchor.target = rootNGUI;
	            this.bloqueoClicks.rightAnchor.target = rootNGUI;
				}
			
			this.bloqueoClicks.cachedGameObject.SetActive(true);
            this.oContenedor.SetActive(true);
            GestionBotonAtras.Instance.Apilar(Desactivar);

            // The player controller and camera are looked up once and cached for later activations
            // and for Desactivar.
            if(jugador==null){
				this.jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();		
				this.camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<CamaraMovimiento>();
			}
			jugador.vista.OnPopupMostrado();
			// desactivamos la cámara, para que no pueda scrollear mientras el popup está activo
			this.camaraMovimiento.SendMessage("OnDisable");
			
			this.tween.PlayForward();
			
			DateTime fechaFinEscudo = GameConfig.GetUsuarioLocalData().GetFechaEscudoSaqueo().AddSeconds(86400d);
			// While the Bastet favor is still active, only the first explanation is shown;
			// otherwise the second text is appended to it.
			if(GeneralConfig.GetFechaFinFavorBastet() > GameConfig.GetFechaActual()){
				this.textoExplicacion.text = Language.Get("GS_PLUNDER_SHIELD_POPUP_EXPLANATION", "GESTION");
			}else{
				this.textoExplicacion.text = Language.Get("GS_PLUNDER_SHIELD_POPUP_EXPLANATION", "GESTION") + Language.Get("GS_PLUNDER_SHIELD_POPUP_EXPLANATION_2", "GESTION");
			}
			StartCoroutine("RefrescarTiempo");
        }

        private IEnumerator RefrescarTiempo() {
            // The shield lasts 86400 s (24 h) from its stored start. If the Bastet favor ends
            // later, the countdown runs to that later time instead.
            DateTime fechaFinEscudo =  GameConfig.GetUsuarioLocalData().GetFechaEscudoSaqueo().AddSeconds(86400d);
            if(GeneralConfig.GetFechaFinFavorBastet() > fechaFinEscudo){
				fechaFinEscudo = GeneralConfig.GetFechaFinFavorBastet();
			}
            TimeSpan tiempoRestante = fechaFinEscudo.Subtract(GameConfig.GetFechaActual());

            while (tiempoRestante.TotalSeconds > 0){
                this.textoTiempoPopup.text = MiscExtra.CalcularTextoTiempoRestanteCorto(tiempoRestante);
                // yield null refreshes the label every frame.
                yield return null;

                tiempoRestante = fechaFinEscudo.Subtract(GameConfig.GetFechaActual());
            }
			// After the loop the label is set to a fixed zero text, and the popup closes by
			// itself.
			this.textoTiempoPopup.text = "0M";
			this.Cerrar();
        }

        /// <summary>
        /// This is the callback the back-button stack runs. It hides the blocker before reversing
        /// the tween so that OnPopupTweenFinished can tell a close from an open.
        /// </summary>
        private void Desactivar(){
            this.StopCoroutine("RefrescarTiempo");
            this.bloqueoClicks.cachedGameObject.SetActive(false);
            this.tween.PlayReverse();
            this.estaMostrandose = false;
            this.jugador.vista.OnPopupOcultado();
            // The camera is re-enabled only when no other popup is still reported as showing.
            if (!this.jugador.vista.MostrandoPopup){
                this.camaraMovimiento.SendMessage("OnEnable");
            }
        }
		
		/// <summary>
		/// Used when the timer expires: the back-button entry pushed by Activar is popped here,
		/// because the stack did not trigger this close.
		/// </summary>
		private void Cerrar(){
            Debug.Log("Cerrar");
            GestionBotonAtras.Instance.Desapilar();
            Desactivar();
        }


        /// <summary>
        /// Runs at the end of the tween in either direction. The blocker is inactive only after
        /// Desactivar, so finishing the forward tween leaves the popup visible.
        /// </summary>
        public void OnPopupTweenFinished () {
            if (!this.bloqueoClicks.cachedGameObject.activeSelf){
                this.panel.enabled = false;
                this.oContenedor.SetActive(false);
            }
        }
		
		 /// <summary>
		 /// Ignored while the tutorial is showing.
		 /// </summary>
		 public void Mostrar(){
			if (TutorialControlador.Instance.EstaMostrandose) {
				return;			
			}
			
			Activar();
		}
    }
}
