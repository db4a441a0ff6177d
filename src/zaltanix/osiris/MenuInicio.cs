using UnityEngine;
using System.Collections;
using zaltanix.util;
using zaltanix.osiris.gestion;
using zaltanix.osiris.almacen;
using zaltanix.osiris;
using System;

namespace zaltanix.osiris
{
	/// <summary>
	/// Startup screen. The main scene opens only once two independent flags are both set:
	/// peticionesRealizadas (server status plus HD wait) and transicionAcabada (flash fade
	/// finished). Whichever finishes last calls MostrarJuego.
	/// </summary>
	public class MenuInicio : zaltanix.util.MonoBehaviour
	{
		/////////////////////////////////////////////////////////////////////////
		private const float SEGUNDOS_DURACION_VIDEO = 40f;
		/// <summary>
		/// Each loading message stays for 3 seconds before the next one.
		/// </summary>
		private const float SEGUNDOS_HASTA_CAMBIO_TEXTO_CARGADO = 3f;

		/////////////////////////////////////////////////////////////////////////
		public UILabel textoCargando;
		public TweenAlpha tweenTextoCargando;

		public GameObject oContenedor;

		public TweenColor tweenColorFlashBlanco;
		public TweenAlpha tweenAlphaFlashBlanco;
		public UIProgressBar barraProgreso;

		public TweenAlpha tweenAlphaFlashBlancoFinal;
		public AudioSource sonidoFlash;

		public MusicController musicaInicial;
		public GameObject oFondoOscuro;

		/// <summary>
		/// Set at the end of PedirStatus, after the HD bundle reports completed. It is never set
		/// when the status request fails, so the game does not open until the retry succeeds.
		/// </summary>
		private bool peticionesRealizadas;
		private bool videoVisto;
		private bool mostrandoVideo;
		/// <summary>
		/// Set when the white flash fade ends, whether the intro video played or was skipped.
		/// </summary>
		private bool transicionAcabada;
		private float tiempoInicioVideo;


		/// <summary>
		/// Only valid while this component is enabled; OnDisable sets it back to null.
		/// </summary>
		public static MenuInicio _instance;

		public AssetBundleLoading hdLoader;
		public UITexture[] texturasMuro;
		public UITexture rosco;

		/////////////////////////////////////////////////////////////////////////
		void Start()
		{
			//init HD
			if (AssetBundleHD.isHD()) {
				Debug.Log ("HD! HD! HD! HD! HD! HD! HD! HD! HD! HD! HD! HD! HD! HD! HD! HD! HD! HD! HD! HD! HD!");
				// This replaces the serialized hdLoader, and the static AssetBundleLoading
				// instance is pointed at it. Both the progress bar and PedirStatus wait on
				// hdLoader.completed when it is not null.
				hdLoader = ((GameObject)Instantiate(Resources.Load ("HD"))).GetComponent<AssetBundleLoading>();	
				AssetBundleLoading._instance = hdLoader;
				hdLoader.texturasMuro = texturasMuro;
				hdLoader.rosco = rosco;
				hdLoader.ApplyHD ();
			}

			if (TutorialControlador.TutorialAcabado) {
				BotonOfertaEspecial.SegundaSesion = true;
			}

			// Se añade DontDestroyOnLoad al padre de la clase principal
			DontDestroyOnLoad(transform.parent.parent.gameObject);

			barraProgreso.value = 0f;

			// Inicializar nick
			Usuario.GetInstance().Nick = Language.Get("OT_GUEST", "OTROS");

			//inicializar framerate maximo.
			Application.targetFrameRate = 60;

			//no dejar a la pantalla apagar su timer
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			Debug.Log ("SystemInfo.deviceModel: " + SystemInfo.deviceModel);
			// Immersive mode is installed on every device except those whose model name contains
			// "kindle", compared in lower case.
			if (!SystemInfo.deviceModel.ToLower().Contains("kindle")) {
				//activar modo inmersivo
				InmersiveModeAndroid.InstallInmersiveMode();
			}

			//Empezar con el fondo oscuro desactivado
			oFondoOscuro.SetActive(false);

			//A continuacion se configuran los primeros parametros, en caso de que no se hayan cargado
			//se recurre a datos por defecto.
			Debug.Log ("Inicializar GameConfig");
			// GameConfig and analytics are initialized before DetectarIdioma, and the language is
			// set before any Language.Get used to fill text below.
			GameConfig.Inicializar ();
			Debug.Log ("Inicializar AnalyticsApi");
			AnalyticsApi.GetInstance().Inicializar();

			DetectarIdioma();

			InicializacionGeneral.GetInstance ().InicializarAntesLogin ();

			// Message 1 is shown first, so RefrescaTextoCargado starts its rotation at index 1,
			// which is message 2.
			textoCargando.text = Language.Get("GS_START_LOADING_MESSAGE_1", "GESTION");

			//Al final se comienzan las peticiones de servidor con los datos recopilados.
			StartCoroutine("IniciarAnimacionFlashBlanco");
			// EnviarDatosPrevios chains into PedirStatus. It runs alongside the flash animation,
			// and the two only meet through the two completion flags.
			StartCoroutine("EnviarDatosPrevios");
			StartCoroutine("RefrescaTextoCargado");
		}

