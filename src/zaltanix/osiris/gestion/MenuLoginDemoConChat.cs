/*
 * Login panel that registers a name and avatar with the server before opening the chat lobby.
 * Start only prepares the UI and, on first load, initializes GameConfig. The flow itself begins
 * when ActivarInicial is called, which PopupTutorial does. EnviarDatosPrevios runs an optional
 * GeoIP request and then a status request. Players already registered go straight to DoLogin;
 * everyone else sees the panel. DoLogin sends PeticionInicializacion. On success, Desactivar fills
 * the player widget, opens the popups, starts Photon once and starts both chats.
 */
using UnityEngine;
using System.Collections;

namespace zaltanix.osiris.gestion
{
	public class MenuLoginDemoConChat : global::zaltanix.util.MonoBehaviour
	{	
		public UILabel textoNombre;
		public GameObject oBotonContinuar;
		
		public SelectorAvatar selectorAvatar;
		
		public UILabel tituloElegirNombre;
		public UILabel textoBotonContinuar;
		public UIInput inputNombre;
		public UILabel textoError;
		public TweenPosition tween;		
		public GameObject oIconoErrorNombre;
		public GameObject oIconoCargando;
		public TweenScale tweenBotonChat;
		public GameObject oBloqueoClicks;
		public Color colorNombreError;
		public PopupAviso popupAviso;
		public ChatGeneral chatGeneral;
		public PopupChatPrivado popupChatPrivado;
		public PopupEscaramuza popupEscaramuza;
		public WidgetDatosJugador datosJugador;
		
		bool estaMostrandose;
		Color colorNombreOriginal;
		
		static bool inicializadoPreviamente;
		private string[] textosNoPermitidos = new string[] {"www.", ".com", ".es", ".org", ".net", ".eu", ".info", ".tv", "http:", "https:"};
		
		public bool EstaMostrandose
		{
			get { return this.estaMostrandose; }
		}
		
		void Start() 
		{
			Application.targetFrameRate = 60;
			
			this.tituloElegirNombre.text = Language.Get("GS_CHOOSE_NAME", "GESTION");
			this.textoBotonContinuar.text = Language.Get("GS_CONTINUE", "GESTION");
			this.inputNombre.label.text = Language.Get("GS_NAME_INPUT", "GESTION");
	
			this.inputNombre.onValidate = Validar;
			
			// The chat button starts at its tween's from scale, so PlayForward in Desactivar grows
			// it into view.
			this.tweenBotonChat.transform.localScale = this.tweenBotonChat.from;
			
			this.colorNombreOriginal = this.inputNombre.label.color;			
			
			// The flag is set only in Desactivar. A scene reload before a successful login
			// therefore repeats this initialization.
			if (!inicializadoPreviamente)
			{
				GameConfig.Inicializar();
				Usuario.GetInstance().ReducirContadoresInvitaciones();
			}

		}
		
		public void ActivarInicial()
		{
			StartCoroutine("EnviarDatosPrevios");
		}
		

		public void Activar()
		{
			this.estaMostrandose = true;
			this.oBloqueoClicks.SetActive(true);
			this.oIconoErrorNombre.SetActive(false);
			this.textoError.text = string.Empty;
			this.tween.PlayForward();		
		}

		public void Desactivar()
		{
			this.estaMostrandose = false;
			this.oBloqueoClicks.SetActive(false);
			this.tween.PlayReverse();
			// The chat button grows into view as the panel slides away.
			this.tweenBotonChat.PlayForward();
			
			this.datosJugador.SetNombre(Usuario.GetInstance().Nick);
			this.datosJugador.SetAvatar(Usuario.GetInstance().Skin);
			this.datosJugador.SetElo(Usuario.GetInstance().Elo);
			this.datosJugador.SetNivelCiudad(Usuario.GetInstance().Nivel);
			this.datosJugador.Activar();
			this.popupEscaramuza.Activar();
			
			if (!inicializadoPreviamente)
			{
				inicializadoPreviamente = true;
				// Photon starts only on the first successful login of the process. Chats and
				// notices below restart on every one.
				PhotonNetworkController._instance.Iniciar();
			}

			this.popupAviso.RecibirAvisos();
			this.popupChatPrivado.IniciarChat();
			this.chatGeneral.IniciarChat();
		}
		
		private char Validar(string text, int pos, char ch)
		{
			// Nos cargamos estos chars (_ ) y restringimos longitud
			if (ch == '_' || ch == ' ' || pos >= 11)
			{
				return (char) 0;
			}
			
			return ch;
		}
		
