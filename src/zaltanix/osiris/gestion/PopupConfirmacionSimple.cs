/*
 * Confirmation popup with either a single OK button or Yes/No buttons. Both modes share one show
 * path in DoActivar after toggling the three button objects. A timed variant refreshes the text
 * every second with the remaining percentage between two dates and closes itself at zero. It can
 * initialise itself if shown before Start has run. It skips the back-button stack when no
 * GestionBotonAtras instance exists.
 */
using System;
using System.Collections;

using UnityEngine;

namespace zaltanix.osiris.gestion {

	public class PopupConfirmacionSimple : zaltanix.util.MonoBehaviour {
		
		#region PUBLIC VARS
		public GameObject oContenedor;
		
		public UILabel textoExplicacion;
		public UILabel textoAceptar;
		public UILabel textoCancelar;
		public UILabel textoOK;
		
		public TweenPosition tween;

		public GameObject oBotonAceptar;
		public GameObject oBotonCancelar;
		public GameObject oBotonOK;
	    #endregion
		
		#region PRIVATE VARS
		private bool estaMostrandose = false;
		private UIPanel panel;
		
		private OnAceptar onAceptar;
		private OnCancelar onCancelar;
		
	    private DateTime fechaInicio;
	    private DateTime fechaFin;
	    private string textoOriginal;
	    #endregion
		
		#region PUBLIC METHODS
	    public UIWidget bloqueoClicks;
		
		public bool EstaMostrandose {
			get { return estaMostrandose; }
		}

		/// <summary>
		/// Lets Start do its setup only once, whether Unity calls it or DoActivar does.
		/// </summary>
		private bool inicializado=false;
		private void Start () {
			if(inicializado){
				return;
			}
			inicializado=true;
			textoAceptar.text = Language.Get("OT_YES", "OTROS");
			textoCancelar.text = Language.Get("OT_NO", "OTROS");
			textoOK.text = Language.Get("OT_OK", "OTROS");

			panel = GetComponent<UIPanel>();
			panel.enabled=false;
			oContenedor.SetActive(false);
		}
		
		private void OnDestroy() {
			onAceptar = null;
			onCancelar = null;
		}
		
		/// <summary>
		/// nuevaExplicacion needs a {0} placeholder for the percentage. Start and end are passed as
		/// dates rather than as a duration.
		/// </summary>
		public void Activar(string nuevoTitulo, string nuevaExplicacion, OnAceptar callbackAceptar, OnCancelar callbackCancelar, DateTime fechaInicioMejora, DateTime fechaFinMejora) {
			ActivarDosBotones(nuevaExplicacion, callbackAceptar, callbackCancelar);

			fechaInicio = fechaInicioMejora;
			fechaFin = fechaFinMejora;
			textoOriginal = nuevaExplicacion;

			StartCoroutine("RefrescarPorcentaje");
		}
		/// <summary>
		/// Only the OK button is shown. onAceptar is replaced and onCancelar keeps whatever value
		/// it already had.
		/// </summary>
		public void ActivarUnBoton(string nuevaExplicacion, OnAceptar callbackAceptar) {
			onAceptar = callbackAceptar;
			oBotonAceptar.SetActive(false);
			oBotonCancelar.SetActive(false);
			oBotonOK.SetActive(true);
			DoActivar(nuevaExplicacion);
		}
		public void ActivarDosBotones(string nuevaExplicacion, OnAceptar callbackAceptar, OnCancelar callbackCancelar) {
			onAceptar = callbackAceptar;
			onCancelar = callbackCancelar;
			oBotonAceptar.SetActive(true);
			oBotonCancelar.SetActive(true);
			oBotonOK.SetActive(false);
			DoActivar(nuevaExplicacion);
		}
		/// <summary>
		/// If this runs before Unity has called Start, panel is still null. The case is reported to
		/// analytics and Start is run by hand first.
		/// </summary>
		private void DoActivar(string nuevaExplicacion) {
			if(!inicializado){
				AnalyticsApi.GetInstance().RegistrarError("NullReferenceException de panel en DoActivar de PopupConfirmacionSimple");
				Start();
			}
			estaMostrandose = true;
			panel.enabled = true;
			// Anchored once to RootNGUI on all four sides so the blocker spans the whole UI.
			if(bloqueoClicks.bottomAnchor.target==null){
				bloqueoClicks.bottomAnchor.target = GameObject.Find("RootNGUI").transform;
		        bloqueoClicks.topAnchor.target = GameObject.Find("RootNGUI").transform;
				bloqueoClicks.leftAnchor.target = GameObject.Find("RootNGUI").transform;
		        bloqueoClicks.rightAnchor.target = GameObject.Find("RootNGUI").transform;
		    }
			bloqueoClicks.cachedGameObject.SetActive(true);
			oContenedor.SetActive(true);
			// Skipped when no GestionBotonAtras exists. Cerrar makes the same check, so each push
			// has a matching pop.
			if(GestionBotonAtras.Instance!=null){
				GestionBotonAtras.Instance.Apilar(Desactivar);
			}

			textoExplicacion.text = nuevaExplicacion;

			tween.PlayForward();
		}
		private IEnumerator RefrescarPorcentaje() {
			while (true) {
				// The remaining fraction is times 100, clamped at 0 and rounded for display: 0.4
				// shows 40. Once the end date has passed it shows 0 and the loop ends.
				float porcentajeRestante = Mathf.Max(zaltanix.util.MathExtra.PorcentajeTiempoRestante(fechaInicio, fechaFin, GameConfig.GetFechaActual()) * 100f, 0);
				textoExplicacion.text = string.Format(textoOriginal, porcentajeRestante.ToString("0"));
				
				Debug.Log("RefrescarPorcentaje, porcentajeRestante: "+porcentajeRestante);
				if (porcentajeRestante <= 0) {
					break;
				}
				yield return new WaitForSeconds(1f);
			}
			
			// Reached only after the loop breaks at zero. If the popup is closed first, Desactivar
			// stops the coroutine before this line.
			Cerrar();
		}
		
		private void Desactivar() {
			bloqueoClicks.cachedGameObject.SetActive(false);
			tween.PlayReverse();
			StopCoroutine("RefrescarPorcentaje");
		}
		
		private void Cerrar() {
			if(GestionBotonAtras.Instance!=null){
				GestionBotonAtras.Instance.Desapilar();
			}
			Desactivar();
		}
		private void Aceptar() {
			Debug.Log("Aceptar");
			if(onAceptar!=null){
				onAceptar();
			}
			Cerrar();
		}
		
		private void Cancelar() {
			Debug.Log("Cancelar");
			if(onCancelar!=null){
				onCancelar();
			}
			Cerrar();
		}
		
		/// <summary>
		/// Does nothing at the end of the opening tween, because the blocker is still active then.
		/// </summary>
		public void OnPopupTweenFinished() {
			if(!bloqueoClicks.cachedGameObject.activeSelf){
				estaMostrandose=false;
				panel.enabled=false;
				oContenedor.SetActive(false);
			}
		}
		
		public delegate void OnAceptar();
		public delegate void OnCancelar();
		#endregion
		
	}
}
