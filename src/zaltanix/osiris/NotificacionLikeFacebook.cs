/*
 * Reminds the player with in-game notifications to like the game's Facebook page, and pays 100
 * coins when a notice is clicked. OnEnable loads the schedule state from PlayerPrefs; Iniciar then
 * starts the timing coroutine only if the user has not liked the page yet. The coroutine shows a
 * first notice after a number of hours, then more notices at a minimum minute gap with a daily
 * cap, and stops once Usuario reports the like. Each notice updates the saved time and count
 * before it appears.
 */
using UnityEngine;
using System;
using System.Collections;
using zaltanix.util;

namespace zaltanix.osiris
{
	public class NotificacionLikeFacebook : zaltanix.util.MonoBehaviour
	{
		private string KEY_FECHA_ULTIMA_NOTIFICACION = "NotificacionLikeFacebook_FechaUltimaNotificacion";
		/// <summary>
		/// Overwritten in OnEnable by the saved value or by the server reference date.
		/// </summary>
		DateTime fechaUltimaNotificacion = DateTime.UtcNow;

		private string KEY_ES_PRIMERA_NOTIFICACION = "NotificacionLikeFacebook_EsPrimeraNotificacion";

		private string KEY_NOTIFICACIONES_MOSTRADAS_HOY = "NotificacionLikeFacebook_NotificacionesMostradasHoy";
		private string KEY_FECHA_ULTIMO_REINICIO_DIARIO = "NotificacionLikeFacebook_FechaUltimoReinicioDiario";

		public float horasHastaPrimeraNotificacion;
		public int maximoNotificacionesDiarias;
		public float minutosEntreNotificaciones;
		bool esPrimeraNotificacion;
		int notificacionesMostradasHoy;
		DateTime fechaUltimoReinicioDiario;

		void OnEnable()
		{
			if (PlayerPrefs.HasKey(KEY_FECHA_ULTIMA_NOTIFICACION))
				fechaUltimaNotificacion = DateTime.Parse(PlayerPrefs.GetString(KEY_FECHA_ULTIMA_NOTIFICACION));
			else
			{
				fechaUltimaNotificacion = GameConfig.fechaReferenciaServidor;
				PlayerPrefs.SetString(KEY_FECHA_ULTIMA_NOTIFICACION, fechaUltimaNotificacion.ToString());
			}

			// PlayerPrefsX defaults to true here, so a player with no saved flag goes through the
			// first-notice delay.
			esPrimeraNotificacion = PlayerPrefsX.GetBool(KEY_ES_PRIMERA_NOTIFICACION, true);

			if (PlayerPrefs.HasKey(KEY_FECHA_ULTIMO_REINICIO_DIARIO))
				fechaUltimoReinicioDiario = DateTime.Parse(PlayerPrefs.GetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO));
			else
			{
				fechaUltimoReinicioDiario = GameConfig.fechaReferenciaServidor;
				PlayerPrefs.SetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO, fechaUltimoReinicioDiario.ToString());
			}

			// Once a day has elapsed since the saved reset time, only the stored counter is zeroed
			// and the in-memory count stays as it was; within the day, the saved count is loaded.
			if (GameConfig.GetFechaActual().Subtract(fechaUltimoReinicioDiario).TotalDays >= 1.0)
			{
				fechaUltimoReinicioDiario = GameConfig.fechaReferenciaServidor;
				PlayerPrefs.SetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO, fechaUltimoReinicioDiario.ToString());

				PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, 0);
			}
			else
				notificacionesMostradasHoy = PlayerPrefs.GetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, 0);
		}

		public void Iniciar()
		{
			if (!gameObject.activeInHierarchy)
				return;
			
			// Nothing is scheduled for a player who has already liked the page.
			if (!Usuario.GetInstance().LikeFacebook)
				StartCoroutine("EsperarYMostrarNotificacion");
		}

		IEnumerator EsperarYMostrarNotificacion()
		{
			Debug.Log("NotificacionLikeFacebook EsperarYMostrarNotificacion");

			yield return null;

			if (esPrimeraNotificacion)
			{
				// Example: with 1 hour configured and 20 minutes elapsed since the saved time,
				// 3600 - 1200 = 2400 s remain, and this is re-checked each minute.
				float tiempoHastaNotificacion = horasHastaPrimeraNotificacion * 3600 - (float)GameConfig.GetFechaActual().Subtract(fechaUltimaNotificacion).TotalSeconds;
				while (tiempoHastaNotificacion > 0)
				{
					yield return new WaitForSeconds(60);
					tiempoHastaNotificacion = horasHastaPrimeraNotificacion * 3600 - (float)GameConfig.GetFechaActual().Subtract(fechaUltimaNotificacion).TotalSeconds;
				}

				esPrimeraNotificacion = false;
				PlayerPrefsX.SetBool(KEY_ES_PRIMERA_NOTIFICACION, false);

				fechaUltimaNotificacion = GameConfig.GetFechaActual();
				PlayerPrefs.SetString(KEY_FECHA_ULTIMA_NOTIFICACION, fechaUltimaNotificacion.ToString());
				notificacionesMostradasHoy++;
				PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, notificacionesMostradasHoy);

				MostrarNotificacion();
			}

			// The like flag is tested only at the top of each pass, so a wait that is already in
			// progress finishes and its notice still appears.
			while (!Usuario.GetInstance().LikeFacebook)
			{
				// When the cap is reached, the day restarts at the moment a full day has passed
				// since the last reset, not at midnight.
				if (notificacionesMostradasHoy >= maximoNotificacionesDiarias)
				{
					while (GameConfig.GetFechaActual().Subtract(fechaUltimoReinicioDiario).TotalDays < 1.0)
						yield return new WaitForSeconds(60);
	
					fechaUltimoReinicioDiario = GameConfig.GetFechaActual();
					PlayerPrefs.SetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO, fechaUltimoReinicioDiario.ToString());
	
					notificacionesMostradasHoy = 0;
					PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, 0);
				}

				// Minutes are converted to seconds and reduced by the time since the last notice;
				// 15 minutes with 5 elapsed leaves 600 s.
				float tiempoHastaNotificacion = minutosEntreNotificaciones * 60 - (float)GameConfig.GetFechaActual().Subtract(fechaUltimaNotificacion).TotalSeconds;
				while (tiempoHastaNotificacion > 0)
				{
					yield return new WaitForSeconds(60);
					tiempoHastaNotificacion = minutosEntreNotificaciones * 60 - (float)GameConfig.GetFechaActual().Subtract(fechaUltimaNotificacion).TotalSeconds;
				}

				fechaUltimaNotificacion = GameConfig.GetFechaActual();
				PlayerPrefs.SetString(KEY_FECHA_ULTIMA_NOTIFICACION, fechaUltimaNotificacion.ToString());
				notificacionesMostradasHoy++;
				PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, notificacionesMostradasHoy);

				MostrarNotificacion();
			}
		}

		void MostrarNotificacion()
		{
			Debug.Log("NotificacionLikeFacebook MostrarNotificacion");

			// The 100 in the message matches the 100 coins given in LikeFacebook, so both must
			// change together.
			string texto = string.Format(Language.Get("OT_LIKE_FACEBOOK_INGAME_NOTIFICATION", "OTROS"), 100);
			NotificacionesIngame.GetInstance().NotificarProgramado(texto, string.Empty, 0, "NotificacionInterna_LikeFacebook", new NotificacionIngame.OnNotificationClick(LikeFacebook), NotificacionIngame.ModoNotificacion.GESTION, NotificacionIngame.TipoNotificacion.FACEBOOK);
		}

		void LikeFacebook()
		{
			Debug.Log("LikeFacebook");

			// Stopped by the same name it was started with.
			StopCoroutine("EsperarYMostrarNotificacion");

			FacebookApi.GetInstance().LikeFacebook();

			// The coin reward depends on an object named "InterfazRecursos" being in the scene;
			// without it, the like is still sent but no coins are added.
			GameObject infoRecursos = GameObject.Find("InterfazRecursos");
			if (infoRecursos != null)
			{
				zaltanix.osiris.gestion.JugadorControlador  jugadorControlador = infoRecursos.GetComponent<zaltanix.osiris.gestion.JugadorControlador>();
				jugadorControlador.SumarMonedas(100);
			}
		}
	}
}
