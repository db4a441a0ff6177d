/*
 * Drives the options popup. Start fills the localized labels once and hides the panel. Activar
 * shows the popup, blocks clicks behind it, pushes Desactivar onto the back-button stack, pauses
 * camera movement and refreshes the music, sound and social buttons. Account linking starts in
 * PrepararEspera, which shows a waiting popup and a 10-second timeout coroutine; LoginGeneral then
 * calls back into handlers that start Do* coroutines, which end the wait and repaint the social
 * buttons. The other popups, the player controller and the camera are found by scene object name
 * the first time they are needed.
 */
using System.Collections;
using zaltanix.osiris.almacen;
using zaltanix.util;
using UnityEngine;

namespace zaltanix.osiris.gestion
{

	public class PopupOpciones : zaltanix.util.MonoBehaviour
	{
		/// <summary>
		/// Frame sprite names for the social buttons: the first marks a platform already connected,
		/// the second one still to connect. RefrescarAspectoBotonesSociales picks between them.
		/// </summary>
		private const string SPRITE_PLATAFORMA_SOCIAL_INICIADA = "cuadro_tecnologia_2";
		
		private const string SPRITE_PLATFORMA_SOCIAL_POR_INICIAR = "cuadro_boton_sombra";
		
		public GameObject oContenedor;
		
		public TweenPosition tween;
		public UILabel titulo;
		
		/// <summary>
		/// Besides blocking clicks, its active state is the open/closed flag that
		/// OnPopupTweenFinished reads. Its anchors are attached to the NGUI root on the first
		/// Activar.
		/// </summary>
		public UIWidget bloqueoClicks;
		
		public UILabel textoSincronizacion;
		
		public GameObject oBotonFacebook;
		public UISprite marcoBotonFacebook;
		
		public GameObject oBotonGameCenter;
		public UISprite marcoBotonGameCenter;
		
		public GameObject oBotonGooglePlay;
		public UISprite marcoBotonGooglePlay;
		
		public GameObject oBotonGameCircle;
		public UISprite marcoBotonGameCircle;
		
		public UILabel textoBotonMusica;
		public GameObject oIconoDesconectadoMusica;
		
		public UILabel textoBotonSonido;
		public GameObject oIconoDesconectadoSonido;
		
		public UILabel textoVersion;
		
		public UILabel textoBotonTutorialPVP;
		
		public UILabel textoBotonCambiarSkin;
		public PopupTiendaGeneral popupTiendaGeneral;
		public PopupCambiarSkin popupCambiarSkin;
		public TweenColor tweenColorBotonCambiarAspecto;
		public TweenPosition tweenPositionBotonCambiarAspecto;
		
		private PopupConectarFacebook popupConectarFacebook;
		
		private PopupEspera popupEspera;
		
		private bool estaMostrandose = false;
		private UIPanel panel;
		private JugadorControlador jugador;
		private CamaraMovimiento camaraMovimiento;
		
		/// <summary>
		/// Guards Start so the setup runs once, whether Start is first reached through Activar or
		/// through Unity.
		/// </summary>
		private bool inicializado = false;
		
		public bool EstaMostrandose
		{
			get
			{
				return estaMostrandose;
			}
		}