		void OnEnable() {
			_instance = this;
		}

		void OnDisable() {
			_instance = null;
		}

		private IEnumerator IniciarAnimacionFlashBlanco() {
			tweenColorFlashBlanco.gameObject.SetActive(true);

			yield return new WaitForSeconds(0.1f);

			tweenColorFlashBlanco.PlayForward();
		}

		protected void DetectarIdioma() {
			SystemLanguage idiomaPhone;
			// The display language is requested in the US locale so that the name comes out in
			// English, for example "Spanish", which matches SystemLanguage member names for
			// Enum.Parse.
			AndroidJavaClass cls_Locale = new AndroidJavaClass("java/util/Locale");
			AndroidJavaObject obj_Locale = cls_Locale.CallStatic<AndroidJavaObject> ("getDefault");
			AndroidJavaObject obj_US = cls_Locale.GetStatic<AndroidJavaObject> ("US");
			string phoneLanguage = obj_Locale.Call<string> ("getDisplayLanguage", obj_US);
			Debug.Log ("ANDROID DETECTADO IDIOMA "+phoneLanguage);
			try {
				// Any name that is not a SystemLanguage member throws here and falls back to
				// English.
				idiomaPhone = (SystemLanguage)Enum.Parse (typeof(SystemLanguage), phoneLanguage);
			} catch {
				Debug.Log ("NO SE PUEDE TRASLADAR EL IDIOMA A LOS CODIGOS DE UNITY");
				//desconozco el idioma, forzar Inglés
				idiomaPhone = SystemLanguage.English;
			}
			Debug.Log ("DETECTANDO IDIOMA -> "+idiomaPhone.ToString());

			switch (idiomaPhone) {
			// Basque and Catalan both use the Spanish texts.
			case SystemLanguage.Basque:
			case SystemLanguage.Catalan:
			case SystemLanguage.Spanish:
				Language.SwitchLanguage (LanguageCode.ES);
				break;
			case SystemLanguage.German:
				Language.SwitchLanguage (LanguageCode.DE);
				break;
			case SystemLanguage.Portuguese:
				Language.SwitchLanguage (LanguageCode.PT);
				break;
			case SystemLanguage.Russian:
				Language.SwitchLanguage (LanguageCode.RU);
				break;
			case SystemLanguage.Italian:
				Language.SwitchLanguage (LanguageCode.IT);
				break;
			case SystemLanguage.French:
				Language.SwitchLanguage (LanguageCode.FR);
				break;
			default:
				//desconozco el idioma, forzar Inglés
				Language.SwitchLanguage (LanguageCode.EN);
				break;
			}
		}

		private void OnApplicationPause(bool pauseStatus) {
			// Resuming the app while the intro is flagged as showing is taken as the end of the
			// video. On Android, PlayFullScreenMovie pauses the app, so this is the only path back
			// from the video.
			if(!pauseStatus && mostrandoVideo) {
				mostrandoVideo = false;
				videoVisto = true;
				musicaInicial.FadeIn ();
				StartCoroutine("EsperaYAnimaAlphaFlash");
			}
		}

		private IEnumerator EsperaYAnimaAlphaFlash() {
			yield return new WaitForSeconds(0.1f);
			StartCoroutine(IniciarTweenAlphaFlashBlanco());
		}

		public void OnTweenColorFlashBlancoAcabado() {

			Debug.Log ("OnTweenColorFlashBlancoAcabado");

			//revisar si el video intro ya se vio, si es así pasar al Management directamente.
			if (PlayerPrefs.GetInt("video_intro_already_played", 0) == 0){
				// The video branch does not start the alpha fade here. OnApplicationPause starts
				// it on resume instead.
				StartCoroutine("PlayVideoCoroutine", "intro_empires_of_sand.mp4");
			} else {
				musicaInicial.FadeIn ();	
				StartCoroutine(IniciarTweenAlphaFlashBlanco());
			}
		}

