/*
 * Keeps prompting a player who is not logged in to Facebook with an in-game notice; clicking the
 * notice starts the Facebook connection from the options popup. OnEnable restores the schedule
 * from PlayerPrefs: the last-notice time, the first-notice flag, the daily count and the start of
 * the daily window. Any missing date is seeded with GameConfig.fechaReferenciaServidor. Iniciar
 * starts the EsperarYMostrarNotificacion coroutine, which waits for the popup, shows a first
 * notice after horasHastaPrimeraNotificacion, then one every minutosEntreNotificaciones, up to
 * maximoNotificacionesDiarias per day. Each step is saved before showing, and ConectarFacebook
 * stops the coroutine when the notice is clicked.
 */
using System;
using System.Collections;
using zaltanix.osiris.gestion;
using UnityEngine;

namespace zaltanix.osiris {
    public class NotificacionConectarFacebook : zaltanix.util.MonoBehaviour {

        public float horasHastaPrimeraNotificacion; //Horas que transcurrirán desde la primera vez que el jugador entre desde que le saldrá la primera notificación, devuelve un float
        public int maximoNotificacionesDiarias; // al llegar a este número se reiniciará el contador automáticamente cada 24 horas para seguir enviando notificaciones, devuelve un int
        public float minutosEntreNotificaciones; // cantidad de tiempo entre notificaciones, para evitar que explote si no son todas las horas, devuelve un float
        /// <summary>
        /// Keys carry the class name as prefix so this notice keeps its own schedule in
        /// PlayerPrefs.
        /// </summary>
        private String KEY_FECHA_ULTIMA_NOTIFICACION = "NotificacionConectarFacebook_FechaUltimaNotificacion";
        private DateTime fechaUltimaNotificacion = DateTime.UtcNow;
        private String KEY_ES_PRIMERA_NOTIFICACION = "NotificacionConectarFacebook_EsPrimeraNotificacion";
        private String KEY_NOTIFICACIONES_MOSTRADAS_HOY = "NotificacionConectarFacebook_NotificacionesMostradasHoy";
        private String KEY_FECHA_ULTIMO_REINICIO_DIARIO = "NotificacionConectarFacebook_FechaUltimoReinicioDiario";
        private bool esPrimeraNotificacion; //para chequear si es la primera vez que se muestra y aparece inicialmente por las horasHastaPrimeraNotificacion
        private int notificacionesMostradasHoy;  //contador de notificaciones en el día para no explotar al jugador
        /// <summary>
        /// Start of the current 24-hour window; the daily count is zeroed once a full day has
        /// passed since this moment.
        /// </summary>
        private DateTime fechaUltimoReinicioDiario;
        // Use this for initialization
        private void OnEnable() {
            // Dates are stored as DateTime.ToString text and read back with DateTime.Parse; on
            // first run the reference date is written so later sessions measure from it.
            if (PlayerPrefs.HasKey(KEY_FECHA_ULTIMA_NOTIFICACION)) {
                this.fechaUltimaNotificacion = DateTime.Parse(PlayerPrefs.GetString(KEY_FECHA_ULTIMA_NOTIFICACION));
            } else {
                this.fechaUltimaNotificacion = GameConfig.fechaReferenciaServidor;
                PlayerPrefs.SetString(KEY_FECHA_ULTIMA_NOTIFICACION, this.fechaUltimaNotificacion.ToString());
            }

            // Defaults to true, so a fresh install goes through the longer first-notice delay.
            esPrimeraNotificacion = PlayerPrefsX.GetBool(KEY_ES_PRIMERA_NOTIFICACION, true);

            if (PlayerPrefs.HasKey(KEY_FECHA_ULTIMO_REINICIO_DIARIO)) {
                this.fechaUltimoReinicioDiario = DateTime.Parse(PlayerPrefs.GetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO));
            } else {
                this.fechaUltimoReinicioDiario = GameConfig.fechaReferenciaServidor;
                PlayerPrefs.SetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO, this.fechaUltimoReinicioDiario.ToString());
            }

