/*
 * Repeatedly asks the player for feedback through an in-game notice until they click it. OnEnable
 * loads from PlayerPrefs the last-notice time, whether feedback was given, the first-notice flag,
 * the daily count and the daily window start. Iniciar starts EsperarYMostrarNotificacion only
 * while feedback is pending. The coroutine waits horasHastaPrimeraNotificacion for the first
 * notice, then spaces notices by minutosEntreNotificaciones, with at most
 * maximoNotificacionesDiarias per 24-hour window. Clicking runs DarFeedback, which saves the flag
 * and stops the coroutine, so Iniciar will not start it again in later sessions.
 */
using System;
using System.Collections;
using zaltanix.osiris.gestion;
using UnityEngine;

namespace zaltanix.osiris {
    public class NotificacionFeedback : zaltanix.util.MonoBehaviour {


        public float horasHastaPrimeraNotificacion; //Horas que transcurrirán desde la primera vez que el jugador entre desde que le saldrá la primera notificación, devuelve un float
        public int maximoNotificacionesDiarias; // al llegar a este número se reiniciará el contador automáticamente cada 24 horas para seguir enviando notificaciones, devuelve un int
        public float minutosEntreNotificaciones; // cantidad de tiempo entre notificaciones, para evitar que explote si no son todas las horas, devuelve un float
        private String KEY_FECHA_ULTIMA_NOTIFICACION = "NotificacionFeedback_FechaUltimaNotificacion";
        private DateTime fechaUltimaNotificacion = DateTime.UtcNow;
        private String KEY_ES_PRIMERA_NOTIFICACION = "NotificacionFeedback_EsPrimeraNotificacion";
        /// <summary>
        /// Persisted flag: once true, Iniciar skips the coroutine and the loop condition is false.
        /// </summary>
        private String KEY_FEEDBACK_DADO = "NotificacionFeedback_FeedbackDado";
        private String KEY_NOTIFICACIONES_MOSTRADAS_HOY = "NotificacionFeedback_NotificacionesMostradasHoy";
        private String KEY_FECHA_ULTIMO_REINICIO_DIARIO = "FechaUltimoReinicioDiario";
        private bool esPrimeraNotificacion; //para chequear si es la primera vez que se muestra y aparece inicialmente por las horasHastaPrimeraNotificacion
        private bool feedbackDado;
        private int notificacionesMostradasHoy;  //contador de notificaciones en el día para no explotar al jugador
        /// <summary>
        /// Start of the current 24-hour window used to zero the daily count.
        /// </summary>
        private DateTime fechaUltimoReinicioDiario;

        void OnEnable() {
            // A missing date is seeded with the reference date and written back, so the
            // first-notice delay is measured from it in every later session.
            if (PlayerPrefs.HasKey(KEY_FECHA_ULTIMA_NOTIFICACION)) {
                this.fechaUltimaNotificacion = DateTime.Parse(PlayerPrefs.GetString(KEY_FECHA_ULTIMA_NOTIFICACION));
            } else {
                this.fechaUltimaNotificacion = GameConfig.fechaReferenciaServidor;
                PlayerPrefs.SetString(KEY_FECHA_ULTIMA_NOTIFICACION, this.fechaUltimaNotificacion.ToString());
            }

            // Loaded here because Iniciar reads it to decide whether to schedule at all; it
            // defaults to false on a fresh install.
            feedbackDado = PlayerPrefsX.GetBool(KEY_FEEDBACK_DADO, false);
            esPrimeraNotificacion = PlayerPrefsX.GetBool(KEY_ES_PRIMERA_NOTIFICACION, true);

            if (PlayerPrefs.HasKey(KEY_FECHA_ULTIMO_REINICIO_DIARIO)) {
                this.fechaUltimoReinicioDiario = DateTime.Parse(PlayerPrefs.GetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO));
            } else {
                this.fechaUltimoReinicioDiario = GameConfig.fechaReferenciaServidor;
                PlayerPrefs.SetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO, this.fechaUltimoReinicioDiario.ToString());
            }

