/*
 * Prompts the player to follow on Twitter with a recurring in-game notice and adds 100 through
 * JugadorControlador.SumarMonedas when the notice is clicked. OnEnable restores the schedule from
 * PlayerPrefs: last-notice time, first-notice flag, daily count and window start. Iniciar starts
 * EsperarYMostrarNotificacion unless Usuario already reports FollowTwitter. The coroutine shows a
 * first notice after horasHastaPrimeraNotificacion, then one every minutosEntreNotificaciones,
 * capped at maximoNotificacionesDiarias per day, saving each step. The click callback stops the
 * coroutine, calls FacebookApi.LikeTwitter and adds the amount.
 */
using System;
using System.Collections;
using zaltanix.osiris.gestion;
using UnityEngine;

namespace zaltanix.osiris {
    public class NotificacionFollowTwitter : zaltanix.util.MonoBehaviour {


        public float horasHastaPrimeraNotificacion; //Horas que transcurrirán desde la primera vez que el jugador entre desde que le saldrá la primera notificación, devuelve un float
        public int maximoNotificacionesDiarias; // al llegar a este número se reiniciará el contador automáticamente cada 24 horas para seguir enviando notificaciones, devuelve un int
        public float minutosEntreNotificaciones; // cantidad de tiempo entre notificaciones, para evitar que explote si no son todas las horas, devuelve un float
        /// <summary>
        /// Keys carry the class name as prefix so this schedule is kept apart in PlayerPrefs.
        /// </summary>
        private String KEY_FECHA_ULTIMA_NOTIFICACION = "NotificacionFollowTwitter_FechaUltimaNotificacion";
        private DateTime fechaUltimaNotificacion = DateTime.UtcNow;
        private String KEY_ES_PRIMERA_NOTIFICACION = "NotificacionFollowTwitter_EsPrimeraNotificacion";
        private String KEY_NOTIFICACIONES_MOSTRADAS_HOY = "NotificacionFollowTwitter_NotificacionesMostradasHoy";
        private String KEY_FECHA_ULTIMO_REINICIO_DIARIO = "NotificacionFollowTwitter_FechaUltimoReinicioDiario";
        private bool esPrimeraNotificacion; //para chequear si es la primera vez que se muestra y aparece inicialmente por las horasHastaPrimeraNotificacion
        private int notificacionesMostradasHoy;  //contador de notificaciones en el día para no explotar al jugador
        private DateTime fechaUltimoReinicioDiario;


        // Use this for initialization
        void OnEnable () {
            // On first run the reference date is written, so the first-notice delay counts from it
            // across sessions.
            if (PlayerPrefs.HasKey(KEY_FECHA_ULTIMA_NOTIFICACION)) {
                this.fechaUltimaNotificacion = DateTime.Parse(PlayerPrefs.GetString(KEY_FECHA_ULTIMA_NOTIFICACION));
            } else {
                this.fechaUltimaNotificacion = GameConfig.fechaReferenciaServidor;
                PlayerPrefs.SetString(KEY_FECHA_ULTIMA_NOTIFICACION, this.fechaUltimaNotificacion.ToString());
            }

            // Defaults to true, so a fresh install waits the full first-notice delay.
            esPrimeraNotificacion = PlayerPrefsX.GetBool(KEY_ES_PRIMERA_NOTIFICACION, true);

            if (PlayerPrefs.HasKey(KEY_FECHA_ULTIMO_REINICIO_DIARIO)) {
                this.fechaUltimoReinicioDiario = DateTime.Parse(PlayerPrefs.GetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO));
            } else {
                this.fechaUltimoReinicioDiario = GameConfig.fechaReferenciaServidor;
                PlayerPrefs.SetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO, this.fechaUltimoReinicioDiario.ToString());
            }

