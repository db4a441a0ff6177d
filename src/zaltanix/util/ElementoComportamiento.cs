/*
 * Serializable settings for one behaviour step run by ComportamientoControlador; which fields
 * matter depends on tipoComportamiento.
 */
using System;
using UnityEngine;

namespace zaltanix.util
{
    [System.Serializable]
    public class ElementoComportamiento
    {
        public ElementoComportamiento.enumTipoComportamiento tipoComportamiento = ElementoComportamiento.enumTipoComportamiento.Esperar;
        public string nombrePath = string.Empty;
        public string nombreAccion = string.Empty;
        public float tiempoEsperarMin;
        /// <summary>
        /// Upper bound for EsperarRandom, and also the movement speed for Path and PathReverse
        /// steps.
        /// </summary>
        public float tiempoEsperarMax = 1f;
        public string sortingLayer = string.Empty;
        public int sortingOrder;
        public float delay;

        /// <summary>
        /// Values are fixed explicitly because Unity serializes enum fields by number, so changing
        /// them would alter steps already set up.
        /// </summary>
        public enum enumTipoComportamiento
        {
            FadeIn = 0x0,
            FadeOut = 0x1,
            Path = 0x2,
            EjecutarAccion = 0x3,
            Esperar = 0x4,
            EsperarRandom = 0x5,
            CambiarAnimacion = 0x6,
            CambiarLayer = 0x7,
            FlipIzquierda = 0x8,
            FlipDerecha = 0x9,
            Dudar = 0xA,
            PathReverse = 0xB
        }
    }
}
