/*
 * Popup that offers to pay for missing resources with gems. Activar stores the missing amount and
 * the callback, shows the panel and click blocker, and registers Desactivar on the back-button
 * stack. It then tells the player view a popup is open, stops camera movement and slides the popup
 * in. Cerrar pops the back stack and reverses these steps. The panel and container are hidden only
 * when the reverse tween reports through OnPopupTweenFinished. Pagar hands the missing amount to
 * the callback but does not close the popup.
 */
using UnityEngine;

using zaltanix.util;

namespace zaltanix.osiris.gestion {
	public class PopupPagarGemas : zaltanix.util.MonoBehaviour {
		public GameObject oContenedor;
		public TweenPosition tween;
		public UILabel titulo;
		public UILabel textoDescripcion;
		public UIWidget bloqueoClicks;
		public UILabel textoPrecio;
		/// <summary>
		/// Callback
		/// </summary>
		public delegate void OnPagar(int recursosQueFaltan);
		
		public bool EstaMostrandose {
			get{ return estaMostrandose; }
		}
		private bool estaMostrandose;
		private OnPagar onPagar;
		private UIPanel panel;
		private JugadorControlador jugador;
		private CamaraMovimiento camaraMovimiento;
		private int recursosQueFaltan;
		
		private string textoOriginalTitulo;
		private string textoOriginalDescripcion;

		
		void Start() {
			textoOriginalTitulo = Language.Get("GS_PAY_RESOURCES_WITH_GEMS_POPUP_TITLE","GESTION");
			textoOriginalDescripcion = Language.Get("GS_PAY_RESOURCES_WITH_GEMS_POPUP_DESCRIPTION","GESTION");
			panel = GetComponent<UIPanel>();
			panel.enabled = false;
			oContenedor.SetActive(false);
		}
		
		void OnDestroy() {
			onPagar = null;
		}
		
		/// <summary>
		/// Crea el popup
		/// </summary>
		/// <param name="_recursosQueFaltan">Recursos que faltan</param>
		/// <param name="_gemas">Gemas</param>
		/// <param name="_titulo">Título</param>
		/// <param name="_descripcion">Descripción</param>
		/// <param name="callback">Callback</param>
		public void Activar(int _recursosQueFaltan, int _gemas, string _titulo, string _descripcion, OnPagar callback) {
			recursosQueFaltan = _recursosQueFaltan;
			onPagar = callback;
			
			titulo.text = _titulo;
			textoDescripcion.text = _descripcion;
			
			estaMostrandose = true;
			
			panel.enabled = true;
			// Anchors are set only on the first activation, stretching the click blocker over the
			// RootNGUI root so it covers the screen behind the popup.
			if(bloqueoClicks.bottomAnchor.target == null) {
				Transform tRootNGUI = GameObject.Find("RootNGUI").transform;
				bloqueoClicks.bottomAnchor.target = tRootNGUI;
				bloqueoClicks.topAnchor.target = tRootNGUI;
				bloqueoClicks.leftAnchor.target = tRootNGUI;
				bloqueoClicks.rightAnchor.target = tRootNGUI;
			}
			bloqueoClicks.cachedGameObject.SetActive(true);
			oContenedor.SetActive(true);		
			GestionBotonAtras.Instance.Apilar(Desactivar);
			
			// The player controller and camera are looked up once by object name and then cached
			// for later calls and for Desactivar.
			if(jugador == null) {
				jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
				camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<CamaraMovimiento>();
			}
			jugador.vista.OnPopupMostrado();
			// Invokes the camera's OnDisable handler through SendMessage while the popup is open;
			// Desactivar later sends OnEnable.
			camaraMovimiento.SendMessage("OnDisable");
			
			ActualizarPrecio(_gemas);
			
			tween.PlayForward();
		}
		
		/// <summary>
		/// Formats the gem cost with CalcularPrecioConPuntos. Activar calls it, and it is public so
		/// the price can be changed afterwards.
		/// </summary>
		public void ActualizarPrecio(int _gemas) {
			textoPrecio.text = MiscExtra.CalcularPrecioConPuntos(_gemas);
		}
		
		private void Desactivar() {
			bloqueoClicks.cachedGameObject.SetActive(false);
			tween.PlayReverse();
			
			estaMostrandose = false;
			jugador.vista.OnPopupOcultado();
			// Camera movement returns only if the player view reports no other popup still
			// showing, so stacked popups keep it stopped.
			if(!jugador.vista.MostrandoPopup) {
				camaraMovimiento.SendMessage("OnEnable");
			}
		}
		
		public void Cerrar() {
			Debug.Log("Cerrar");
			GestionBotonAtras.Instance.Desapilar();
			Desactivar();
		}
		
		public void OnPopupTweenFinished() {
			// The tween reports when it finishes in either direction. An inactive blocker marks a
			// reverse play, so only closing hides the panel and container.
			if(!bloqueoClicks.cachedGameObject.activeSelf) {
				panel.enabled = false;
				oContenedor.SetActive(false);
			}
		}
		
		public void Pagar() {
			Debug.Log("PopupPagarGemas Pagar");
			if(onPagar != null) {
				onPagar(recursosQueFaltan);
			}
		}
	}
}
