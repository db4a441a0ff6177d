/*
 * Sells gold in three gem-priced packs: 10% and 50% of gold capacity, and the exact amount needed
 * to fill it. Activar opens the popup the same way the general store does, then sets up each pack
 * button and disables any pack that would exceed capacity or hold nothing. Pressing a pack records
 * its amount and sends a purchase request. On success, OnCompra closes this popup and the general
 * store and asks the general store to fly coin icons that credit the amount back.
 */
using UnityEngine;

using zaltanix.osiris.almacen;
using zaltanix.util;

namespace zaltanix.osiris.gestion
{
    public class PopupTiendaOro : zaltanix.util.MonoBehaviour
    {
        public GameObject oContenedor;
        public TweenPosition tween;
        public UILabel titulo;
        public UIWidget bloqueoClicks;
        
        /// <summary>
        /// Used to close the general store after a purchase, to restore its highlights and to run
        /// the icon delivery.
        /// </summary>
        public PopupTiendaGeneral popupTiendaGeneral;
        
        /// <summary>
        /// Needs at least three entries: index 0 is the 10% pack, 1 the 50% pack and 2 the fill
        /// pack.
        /// </summary>
        public BotonPackRecursos[] botonesPacks;
        
        private bool estaMostrandose;
        private UIPanel panel;

        // Refrescar valores cuando se abra.
        private JugadorControlador jugador;
        private CamaraMovimiento camaraMovimiento;

        /// <summary>
        /// Amount of the last pack pressed, kept so that OnCompra knows what to display and deliver
        /// when the request answers.
        /// </summary>
        private int recursosObtenidosTotales;

        public bool EstaMostrandose
        {
            get { return estaMostrandose; }
        }

        void Start()
        {
			titulo.text = Language.Get ("GS_GOLD_STORE_POPUP_TITLE", "GESTION");
            
            panel = GetComponent<UIPanel>();
            panel.enabled = false;
            oContenedor.SetActive(false);
        }

        private int GetDiezPorcientoOro()
        {
            // Floor of a tenth of capacity: 1000 gives 100 and 15 gives 1.
            return Mathf.FloorToInt(Usuario.GetInstance().MaximoMonedas * 0.1f);
        }

        private int GetCincuentaPorcientoOro()
        {
            return Mathf.FloorToInt(Usuario.GetInstance().MaximoMonedas * 0.5f);
        }

        private int GetOroParaLlenado()
        {
            return Usuario.GetInstance().MaximoMonedas - Usuario.GetInstance().Monedas;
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

            // Cerrar undoes this registration with Desapilar before calling Desactivar.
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

            int diferenciaFaltaPaOro = Usuario.GetInstance().MaximoMonedas - Usuario.GetInstance().Monedas;
            int totalRecuperableOrogratis = GetDiezPorcientoOro();
            BotonPackRecursos boton = botonesPacks[0];
            int gemas = GeneralConfig.ConvertirRecursosEnGemas(totalRecuperableOrogratis);
            boton.Activar(totalRecuperableOrogratis, gemas, Language.Get("GS_FILL_RESOURCES_10_PERCENT_EXPLANATION", "GESTION"), ComprarPackDiezPorciento);
            // A fixed-size pack larger than the missing gold is disabled; with capacity 1000 and
            // 950 held, 50 is missing, so both the 100 and the 500 pack are disabled.
            if (diferenciaFaltaPaOro < totalRecuperableOrogratis)
            {
                boton.Deshabilitar();
            }
            totalRecuperableOrogratis = GetCincuentaPorcientoOro();
            boton = botonesPacks[1];
            gemas = GeneralConfig.ConvertirRecursosEnGemas(totalRecuperableOrogratis);
            boton.Activar(totalRecuperableOrogratis, gemas, Language.Get("GS_FILL_RESOURCES_50_PERCENT_EXPLANATION", "GESTION"), ComprarPackCiencuentaPorciento);
            if (diferenciaFaltaPaOro < totalRecuperableOrogratis)
            {
                boton.Deshabilitar();
            }
            totalRecuperableOrogratis  = GetOroParaLlenado();
            boton = botonesPacks[2];
            gemas = GeneralConfig.ConvertirRecursosEnGemas(totalRecuperableOrogratis);
            boton.Activar(totalRecuperableOrogratis, gemas, Language.Get("GS_FILL_RESOURCES_FULLY_EXPLANATION", "GESTION"), ComprarPackCompleto);
            // The fill pack is disabled only when gold is already at or above capacity.
            if (totalRecuperableOrogratis <= 0)
            {
                boton.Deshabilitar();
            }
			
            tween.PlayForward();
        }// Cerrado total (muestra la tienda y muestra la vista principal)

        private void Desactivar()
        {
            // Desactivar el bloqueador de clicks, el fondo, y el contenedor.
            bloqueoClicks.cachedGameObject.SetActive(false);
            tween.PlayReverse();

            // Restores the general store highlights that were turned off when this store opened,
            // but only while the general store is still open.
            if (popupTiendaGeneral.EstaMostrandose)
            {
                // Activar brillo de botones.
                popupTiendaGeneral.ActivarBrillos();
            }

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

        #region Compra
        private void ComprarPackDiezPorciento()
        {
            Debug.Log("ComprarPackDiezPorciento");
            recursosObtenidosTotales = GetDiezPorcientoOro();
            // The request answers through OnCompra; a failed purchase leaves the popup open and
            // changes nothing.
            GestionPeticionesComprar.Instancia.ComprarOro(recursosObtenidosTotales, "Comprar Oro 10%", OnCompra);
        }
        private void ComprarPackCiencuentaPorciento()
        {
            Debug.Log("ComprarPackCiencuentaPorciento");
            recursosObtenidosTotales = GetCincuentaPorcientoOro();
            GestionPeticionesComprar.Instancia.ComprarOro(recursosObtenidosTotales, "Comprar Oro 50%", OnCompra);
        }
        private void ComprarPackCompleto()
        {
            Debug.Log("ComprarPackCompleto");
            recursosObtenidosTotales = GetOroParaLlenado();
            GestionPeticionesComprar.Instancia.ComprarOro(recursosObtenidosTotales, "Comprar Oro 100%", OnCompra);
        }

        private void OnCompra(bool result)
        {
            if (result)
            {
                Cerrar();
                popupTiendaGeneral.Cerrar();
                // Passes the negated amount to SumarMonedas, and the icon end handlers later pass
                // positive shares that add up to the same amount, so the coin display climbs back
                // as the icons land.
                jugador.vista.SumarMonedas(-recursosObtenidosTotales);

                // The share of capacity bought sets the icon count: 500 of 1000 gives 0.5, which
                // gives 8 icons.
                float porcentaje = (float) recursosObtenidosTotales / (float) Usuario.GetInstance().MaximoMonedas;

                popupTiendaGeneral.CrearIconosVoladores(recursosObtenidosTotales, porcentaje, EdificioModelo.Mina.MONEDAS, jugador.vista.iconoMoneda.cachedTransform.position, "icono_moneda");
            }
        }
        
        #endregion

    public void MostrarTienda()
        {
            // Opening is refused while the tutorial is showing.
            if (TutorialControlador.Instance.EstaMostrandose)
            {
                return;
            }

            Activar();
        }

    }
}
