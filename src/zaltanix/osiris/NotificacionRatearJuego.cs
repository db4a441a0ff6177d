/*
 * Asks the player to rate the game with a three-button popup once enough sessions have been
 * played. A static flag marks a new session at launch and after each app pause; the next Iniciar
 * call counts that session in PlayerPrefs instead of scheduling. A later Iniciar call in the same
 * session starts the coroutine if the game is not rated. The coroutine shows the popup at a minute
 * interval with a daily cap until the player rates or refuses, and both of these set the saved
 * rated flag. RatearAhora is static and opens the platform's store page.
 */
using UnityEngine;
using System;
using System.Collections;
using zaltanix.util;
using zaltanix.osiris.gestion;

namespace zaltanix.osiris
{
	public class NotificacionRatearJuego : zaltanix.util.MonoBehaviour
	{
		private const string KEY_FECHA_ULTIMA_NOTIFICACION = "NotificacionRatearJuegoFecha_UltimaNotificacion";
		DateTime fechaUltimaNotificacion = DateTime.UtcNow;
		private const string KEY_SESIONES_TOTALES = "NotificacionRatearJuego_SesionesTotales";
		private const string KEY_JUEGO_RATEADO = "NotificacionRatearJuego_JuegoRateado";

		private const string KEY_NOTIFICACIONES_MOSTRADAS_HOY = "NotificacionRatearJuego_NotificacionesMostradasHoy";
		private const string KEY_ULTIMA_VERSION = "NotificacionRatearJuego_UltimaVersion";
		private const string KEY_FECHA_ULTIMO_REINICIO_DIARIO = "NotificacionRatearJuego_FechaUltimoReinicioDiario";

		public float sesionesHastaPrimeraNotificacion;
		public int maximoNotificacionesDiarias;
		public float minutosEntreNotificaciones;
		private int sesionesTotales;
		private bool juegoRateado;
		private int notificacionesMostradasHoy;
		DateTime fechaUltimoReinicioDiario;
		/// <summary>
		/// The version for which the rating state was last set up; compared in OnEnable.
		/// </summary>
		string ultimaVersion = string.Empty;

		/// <summary>
		/// Static, so it is shared by all instances and keeps its value across scene loads; it is
		/// true at launch so that the first Iniciar counts a session.
		/// </summary>
		static bool sesionNueva = true;

		/// <summary>
		/// Reads PlayerPrefs directly, so other code can get the count without an instance.
		/// </summary>
		public static int SesionesTotales
		{
			get {
				return PlayerPrefs.GetInt(KEY_SESIONES_TOTALES, 0);
			}
		}

		void OnEnable()
		{
			ultimaVersion = PlayerPrefs.GetString (KEY_ULTIMA_VERSION, string.Empty);

			// When the saved version text differs from 3.1f.ToString(), the last-notice time
			// resets to the server reference date. The rated flag is saved from the field, which
			// is still false on a newly created component, so the player is asked again.
			if (ultimaVersion != 3.1f.ToString())
			{
				ultimaVersion = 3.1f.ToString();
				PlayerPrefs.SetString(KEY_ULTIMA_VERSION, ultimaVersion);

				fechaUltimaNotificacion = GameConfig.fechaReferenciaServidor;
				PlayerPrefs.SetString(KEY_FECHA_ULTIMA_NOTIFICACION, fechaUltimaNotificacion.ToString());

				PlayerPrefsX.SetBool(KEY_JUEGO_RATEADO, juegoRateado);
			}
			else
			{
				if (PlayerPrefs.HasKey(KEY_FECHA_ULTIMA_NOTIFICACION))
					fechaUltimaNotificacion = DateTime.Parse(PlayerPrefs.GetString(KEY_FECHA_ULTIMA_NOTIFICACION));
				else
				{
					fechaUltimaNotificacion = GameConfig.fechaReferenciaServidor;
					PlayerPrefs.SetString(KEY_FECHA_ULTIMA_NOTIFICACION, fechaUltimaNotificacion.ToString());
				}

				juegoRateado = PlayerPrefsX.GetBool(KEY_JUEGO_RATEADO, false);
			}

			sesionesTotales = PlayerPrefs.GetInt(KEY_SESIONES_TOTALES, 0);

			if (PlayerPrefs.HasKey(KEY_FECHA_ULTIMO_REINICIO_DIARIO))
				fechaUltimoReinicioDiario = DateTime.Parse(PlayerPrefs.GetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO));
			else
			{
				fechaUltimoReinicioDiario = GameConfig.fechaReferenciaServidor;
				PlayerPrefs.SetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO, fechaUltimoReinicioDiario.ToString());
			}

