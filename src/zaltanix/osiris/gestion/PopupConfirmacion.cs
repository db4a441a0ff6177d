/*
 * Yes/no confirmation popup that keeps the caller's accept and cancel callbacks, shows itself with
 * a tween and registers with the back-button stack. One Activar overload also runs a coroutine
 * that rewrites the explanation every second with the remaining percentage of a timed task, and
 * closes the popup by itself when that reaches zero. The same tween plays forward to open and in
 * reverse to close. OnPopupTweenFinished uses the click blocker's state to tell the two apart.
 */
using System;
using System.Collections;

using UnityEngine;

namespace zaltanix.osiris.gestion {

	public class PopupConfirmacion : zaltanix.util.MonoBehaviour {

		#region PUBLIC VARS
		public GameObject oContenedor;

		public UILabel titulo;
		public UILabel textoExplicacion;
		public UILabel textoAceptar;
		public UILabel textoCancelar;

		/// <summary>
		/// Played forward to open and in reverse to close.
		/// </summary>
		public TweenPosition tween;
		#endregion

		#region PRIVATE VARS
		private bool estaMostrandose = false;
		private UIPanel panel;

		private OnAceptar onAceptar;
		private OnCancelar onCancelar;

	    /// <summary>
	    /// Start time, base duration in seconds and the unformatted text, all read by
	    /// RefrescarPorcentaje.
	    /// </summary>
	    private DateTime fechaInicio;
	    private float duracion;
	    private string textoOriginal;
		#endregion

		#region PUBLIC METHODS
	    public UIWidget bloqueoClicks;

		public bool EstaMostrandose {
			get { return estaMostrandose; }
		}

		private void Start () {
			textoAceptar.text = Language.Get("OT_YES", "OTROS");
			textoCancelar.text = Language.Get("OT_NO", "OTROS");
			panel = GetComponent<UIPanel>();
			panel.enabled=false;
			oContenedor.SetActive(false);
		}

		private void OnDestroy() {
			onAceptar = null;
			onCancelar = null;
		}

        /// <summary>
        /// nuevaExplicacion needs a {0} placeholder, which receives the remaining percentage on
        /// every refresh.
        /// </summary>
        public void Activar(string nuevoTitulo, string nuevaExplicacion, OnAceptar callbackAceptar, OnCancelar callbackCancelar, DateTime fechaInicioMejora, float duracionMejora) {
            Activar(nuevoTitulo, nuevaExplicacion, callbackAceptar, callbackCancelar);

            fechaInicio = fechaInicioMejora;
            duracion = duracionMejora;
            textoOriginal = nuevaExplicacion;

            StartCoroutine("RefrescarPorcentaje");
        }
        public void Activar(string nuevoTitulo, string nuevaExplicacion, OnAceptar callbackAceptar, OnCancelar callbackCancelar) {
            estaMostrandose = true;
            panel.enabled = true;
			// The first activation anchors the blocker to RootNGUI on all four sides so it covers
			// the whole UI. Later calls keep those anchors.
			if(bloqueoClicks.bottomAnchor.target==null){
				bloqueoClicks.bottomAnchor.target = GameObject.Find("RootNGUI").transform;
		        bloqueoClicks.topAnchor.target = GameObject.Find("RootNGUI").transform;
				bloqueoClicks.leftAnchor.target = GameObject.Find("RootNGUI").transform;
		        bloqueoClicks.rightAnchor.target = GameObject.Find("RootNGUI").transform;
		    }
            bloqueoClicks.cachedGameObject.SetActive(true);
            oContenedor.SetActive(true);
            // The back button runs Desactivar; Cerrar pairs this with Desapilar.
            GestionBotonAtras.Instance.Apilar(Desactivar);

            titulo.text = nuevoTitulo;
            textoExplicacion.text = nuevaExplicacion;
          	onAceptar = callbackAceptar;
            onCancelar = callbackCancelar;

            tween.PlayForward();
		}
		private IEnumerator RefrescarPorcentaje() {
	        while (true) {
	            // The end time is the base duration times the duration bonus factor, truncated to
	            // whole seconds: 100 s with a factor of 0.75 gives 75 s. It is recomputed on every
	            // pass, so a change in the factor shows on the next tick.
	            DateTime fechaFin = fechaInicio.AddSeconds((int)(duracion * zaltanix.osiris.almacen.GeneralConfig.GetFactorBonusDuracionMejora()));
	            // Scaled to 0–100 and clamped so it never goes negative. ToString("0") rounds, so
	            // 0.256 displays as 26.
	            float porcentajeRestante = Mathf.Max(zaltanix.util.MathExtra.PorcentajeTiempoRestante(fechaInicio, fechaFin, GameConfig.GetFechaActual()) * 100f, 0);
	            textoExplicacion.text = string.Format(textoOriginal, porcentajeRestante.ToString("0"));

	            if (porcentajeRestante <= 0) {
		           	break;
		        }
	            yield return new WaitForSeconds(1f);
	        }

        	Cerrar();
		}

		/// <summary>
		/// Stopping by name works because the coroutine was started by name; if no coroutine is
		/// running, the call does nothing.
		/// </summary>
		private void Desactivar() {
			bloqueoClicks.cachedGameObject.SetActive(false);
			tween.PlayReverse();
	        StopCoroutine("RefrescarPorcentaje");
		}

		private void Cerrar() {
			GestionBotonAtras.Instance.Desapilar();
			Desactivar();
		}

		/// <summary>
		/// The callback runs before the popup closes; with a null callback the popup just closes.
		/// </summary>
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
		/// The body runs only after a close, when the blocker is off, so the end of the opening
		/// tween leaves everything visible.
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
