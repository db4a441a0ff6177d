/*
 * Shows an invitation to connect to Facebook at most once per app run, and animates it in and out.
 * Activar applies a chain of checks. If the popup was not shown within the last whole day, it
 * records the current date and starts a coroutine that blocks clicks, waits 1.5 seconds and calls
 * ActivarAhora. ActivarAhora shows the container, pushes Desactivar onto the back-button stack,
 * tells the player view a popup is up, sends OnDisable to the camera and replays every entry
 * tween. Closing turns off the click blocker and plays the exit tween. OnPopupTweenFinished then
 * hides the panel and sends OnEnable back to the camera.
 */
using System;
using System.Collections;

using UnityEngine;

namespace zaltanix.osiris.gestion {

	public class PopupConectarFacebook : zaltanix.util.MonoBehaviour {

		#region CONSTANTES
		/// <summary>
		/// PlayerPrefs key that holds the last display time as a string.
		/// </summary>
		private const string KEY_FECHA_ULTIMO_MOSTRADO = "PopupConectarFacebook_FechaUltimoMostrado";
		#endregion

		#region PUBLIC VARS
		public GameObject oContenedor;

		/// <summary>
		/// ActivarAhora only rewinds this tween and Desactivar plays it forward, so it serves as
		/// the closing animation.
		/// </summary>
		public TweenAlpha tween;
		/// <summary>
		/// Full-screen click blocker. Its active state also tells OnPopupTweenFinished whether the
		/// popup is open or closing.
		/// </summary>
		public UIWidget bloqueoClicks;
		public TweenAlpha tweenAlphaFundidoNegro;
		public TweenScale tweenScaleBotonCerrar;
		public TweenAlpha tweenAlphaBotonCerrar;
		public TweenPosition tweenPositionSuelo;
		public TweenAlpha tweenAlphaPersonajeIzquierda;
		public TweenPosition tweenPositionPersonajeIzquierda;
		public TweenAlpha tweenAlphaPersonajeDerecha;
		public TweenPosition tweenPositionPersonajeDerecha;
		public TweenAlpha tweenAlphaFondo;
		public TweenPosition tweenPositionFondo;
		public TweenAlpha tweenAlphaFondoGema;
		public TweenScale tweenScaleFondoGema;
		public TweenAlpha tweenAlphaEstrella1;
		public TweenScale tweenScale1Estrella1;
		public TweenScale tweenScale2Estrella1;
		public TweenAlpha tweenAlphaEstrella2;
		public TweenScale tweenScale1Estrella2;
		public TweenScale tweenScale2Estrella2;
		public TweenAlpha tweenAlphaEstrella3;
		public TweenScale tweenScale1Estrella3;
		public TweenScale tweenScale2Estrella3;
		public TweenAlpha tweenAlphaEstrella4;
		public TweenScale tweenScale1Estrella4;
		public TweenScale tweenScale2Estrella4;
		public TweenAlpha tweenAlphaEstrella5;
		public TweenScale tweenScale1Estrella5;
		public TweenScale tweenScale2Estrella5;
		public TweenAlpha tweenAlphaEstrella6;
		public TweenScale tweenScale1Estrella6;
		public TweenScale tweenScale2Estrella6;

		public UILabel titulo;
		public UILabel textoDescripcion;
		public UILabel textoRecompensa;
		public UILabel textoBoton;
		#endregion

		#region PRIVATE VARS
		private bool estaMostrandose = false;
		private UIPanel panel = null;
		/// <summary>
		/// Static, so the value is shared by every instance and kept for the whole run of the app.
		/// </summary>
		private static bool sesionNueva = true;
		private JugadorControlador jugador;
		private zaltanix.util.CamaraMovimiento camaraMovimiento;
		#endregion

		#region PUBLIC METHODS
		/// <summary>
		/// Stored with DateTime.ToString and read back with DateTime.Parse, both in the current
		/// culture's format. With no stored value the getter returns 15 days before the server
		/// reference date, so if the current date equals that reference, the day check in Activar
		/// sees 15 and passes.
		/// </summary>
		private DateTime FechaUltimoMostrado {
			get {
				if(!PlayerPrefs.HasKey(KEY_FECHA_ULTIMO_MOSTRADO)) {
					return GameConfig.fechaReferenciaServidor.Subtract(new TimeSpan(15, 0, 0, 0));
				}
				return DateTime.Parse(PlayerPrefs.GetString(KEY_FECHA_ULTIMO_MOSTRADO));
			}
			set {
				PlayerPrefs.SetString(KEY_FECHA_ULTIMO_MOSTRADO, value.ToString());
			}
		}

		public bool EstaMostrandose {
			get { return estaMostrandose; }
		}

