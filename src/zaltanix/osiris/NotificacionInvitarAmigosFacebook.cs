/*
 * Schedules in-game notifications that ask the player to invite Facebook friends, and opens the
 * invitation dialog when one is clicked. OnEnable restores the last-shown time, the first-notice
 * flag, the daily count and the daily reset time from PlayerPrefs; Iniciar is called afterwards
 * and waits for Facebook to be initialised before starting the timing coroutine. That coroutine
 * shows a first notice after a delay in hours, then repeats at a minute interval under a daily
 * cap, and only while an invite reward is available. Every notice is written to PlayerPrefs at
 * once, so the schedule survives restarts, and clicking a notice stops the coroutine.
 */
using UnityEngine;
using System;
using System.Collections;
using zaltanix.util;
using zaltanix.osiris.gestion;

namespace zaltanix.osiris
{
	public class NotificacionInvitarAmigosFacebook : zaltanix.util.MonoBehaviour
	{
		private string KEY_FECHA_ULTIMA_NOTIFICACION = "NotificacionInvitarAmigosFacebook_FechaUltimaNotificacion";
		/// <summary>
		/// Replaced in OnEnable; dates are saved with DateTime.ToString and read back with
		/// DateTime.Parse, both using the current culture's format.
		/// </summary>
		DateTime fechaUltimaNotificacion = DateTime.UtcNow;

		private string KEY_ES_PRIMERA_NOTIFICACION = "NotificacionInvitarAmigosFacebook_EsPrimeraNotificacion";

		private string KEY_NOTIFICACIONES_MOSTRADAS_HOY = "NotificacionInvitarAmigosFacebook_NotificacionesMostradasHoy";
		private string KEY_FECHA_ULTIMO_REINICIO_DIARIO = "NotificacionInvitarAmigosFacebook_FechaUltimoReinicioDiario";

		public float horasHastaPrimeraNotificacion;
		public int maximoNotificacionesDiarias;
		public float minutosEntreNotificaciones;
		bool esPrimeraNotificacion;
		int notificacionesMostradasHoy;
		DateTime fechaUltimoReinicioDiario;

		void OnEnable()
		{
			// When nothing is stored yet, the server reference date becomes the starting point, so
			// the first delay is measured from it rather than from this moment.
			if (PlayerPrefs.HasKey(KEY_FECHA_ULTIMA_NOTIFICACION))
				fechaUltimaNotificacion = DateTime.Parse(PlayerPrefs.GetString(KEY_FECHA_ULTIMA_NOTIFICACION));
			else
			{
				fechaUltimaNotificacion = GameConfig.fechaReferenciaServidor;
				PlayerPrefs.SetString(KEY_FECHA_ULTIMA_NOTIFICACION, fechaUltimaNotificacion.ToString());
			}

			esPrimeraNotificacion = PlayerPrefsX.GetBool(KEY_ES_PRIMERA_NOTIFICACION, true);

			if (PlayerPrefs.HasKey(KEY_FECHA_ULTIMO_REINICIO_DIARIO))
				fechaUltimoReinicioDiario = DateTime.Parse(PlayerPrefs.GetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO));
			else
			{
				fechaUltimoReinicioDiario = GameConfig.fechaReferenciaServidor;
				PlayerPrefs.SetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO, fechaUltimoReinicioDiario.ToString());
			}

			// If a full day has passed since the stored reset time, only the stored count goes to
			// zero and the in-memory count keeps its current value; otherwise the count saved
			// today is restored.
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
			// Unity cannot start a coroutine on an inactive GameObject, so the call is ignored in
			// that case.
			if (!gameObject.activeInHierarchy)
				return;

			// Started by name so that InvitarAmigos can stop it with StopCoroutine using the same
			// string.
			StartCoroutine("EsperarEIniciar");
		}

		IEnumerator EsperarEIniciar()
		{
			// Polls once a second until the Facebook layer reports that it is initialised.
			while (!FacebookApi.GetInstance().GetIniciadoFacebook())
				yield return new WaitForSeconds(1);

			StartCoroutine("EsperarYMostrarNotificacion");
		}

		IEnumerator EsperarYMostrarNotificacion()
		{
			Debug.Log("NotificacionInvitarAmigosFacebook EsperarYMostrarNotificacion");

			yield return null;

			if (esPrimeraNotificacion)
			{
				// Seconds still to wait: with 2 hours configured and 1.5 hours since the stored
				// date, this gives 7200 - 5400 = 1800. Because polling runs every 60 s, the notice
				// can come up to a minute late.
				float tiempoHastaNotificacion = horasHastaPrimeraNotificacion * 3600 - (float)GameConfig.GetFechaActual().Subtract(fechaUltimaNotificacion).TotalSeconds;
				while (tiempoHastaNotificacion > 0)
				{
					yield return new WaitForSeconds(60);
					tiempoHastaNotificacion = horasHastaPrimeraNotificacion * 3600 - (float)GameConfig.GetFechaActual().Subtract(fechaUltimaNotificacion).TotalSeconds;
				}

				// The flag and time are saved before the notice is shown, so a restart after this
				// point does not repeat the first notice.
				esPrimeraNotificacion = false;
				PlayerPrefsX.SetBool(KEY_ES_PRIMERA_NOTIFICACION, false);

				fechaUltimaNotificacion = GameConfig.GetFechaActual();
				PlayerPrefs.SetString(KEY_FECHA_ULTIMA_NOTIFICACION, fechaUltimaNotificacion.ToString());
				notificacionesMostradasHoy++;
				PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, notificacionesMostradasHoy);

				MostrarNotificacion();
			}

			// Ends when Facebook is no longer initialised at the start of a pass; the waits inside
			// the pass do not re-check it.
			while (FacebookApi.GetInstance().GetIniciadoFacebook())
			{
				// With a cap of 3, the fourth pass waits until a day has passed since the last
				// reset, then restarts the day from now with a count of zero.
				if (notificacionesMostradasHoy >= maximoNotificacionesDiarias)
				{
					while (GameConfig.GetFechaActual().Subtract(fechaUltimoReinicioDiario).TotalDays < 1.0)
						yield return new WaitForSeconds(60);
	
					fechaUltimoReinicioDiario = GameConfig.GetFechaActual();
					PlayerPrefs.SetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO, fechaUltimoReinicioDiario.ToString());
	
					notificacionesMostradasHoy = 0;
					PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, 0);
				}

				// No notice is shown while there is no invite reward to offer; this is checked
				// once a minute.
				while (!Usuario.GetInstance().HayRecompensaInvitarAmigos())
					yield return new WaitForSeconds(60);

				// The interval is measured from the last notice, so a gap already longer than the
				// interval gives a negative value and the notice shows at once.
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
			Debug.Log("NotificacionInvitarAmigosFacebook MostrarNotificacion");

			string texto = Language.Get("OT_INVITE_FACEBOOK_FRIENDS_INGAME_NOTIFICATION", "OTROS");
			NotificacionesIngame.GetInstance().NotificarProgramado(texto, string.Empty, 0, "NotificacionInterna_InvitarAmigosFacebook", new NotificacionIngame.OnNotificationClick(InvitarAmigos), NotificacionIngame.ModoNotificacion.GESTION, NotificacionIngame.TipoNotificacion.FACEBOOK);
		}

		void InvitarAmigos()
		{
			Debug.Log("InvitarAmigos");

			// Stops further notices for the rest of this run; a later Iniciar call starts them
			// again.
			StopCoroutine("EsperarYMostrarNotificacion");

			FacebookApi.GetInstance().SendInvitationFriends();
		}
	}
}
