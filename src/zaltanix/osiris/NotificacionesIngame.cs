/*
 * Keeps a queue of in-game notifications and shows them one at a time from a single coroutine.
 * Notifications added with NotificarInmediato are shown as soon as they reach the head. Ones added
 * with NotificarProgramado must be at least 120 seconds apart on the GameConfig clock, and are
 * moved to the back while they wait. The mode is checked against the loaded scene name both when a
 * notification is queued and again when it is shown. The mostrandoNotificacion flag makes sure
 * only one MostrarNotificaciones coroutine runs, and notificacionActivada lets ActivarNotificacion
 * tell that coroutine the user responded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.osiris
{
	// Clase para controlar las notificaciones, que se iran sacando por orden, con un maximo de duracion y que pueden pasar al pulsar sobre ellas.

	public class NotificacionesIngame : zaltanix.util.MonoBehaviour
	{
	    // La cola de notificaciones pendientes, con sus callbacks para cuando se pulsa sobre ellas
		private Queue<NotificacionIngame> notificacionesPendientes = new Queue<NotificacionIngame>();

		/// <summary>
		/// Lazily resolved singleton, see GetInstance.
		/// </summary>
		private static NotificacionesIngame instance;

	    // Duracion de las notificaciones
	    private const float duracionNotificacion = 5f;
	    /// <summary>
	    /// True while the MostrarNotificaciones coroutine runs. Each exit path clears it, and so
	    /// does PausarNotificaciones.
	    /// </summary>
	    private bool mostrandoNotificacion = false;
	    /// <summary>
	    /// Cleared before each notification is shown and set by ActivarNotificacion. If it is still
	    /// false after duracionNotificacion, the coroutine hides the notification and ends.
	    /// </summary>
	    private bool notificacionActivada = false;

	    // Flag para controlar los minutos entre notificaciones
	    private DateTime fechaUltimaNotificacionProgramada = DateTime.UtcNow;
	    /// <summary>
	    /// On the first run of the coroutine, the scheduled-spacing clock starts from the server
	    /// reference date instead of the field initializer's UtcNow.
	    /// </summary>
	    private bool inicializado = false;
	    /// <summary>
	    /// In seconds, compared against TotalSeconds.
	    /// </summary>
	    private const float tiempoEntreNotificacionesProgramadas = 120f;

		/// <summary>
		/// Reuses a NotificacionesIngame already in the scene if one exists, otherwise creates one
		/// on a new GameObject.
		/// </summary>
		public static NotificacionesIngame GetInstance()
		{
			if(instance == null){
				instance = FindObjectOfType(typeof(NotificacionesIngame)) as NotificacionesIngame;
				if(instance == null){
					GameObject go = new GameObject ("NotificacionesIngame");
					instance = go.AddComponent<NotificacionesIngame>();
				}
			}
			return instance;
		}

		/// <summary>
		/// The final true marks the notification as immediate, so it skips the 120-second spacing.
		/// </summary>
		public void NotificarInmediato(string texto, string nombre, int skin, string idAnalitica, NotificacionIngame.OnNotificationClick callback, NotificacionIngame.ModoNotificacion modo, NotificacionIngame.TipoNotificacion tipo){
	        if (EsModoValido(modo)) {
			    notificacionesPendientes.Enqueue(new NotificacionIngame(texto, nombre, skin, idAnalitica, callback, modo, tipo, true));
	            if (!mostrandoNotificacion) {
	                StartCoroutine("MostrarNotificaciones");
	            }
	        }
	    }

	    public void NotificarProgramado(string texto, string nombre, int skin, string idAnalitica, NotificacionIngame.OnNotificationClick callback, NotificacionIngame.ModoNotificacion modo, NotificacionIngame.TipoNotificacion tipo){
	        if (EsModoValido(modo)) {
	            notificacionesPendientes.Enqueue(new NotificacionIngame(texto, nombre, skin, idAnalitica, callback, modo, tipo, false));
	            if (!mostrandoNotificacion) {
	                StartCoroutine("MostrarNotificaciones");
	            }
	        }
	    }

	    private bool EsModoValido(NotificacionIngame.ModoNotificacion modo) {
	        return modo == NotificacionIngame.ModoNotificacion.TODO ||
	               (modo == NotificacionIngame.ModoNotificacion.GAMEPLAY && Application.loadedLevelName == "Gameplay") ||
	               (modo == NotificacionIngame.ModoNotificacion.GESTION && Application.loadedLevelName == "Management");
	    }

	    private IEnumerator MostrarNotificaciones() {
	        mostrandoNotificacion = true;
	        if (!inicializado) {
	            inicializado = true;
	            // Se inicializa la fecha de la ultima notificacion programada con la fecha de referencia del servidor
	            fechaUltimaNotificacionProgramada = GameConfig.fechaReferenciaServidor;
	        }
	        // Counts scheduled notifications rotated in a row. Example: three scheduled items 60 s
	        // after the last one shown are each moved to the back; the count reaches 3, which
	        // equals Count, so the coroutine waits 1 s and starts a new pass.
	        int notificacionesComprobadas = 0;
	        while(notificacionesPendientes.Count > 0) {
	            notificacionActivada = false;
	            // Peek keeps the notification at the head while it is displayed, so
	            // ActivarNotificacion and OcultarNotificacion act on the same item.
	            NotificacionIngame notificacion = notificacionesPendientes.Peek();
	            if(!notificacion.Inmediato && GameConfig.GetFechaActual().Subtract(fechaUltimaNotificacionProgramada).TotalSeconds < tiempoEntreNotificacionesProgramadas) {
	                // Notficacion programada no puede mostrarse todavia, pasamos a la siguiente
	                notificacionesPendientes.Enqueue(notificacionesPendientes.Dequeue());
	                notificacionesComprobadas++;
	                // Rotating does not change Count, so this is a full pass over the queue with
	                // nothing showable.
	                if(notificacionesComprobadas >= notificacionesPendientes.Count) {
	                    // Vamos a empezar un nuevo ciclo de comprobación y por tanto el siguiente frame, esperamos un poco
	                    yield return new WaitForSeconds(1f);
	                    notificacionesComprobadas = 0;
	                }
	                continue;
	            }

	            // The scene may have changed since the notification was queued. Notifications that
	            // are no longer valid are discarded here.
	            if (EsModoValido(notificacion.Modo)){
	                notificacionesComprobadas = 0;

	                if (!notificacion.Inmediato) {
	                    // Only scheduled notifications restart the spacing clock, timed from when
	                    // they are shown.
	                    fechaUltimaNotificacionProgramada = GameConfig.GetFechaActual();
	                }

	                MostrarNotificacion(notificacion);
	                yield return new WaitForSeconds(duracionNotificacion);
	                // If the user did not respond, the coroutine stops here and any remaining
	                // queued items wait until something starts it again.
	                if(!notificacionActivada){
	                    OcultarNotificacion();
	                    mostrandoNotificacion = false;
	                    yield break;
	                }
	            } else {
	                // Notificacion de modo que no se debe mostrar, la eliminamos de notificaciones pendientes
	                notificacionesPendientes.Dequeue();
	            }
	        }
	        mostrandoNotificacion = false;
	    }

	    // El usuario ha pasado a la notficacion, ejecutamos su callback y seguimos avanzando en la cola
	    public void ActivarNotificacion(){
	        // Tells the waiting coroutine not to stop, so after the wait it goes on to the next
	        // loop iteration.
	        notificacionActivada = true;
	        if(notificacionesPendientes.Count > 0) {
	            NotificacionIngame notificacion = notificacionesPendientes.Peek();
	            if(notificacion.Callback != null) {
	                notificacion.Callback();
	            }
	            OcultarNotificacion();
	        }
	    }

		// Mostramos la notificacion
		private void MostrarNotificacion(NotificacionIngame notificacion) {
			// Dependiendo de la escena mostramos la notificacion de una forma o de otra
			if (Application.loadedLevelName == "Management") {
	            // The Management scene shows notifications through its popup singleton, choosing
	            // the method by Tipo.
	            osiris.gestion.PopupNotificacionIngame popupNotificacionIngame = osiris.gestion.PopupNotificacionIngame.GetInstance();

	            string texto = notificacion.Texto;
	            string nombre = notificacion.Nombre;
	            int skin = notificacion.Skin;
	            // Only the Facebook and Twitter popups receive whether a callback exists.
	            bool hayCallback = (notificacion.Callback != null);

	            switch (notificacion.Tipo) {
	                case NotificacionIngame.TipoNotificacion.AMIGO:
	                    popupNotificacionIngame.ActivarJugador(texto, nombre, skin); 
	                    break;
	                case NotificacionIngame.TipoNotificacion.FACEBOOK:
	                    popupNotificacionIngame.ActivarFacebook(texto, hayCallback);
	                    break;
	                case NotificacionIngame.TipoNotificacion.LOGRO:
	                    popupNotificacionIngame.ActivarLogro(texto, nombre);
	                    break;
	                case NotificacionIngame.TipoNotificacion.TWITTER:
	                    popupNotificacionIngame.ActivarTwitter(texto, hayCallback);
	                    break;
	                case NotificacionIngame.TipoNotificacion.RATEO:
	                    popupNotificacionIngame.ActivarRateo(texto);
	                    break;
	                default:
	                    zaltanix.util.DebugExtra.ASSERT(false, "No esta configurado el tipo de notificacion ingame " + notificacion.Tipo);
	                    break;
	            }
	        } else {
	            // Outside Management, nothing is drawn; the notification is only logged.
	            Debug.Log("MOSTRAR GUI NOTIFICACION GAMEPLAY");
	        }
		}

		// Ocultamos la notificacion
		private void OcultarNotificacion() {
			if (Application.loadedLevelName == "Management") {
	            osiris.gestion.PopupNotificacionIngame.GetInstance().Desactivar();
			} else {
	            Debug.Log("OCULTAR GUI NOTIFICACION GAMEPLAY");
	            // Only outside Management does hiding also remove the head of the queue.
	            notificacionesPendientes.Dequeue();
	        }
		}


	    /// <summary>
	    /// Stops the coroutine but keeps the queue. A notification already on screen is not hidden.
	    /// </summary>
	    public void PausarNotificaciones() {
	        mostrandoNotificacion = false;
	        StopCoroutine("MostrarNotificaciones");
	    }
	    public void ReanudarNotificaciones() {
	        if (!mostrandoNotificacion) {
	            StartCoroutine("MostrarNotificaciones");
	        }
	    }
	    /// <summary>
	    /// Removes the head and restarts the coroutine. An empty queue is reported to analytics
	    /// instead of letting Dequeue throw InvalidOperationException.
	    /// </summary>
	    public void MostrarSiguienteNotificacion() {
	        Debug.Log("MostrarSiguienteNotificacion");
	        if (notificacionesPendientes.Count == 0) {
	            AnalyticsApi.GetInstance().RegistrarError("InvalidOperationException al eliminar un elemento de la cola notificacionesPendientes en MostrarSiguienteNotificacion en NotificacionesIngame");
	            return;
	        } else {
	            notificacionesPendientes.Dequeue();
	        }
	        if (!mostrandoNotificacion) {
	            StartCoroutine("MostrarNotificaciones");
	        } else {
	            // The head has already been removed at this point; only the second coroutine start
	            // is skipped.
	            AnalyticsApi.GetInstance().RegistrarError("MostrarSiguienteNotificacion en NotificacionesIngame ha intentando iniciar otra corutina MostrarNotificaciones simultaneamente");
	            return;
	        }
	    }
	}
}