            // Resets the stored count when the window is a day or more old; otherwise restores the
            // saved count for this window.
            if (GameConfig.GetFechaActual().Subtract(fechaUltimoReinicioDiario).TotalDays >= 1) {
                this.fechaUltimoReinicioDiario = GameConfig.fechaReferenciaServidor;
                PlayerPrefs.SetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO, this.fechaUltimoReinicioDiario.ToString());
                PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, 0);
            } else {
                notificacionesMostradasHoy = PlayerPrefs.GetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, 0);
            }
        }

        public void Iniciar() {
            // Unity cannot start coroutines on an inactive GameObject, so this returns early
            // instead.
            if (!this.gameObject.activeInHierarchy) return;

            if (!feedbackDado) {
                // Started by name so DarFeedback can stop it with the same string.
                StartCoroutine("EsperarYMostrarNotificacion");
            }
        }
        private IEnumerator EsperarYMostrarNotificacion() {
            // Waits one frame before any timing check.
            yield return null;
            if (esPrimeraNotificacion) {
                // With 24 hours and 23 elapsed since the last notice, 86400 − 82800 = 3600 s
                // remain, rechecked each minute.
                float tiempoHastaNotificacion = horasHastaPrimeraNotificacion * 3600 - (float)GameConfig.GetFechaActual().Subtract(fechaUltimaNotificacion).TotalSeconds;
                while (tiempoHastaNotificacion > 0) {
                    yield return new WaitForSeconds(60);
                    tiempoHastaNotificacion = this.horasHastaPrimeraNotificacion * 3600 - (float)GameConfig.GetFechaActual().Subtract(fechaUltimaNotificacion).TotalSeconds;
                }
                // Saved before showing, so a restart does not repeat the first notice; this branch
                // ignores the daily cap.
                esPrimeraNotificacion = false;
                PlayerPrefsX.SetBool(KEY_ES_PRIMERA_NOTIFICACION, false);
                fechaUltimaNotificacion = GameConfig.GetFechaActual();
                PlayerPrefs.SetString(KEY_FECHA_ULTIMA_NOTIFICACION, fechaUltimaNotificacion.ToString());
                notificacionesMostradasHoy += 1;
                PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, notificacionesMostradasHoy);
                MostrarNotificacion();
            }

            //comenzará a crearse notificaciones hasta que haga algo
            while (!feedbackDado) {
                // At the cap, for example 2 of 2, it polls each minute until one day after the
                // window start, then starts a new window now with the count at 0.
                if (notificacionesMostradasHoy >= maximoNotificacionesDiarias) { //si aun no ha llegado al máximo diario ignoro toda esta espera
                    while (GameConfig.GetFechaActual().Subtract(fechaUltimoReinicioDiario).TotalDays < 1) {
                        yield return new WaitForSeconds(60);
                    }
                    fechaUltimoReinicioDiario = GameConfig.GetFechaActual();
                    PlayerPrefs.SetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO, fechaUltimoReinicioDiario.ToString());
                    notificacionesMostradasHoy = 0;
                    PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, 0);
                }
                //pausar las notificaciones hasta que pase el tiempo definido
                float tiempoHastaNotificacion = minutosEntreNotificaciones * 60 - (float)GameConfig.GetFechaActual().Subtract(fechaUltimaNotificacion).TotalSeconds;
                // Loops in 60-second steps until minutosEntreNotificaciones × 60 seconds have
                // passed since the last notice; 0 minutes skips the wait.
                while (tiempoHastaNotificacion > 0) {
                    yield return new WaitForSeconds(60);
                    tiempoHastaNotificacion = this.minutosEntreNotificaciones * 60 - (float)GameConfig.GetFechaActual().Subtract(fechaUltimaNotificacion).TotalSeconds;
                }

                // Persisted before showing so spacing and cap survive a restart.
                fechaUltimaNotificacion = GameConfig.GetFechaActual();
                PlayerPrefs.SetString(KEY_FECHA_ULTIMA_NOTIFICACION, fechaUltimaNotificacion.ToString());
                notificacionesMostradasHoy += 1;
                PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, notificacionesMostradasHoy);
                MostrarNotificacion();
            }
        }
        private void MostrarNotificacion() {
            string mensaje = Language.Get("OT_GIVE_FEEDBACK_INGAME_NOTIFICATION", "OTROS");
            // Registers DarFeedback as the click callback, with GESTION mode and the FACEBOOK
            // type.
            NotificacionesIngame.GetInstance().NotificarProgramado(mensaje, string.Empty, 0, "NotificacionInterna_DarFeedback", this.DarFeedback, NotificacionIngame.ModoNotificacion.GESTION, NotificacionIngame.TipoNotificacion.FACEBOOK);
        }
        private void DarFeedback() {
            Debug.Log("DarFeedback");
            // Setting the field also makes the loop condition false, and StopCoroutine ends any
            // wait now instead of after it.
            feedbackDado = true;
            PlayerPrefsX.SetBool(KEY_FEEDBACK_DADO, feedbackDado);
            StopCoroutine("EsperarYMostrarNotificacion");
        }
    }
}