            // A window at least a day old is reset when enabling: the stored count becomes 0 and
            // the window start goes back to the reference date; otherwise the saved count is
            // loaded.
            if (GameConfig.GetFechaActual().Subtract(fechaUltimoReinicioDiario).TotalDays >= 1) {
                this.fechaUltimoReinicioDiario = GameConfig.fechaReferenciaServidor;
                PlayerPrefs.SetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO, this.fechaUltimoReinicioDiario.ToString());
                PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, 0);
            } else {
                notificacionesMostradasHoy = PlayerPrefs.GetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, 0);
            }
        }

        public void Iniciar() {
            // Unity cannot start a coroutine on an inactive GameObject, so inactive objects return
            // without scheduling anything.
            if (!this.gameObject.activeInHierarchy) return;

            if (!FacebookApi.GetInstance().IsLogueado()) {
                // Started by name so that StopCoroutine with the same string in ConectarFacebook
                // can stop it.
                StartCoroutine("EsperarYMostrarNotificacion");
            }
        }

        private PopupOpciones ObtenerPopupOpciones() {
            // GameObject.Find matches only active objects by name, so this returns null while the
            // popup is absent or hidden.
            GameObject go = GameObject.Find("PopupOpciones");
            if (go == null) {
                return null;
            }
            return go.GetComponent<PopupOpciones>();
        }

        private IEnumerator EsperarYMostrarNotificacion() {
            Debug.Log("NotificacionConectarFacebook EsperarYMostrarNotificacion");
            // Waits one frame, then polls once per second until the options popup exists, because
            // the click handler needs it.
            yield return null;
            while (ObtenerPopupOpciones() == null) yield return new WaitForSeconds(1);
            
            if (esPrimeraNotificacion) {
                // Remaining seconds are hours × 3600 minus time since fechaUltimaNotificacion;
                // with 2 hours and 1.5 elapsed, 7200 − 5400 = 1800 s, checked every 60 s, so the
                // notice can come up to a minute after the mark.
                float tiempoHastaNotificacion = horasHastaPrimeraNotificacion * 3600 - (float)GameConfig.GetFechaActual().Subtract(fechaUltimaNotificacion).TotalSeconds;
                while (tiempoHastaNotificacion > 0) {
                    yield return new WaitForSeconds(60);
                    tiempoHastaNotificacion = this.horasHastaPrimeraNotificacion * 3600 - (float)GameConfig.GetFechaActual().Subtract(fechaUltimaNotificacion).TotalSeconds;
                }
                // The first notice is saved and counted toward today before it shows; this branch
                // checks neither the daily cap nor the login state.
                esPrimeraNotificacion = false;
                PlayerPrefsX.SetBool(KEY_ES_PRIMERA_NOTIFICACION, false);
                fechaUltimaNotificacion = GameConfig.GetFechaActual();
                PlayerPrefs.SetString(KEY_FECHA_ULTIMA_NOTIFICACION, fechaUltimaNotificacion.ToString());
                notificacionesMostradasHoy += 1;
                PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, notificacionesMostradasHoy);
                MostrarNotificacion();
            }

            //comenzará a crearse notificaciones hasta que haga algo
            while (!FacebookApi.GetInstance().IsLogueado()) {
                // Login is tested only at the top of each pass, so a login during a wait still
                // lets that pass show its notice. At the cap, for example 3 of 3, it polls each
                // minute until a day has passed since the window start, then opens a new window
                // starting now with a count of 0.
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
                // Seconds to wait are minutes × 60 minus time since the last notice; with 30
                // minutes and 10 elapsed, 1800 − 600 = 1200 s of one-minute polls remain.
                while (tiempoHastaNotificacion > 0) {
                    yield return new WaitForSeconds(60);
                    tiempoHastaNotificacion = this.minutosEntreNotificaciones * 60 - (float)GameConfig.GetFechaActual().Subtract(fechaUltimaNotificacion).TotalSeconds;
                }

                // Time and count are saved before showing, so a restart keeps both the spacing and
                // the daily cap.
                fechaUltimaNotificacion = GameConfig.GetFechaActual();
                PlayerPrefs.SetString(KEY_FECHA_ULTIMA_NOTIFICACION, fechaUltimaNotificacion.ToString());
                notificacionesMostradasHoy += 1;
                PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, notificacionesMostradasHoy);
                MostrarNotificacion();
            }
        }
        private void MostrarNotificacion() {
            Debug.Log("NotificacionConectarFacebook MostrarNotificacion");
            string mensaje = Language.Get("OT_CONNECT_TO_FACEBOOK_INGAME_NOTIFICATION", "OTROS");
            // Sends an empty name, skin 0, an analytics id, ConectarFacebook as the click
            // callback, GESTION mode and FACEBOOK type.
            NotificacionesIngame.GetInstance().NotificarProgramado(mensaje, string.Empty, 0, "NotificacionInterna_ConectarConFacebook", this.ConectarFacebook, NotificacionIngame.ModoNotificacion.GESTION, NotificacionIngame.TipoNotificacion.FACEBOOK);
        }

        private void ConectarFacebook() {
            Debug.Log("ConectarFacebook");
            // The loop is stopped first so no more connection notices follow; if the popup is not
            // found, the click does nothing beyond stopping it.
            StopCoroutine("EsperarYMostrarNotificacion");
            PopupOpciones popupOpiones = ObtenerPopupOpciones();
            if (popupOpiones != null) {
                popupOpiones.ConectarConFacebook();
            }
        }
    }
}
