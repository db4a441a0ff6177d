using UnityEngine;
using System.Collections;

namespace zaltanix.osiris.gestion
{
	/// <summary>
	/// Feedback popup. It blocks clicks, pauses camera movement and registers with the back-button
	/// stack while shown. It hides only after the blocker has faded to zero.
	/// </summary>
	public class PopupEnviarFeedback : zaltanix.util.MonoBehaviour
	{
		public GameObject oContenedor = null;
		public UIWidget bloqueoClicks = null;
		public TweenAlpha tweenBloqueoClicks = null;
		public UILabel textoBocadillo = null;
		public UILabel textoBotonSi = null;
		public UILabel textoBotonNo = null;
		public TweenPosition tweenPositionAvatar = null;
		public TweenAlpha tweenAlphaBocadillo = null;
		public PopupEspera popupEspera = null;
		
		private bool estaMostrandose = false; 
		public bool EstaMostrandose
		{
			get{ return estaMostrandose;}	
		}
		
		private UIPanel panel = null;
		
		private JugadorControlador jugador = null;
		private zaltanix.util.CamaraMovimiento camaraMovimiento = null;
		
		void Start ()
		{
			panel = GetComponent<UIPanel>();
			panel.enabled = false;
			oContenedor.SetActive(false);
			
			// Traducimos 
			textoBotonSi.text = Language.Get("GS_SEND_FEEDBACK_POPUP_BUTTON_YES", "GESTION");
			textoBotonNo.text = Language.Get("GS_SEND_FEEDBACK_POPUP_BUTTON_NO", "GESTION");
			textoBocadillo.text = Language.Get("GS_SEND_FEEDBACK_POPUP_TITLE", "GESTION");
		}
		
		public void Activar()
		{
			estaMostrandose = true;
			panel.enabled = true;
			
			// The anchors are bound once, to RootNGUI, so the blocker stretches over the whole UI.
			if(bloqueoClicks.bottomAnchor.target == null)
			{
				Transform rootNGUI = GameObject.Find("RootNGUI").transform;
			
				bloqueoClicks.bottomAnchor.target = rootNGUI;
				bloqueoClicks.topAnchor.target = rootNGUI;
				bloqueoClicks.leftAnchor.target = rootNGUI;
				bloqueoClicks.rightAnchor.target = rootNGUI;
			}
			
			bloqueoClicks.cachedGameObject.SetActive(true);
			oContenedor.SetActive(true);
			
			// The back button calls Desactivar directly. Cerrar pops the stack itself first.
			GestionBotonAtras.Instance.Apilar(Desactivar);
			
			
			if(jugador == null)
			{
				jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
				camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<zaltanix.util.CamaraMovimiento>();
			}
			
			// Avisa al tutorial de que este popup se ha mostrado para no mostrarlo en un mal momento
			jugador.vista.OnPopupMostrado();
			
			// Camera movement is re-enabled in OnPopupTweenFinished only if no other popup is
			// still showing.
			camaraMovimiento.SendMessage("OnDisable");
						
			// Prepara y ejecuta el 'popup aparece' 
			tweenBloqueoClicks.ResetToBeginning();
			tweenPositionAvatar.ResetToBeginning();
			tweenAlphaBocadillo.ResetToBeginning();
			tweenPositionAvatar.PlayForward();
			tweenAlphaBocadillo.PlayForward();
		}
		
		private void Desactivar ()
		{
			// Prepara y ejecuta el 'popup desaparece' 
			tweenPositionAvatar.PlayReverse();
			tweenAlphaBocadillo.PlayReverse();			
			
			// IniciarTutorial is also called again at the end of the reverse tween.
			InicializacionGestion.GetInstance().IniciarTutorial();
		}
		
		public void Cerrar ()
		{
			Debug.Log("Cerrar");
			GestionBotonAtras.Instance.Desapilar();
			Desactivar();			
		}
		
		public void OnBocadilloTweenFinished ()
		{
			Debug.Log("OnBocadilloTweenFinished");
			
			// The tween fires at the end of both directions. Only when the avatar is back at its
			// from position, after the reverse, does the blocker fade and the tutorial start.
			if(Mathf.Approximately(tweenPositionAvatar.cachedTransform.localPosition.x, tweenPositionAvatar.from.x))
			{
				tweenBloqueoClicks.PlayForward();
				InicializacionGestion.GetInstance().IniciarTutorial();
			}
		}
		
		public void OnPopupTweenFinished()
		{
			// This fires for every blocker tween end. The popup is torn down only once alpha has
			// reached 0.
			if(Mathf.Approximately(bloqueoClicks.alpha, 0))
			{
				estaMostrandose = false;
				panel.enabled = false;
				oContenedor.SetActive(false);
				bloqueoClicks.cachedGameObject.SetActive(false);
				
				// Avisa al tutorial de que este popup se ha ocultado
				jugador.vista.OnPopupOcultado();
				if(!jugador.vista.MostrandoPopup)
				{
					camaraMovimiento.SendMessage ("OnEnable");
				}
			}	
		}
		
		public void EnviarFeedback ()
		{
			Debug.Log("EnviarFeedback");
			StartCoroutine("EsperaYEnviaFeedback");
		}
		
		IEnumerator EsperaYEnviaFeedback ()
		{
			// Activa la pantalla de espera para que el usuario sepa que debe esperar a que aparezca el emailComposer
			popupEspera.ActivarEspera(Language.Get("GS_LOADING", "GESTION"));
			
			// Hacemos una pequeña pausa para que se cargue la animación de espera y de lea el mensaje.
			yield return new WaitForSeconds(.5f);
			
			// Personalizamos los campos del email
			string titulo = Language.Get("GS_FEEDBACK_EMAIL_TITLE", "GESTION");
			string cuerpo = string.Empty;
			
			// Lanzamos el emailComposer con los campos personalizados
			EtceteraAndroid.showEmailComposer("contact@studio.example", titulo, cuerpo, false);
			
			// Espera a que aparezca el email para cerrarse el popup
			yield return new WaitForSeconds(3);
			
			// The 3 s wait gives the email composer time to appear before the popup and the wait
			// screen close.
			Cerrar ();
			popupEspera.Cerrar();
		}
	}
}