		private void Start(){
			// Panel and container start hidden; MarcarComoMostrandose and ActivarAhora turn them
			// on.
			panel = GetComponent<UIPanel>();
			panel.enabled=false;
			oContenedor.SetActive(false);

            titulo.text = Language.Get("GS_CONNECT_FACEBOOK_POPUP_TITLE", "GESTION");
            textoDescripcion.text = Language.Get("GS_CONNECT_FACEBOOK_POPUP_DESCRIPTION", "GESTION");
            // Fills the format placeholder of the reward text with 5.
            textoRecompensa.text = string.Format(Language.Get("GS_CONNECT_FACEBOOK_POPUP_REWARD", "GESTION"), 5);
            textoBoton.text = Language.Get("GS_CONNECT_FACEBOOK_POPUP_BUTTON", "GESTION");
		}

		/// <summary>
		/// Checks run in order: already showing or tutorial unfinished, then player level below 3,
		/// then already tried this run, then already linked to Facebook. Any one of them ends the
		/// call without showing anything.
		/// </summary>
		public void Activar(){
			if(estaMostrandose || !TutorialControlador.TutorialAcabado)
				return;

			if(Usuario.GetInstance().Nivel<3)
			{
				Debug.Log("NIVEL INSUFICIENTE");
				return;
			}

			if(!sesionNueva)
				return;

			if ( GameConfig.GetUsuarioLocalData().ConectadoConFacebook()
			    || FacebookApi.GetInstance().GetIniciadoFacebook()
			    ) {
				Debug.Log("YA ESTA CONECTADO A FACEBOOK");
				return;
			}

				// Cleared before the login and day checks, so even when those stop the popup, no
				// further attempt is made until the app restarts.
				sesionNueva = false;

			if(zaltanix.osiris.almacen.GeneralConfig.loginCompletado){
				// The int cast truncates TotalDays: 23.5 hours gives 0 and the popup is skipped,
				// while 25 hours gives 1 and it is shown.
				int diasUltimoMostrado = (int)(GameConfig.GetFechaActual().Subtract(FechaUltimoMostrado)).TotalDays;
				if (diasUltimoMostrado >= 1){
					// Saved before the delay, so the day check counts from this attempt even if
					// the popup never finishes opening.
					FechaUltimoMostrado = GameConfig.GetFechaActual();
					StartCoroutine("EsperaYActivaAhora");
				}
			}
		}
		/// <summary>
		/// Sets the showing flag and blocks clicks right away, so nothing can be tapped during the
		/// 1.5 second wait. ActivarAhora then sets the same flags again, which changes nothing.
		/// </summary>
		private IEnumerator EsperaYActivaAhora(){
			MarcarComoMostrandose();
			yield return new WaitForSeconds(1.5f);
			ActivarAhora();
		}
		private void MarcarComoMostrandose(){
			estaMostrandose = true;
			panel.enabled = true;
			bloqueoClicks.cachedGameObject.SetActive(true);
		}
		/// <summary>
		/// Public, and shows the popup without any of the checks made by Activar.
		/// </summary>
		public void ActivarAhora ()
        {
			MarcarComoMostrandose();
			oContenedor.SetActive(true);
			// The back button runs Desactivar. Cerrar pairs this with Desapilar when the popup is
			// closed from its own button.
			GestionBotonAtras.Instance.Apilar(new GestionBotonAtras.OnBotonAtrasPulsado(Desactivar));

			// The player controller and camera are looked up by scene object name on the first
			// show only. They are then reused by later shows and by OnPopupTweenFinished.
			if(jugador == null)
            {
				jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
				camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<zaltanix.util.CamaraMovimiento>();
			}
			jugador.vista.OnPopupMostrado();
			// SendMessage runs the camera component's OnDisable method by name while the component
			// itself stays enabled. OnPopupTweenFinished sends OnEnable to undo it.
			camaraMovimiento.SendMessage("OnDisable");

			// Reseteamos las animaciones
			tween.ResetToBeginning();
			tweenAlphaFundidoNegro.ResetToBeginning();
			tweenAlphaBotonCerrar.ResetToBeginning();
			tweenScaleBotonCerrar.ResetToBeginning();
			tweenPositionSuelo.ResetToBeginning();
			tweenAlphaPersonajeIzquierda.ResetToBeginning();
			tweenPositionPersonajeIzquierda.ResetToBeginning();
			tweenAlphaPersonajeDerecha.ResetToBeginning();
			tweenPositionPersonajeDerecha.ResetToBeginning();
			tweenAlphaFondo.ResetToBeginning();
			tweenPositionFondo.ResetToBeginning();
			tweenAlphaFondoGema.ResetToBeginning();
			tweenScaleFondoGema.ResetToBeginning();
			tweenAlphaEstrella1.ResetToBeginning();
			tweenScale1Estrella1.ResetToBeginning();
			tweenScale2Estrella1.ResetToBeginning();
			tweenAlphaEstrella2.ResetToBeginning();
			tweenScale1Estrella2.ResetToBeginning();
			tweenScale2Estrella2.ResetToBeginning();
			tweenAlphaEstrella3.ResetToBeginning();
			tweenScale1Estrella3.ResetToBeginning();
			tweenScale2Estrella3.ResetToBeginning();
			tweenAlphaEstrella4.ResetToBeginning();
			tweenScale1Estrella4.ResetToBeginning();
			tweenScale2Estrella4.ResetToBeginning();
			tweenAlphaEstrella5.ResetToBeginning();
			tweenScale1Estrella5.ResetToBeginning();
			tweenScale2Estrella5.ResetToBeginning();
			tweenAlphaEstrella6.ResetToBeginning();
			tweenScale1Estrella6.ResetToBeginning();
			tweenScale2Estrella6.ResetToBeginning();

			// Ejecutamos las animaciones de entrada
			tweenAlphaFundidoNegro.PlayForward();
			tweenAlphaBotonCerrar.PlayForward();
			tweenScaleBotonCerrar.PlayForward();
			tweenPositionSuelo.PlayForward();
			tweenAlphaPersonajeIzquierda.PlayForward();
			tweenPositionPersonajeIzquierda.PlayForward();
			tweenAlphaPersonajeDerecha.PlayForward();
			tweenPositionPersonajeDerecha.PlayForward();
			tweenAlphaFondo.PlayForward();
			tweenPositionFondo.PlayForward();
			tweenAlphaFondoGema.PlayForward();
			tweenScaleFondoGema.PlayForward();
			tweenAlphaEstrella1.PlayForward();
			tweenScale1Estrella1.PlayForward();
			tweenScale2Estrella1.PlayForward();
			tweenAlphaEstrella2.PlayForward();
			tweenScale1Estrella2.PlayForward();
			tweenScale2Estrella2.PlayForward();
			tweenAlphaEstrella3.PlayForward();
			tweenScale1Estrella3.PlayForward();
			tweenScale2Estrella3.PlayForward();
			tweenAlphaEstrella4.PlayForward();
			tweenScale1Estrella4.PlayForward();
			tweenScale2Estrella4.PlayForward();
			tweenAlphaEstrella5.PlayForward();
			tweenScale1Estrella5.PlayForward();
			tweenScale2Estrella5.PlayForward();
			tweenAlphaEstrella6.PlayForward();
			tweenScale1Estrella6.PlayForward();
			tweenScale2Estrella6.PlayForward();
		}

