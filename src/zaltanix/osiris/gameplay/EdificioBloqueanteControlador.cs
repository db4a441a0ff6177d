/*
 * A barrier that players tap down one life per click. While it is down, each portal in
 * portalesOrigen routes units to portalDestinoDestruido. After tiempoDestruido seconds, Construir
 * restores full life and the built routing. Its life lives in modeloBloqueo, separate from the
 * base building's modelo.
 */
using System.Collections;
using UnityEngine;

namespace zaltanix.osiris.gameplay
{
    public class EdificioBloqueanteControlador : EdificioDestruibleControlador
    {
        public EdificioBloqueanteModelo modeloBloqueo;
        public float tiempoReaparicion = 5f;

        void Start()
        {
            vista.Refrescar();
            Construir();
        }

        public void Desactivar()
        {
            modeloBloqueo.activado = false;
            vista.aspectoNormal.transform.FindChild("TocaAqui").gameObject.SetActive(false);
            vista.aspectoNormal.transform.FindChild("_SpriteTap").gameObject.SetActive(false);
        }

        public void DoClick()
        {
            // Clicks count only while the barrier has life and Desactivar has not run; in a
            // PARTIDA_SAQUEO match each hit is also recorded by object name.
            if (modeloBloqueo.vida > 0 && modeloBloqueo.activado)
            {
                if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO)
                    SaqueoRecorder.GolpearEmpalizada(name);
                Golpear();
            }
        }
        public void Golpear()
        {
            modeloBloqueo.vida--;
            // With vidaInicial 3, the third hit destroys the barrier.
            if (modeloBloqueo.vida < 1)
                Destruir();
            else
                vista.Golepado();
        }

        public void Destruir()
        {
            vista.Destruir();
            StartCoroutine(EsperarParaReconstruir());
            foreach (PortalControlador origen in modeloBloqueo.portalesOrigen)
                origen.modelo.portalDestino = modeloBloqueo.portalDestinoDestruido;
        }

        public void Construir()
        {
            modeloBloqueo.vida = modeloBloqueo.vidaInicial;
            vista.Construir();
            foreach (PortalControlador origen in modeloBloqueo.portalesOrigen)
            {
                // Only portals still pointing at the destroyed route switch back, so a destination
                // changed elsewhere in the meantime is kept.
                if (origen.modelo.portalDestino == modeloBloqueo.portalDestinoDestruido)
                    origen.modelo.portalDestino = modeloBloqueo.portalDestinoConstruido;
            }
        }

        private System.Collections.IEnumerator EsperarParaReconstruir()
        {
            yield return new WaitForSeconds(modeloBloqueo.tiempoDestruido);
            Construir();
        }
    }
}
