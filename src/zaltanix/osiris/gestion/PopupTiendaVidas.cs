using UnityEngine;

using zaltanix.util;

namespace zaltanix.osiris.gestion
{
    /// <summary>
    /// Lives shop: a single fixed pack of 3 lives, delivered through PopupTiendaGeneral's icons.
    /// </summary>
    public class PopupTiendaVidas : zaltanix.util.MonoBehaviour
    {
        public GameObject oContenedor;
        public TweenPosition tween;
        public UILabel titulo;
        public UIWidget bloqueoClicks;

        public PopupTiendaGeneral popupTiendaGeneral;
        
        public BotonPackRecursos botonPackVidas;
        
        private bool estaMostrandose;
        private UIPanel panel;

        // Refrescar valores cuando se abra.
        private JugadorControlador jugador;
        private CamaraMovimiento camaraMovimiento;

        public bool EstaMostrandose
        {
            get { return estaMostrandose; }
        }

        void Start()
        {
			titulo.text = Language.Get ("GS_LIFE_STORE_POPUP_TITLE", "GESTION");

            panel = GetComponent<UIPanel>();
            panel.enabled = false;
            oContenedor.SetActive(false);
        }

        // Esta lo invocan los botones de la VENTANA PRINCIPAL para abrir/cerrar el popup de la tienda.
        public void Activar()
        {
            estaMostrandose = true;
            panel.enabled = true;

            if (bloqueoClicks.bottomAnchor.target == null)
            {
                Transform target = GameObject.Find("RootNGUI").transform;
                bloqueoClicks.bottomAnchor.target = target;
                bloqueoClicks.topAnchor.target = target;
                bloqueoClicks.leftAnchor.target = target;
                bloqueoClicks.rightAnchor.target = target;
            }

            // Activar el bloqueador de clicks y el contenedor del popup.
            bloqueoClicks.cachedGameObject.SetActive(true);
            oContenedor.SetActive(true);

            GestionBotonAtras.Instance.Apilar(Desactivar);

            if (jugador == null)
            {
                jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
                camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<CamaraMovimiento>();
            }
            // Decirle al jugador que mostramos un popup.
            jugador.vista.OnPopupMostrado();

            // Desactivar la cámara.
            camaraMovimiento.SendMessage("OnDisable");

            // Fixed pack of 3 lives shown at 20; unlike the resource shops, this button is never
            // disabled.
            botonPackVidas.Activar(3, 20, Language.Get("GS_FILL_LIVES_EXPLANATION", "GESTION"), ComprarVidas);
            
            tween.PlayForward();
        } // Cerrado total (muestra la tienda y muestra la vista principal)
        private void Desactivar()
        {
            // Desactivar el bloqueador de clicks, el fondo, y el contenedor.
            bloqueoClicks.cachedGameObject.SetActive(false);
            tween.PlayReverse();

            estaMostrandose = false;

            // Decirle al jugador que el popup se ha ocultado.
            jugador.vista.OnPopupOcultado();

            if (!jugador.vista.MostrandoPopup)
            {
                // Activar la cámara sólo si no estamos mostrando nada más en la UI.
                camaraMovimiento.SendMessage("OnEnable");
            }
        }

        // Botón cerrar.
        private void Cerrar()
        {
            Debug.Log("Cerrar");
            GestionBotonAtras.Instance.Desapilar();
            Desactivar();
        }
        
        public void OnPopupTweenFinished()
        {
            if (!bloqueoClicks.cachedGameObject.activeSelf)
            {
                panel.enabled = false;
                oContenedor.SetActive(false);
            }
        }

        private void ComprarVidas()
        {
            Debug.Log("ComprarVidas");
            // The purchase request does not pass the quantity, but OnCompra animates 3, so both
            // must stay in step.
            GestionPeticionesComprar.Instancia.ComprarVidas("Comprar " + 3 + " Vidas Gestion", OnCompra);
        }

        /// <summary>
        /// On success, both popups close and 3 lives are subtracted, to be re-added by the icons as
        /// they land.
        /// </summary>
        private void OnCompra(bool result)
        {
            if (result)
            {                
                Cerrar();
                popupTiendaGeneral.Cerrar();
                jugador.vista.SumarVidas (-3);

                // 0.01 makes floor(0.1) = 0, so the icon count is the minimum of 3, which gives 1
                // life per icon.
                float porcentaje = 0.01f;
                Debug.Log("porcentaje: " + porcentaje);

                popupTiendaGeneral.CrearIconosVoladores(3, porcentaje, EdificioModelo.Mina.VIDAS, jugador.vista.iconoVida.cachedTransform.position, "icono_vidas");
            }
        }

        public void MostrarTienda()
        {
            if (TutorialControlador.Instance.EstaMostrandose)
            {
                return;
            }

            Activar();
        }
    }
}