            // A window a day or more old is reset with the stored count set to 0; otherwise the
            // saved count is restored.
            if (GameConfig.GetFechaActual().Subtract(fechaUltimoReinicioDiario).TotalDays >= 1) {
                this.fechaUltimoReinicioDiario = GameConfig.fechaReferenciaServidor;
                PlayerPrefs.SetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO, this.fechaUltimoReinicioDiario.ToString());
                PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, 0);
            } else {
                notificacionesMostradasHoy = PlayerPrefs.GetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, 0);
            }
        }
        public void Iniciar () {
            // Returns early because Unity cannot start coroutines on an inactive GameObject.
            if (!this.gameObject.activeInHierarchy) return;

            // The same Usuario flag is the loop condition, so the repeating notices end once it
            // turns true.
            if (! Usuario.GetInstance().FollowTwitter) {
                // Started by name so the click callback can stop it with the same string.
                StartCoroutine("EsperarYMostrarNotificacion");
            }
        }
        private IEnumerator EsperarYMostrarNotificacion() {
            Debug.Log("NotificacionFollowTwitter EsperarYMostrarNotificacion");
            yield return null;
            if (esPrimeraNotificacion) {
                // With 1 hour set and 20 minutes elapsed, 3600 − 1200 = 2400 s remain, checked
                // every 60 s.
                float tiempoHastaNotificacion = horasHastaPrimeraNotificacion * 3600 - (float)GameConfig.GetFechaActual().Subtract(fechaUltimaNotificacion).TotalSeconds;
                while (tiempoHastaNotificacion > 0) {
                    yield return new WaitForSeconds(60);
                    tiempoHastaNotificacion = horasHastaPrimeraNotificacion * 3600 - (float)GameConfig.GetFechaActual().Subtract(fechaUltimaNotificacion).TotalSeconds;
                }
                // Saved and counted before showing; this branch does not check the daily cap or
                // the follow state.
                esPrimeraNotificacion = false;
                PlayerPrefsX.SetBool(KEY_ES_PRIMERA_NOTIFICACION, false);
                fechaUltimaNotificacion = GameConfig.GetFechaActual();
                PlayerPrefs.SetString(KEY_FECHA_ULTIMA_NOTIFICACION, fechaUltimaNotificacion.ToString());
                notificacionesMostradasHoy += 1;
                PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, notificacionesMostradasHoy);
                MostrarNotificacion();
            }

            //comenzará a crearse notificaciones hasta que haga algo
            while (!Usuario.GetInstance().FollowTwitter) {
                // At the cap it polls each minute until a day after the window start, then opens a
                // new window now with the count at 0.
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
                // Waits until minutes × 60 seconds have passed since the last notice; with 15
                // minutes and 5 elapsed, 600 s remain.
                while (tiempoHastaNotificacion > 0) {
                    yield return new WaitForSeconds(60);
                    tiempoHastaNotificacion = this.minutosEntreNotificaciones * 60 - (float)GameConfig.GetFechaActual().Subtract(fechaUltimaNotificacion).TotalSeconds;
                }

                // Persisted before showing so spacing and cap survive restarts.
                fechaUltimaNotificacion = GameConfig.GetFechaActual();
                PlayerPrefs.SetString(KEY_FECHA_ULTIMA_NOTIFICACION, fechaUltimaNotificacion.ToString());
                notificacionesMostradasHoy += 1;
                PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, notificacionesMostradasHoy);
                MostrarNotificacion();
            }
        }
        private void MostrarNotificacion() {
            Debug.Log("NotificacionFollowTwitter MostrarNotificacion");
            // The 100 formatted into the text is the same literal FollowTwitter adds, so the
            // message matches the reward only while both stay equal.
            string mensaje = String.Format(Language.Get("OT_FOLLOW_TWITTER_INGAME_NOTIFICATION", "OTROS"), 100);
            // Uses the TWITTER type and FollowTwitter as the click callback.
            NotificacionesIngame.GetInstance().NotificarProgramado(mensaje, string.Empty, 0, "NotificacionInterna_FollowTwitter", this.FollowTwitter, NotificacionIngame.ModoNotificacion.GESTION, NotificacionIngame.TipoNotificacion.TWITTER);
        }
        private void FollowTwitter() {
            Debug.Log("FollowTwitter");
            // Stops the loop before the reward so no further notices are scheduled.
            StopCoroutine("EsperarYMostrarNotificacion");
            FacebookApi.GetInstance().LikeTwitter();
            // The amount is added only if an active object named InterfazRecursos is found.
            GameObject go = GameObject.Find("InterfazRecursos");
            if (go != null) {
                JugadorControlador jugadorControlador = go.GetComponent<JugadorControlador>();
                jugadorControlador.SumarMonedas(100);
            }
        }
    }
}