		void Start()
		{
			if(inicializado)
				return;
			
			inicializado = true;
			
			titulo.text = Language.Get("GS_OPTIONS_POPUP_TITLE","GESTION");
			
			string textoSincronizacionAux = string.Empty;
			// NINGUNA and CORREO reuse the Facebook text. The native platforms format the shared
			// text with their display name.
			switch(Plataforma.GetPlataformaSocialNativa())
			{
			case Plataforma.PLATAFORMA_SOCIAL.FACEBOOK:
				textoSincronizacionAux = Language.Get("GS_SYNCHRONIZE_ACCOUNT_EXPLANATION","GESTION");
				break;
			case Plataforma.PLATAFORMA_SOCIAL.GAMECENTER:
				textoSincronizacionAux = string.Format(Language.Get("GS_SYNCHRONIZE_ACCOUNTS_EXPLANATION","GESTION"),"GAME CENTER");
				break;
			case Plataforma.PLATAFORMA_SOCIAL.GAMECIRCLE:
				textoSincronizacionAux = string.Format(Language.Get("GS_SYNCHRONIZE_ACCOUNTS_EXPLANATION","GESTION"),"GAMECIRCLE");
				break;
			case Plataforma.PLATAFORMA_SOCIAL.GOOGLEPLAY:
				textoSincronizacionAux = string.Format(Language.Get("GS_SYNCHRONIZE_ACCOUNTS_EXPLANATION","GESTION"),"GOOGLE PLAY");
				break;
			case Plataforma.PLATAFORMA_SOCIAL.NINGUNA:
			case Plataforma.PLATAFORMA_SOCIAL.CORREO:
				textoSincronizacionAux = Language.Get("GS_SYNCHRONIZE_ACCOUNT_EXPLANATION","GESTION");
				break;
			default:
				DebugExtra.ASSERT(false,"No esta configurado PopupOpciones para la plataforma social "+Plataforma.GetPlataformaSocialNativa().ToString());
				break;
			}
			textoSincronizacion.text = textoSincronizacionAux;
			
			textoBotonMusica.text = Language.Get("GS_MUSIC","GESTION");
			textoBotonSonido.text = Language.Get("GS_SOUND","GESTION");
			
			textoBotonTutorialPVP.text = Language.Get("GS_MULTIPLAYER_TUTORIAL","GESTION");
			
			textoBotonCambiarSkin.text = Language.Get("GS_CHANGE_SKIN","GESTION");
			
			// Activar depends on panel being set here, which is why it calls Start when
			// initialization has not happened yet.
			panel = GetComponent<UIPanel>();
			panel.enabled = false;
			oContenedor.SetActive(false);
			
			
		}
		
		/// <summary>
		/// Either missing popup is logged; a missing PopupConectarFacebook does not stop the lookup
		/// of PopupEspera. Callers retry on their next use.
		/// </summary>
		private void InicializarReferenciasPopups()
		{
			GameObject popupConectarFacebookAux = GameObject.Find("PopupConectarFacebook");
			if(popupConectarFacebookAux == null) {
				AnalyticsApi.GetInstance().RegistrarError("NullReferenceException de PopupConectarFacebook en InicializarReferenciasPopups de PopupOpciones");
			} else {
				popupConectarFacebook = popupConectarFacebookAux.GetComponent<PopupConectarFacebook>();
			}
			
			GameObject popupEsperaAux = GameObject.Find("PopupEspera");
			if(popupEsperaAux == null) {
				AnalyticsApi.GetInstance().RegistrarError("NullReferenceException de PopupEspera en InicializarReferenciasPopups de PopupOpciones");
				return;
			}
			popupEspera = popupEsperaAux.GetComponent<PopupEspera>();
		}
		
		public void Activar()
		{
			if(!inicializado)
				Start();
			
			// Only popupEspera is checked, so a missing PopupConectarFacebook alone does not
			// trigger a new lookup here.
			if(popupEspera == null)
				InicializarReferenciasPopups();
			
			estaMostrandose = true;
			panel.enabled = true;
			
			// The anchors are assigned once; a non-null bottom target means all four already point
			// at RootNGUI.
			if(bloqueoClicks.bottomAnchor.target == null)
			{
				Transform raiz = GameObject.Find("RootNGUI").transform;
				bloqueoClicks.bottomAnchor.target = raiz;
				bloqueoClicks.topAnchor.target = raiz;
				bloqueoClicks.leftAnchor.target = raiz;
				bloqueoClicks.rightAnchor.target = raiz;
			}
			bloqueoClicks.cachedGameObject.SetActive(true);
			
			oContenedor.SetActive(true);
			
			// The back button pops and runs Desactivar. Cerrar removes this entry itself before
			// calling Desactivar directly.
			GestionBotonAtras.Instance.Apilar(Desactivar);
			
			
			if(jugador == null)
				InicializarJugador();
			// Desactivar makes the matching OnPopupOcultado call when the popup closes.
			jugador.vista.OnPopupMostrado();
			
			// Camera movement is paused by invoking its OnDisable through SendMessage, leaving the
			// component enabled. Desactivar sends OnEnable only once the player view reports no
			// popup still shown.
			camaraMovimiento.SendMessage("OnDisable");
			
			RefrescarAspectoBotonMusica();
			RefrescarAspectoBotonSonido();
			RefrescarAspectoBotonesSociales();
			
			
			// The literal is formatted with the current culture, so a comma separator such as
			// "3,1" is rewritten as "3.1".
			textoVersion.text = string.Format(Language.Get("OT_VERSION","OTROS"),3.1f.ToString().Replace(',','.'));
			
			
			// Desactivar plays this same tween backwards.
			tween.PlayForward();
		}
		
