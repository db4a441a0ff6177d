/*
 * Shows a rate-the-game prompt only after the tutorial is finished and login is complete, at most
 * once every seven days, and never again once the player declines. Activar makes the decision,
 * saves the show date in PlayerPrefs and starts a coroutine that blocks clicks, waits 1.5 s, then
 * opens the popup with every tween reset and replayed. Closing plays tweenFin and fades the click
 * blocker back. OnPopupTweenFinished then hides everything once the blocker's alpha is no longer
 * 1.
 */
using System;
using System.Collections;
using zaltanix.osiris.almacen;
using zaltanix.util;
using UnityEngine;

namespace zaltanix.osiris.gestion
{

	public class PopupValorarJuego : zaltanix.util.MonoBehaviour
	{
		private const string KEY_FECHA_ULTIMO_MOSTRADO		= "PopupValorarJuego_FechaUltimoMostrado";
		
		
		/// <summary>
		/// Static, so it survives scene loads within one run. The first Activar that passes the
		/// tutorial and opt-out checks only clears it.
		/// </summary>
		private static bool sesionNueva = true;
		
		private const string KEY_SEGUIR_MOSTRANDO = "PopupValorarJuego_SeguirMostrando";
		
		public GameObject oContenedor;
		
		public UIWidget bloqueoClicks;
		public TweenAlpha tweenBloqueoClicks;
		
		public TweenAlpha tweenFin;
		
		public UILabel titulo;
		public UILabel subtitulo;
		
		public UILabel textoBotonSi;
		public UILabel textoBotonLuego;
		public UILabel textoBotonNo;
		
		public TweenPosition tweenPositionFondoAzul;
		public TweenAlpha tweenAlphaTitulo;
		public TweenScale tweenScaleTitulo;
		public TweenAlpha tweenAlphaSubtitulo;
		public TweenScale tweenScaleSubtitulo;
		public TweenScale tweenScaleBotonSi;
		public TweenScale tweenScaleBotonLuego;
		public TweenScale tweenScaleBotonNo;
		public TweenScale tweenScaleEstrella1;
		public TweenScale tweenScaleEstrella2;
		public TweenScale tweenScaleEstrella3;
		public TweenScale tweenScaleEstrella4;
		public TweenScale tweenScaleEstrella5;
		
		public PopupEnviarFeedback popupEnviarFeedback;
		
		private bool estaMostrandose = false;
		private UIPanel panel;
		private JugadorControlador jugador;
		private CamaraMovimiento camaraMovimiento;
		
		public bool EstaMostrandose
		{
			get
			{
				return estaMostrandose;
			}
		}
		
		
		private DateTime FechaUltimoMostrado
		{
			get
			{
				// With no saved date, returns the server reference date minus 15 days, so the
				// 7-day gap is met whenever the current date is not before the reference.
				if(!PlayerPrefs.HasKey(KEY_FECHA_ULTIMO_MOSTRADO))
					return GameConfig.fechaReferenciaServidor.Subtract(new TimeSpan(15,0,0,0));
				return DateTime.Parse(PlayerPrefs.GetString(KEY_FECHA_ULTIMO_MOSTRADO));
			}
			set
			{
				// Written with DateTime.ToString and read back with DateTime.Parse, both using the
				// current culture.
				PlayerPrefs.SetString(KEY_FECHA_ULTIMO_MOSTRADO, value.ToString());
			}
		}
		
		private bool SeguirMostrando
		{
			get
			{
				// Defaults to true until Rechazar stores false.
				return PlayerPrefsX.GetBool(KEY_SEGUIR_MOSTRANDO,true);
			}
			set
			{
				PlayerPrefsX.SetBool(KEY_SEGUIR_MOSTRANDO,value);
			}
		}
		
		void Start()
		{
			panel = GetComponent<UIPanel>();
			panel.enabled = false;
			oContenedor.SetActive(false);
			
			titulo.text = Language.Get("GS_RATE_GAME_POPUP_TITLE","GESTION");
			subtitulo.text = Language.Get("GS_RATE_GAME_POPUP_SUBTITLE","GESTION");
			textoBotonSi.text = Language.Get("GS_RATE_GAME_POPUP_BUTTON_YES","GESTION");
			textoBotonLuego.text = Language.Get("GS_RATE_GAME_POPUP_BUTTON_LATER","GESTION");
			textoBotonNo.text = Language.Get("GS_RATE_GAME_POPUP_BUTTON_NO","GESTION");
		}
		
		public void Activar()
		{
			if(estaMostrandose || !TutorialControlador.TutorialAcabado)
				return;
			
			if(!SeguirMostrando)
				return;
			
			if(sesionNueva)
			{
				sesionNueva = false;
				return;
			}
			
			if(GeneralConfig.loginCompletado)
			{
				// The cast truncates whole days: a 6.9-day gap gives 6 and waits, while 7.0 or
				// more shows the prompt. The date is saved before the delay, so the next show
				// comes at least 7 days later.
				int diasDesdeUltimoMostrado = (int)GameConfig.GetFechaActual().Subtract(FechaUltimoMostrado).TotalDays;
				if(diasDesdeUltimoMostrado >= 7) {
					FechaUltimoMostrado = GameConfig.GetFechaActual();
					StartCoroutine("EsperaYActivaAhora");
				}
			}
		}
		
