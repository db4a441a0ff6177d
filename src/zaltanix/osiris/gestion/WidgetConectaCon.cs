/*
 * Lets the player link the account to Facebook or to the device's native social service from a
 * login screen. Start paints each button frame according to whether that service is already
 * initialized, and shows the buttons that suit the platform. Every connect method first shows a
 * wait popup and sets a flag on InicializacionGestion. It then hands five callbacks to
 * LoginGeneral, in the order plain link, load account, overwrite link, cancel and error. The
 * native-social callbacks run the Facebook ones and then set GameConfig.EnlazadoNativo.
 */
using UnityEngine;
using zaltanix.util;
using zaltanix.osiris.gestion;

namespace zaltanix.osiris.gestion
{
	public class WidgetConectaCon : zaltanix.util.MonoBehaviour {
		public UIGrid grid;
		public GameObject oBotonFacebook;
		public UISprite marcoBotonFacebook;
		public GameObject oBotonGameCenter;
		public UISprite marcoBotonGameCenter;
		public GameObject oBotonGameCircle;
		public UISprite marcoBotonGameCircle;
		public GameObject oBotonGooglePlay;
		public UISprite marcoBotonGooglePlay;

		/// <summary>
		/// Frame sprite for a service that is already initialized; the other constant marks one not
		/// yet started.
		/// </summary>
		private const string SPRITE_PLATAFORMA_SOCIAL_INICIADA = "cuadro_tecnologia_2";
		private const string SPRITE_PLATFORMA_SOCIAL_POR_INICIAR = "cuadro_boton_sombra";
		
		public MenuLogin menuLogin;
		public PopupEspera popupEspera;
		
		// Use this for initialization
		void Start () 
		{
			// Frames are painted before the buttons are activated. Facebook is shown on every
			// platform, Game Center only on iOS and Google Play only on Android.
			RefrescarBotones();
			oBotonFacebook.SetActive(true);
			if(Plataforma.GetPlataforma() == Plataforma.PLATAFORMA.IOS)
			{
				oBotonGameCenter.SetActive(true);
			}
			if(Plataforma.GetPlataforma() == Plataforma.PLATAFORMA.ANDROID)
			{
				oBotonGooglePlay.SetActive(true);
			}
			
			// Lays out the grid again once the set of active buttons is decided.
			grid.Reposition();
		}
		
		private void RefrescarBotones()
		{
			if(FacebookApi.GetInstance().GetIniciadoFacebook())
			{
				marcoBotonFacebook.spriteName = SPRITE_PLATAFORMA_SOCIAL_INICIADA;
			}else{
				marcoBotonFacebook.spriteName = SPRITE_PLATFORMA_SOCIAL_POR_INICIAR;
			}

			// One native-social flag drives the Game Center, Game Circle and Google Play frames
			// together, including frames of buttons that stay hidden.
			if(SocialApi.GetInstance().GetIniciadoNativo())
			{
				marcoBotonGameCenter.spriteName = SPRITE_PLATAFORMA_SOCIAL_INICIADA;
				marcoBotonGameCircle.spriteName = SPRITE_PLATAFORMA_SOCIAL_INICIADA;
				marcoBotonGooglePlay.spriteName = SPRITE_PLATAFORMA_SOCIAL_INICIADA;
			}else{
				marcoBotonGameCenter.spriteName = SPRITE_PLATFORMA_SOCIAL_POR_INICIAR;
				marcoBotonGameCircle.spriteName = SPRITE_PLATFORMA_SOCIAL_POR_INICIAR;
				marcoBotonGooglePlay.spriteName = SPRITE_PLATFORMA_SOCIAL_POR_INICIAR;
			}
		}
		
		public void ConectarConFacebook()
		{
			Debug.Log("ConectarConFacebook");
			PrepararEspera();
			// LoginGeneral chooses which callback to invoke. The three OnAceptar delegates are
			// plain link, load account and overwrite link, and the two OnCancelar delegates are
			// cancel and error.
			LoginGeneral.GetInstance().LoginFacebook(
				new PopupConfirmacionSimple.OnAceptar(OnLinkadoNormalFacebook),
				new PopupConfirmacionSimple.OnAceptar(OnCargarCuentaFacebook),
				new PopupConfirmacionSimple.OnAceptar(OnMachacarLinkFacebook),
				new PopupConfirmacionSimple.OnCancelar(OnLinkadoCancelado),
				new PopupConfirmacionSimple.OnCancelar(OnErrorLinkado));
		}
		
		public void ConectarConGameCenter()
		{
			Debug.Log("ConectarConGameCenter");
			PrepararEspera();
			// Same flow as Facebook but with the native handlers. Game Circle and Google Play
			// below differ only in the platform value passed.
			LoginGeneral.GetInstance().ConectarConSocialNativo(Plataforma.PLATAFORMA_SOCIAL.GAMECENTER,
				new PopupConfirmacionSimple.OnAceptar(OnLinkadoNormalSocial),
				new PopupConfirmacionSimple.OnAceptar(OnCargarCuentaSocial),
				new PopupConfirmacionSimple.OnAceptar(OnMachacarLinkSocial),
				new PopupConfirmacionSimple.OnCancelar(OnLinkadoCancelado),
				new PopupConfirmacionSimple.OnCancelar(OnErrorLinkado));
		}
		
