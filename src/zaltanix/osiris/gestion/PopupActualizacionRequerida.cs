/*
 * Shows a blocking update popup when the newest version reported by the game config is higher than
 * a fixed value in the code. Start hides the panel and fills in the title and button texts.
 * ComprobarVersion runs on every resume from pause and calls Activar, which opens the popup, uses
 * the tutorial's left avatar to show an explanation, and raises the tutorial's parent panel.
 * Desactivar restores that panel's depth and plays the tween backwards. OnPopupTweenFinished hides
 * everything only after that reverse tween.
 */
using UnityEngine;

using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
	public class PopupActualizacionRequerida : zaltanix.util.MonoBehaviour
	{	
		public GameObject oContenedor;
		public TweenPosition tween;
		public UILabel titulo;
		public UILabel textoBotonActualizar;
		public GameObject oBloqueoClicks;

		private bool estaMostrandose;
		private UIPanel panel;
		/// <summary>
		/// Saved by Activar and restored by Desactivar; a second Activar without a Desactivar in
		/// between would store 9900 here and lose the real depth.
		/// </summary>
		private int depthOriginalPanelTutorial;

		public bool EstaMostrandose {
			get {
				return estaMostrandose;
			}
		}

		private void Start()
		{
			panel					= GetComponent<UIPanel>();
			panel.enabled			= false;
			oContenedor.SetActive(false);
			// The format "#.0#" shows one or two decimals: 3.5 becomes "3.5" and 3.25 stays
			// "3.25"; the optional leading digit turns 0.5 into ".5".
			titulo.text = "UPDATE " + GameConfig.GetVersionMasReciente().ToString("#.0#");
			textoBotonActualizar.text		= Language.Get("GS_UPDATE", "GESTION");
		}

		public void Activar()
		{
			estaMostrandose	= true;
			panel.enabled	= true;
			oContenedor.SetActive(true);
			UISprite sprite = UITutorial._instance.animacionAvatarIzquierda.GetComponent<UISprite>();
			sprite.spriteName	= "soldado_tutorial_base";
			sprite.MakePixelPerfect();

			UITutorial._instance.BaseExpresionIzquierda		= "soldado_tutorial_expresion_";
			UITutorial._instance.expresionAvatarIzquierda.spriteName	= UITutorial._instance.BaseExpresionIzquierda + 2;
			UITutorial._instance.expresionAvatarIzquierda.MakePixelPerfect();
			UITutorial._instance.MostrarAvatarIzquierda(Language.Get("GS_UPDATE_EXPLANATION", "GESTION"), 2);

			UIPanel parentPanel		= UITutorial._instance.transform.parent.GetComponent<UIPanel>();
			depthOriginalPanelTutorial	= parentPanel.depth;
			// Puts the tutorial panel, and the avatar explanation in it, above the other panels
			// while the popup is shown.
			parentPanel.depth		= 9900;

			oBloqueoClicks.SetActive(true);
			tween.PlayForward();
		}

		public void Desactivar()
		{	
			UITutorial._instance.OcultarAvatarIzquierda();
			UIPanel parentPanel		= UITutorial._instance.transform.parent.GetComponent<UIPanel>();
			parentPanel.depth		= depthOriginalPanelTutorial;
			oBloqueoClicks.SetActive(false);
			tween.PlayReverse();
		}

		public void OnPopupTweenFinished() {
			// Activar turns the blocker on and Desactivar turns it off, so an inactive blocker
			// means the tween that just ended was the closing one.
			if (!oBloqueoClicks.activeSelf) {
				estaMostrandose	= false;
				panel.enabled	= false;
				oContenedor.SetActive(false);
			}
		}

		private void OnApplicationPause(bool paused)
		{
			// Checks only when the application resumes, not when it pauses.
			if (!paused) {
				ComprobarVersion();
			}
		}
		
		public void ComprobarVersion()
		{
			Debug.Log("ComprobarVersion");
			float versionMasReciente = GameConfig.GetVersionMasReciente();
			// A strict float comparison: a newest version of 3.2 opens the popup, while 3.1 or
			// lower leaves it hidden.
			if (3.1f < versionMasReciente) {
				Activar();
			}
		}

		private void Actualizar()
		{
			Debug.Log("Actualizar");
			// Android and iOS open a store page; web and standalone do nothing; any other platform
			// fails the assertion.
			switch (Plataforma.GetPlataforma()) {
			case Plataforma.PLATAFORMA.ANDROID:
				Application.OpenURL("market://details?id=com.zaltanix.empiresofsand");
				break;
			case Plataforma.PLATAFORMA.IOS:
				Application.OpenURL("itms-apps://itunes.apple.com/app/empires-of-sand/idAPP_STORE_ID");
				break;
			case Plataforma.PLATAFORMA.WEB:
			case Plataforma.PLATAFORMA.STANDALONE:
				break;
			default:
				DebugExtra.ASSERT(false, "No esta configurado el rateo del juego para la plataforma " + Plataforma.GetPlataforma().ToString());
				break;
			}
		}
	}
}
