/*
 * Offers a rewarded video and reports the outcome through a Callback. Activar stores the reward
 * type and callback and answers false at once when the video limit is reached. Otherwise it shows
 * a wait popup and, one frame later, asks VideoAdControlador to preload the video. VideoCargado
 * then either opens the popup or answers false. Pulsar plays the video and answers true, while
 * Cerrar and the back button answer false. The click blocker's active state tells
 * OnPopupTweenFinished whether the tween that just ended was a close.
 */
using zaltanix.osiris.gameplay;
using System.Collections;
using UnityEngine;

namespace zaltanix.osiris.gestion
{
	public class PopupVideo : zaltanix.util.MonoBehaviour
	{
		/// <summary>
		/// String concatenation makes this "1x", the label shown for the gems reward.
		/// </summary>
		public static string RECOMPENSA_GEMAS = 1 + "x";
		public static string RECOMPENSA_RECURSOS = "+20%";

		public delegate void Callback(bool ver);

		public PopupEspera popupEspera;
		public GameObject oContenedor;
		public UITweener tween;
		public UIWidget bloqueoClicks;
		public enumRecompensa tipoRecompensa;
		public GameObject iconoGemas;
		public UILabel cantidadGemas;
		public GameObject iconoCopas;
		public GameObject iconoRecursos;
		public UILabel cantidadRecursos;
		public UILabel textoSuperior;
		public UILabel textoInferior;
		public UILabel textoBoton;

		private bool estaMostrandose = false;
		private UIPanel panel;

		private JugadorControlador jugador;
		private zaltanix.util.CamaraMovimiento camaraMovimiento;
		private bool inicializado = false;

		private Callback callback;

		public bool EstaMostrandose { get { return estaMostrandose; } }

		void Start()
		{
			// This guard lets Activar run Start early, so that Unity's own later Start call does
			// not hide a panel that is already open.
			if (inicializado)
				return;

			inicializado = true;

			panel = GetComponent<UIPanel>();
			panel.enabled = false;
			oContenedor.SetActive(false);
		}

		public void Activar(enumRecompensa _tipoRecompensa, Callback _callBack)
		{
			AnalyticsApi.GetInstance().TrackVideo();
			if (!inicializado)
				Start();

			tipoRecompensa = _tipoRecompensa;
			callback = _callBack;

			// When the limit is reached, the callback is answered synchronously and neither the
			// wait popup nor the coroutine starts.
			if (VideoAdControlador.GetInstance().IsMaxVideosVistosAlcanzado())
			{
				callback(false);
				return;
			}

			popupEspera.ActivarEspera(string.Empty);
			StartCoroutine("PedirVideo");
		}

		IEnumerator PedirVideo()
		{
			// The preload request is deferred to the next frame, after the wait popup has been
			// activated.
			yield return null;
			VideoAdControlador.GetInstance().PrecargarVideo(VideoCargado);
		}

		public void VideoCargado(bool _exito)
		{
			if (_exito)
			{
				popupEspera.Cerrar();

				estaMostrandose = true;
				panel.enabled = true;

				if (bloqueoClicks.bottomAnchor.target == null)
				{
					Transform rootNGUI = GameObject.Find("RootNGUI").transform;
					bloqueoClicks.bottomAnchor.target = rootNGUI;
					bloqueoClicks.topAnchor.target = rootNGUI;
					bloqueoClicks.leftAnchor.target = rootNGUI;
					bloqueoClicks.rightAnchor.target = rootNGUI;
				}

				bloqueoClicks.cachedGameObject.SetActive(true);
				oContenedor.SetActive(true);

				if (GestionBotonAtras.Instance != null)
				{
					// Pushes CerrarConBotonAtras so the back button closes the popup and answers
					// the callback; CerrarSinCallback pops it again.
					GestionBotonAtras.Instance.Apilar(CerrarConBotonAtras);
				}

				// Outside gameplay, the management view is notified and camera movement is paused.
				// During gameplay, Desactivar hides the consumables shop instead.
				if(GameplayController._instance == null)
				{
                    if (jugador == null)
                    {
                        InicializarJugador();
                    }
                    jugador.vista.OnPopupMostrado();
                    camaraMovimiento.SendMessage("OnDisable");
				}

				Refrescar(tipoRecompensa);

				tween.PlayForward();
			}
			else
			{
				// After a failed load the popup never opens, so nothing is pushed on the
				// back-button stack and only the callback reports false.
				popupEspera.Cerrar();
				callback(false);
				return;
			}
		}