		public void ConectarConGameCircle()
		{
			Debug.Log("ConectarConGameCircle");
			PrepararEspera();
			LoginGeneral.GetInstance().ConectarConSocialNativo(Plataforma.PLATAFORMA_SOCIAL.GAMECIRCLE,
				new PopupConfirmacionSimple.OnAceptar(OnLinkadoNormalSocial),
				new PopupConfirmacionSimple.OnAceptar(OnCargarCuentaSocial),
				new PopupConfirmacionSimple.OnAceptar(OnMachacarLinkSocial),
				new PopupConfirmacionSimple.OnCancelar(OnLinkadoCancelado),
				new PopupConfirmacionSimple.OnCancelar(OnErrorLinkado));
		}
		
		public void ConectarConGooglePlay()
		{
			Debug.Log("ConectarConGooglePlay");
			PrepararEspera();
			LoginGeneral.GetInstance().ConectarConSocialNativo(Plataforma.PLATAFORMA_SOCIAL.GOOGLEPLAY,
				new PopupConfirmacionSimple.OnAceptar(OnLinkadoNormalSocial),
				new PopupConfirmacionSimple.OnAceptar(OnCargarCuentaSocial),
				new PopupConfirmacionSimple.OnAceptar(OnMachacarLinkSocial),
				new PopupConfirmacionSimple.OnCancelar(OnLinkadoCancelado),
				new PopupConfirmacionSimple.OnCancelar(OnErrorLinkado));
		}
		
		//Funciones comunes
		
		private void PrepararEspera()
		{
			// The flag stays set while a link is pending and is cleared by AcabarEspera or
			// OnErrorLinkado; the instance may be absent, so each access checks for null.
			if(InicializacionGestion.GetInstance() != null)
			{
				InicializacionGestion.GetInstance().noReiniciarAlVolver = true;
			}
			popupEspera.ActivarEspera(Language.Get("GS_LINKING_ACCOUNT", "GESTION"));
		}
		
		private void AcabarEspera()
		{
			// Closes the popup first and then clears the flag, undoing PrepararEspera in reverse
			// order.
			popupEspera.Cerrar();
			if(InicializacionGestion.GetInstance() != null)
			{
				InicializacionGestion.GetInstance().noReiniciarAlVolver = false;
			}
		}
		
		/// <summary>
		/// Clears the flag but keeps a popup open. It turns a visible wait popup into the error, or
		/// opens a new error popup if none is showing.
		/// </summary>
		private void OnErrorLinkado()
		{
			Debug.Log("OnErrorLinkado");
			if(InicializacionGestion.GetInstance() != null)
			{
				InicializacionGestion.GetInstance().noReiniciarAlVolver = false;
			}
			string msg = Language.Get("GS_LINK_ACCOUNT_ERROR_MESSAGE", "GESTION");
			bool funcionando = true;
			if(popupEspera.EstaMostrandose)
			{
				popupEspera.MostrarError(msg, funcionando);
			}
			else
			{
				popupEspera.ActivarError(msg, funcionando);
			}
		}
		
		private void OnLinkadoCancelado()
		{
			Debug.Log("OnLinkadoCancelado");
			AcabarEspera();
		}
		
		private void OnLinkadoNormalFacebook()
		{
			Debug.Log("OnLinkadoNormalFacebook");
			RefrescarBotones();
			AcabarEspera();
		}
		
		/// <summary>
		/// Runs the Facebook handler first, so a native link refreshes the frames and closes the
		/// wait popup the same way, and then records the native link.
		/// </summary>
		private void OnLinkadoNormalSocial()
		{
			Debug.Log("OnLinkadoNormalSocial");
			OnLinkadoNormalFacebook();
			GameConfig.EnlazadoNativo = true;
		}
		
		private void OnCargarCuentaFacebook()
		{
			Debug.Log("OnCargarCuentaFacebook");
			// Unlike a plain link, loading an account first resets the local account data and, at
			// the end, closes the login menu.
			LoginGeneral.GetInstance().ReiniciarDatosCuenta();
			RefrescarBotones();
			AcabarEspera();
			menuLogin.Desactivar();
		}
		
		private void OnCargarCuentaSocial()
		{
			Debug.Log("OnCargarCuentaSocial");
			OnCargarCuentaFacebook();
			GameConfig.EnlazadoNativo = true;
		}
		
		private void OnMachacarLinkFacebook()
		{
			Debug.Log("OnMachacarLinkFacebook");
			RefrescarBotones();
			AcabarEspera();
		}
		
		private void OnMachacarLinkSocial()
		{
			Debug.Log("OnMachacarLinkSocial");
			OnMachacarLinkFacebook();
			GameConfig.EnlazadoNativo = true;
		}
	}
}