        /// <summary>
        /// Hides the click blocker, which marks the popup as closing, then plays the exit tween and
        /// asks InicializacionGestion to start the tutorial. It makes no Desapilar call itself
        /// because it is the handler pushed in ActivarAhora.
        /// </summary>
        public void Desactivar()
        {
			bloqueoClicks.cachedGameObject.SetActive(false);
			tween.PlayForward();
			InicializacionGestion.GetInstance().IniciarTutorial();
		}

		public void OnPopupTweenFinished() {
			// Acts only when the blocker is off, that is, when the tween that ended belongs to a
			// close.
			if(!bloqueoClicks.cachedGameObject.activeSelf) {
				estaMostrandose=false;
				panel.enabled=false;
				oContenedor.SetActive(false);
				jugador.vista.OnPopupOcultado();
				// The camera gets OnEnable only when the player view reports that no other popup
				// is still showing.
				if(!jugador.vista.MostrandoPopup) {
					camaraMovimiento.SendMessage("OnEnable");
				}
			}
		}

		public void Cerrar(){
			Debug.Log("Cerrar");
			GestionBotonAtras.Instance.Desapilar();
			Desactivar();
		}

		/// <summary>
		/// Returns null when no object named PopupOpciones exists in the scene.
		/// </summary>
		private PopupOpciones ObtenerPopupOpciones() {
			GameObject popup = GameObject.Find("PopupOpciones");
			if (popup == null)
				return null;
			return popup.GetComponent<PopupOpciones>();
		}

		/// <summary>
		/// When PopupOpciones cannot be found, nothing happens and this popup stays open. Otherwise
		/// it starts the Facebook connection there and closes this popup.
		/// </summary>
		public void Conectar()
        {
			Debug.Log("Conectar");
			PopupOpciones popupOpciones = ObtenerPopupOpciones();
			if (popupOpciones != null)
            {

				ObtenerPopupOpciones().ConectarConFacebookAhora();
				Cerrar();
			}
		}
		#endregion

	}
}
