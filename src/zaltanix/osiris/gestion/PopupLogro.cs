/*
 * Shows the detail popup for one achievement, pinned next to the grid widget passed as the anchor.
 * Activar points the highlight and the container anchors at that widget, registers Desactivar on
 * the back-button stack, fills the texts through RefrescaAspecto and plays the scale tween.
 * RefrescaAspecto places the container above or below the anchor by mirroring the offsets read in
 * Start. Desactivar detaches the container, hides the close button and highlight, and reverses the
 * tween. OnPopupTweenFinished then disables the panel.
 */
using System;
using UnityEngine;
using zaltanix.util;
using zaltanix.osiris.estadisticas;


namespace zaltanix.osiris.gestion
{
	public class PopupLogro : zaltanix.util.MonoBehaviour
	{
		public bool EstaMostrandose{
			get{ return estaMostrandose; }
		}
		
		public GameObject oContenedor;
		public TweenScale tween;

		public UISprite marcoChapa;
		public UISprite iconoChapa;
		public GameObject oEfectoBloqueado;
		public UILabel titulo;
		public UILabel textoDescripcion;
		public UILabel textoRecompensa;
		public UISprite iconoRecompensa;
		public UIWidget logroSeleccionado;
		public UIWidget botonCerrar;
		
		public GameObject oFlechaArriba;
		public GameObject oFlechaAbajo;
				
		public UIWidget contenedor;
		
		private bool estaMostrandose = false;
		
		private UIPanel panel;
		
		private Logro logro;
		
		/// <summary>
		/// These are the container's top and bottom absolute offsets as laid out in the scene;
		/// RefrescaAspecto reuses them in both placements.
		/// </summary>
		private int offsetTopAnchor;
		private int offsetBottomAnchor;
		
		/// <summary>
		/// When true, the container sits below the anchor and the up arrow is shown.
		/// </summary>
		private bool debajoDeObjetivo = false;

		
		void Start ()
		{
			panel = GetComponent<UIPanel>();
			panel.enabled = false;
			oContenedor.SetActive(false);
			
			// Read once in Start. Activar must come after Start, or the offsets are still zero and
			// the container collapses onto the anchor.
			offsetTopAnchor = contenedor.topAnchor.absolute;
			offsetBottomAnchor = contenedor.bottomAnchor.absolute;
			
			logroSeleccionado.cachedGameObject.SetActive(false);
		}
		
		
		public void Activar(Logro _logro, Transform ancla, bool ponerDebajo)
		{
			estaMostrandose = true;
			
			panel.enabled = true;
			
			// The close button covers the whole screen once it is anchored to RootNGUI, so a click
			// anywhere outside closes the popup.
			if(botonCerrar.bottomAnchor.target == null){
				
				Transform rootNGUI = GameObject.Find("RootNGUI").transform;
				
				botonCerrar.bottomAnchor.target = rootNGUI;
				botonCerrar.topAnchor.target = rootNGUI;
				botonCerrar.leftAnchor.target = rootNGUI;
				botonCerrar.rightAnchor.target = rootNGUI;
			}
			
			botonCerrar.cachedGameObject.SetActive(true);
			
			oContenedor.SetActive(true);
			
			GestionBotonAtras.Instance.Apilar(Desactivar);
			
			logro = _logro;
			debajoDeObjetivo = ponerDebajo;
			
			
			// Colocamos el elemento seleccionado como objetivo de los anchors seleccionado y el contenedor
			logroSeleccionado.topAnchor.target = ancla;
			logroSeleccionado.bottomAnchor.target = ancla;
			logroSeleccionado.leftAnchor.target = ancla;
			logroSeleccionado.rightAnchor.target = ancla;
			
			contenedor.topAnchor.target = ancla;
			contenedor.bottomAnchor.target = ancla;
			contenedor.leftAnchor.target = ancla;
			contenedor.rightAnchor.target = ancla;
			
			
			// Activamos el elemento seleccionado para que ya se monte dentro del anchor
			logroSeleccionado.gameObject.SetActive(true);
			
			
			
			// This runs after the anchor targets and debajoDeObjetivo are set, because
			// RefrescaAspecto positions the container from them.
			RefrescaAspecto();			
			
			// Activamos el popup
			tween.PlayForward();
		}
		
		
		public void MostrarFlecha(bool usarFlechaArriba){
			oFlechaArriba.SetActive(usarFlechaArriba);
			oFlechaAbajo.SetActive(!usarFlechaArriba);
		}
		
		
		public void RefrescaAspecto()
		{
			// RefrescaAspecto is public and may be called before any Activar; with no achievement
			// bound, nothing changes.
			if(logro == null)
				return;
			
			titulo.text = Language.Get("LOGRO_"+logro.Id+"_TITLE","LOGROS").ToUpper();
			
			string textoDescripcionActual = Language.Get("LOGRO_"+logro.Id+"_DES","LOGROS").ToUpper();			
			// Uppercasing leaves "{0}" intact. Cantidad is inserted only when the placeholder is
			// present; otherwise String.Format is skipped.
			string descripcionLogro =  (textoDescripcionActual.Contains("{0}")) ? String.Format(textoDescripcionActual, logro.Cantidad) : textoDescripcionActual;
			textoDescripcion.text = descripcionLogro;
			
			
			textoRecompensa.text = logro.Recompensa.ToString();
			iconoRecompensa.spriteName = logro.IconoRecompensa;
			
			// Marcos de la chapa, dependiendo de si está bloqueado o no
			if(logro.completado){
				oEfectoBloqueado.SetActive(false);
				marcoChapa.spriteName = "marco_logro_oro";
			}
			else{
				oEfectoBloqueado.SetActive(true);
				marcoChapa.spriteName = "marco_logro_oro_gris";
			}
			
			
			MostrarFlecha(debajoDeObjetivo);
			
			// For example, with offsets 120 and 20: below gives top 120 and bottom 20; above gives
			// top -20 and bottom -120. The box is mirrored across the anchor and top stays above
			// bottom.
			contenedor.topAnchor.absolute = (debajoDeObjetivo) ? offsetTopAnchor : -offsetBottomAnchor ;
			contenedor.bottomAnchor.absolute = (debajoDeObjetivo) ? offsetBottomAnchor : -offsetTopAnchor;
			
			
			// forzamos el refresco de los anchors
			gameObject.SetActive(false);
			// The toggle happens after the new absolute offsets are set, so the recomputed layout
			// uses them.
			gameObject.SetActive(true);
			
		}
		
		private void Desactivar()
		{
			estaMostrandose = false;
			
			// The container stops following the grid widget. logroSeleccionado keeps its targets
			// but is hidden below.
			contenedor.bottomAnchor.target = null;
			contenedor.topAnchor.target = null;
			contenedor.leftAnchor.target = null;
			contenedor.rightAnchor.target = null;
			
			// Animacion de desactivar el popup
			tween.PlayReverse();
			
			// Desactivamos el elemento seleccionado
			botonCerrar.cachedGameObject.SetActive(false);
			logroSeleccionado.gameObject.SetActive(false);
		}
		
		public void Cerrar()
		{
			Debug.Log("Cerrar");
			
			GestionBotonAtras.Instance.Desapilar();
			
			Desactivar();
		}
		
		public void OnPopupTweenFinished()
		{	
			// Desactivar clears estaMostrandose at once, so the end of the forward tween leaves
			// the popup visible and only the reverse end hides it.
			if(estaMostrandose == false){
				panel.enabled = false;
				oContenedor.SetActive(false);
				
			}			
		}
	}
}
