/*
 * Drives the name-entry login panel. Activar shows it and starts the login music, Continuar or
 * ForzarLogin checks the typed name, and Login hands the lowercased name and chosen avatar to
 * LoginGeneral. On an error result a callback shows an error and reopens the panel; on success
 * Desactivar hides the panel, runs post-login setup and moves on to the tutorial or the game.
 * Validar filters characters as they are typed, while the length and forbidden-text checks run on
 * submit. Start can run early from Activar or OnPopupTweenFinished, and inicializado keeps it from
 * running twice.
 */
using UnityEngine;
using System.Collections;
using zaltanix.osiris;
using zaltanix.util;
using zaltanix.osiris.estadisticas;

namespace zaltanix.osiris.gestion
{
	public class MenuLogin : zaltanix.util.MonoBehaviour
	{
		/// <summary>
		/// Substrings rejected anywhere in the name, matched case-sensitively by String.Contains.
		/// </summary>
		private string[] textosNoPermitidos = new string[]{"www.", ".com", ".es", ".org", ".net", ".eu", ".info", ".tv", "http:", "https:"};

		public GameObject oContenedor;
		public GameObject oBotonContinuar;
		public SelectorAvatar selectorAvatar;
		public UILabel tituloElegirNombre;
		public UILabel tituloConectaCon;
		public UILabel textoBotonContinuar;
		public UIInput inputNombre;
		public UILabel textoError;
		public TweenPosition tween;
		public TweenAlpha tweenAlpha;
		public GameObject oIconoCargando;
		public GameObject oBloqueoClicks;
		public Color colorNombreError;
		public PopupEspera popupEspera;
		public zaltanix.osiris.gameplay.ScriptTutorial1 scriptTutorial;

		private bool estaMostrandose;
		private UnityEngine.Color colorNombreOriginal;
		private UIPanel panel;
		private bool inicializado;
		private bool musicaJuegoIniciada;

		public bool EstaMostrandose
		{
			get
			{
				return estaMostrandose;
			}
		}

		void Start()
		{
			Debug.Log("MenuLogin Start");
			// Guard needed because Activar or OnPopupTweenFinished may call Start before Unity
			// does.
			if(inicializado)
				return;
			inicializado = true;

			panel = GetComponent<UIPanel>();
			panel.enabled = false;

			oContenedor.SetActive(false);

			tituloElegirNombre.text = Language.Get("GS_CHOOSE_NAME", "GESTION");
			if(tituloConectaCon != null)
				tituloConectaCon.text = Language.Get("GS_CONNECT_WITH", "GESTION");
			textoBotonContinuar.text = Language.Get("GS_CONTINUE", "GESTION");
			inputNombre.label.text = Language.Get("GS_NAME_INPUT", "GESTION");
			inputNombre.onValidate = Validar;
			colorNombreOriginal = inputNombre.label.color;
		}

		public void Activar()
		{
			if(!inicializado)
				Start();

			estaMostrandose = true;
			panel.enabled = true;
			oContenedor.SetActive(true);
			oBloqueoClicks.SetActive(true);

			GameObject objRecursos = GameObject.Find("InterfazRecursos");
			if(objRecursos != null)
			{
				JugadorControlador jugadorControlador = objRecursos.GetComponent<JugadorControlador>();
				jugadorControlador.vista.OnPopupMostrado();
			}

			GameObject camara = GameObject.Find("tk2dCamera");
			// Camera movement is switched off by sending it OnDisable while the panel is open;
			// Desactivar sends OnEnable to restore it.
			camara.GetComponent<CamaraMovimiento>().SendMessage("OnDisable");

			musicaJuegoIniciada = false;
			textoError.text = string.Empty;
			tween.PlayForward();
			// Started by name so Desactivar can stop it with StopCoroutine and the same name.
			StartCoroutine("EsperaEIniciarMusica");

            AnalyticsApi.GetInstance().EventoTrackRegistroShow();
		}

