/*
 * Animates the pharaoh in response to game events. LanzandoUnidades starts a summoning sequence
 * that lasts until the rival player's queue of pending units is empty. Every other event stops all
 * coroutines and plays its own animation.
 */
using System.Collections;
using UnityEngine;

namespace zaltanix.osiris.gameplay
{
    public class FaraonControlador : zaltanix.util.MonoBehaviour
    {
        /// <summary>
        /// Set while a summon is in progress; the other events stop the coroutine but leave this
        /// set, so FinAnimacion restarts the summon.
        /// </summary>
        protected bool lanzandoUnidades = false;
        public FaraonModelo modelo;
        public FaraonVista vista;

        public void Salir(bool conMensaje, string frase)
        {
            vista.AnimacionSalida();
            if (conMensaje)
                vista.MostrarMensaje(frase);
        }

        public void LanzandoUnidades()
        {
            // A second call during a summon is ignored, so only one waiting loop runs.
            if (!lanzandoUnidades)
            {
                lanzandoUnidades = true;
                StartCoroutine("EsperaFinLanzamientoUnidades");
            }
        }

        public void LanzaMagia()
        {
            StopAllCoroutines();
            vista.Magia();
        }

        public void QuitaVida()
        {
            StopAllCoroutines();
            vista.Herido();
        }

        public void Morir()
        {
            StopAllCoroutines();
            vista.Perder();
        }

        public void UnidadLlegaDestino()
        {
            StopAllCoroutines();
            vista.Ganar(false);
        }

        public void Ganar()
        {
            StopAllCoroutines();
            vista.Ganar(true);
        }

        public void FinAnimacion()
        {
            if (lanzandoUnidades)
                StartCoroutine("EsperaFinLanzamientoUnidades");
            else
                vista.Reposo();
        }

        private System.Collections.IEnumerator EsperaFinLanzamientoUnidades()
        {
            vista.Invocar();
            yield return new WaitForSeconds(1f);
            // After a one-second invoke pose, this polls every 0.2 seconds until colaUnidades has
            // no pending units for modelo.numPlayerRival.
            while (GameplayController._instance.colaUnidades.GetUnidadesPendientes(modelo.numPlayerRival) > 0)
                yield return new WaitForSeconds(0.2f);
            vista.InvocarVolver();
            yield return new WaitForSeconds(0.2f);
            vista.Reposo();
            lanzandoUnidades = false;
        }
    }
}
