/*
 * Announces an active sale through repeated in-game notifications that carry the discount
 * percentage. OnEnable restores the last-notice time, the first-notice flag, the daily count and
 * the reset time from PlayerPrefs. Iniciar starts the scheduling coroutine only when GameConfig
 * reports a sale value other than 0. The coroutine waits a number of hours before the first
 * notice, then keeps notifying at a minute interval with a daily cap for as long as the sale stays
 * non-zero, and writes each notice's time and count to PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections;
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris
{
	public class NotificacionOferta : zaltanix.util.MonoBehaviour
	{
		private string KEY_FECHA_ULTIMA_NOTIFICACION = "NotificacionOferta_FechaUltimaNotificacion";
		DateTime fechaUltimaNotificacion = DateTime.UtcNow;

		private string KEY_ES_PRIMERA_NOTIFICACION = "NotificacionOferta_EsPrimeraNotificacion";

		private string KEY_NOTIFICACIONES_MOSTRADAS_HOY = "NotificacionOferta_NotificacionesMostradasHoy";
		private string KEY_FECHA_ULTIMO_REINICIO_DIARIO = "NotificacionOferta_FechaUltimoReinicioDiario";

		public float horasHastaPrimeraNotificacion;
		public int maximoNotificacionesDiarias;
		public float minutosEntreNotificaciones;
		bool esPrimeraNotificacion;
		int notificacionesMostradasHoy;
		DateTime fechaUltimoReinicioDiario;

		void OnEnable()
		{
			// The saved date is parsed with DateTime.Parse in the current culture, matching the
			// ToString used when saving it.
			if (PlayerPrefs.HasKey(KEY_FECHA_ULTIMA_NOTIFICACION))
				fechaUltimaNotificacion = DateTime.Parse(PlayerPrefs.GetString(KEY_FECHA_ULTIMA_NOTIFICACION));
			else
			{
				fechaUltimaNotificacion = GameConfig.fechaReferenciaServidor;
				PlayerPrefs.SetString(KEY_FECHA_ULTIMA_NOTIFICACION, fechaUltimaNotificacion.ToString());
			}

			// True when never saved, so the first-notice path runs until it saves false.
			esPrimeraNotificacion = PlayerPrefsX.GetBool(KEY_ES_PRIMERA_NOTIFICACION, true);

			if (PlayerPrefs.HasKey(KEY_FECHA_ULTIMO_REINICIO_DIARIO))
				fechaUltimoReinicioDiario = DateTime.Parse(PlayerPrefs.GetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO));
			else
			{
				fechaUltimoReinicioDiario = GameConfig.fechaReferenciaServidor;
				PlayerPrefs.SetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO, fechaUltimoReinicioDiario.ToString());
			}

			// The reset date stored here is the server reference date, and only the saved counter
			// is cleared.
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
			
			// An offer value of 0 starts no coroutine.
			if (GameConfig.GetOferta() != 0)
				StartCoroutine("EsperarYMostrarNotificacion");
		}

		IEnumerator EsperarYMostrarNotificacion()
		{
			// Waits one frame before the first time check.
			yield return null;

			if (esPrimeraNotificacion)
			{
				// Example: with 24 hours configured and 30 hours since the saved date, 86400 -
				// 108000 is negative, so the first notice shows without waiting.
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

			// Re-reads the offer at the start of each pass only; a value that drops to 0 during a
			// wait does not cut the wait short.
			while (GameConfig.GetOferta() != 0)
			{
				if (notificacionesMostradasHoy >= maximoNotificacionesDiarias)
				{
					// Once the cap is reached, sleeps in one-minute steps until a day has passed
					// since the last reset, then restarts the count from now.
					while (GameConfig.GetFechaActual().Subtract(fechaUltimoReinicioDiario).TotalDays < 1.0)
						yield return new WaitForSeconds(60);
	
					fechaUltimoReinicioDiario = GameConfig.GetFechaActual();
					PlayerPrefs.SetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO, fechaUltimoReinicioDiario.ToString());
	
					notificacionesMostradasHoy = 0;
					PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, 0);
				}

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
			// The percentage is scaled by 100 and formatted with "#", which rounds to a whole
			// number: a value of 0.25 gives "25", while 0 gives an empty string.
			float porcentajeOferta = GeneralConfig._GetPorcentajeOferta(GameConfig.GetOferta());
			string porcentajeOfertaTexto = (porcentajeOferta * 100.0f).ToString("#");
			string texto = string.Format(Language.Get("OT_SALE_INGAME_NOTIFICATION", "OTROS"), porcentajeOfertaTexto);
			NotificacionesIngame.GetInstance().NotificarProgramado(texto, string.Empty, 0, "NotificacionInterna_Oferta", new NotificacionIngame.OnNotificationClick(MostrarOferta), NotificacionIngame.ModoNotificacion.GESTION, NotificacionIngame.TipoNotificacion.FACEBOOK);
		}

		void MostrarOferta()
		{
			Debug.Log("MostrarOferta");
		}
	}
}