		public void Refrescar(enumRecompensa _tipoRecompensa)
		{
			tipoRecompensa = _tipoRecompensa;

			// COPAS sets no amount label, and all three reward types share the gems description
			// key.
			switch(tipoRecompensa)
			{
			case enumRecompensa.GEMAS:
				iconoGemas.SetActive(true);
				iconoCopas.SetActive(false);
				iconoRecursos.SetActive(false);
				cantidadGemas.text = RECOMPENSA_GEMAS;
				textoSuperior.text = Language.Get("GS_POPUP_VIDEO_GEMAS_PREGUNTA", "GESTION");
				textoInferior.text = Language.Get("GS_POPUP_VIDEO_GEMAS_DESCRIPCION", "GESTION");
				textoBoton.text = Language.Get("GS_POPUP_VIDEO_BOTON", "GESTION");
				break;
			case enumRecompensa.COPAS:
				iconoGemas.SetActive(false);
				iconoCopas.SetActive(true);
				iconoRecursos.SetActive(false);
				textoSuperior.text = Language.Get("GS_POPUP_VIDEO_COPAS_PREGUNTA", "GESTION");
				textoInferior.text = Language.Get("GS_POPUP_VIDEO_GEMAS_DESCRIPCION", "GESTION");
				textoBoton.text = Language.Get("GS_POPUP_VIDEO_BOTON", "GESTION");
				break;
			case enumRecompensa.RECURSOS:
				iconoGemas.SetActive(false);
				iconoCopas.SetActive(false);
				iconoRecursos.SetActive(true);
				cantidadRecursos.text = RECOMPENSA_RECURSOS;
				textoSuperior.text = Language.Get("GS_POPUP_VIDEO_RECURSOS_PREGUNTA", "GESTION");
				textoInferior.text = Language.Get("GS_POPUP_VIDEO_GEMAS_DESCRIPCION", "GESTION");
				textoBoton.text = Language.Get("GS_POPUP_VIDEO_BOTON", "GESTION");
				break;
			}
		}

		private void InicializarJugador()
		{
			jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
			camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<zaltanix.util.CamaraMovimiento>();
		}

		private void Desactivar()
		{
			bloqueoClicks.cachedGameObject.SetActive(false);

			tween.PlayReverse();
			estaMostrandose = false;

            if (GameplayController._instance != null)
			{
                UIGeneral._instance.OcultarTiendaConsumibles();
			}
			else
			{
				// jugador is only set by VideoCargado outside gameplay. Without it, the closing
				// tween still runs, but the view and camera are not restored and an error is
				// registered instead.
				if (jugador == null)
				{
					AnalyticsApi.GetInstance().RegistrarError("NullReferenceException de jugador en Desactivar de PopupOpciones");
					return;
				}

				jugador.vista.OnPopupOcultado();

				if (!jugador.vista.MostrandoPopup)
				{
					camaraMovimiento.SendMessage("OnEnable");
				}
			}
		}

		/// <summary>
		/// Pops the back-button entry pushed in VideoCargado and then closes. No callback is sent,
		/// which leaves the answer to the caller.
		/// </summary>
		public void CerrarSinCallback()
		{
			Debug.Log("Cerrar");
			if (GestionBotonAtras.Instance != null)
			{
				GestionBotonAtras.Instance.Desapilar();
			}
			Desactivar();
		}

		void Cerrar()
		{
			Debug.Log("Cerrar");

			CerrarSinCallback();

			callback(false);
		}

		/// <summary>
		/// This is the back-button entry; it closes the popup and answers false without calling
		/// Desapilar.
		/// </summary>
		private void CerrarConBotonAtras()
		{
			Desactivar();
			callback(false);
		}

		public void MostrarVideoGemas(Callback _callBack)
		{
			Debug.Log("MostrarVideoGemas");

			// Each entry point hides a visible tutorial arrow before opening the popup.
			if (TutorialControlador.Instance.EstaMostrandose)
			{
				TutorialControlador.Instance.OcultarFlecha();
			}

			Activar(enumRecompensa.GEMAS, _callBack);
		}
		public void MostrarVideoCopas(Callback _callBack)
		{
			Debug.Log("MostrarVideoCopas");

			if (TutorialControlador.Instance.EstaMostrandose)
			{
				TutorialControlador.Instance.OcultarFlecha();
			}

			Activar(enumRecompensa.COPAS, _callBack);
		}
		public void MostrarVideoRecursos(Callback _callBack)
		{
			Debug.Log("MostrarVideoRecursos");

			if (TutorialControlador.Instance.EstaMostrandose)
			{
				TutorialControlador.Instance.OcultarFlecha();
			}

			Activar(enumRecompensa.RECURSOS, _callBack);
		}

		public void OnPopupTweenFinished()
		{
			if (!bloqueoClicks.cachedGameObject.activeSelf)
			{
				panel.enabled = false;
				oContenedor.SetActive(false);
			}
		}

		public void Pulsar()
		{
			Debug.Log("-------------------------------------------Boton Pulsado");
			
			// The video starts with no completion handler, and the callback reports true as soon
			// as the button is pressed.
			VideoAdControlador.GetInstance().MostrarVideo(null);
			
			CerrarSinCallback();

			callback(true);
		}

		public enum enumRecompensa
		{
			GEMAS,
			COPAS,
			RECURSOS
		}
	}
}
