/*
 * Sells stone in three gem-priced packs: a tenth of stone capacity, half of it, and the amount
 * that fills it. It follows the gold store step for step. Activar shows the popup behind a click
 * blocker and sets up the pack buttons, disabling any that would exceed capacity or hold nothing.
 * A successful purchase closes this popup and the general store, and the general store then
 * animates stone icons that credit the amount.
 */
using UnityEngine;

using zaltanix.osiris.almacen;
using zaltanix.util;

namespace zaltanix.osiris.gestion
{
    public class PopupTiendaPiedra : zaltanix.util.MonoBehaviour
    {
        public GameObject oContenedor;
        public TweenPosition tween;
        public UILabel titulo;
        public UIWidget bloqueoClicks;
        
        /// <summary>
        /// Closed after a purchase, has its highlights restored on close, and runs the stone icon
        /// delivery.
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
        /// Amount of the pack pressed last; OnCompra reads it when the purchase request answers.
        /// </summary>
        private int recursosObtenidosTotales;

        public bool EstaMostrandose
        {
            get { return estaMostrandose; }
        }

        void Start()
        {
			titulo.text = Language.Get ("GS_STONE_STORE_POPUP_TITLE", "GESTION");
            
            panel = GetComponent<UIPanel>();
            panel.enabled = false;
            oContenedor.SetActive(false);
        }

        private int GetDiezPorcientoPiedra()
        {
            return Mathf.FloorToInt(Usuario.GetInstance().MaximoPiedras * 0.1f);
        }
        private int GetCincuentaPorcientoPiedra()
        {
            // Half of capacity, floored: 2001 gives 1000.
            return Mathf.FloorToInt(Usuario.GetInstance().MaximoPiedras * 0.5f);
        }

        private int GetPiedraParaLlenado()
        {
            return Usuario.GetInstance().MaximoPiedras - Usuario.GetInstance().Piedras;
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

            // Same value as GetPiedraParaLlenado; the fixed packs are compared against it.
            int totalRecuperablePiedra = Usuario.GetInstance().MaximoPiedras - Usuario.GetInstance().Piedras;
            int totalRecuperableOrogratis = GetDiezPorcientoPiedra();
            BotonPackRecursos boton = botonesPacks[0];
            int gemas = GeneralConfig.ConvertirRecursosEnGemas(totalRecuperableOrogratis);
            boton.Activar(totalRecuperableOrogratis, gemas, Language.Get("GS_FILL_RESOURCES_10_PERCENT_EXPLANATION", "GESTION"), ComprarPackDiezPorciento);
            // With capacity 2000 and 1500 held, 500 is missing: the 200 pack stays enabled, the
            // 1000 pack is disabled, and the fill pack offers 500.
            if (totalRecuperablePiedra < totalRecuperableOrogratis)
            {
                boton.Deshabilitar();
            }
            totalRecuperableOrogratis = GetCincuentaPorcientoPiedra();
            boton = botonesPacks[1];
            gemas = GeneralConfig.ConvertirRecursosEnGemas(totalRecuperableOrogratis);
            boton.Activar(totalRecuperableOrogratis, gemas, Language.Get("GS_FILL_RESOURCES_50_PERCENT_EXPLANATION", "GESTION"), ComprarPackCiencuentaPorciento);
            if (totalRecuperablePiedra < totalRecuperableOrogratis)
            {
                boton.Deshabilitar();
            }
            totalRecuperableOrogratis = GetPiedraParaLlenado();
            boton = botonesPacks[2];
            gemas = GeneralConfig.ConvertirRecursosEnGemas(totalRecuperableOrogratis);
            boton.Activar(totalRecuperableOrogratis, gemas, Language.Get("GS_FILL_RESOURCES_FULLY_EXPLANATION", "GESTION"), ComprarPackCompleto);
            // The fill pack is disabled only when stone is already at or above capacity.
            if (totalRecuperableOrogratis <= 0)
            {
                boton.Deshabilitar();
            }

            tween.PlayForward();
        } // Cerrado total (muestra la tienda y muestra la vista principal)
        private void Desactivar()
        {
            // Desactivar el bloqueador de clicks, el fondo, y el contenedor.
            bloqueoClicks.cachedGameObject.SetActive(false);
            tween.PlayReverse();

            // Restores the general store highlights turned off when this store opened, but only
            // while the general store is still open.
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
            recursosObtenidosTotales = GetDiezPorcientoPiedra();
            // The request answers through OnCompra; a failed purchase leaves the popup open and
            // changes nothing.
            GestionPeticionesComprar.Instancia.ComprarPiedra(recursosObtenidosTotales, "Comprar Piedra 10%", OnCompra);
        }
        private void ComprarPackCiencuentaPorciento()
        {
            Debug.Log("ComprarPackCiencuentaPorciento");
            recursosObtenidosTotales = GetCincuentaPorcientoPiedra();
            GestionPeticionesComprar.Instancia.ComprarPiedra(recursosObtenidosTotales, "Comprar Piedra 50%", OnCompra);
        }
        private void ComprarPackCompleto()
        {
            Debug.Log("ComprarPackCompleto");
            recursosObtenidosTotales = GetPiedraParaLlenado();
            GestionPeticionesComprar.Instancia.ComprarPiedra(recursosObtenidosTotales, "Comprar Piedra 100%", OnCompra);
        }

        private void OnCompra(bool result)
        {
            if (result)
            {
                // Both popups close before the delivery starts.
                Cerrar();
                popupTiendaGeneral.Cerrar();
                // Passes the negated amount to SumarPiedras, and the stone icon handlers later
                // pass positive shares that add up to it, so the two cancel once every icon has
                // landed.
                jugador.vista.SumarPiedras(-recursosObtenidosTotales);
                
                // 200 of 2000 gives 0.1, so floor(1) + 3 = 4 icons of 50 stones each.
                float porcentaje = (float) recursosObtenidosTotales / (float) Usuario.GetInstance().MaximoPiedras;
                
                popupTiendaGeneral.CrearIconosVoladores(recursosObtenidosTotales, porcentaje, EdificioModelo.Mina.PIEDRAS, jugador.vista.iconoPiedra.cachedTransform.position, "icono_piedra");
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