		private IEnumerator IniciarTweenAlphaFlashBlanco() {
			Debug.Log ("IniciarTweenAlphaFlashBlanco");
			tweenAlphaFlashBlanco.PlayForward();
			// The wait matches the tween's own duration, so the transition flag is set once the
			// fade has completed.
			yield return new WaitForSeconds(tweenAlphaFlashBlanco.duration);

			TweenAlphaFlashBlancoAcabado ();
		}

		private void TweenAlphaFlashBlancoAcabado() {
			Debug.Log("TweenAlphaFlashBlancoAcabado");
			transicionAcabada = true;
			if(peticionesRealizadas && transicionAcabada)
				MostrarJuego();

			tweenAlphaFlashBlanco.gameObject.SetActive(false);
		}

		public void OnTweenAlphaFlashBlancoAcabado() {
			Debug.Log ("OnTweenAlphaFlashBlancoAcabado");
		}

		IEnumerator PlayVideoCoroutine(string videoPath)
		{
			// The flag is stored before playback starts, so an interrupted intro is not shown
			// again.
			PlayerPrefs.SetInt("video_intro_already_played", 1);
			mostrandoVideo = true;
			tiempoInicioVideo = Time.realtimeSinceStartup;
			Handheld.PlayFullScreenMovie(videoPath, Color.black, FullScreenMovieControlMode.CancelOnInput);
			yield return null;
			Debug.Log ("Fin PlayVideoCoroutine");
		}

		// Obtener info geoip si no hay datos locales y comprobar el estado del servidor.
		private IEnumerator EnviarDatosPrevios()
		{
			Debug.Log("EnviarDatosPrevios");
			// GeoIP is only requested when there is no local config data. A failed request is
			// logged and the flow continues with defaults.
			if(!GameConfig.GetLocalDataExist())
			{
				PeticionGeoIP peticionGEOIP = new PeticionGeoIP();
				
				//esperar a que la peticion termine
				yield return StartCoroutine(peticionGEOIP.WaitEjecucion());
				
				//recoger resultado
				if(!peticionGEOIP.resultadoOk)
				{
					Debug.Log("NO FUE BIEN, GEOIP, SEGUIMOS CON DEFAULT VALUES");
				}
			}

			//Comprobamos que la peticion de conexion con el servidor es correcta
			StartCoroutine("PedirStatus");
		}

		private IEnumerator PedirStatus()
		{
			Debug.Log("MenuInicio::PedirStatus");
			PeticionStatus peticionStatus = new PeticionStatus();
			
			//esperar a que la peticion termine
			yield return StartCoroutine(peticionStatus.WaitEjecucion());
			
			//recoger resultado
			if(!peticionStatus.resultadoOk)
			{
				Debug.Log("NO FUE BIEN, NI REEINTENTANDOLO");
				// Mostrar alerta de error de comunicación
				MostrarAlertaDesconexion();
				// The flow stops here. The disconnection alert's button restarts PedirStatus.
				yield break;
			}
			else
			{
				//si respuesta y result ok
				if(!peticionStatus.resultadoLogicoOk)
				{
					Debug.Log("REPORT " + peticionStatus.msg);
				}
				else
				{
					if (peticionStatus.registradoPreviamente)
					{
						//forzar Tutorial Acabado por si no se habia completado en el modo offline
						GeneralConfig.TutorialGameplay0Acabado = true;
						GeneralConfig.TutorialGameplay1Acabado = true;
						GeneralConfig.registradoPreviamente = true;
						GameConfig.SetRegistroPrevioServidor(true);
					}
					else
					{
						//El usuario aun no esta registrado en el servidor
						//por tanto se considera que es un usuario nuevo
						//y hay que inicializar sus datos desde cero
						PlayerPrefs.SetInt("last_completed_level", 0);	

						//enviarlo por BI al server
						PeticionBI peticion = 
										new PeticionBI(PeticionBI.PETICION_BI_ACCION.TRACK_INI_HARDWARE,
										               "IniHardware");
						
						//Registrar como que no hay registro previo en el servidor (sera usuario nuevo en el proximo login)
						GameConfig.SetRegistroPrevioServidor(false);

						//Forzar los tutoriales a no estar acabados en caso de que se borren datos del server
						GeneralConfig.TutorialGameplay0Acabado = false;
						// These reset the tutorial state for a user the server does not know, for
						// example after server data is wiped.
						GeneralConfig.TutorialGameplay1Acabado = false;
						WidgetVs.TutorialPvpAcabado = false;
						TutorialControlador.PasoTutorial = -1;
						TutorialControlador.TutorialAcabado = false;
					}
				}
			}

			Debug.Log("Fin EnviarDatosPrevios");

			//Cuando todo haya ido bien, iniciar el juego.
			StartCoroutine("RefrescarBarraProgreso");

			Debug.Log ("Esperando hd...");
			if (hdLoader != null) {
				// Polls every 0.02 s until the HD bundle is ready, so the game never opens with
				// partially loaded HD assets.
				while (!hdLoader.completed) {
					yield return new WaitForSeconds (0.02f);
				}
			}
			peticionesRealizadas = true;

			if(peticionesRealizadas && transicionAcabada)
				MostrarJuego();
		}