		private void InicializarJugador()
		{
			// The camera is fetched together with the player, so one call serves both Activar and
			// Desactivar.
			jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
			camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<CamaraMovimiento>();
		}
		
		private void RefrescarAspectoBotonesSociales()
		{
			
			// Facebook counts as connected if either the saved user data or the live Facebook
			// session says so. ConectarConFacebook uses the same test to skip linking.
			if(GameConfig.GetUsuarioLocalData().ConectadoConFacebook() || FacebookApi.GetInstance().GetIniciadoFacebook())
				marcoBotonFacebook.spriteName = SPRITE_PLATAFORMA_SOCIAL_INICIADA;
			else
				marcoBotonFacebook.spriteName = SPRITE_PLATFORMA_SOCIAL_POR_INICIAR;
			
			// The three native platforms share one login flag, so their frames change together. In
			// every listed case the switch below shows the Facebook button plus at most one native
			// button.
			if(SocialApi.GetInstance().GetIniciadoNativo())
			{
				marcoBotonGameCenter.spriteName = SPRITE_PLATAFORMA_SOCIAL_INICIADA;
				marcoBotonGameCircle.spriteName = SPRITE_PLATAFORMA_SOCIAL_INICIADA;
				marcoBotonGooglePlay.spriteName = SPRITE_PLATAFORMA_SOCIAL_INICIADA;
			}
			else
			{
				marcoBotonGameCenter.spriteName = SPRITE_PLATFORMA_SOCIAL_POR_INICIAR;
				marcoBotonGameCircle.spriteName = SPRITE_PLATFORMA_SOCIAL_POR_INICIAR;
				marcoBotonGooglePlay.spriteName = SPRITE_PLATFORMA_SOCIAL_POR_INICIAR;
			}
			
			switch(Plataforma.GetPlataformaSocialNativa())
			{
			case Plataforma.PLATAFORMA_SOCIAL.FACEBOOK:
				oBotonFacebook.SetActive(true);
				oBotonGameCenter.SetActive(false);
				oBotonGameCircle.SetActive(false);
				oBotonGooglePlay.SetActive(false);
				break;
			case Plataforma.PLATAFORMA_SOCIAL.GAMECENTER:
				oBotonFacebook.SetActive(true);
				oBotonGameCenter.SetActive(true);
				oBotonGameCircle.SetActive(false);
				oBotonGooglePlay.SetActive(false);
				break;
			case Plataforma.PLATAFORMA_SOCIAL.GAMECIRCLE:
				oBotonFacebook.SetActive(true);
				oBotonGameCenter.SetActive(false);
				oBotonGameCircle.SetActive(true);
				oBotonGooglePlay.SetActive(false);
				break;
			case Plataforma.PLATAFORMA_SOCIAL.GOOGLEPLAY:
				oBotonFacebook.SetActive(true);
				oBotonGameCenter.SetActive(false);
				oBotonGameCircle.SetActive(false);
				oBotonGooglePlay.SetActive(true);
				break;
			case Plataforma.PLATAFORMA_SOCIAL.NINGUNA:
			case Plataforma.PLATAFORMA_SOCIAL.CORREO:
				oBotonFacebook.SetActive(true);
				oBotonGameCenter.SetActive(false);
				oBotonGameCircle.SetActive(false);
				oBotonGooglePlay.SetActive(false);
				break;
			default:
				DebugExtra.ASSERT(false,"No esta configurado PopupOpciones para la plataforma social "+Plataforma.GetPlataformaSocialNativa().ToString());
				break;
			}
		}
		
		/// <summary>
		/// The click blocker is deactivated before the reverse tween starts, which lets
		/// OnPopupTweenFinished tell the closing run from the opening one. If jugador was never
		/// found, an error is logged and the player view and camera are left as they are.
		/// </summary>
		private void Desactivar()
		{
			
			// Shows the tutorial arrow again after MostrarOpciones hid it on opening.
			if(TutorialControlador.Instance == null)
				AnalyticsApi.GetInstance().RegistrarError("NullReferenceException de TutorialControlador.Instance en Desactivar de PopupOpciones");
			else if(TutorialControlador.Instance.EstaMostrandose)
				TutorialControlador.Instance.MostrarFlecha();
			
			bloqueoClicks.cachedGameObject.SetActive(false);
			tween.PlayReverse();
			
			estaMostrandose = false;
			
			if(jugador == null)
			{
				AnalyticsApi.GetInstance().RegistrarError("NullReferenceException de jugador en Desactivar de PopupOpciones");
				return;
			}
			
			jugador.vista.OnPopupOcultado();
			
			if(!jugador.vista.MostrandoPopup)
				camaraMovimiento.SendMessage("OnEnable");
			
		}
		