		IEnumerator EsperaYActivaAhora()
		{
			// Setting estaMostrandose first makes further Activar calls return during the 1.5 s
			// delay. The blocker is shown with its fade reset.
			MarcarComoMostrandose();
			yield return new WaitForSeconds(1.5f);
			ActivarAhora();
		}
		
		private void MarcarComoMostrandose()
		{
			estaMostrandose = true;
			panel.enabled = true;
			bloqueoClicks.cachedGameObject.SetActive(true);
			tweenBloqueoClicks.ResetToBeginning();
		}
		
		private void ActivarAhora()
		{
			MarcarComoMostrandose();
			
			oContenedor.SetActive(true);
			
			GestionBotonAtras.Instance.Apilar(Desactivar);
			
			if(jugador == null)
			{
				jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
				camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<CamaraMovimiento>();
			}
			jugador.vista.OnPopupMostrado();
			camaraMovimiento.SendMessage("OnDisable");
			
			tweenFin.ResetToBeginning();
			tweenPositionFondoAzul.ResetToBeginning();
			tweenAlphaTitulo.ResetToBeginning();
			tweenScaleTitulo.ResetToBeginning();
			tweenAlphaSubtitulo.ResetToBeginning();
			tweenScaleSubtitulo.ResetToBeginning();
			tweenScaleBotonSi.ResetToBeginning();
			tweenScaleBotonLuego.ResetToBeginning();
			tweenScaleBotonNo.ResetToBeginning();
			
			tweenScaleEstrella1.ResetToBeginning();
			tweenScaleEstrella2.ResetToBeginning();
			tweenScaleEstrella3.ResetToBeginning();
			tweenScaleEstrella4.ResetToBeginning();
			tweenScaleEstrella5.ResetToBeginning();
			
			
			tweenBloqueoClicks.PlayForward();
			tweenPositionFondoAzul.PlayForward();
			tweenAlphaTitulo.PlayForward();
			tweenScaleTitulo.PlayForward();
			tweenAlphaSubtitulo.PlayForward();
			tweenScaleSubtitulo.PlayForward();
			tweenScaleBotonSi.PlayForward();
			tweenScaleBotonLuego.PlayForward();
			tweenScaleBotonNo.PlayForward();
			
			tweenScaleEstrella1.PlayForward();
			tweenScaleEstrella2.PlayForward();
			tweenScaleEstrella3.PlayForward();
			tweenScaleEstrella4.PlayForward();
			tweenScaleEstrella5.PlayForward();
		}
		
		private void Desactivar()
		{
			// tweenFin runs forward while the blocker fades backwards. OnPopupTweenFinished tells
			// closing from opening by the blocker's alpha.
			tweenFin.PlayForward();
			tweenBloqueoClicks.PlayReverse();
		}
		
		public void Cerrar()
		{
			Debug.Log("Cerrar");
			GestionBotonAtras.Instance.Desapilar();
			Desactivar();
		}
		
		public void OnPopupTweenFinished()
		{
			// After opening, alpha reaches 1 and nothing is hidden. After the reverse fade it ends
			// below 1, so the popup, the blocker and the camera pause are cleared.
			if(!Mathf.Approximately(bloqueoClicks.alpha,1f))
			{
				estaMostrandose = false;
				panel.enabled = false;
				oContenedor.SetActive(false);
				
				bloqueoClicks.cachedGameObject.SetActive(false);
				
				// jugador is set in ActivarAhora, which always runs before the popup can close.
				jugador.vista.OnPopupOcultado();
				if(!jugador.vista.MostrandoPopup)
					camaraMovimiento.SendMessage("OnEnable");
			}
		}
		
		public void Rechazar()
		{
			Debug.Log("Rechazar");
			
			// Declining is permanent: from now on, Activar returns early.
			SeguirMostrando = false;
			
			Cerrar();
			
			//Reportar feedback.
			popupEnviarFeedback.Activar();
		}
		
		public void MostrarLuego()
		{
			Debug.Log("MostrarLuego");
			
			// Closes first, then starts the tutorial through InicializacionGestion, the same as
			// Valorar.
			Cerrar();
			
			//Iniciar tutorial.
			InicializacionGestion.GetInstance().IniciarTutorial();
		}
		
		public void Valorar()
		{
			Debug.Log("Valorar");
			
			NotificacionRatearJuego.RatearAhora();
			
			Cerrar();
			
			//Iniciar tutorial.
			InicializacionGestion.GetInstance().IniciarTutorial();
		}
	}
}
