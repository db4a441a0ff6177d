/*
 * Shows a popup that offers 20 free gems, plays a staged reveal, and claims the gems with a server
 * request. Activar sets the texts, blocks clicks and camera panning, and pushes Desactivar onto
 * the back-button stack before starting AnimarActivacion. The two Finished handlers then reveal
 * the icon and claim button, and after that the effect and the avatar. Cobrar starts the claim
 * coroutine, which closes the popup before the request's result arrives. OnPopupTweenFinished
 * undoes Activar's setup once the closing fade ends.
 */
using UnityEngine;
using System.Collections;

namespace zaltanix.osiris.gestion
{
	public class PopupGemasGratis : zaltanix.util.MonoBehaviour
	{
		public GameObject oContenedor;
		public UIWidget bloqueoClicks;
		public UILabel textoDescripcion;
		public UILabel textoGemas;
		public UILabel textoBotonCobrar;
		public TweenPosition animacionAvatarIzquierda;
		public TweenAlpha animacionBocadilloIzquierda;
		public UILabel textoBocadilloIzquierda;
		public TweenAlpha tweenBloqueoClicks;
		public TweenAlpha tweenFin;
		public UIPlayTween playTweenWidgetSuperior;
		public TweenScale tweenIcono;
		public TweenAlpha tweenBotonCobrar;
		public GameObject efectoIcono;
		
		/// <summary>
		/// Set by Activar and cleared only in OnPopupTweenFinished, so it stays true while the
		/// popup fades out.
		/// </summary>
		private bool estaMostrandose = false;
		private UIPanel panel;
		private JugadorControlador jugador;
		private zaltanix.util.CamaraMovimiento camaraMovimiento;
		
		public bool EstaMostrandose
		{
			get { return estaMostrandose; }
		}
		
		void Start()
		{
			panel = GetComponent<UIPanel>();
			panel.enabled = false;
			oContenedor.SetActive(false);
			efectoIcono.SetActive(false);
		}
		
		public void Activar()
		{
			estaMostrandose = true;
			panel.enabled = true;
			// The blocker is anchored to RootNGUI on the first activation only. An unset bottom
			// anchor serves as the "not yet anchored" marker.
			if (bloqueoClicks.bottomAnchor.target == null)
			{
				Transform aTransform = GameObject.Find("RootNGUI").transform;
				bloqueoClicks.bottomAnchor.target = aTransform;
				bloqueoClicks.topAnchor.target = aTransform;
				bloqueoClicks.leftAnchor.target = aTransform;
				bloqueoClicks.rightAnchor.target = aTransform;
			}
			bloqueoClicks.cachedGameObject.SetActive(true);
			
			oContenedor.SetActive(true);
			GestionBotonAtras.Instance.Apilar(Desactivar);
			// Both objects are found by name once and cached, so they must exist in the scene the
			// first time the popup opens.
			if (jugador == null)
			{
				jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
				camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<zaltanix.util.CamaraMovimiento>();
			}
			jugador.vista.OnPopupMostrado();
			
			// Camera panning stops while the popup is up. OnPopupTweenFinished sends OnEnable
			// again only if the player view reports no popup still showing.
			camaraMovimiento.SendMessage("OnDisable");
			
			textoDescripcion.text = Language.Get("GS_COME_BACK_GEMS_POPUP_DESCRIPTION", "GESTION");
			textoBotonCobrar.text = Language.Get("GS_COME_BACK_GEMS_POPUP_CLAIM_BUTTON_TEXT", "GESTION");
			textoBocadilloIzquierda.text = Language.Get("GS_COME_BACK_GEMS_POPUP_HORUS_TEXT", "GESTION");
			// The shown amount matches the 20 gems that PedirPromoGemas7Dias sends in its request,
			// so change both together.
			textoGemas.text = (20).ToString();
			
			StartCoroutine("AnimarActivacion");
		}
		