		/// <summary>
		/// After two seconds, swaps the loading music for the login music. It then waits one full
		/// length of the login clip before marking the game music as started and starting it.
		/// </summary>
		private IEnumerator EsperaEIniciarMusica()
		{
			yield return new WaitForSeconds(2f);
			WidgetCargando.GetInstance().PausarMusicaCargado();
			GameObject.Find("_MusicaLogin").GetComponent<MusicController>().FadeIn();
			yield return new WaitForSeconds(GameObject.Find("_MusicaLogin").GetComponent<MusicController>().audio.clip.length);
			musicaJuegoIniciada = true;
			WidgetCargando.GetInstance().IniciarMusica();
		}

		public void Desactivar()
		{
			Debug.Log("Desactivar");
			estaMostrandose = false;
			GameObject camara = GameObject.Find("tk2dCamera");
			camara.GetComponent<CamaraMovimiento>().SendMessage("OnEnable");
			oBloqueoClicks.SetActive(false);
			InicializacionGeneral.GetInstance().InicializarTrasLogin();

			// With a tutorial script assigned, the panel fades into the tutorial and
			// InicializacionGestion.OnLoginExito is not called here.
			if(scriptTutorial != null)
				StartCoroutine(PasarATutorial());
			else
			{
				// While the login music is still in its first pass, its coroutine is stopped and
				// the music faded out, with DesactivarMusica starting the game music.
				if(!musicaJuegoIniciada)
				{
					StopCoroutine("EsperaEIniciarMusica");
					StartCoroutine("DesactivarMusica");
				}
				tween.PlayReverse();
				InicializacionGestion.GetInstance().OnLoginExito();
			}
		}

		private IEnumerator DesactivarMusica()
		{
			GameObject.Find("_MusicaLogin").GetComponent<MusicController>().CambiaVolumen(1, 0);
			yield return new WaitForSeconds(1);
			GameObject.Find("_MusicaLogin").GetComponent<MusicController>().FadeOut();
			WidgetCargando.GetInstance().IniciarMusica();
		}

		private IEnumerator PasarATutorial()
		{
			GameObject.Find("_MusicaLogin").GetComponent<MusicController>().CambiaVolumen(1, 0);
			tweenAlpha.PlayForward();
			yield return new WaitForSeconds(1);
			GameObject.Find("_MusicaLogin").GetComponent<MusicController>().FadeOut();
			scriptTutorial.IniciarTutorial1();
		}

		/// <summary>
		/// Returning '\0' rejects the typed character. Underscores, spaces and anything at position
		/// 11 or later are refused, capping names at 11 characters. Letters must be ASCII or
		/// Cyrillic, while digits and other non-letters pass. Example: 'ñ' is a letter but neither
		/// ASCII nor Cyrillic, so it is dropped.
		/// </summary>
		private char Validar(string text, int pos, char ch)
		{
			if(ch == '_' || ch == ' ' || pos >= 11)
				return '\0';
			
			if(char.IsLetter(ch))
			{
				if(!(ch >= 'A' && ch <= 'Z' || ch >= 'a' && ch <= 'z' || System.Text.RegularExpressions.Regex.IsMatch(ch.ToString(), @"\p{IsCyrillic}")))
				{
					return '\0';
				}
			}
			
			return ch;
		}

		private void Continuar()
		{
			Debug.Log("Continuar");
			// The placeholder text counts as an empty name.
			if(string.IsNullOrEmpty(inputNombre.label.text) || inputNombre.label.text == Language.Get("GS_NAME_INPUT", "GESTION"))
			{
				MostrarNombreErroneo(Language.Get("GS_NO_NAME_ERROR", "GESTION"));
				return;
			}

			// Example: 'abc' has 3 characters and is rejected; 'abcd' passes.
			if(inputNombre.label.text.Length < 4)
			{
				MostrarNombreErroneo(string.Format(Language.Get("GS_MIN_NAME_LENGTH_ERROR", "GESTION"), 4));
				return;
			}
			
			foreach(string texto in textosNoPermitidos)
			{
				if(inputNombre.label.text.Contains(texto))
				{
					MostrarNombreErroneo(string.Format(Language.Get("GS_FORBIDDEN_NAME_ERROR", "GESTION"), texto));
					return;
				}
			}
			
			// Exact, case-sensitive comparison, so 'Guest' passes this check even though Login
			// lowercases it to 'guest' afterwards.
			if(inputNombre.label.text == "invitado" || inputNombre.label.text == "guest")
			{
				MostrarNombreErroneo(string.Format(Language.Get("GS_FORBIDDEN_COMPLETE_NAME_ERROR", "GESTION"), inputNombre.label.text));
				return;
			}

			textoError.text = string.Empty;
			Login(false);
		}

