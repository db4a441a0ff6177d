using System;
using System.Collections;
using UnityEngine;

namespace zaltanix.osiris
{
	// Pregunta tras unas horas a activos si ha votado las features para facilitarle el acceso
	public class NotificacionVotarFeatures : zaltanix.util.MonoBehaviour
	{
		/// <summary>
		/// Scales the wait before the first reminder, counted from fechaUltimaNotificacion; for
		/// example 2 means 7200 seconds after that date.
		/// </summary>
		public float horasHastaPrimeraNotificacion; // Horas que pasan desde que se ejecuta la aplicacion hasta mostrar la primera notificacion
		private bool esPrimeraNotificacion; // Indica las primeras horas desde que se ha abierto el juego
		private bool votado = false; // flag que se activa cuando lee la notificacion y alude a que ya ha votado
	    private string KEY_ES_PRIMERA_NOTIFICACION = "NotificacionVotarFeatures_EsPrimeraNotificacion";

	    /// <summary>
	    /// A day only counts once 24 hours have passed since fechaUltimoReinicioDiario, not at
	    /// midnight.
	    /// </summary>
	    public int maximoNotificacionesDiarias; // Numero maximo de notificaciones que se muestran en total por dia
		public float minutosEntreNotificaciones; // Cada cuanto se muestran las notificaciones a partir de la primera
		private int notificacionesMostradasHoy = 0; // Notificaciones acumuladas del dia
	    private string KEY_NOTIFICACIONES_MOSTRADAS_HOY = "NotificacionVotarFeatures_NotificacionesMostradasHoy";

	    private DateTime fechaUltimaNotificacion = DateTime.UtcNow;
	    private string KEY_FECHA_ULTIMA_NOTIFICACION = "NotificacionVotarFeatures_FechaUltimaNotificacion";

		private DateTime fechaUltimoReinicioDiario;
		private string KEY_FECHA_ULTIMO_REINICIO_DIARIO = "NotificacionVotarFeatures_FechaUltimoReinicioDiario";
	    private string KEY_VOTADO = "NotificacionVotarFeatures_Votado";

		private void OnEnable()
		{
			// Recuperamos la fecha de la última notificacion
			if (PlayerPrefs.HasKey(KEY_FECHA_ULTIMA_NOTIFICACION))
			{
				// The saved value comes from DateTime.ToString() with the current culture, so it
				// parses back only under a matching culture; a mismatch throws FormatException
				// here.
				fechaUltimaNotificacion = DateTime.Parse(PlayerPrefs.GetString(KEY_FECHA_ULTIMA_NOTIFICACION));
			}
			else
			{
				// On a first run the first-reminder delay is measured from the server reference
				// date rather than from the launch.
				fechaUltimaNotificacion = GameConfig.fechaReferenciaServidor; // Se inicializa a la fecha de referencia del servidor
	            PlayerPrefs.SetString(KEY_FECHA_ULTIMA_NOTIFICACION, fechaUltimaNotificacion.ToString());
			}
			votado = PlayerPrefsX.GetBool(KEY_VOTADO, false);
	        esPrimeraNotificacion = PlayerPrefsX.GetBool(KEY_ES_PRIMERA_NOTIFICACION, true);

			// Recuperamos la fecha de reinicio diario
			if (PlayerPrefs.HasKey(KEY_FECHA_ULTIMO_REINICIO_DIARIO))
			{
				fechaUltimoReinicioDiario = DateTime.Parse(PlayerPrefs.GetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO));
			}
			else
			{
				fechaUltimoReinicioDiario = GameConfig.fechaReferenciaServidor; // El reinicio diario se forzará inmediatamente
				PlayerPrefs.SetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO, fechaUltimoReinicioDiario.ToString());
			}
			// When a day has passed, the stored count is reset to zero and the field keeps its
			// default of zero, so both agree on an empty count.
			if (GameConfig.GetFechaActual().Subtract(fechaUltimoReinicioDiario).TotalDays >= 1f) {
				fechaUltimoReinicioDiario = GameConfig.fechaReferenciaServidor;
				PlayerPrefs.SetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO, fechaUltimoReinicioDiario.ToString());

				PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, 0);
			} else {
				notificacionesMostradasHoy = PlayerPrefs.GetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, 0);
			}
		}

		/// <summary>
		/// Does nothing while the object is inactive in the hierarchy, because a coroutine cannot
		/// start there. Once the player has voted, it starts nothing.
		/// </summary>
		public void Iniciar(){
			if(!gameObject.activeInHierarchy){
				return;
			}
			if(!votado) {
				StartCoroutine ("EsperarYMostrarNotificacion");
			}
		}

		private IEnumerator EsperarYMostrarNotificacion()
		{
	        // Waits one frame so that GameConfig.GetFechaActual is read after the server config
	        // has had a frame to initialise.
	        yield return null; // Para evitar que compruebe el cambio de dia antes de que se inicialice el servidor de Game Config

	        if (esPrimeraNotificacion) {
	            // Seconds still left before the first reminder. For example, 2 hours with 1800 s
	            // already passed gives 7200 - 1800 = 5400 s. A value of zero or less shows the
	            // reminder at once.
	            float tiempoHastaNotificacion = horasHastaPrimeraNotificacion * 3600f - (float)GameConfig.GetFechaActual().Subtract(fechaUltimaNotificacion).TotalSeconds;
	            while (tiempoHastaNotificacion > 0f)
	            {
	                // Checks only once a minute, so a reminder can appear up to 60 s after it
	                // becomes due.
	                yield return new WaitForSeconds(60f); // No usamos Time.deltaTime porque queremos simular el tiempo que haya pasado con el juego cerrado
	                tiempoHastaNotificacion = horasHastaPrimeraNotificacion*3600f - (float)GameConfig.GetFechaActual().Subtract(fechaUltimaNotificacion).TotalSeconds;
	            }
	            // The flag is saved before the reminder is shown, so a restart never repeats the
	            // first delay.
	            esPrimeraNotificacion = false;
	            PlayerPrefsX.SetBool(KEY_ES_PRIMERA_NOTIFICACION, esPrimeraNotificacion);
	            fechaUltimaNotificacion = GameConfig.GetFechaActual();
	            PlayerPrefs.SetString(KEY_FECHA_ULTIMA_NOTIFICACION, fechaUltimaNotificacion.ToString());
	            notificacionesMostradasHoy ++;
	            PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY,notificacionesMostradasHoy);
	            MostrarNotificacion();
	        }

	        while(!votado){

	            // Once the daily limit is reached, this waits until 24 hours have passed since the
	            // last daily reset and then starts a new count.
	            if(notificacionesMostradasHoy >= maximoNotificacionesDiarias){
	                // Estamos esperando a volver a empezar el día para mostrar mas notificaciones, o haya cerrado app durante esa espera y se ejecutara el bucle de nuevo
					while (GameConfig.GetFechaActual().Subtract(fechaUltimoReinicioDiario).TotalDays < 1f)
					{
						yield return new WaitForSeconds(60f); // No usamos Time.deltaTime porque queremos simular el tiempo que haya pasado con el juego cerrado
					}
					// Reiniciamos el día
					fechaUltimoReinicioDiario = GameConfig.GetFechaActual();
					PlayerPrefs.SetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO, fechaUltimoReinicioDiario.ToString());
					notificacionesMostradasHoy = 0;
					PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, 0);
	            }
				// Gap left since the previous reminder. For example, 30 minutes with 600 s elapsed
				// gives 1800 - 600 = 1200 s of waiting.
				float tiempoHastaNotificacion = minutosEntreNotificaciones*60f - (float)GameConfig.GetFechaActual().Subtract(fechaUltimaNotificacion).TotalSeconds;
				while(tiempoHastaNotificacion > 0f) {
					yield return new WaitForSeconds (60f); // No usamos Time.deltaTime porque queremos simular el tiempo que haya pasado con el juego cerrado
					tiempoHastaNotificacion = minutosEntreNotificaciones*60f - (float)GameConfig.GetFechaActual().Subtract(fechaUltimaNotificacion).TotalSeconds;
				}
				fechaUltimaNotificacion = GameConfig.GetFechaActual();
				PlayerPrefs.SetString(KEY_FECHA_ULTIMA_NOTIFICACION, fechaUltimaNotificacion.ToString());
				notificacionesMostradasHoy++;
				PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, notificacionesMostradasHoy);
				MostrarNotificacion();
	        }
	    }

		// Muestra la notificacion interna para que poder votar las feature
		private void MostrarNotificacion()
		{
			// Mostramos notificación interna
			string mensaje = Language.Get("OT_VOTE_FEATURES_INGAME_NOTIFICATION", "OTROS");
			// The notification is queued as scheduled, so the queue adds its own 120 s spacing. It
			// is dropped if the Management scene is not loaded.
			NotificacionesIngame.GetInstance().NotificarProgramado(mensaje, "", 0, "NotificacionInterna_VotarFeatures", Votar, NotificacionIngame.ModoNotificacion.GESTION, NotificacionIngame.TipoNotificacion.FACEBOOK);
		}

		// Se ejecuta al pulsar la notificacion, dejaremos de mostrar notificaciones porque el usuario ya ha votado las features y sabe dónde está el boton
		private void Votar()
		{
	        Debug.Log("Votar");
	        votado = true;
			PlayerPrefsX.SetBool(KEY_VOTADO, votado);
			// Stopping by name only works because the coroutine was started with the string
			// overload.
			StopCoroutine ("EsperarYMostrarNotificacion");
	    }
	}
}