		IEnumerator EnviarDatosPrevios()
		{
			Debug.Log("EnviarDatosPrevios");

			ToggleBotonContinuar(false);
			
			// GeoIP runs only when no local data exists. If it fails, the flow continues with
			// default values.
			if (!GameConfig.GetLocalDataExist())
			{
				PeticionGeoIP peticionGEOIP = new PeticionGeoIP();
				yield return StartCoroutine(peticionGEOIP.WaitEjecucion());
				
				if (!peticionGEOIP.resultadoOk)
					Debug.Log("NO FUE BIEN, GEOIP, SEGUIMOS CON DEFAULT VALUES");
			}

			
			PeticionStatus peticionStatus = new PeticionStatus();
			yield return StartCoroutine(peticionStatus.WaitEjecucion());
			
			// A failed status request or a failed logical result ends the coroutine here. The
			// loading icon stays on and the panel is not shown.
			if (!peticionStatus.resultadoOk)
			{
				Debug.Log("NO FUE BIEN, NI REEINTENTANDOLO");
				yield break;
			}
			
			if (!peticionStatus.resultadoLogicoOk)
			{
				Debug.Log("REPORT " + peticionStatus.msg);
				yield break;
			}
			
			if (peticionStatus.registradoPreviamente)
			{
				// Already registered players skip the panel. DoLogin then sends whatever
				// textoNombre currently holds.
				StartCoroutine("DoLogin");		
				yield break;
			}
			
			ToggleBotonContinuar(true);		
			this.Activar();
		}		
		
		private void Continuar()
		{
			Debug.Log("Continuar");
		
			// Mini validacion del nombre
			if (string.IsNullOrEmpty(this.textoNombre.text) || textoNombre.text == Language.Get("GS_NAME_INPUT", "GESTION"))
			{
				MostrarNombreErroneo(Language.Get("GS_NO_NAME_ERROR", "GESTION"));
				return;
			}
			
			if (textoNombre.text.Length < 4)
			{
				MostrarNombreErroneo(string.Format(Language.Get("GS_MIN_NAME_LENGTH_ERROR", "GESTION"), 4));
				return;
			}

			foreach(string textoNoPermitido in textosNoPermitidos)
			{
				if (textoNombre.text.ToLower().Contains(textoNoPermitido)) 	
				{
					MostrarNombreErroneo(string.Format(Language.Get("GS_FORBIDDEN_NAME_ERROR", "GESTION"), textoNoPermitido));
					return;
				}
			}
			
			oIconoErrorNombre.SetActive(false);
			textoError.text = string.Empty;
			StartCoroutine("DoLogin");
		}		
		
		private IEnumerator DoLogin()
		{
			ToggleBotonContinuar(false);
			
			// The name is sent lowercased, together with the chosen avatar id, an empty string and
			// false.
			PeticionInicializacion peticionInicializacion = new PeticionInicializacion(this.textoNombre.text.ToLower(), selectorAvatar.IdAvatarActual, string.Empty, false);
			yield return StartCoroutine(peticionInicializacion.WaitEjecucion());
			
			if (!peticionInicializacion.resultadoOk)
			{
				Debug.Log("NO FUE BIEN, NI REEINTENTANDOLO");
				// On a connection error, the message is shown, the button is enabled again, and
				// the panel is opened if the player arrived through the registered path.
				this.textoError.text = Language.Get("GS_LOGIN_CONNECTION_ERROR", "GESTION");
				ToggleBotonContinuar(true);
				if (!estaMostrandose)
					Activar();
				yield break;
			}
			
			// Nombre ya registrado
			if (!peticionInicializacion.resultadoLogicoOk)
			{
				MostrarNombreErroneo(Language.Get("GS_USED_NAME_ERROR", "GESTION"));
				
				ToggleBotonContinuar(true);
				if (!estaMostrandose)
					Activar();
				yield break;
			}

			// Usuario is updated before Desactivar reads its Nick, Skin, Elo and Nivel into the
			// player widget.
			Usuario.GetInstance().Actualizar();
			Desactivar();
		}
				
		private void MostrarNombreErroneo(string texto)
		{
			this.textoError.text = texto;
			this.oIconoErrorNombre.SetActive(true);
			this.inputNombre.label.color = colorNombreError;
		}

		private void ToggleBotonContinuar(bool activar)
		{
			this.oBotonContinuar.SetActive(activar);
			this.oIconoCargando.SetActive(!activar);
		}
		
		public void OnInputPress()
		{
			this.textoError.text = string.Empty;
			this.inputNombre.label.color = this.colorNombreOriginal;
			this.oIconoErrorNombre.SetActive(false);
		}
	} 
}
