/*
 * Name-and-avatar panel for a demo login that stores the choice locally on Usuario without a
 * server request. Start localizes the labels, installs Validar as the input filter and runs
 * EnviarDatosPrevios. After half a second, that coroutine skips straight to DoLogin if a login
 * already finished earlier in this process; otherwise it shows the panel. Continuar validates the
 * name, DoLogin saves nick and skin, and Desactivar hides the panel, opens PopupEscaramuza and
 * starts Photon the first time.
 */
using UnityEngine;
using System.Collections;

namespace zaltanix.osiris.gestion
{
	public class MenuLoginDemo : global::zaltanix.util.MonoBehaviour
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
		public PopupEscaramuza popupEscaramuza;
		public GameObject oBloqueoClicks;
		public Color colorNombreError;
		
		bool estaMostrandose;
		Color colorNombreOriginal;
		
		/// <summary>
		/// Static, so it keeps its value across scene reloads within the same process.
		/// </summary>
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
			// Kept so OnInputPress can undo the error tint applied by MostrarNombreErroneo.
			this.colorNombreOriginal = this.inputNombre.label.color;			
			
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
			this.popupEscaramuza.Activar();
			
			// Only the first successful login in the process starts the network controller.
			if (!inicializadoPreviamente)
			{
				inicializadoPreviamente = true;
				PhotonNetworkController._instance.Iniciar();
			}
		}
		
		private char Validar(string text, int pos, char ch)
		{
			// Nos cargamos estos chars (_ ) y restringimos longitud
			if (ch == '_' || ch == ' ' || pos >= 11)
			{
				// Returning char 0 rejects the keystroke. Spaces, underscores and any character at
				// position 11 or later are dropped, which caps names at 11 characters.
				return (char) 0;
			}
			
			return ch;
		}
		
		IEnumerator EnviarDatosPrevios()
		{
			Debug.Log("EnviarDatosPrevios");
			
			// Shows the loading icon in place of the continue button while the delay runs.
			ToggleBotonContinuar(false);
			
			yield return new WaitForSeconds(0.5f);
			
			if (inicializadoPreviamente)
			{
				this.textoNombre.text = Usuario.GetInstance().Nick;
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
				// A label still showing the localized placeholder text is treated the same as an
				// empty name.
				MostrarNombreErroneo(Language.Get("GS_NO_NAME_ERROR", "GESTION"));
				return;
			}
			
			if (textoNombre.text.Length < 4)
			{
				// A three-letter name such as "abc" stops here, because the minimum is 4.
				MostrarNombreErroneo(string.Format(Language.Get("GS_MIN_NAME_LENGTH_ERROR", "GESTION"), 4));
				return;
			}
			
			foreach(string textoNoPermitido in textosNoPermitidos)
			{
				// Example: "Mi.Com" lowercases to "mi.com", matches ".com", and the error names
				// that fragment.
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
			
			yield return new WaitForSeconds(0.5f);

			
			// The nick is stored lowercased, so "Pepe" is saved as "pepe".
			Usuario.GetInstance().Nick = this.textoNombre.text.ToLower();
			Usuario.GetInstance().Skin = this.selectorAvatar.IdAvatarActual;
			
			Desactivar();
		}
				
		private void MostrarNombreErroneo(string texto)
		{
			this.textoError.text = texto;
			this.oIconoErrorNombre.SetActive(true);
			// The red tint stays until OnInputPress restores the original colour.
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
