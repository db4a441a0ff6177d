/*
 * Thin controller for the Horus character that forwards each gameplay call to HorusVista to play
 * the matching animation or show a spoken message, keeping no state beyond its view and model
 * references.
 */
using System.Collections;
using UnityEngine;

namespace zaltanix.osiris.gameplay
{
    public class HorusControlador : MonoBehaviour
    {
        public HorusVista vista;
        public HorusModelo modelo;

        private IEnumerator LanzarAnimacion()
        {
            yield return new WaitForSeconds(0.2f);
            Mostrar();
        }

        private void Start()
        {

        }
        public void Mostrar()
        {
            vista.Aparecer();
        }

        public void Girar()
        {
            vista.Girar();
        }

        public void AbrirPortal()
        {
            vista.AbrirPortal();
        }

        public void Andar()
        {
            vista.Andar();
        }

        public void Reposo()
        {
            vista.Reposo();
        }

        public void Hablar(string mensaje)
        {
            vista.Hablar(mensaje);
        }
    }
}
