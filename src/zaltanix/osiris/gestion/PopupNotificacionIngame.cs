/*
 * A single in-game notification banner that slides into view with one of five layouts: player,
 * achievement, Facebook, Twitter or rating. Each Activar* method first calls Activar to show the
 * banner and slide it in. It then picks which labels, avatar and icon are visible and sets whether
 * the button is enabled. Desactivar slides the banner back, and when that ends
 * OnPopupTweenFinished hides it and asks NotificacionesIngame for the next notification.
 */
using UnityEngine;

namespace zaltanix.osiris.gestion
{
	public class PopupNotificacionIngame : zaltanix.util.MonoBehaviour
	{
		public GameObject oContenedor;
		public UILabel textoExplicacion;
		
		public Transform contenedor;
		public TweenPosition tween;
		public float desplazamientoWidgetMostradoY;
		public UIButton boton;
		public UISprite avatar;
		public UILabel textoNombre;
		public UILabel textoExplicacionNombre;
		public GameObject oIconoFacebook;
		public GameObject oIconoTwitter;
		public GameObject oIconoLogro;
		public GameObject oIconoRateo;
		
		public Color colorJugador;
		public Color colorLogro;

		private bool estaMostrandose = false;
		private UIPanel panel;
		
		/// <summary>
		/// Set in Awake and cleared in OnDestroy, so GetInstance returns null before Awake and
		/// after the banner is destroyed.
		/// </summary>
		private static PopupNotificacionIngame instance;
		private bool inicializado = false;
		
		public bool EstaMostrandose
		{
			get { return estaMostrandose; }
		}
		
		
		public static PopupNotificacionIngame GetInstance()
		{
			return instance;
		}
		
		void Awake()
		{
			instance = this;
		}
		
		void Start()
		{
			// The guard lets Activar run this early. Unity's later Start then returns at once
			// instead of disabling the panel and moving a banner that is already showing.
			if (inicializado) { return; }
			inicializado = true;
			
			// The hidden position is the resting position shifted down by
			// desplazamientoWidgetMostradoY. With a resting y of 40 and a shift of 100, the banner
			// slides from y -60 to y 40.
			tween.from = new Vector3(contenedor.localPosition.x, contenedor.localPosition.y - desplazamientoWidgetMostradoY, contenedor.localPosition.z);
			tween.to = contenedor.localPosition;
			contenedor.transform.localPosition = tween.from;
			
			panel = GetComponent<UIPanel>();
			panel.enabled = false;
			oContenedor.SetActive(false);
		}
		
		void OnDestroy()
		{
			instance = null;
		}
		
		public void ActivarJugador(string texto, string nombre, int skin)
		{
			Activar();
			// The player and achievement layouts keep the button disabled. Facebook and Twitter
			// take its state from the caller, and rating always enables it.
			boton.isEnabled = false;
			textoExplicacionNombre.text = texto;
			textoNombre.text = nombre;
			textoNombre.color = colorJugador;
			avatar.spriteName = Usuario.CalcularSkin(skin);
			
			textoNombre.cachedGameObject.SetActive(true);
			textoExplicacionNombre.cachedGameObject.SetActive(true);
			textoExplicacion.cachedGameObject.SetActive(false);
			avatar.cachedGameObject.SetActive(true);
			
			oIconoFacebook.SetActive(false);
			oIconoTwitter.SetActive(false);
			oIconoLogro.SetActive(false);
			oIconoRateo.SetActive(false);
		}
		
		public void ActivarLogro(string texto, string nombre)
		{
			Activar();
			boton.isEnabled = false;
			textoExplicacionNombre.text = texto;
			textoNombre.text = nombre;
			textoNombre.color = colorLogro;
			
			textoNombre.cachedGameObject.SetActive(true);
			textoExplicacionNombre.cachedGameObject.SetActive(true);
			textoExplicacion.cachedGameObject.SetActive(false);
			avatar.cachedGameObject.SetActive(false);
			
			oIconoFacebook.SetActive(false);
			oIconoTwitter.SetActive(false);
			oIconoLogro.SetActive(true);
			oIconoRateo.SetActive(false);
		}
		
		public void ActivarFacebook(string texto, bool botonHabilitado)
		{
			Activar();
			boton.isEnabled = botonHabilitado;
			textoExplicacion.text = texto;
			
			textoNombre.cachedGameObject.SetActive(false);
			textoExplicacionNombre.cachedGameObject.SetActive(false);
			textoExplicacion.cachedGameObject.SetActive(true);
			avatar.cachedGameObject.SetActive(false);
			
			oIconoFacebook.SetActive(true);
			oIconoTwitter.SetActive(false);
			oIconoLogro.SetActive(false);
			oIconoRateo.SetActive(false);
		}
		
		public void ActivarTwitter(string texto, bool botonHabilitado)
		{
			Activar();
			boton.isEnabled = botonHabilitado;
			textoExplicacion.text = texto;
			
			textoNombre.cachedGameObject.SetActive(false);
			textoExplicacionNombre.cachedGameObject.SetActive(false);
			textoExplicacion.cachedGameObject.SetActive(true);
			avatar.cachedGameObject.SetActive(false);
			
			oIconoFacebook.SetActive(false);
			oIconoTwitter.SetActive(true);
			oIconoLogro.SetActive(false);
			oIconoRateo.SetActive(false);
		}
		
		public void ActivarRateo(string texto)
		{
			Activar();
			boton.isEnabled = true;
			textoExplicacion.text = texto;
			
			textoNombre.cachedGameObject.SetActive(false);
			textoExplicacionNombre.cachedGameObject.SetActive(false);
			textoExplicacion.cachedGameObject.SetActive(true);
			avatar.cachedGameObject.SetActive(false);
			
			oIconoFacebook.SetActive(false);
			oIconoTwitter.SetActive(false);
			oIconoLogro.SetActive(false);
			oIconoRateo.SetActive(true);
		}
		
		private void Activar()
		{
			// Activar can run before Start. In that case the event is reported to analytics and
			// Start runs here, so panel is set before use.
			if (!inicializado)
			{
				AnalyticsApi.GetInstance().RegistrarError("NullReferenceException de panel en Activar de PopupNotificacionIngame");
				Start();
			}
			estaMostrandose = true;
			panel.enabled = true;
			oContenedor.SetActive(true);

			tween.PlayForward();
		}
		
		public void Desactivar()
		{
			estaMostrandose = false;
			tween.PlayReverse();
		}
		
		public void OnPopupTweenFinished()
		{
			// Desactivar clears estaMostrandose before the reverse slide, so a false value here
			// means the slide-out has finished.
			if (!estaMostrandose) //Cerrándose
			{
				panel.enabled = false;
				oContenedor.SetActive(false);
				NotificacionesIngame.GetInstance().MostrarSiguienteNotificacion();
			}
		}
		
		public void ActivarNotificacion()
		{
			Debug.Log("ActivarNotificacion");
			// The button stays disabled after the press until a later Facebook, Twitter or rating
			// layout enables it again.
			boton.isEnabled = false;
			NotificacionesIngame.GetInstance().ActivarNotificacion();
		}
	}
}