		/// <summary>
		/// Removes the back-button entry that Activar pushed, then runs the same close path the
		/// back button uses.
		/// </summary>
		private void Cerrar()
		{
			Debug.Log("Cerrar");
			GestionBotonAtras.Instance.Desapilar();
			Desactivar();
		}
		
		/// <summary>
		/// Runs when either direction of the tween finishes. The blocker is inactive only after
		/// Desactivar, so the panel and container are hidden at the end of the closing animation
		/// and left shown after opening.
		/// </summary>
		public void OnPopupTweenFinished()
		{
			if(!bloqueoClicks.cachedGameObject.activeSelf)
			{
				panel.enabled = false;
				oContenedor.SetActive(false);
			}
		}
		
		public void ConectarConFacebook()
		{
			Debug.Log("ConectarConFacebook");
			
			// If already connected, nothing happens. If the confirmation popup is still missing
			// after a new lookup, nothing happens either.
			if(GameConfig.GetUsuarioLocalData().ConectadoConFacebook() || FacebookApi.GetInstance().GetIniciadoFacebook())
				return;
			
			if(popupConectarFacebook == null)
			{
				InicializarReferenciasPopups();
				InicializarJugador();
			}
			
			if(popupConectarFacebook != null)
				popupConectarFacebook.ActivarAhora();
		}
		
		public void ConectarConFacebookAhora()
		{
			PrepararEspera();
			// The normal-link and overwrite handlers end the wait and repaint the buttons. The
			// load-account handler resets the account and reloads the scene, and the error handler
			// shows a message in the waiting popup.
			LoginGeneral.GetInstance().LoginFacebook(OnLinkadoNormalFacebook, OnCargarCuentaFacebook, OnMachacarLinkFacebook, OnLinkadoCancelado, OnErrorLinkado);
		}
		
		public void ConectarConGameCenter()
		{
			Debug.Log("ConectarConGameCenter");
			
			PrepararEspera();
			// The social handlers wrap the Facebook ones and also set GameConfig.EnlazadoNativo.
			LoginGeneral.GetInstance().ConectarConSocialNativo(Plataforma.PLATAFORMA_SOCIAL.GAMECENTER, OnLinkadoNormalSocial, OnCargarCuentaSocial, OnMachacarLinkSocial, OnLinkadoCancelado, OnErrorLinkado);
		}
		
		public void ConectarConGameCircle()
		{
			Debug.Log("ConectarConGameCircle");
			
			PrepararEspera();
			LoginGeneral.GetInstance().ConectarConSocialNativo(Plataforma.PLATAFORMA_SOCIAL.GAMECIRCLE, OnLinkadoNormalSocial, OnCargarCuentaSocial, OnMachacarLinkSocial, OnLinkadoCancelado, OnErrorLinkado);
		}
		
		public void ConectarConGooglePlay()
		{
			Debug.Log("ConectarConGooglePlay");
			
			PrepararEspera();
			LoginGeneral.GetInstance().ConectarConSocialNativo(Plataforma.PLATAFORMA_SOCIAL.GOOGLEPLAY, OnLinkadoNormalSocial, OnCargarCuentaSocial, OnMachacarLinkSocial, OnLinkadoCancelado, OnErrorLinkado);
		}
		
		/// <summary>
		/// noReiniciarAlVolver stays true for the whole wait. AcabarEspera, OnErrorLinkado or
		/// DoCargarCuenta clear it.
		/// </summary>
		private void PrepararEspera()
		{
			if(popupEspera == null)
			{
				// Also fetches the player and camera, in case Activar has not run yet.
				InicializarReferenciasPopups();
				InicializarJugador();
			}
			
			InicializacionGestion.GetInstance().noReiniciarAlVolver = true;
			popupEspera.ActivarEspera(Language.Get("GS_LINKING_ACCOUNT","GESTION"));
			// Started by name because Unity's StopCoroutine with a string only stops coroutines
			// that were started by name.
			StartCoroutine("EsperaYCancela");
		}
		