			// After a full day since the saved reset time, only the stored counter is zeroed;
			// otherwise the saved count is restored.
			if (GameConfig.GetFechaActual().Subtract(fechaUltimoReinicioDiario).TotalDays >= 1.0)
			{
				fechaUltimoReinicioDiario = GameConfig.fechaReferenciaServidor;
				PlayerPrefs.SetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO, fechaUltimoReinicioDiario.ToString());

				PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, 0);
			}
			else
				notificacionesMostradasHoy = PlayerPrefs.GetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, 0);
		}

		void OnApplicationPause(bool paused)
		{
			// A pause marks a new session unless InicializacionGestion has noReiniciarAlVolver
			// set; the count itself goes up on the next Iniciar call.
			if (paused && !InicializacionGestion.GetInstance().noReiniciarAlVolver)
				sesionNueva = true;
		}

		public void Iniciar()
		{
			if (!gameObject.activeInHierarchy)
				return;

			// The session-counting call does not start the coroutine. With
			// sesionesHastaPrimeraNotificacion = 3 and two saved sessions, the first call raises
			// the count to 3, and a second call in the same session starts the prompts.
			if (sesionNueva)
			{
				sesionNueva = false;
				sesionesTotales++;
				PlayerPrefs.SetInt(KEY_SESIONES_TOTALES, sesionesTotales);
			}
			else if (!juegoRateado && sesionesTotales >= sesionesHastaPrimeraNotificacion)
				StartCoroutine("EsperarYMostrarNotificacion");
		}

		IEnumerator EsperarYMostrarNotificacion()
		{
			yield return null;

			// Ends once the positive or negative button sets juegoRateado, checked only at the top
			// of a pass. There is no first-notice delay; the interval counts from the saved
			// last-notice time.
			while (!juegoRateado)
			{
				if (notificacionesMostradasHoy >= maximoNotificacionesDiarias)
				{
					while (GameConfig.GetFechaActual().Subtract(fechaUltimoReinicioDiario).TotalDays < 1.0)
						yield return new WaitForSeconds(60);
	
					fechaUltimoReinicioDiario = GameConfig.GetFechaActual();
					PlayerPrefs.SetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO, fechaUltimoReinicioDiario.ToString());
	
					notificacionesMostradasHoy = 0;
					PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, 0);
				}

				// With 60 minutes configured and 90 minutes since the last popup, 3600 - 5400 is
				// negative, so the popup shows immediately.
				float tiempoHastaNotificacion = minutosEntreNotificaciones * 60 - (float)GameConfig.GetFechaActual().Subtract(fechaUltimaNotificacion).TotalSeconds;
				while (tiempoHastaNotificacion > 0)
				{
					yield return new WaitForSeconds(60);
					tiempoHastaNotificacion = minutosEntreNotificaciones * 60 - (float)GameConfig.GetFechaActual().Subtract(fechaUltimaNotificacion).TotalSeconds;
				}

				// MostrarNotificacion saves the time and count before the popup opens, so the next
				// pass waits a full interval even while the popup is still up.
				MostrarNotificacion();
			}
		}

		void MostrarNotificacion()
		{
			fechaUltimaNotificacion = GameConfig.GetFechaActual();
			PlayerPrefs.SetString(KEY_FECHA_ULTIMA_NOTIFICACION, fechaUltimaNotificacion.ToString());
			notificacionesMostradasHoy++;
			PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, notificacionesMostradasHoy);

			string title = Language.Get("OT_RATE_THE_GAME_POPUP_TITLE", "OTROS");
			string message = Language.Get("OT_RATE_THE_GAME_POPUP_MESSAGE", "OTROS");
			string textoBtnPositivo = Language.Get("OT_RATE_THE_GAME_POPUP_POSITIVE_BUTTON", "OTROS");
            string textoBtnNeutral = Language.Get("OT_RATE_THE_GAME_POPUP_NEUTRAL_BUTTON", "OTROS");
            string textoBtnNegativo = Language.Get("OT_RATE_THE_GAME_POPUP_NEGATIVE_BUTTON", "OTROS");

            // Any earlier subscription is removed before subscribing, and the handler removes it,
            // so one button press is handled once.
            ThreeButtonsAlertDialog.instancia.alertButtonClickedEvent -= alertButtonClickedEvent;
            ThreeButtonsAlertDialog.instancia.alertButtonClickedEvent += alertButtonClickedEvent;
            ThreeButtonsAlertDialog.instancia.ShowAlert(title, message, textoBtnPositivo, textoBtnNegativo, textoBtnNeutral);
		}

		void alertButtonClickedEvent(string button)
		{
			Debug.Log("alertButtonClickedEvent, button: " + button);

			ThreeButtonsAlertDialog.instancia.alertButtonClickedEvent -= alertButtonClickedEvent;

			// Buttons are identified by their localized text, so these keys must match the ones
			// passed to ShowAlert; the neutral button matches neither and leaves the prompts
			// running.
			if (button == Language.Get("OT_RATE_THE_GAME_POPUP_POSITIVE_BUTTON", "OTROS"))
				Ratear();
			else if (button == Language.Get("OT_RATE_THE_GAME_POPUP_NEGATIVE_BUTTON", "OTROS"))
				MarcarComoRateado();
		}

		void OnDestroy()
		{
			// Skips unsubscribing when the dialog instance is already gone at the time this object
			// is destroyed.
			if (ThreeButtonsAlertDialog.instancia != null)
				ThreeButtonsAlertDialog.instancia.alertButtonClickedEvent -= alertButtonClickedEvent;
		}

		void MarcarComoRateado()
		{
			juegoRateado = true;
			PlayerPrefsX.SetBool(KEY_JUEGO_RATEADO, juegoRateado);
		}

		void Ratear()
		{
			Debug.Log("Ratear");

			MarcarComoRateado();

			// Stopped by the name it was started with; the rated flag alone would end the loop
			// only at its next pass.
			StopCoroutine("EsperarYMostrarNotificacion");

			RatearAhora();
		}

		public static void RatearAhora()
		{
			AnalyticsApi.GetInstance().EventoTrackRatearJuego();

			// The rating event is tracked before the switch, so it is recorded on every platform,
			// including those that open nothing.
			switch (Plataforma.GetPlataforma())
			{
			case Plataforma.PLATAFORMA.ANDROID:
				Application.OpenURL("market://details?id=YOUR_PACKAGE_ID");
				break;
			case Plataforma.PLATAFORMA.IOS:
				Application.OpenURL("itms-apps://itunes.apple.com/app/empires-of-sand/idYOUR_APP_ID");
				break;
			// Web and standalone builds open no page.
			case Plataforma.PLATAFORMA.WEB:
			case Plataforma.PLATAFORMA.STANDALONE:
				break;
			default:
				// Any other platform triggers an assertion that names it.
				DebugExtra.ASSERT(false, "No esta configurado el rateo del juego para la plataforma " + Plataforma.GetPlataforma().ToString());
				break;
			}
		}
	}
}