        /// <summary>
        /// Same checks as Continuar, without the reserved-name test.
        /// </summary>
        private void ForzarLogin()
        {
            Debug.Log("ForzarLogin");
            if (string.IsNullOrEmpty(inputNombre.label.text) || inputNombre.label.text == Language.Get("GS_NAME_INPUT", "GESTION"))
            {
                MostrarNombreErroneo(Language.Get("GS_NO_NAME_ERROR", "GESTION"));
                return;
            }

            if (inputNombre.label.text.Length < 4)
            {
                MostrarNombreErroneo(string.Format(Language.Get("GS_MIN_NAME_LENGTH_ERROR", "GESTION"), 4));
                return;
            }

            foreach (string texto in textosNoPermitidos)
            {
                if (inputNombre.label.text.Contains(texto))
                {
                    MostrarNombreErroneo(string.Format(Language.Get("GS_FORBIDDEN_NAME_ERROR", "GESTION"), texto));
                    return;
                }
            }

            textoError.text = string.Empty;
            Login(true);
        }

        public void Login(bool forzarLogin)
		{
			ToggleBotonContinuar(false);

			// skin stays 0 when no avatar selector is assigned.
			string nombre = inputNombre.label.text.ToLower();
			int skin = 0;
			
			if(selectorAvatar != null)
				skin = selectorAvatar.IdAvatarActual;
			
			// OnLoginResultadoError also serves as the multi-account callback, so a multi-account
			// response shows the connection error text.
			LoginGeneral.GetInstance().Login(nombre, skin, OnLoginResultadoError, OnLoginResultadoLogicoError, OnLoginResultadoError, OnLoginExito);
		}

		private void OnLoginResultadoError()
		{
			Debug.Log("OnLoginResultadoError");
			textoError.text = Language.Get("GS_LOGIN_CONNECTION_ERROR", "GESTION");
			ToggleBotonContinuar(true);
			if(!estaMostrandose)
				Activar();
		}

		private void OnLoginResultadoLogicoError()
		{
			Debug.Log("OnLoginResultadoLogicoError");
			MostrarNombreErroneo(Language.Get("GS_USED_NAME_ERROR", "GESTION"));
			ToggleBotonContinuar(true);
			if(!estaMostrandose)
				Activar();
		}

		private void OnLoginExito()
		{
			Debug.Log("OnLoginExito");
            AnalyticsApi.GetInstance().EventoTrackCompletarRegistro();
            Desactivar();
		}

		private void MostrarNombreErroneo(string texto)
		{
			textoError.text = texto;
			inputNombre.label.color = colorNombreError;
			AudioCollection._instance.Play("gui_error");
		}

		/// <summary>
		/// The continue button and the loading icon are always shown opposite each other.
		/// </summary>
		private void ToggleBotonContinuar(bool activar)
		{
			oBotonContinuar.SetActive(activar);
			oIconoCargando.SetActive(!activar);
		}

		public void OnInputPress()
		{
			textoError.text = string.Empty;
			inputNombre.label.color = colorNombreOriginal;
		}

		/// <summary>
		/// Hides the panel when a tween ends, but only once click blocking is off, which Desactivar
		/// does; the forward tween from Activar therefore leaves the panel shown.
		/// </summary>
		public void OnPopupTweenFinished()
		{
			if(!inicializado)
				Start();
			if(!oBloqueoClicks.activeSelf)
			{
				estaMostrandose = false;
				panel.enabled = false;
				oContenedor.SetActive(false);
			}
		}
	}
}