		/// <summary>
		/// If no callback stops this coroutine within 10 seconds, the waiting popup switches to the
		/// disconnection message.
		/// </summary>
		IEnumerator EsperaYCancela()
		{
			float maxWaitTime = 10.0f;
			Plataforma.GetPlataforma();
			
			yield return new WaitForSeconds(maxWaitTime);
			
			popupEspera.ActivarError(Language.Get("OT_DESCONNECTION_ALERT_MESSAGE","OTROS"), true);
		}
		
		/// <summary>
		/// Stopping the timeout before closing the waiting popup keeps the disconnection message
		/// from firing on a popup that has already been closed.
		/// </summary>
		private void AcabarEspera()
		{
			
			StopCoroutine("EsperaYCancela");
			popupEspera.Cerrar();
			InicializacionGestion.GetInstance().noReiniciarAlVolver = false;
		}
		
		
		private void OnErrorLinkado()
		{
			Debug.Log("OnErrorLinkado");
			// The timeout coroutine is stopped so it cannot replace this error message with the
			// disconnection one.
			StopCoroutine("EsperaYCancela");
			InicializacionGestion.GetInstance().noReiniciarAlVolver = false;
			
			string mensaje = Language.Get("GS_LINK_ACCOUNT_ERROR_MESSAGE","GESTION");
			bool isCerrarOnAceptar = true;
			popupEspera.MostrarError(mensaje, isCerrarOnAceptar);
		}
		
		private void OnLinkadoCancelado()
		{
			Debug.Log("OnLinkadoCancelado");
			
			AcabarEspera();
		}
		
		private void OnLinkadoNormalFacebook()
		{
			Debug.Log("OnLinkadoNormalFacebook");
			// Unity will not start a coroutine on an inactive GameObject, so the handler logs the
			// problem and skips the link completion.
			if(!gameObject.activeInHierarchy)
			{
				AnalyticsApi.GetInstance().RegistrarError("Intento de StartCoroutine en un GameObject desactivado en la función OnLinkadoNormalFacebook en PopupOpciones");
				return;
			}
			StartCoroutine("DoLinkadoNormalFacebook");
		}
		
		private void OnLinkadoNormalSocial()
		{
			Debug.Log("OnLinkadoNormalSocial");
			
			if(!gameObject.activeInHierarchy)
			{
				AnalyticsApi.GetInstance().RegistrarError("Intento de StartCoroutine en un GameObject desactivado en la función OnLinkadoNormalSocial en PopupOpciones");
				return;
			}
			StartCoroutine("DoLinkadoNormal");
			
			// Reached only when the object is active, because the early return comes first.
			GameConfig.EnlazadoNativo = true;
		}
		
		private void OnCargarCuentaFacebook()
		{
			Debug.Log("OnCargarCuentaFacebook");
			
			if(!gameObject.activeInHierarchy)
			{
				AnalyticsApi.GetInstance().RegistrarError("Intento de StartCoroutine en un GameObject desactivado en la función OnCargarCuentaFacebook en PopupOpciones");
				return;
			}
			StartCoroutine("DoCargarCuenta");
		}
		
		private void OnCargarCuentaSocial()
		{
			Debug.Log("OnCargarCuentaSocial");
			
			// Reuses the Facebook handler. The flag below is set even when that handler bailed out
			// because the object was inactive.
			OnCargarCuentaFacebook();
			
			GameConfig.EnlazadoNativo = true;
		}
		
		private void OnMachacarLinkFacebook()
		{
			Debug.Log("OnMachacarLinkFacebook");
			
			if(!gameObject.activeInHierarchy)
			{
				AnalyticsApi.GetInstance().RegistrarError("Intento de StartCoroutine en un GameObject desactivado en la función OnMachacarLinkFacebook en PopupOpciones");
				return;
			}
			StartCoroutine("DoMachacarLink");
		}
		
		private void OnMachacarLinkSocial()
		{
			Debug.Log("OnMachacarLinkSocial");
			
			// As in OnCargarCuentaSocial, the flag is set whether or not the coroutine started.
			OnMachacarLinkFacebook();
			
			GameConfig.EnlazadoNativo = true;
		}
		
