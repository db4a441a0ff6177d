/*
 * A singleton loading screen that closes two walls over the current scene, loads a target scene
 * through an intermediate scene and opens the walls again. A public CargarEscena* call stores the
 * target and a one-shot callback, then calls Cerrar. When the upper wall's tween finishes,
 * OnTweenParedSuperiorFinished runs that callback, which starts the load coroutine. After the
 * load, the coroutine either opens the screen with AnimarTrasCargado or leaves it closed. The
 * screen also has a half-open "VS" state, whose wall stops come from the two reference transforms.
 * Callers can poll the current state, the login result, whether a load is running and the load
 * progress.
 */
using UnityEngine;
using System.Collections;
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris
{
	/// <summary>
	/// Only one instance is kept: Awake keeps the first one alive across scene loads and destroys
	/// later ones, and GetInstance finds or creates it on demand.
	/// </summary>
	public class WidgetCargando : zaltanix.util.MonoBehaviour 
	{
		/// <summary>
		/// Text key used by every overload that takes no key; it is resolved through Language.Get
		/// with the "GESTION" group once the walls have closed.
		/// </summary>
		private const string clavePorDefecto = "GS_LOADING";

		#region Inspector
		public TweenPosition tweenParedSuperior;
		public TweenPosition tweenParedInferior;

		/// <summary>
		/// The wall positions for the half-open VS state: MostrarEntrecerrado copies them into the
		/// wall tweens' from values, so playing in reverse stops there instead of fully open.
		/// </summary>
		public Transform referenciaParedSuperiorVs;
		public Transform referenciaParedInferiorVs;

		public Transform referenciaParedSuperiorCerrada;
		public Transform referenciaParedInferiorCerrada;

		public TweenAlpha tweenLogo;

		public UILabel textoCargando;
		public UILabel textoCargandoVs;
		public TweenAlpha tweenIconoCargandoVs;
		public GameObject oBloqueoClicks;
		/// <summary>
		/// Scene loaded between the old scene and the target, so that unused assets can be unloaded
		/// before the target is loaded.
		/// </summary>
		public string escenaIntermedia;
		/// <summary>
		/// Seconds to wait after the target scene has loaded before AnimarTrasCargado opens the
		/// walls.
		/// </summary>
		public float esperaTrasCargado;
		public UILabel textoSuperior;
		public TweenAlpha tweenTextoSuperior;
		public MusicController musica;
		public AudioSource efectoAbrir;
		public AudioSource efectoCerrar;
		/// <summary>
		/// Seconds Cerrar waits before fading out scene music and playing the close sound.
		/// </summary>
		public float delayEfectoCerrar;
		#endregion

		#region enums
		/// <summary>
		/// ABIERTO means the walls are open, CERRADO fully closed, and ENTRECERRADO stopped at the
		/// VS reference positions.
		/// </summary>
		public enum Estado { ABIERTO, ENTRECERRADO, CERRADO };
		/// <summary>
		/// Set by the login callbacks; NO_REALIZADO lasts from the start of a login until one of
		/// them runs.
		/// </summary>
		public enum EstadoLogin { NO_REALIZADO, REALIZADO, ERROR, ERROR_LOGICO, ERROR_MULTICUENTA };
		public enum ModoCargado { NOMBRE, ID };
		#endregion

		#region variables
		#region vec3
		/// <summary>
		/// Start takes these from the tweens' from and to values; Abrir writes the open positions
		/// back, because MostrarEntrecerrado replaces the from values.
		/// </summary>
		private Vector3 posicionAbiertaParedSuperior;
		private Vector3 posicionCerradaParedSuperior;

		private Vector3 posicionAbiertaParedInferior;
		private Vector3 posicionCerradaParedInferior;
		#endregion

		#region widgets
		private TweenAlpha tweenTextoCargando;
		private TweenAlpha tweenTextoCargandoVs;
		#endregion

		#region delegate
		public delegate void OnTweenFinished();
		#endregion

		#region numeros
		/// <summary>
		/// Delays read from the inspector; MostrarTextoCargando and the VS branch restore them
		/// after Abrir, MostrarEntrecerrado or OcultarEntrecerrado set the delays to 0.
		/// </summary>
		private float delayOriginalTweenTextoCargando;
		private float delayOriginalTweenTextoCargandoVs;
		#endregion

		#region bools
		/// <summary>
		/// When true, Cerrar skips the delayed music fade-out and close sound.
		/// </summary>
		private bool cargaInicial;
		#endregion

		#region enums
		private Estado estadoActual;
		private ModoCargado modoCargado;
		private string nombreEscena;
		private int idEscena;
		private string claveTextoCargando;
		private EstadoLogin estadoLoginActual;
		#endregion

		#region publica
		/// <summary>
		/// One-shot action for when the upper wall tween finishes; it is cleared before it is
		/// invoked, so it runs once per assignment.
		/// </summary>
		public OnTweenFinished onTweenFinished;		
		#endregion
		#endregion


		#region propiedades
		public Estado EstadoActual
		{
			get
			{
				return estadoActual;
			}
		}

		/// <summary>
		/// Lets other code poll the result of the login that DoCargarEscenaNombre starts for the
		/// "Management" scene.
		/// </summary>
		public EstadoLogin EstadoLoginActual
		{
			get
			{
				return estadoLoginActual;
			}
		}

		private bool cargandoEscena;
		/// <summary>
		/// True from the start of either load coroutine until it ends, including the wait before
		/// AnimarTrasCargado.
		/// </summary>
		public bool CargandoEscena
		{
			get
			{
				return cargandoEscena;
			}
		}
		#endregion

		#region singleton
		private static WidgetCargando instance;
		/// <summary>
		/// Returns the cached instance, otherwise the first one found in the scene, otherwise a new
		/// component on a new GameObject.
		/// </summary>
		public static WidgetCargando GetInstance()
		{
			if (instance == null) 
			{
				instance = FindObjectOfType(typeof(WidgetCargando)) as WidgetCargando;

				if (instance == null)
				{
					GameObject gameschedulerContainer = new GameObject("WidgetCargando");
					instance = gameschedulerContainer.AddComponent<WidgetCargando>();
				}
			}

			return instance;
		}

		/// <summary>
		/// Works on transform.parent.parent, so the component must sit two levels below the object
		/// that is kept across loads or destroyed as a duplicate.
		/// </summary>
		private void Awake()
		{
			if (instance == null) 
			{
				instance = this;

				if (Application.isPlaying)
				{
					DontDestroyOnLoad(transform.parent.parent.gameObject);
				}
			} 
			else if (instance != this) 
			{
				Debug.Log("Instancia innecesaria de WidgetCargando descartada.");
				Destroy(transform.parent.parent.gameObject); 
				return;
			}
		}
		#endregion


		/// <summary>
		/// Takes the tweens' from and to as the open and closed positions and puts the walls in the
		/// open position. It hides every text, logo and icon, removes the click blocker and
		/// deactivates both walls until IniciarAnimacionParedes turns them on.
		/// </summary>
		void Start()
		{
			estadoActual = Estado.ABIERTO;
			posicionAbiertaParedSuperior = tweenParedSuperior.from;
			posicionCerradaParedSuperior = tweenParedSuperior.to;
			tweenParedSuperior.cachedTransform.localPosition = posicionAbiertaParedSuperior;          

			posicionAbiertaParedInferior = tweenParedInferior.from;
			posicionCerradaParedInferior = tweenParedInferior.to;
			tweenParedInferior.cachedTransform.localPosition = posicionAbiertaParedInferior;         
	
			tweenLogo.GetComponent<UIWidget>().alpha = 0;
			tweenTextoCargando = textoCargando.GetComponent<TweenAlpha>();
			textoCargando.alpha = 0;

			tweenTextoCargandoVs = textoCargandoVs.GetComponent<TweenAlpha>();
			textoCargandoVs.alpha = 0;
			tweenIconoCargandoVs.GetComponent<UIWidget>().alpha = 0;
			tweenIconoCargandoVs.gameObject.SetActive(false);

			delayOriginalTweenTextoCargando = tweenTextoCargando.delay;

			oBloqueoClicks.SetActive(false);

			textoSuperior.alpha = 0;

			tweenParedInferior.gameObject.SetActive(false);
			tweenParedSuperior.gameObject.SetActive(false);
		}

		/// <summary>
		/// Repeats close, half-open, close, open, close, open, with waits of 2, 2, 4, 3, 2 and 4
		/// seconds, which makes one cycle 17 seconds long.
		/// </summary>
		private IEnumerator TestAnimacion()
		{
			while(true)
			{
				yield return new WaitForSeconds(2f);

				Cerrar();

				yield return new WaitForSeconds(2f);

				MostrarEntrecerrado();

				yield return new WaitForSeconds(4f);

				OcultarEntrecerrado();

				yield return new WaitForSeconds(3f);

				Abrir();

				yield return new WaitForSeconds(2f);

				Cerrar();

				yield return new WaitForSeconds(4f);

				Abrir();
			}
		}

		/// <summary>
		/// Registers itself again with GestionBotonAtras, the same call Cerrar makes, and closes
		/// the VS widget only when that widget reports its close button showing.
		/// </summary>
		private void BotonAtrasPulsado()
		{
			GestionBotonAtras.Instance.Apilar(BotonAtrasPulsado);

			if(WidgetVs.GetInstance().BotonCerrarMostrandose())
			{
				WidgetVs.GetInstance().Cerrar();
			}
		}

		/// <summary>
		/// Blocks clicks, hides the loading texts and the VS icon, pauses in-game notifications and
		/// plays the walls forward to closed.
		/// </summary>
		public void Cerrar()
		{
			Debug.Log("Cerrar");

			//si la instancia existe (significa que la hemos cargado manualmente en el modo de desarrollo)
			if(GestionBotonAtras.Instance != null)
			{
				//apilamos el cerrado de la carga, debido a que es una capa más alta que la pantalla de victoria
				GestionBotonAtras.Instance.Apilar(BotonAtrasPulsado);
			}

			oBloqueoClicks.SetActive(true);

			textoCargando.alpha = 0;
			textoCargandoVs.alpha = 0;

			tweenIconoCargandoVs.GetComponent<UISprite>().alpha = 0;
			tweenIconoCargandoVs.gameObject.SetActive(false);
			// The state is set before the walls start moving, so OnTweenParedSuperiorFinished
			// takes the CERRADO branch when they arrive.
			estadoActual = Estado.CERRADO;

			NotificacionesIngame.GetInstance().PausarNotificaciones();

			IniciarAnimacionParedes();

			// Cerrar sets no delay itself: with delayEfectoCerrar at 0.5, the scene music fades
			// and the close sound plays half a second after the walls start moving.
			if(!cargaInicial)
			{
				StartCoroutine("EsperarYActivarEfectoCerrar");
			}
		}

		/// <summary>
		/// Each effect is checked against its own GeneralConfig switch, so music can fade out while
		/// sound stays off, or the other way round.
		/// </summary>
		private IEnumerator EsperarYActivarEfectoCerrar()
		{
			yield return new WaitForSeconds(delayEfectoCerrar);

			if(GeneralConfig.MusicaHabilitada)
			{
				GameObject _musica = GameObject.Find("_Musica");

				if(_musica != null)
				{
					// RequireReceiver makes Unity log an error if nothing on "_Musica" handles
					// FadeOut.
					_musica.SendMessage("FadeOut", SendMessageOptions.RequireReceiver);
				}
			}
			
			if(GeneralConfig.SonidoHabilitado)
			{
				efectoCerrar.Play();
			}
		}

		/// <summary>
		/// Plays the walls, logo, top text and loading text back to their open values and removes
		/// the click blocker. Calling it when already open returns at once, so the back-button
		/// entry pushed by Cerrar is popped only once.
		/// </summary>
		public void Abrir()
		{
			Debug.Log("Abrir");

			if (estadoActual == Estado.ABIERTO) {
				return;
			}
			
			if(GestionBotonAtras.Instance != null)
			{
				//si la instancia existe (significa que la hemos cargado manualmente en el modo de desarrollo)
				GestionBotonAtras.Instance.Desapilar();
			}

			oBloqueoClicks.SetActive(false);

			estadoActual = Estado.ABIERTO;

			if(tweenTextoCargando != null)
			{
				tweenTextoCargandoVs.delay = 0;
				tweenTextoCargando.delay = 0;
				tweenTextoCargando.PlayReverse();
			}
			
			if(tweenParedSuperior != null)
			{
				// Restores the fully open position as the reverse target, because a VS sequence
				// may have set it to the half-open reference.
				tweenParedSuperior.from = posicionAbiertaParedSuperior;
				tweenParedSuperior.PlayReverse();
				tweenTextoSuperior.PlayReverse();
			}
			
			if(tweenParedInferior != null)
			{
				tweenParedInferior.from = posicionAbiertaParedInferior;
				tweenParedInferior.PlayReverse();					
				tweenLogo.PlayReverse();
			}

			if(GeneralConfig.SonidoHabilitado)
			{
				efectoAbrir.Play();
			}	
		}

		/// <summary>
		/// Sets the reverse targets to the VS references and plays the walls back, so they stop
		/// part way open. When the upper wall stops, the ENTRECERRADO branch of
		/// OnTweenParedSuperiorFinished shows the VS message and icon.
		/// </summary>
		public void MostrarEntrecerrado()
		{
			Debug.Log("MostrarEntrecerrado");

			estadoActual = Estado.ENTRECERRADO;

			tweenTextoCargando.delay = 0; 
			tweenTextoCargando.PlayReverse();

			tweenParedSuperior.from = referenciaParedSuperiorVs.localPosition;
			tweenParedSuperior.PlayReverse();
			tweenTextoSuperior.PlayReverse();

			tweenParedInferior.from = referenciaParedInferiorVs.localPosition;
			tweenParedInferior.PlayReverse();
			tweenLogo.PlayReverse();
		}

		/// <summary>
		/// Fades out the VS text and icon and plays the walls forward from the VS positions to
		/// closed; the state becomes CERRADO first, so the finish handler then shows the normal
		/// loading text.
		/// </summary>
		public void OcultarEntrecerrado ()
		{
			Debug.Log("OcultarEntrecerrado");
			
			estadoActual = Estado.CERRADO;
			
			tweenTextoCargando.delay = 0; 
			tweenTextoCargandoVs.PlayReverse();
			tweenIconoCargandoVs.PlayReverse();
			IniciarAnimacionParedes();
		}
		
		/// <summary>
		/// Deactivates the icon only when it has faded to alpha 0, so a finished fade-in leaves it
		/// visible.
		/// </summary>
		public void OnTweenIconoCargandoVsFinished ()
		{
			if (Mathf.Approximately (tweenIconoCargandoVs.GetComponent<UIWidget> ().alpha, 0))
			{
				tweenIconoCargandoVs.gameObject.SetActive (false);
			}
		}
		
		/// <summary>
		/// Runs any pending callback first and then reacts to the state: CERRADO shows the loading
		/// text, ENTRECERRADO shows the VS message and icon, and ABIERTO resumes the notifications
		/// that Cerrar paused.
		/// </summary>
		public void OnTweenParedSuperiorFinished ()
		{
			Debug.Log("OnTweenParedSuperiorFinished");
			
			if(onTweenFinished != null)
			{
				Debug.Log("onTweenFinished");
				// A local copy is taken and the field cleared before the call, so the callback can
				// assign a new onTweenFinished without it being erased afterwards.
				OnTweenFinished prevOnTweenFinished = onTweenFinished;

				onTweenFinished = null;
				prevOnTweenFinished();
			}
			
			switch(estadoActual)
			{
				case Estado.CERRADO:
					MostrarTextoCargando();
					break;
				case Estado.ENTRECERRADO:
					claveTextoCargando = "GS_VS_LOADING_MESSAGE_1";
					textoCargandoVs.text = Language.Get(claveTextoCargando, "GESTION");
					tweenTextoCargandoVs.delay = delayOriginalTweenTextoCargandoVs;
					tweenTextoCargandoVs.PlayForward();

					tweenIconoCargandoVs.gameObject.SetActive(true);
					tweenIconoCargandoVs.PlayForward();
					break;
				case Estado.ABIERTO:
					NotificacionesIngame.GetInstance().ReanudarNotificaciones();
					break;
			}
		}
		
		/// <summary>
		/// Uses the key last set by SetClave or a CargarEscena* call, and restores the original
		/// delay that Abrir or MostrarEntrecerrado may have set to 0.
		/// </summary>
		private void MostrarTextoCargando()
		{
			textoCargando.text = Language.Get(claveTextoCargando, "GESTION");          
			tweenTextoCargando.delay = delayOriginalTweenTextoCargando;
			tweenTextoCargando.PlayForward();
		}
		
		public void SetClave(string nuevaClave)
		{
			claveTextoCargando = nuevaClave;
		}

		public void SetCargaInicial(bool _cargaInicial)
		{
			cargaInicial = _cargaInicial;
		}

		#region con nombre de escena
		public void CargarEscenaNombre(string nuevoNombreEscena)
		{
			Debug.Log("CargarEscenaNombre");
			CargarEscenaNombre(nuevoNombreEscena, clavePorDefecto, false);			
		}

		public void CargarEscenaNombre(string nuevoNombreEscena, bool _cargaInicial)
		{
			Debug.Log("CargarEscenaNombre");
			CargarEscenaNombre(nuevoNombreEscena, clavePorDefecto, _cargaInicial);			
		}

		/// <summary>
		/// The overloads with fewer arguments end here, using "GS_LOADING" as the key and false as
		/// cargaInicial. The load starts only when the closing wall tween reports it has finished.
		/// </summary>
		public void CargarEscenaNombre(string nuevoNombreEscena, string nuevaClave, bool _cargaInicial)
		{
			Debug.Log("CargarEscenaNombre " + nuevoNombreEscena + " / " + nuevaClave);
			
			modoCargado = ModoCargado.NOMBRE;
			nombreEscena = nuevoNombreEscena;
			claveTextoCargando = nuevaClave;
			cargaInicial = _cargaInicial;
			onTweenFinished = IniciarCargaEscenaNombre;
			Cerrar();
		}
		
		public void CargarEscenaNombre(string nuevoNombreEscena, string nuevaClave)
		{
			CargarEscenaNombre(nuevoNombreEscena, nuevaClave, false);
		}
		
		public void CargarEscenaNombreSinAnimacion(string nuevoNombreEscena, string nuevaClave)
		{
			CargarEscenaNombreSinAnimacion(nuevoNombreEscena, nuevaClave, false);
		}

		public void CargarEscenaNombreSinAnimacion(string nuevoNombreEscena, bool _cargaInicial)
		{
			CargarEscenaNombreSinAnimacion(nuevoNombreEscena, clavePorDefecto, _cargaInicial);
		}

		/// <summary>
		/// Starts the load coroutine at once without Cerrar, so walls, click blocker and
		/// notifications stay as they are.
		/// </summary>
		public void CargarEscenaNombreSinAnimacion(string nuevoNombreEscena, string nuevaClave, bool _cargaInicial)
		{
			Debug.Log("CargarEscenaNombreSinAnimacion");
			
			modoCargado = ModoCargado.NOMBRE;
			nombreEscena = nuevoNombreEscena;
			claveTextoCargando = nuevaClave;
			cargaInicial = _cargaInicial;
			
			IniciarCargaEscenaNombre();
		}
		
		private void IniciarCargaEscenaNombre()
		{
			Debug.Log("INICIAR CARGA ESCENA NOMBRE " + nombreEscena );
			StartCoroutine("DoCargarEscenaNombre");
		}

		private void Login()
		{
			string nick = Usuario.GetInstance().Nick;
			int skin = Usuario.GetInstance().Skin;
			
			LoginGeneral.GetInstance().Login(nick, skin, OnLoginResultadoError, OnLoginResultadoLogicoError, OnLoginMultiCuentaError, OnLoginExito);
		}

		/// <summary>
		/// Loads the intermediate scene, frees memory, loads the target and then opens the screen,
		/// unless the target is Gameplay, Management or a tutorial case. The Photon message queue
		/// stays paused from before the intermediate load until the target (and HD assets, when
		/// present) are ready.
		/// </summary>
		private IEnumerator DoCargarEscenaNombre()
		{
			cargandoEscena = true;

			Debug.Log("INICIAR CARGA ESCENA NOMBRE " + nombreEscena + " TRUE");

			bool esTutorial = false;
			
			if(nombreEscena == "Management")
			{
				// && binds tighter than ||, so this branch runs when the most recent version is
				// above 3.1, or when there was no previous server registration and the current
				// level is Gameplay.
				if(3.1f < GameConfig.GetVersionMasReciente() || !GameConfig.GetRegistroPrevioServidor() 
				   && Application.loadedLevelName == "Gameplay")
				{
					Debug.Log("WIDGETCARGANDO YA LOGUEADO");
					
					esTutorial = true;
					
					estadoLoginActual = EstadoLogin.REALIZADO;
				}
				else
				{
					Debug.Log("WIDGETCARGANDO LOGIN NORMAL");
					
					estadoLoginActual = EstadoLogin.NO_REALIZADO;
					Login();
				}			
			}

			musica.FadeIn();

			// Waits for the loading text's delay plus duration, so the text has faded in before
			// the scene change starts.
			yield return new WaitForSeconds(tweenTextoCargando.delay + tweenTextoCargando.duration); 	

			// Pausing Photon's queue keeps network messages from being dispatched while the old
			// scene is torn down and the new one built.
			PhotonNetwork.isMessageQueueRunning = false;
			AsyncOperation async = Application.LoadLevelAsync(escenaIntermedia);

			yield return async;

			// All LeanTween animations are cancelled and unused assets are unloaded twice, with
			// NGUI's inactive draw calls released in between, before the target scene loads.
			LeanTween.cancelAll();

			yield return new WaitForEndOfFrame();
			yield return Resources.UnloadUnusedAssets();
			UIDrawCall.ReleaseInactive();

			yield return new WaitForEndOfFrame();
			yield return Resources.UnloadUnusedAssets();
			
			float tiempoInicial = Time.realtimeSinceStartup;
			
			
			// Stored in a field so GetProgresoCargado can report progress while the coroutine
			// waits on it.
			asyncEscena = Application.LoadLevelAsync(nombreEscena);
			yield return asyncEscena;

			// When an AssetBundleLoading instance exists, ApplyHD is called and its completed flag
			// is polled every 0.1 seconds before the queue resumes.
			if (AssetBundleLoading._instance != null){
				Debug.Log(" HD! HD! HD! HD! HD! HD! HD! HD! HD! HD! HD! HD! HD! HD! HD! HD! HD! HD! HD!");
				AssetBundleLoading._instance.ApplyHD ();
				while (! AssetBundleLoading._instance.completed){
					yield return new WaitForSeconds (0.1f);
				}
				yield return new WaitForEndOfFrame();
				yield return Resources.UnloadUnusedAssets();
			} else {
				Debug.Log("NO ES HD NO ES HD NO ES HD NO ES HD NO ES HD NO ES HD NO ES HD NO ES HD NO ES HD NO ES HD NO ES HD NO ES HD ");
			}
			PhotonNetwork.isMessageQueueRunning = true;
			
			Debug.Log("TIEMPO EN CARGAR ESCENA: " + (Time.realtimeSinceStartup - tiempoInicial).ToString() + " secs");			
			
			// For Gameplay, Management or a tutorial case, the screen is not opened here and stays
			// closed.
			if(Application.loadedLevelName != "Gameplay" && Application.loadedLevelName != "Management" && !esTutorial)
			{
				Debug.Log("WIDGETCARGANDO ANIMARTRASCARGADO");
				
				yield return new WaitForSeconds(esperaTrasCargado);
				AnimarTrasCargado();
			}	

			cargandoEscena = false;

			Debug.Log("INICIAR CARGA ESCENA NOMBRE " + nombreEscena + " FALSE");
		}

		private void OnLoginResultadoError()
		{
			Debug.Log("OnLoginResultadoError");
			estadoLoginActual = EstadoLogin.ERROR;
		}
		
		private void OnLoginResultadoLogicoError()
		{
			Debug.Log("OnLoginResultadoLogicoError");
			estadoLoginActual = EstadoLogin.ERROR_LOGICO;
		}
		
		private void OnLoginMultiCuentaError()
		{
			Debug.Log("OnLoginMultiCuentaError");
			estadoLoginActual = EstadoLogin.ERROR_MULTICUENTA;
		}
		
		private void OnLoginExito()
		{
			Debug.Log("OnLoginExito");
			estadoLoginActual = EstadoLogin.REALIZADO;
		}

		#endregion


		#region con id de escena
		public void CargarEscenaId(int nuevoIdEscena)
		{
			Debug.Log("CargarEscenaId");
			CargarEscenaId(nuevoIdEscena, clavePorDefecto, false);
		}

		public void CargarEscenaId(int nuevoIdEscena, bool _cargaInicial)
		{
			Debug.Log("CargarEscenaId");
			CargarEscenaId(nuevoIdEscena, clavePorDefecto, _cargaInicial);
		}
		
		public void CargarEscenaId(int nuevoIdEscena, string nuevaClave)
		{
			CargarEscenaId(nuevoIdEscena, nuevaClave, false);
		}
		
		public void CargarEscenaId(int nuevoIdEscena, string nuevaClave, bool _cargaInicial)
		{
			Debug.Log("CargarEscenaId");
			
			modoCargado = ModoCargado.ID;
			idEscena = nuevoIdEscena;
			claveTextoCargando = nuevaClave;
			cargaInicial = _cargaInicial;
			
			Debug.Log("cargaInicial: " + cargaInicial);
			
			onTweenFinished = IniciarCargaEscenaId;
			
			Cerrar();
		}
		
		public void CargarEscenaIdSinAnimacion(int nuevoIdEscena, string nuevaClave, bool _cargaInicial)
		{			
			Debug.Log("CargarEscenaIdSinAnimacion");			
			
			modoCargado = ModoCargado.ID;
			idEscena = nuevoIdEscena;
			claveTextoCargando = nuevaClave;
			cargaInicial = _cargaInicial;
			
			IniciarCargaEscenaId();
		}
		
		private void IniciarCargaEscenaId()
		{
			StartCoroutine("DoCargarEscenaId");
		}
		
		/// <summary>
		/// Same sequence as the name-based load, without the login step or the HD bundle step; only
		/// Gameplay keeps the screen closed afterwards.
		/// </summary>
		private IEnumerator DoCargarEscenaId()
		{
			cargandoEscena = true;
			
			musica.FadeIn();
			
			yield return new WaitForSeconds(tweenTextoCargando.delay + tweenTextoCargando.duration); 	
			PhotonNetwork.isMessageQueueRunning = false;
			AsyncOperation async = Application.LoadLevelAsync(escenaIntermedia);
			yield return async;
			LeanTween.cancelAll();
			
			yield return new WaitForEndOfFrame();
			yield return Resources.UnloadUnusedAssets();
			UIDrawCall.ReleaseInactive();
			
			yield return new WaitForEndOfFrame();
			yield return Resources.UnloadUnusedAssets();
			
			asyncEscena = Application.LoadLevelAsync(idEscena);
			yield return asyncEscena;
			PhotonNetwork.isMessageQueueRunning = true;
			
			if(Application.loadedLevelName != "Gameplay")
			{
				yield return new WaitForSeconds(esperaTrasCargado);
				AnimarTrasCargado();
			}	
			
			cargandoEscena = false;
		}
		
		#endregion

		/// <summary>
		/// A screen in the VS state is closed fully instead of opened; any other state opens the
		/// walls and starts the scene music.
		/// </summary>
		public void AnimarTrasCargado()
		{
			Debug.Log("AnimarTrasCargado");
			
			if(estadoActual == Estado.ENTRECERRADO)
			{
				OcultarEntrecerrado();
			}
			else
			{
				Abrir();
				IniciarMusica();
			}
		}

		public void AbrirEIniciarMusica()
		{
			Debug.Log("AbrirEIniciarMusica");
			Abrir();
			IniciarMusica();
		}
		
		public void IniciarMusica()
		{
			Debug.Log("IniciarMusica");
			
			StartCoroutine("EsperaYIniciaMusicaEscena");
		}

		public void PausarMusicaCargado()
		{
			musica.FadeOut();
		}
		
		/// <summary>
		/// Fades out the loading music, waits 0.1 seconds, and then, if music is enabled, sends
		/// FadeIn to the "_Musica" object when one exists.
		/// </summary>
		private IEnumerator EsperaYIniciaMusicaEscena()
		{
			PausarMusicaCargado();
			yield return new WaitForSeconds(0.1f);
			
			if(GeneralConfig.MusicaHabilitada)
			{
				GameObject _musica = GameObject.Find("_Musica");
				if(_musica != null)
				{
					_musica.SendMessage("FadeIn", SendMessageOptions.RequireReceiver);
					yield return new WaitForSeconds(1);
				}
			}
		}

		public void SetTextoCargando(string nuevoTexto)
		{
			textoCargando.text = nuevoTexto;
			textoCargandoVs.text = nuevoTexto;
		}

		public void SetTextoSuperior(string nuevoTexto)
		{
			StartCoroutine("DoSetTextoSuperior", nuevoTexto);
		}

		/// <summary>
		/// Resetting the tween to its beginning makes the new text fade in from the start even if a
		/// previous fade had finished.
		/// </summary>
		private void DoSetTextoSuperior(string nuevoTexto)
		{
			textoSuperior.text = nuevoTexto;

			tweenTextoSuperior.ResetToBeginning();
			tweenTextoSuperior.PlayForward();
		}
	
		/// <summary>
		/// The walls are activated here because Start leaves them inactive; the logo fades in with
		/// them.
		/// </summary>
		private void IniciarAnimacionParedes()
		{
			tweenParedInferior.gameObject.SetActive(true);
			tweenParedSuperior.gameObject.SetActive(true);

			tweenParedSuperior.PlayForward();
			tweenParedInferior.PlayForward();
			tweenLogo.PlayForward();
		}

		private AsyncOperation asyncEscena;

		/// <summary>
		/// Returns 0 before any target-scene load has started, 1 once the stored operation is done,
		/// and otherwise Unity's progress value for it.
		/// </summary>
		public float GetProgresoCargado()
		{ 
			if(asyncEscena == null)
			{
				return 0;
			}
			if(asyncEscena.isDone)
			{
				return 1;
			}
			return asyncEscena.progress;
		}
	}
}