		private IEnumerator AnimarActivacion()
		{
			playTweenWidgetSuperior.gameObject.SetActive(false);
			tweenIcono.gameObject.SetActive(false);
			tweenBotonCobrar.gameObject.SetActive(false);
			
			tweenFin.ResetToBeginning();
			tweenBloqueoClicks.ResetToBeginning();
			animacionAvatarIzquierda.ResetToBeginning();
			animacionBocadilloIzquierda.ResetToBeginning();
			
			// After 1.5 s the blocker fade plays. Only after its full duration does the top widget
			// appear and play.
			yield return new WaitForSeconds(1.5f);

			tweenBloqueoClicks.PlayForward();
			
			yield return new WaitForSeconds(tweenBloqueoClicks.duration);
			
			playTweenWidgetSuperior.gameObject.SetActive(true);
			playTweenWidgetSuperior.Play(true);
		}
		
		public void Desactivar()
		{
			tweenFin.PlayForward();
			tweenBloqueoClicks.PlayReverse();
			efectoIcono.SetActive(false);
			InicializacionGestion.GetInstance().IniciarPopupRachaDiaria();
		}
		
		public void Cerrar()
		{
			Debug.Log("Cerrar");
			// Pops the handler that Activar pushed, so it does not stay on the back-button stack
			// after the popup closes.
			GestionBotonAtras.Instance.Desapilar();
			Desactivar();
		}
		
		public void OnPopupTweenFinished()
		{
			Debug.LogWarning("OnPopupTweenFinished");
			// A tween ending while the blocker's alpha is 1 is ignored. Any other alpha is taken
			// as the close finishing, and Activar's setup is undone.
			if (!Mathf.Approximately(bloqueoClicks.alpha, 1f)) //Cerrándose
			{
				estaMostrandose = false;
				panel.enabled = false;
				oContenedor.SetActive(false);
				bloqueoClicks.cachedGameObject.SetActive(false);
				jugador.vista.OnPopupOcultado();
				
				if (!jugador.vista.MostrandoPopup)
				{
					camaraMovimiento.SendMessage("OnEnable");
				}
			}
		}
		
		public void OnPlayTweenWidgetSuperiorFinished()
		{
			// This is the second reveal stage. The icon and claim button, which AnimarActivacion
			// hid, are shown and their tweens replayed from the start.
			tweenIcono.gameObject.SetActive(true);
			tweenIcono.ResetToBeginning();
			tweenIcono.PlayForward();
			
			tweenBotonCobrar.gameObject.SetActive(true);
			tweenBotonCobrar.ResetToBeginning();
			tweenBotonCobrar.PlayForward();
		}
		
		public void OnTweenCobrarFinished()
		{
			efectoIcono.SetActive(true);
			DoAnimacionAvatar();
		}
		
		
		private void DoAnimacionAvatar()
		{
			animacionAvatarIzquierda.PlayForward();
			animacionBocadilloIzquierda.PlayForward();
		}
		
		public void Cobrar()
		{
			StartCoroutine("PedirPromoGemas7Dias");
		}
		
		private IEnumerator PedirPromoGemas7Dias()
		{
			int gemas = 20;
			PeticionGeneral peticion = new PeticionGeneral(PeticionGeneral.PETICION_GENERAL_ACCION.GET_PROMO_7_DAYS, gemas.ToString());
			
			float porcentaje = 1.0f;
			// Flying gem icons toward the premium counter launch only if PopupTiendaGeneral is in
			// the scene. The claim goes ahead either way.
			GameObject oPopupTiendaGeneral = GameObject.Find("PopupTiendaGeneral");
			if (oPopupTiendaGeneral != null)
			{
				PopupTiendaGeneral popupTiendaGeneral = oPopupTiendaGeneral.GetComponent<PopupTiendaGeneral>();
				popupTiendaGeneral.CrearIconosVoladores(gemas, porcentaje, EdificioModelo.Mina.NADA, jugador.vista.iconoMonedaPremium.cachedTransform.position, "icono_gema");
			}
			
			// The flag is cleared and the popup closed before the server answers.
			zaltanix.osiris.almacen.GeneralConfig.recibirGemasVueltaAlJuego = false;
			
			Cerrar();
			
			yield return StartCoroutine(peticion.WaitEjecucion());

			// A failed request is not retried: an error sound plays and the scene restarts.
			if (!peticion.resultadoOk)
			{
				Debug.Log("Fallo en el envio de la peticion para iniciar la subida de tier del edificio");

				zaltanix.util.AudioCollection._instance.Play("gui_error");
				InicializacionGestion.GetInstance().ReiniciarEscena();
				yield break;
			}
		}

	}
}