		IEnumerator DoLinkadoNormal()
		{
			// Waits for LoginGeneral's link request to finish before the wait ends and the buttons
			// are repainted.
			yield return StartCoroutine(LoginGeneral.GetInstance().PeticionRealizarLink());
			
			AcabarEspera();
			RefrescarAspectoBotonesSociales();
		}
		
		IEnumerator DoLinkadoNormalFacebook()
		{
			yield return StartCoroutine(LoginGeneral.GetInstance().PeticionRealizarLink());
			
			AcabarEspera();
			RefrescarAspectoBotonesSociales();
			
			// The player is fetched again so the flying gem icons, with a count of 5, start at the
			// current premium-currency icon.
			InicializarJugador();
			int gemas = 5;
			popupTiendaGeneral.CrearIconosVoladoresSinLimite(gemas, EdificioModelo.Mina.NADA, jugador.vista.iconoMonedaPremium.cachedTransform.position, "icono_gema");
			
		}
		
		IEnumerator DoMachacarLink()
		{
			yield return StartCoroutine(LoginGeneral.GetInstance().PeticionRealizarLink());
			
			AcabarEspera();
			RefrescarAspectoBotonesSociales();
		}
		
		IEnumerator DoCargarCuenta()
		{
			yield return StartCoroutine(LoginGeneral.GetInstance().PeticionRealizarLink());
			
			// The flag is cleared before the account data is reset and the scene restarts. The
			// waiting popup is not closed here.
			InicializacionGestion.GetInstance().noReiniciarAlVolver = false;
			LoginGeneral.GetInstance().ReiniciarDatosCuenta();
			RefrescarAspectoBotonesSociales();
			InicializacionGestion.GetInstance().ReiniciarEscenaSinAlerta();
		}
		
		public void ToggleMusica()
		{
			Debug.Log("ToggleMusica");
			
			// The setting flips before the fade and the icon refresh, so the refresh reads the new
			// value.
			if(GeneralConfig.MusicaHabilitada) {
				GeneralConfig.MusicaHabilitada = false;
				GameObject.Find("_Musica").GetComponent<MusicController>().FadeOut();
			}else {
				GeneralConfig.MusicaHabilitada = true;
				GameObject.Find("_Musica").GetComponent<MusicController>().FadeIn();
			}
			
			
			RefrescarAspectoBotonMusica();
		}
		
		private void RefrescarAspectoBotonMusica()
		{
			oIconoDesconectadoMusica.SetActive(!GeneralConfig.MusicaHabilitada);
		}
		
		public void ToggleSonido()
		{
			Debug.Log("ToggleSonido");
			
			GeneralConfig.SonidoHabilitado = !GeneralConfig.SonidoHabilitado;
			RefrescarAspectoBotonSonido();
		}
		
		private void RefrescarAspectoBotonSonido()
		{
			oIconoDesconectadoSonido.SetActive(!GeneralConfig.SonidoHabilitado);
		}
		
		public void MostrarOpciones()
		{
			Debug.Log("MostrarOpciones");
			
			// Hides the tutorial arrow while the options popup covers the screen.
			if(TutorialControlador.Instance.EstaMostrandose)
				TutorialControlador.Instance.OcultarFlecha();
			
			Activar();
		}
		
		public void IniciarTutorialPVP()
		{
			Debug.Log("IniciarTutorialPVP");
			
			// The PvP tutorial is not started while another tutorial is showing.
			if(TutorialControlador.Instance.EstaMostrandose)
				return;
			
			InicializacionGestion.GetInstance().MarcarTutorialPvpComoIniciado();
			WidgetVs.GetInstance().IniciarTutorialPvp();
		}
		
		public void CambiarSkin()
		{
			Debug.Log("CambiarSkin");
			
			AnalyticsApi.GetInstance().EventoTrackEditarAvatarBoton();
			
			popupCambiarSkin.Mostrar();
			// If the skin popup did not open after Mostrar, the change-appearance button's color
			// and position tweens are restarted from their beginning.
			if(!popupCambiarSkin.EstaMostrandose)
			{
				tweenColorBotonCambiarAspecto.ResetToBeginning();
				tweenColorBotonCambiarAspecto.PlayForward();
				tweenPositionBotonCambiarAspecto.ResetToBeginning();
				tweenPositionBotonCambiarAspecto.PlayForward();
			}
		}
	}
}
