/*
 * Runs the daily-streak popup. Activar shows the popup, blocks clicks, pauses camera movement and
 * configures each indicator from the stored streak. Cobrar marks the streak as claimed and closes
 * the popup, and Desactivar starts the closing tween and chains into a gems video offer. Hiding
 * the panel waits for OnPopupTweenFinished, which uses the click blocker's active state to tell a
 * finished closing tween from a finished opening one. The camera is paused and resumed by sending
 * OnDisable and OnEnable.
 */
using zaltanix.osiris.almacen;
using zaltanix.osiris.estadisticas;
using zaltanix.util;
using UnityEngine;

namespace zaltanix.osiris.gestion
{
	public class PopupRachaDiaria : zaltanix.util.MonoBehaviour
	{
		public GameObject oContenedor;
		public TweenPosition tween;
		public TweenScale tweenMarcoMision;
		public UIWidget bloqueoClicks;
		public IndicadorRachaDiaria[] indicadores;
		public UILabel titulo;
		public UILabel textoArriba;
		public UILabel textoAbajo;
		public UILabel textoMision;
		public ParticleSystem efecto;
		public PopupVideo popupVideo;

		private bool estaMostrandose = false;
		private UIPanel panel;

		private JugadorControlador jugador;
		private zaltanix.util.CamaraMovimiento camaraMovimiento;

		public bool EstaMostrandose { get { return estaMostrandose; } }

		void Start()
		{
			panel = GetComponent<UIPanel>();
			panel.enabled = false;
			oContenedor.SetActive(false);
			tweenMarcoMision.gameObject.SetActive(false);

			titulo.text = Language.Get("GS_DAILY_STREAK_POPUP_TITLE", "GESTION");
			textoArriba.text = Language.Get("GS_DAILY_STREAK_POPUP_EXPLANATION_1", "GESTION");
			textoAbajo.text = Language.Get("GS_DAILY_STREAK_POPUP_EXPLANATION_2", "GESTION");
			textoMision.text = Language.Get("GS_GOT_NEW_MISSION", "GESTION");
		}

		public void Activar()
		{
			estaMostrandose = true;
			panel.enabled = true;

			// The blocker's anchors are bound to RootNGUI only the first time, while the bottom
			// anchor still has no target.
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
			bool huboNuevaMision = Misiones.MisionCobrada();
			tweenMarcoMision.gameObject.SetActive(huboNuevaMision);

            // The player controller and camera are cached on the first opening, and Desactivar and
            // OnPopupTweenFinished rely on them being set.
            if (jugador == null)
            {
                jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
                camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<zaltanix.util.CamaraMovimiento>();
            }

			jugador.vista.OnPopupMostrado();
			camaraMovimiento.SendMessage("OnDisable");

			tween.PlayForward();

			if (tweenMarcoMision.gameObject.activeInHierarchy)
				tweenMarcoMision.PlayForward();

			// GetRacha is shifted down by one to a zero-based index that matches the indicator
			// array.
			int rachaActual = GameConfig.GetUsuarioLocalData().GetRacha() - 1;
			for (int i = 0; i < indicadores.Length; i++)
			{
				int cantidadRecompensa = GeneralConfig._GetRecompensasRachasDiarias(i);
				IndicadorRachaDiaria indicador = indicadores[i];
				int dias = i + 1;
				string diasString = dias.ToString();

				// The last indicator stands for that day and every longer streak, so its label
				// gets a plus prefix.
				if (i == (indicadores.Length - 1))
				{
					diasString = "+ " + diasString;
				}

				// Example with 7 indicators: a streak of 3 gives rachaActual 2, so indicator 2 is
				// current, indicators 0 and 1 show as claimed, and 3 to 6 are dimmed. A streak of
				// 10 gives rachaActual 9, which is beyond the last index 6. Indicator 6 is then
				// current and all earlier indicators show as claimed.
				if(rachaActual == i || (i == (indicadores.Length - 1) && rachaActual > i))
				{
					indicador.ActivarRachaActual(diasString, dias, cantidadRecompensa);
				}
				else
				{
					indicador.ActivarOtraRacha(diasString, dias, cantidadRecompensa, i <= rachaActual);
				}
			}
		}

		public void Desactivar()
		{
			bloqueoClicks.cachedGameObject.SetActive(false);

			tween.PlayReverse();
			tweenMarcoMision.PlayReverse();

			// A pending level-up is tracked in analytics and animated when the popup closes.
			if(Usuario.GetInstance().EsNivelSuperior())
			{
				AnalyticsApi.GetInstance().EventoTrackNivel(Usuario.GetInstance().Nivel);
				jugador.vista.AnimarSubidaNivelCiudad();
			}

			VideoAdControlador.GetInstance().SetRecompensaControlador(InicializacionGestion.GetInstance().videoAdRecompensaControlador);
			popupVideo.Activar(PopupVideo.enumRecompensa.GEMAS, OnPopupVideoCerrado);
		}

		void OnPopupVideoCerrado(bool _visto)
		{
			if(_visto)
			{
				AnalyticsApi.GetInstance().TrackVideoVisto("RACHA");
			}

			InicializacionGestion.GetInstance().IniciarBotonOfertaEspecial();
		}

		public void Cobrar()
		{
			Usuario.GetInstance().RachaCobrada = true;
			efecto.gameObject.SetActive(true);
			efecto.Play();
			if (GeneralConfig.SonidoHabilitado)
				audio.Play();
			Cerrar();
		}

		void Cerrar()
		{
			Debug.Log("Cerrar");
			Desactivar();
		}

		public void OnPopupTweenFinished()
		{
			if (!bloqueoClicks.cachedGameObject.activeSelf)
			{
				estaMostrandose = false;
				panel.enabled = false;
				oContenedor.SetActive(false);
				tweenMarcoMision.gameObject.SetActive(false);

				jugador.vista.OnPopupOcultado();

				if (!jugador.vista.MostrandoPopup)
				{
					camaraMovimiento.SendMessage("OnEnable");
				}
			}
		}
	}
}
