using System;
using System.Collections;
using UnityEngine;

namespace zaltanix.osiris {
    /// <summary>
    /// This has the same timing as the connect reminder. Iniciar is empty and the coroutine is
    /// never started in this class.
    /// </summary>
    public class NotificacionEnviarVidas : zaltanix.util.MonoBehaviour {

        public float horasHastaPrimeraNotificacion; //Horas que transcurrirán desde la primera vez que el jugador entre desde que le saldrá la primera notificación, devuelve un float
        public int maximoNotificacionesDiarias; // al llegar a este número se reiniciará el contador automáticamente cada 24 horas para seguir enviando notificaciones, devuelve un int
        public float minutosEntreNotificaciones; // cantidad de tiempo entre notificaciones, para evitar que explote si no son todas las horas, devuelve un float
        private String KEY_FECHA_ULTIMA_NOTIFICACION = "NotificacionEnviarVidas_FechaUltimaNotificacion";
        private DateTime fechaUltimaNotificacion = DateTime.UtcNow;
        private String KEY_ES_PRIMERA_NOTIFICACION = "NotificacionEnviarVidas_EsPrimeraNotificacion";
        private String KEY_NOTIFICACIONES_MOSTRADAS_HOY = "NotificacionEnviarVidas_NotificacionesMostradasHoy";
        private String KEY_FECHA_ULTIMO_REINICIO_DIARIO = "NotificacionEnviarVidas_FechaUltimoReinicioDiario";
        private bool esPrimeraNotificacion; //para chequear si es la primera vez que se muestra y aparece inicialmente por las horasHastaPrimeraNotificacion
        private int notificacionesMostradasHoy;  //contador de notificaciones en el día para no explotar al jugador
        private DateTime fechaUltimoReinicioDiario;
        // Use this for initialization
        private void OnEnable () {
            if (PlayerPrefs.HasKey(KEY_FECHA_ULTIMA_NOTIFICACION)) {
                this.fechaUltimaNotificacion = DateTime.Parse(PlayerPrefs.GetString(KEY_FECHA_ULTIMA_NOTIFICACION));
            } else {
                this.fechaUltimaNotificacion = GameConfig.fechaReferenciaServidor;
                PlayerPrefs.SetString(KEY_FECHA_ULTIMA_NOTIFICACION, this.fechaUltimaNotificacion.ToString());
            }

            esPrimeraNotificacion = PlayerPrefsX.GetBool(KEY_ES_PRIMERA_NOTIFICACION, true);

            if (PlayerPrefs.HasKey(KEY_FECHA_ULTIMO_REINICIO_DIARIO)) {
                this.fechaUltimoReinicioDiario = DateTime.Parse(PlayerPrefs.GetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO));
            } else {
                this.fechaUltimoReinicioDiario = GameConfig.fechaReferenciaServidor;
                PlayerPrefs.SetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO, this.fechaUltimoReinicioDiario.ToString());
            }

            // Once a day or more has passed, the stored counter is set to 0. Otherwise the saved
            // count is read so that the daily cap holds across restarts.
            if (GameConfig.GetFechaActual().Subtract(fechaUltimoReinicioDiario).TotalDays >= 1) {
                this.fechaUltimoReinicioDiario = GameConfig.fechaReferenciaServidor;
                PlayerPrefs.SetString(KEY_FECHA_ULTIMO_REINICIO_DIARIO, this.fechaUltimoReinicioDiario.ToString());
                PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, 0);
            } else {
                notificacionesMostradasHoy = PlayerPrefs.GetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, 0);
            }
        }

        public void Iniciar () {
            
        }

        private IEnumerator EsperarYMostrarNotificacion() {
            yield return null;
            if (esPrimeraNotificacion) {
                // With 1 hour and 600 seconds passed, 3600 - 600 = 3000 seconds are left. This is
                // checked each minute.
                float tiempoHastaNotificacion = horasHastaPrimeraNotificacion * 3600 - (float)GameConfig.GetFechaActual().Subtract(fechaUltimaNotificacion).TotalSeconds;
                while (tiempoHastaNotificacion > 0) {
                    yield return new WaitForSeconds(60);
                    tiempoHastaNotificacion = this.horasHastaPrimeraNotificacion * 3600 - (float)GameConfig.GetFechaActual().Subtract(fechaUltimaNotificacion).TotalSeconds;
                }
                esPrimeraNotificacion = false;
                PlayerPrefsX.SetBool(KEY_ES_PRIMERA_NOTIFICACION, false);
                fechaUltimaNotificacion = GameConfig.GetFechaActual();
                PlayerPrefs.SetString(KEY_FECHA_ULTIMA_NOTIFICACION, fechaUltimaNotificacion.ToString());
                notificacionesMostradasHoy += 1;
                PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, notificacionesMostradasHoy);
                MostrarNotificacion();
            }

            //comenzará a crearse notificaciones hasta que haga algo
            while (FacebookApi.GetInstance().GetIniciadoFacebook()) {
                // When the cap is reached, this waits a day from the last reset before counting
                // again from 0.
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
                // This waits out the gap measured from the last reminder. Its time was saved, so
                // the gap holds after a restart.
                while (tiempoHastaNotificacion > 0) {
                    yield return new WaitForSeconds(60);
                    tiempoHastaNotificacion = this.minutosEntreNotificaciones * 60 - (float)GameConfig.GetFechaActual().Subtract(fechaUltimaNotificacion).TotalSeconds;
                }

                fechaUltimaNotificacion = GameConfig.GetFechaActual();
                PlayerPrefs.SetString(KEY_FECHA_ULTIMA_NOTIFICACION, fechaUltimaNotificacion.ToString());
                notificacionesMostradasHoy += 1;
                PlayerPrefs.SetInt(KEY_NOTIFICACIONES_MOSTRADAS_HOY, notificacionesMostradasHoy);
                MostrarNotificacion();
            }
        }
        private void MostrarNotificacion() {
            string mensaje = Language.Get("OT_SEND_LIVES_INGAME_NOTIFICATION", "OTROS");
            NotificacionesIngame.GetInstance().NotificarProgramado(mensaje, string.Empty, 0, "NotificacionInterna_EnviarVidas", this.EnviarVidas, NotificacionIngame.ModoNotificacion.GESTION, NotificacionIngame.TipoNotificacion.FACEBOOK);
        }
        
        /// <summary>
        /// The reminder's callback only logs. The coroutine keeps running after it is tapped.
        /// </summary>
        private void EnviarVidas() {
            Debug.Log("EnviarVidas");
        }
    }
}
