/*
 * Base for level scripts. Start looks up the tk2d camera, the BackClick object, the camera's
 * CamaraMovimiento and the UI camera, then calls the virtual PostStart. Subclasses build cutscenes
 * from these helpers: touch locking, iTween moves and speech bubbles. Tap waits share the
 * accionCompletada flag: EmpezarAccion clears it, AccionCompletada sets it, and
 * EsperaAccionCompletada polls it.
 */
using UnityEngine;
using System.Collections;
using zaltanix.osiris.gameplay;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{

	public class ScriptExtraBase : zaltanix.util.MonoBehaviour {
		
		protected GameObject camara;
		protected GameObject camaraUI;
		protected zaltanix.util.CamaraMovimiento camaraMovimiento;
		
		protected bool accionCompletada = false;
		
		[HideInInspector]
		public GameObject backClick;
		
		/// <summary>
		/// If no object named tk2dCamera exists, the other references stay null while PostStart
		/// still runs. The subclasses here check camara before using it.
		/// </summary>
		void Start() {
			camara = GameObject.Find("tk2dCamera");
			if(camara != null) {
				backClick = GameObject.Find("BackClick");
				camaraMovimiento = camara.GetComponent<zaltanix.util.CamaraMovimiento>();
				Debug.Log(camaraMovimiento);
				camaraUI = GameObject.Find("UI Root").transform.FindChild("Camera").gameObject;
			}
			PostStart();
		}
		
		public virtual void PostStart() {
		}
		
		/// <summary>
		/// On devices whose model string contains "iPad", the camera controller's minimum zoom is
		/// used; everywhere else ZoomFactor is fixed at 0.8.
		/// </summary>
		public void SetZoom() {
			Debug.Log("SetZoom()");
			if(!SystemInfo.deviceModel.Contains("iPad"))
			{
				camara.GetComponent<tk2dCamera>().ZoomFactor = 0.8f;
			}
			else
			{
				camaraMovimiento.ZoomMinimoIPad();
			}
		}
		
		/// <summary>
		/// True as soon as one UNIDAD-tagged object's controller is not muerto; false when there
		/// are no tagged objects at all.
		/// </summary>
		protected bool UnidadesVivas()
		{
			foreach(GameObject o in GameObject.FindGameObjectsWithTag("UNIDAD")) {
				if(! o.GetComponent<UnidadControlador>().muerto)
				{
					return true;
				}
			}
			return false;
		}
		
		protected void DesactivaTouch()
		{
			backClick.SetActive(false);
			// SendMessage invokes OnDisable on the camera object's scripts without disabling any
			// component; ActivaTouch does the same with OnEnable.
			camaraMovimiento.SendMessage("OnDisable");
		}
		
		protected void ActivaTouch()
		{
			backClick.SetActive(true);
			camaraMovimiento.SendMessage("OnEnable");
		}
		
		protected void MueveCamara(Vector3 pos, float tiempo) {
			EmpezarAccion();
			// Moves set only x and y, and every update is passed through CorrigeCamara. On
			// completion, AccionCompletadaCamara corrects once more and raises the flag.
			iTween.MoveTo(camara, iTween.Hash("x", pos.x, "y", pos.y, "easeType", iTween.EaseType.easeInOutQuad, "time", tiempo, "OnComplete", "AccionCompletadaCamara", "onupdate", "ActualizaCamara", "OnCompleteTarget", this.gameObject, "onupdatetarget", this.gameObject));
		}
		
		public void ActualizaCamara() {
			camara.transform.position = camaraMovimiento.CorrigeCamara();
		}
		
		protected void MueveCamaraSinNotificar(Vector3 pos, float tiempo) {
			// This variant leaves accionCompletada alone; its completion callback only applies a
			// final correction.
			iTween.MoveTo(camara, iTween.Hash("x", pos.x, "y", pos.y, "easeType", iTween.EaseType.easeInOutQuad, "time", tiempo
			                                  , "onupdate", "ActualizaCamara", "onupdatetarget", this.gameObject
			                                  , "oncomplete", "ActualizaCamara", "oncompletetarget", this.gameObject
			                                  ));
		}
		
		protected void MueveCamaraSinNotificarPath(string pathName, float tiempo) {
			iTween.MoveTo(camara, iTween.Hash("path", iTweenPath.GetPath(pathName), "easeType", iTween.EaseType.easeInOutQuad, "time", tiempo
			                                  , "onupdate", "ActualizaCamara", "onupdatetarget", this.gameObject
			                                  , "oncomplete", "ActualizaCamara", "oncompletetarget", this.gameObject
			                                  ));
		}
		
		protected void EmpezarAccion() {
			accionCompletada = false;
		}
		
		protected void MueveObjeto(GameObject obj, Vector3 pos, float tiempo) {
			EmpezarAccion();
			iTween.MoveTo(obj, iTween.Hash("x", pos.x, "y", pos.y, "easeType", iTween.EaseType.easeInOutQuad, "time", tiempo, "OnComplete", "AccionCompletada", "OnCompleteTarget", this.gameObject));
		}
		
		protected void MueveObjetoSinNotificar(GameObject obj, Vector3 pos, float tiempo) {
			EmpezarAccion();
			iTween.MoveTo(obj, iTween.Hash("x", pos.x, "y", pos.y, "easeType", iTween.EaseType.easeInOutQuad, "time", tiempo));
		}
		
		public void AccionCompletadaCamara() {
			ActualizaCamara();
			AccionCompletada();
		}
		
		public void AccionCompletada() {
			accionCompletada = true;
			
			// Both click lists are cleared and both prompts hidden, so the next EsperarTouch call
			// starts from an empty list whichever prompt was pressed.
			UITutorial._instance.pulsaAquiIzquierda.GetComponent<UIEventTrigger>().onClick.Clear();
			UITutorial._instance.pulsaAquiDerecha.GetComponent<UIEventTrigger>().onClick.Clear();
			
			UITutorial._instance.pulsaAquiDerecha.SetActive(false);
			UITutorial._instance.pulsaAquiIzquierda.SetActive(false);
		}
		
		/// <summary>
		/// Arms the right-hand prompt; subclasses pair it with the left avatar, and
		/// EsperarTouchIzquierda with the right one.
		/// </summary>
		protected void EsperarTouch() {
			EmpezarAccion();
			
			UITutorial._instance.pulsaAquiDerecha.SetActive(true);
			UITutorial._instance.pulsaAquiDerecha.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(this, "AccionCompletada"));
		}
		
		protected void EsperarTouchIzquierda() {
			EmpezarAccion();
			
			UITutorial._instance.pulsaAquiIzquierda.SetActive(true);
			UITutorial._instance.pulsaAquiIzquierda.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(this, "AccionCompletada"));
		}
		
		private void _EsperarTouch() {
			FullClick._instance.Disable();
			EmpezarAccion();
			FullClick._instance.Enable(this.gameObject, "AccionCompletada", 0);
		}
		
		/// <summary>
		/// Always waits at least 0.05 s, then rechecks every 0.05 s with no timeout.
		/// </summary>
		protected IEnumerator EsperaAccionCompletada() {
			yield return new WaitForSeconds(0.05f);
			while(!accionCompletada) {
				yield return new WaitForSeconds(0.05f);
			}
		}
		
		/// <summary>
		/// Sets the label and places the bubble at a world position through
		/// AnclaNGUI2dToolkitPosition; the right-hand pair works the same way.
		/// </summary>
		protected void MostrarTextoIzquierda(Vector3 pos, string texto) {
			UIGeneral._instance.bocadilloIzquierda.SetActive(true);
			UIGeneral._instance.labelBocadilloIzquierda.text = texto;
			UIGeneral._instance.bocadilloIzquierda.GetComponent<zaltanix.util.AnclaNGUI2dToolkitPosition>().SetPosicion(pos);
		}
		
		protected void OcultarTextoIzquierda() {
			UIGeneral._instance.bocadilloIzquierda.SetActive(false);
		}
		
		protected void MostrarTextoDerecha(Vector3 pos, string texto) {
			UIGeneral._instance.bocadilloDerecha.SetActive(true);
			UIGeneral._instance.labelBocadilloDerecha.text = texto;
			UIGeneral._instance.bocadilloDerecha.GetComponent<zaltanix.util.AnclaNGUI2dToolkitPosition>().SetPosicion(pos);
		}
		
		protected void OcultarTextoDerecha() {
			UIGeneral._instance.bocadilloDerecha.SetActive(false);
		}
	}
}
