/*
 * Plays a list of ElementoComportamiento steps one after another on its GameObject, optionally
 * looping. Each step asks ComportamientoVista to act, then waits the step's delay plus the
 * duration the view returns before calling Siguiente again. Path steps instead move with iTween
 * and continue from the FinCamino callback when the path ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.util
{
    public class ComportamientoControlador : MonoBehaviour
    {
        public bool comenzarAutomaticamente = true;
        public bool loop = true;
        public List<ElementoComportamiento> comportamientos = new List<ElementoComportamiento>();
        protected ComportamientoVista vista;
        public bool AutoFlip = false;
        protected Vector3 lastPos;
        /// <summary>
        /// Index of the next step to run; it wraps to 0 after the last step when loop is set.
        /// </summary>
        protected int comportamientoSiguiente = 0;

        void Start()
        {
            vista = GetComponent<ComportamientoVista>();
            // With comenzarAutomaticamente off, nothing runs until something calls Siguiente.
            if (comenzarAutomaticamente)
                Siguiente();
        }

        public void Siguiente()
        {
            // Without loop, calls past the last step return at once, so the sequence stops.
            if (comportamientoSiguiente >= comportamientos.Count) return;

            Ejecutar(comportamientos[comportamientoSiguiente]);
            comportamientoSiguiente++;

            if (comportamientoSiguiente >= comportamientos.Count && loop) comportamientoSiguiente = 0;
        }

        protected void Ejecutar(ElementoComportamiento e)
        {
            float siguienteDelay = e.delay;

            switch (e.tipoComportamiento)
            {
                // Example: a FadeIn step with delay 0.5 whose view call returns 1 schedules the
                // next step 1.5 seconds later.
                case ElementoComportamiento.enumTipoComportamiento.CambiarAnimacion: siguienteDelay+= vista.CambiarAnimacion(e.nombreAccion); break;
                case ElementoComportamiento.enumTipoComportamiento.CambiarLayer: siguienteDelay += vista.CambiarLayer(e.sortingLayer, e.sortingOrder); break;
                case ElementoComportamiento.enumTipoComportamiento.Dudar: siguienteDelay += vista.Dudar(); break;
                case ElementoComportamiento.enumTipoComportamiento.EjecutarAccion: gameObject.SendMessage(e.nombreAccion); break; 
                case ElementoComportamiento.enumTipoComportamiento.Esperar: break;
                // EsperarRandom adds a random time between tiempoEsperarMin and tiempoEsperarMax
                // to the step's delay.
                case ElementoComportamiento.enumTipoComportamiento.EsperarRandom: siguienteDelay += UnityEngine.Random.Range(e.tiempoEsperarMin, e.tiempoEsperarMax); break;
                case ElementoComportamiento.enumTipoComportamiento.FadeIn: siguienteDelay += vista.FadeIn(); break;
                case ElementoComportamiento.enumTipoComportamiento.FadeOut: siguienteDelay += vista.FadeOut(); break;
                case ElementoComportamiento.enumTipoComportamiento.FlipDerecha: siguienteDelay += vista.FlipDerecha(); break;
                case ElementoComportamiento.enumTipoComportamiento.FlipIzquierda: siguienteDelay += vista.FlipIzquierda(); break;
                
                case ElementoComportamiento.enumTipoComportamiento.Path:
                    lastPos = transform.position;
                    // tiempoEsperarMax serves as the path speed here. Returning skips the timer,
                    // because FinCamino starts the next step; UpdatePath runs on every move
                    // update.
                    iTween.MoveTo(gameObject, iTween.Hash("path", iTweenPath.GetPath(e.nombrePath), "speed", e.tiempoEsperarMax, "easetype", iTween.EaseType.linear, "oncomplete", "FinCamino", "movetopath", false, "onupdate", "UpdatePath"));
                    return;
                
                case ElementoComportamiento.enumTipoComportamiento.PathReverse:
                    lastPos = transform.position;
                    iTween.MoveTo(gameObject, iTween.Hash("path", iTweenPath.GetPathReversed(e.nombrePath), "speed", e.tiempoEsperarMax, "easetype", iTween.EaseType.linear, "oncomplete", "FinCamino", "movetopath", false, "onupdate", "UpdatePath"));
                    return;
            }
            StartCoroutine(EsperaParaSiguiente(siguienteDelay));
        }

        System.Collections.IEnumerator EsperaParaSiguiente(float secs)
        {
            yield return new WaitForSeconds(secs);
            Siguiente();
        }

        public void FinCamino()
        {
            Siguiente();
        }

        public void UpdatePath()
        {
            // Turns the sprite toward its horizontal movement since the last update, with no flip
            // when x is unchanged.
            if (AutoFlip)
            {
                if (lastPos.x < transform.position.x) vista.FlipDerecha();
                if (lastPos.x > transform.position.x) vista.FlipIzquierda();
                lastPos = transform.position; 
            }
        }
    }
}
