/*
 * Popup for choosing the avatar skin, limited to one change per day. Activar compares the stored
 * date of the last change with the current date; if less than a day has passed, it only plays a
 * speech-bubble hint for a few seconds. Scene objects (player controller, camera, bubble) are
 * looked up by name on first use. Opening registers Desactivar with the back-button stack,
 * notifies the player view and stops camera movement, and closing undoes those steps. Modificar
 * records today's date, applies the skin locally and sends the request, restarting the scene if
 * the request fails.
 */
using System;
using System.Collections;
using UnityEngine;

using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
	public class PopupCambiarSkin : zaltanix.util.MonoBehaviour
	{
		/// <summary>
		/// The date is stored with DateTime.ToString and read back with DateTime.Parse, both using
		/// the current culture's format.
		/// </summary>
		private const string KEY_FECHA_ULTIMO_MOSTRADO	= "PopupCambiarSkin_FechaUltimoMostrado";
		private const float DURACION_BOCADILLO_USO_DIARIO = 3;

		public GameObject oContenedor;
		public TweenPosition tween;
		public UILabel titulo;
		public UIWidget bloqueoClicks;

		public UILabel textoDescripcion;
		public UILabel[] textosProntoDisponible;
		public UILabel textoBotonModificar;
		public SelectorAvatar selectorAvatar;
		public GameObject botonAvatarSpartamon;
		public GameObject marcoFuturoAvatarSpartamon;
		public GameObject botonAvatarMrTemon;
		public GameObject marcoFuturoAvatarMrTemon;

		private TweenScale tweenBocadilloUsoDiarioCambioSkin;
		private UILabel textoUsoDiarioCambioSkin;
		private bool animandoBocadilloUsoDiario;
		private bool estaMostrandose;
		private UIPanel panel;
		private JugadorControlador jugador;
		private CamaraMovimiento camaraMovimiento;

		public bool EstaMostrandose {
			get {
				return estaMostrandose;
			}
		}

		private DateTime FechaUltimoMostrado {
			get {
				if (!PlayerPrefs.HasKey(KEY_FECHA_ULTIMO_MOSTRADO)) {
					// With no stored date, the last change is taken to be 15 days before the
					// server reference date.
					return GameConfig.fechaReferenciaServidor.Subtract(new TimeSpan(15, 0, 0, 0));
				}
				return DateTime.Parse(PlayerPrefs.GetString(KEY_FECHA_ULTIMO_MOSTRADO));
			}
			set {
				PlayerPrefs.SetString(KEY_FECHA_ULTIMO_MOSTRADO, value.ToString());
			}
		}

		private void Start()
		{
			panel					= GetComponent<UIPanel>();
			panel.enabled			= false;
			oContenedor.SetActive(false);
			titulo.text				= Language.Get("GS_CHANGE_SKIN_POPUP_TITLE", "GESTION");
			textoBotonModificar.text	= Language.Get("GS_CHANGE_SKIN_POPUP_MODIFY_BUTTON", "GESTION");
			textoDescripcion.text		= Language.Get("GS_CHANGE_SKIN_POPUP_DESCRIPTION", "GESTION");
			foreach (UILabel textoProntoDisponible in textosProntoDisponible) {
				textoProntoDisponible.text	= Language.Get("OT_COMING_SOON_2_LINES", "OTROS");
			}
		}

		public void Activar()
		{
			if (jugador == null) {
				InicializarTrasCargadoEscena();
			}
			// The cast truncates: 23.9 hours gives 0 days and shows the bubble, while 24 hours
			// gives 1 and opens the popup. A negative span also counts as less than one day.
			int numeroDiasDesdeUltimaVez = (int)GameConfig.GetFechaActual().Subtract(FechaUltimoMostrado).TotalDays;
			if (numeroDiasDesdeUltimaVez < 1) {	// Uso diario
				// The guard prevents overlapping bubble animations when the button is pressed
				// again while one is playing.
				if (!animandoBocadilloUsoDiario) {
					StartCoroutine("AnimarBocadilloUsoDiario");
				}
				return;
			}
			ActivarAhora();
		}

		private IEnumerator AnimarBocadilloUsoDiario()
		{
			animandoBocadilloUsoDiario = true;
			tweenBocadilloUsoDiarioCambioSkin.PlayForward();
			// Waits for the forward tween plus the fixed display time before reversing; for
			// example, a tween of 0.5 seconds gives a 3.5-second wait.
			yield return new WaitForSeconds(tweenBocadilloUsoDiarioCambioSkin.duration + DURACION_BOCADILLO_USO_DIARIO);
			tweenBocadilloUsoDiarioCambioSkin.PlayReverse();
			animandoBocadilloUsoDiario = false;
		}

		private void InicializarTrasCargadoEscena()
		{
			jugador							= GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
			camaraMovimiento				= GameObject.Find("tk2dCamera").GetComponent<CamaraMovimiento>();
			tweenBocadilloUsoDiarioCambioSkin	= GameObject.Find("BocadilloUsoDiarioCambioSkin").GetComponent<TweenScale>();
			textoUsoDiarioCambioSkin		= GameObject.Find("TextoUsoDiarioCambioSkin").GetComponent<UILabel>();
			textoUsoDiarioCambioSkin.text	= Language.Get("GS_CHANGE_SKIN_POPUP_DAILY_USE_SPENT_EXPLANATION", "GESTION");
		}

		private void ActivarAhora()
		{
			estaMostrandose	= true;
			panel.enabled	= true;

			// An empty anchor target means this is the first opening, so the blocker is stretched
			// over the UI root only once.
			if (bloqueoClicks.bottomAnchor.target == null) {
				Transform transformRootNgui		= GameObject.Find("RootNGUI").transform;
				bloqueoClicks.bottomAnchor.target	= transformRootNgui;
				bloqueoClicks.topAnchor.target		= transformRootNgui;
				bloqueoClicks.leftAnchor.target		= transformRootNgui;
				bloqueoClicks.rightAnchor.target	= transformRootNgui;
			}
			bloqueoClicks.cachedGameObject.SetActive(true);
			
			oContenedor.SetActive(true);

			// The back button pops this Desactivar; Cerrar pops it itself before calling
			// Desactivar, which keeps the stack balanced.
			GestionBotonAtras.Instance.Apilar(Desactivar);

			if (jugador == null) {
				InicializarTrasCargadoEscena();
			}
			jugador.vista.OnPopupMostrado();

			// Calls the camera component's OnDisable method by name, which stops camera handling
			// while leaving the component enabled.
			camaraMovimiento.SendMessage("OnDisable");

			selectorAvatar.ElegirAvatar(Usuario.GetInstance().Skin);
			ArrayList ingames = GameConfig.GetUsuarioLocalData().GetIngames();
			// An avatar is offered if its offer was bought or its id is in the string list of
			// in-game purchases; otherwise a placeholder frame is shown.
			if (GeneralConfig.oferta1Comprada || ingames.Contains(6.ToString())) {
				botonAvatarSpartamon.SetActive(true);
				marcoFuturoAvatarSpartamon.SetActive(false);
			} else {
				botonAvatarSpartamon.SetActive(false);
				marcoFuturoAvatarSpartamon.SetActive(true);
			}
			if (GeneralConfig.oferta2Comprada || ingames.Contains(7.ToString())) {
				botonAvatarMrTemon.SetActive(true);
				marcoFuturoAvatarMrTemon.SetActive(false);
			} else {
				botonAvatarMrTemon.SetActive(false);
				marcoFuturoAvatarMrTemon.SetActive(true);
			}

			tween.PlayForward();
		}
		
		private void Desactivar()
		{
			if (TutorialControlador.Instance == null) {
				AnalyticsApi.GetInstance().RegistrarError("NullReferenceException de TutorialControlador.Instance en Desactivar de PopupCambiarSkin");
			} else {
				if (TutorialControlador.Instance.EstaMostrandose) {
					TutorialControlador.Instance.MostrarFlecha();
				}
			}
			bloqueoClicks.cachedGameObject.SetActive(false);
			tween.PlayReverse();
			estaMostrandose	= false;
			jugador.vista.OnPopupOcultado();
			// Another popup may still be open, so camera movement comes back only when the view
			// reports that none is shown.
			if (!jugador.vista.MostrandoPopup) {
				camaraMovimiento.SendMessage("OnEnable");
			}
		}
		
		private void Cerrar()
		{	
			Debug.Log("Cerrar");
			GestionBotonAtras.Instance.Desapilar();
			Desactivar();
		}
		
		public void OnPopupTweenFinished() {
			// The blocker is off only after Desactivar, so this hides the panel at the end of the
			// closing tween and not the opening one.
			if (!bloqueoClicks.cachedGameObject.activeSelf) {
				panel.enabled	= false;
				oContenedor.SetActive(false);
			}
		}

		public void Modificar()
		{
			Debug.Log("Modificar");
			int idAvatarElegida = selectorAvatar.IdAvatarActual;
			// The date is saved before the request is sent, so the daily limit applies even if the
			// request fails and the scene restarts.
			FechaUltimoMostrado	= GameConfig.GetFechaActual();
			StartCoroutine("PedirCambiarSkin", idAvatarElegida);
			Cerrar();
		}

		public void Mostrar()
		{
			if (TutorialControlador.Instance.EstaMostrandose) {
				TutorialControlador.Instance.OcultarFlecha();
			}
			Activar();
		}

		private IEnumerator PedirCambiarSkin(int skin)
		{
			PeticionGeneral peticion	= new PeticionGeneral(PeticionGeneral.PETICION_GENERAL_ACCION.UPDATE_SKIN, skin.ToString());
			// The skin is applied locally before the server answers; a transport failure or a
			// logical failure both play the error sound and restart the scene.
			Usuario.GetInstance().Skin	= skin;
			jugador.vista.RefrescaAspecto();
			yield return StartCoroutine(peticion.WaitEjecucion());
			if (!peticion.resultadoOk) {
				Debug.Log("Fallo en el envio de la peticion para cambiar de skin");
				AudioCollection._instance.Play("gui_error");
				InicializacionGestion.GetInstance().ReiniciarEscena();
			} else {
				if (!peticion.resultadoLogicoOk) {
					Debug.Log("Fallo logico en la peticion de cambiar de skin");
					AudioCollection._instance.Play("gui_error");
					InicializacionGestion.GetInstance().ReiniciarEscena();
				}
			}
		}
	}
}
