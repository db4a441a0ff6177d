/*
 * Modal waiting popup that shows either a loading message or an error in its own colour.
 * ActivarEspera and ActivarError both go through Activar, which initialises lazily and shows the
 * panel and click blocker. Activar also pushes a back handler that closes nothing and only pushes
 * itself again. MostrarError swaps that handler for Desactivar, so once an error is shown the back
 * button closes the popup. Cerrar closes it from code.
 */
using System;

using UnityEngine;

namespace zaltanix.osiris.gestion {
	public class PopupEspera : zaltanix.util.MonoBehaviour {

		#region PUBLIC VARS
		public GameObject oContenedor;

		public UITweener tween;
		public UIWidget bloqueoClicks;
		
		public UILabel textoExplicacion;
		public Color colorError;

		public TweenScale tweenBotonCerrar;
		public TweenScale tweenIconoCargando;
		#endregion

		#region PRIVATE VARS
		private bool estaMostrandose = false;
		private UIPanel panel;

		private Color colorOriginal;
		private bool inicializado = false;
		private bool esError = false;
		#endregion

		#region PUBLIC METHODS
		public bool EstaMostrandose {
			get { return estaMostrandose; }
		}

		public bool EsError {
			get { return esError; }
		}

		private void Start () {
			if(inicializado)
				return;
			inicializado=true;
			panel = GetComponent<UIPanel>();
			panel.enabled=false;
			oContenedor.SetActive(false);
			// The close button and loading icon start at zero scale, so each stays hidden until
			// its tween plays forward.
			tweenBotonCerrar.cachedTransform.localScale = Vector3.zero;
			tweenIconoCargando.cachedTransform.localScale = Vector3.zero;
			// Kept so ActivarEspera can undo the error colour.
			colorOriginal = textoExplicacion.color;
		}
		
		public void ActivarEspera(string texto) {
			esError = false;
			Activar();
			textoExplicacion.color = colorOriginal;
			textoExplicacion.text = texto;
			// The loading icon grows in and the close button shrinks away, which also clears a
			// previous error display.
			tweenIconoCargando.PlayForward();
			tweenBotonCerrar.PlayReverse();
		}
		public void ActivarError(string texto, bool mostrarBotonCerrar) {
			esError = true;
			Activar();
			MostrarError(texto, mostrarBotonCerrar);
		}
		
		private void Activar() {
			if(!inicializado){
				Start();
			}
			// True when an earlier Activar is still open. Its back handler is then popped before
			// the new one is pushed, so repeated calls leave one entry.
			bool yaApilado = estaMostrandose && bloqueoClicks.cachedGameObject.activeSelf;
			estaMostrandose = true;
			panel.enabled = true;
			oContenedor.SetActive(true);
			if(bloqueoClicks.bottomAnchor.target==null){
				bloqueoClicks.bottomAnchor.target = GameObject.Find("RootNGUI").transform;
		        bloqueoClicks.topAnchor.target = GameObject.Find("RootNGUI").transform;
				bloqueoClicks.leftAnchor.target = GameObject.Find("RootNGUI").transform;
		        bloqueoClicks.rightAnchor.target = GameObject.Find("RootNGUI").transform;
		    }
			bloqueoClicks.cachedGameObject.SetActive(true);
			if(GestionBotonAtras.Instance!=null){
				if(yaApilado){
					GestionBotonAtras.Instance.Desapilar();
				}
				GestionBotonAtras.Instance.Apilar(BotonAtrasPulsado);
			}
			tween.PlayForward();
		}
		
		/// <summary>
		/// Closes nothing and only pushes itself again, so back presses keep the wait popup open.
		/// </summary>
		private void BotonAtrasPulsado(){
			GestionBotonAtras.Instance.Apilar(BotonAtrasPulsado);
		}

		public void MostrarError(string texto, bool mostrarBotonCerrar) {
			textoExplicacion.color = colorError;
			textoExplicacion.text = texto;
			tweenIconoCargando.PlayReverse();
			if(mostrarBotonCerrar) {
				tweenBotonCerrar.PlayForward();
			}else {
				tweenBotonCerrar.PlayReverse();
			}
			// Replaces the back handler with Desactivar. It expects the entry pushed by Activar to
			// be on top.
			if(GestionBotonAtras.Instance!=null){
				GestionBotonAtras.Instance.Desapilar();
				GestionBotonAtras.Instance.Apilar(Desactivar);
			}
		}

		public void Cerrar() {
			if(GestionBotonAtras.Instance!=null){
				GestionBotonAtras.Instance.Desapilar();
			}
			Desactivar();
		}
		
		/// <summary>
		/// If the blocker or its object is missing, the case is reported to analytics and the popup
		/// is left as it is.
		/// </summary>
		private void Desactivar() {
			if(bloqueoClicks==null){
				AnalyticsApi.GetInstance().RegistrarError("NullReferenceException en bloqueoClicks en la función Desactivar de PopupEspera");
				return;
			}
			
			if(bloqueoClicks.cachedGameObject==null){
				AnalyticsApi.GetInstance().RegistrarError("NullReferenceException en bloqueoClicks.cachedGameObject en la función Desactivar de PopupEspera");
				return;
			}
				
			bloqueoClicks.cachedGameObject.SetActive(false);
			tween.PlayReverse();
		}
		
		/// <summary>
		/// Acts only after a close, when the blocker is off.
		/// </summary>
		public void OnPopupTweenFinished() {
			if(!bloqueoClicks.cachedGameObject.activeSelf){
				estaMostrandose=false;
				panel.enabled=false;
				oContenedor.SetActive(false);
			}
		}
		#endregion

	}
}
