/*
 * Runs the altar popup, where the player buys timed favors from three gods. Activar shows the
 * panel and a click blocker, registers Desactivar with the back-button stack and pauses camera
 * movement. It then plays the opening tween and sets up one BotonFavorDios per god at a price of
 * 100, locking each button whose favor is still running. Closing reverses the tween, and
 * OnPopupTweenFinished hides the panel only once the blocker is off. A successful purchase stores
 * the current time as the favor's date and locks that god's button.
 */
using UnityEngine;
using zaltanix.osiris.almacen;
using zaltanix.util;

namespace zaltanix.osiris.gestion
{
	public class PopupAltar : zaltanix.util.MonoBehaviour
	{
		bool estaMostrandose = false;
		public bool EstaMostrandose{
			get{
				return estaMostrandose;
			}
		}
		
		////////////////////////////////
		// Texto y referencias unity
		////////////////////////////////		
		
		public GameObject oContenedor;
		public TweenPosition tween;
		public UILabel titulo;
		public UILabel textoDescripcion;
		public UIWidget bloqueoClicks;
		public BotonFavorDios[] botonesFavorDivino;
		
		// Estado vista
		UIPanel panel;
		
		CamaraMovimiento camaraMovimiento;
		JugadorControlador jugador;
		
		void Start () 
		{
			titulo.text = Language.Get("GS_POPUP_ALTAR_TITULO", "GESTION");
			textoDescripcion.text = Language.Get("GS_POPUP_ALTAR_DESCRIPCION", "GESTION");
			
			panel = GetComponent<UIPanel>();
			panel.enabled = false;
			oContenedor.SetActive(false);
		}
		
		public void Activar()
		{
			estaMostrandose = true;
			panel.enabled = true;
			// The blocker's four anchors are bound to RootNGUI on the first opening only.
			if(bloqueoClicks.bottomAnchor.target == null){
				Transform tmpObjetivo = GameObject.Find ("RootNGUI").transform;
				bloqueoClicks.bottomAnchor.target = tmpObjetivo;
				bloqueoClicks.topAnchor.target = tmpObjetivo;
				bloqueoClicks.leftAnchor.target = tmpObjetivo;
				bloqueoClicks.rightAnchor.target = tmpObjetivo;
			}
			bloqueoClicks.cachedGameObject.SetActive(true);
			oContenedor.SetActive(true);
			
			GestionBotonAtras.Instance.Apilar(Desactivar);
			
			// Both references are looked up together on the first opening and then cached. They
			// are found by name, so the objects must be active.
			if(jugador == null){
				jugador = GameObject.Find ("InterfazRecursos").GetComponent<JugadorControlador>();
				camaraMovimiento = GameObject.Find ("tk2dCamera").GetComponent<CamaraMovimiento>();
			}
			
			jugador.vista.OnPopupMostrado();
			// SendMessage calls the camera script's OnDisable method directly, without disabling
			// the component, to stop camera movement while the popup is open.
			camaraMovimiento.SendMessage("OnDisable");
			
			tween.PlayForward();
			
			// FAVOR DIVINO: DIOS ISIS
			botonesFavorDivino[0].Activar(Language.Get("GS_POPUP_ALTAR_ISIS", "GESTION"), 
				100, Language.Get("GS_POPUP_ALTAR_ISIS_DESC", "GESTION"), OnComprarIsis);
			if(GeneralConfig.GetFechaFinFavorIsis() > GameConfig.GetFechaActual())
			{
				DeshabilitarBotonIsis();
			}
			
			// FAVOR DIVINO: DIOS BASTET
			botonesFavorDivino[1].Activar(Language.Get("GS_POPUP_ALTAR_BASTET", "GESTION"), 
				100, Language.Get("GS_POPUP_ALTAR_BASTET_DESC", "GESTION"), OnComprarBastet);
			if(GeneralConfig.GetFechaFinFavorBastet() > GameConfig.GetFechaActual())
			{
				DeshabilitarBotonBastet();
			}
			
			// FAVOR DIVINO: DIOS PTAH
			botonesFavorDivino[2].Activar(Language.Get("GS_POPUP_ALTAR_PTAH", "GESTION"), 
				100, Language.Get("GS_POPUP_ALTAR_PTAH_DESC", "GESTION"), OnComprarPtah);
			if(GeneralConfig.GetFechaFinFavorPtah() > GameConfig.GetFechaActual())
			{
				DeshabilitarBotonPtah();
			}
		}
		
