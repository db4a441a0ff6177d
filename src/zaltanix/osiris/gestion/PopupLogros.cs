using System;
using UnityEngine;
using zaltanix.util;
using zaltanix.osiris.estadisticas;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
	/// <summary>
	/// Achievement list popup with one tab per tier. It pauses camera movement while shown and
	/// routes widget taps to the detail popup.
	/// </summary>
	public class PopupLogros : zaltanix.util.MonoBehaviour
	{
		public bool EstaMostrandose{
			get{ return estaMostrandose; }
		}

		public GameObject oContenedor;
		public TweenPosition tween;
		public UILabel titulo;
		public UILabel textoDescripcion;
		public UIWidget bloqueoClicks;
		
		
		public BotonTierLogro[] botonesTierLogro;
		
		public UIGrid grid;
		public WidgetLogro[] widgetsLogros;
		
		public UIScrollView scrollView;
		
		public PopupLogro popupLogro;
		
		
		private bool estaMostrandose = false;		
		private UIPanel panel;
		private UIPanel scrollViewPanel;
		
		private CamaraMovimiento camaraMovimiento;
		private JugadorControlador jugador;
		
		
		private void Start()
		{
			titulo.text = Language.Get("GS_ACHIEVEMENTS_POPUP_TITLE","GESTION");
			textoDescripcion.text = Language.Get("GS_ACHIEVEMENTS_POPUP_DESCRIPTION","GESTION");
			
			panel = GetComponent<UIPanel>();
			panel.enabled = false;
			oContenedor.SetActive(false);
			
			scrollViewPanel = scrollView.GetComponent<UIPanel>();
			scrollViewPanel.enabled = false;
			
			// Each button index is cast to Logro.TipoTier in Activar, so there must be one button
			// per tier, in enum order.
			DebugExtra.ASSERT(botonesTierLogro.Length == 6, "Tiene que haber el mismo número de BotonTierLogro que tiers de logro");
		}
		
		
		private void OnDestroy(){
			// The static back-reference is cleared so widgets do not call into a destroyed popup.
			WidgetLogro.popupLogros = null;
		}
		
		
		
		
		public void Activar()
		{
			
			estaMostrandose = true;
			panel.enabled = true;
			
			if(bloqueoClicks.bottomAnchor.target == null){
				
				Transform rootNGUI = GameObject.Find("RootNGUI").transform;
				
				bloqueoClicks.bottomAnchor.target = rootNGUI;
				bloqueoClicks.topAnchor.target = rootNGUI;
				bloqueoClicks.leftAnchor.target = rootNGUI;
				bloqueoClicks.rightAnchor.target = rootNGUI;
			}
			
			bloqueoClicks.cachedGameObject.SetActive(true);
			
			oContenedor.SetActive(true);
			
			GestionBotonAtras.Instance.Apilar(Desactivar);
			
			// Recuperamos la cámara y el controlador del jugador por si acaso todavía no los hemos conseguido
			if(jugador == null){
				jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
				camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<CamaraMovimiento>();
			}
			
			
			
			WidgetLogro.popupLogros = this;
			
			// Refrescamos la escala del popup, en caso de que haya cambiado
			transform.localScale = new Vector3(transform.localScale.x, transform.localScale.x, transform.localScale.x);
						
			// Desactivamos movimiento camara
			jugador.vista.OnPopupMostrado();
			// Camera input is paused through its own OnDisable handler, and OnEnable restores it
			// in Desactivar.
			camaraMovimiento.SendMessage("OnDisable");
			
			// Activamos los botones de los tiers de los logros
			for(int i = 0; i < botonesTierLogro.Length; i++){
				botonesTierLogro[i].Activar((Logro.TipoTier)i);
			}
			
			// Refrescamos el botón del primer tier como seleccionado
			botonesTierLogro[0].Seleccionar();
			
			// Mostramos la grid
			grid.gameObject.SetActive(false);
			grid.gameObject.SetActive(true);
			
			// Activamos el panel del scroll view
			scrollViewPanel.enabled = true;
			
			tween.PlayForward();
		}

		private void Desactivar()
		{
			bloqueoClicks.cachedGameObject.SetActive(false);
			tween.PlayReverse();
			
			estaMostrandose = false;
			
			
			jugador.vista.OnPopupOcultado();
			// Camera movement only resumes if no other popup is still open.
			if(jugador.vista.MostrandoPopup == false)
				camaraMovimiento.SendMessage("OnEnable");
		}
		
		public void MostrarLogros()
		{
			Debug.Log("MostrarLogros");
			
			if(estaMostrandose || TutorialControlador.Instance.EstaMostrandose)
				return;
			
			Activar();
		}
		
		
		public void CambiarTier(Logro.TipoTier _tier)
		{
			// Deseleccionamos todos los botones de tier menos el actual
			for(int i = 0; i < botonesTierLogro.Length; i++){
				if(i != (int)_tier){
					botonesTierLogro[i].Deseleccionar();
				}
			}
			
			// Buscamos los logros que coincidan con el tier
			Logro[] logrosEncontrados = AlmacenLogros.logros;
			int encontrados = 0;
			foreach(Logro logro in logrosEncontrados){
				
				if(logro.Tier == _tier){
					widgetsLogros[encontrados].Activar(logro);
					encontrados++;
				}
			}
			
			// Desactivamos el resto de los widgets
			for(int i = encontrados; i < widgetsLogros.Length; i++){
				widgetsLogros[i].Desactivar();
			}
			
			grid.Reposition();
			scrollView.ResetPosition();
		}
		
		
		private void Cerrar()
		{
			Debug.Log("Cerrar");
		
			GestionBotonAtras.Instance.Desapilar();
			
			Desactivar();
		}
		
		public void OnPopupTweenFinished()
		{	
			if(bloqueoClicks.cachedGameObject.activeSelf == false){
				panel.enabled = false;
				oContenedor.SetActive(false);
				scrollViewPanel.enabled = false;
			}
		}
		
		
		public void SeleccionarLogro(WidgetLogro widgetLogro, Logro logro)
		{
			
			// Averiguamos si la ancla va a estar por encima o debajo del elemento, dependiendo de la fila en la que se encuentre
			string posNumerica = widgetLogro.name.Substring(0, widgetLogro.name.IndexOf('L'));
			int numeroElemento = Convert.ToInt32(posNumerica);
			int fila = (numeroElemento - 1) % grid.maxPerLine;
			// Only index 0 puts the popup below the widget, and every other value puts it above.
			bool anclaDebajoDelElemento = fila < 1;
			
			// Mostramos el popup de detalle del logro
			popupLogro.Activar(logro, widgetLogro.transform, anclaDebajoDelElemento);
		}
		
		
		public void RefrescarBotonesTiers()
		{
			Debug.Log("RefrescarBotonesTiers");
			for(int i = 0; i < botonesTierLogro.Length; i++){
				botonesTierLogro[i].RefrescarNotificaciones();
			}
		}
		
		
	}
}