		private void MostrarJuego()
		{
			Debug.Log("MostrarJuego");

			WidgetCargando.GetInstance ().CargarEscenaNombreSinAnimacion ("Management", false);
		}

		private IEnumerator RefrescarBarraProgreso() {
			if (hdLoader != null) {
				while (!hdLoader.completed) {
					// The HD download fills the first 55% of the bar. For example, a download
					// progress of 0.5 shows as 0.275.
					barraProgreso.value = hdLoader.downloadProgress * 0.55f;
					yield return null;
				}
			}

			// Scene loading fills the remaining 45%: a load progress of p shows as 0.55 + 0.45·p,
			// reaching 1.0 when p is 1.
			while(!Mathf.Approximately(WidgetCargando.GetInstance().GetProgresoCargado(),1))
			{
				yield return null;

				barraProgreso.value = 0.55f + WidgetCargando.GetInstance().GetProgresoCargado()*0.45f;
			}

			yield return new WaitForSeconds(1f);
		}

		public void Oscurecer()
		{
			oFondoOscuro.SetActive(true);
		}

		public void Destruir()
		{
			StartCoroutine("DoDestruir");
		}

		private IEnumerator DoDestruir()
		{
			tweenAlphaFlashBlancoFinal.gameObject.SetActive(true);
			tweenAlphaFlashBlancoFinal.PlayForward();

			if(GeneralConfig.SonidoHabilitado)
				sonidoFlash.Play();

			// The container is hidden halfway through the final flash, while the screen is covered
			// in white.
			yield return new WaitForSeconds(tweenAlphaFlashBlancoFinal.duration/2);
			oContenedor.SetActive(false);
		}

		private void MostrarAlertaDesconexion() {
			string tituloAlerta = Language.Get("OT_DESCONNECTION_ALERT_TITLE", "OTROS"); 
			string mensajeAlerta = Language.Get("OT_DESCONNECTION_ALERT_MESSAGE", "OTROS");
			string botonAlerta = Language.Get("OT_DESCONNECTION_ALERT_RETRY_BUTTON", "OTROS");
			// This subscribes once per alert. OnAlertaDesconexionPulsada unsubscribes before
			// retrying, so handlers do not pile up across repeated failures.
			EtceteraAndroidManager.alertButtonClickedEvent += OnAlertaDesconexionPulsada;
			EtceteraAndroid.showAlert(tituloAlerta, mensajeAlerta, botonAlerta);
		}
		
		private void LimpiarCallbackAlerta() {
			EtceteraAndroidManager.alertButtonClickedEvent -= OnAlertaDesconexionPulsada;
		}

		private void OnAlertaDesconexionPulsada(string texto) {
			LimpiarCallbackAlerta();
			StartCoroutine("PedirStatus");
		}

		public void OnTweenAlphaFlashBlancoFinalAcabado() {
			Debug.Log("OnTweenAlphaFlashBlancoFinalAcabado");
			// This destroys the grandparent object that Start marked DontDestroyOnLoad, which
			// takes this screen with it.
			Destroy(transform.parent.parent.gameObject);
			
			InicializacionGestion.GetInstance().EsperarYLiberarRecursos();
		}

		private IEnumerator RefrescaTextoCargado() {
			Debug.Log ("RefrescaTextoCargado");

			int indice = 1;
			yield return new WaitForSeconds(SEGUNDOS_HASTA_CAMBIO_TEXTO_CARGADO);

			while(true) {
				// The index cycles 0, 1, 2, selecting messages 1 to 3. The loop never ends and
				// stops only when the object is disabled or destroyed.
				if (indice > 2) indice = 0;

				string texto = Language.Get ("GS_START_LOADING_MESSAGE_"+(indice+1),"GESTION");
				Debug.Log ("RefrescaTextoCargado texto: "+texto);
				textoCargando.text = texto;
				tweenTextoCargando.ResetToBeginning();
				tweenTextoCargando.PlayForward();
				indice ++;
				yield return new WaitForSeconds(SEGUNDOS_HASTA_CAMBIO_TEXTO_CARGADO);
			}
		}
	}
}