		void DeshabilitarBotonIsis()
		{
			botonesFavorDivino[0].Deshabilitar(Language.Get("GS_POPUP_ALTAR_ISIS_ACTIVO", "GESTION"), GeneralConfig.GetFechaFinFavorIsis());
		}
		
		void DeshabilitarBotonBastet()
		{
			botonesFavorDivino[1].Deshabilitar(Language.Get("GS_POPUP_ALTAR_BASTET_ACTIVO", "GESTION"), GeneralConfig.GetFechaFinFavorBastet());
		}
		
		void DeshabilitarBotonPtah()
		{
			botonesFavorDivino[2].Deshabilitar(Language.Get("GS_POPUP_ALTAR_PTAH_ACTIVO", "GESTION"), GeneralConfig.GetFechaFinFavorPtah());
		}
		
		void Desactivar()
		{
			bloqueoClicks.cachedGameObject.SetActive(false);
			tween.PlayReverse();
			estaMostrandose = false;
			
			jugador.vista.OnPopupOcultado();
			// Camera movement resumes only when the player view reports that no popup is still
			// showing.
			if(!(jugador.vista.MostrandoPopup))
				camaraMovimiento.SendMessage("OnEnable");
		}
		
		void Cerrar(){
			Debug.Log("Cerrar");
			// Pops the back-button entry pushed in Activar before hiding, so the stack stays
			// balanced when the popup is closed this way.
			GestionBotonAtras.Instance.Desapilar();
			Desactivar();
		}
		
		public void OnPopupTweenFinished()
		{
			// This callback fires at the end of both tween directions. The blocker is active only
			// while the popup is open, so the panel and container are hidden only after the
			// closing tween.
			if(!bloqueoClicks.cachedGameObject.activeSelf){
				panel.enabled = false;
				oContenedor.SetActive(false);
			}
		}
		
		void OnComprarIsis()
		{
			Debug.Log("OnComprarIsis");
			GestionPeticionesComprar.Instancia.ComprarBuffoIsis(OnCompraIsis);
		}
		
		void OnCompraIsis(bool result)
		{	
			if(result){
				GameConfig.GetUsuarioLocalData().SetFechaBuffoIsis(GameConfig.GetFechaActual());
	            DeshabilitarBotonIsis();
			}
		}
		
		void OnComprarBastet()
		{
			Debug.Log("OnComprarBastet");
			GestionPeticionesComprar.Instancia.ComprarBuffoBastet(OnCompraBastet);
		}
		
		void OnCompraBastet(bool result)
		{	
			if(result){
				GameConfig.GetUsuarioLocalData().SetFechaBuffoBastet(GameConfig.GetFechaActual());
	            DeshabilitarBotonBastet();
				// The Bastet favor end date feeds the raid shield countdown, so the shield widget
				// is recalculated after the purchase.
				InicializacionGestion.GetInstance().botonAyudaEscudoSaqueos.Iniciar();
			}
		}
		
		void OnComprarPtah()
		{
			Debug.Log("OnComprarPtah");
			GestionPeticionesComprar.Instancia.ComprarBuffoPtah(OnCompraPtah);
		}
		
		void OnCompraPtah(bool result)
		{	
			if(result){
				GameConfig.GetUsuarioLocalData().SetFechaBuffoPtah(GameConfig.GetFechaActual());
	            DeshabilitarBotonPtah();
			}
		}
	}
}
