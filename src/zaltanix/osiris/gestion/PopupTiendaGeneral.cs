/*
 * Runs the general store popup. It slides a panel in over the scene behind a full-screen click
 * blocker and hands off to the gem, gold and stone sub-stores. After a sub-store purchase it
 * animates flying icons that credit the bought amount in shares. Activar and Desactivar are paired
 * through GestionBotonAtras and the player view's popup bookkeeping, and OnPopupTweenFinished
 * hides the panel once the slide-out ends. For a delivery, CrearIconosVoladores picks an icon
 * count, IniciarIconosVoladores resets that resource's counters, and each icon's end event adds
 * one share to the player view.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using zaltanix.osiris.almacen;
using zaltanix.util;

namespace zaltanix.osiris.gestion
{
    public class PopupTiendaGeneral : zaltanix.util.MonoBehaviour
    {
        /// <summary>
        /// Upper bound on icons for each CrearIconosVoladores delivery; from porcentaje 0.8 upward
        /// the formula gives 8 + 3 = 11 or more, which is cut to 10.
        /// </summary>
        public const int MAXIMO_ICONOS_VOLADORES_ENTREGAR_RECURSOS = 10;
        /// <summary>
        /// Base icon count added before the cap, so even a tiny porcentaje such as 0.01 gives
        /// floor(0.1) + 3 = 3 icons.
        /// </summary>
        public const int MINIMO_ICONOS_VOLADORES_ENTREGAR_RECURSOS = 3;

        public GameObject oContenedor;
        public TweenPosition tween;
        public UILabel titulo;
        public UILabel textoDescripcion;
        /// <summary>
        /// Full-screen widget that is active while the popup is open; its active state also tells
        /// OnPopupTweenFinished whether the tween that just ended was a close.
        /// </summary>
        public UIWidget bloqueoClicks;

        public BotonTienda botonTiendaGemas;
        public BotonTienda botonTiendaOro;
        public BotonTienda botonTiendaPiedras;
        
        public PopupTiendaGemas popupTiendaGemas;
        public PopupTiendaOro popupTiendaOro;
        public PopupTiendaPiedra popupTiendaPiedra;

        /// <summary>
        /// Highlights on the gem and gold buttons, shown while this popup is in front and hidden
        /// when a sub-store opens or the close tween ends; the gold and stone stores turn them back
        /// on when they close over a still-open general store.
        /// </summary>
        public GameObject oBrillosBotonTiendaGemas;
        public GameObject oBrillosBotonTiendaOro;
        
        /// <summary>
        /// Read by the sub-stores through EstaMostrandose to decide whether to restore the
        /// highlights.
        /// </summary>
        private bool estaMostrandose;
        private UIPanel panel;

        // Refrescar valores cuando se abra.
        private JugadorControlador jugador;
        /// <summary>
        /// Filled together with jugador in InicializarReferenciasPopups; Activar, Desactivar and
        /// both CrearIconosVoladores methods check jugador for null and fill both first.
        /// </summary>
        private CamaraMovimiento camaraMovimiento;
        
        // Variables para los iconos voladores de la main window.
        private int monedasObtenidasTotales;
        /// <summary>
        /// Delivery state for each resource: the amount to credit, the number of icons it is split
        /// over, and how many icons have landed so far.
        /// </summary>
        private int totalIconosMonedas;
        private int iconosMonedasAcabados;

        private int piedrasObtenidasTotales;
        private int totalIconosPiedras;
        private int iconosPiedrasAcabados;

        private int vidasObtenidasTotales;
        private int totalIconosVidas;
        private int iconosVidasAcabados;

        private int monedasPremiumObtenidasTotales;
        private int totalIconosMonedasPremium;
        private int iconosMonedasPremiumAcabados;

        /// <summary>
        /// Transform of the scene's BotonTienda object; flying icons start from its position.
        /// </summary>
        private Transform iconoBotonTiendaExterno;

        public bool EstaMostrandose
        {
            get { return estaMostrandose; }
        }

        /// <summary>
        /// Sets the localized texts and wires each sub-store button to its opener, then hides the
        /// panel; Activar uses the panel assigned here.
        /// </summary>
        void Start()
        {
			titulo.text = Language.Get ("GS_GENERAL_STORE_POPUP_TITLE", "GESTION");
			textoDescripcion.text = Language.Get ("GS_GENERAL_STORE_POPUP_DESCRIPTION", "GESTION");
            
            botonTiendaGemas.Activar(Language.Get("GS_GEMS", "GESTION"), MostrarTiendaGemas);
            botonTiendaOro.Activar(Language.Get("GS_GOLD", "GESTION"), MostrarTiendasOro);
            botonTiendaPiedras.Activar(Language.Get("GS_STONE", "GESTION"), MostraTiendaPiedras);
            
            panel = GetComponent<UIPanel>();
            panel.enabled = false;
            oContenedor.SetActive(false);
        }

        private void InicializarReferenciasPopups()
        {
            // GameObject.Find returns null for missing or inactive objects, so these objects must
            // exist and be active on the first call.
            jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
            camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<CamaraMovimiento>();
            
            iconoBotonTiendaExterno = GameObject.Find("BotonTienda").transform;
        }

        // Esta lo invocan los botones de la VENTANA PRINCIPAL para abrir/cerrar el popup de la tienda.
        public void Activar()
        {
            if (jugador == null)
            {
                InicializarReferenciasPopups();
            }

            estaMostrandose = true;
            panel.enabled = true;

            // Anchors are pointed at RootNGUI only once; after the first call the target is set
            // and this block is skipped.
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

            // Registers Desactivar with GestionBotonAtras; Cerrar calls Desapilar before
            // Desactivar to undo this registration when the close button is used.
            GestionBotonAtras.Instance.Apilar(Desactivar);

            // Decirle al jugador que mostramos un popup.
            jugador.vista.OnPopupMostrado();

            // Desactivar la cámara.
            camaraMovimiento.SendMessage("OnDisable");

            // Activar brillo de botones.
            ActivarBrillos();

            // Slides the popup in; the reverse play in Desactivar ends in OnPopupTweenFinished,
            // which hides the panel.
            tween.PlayForward();
        }
		// Cerrado total (muestra la tienda y muestra la vista principal)
        private void Desactivar()
        {
            if (jugador == null)
            {
                InicializarReferenciasPopups();
            }

            // Desactivar el bloqueador de clicks, el fondo, y el contenedor.
            bloqueoClicks.cachedGameObject.SetActive(false);
            // The blocker is turned off before the tween reverses, which is how
            // OnPopupTweenFinished tells a close from an open.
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
        public void Cerrar()
        {
            Debug.Log("Cerrar");
            GestionBotonAtras.Instance.Desapilar();
            Desactivar();
        }
        
        public void OnPopupTweenFinished()
        {
            // Runs after both directions of the tween; only when the blocker is off, which means a
            // close, are the panel and container hidden, so the popup stays visible until the
            // slide-out finishes.
            if (!bloqueoClicks.cachedGameObject.activeSelf)
            {
                panel.enabled = false;
                oContenedor.SetActive(false);
                
                // Desactivar brillo de botones.
                DesactivarBrillos();
            }
        }

        public void MostrarTienda()
        {
            // Opening is refused while the tutorial is showing.
            if (TutorialControlador.Instance.EstaMostrandose)
            {
                return;
            }

            Activar();
        }

        public void ActivarBrillos()
        {
            oBrillosBotonTiendaGemas.SetActive(true);
            oBrillosBotonTiendaOro.SetActive(true);
        }

        private void DesactivarBrillos()
        {
            oBrillosBotonTiendaGemas.SetActive(false);
            oBrillosBotonTiendaOro.SetActive(false);
        }

        private void MostrarTiendaGemas()
        {
            Debug.Log("MostrarTiendaGemas");
            // The gold and stone stores turn the highlights back on in their Desactivar if this
            // popup is still showing.
            DesactivarBrillos();
            popupTiendaGemas.Activar();
        }
        private void MostrarTiendasOro()
        {
            Debug.Log("MostrarTiendasOro");
            DesactivarBrillos();
            popupTiendaOro.Activar();
        }
        private void MostraTiendaPiedras()
        {
            Debug.Log("MostraTiendaPiedras");
            DesactivarBrillos();
            popupTiendaPiedra.Activar();
        }

        #region Entregar
        
        /// <summary>
        /// One icon per resource unit with no cap, and at least one icon even for zero or negative
        /// input; 5 units give 5 icons, each crediting 5 / 5 = 1.
        /// </summary>
        public void CrearIconosVoladoresSinLimite(int recursosObtenidos, EdificioModelo.Mina recurso, Vector3 destino, string spriteName)
        {
            if (jugador == null)
            {
                InicializarReferenciasPopups();
            }
            
            int iconosTotales = recursosObtenidos;

            iconosTotales = iconosTotales > 1 ? iconosTotales : 1;

            IniciarIconosVoladores(recurso, recursosObtenidos, iconosTotales);

            IconoVolador.OnEndEvent evento = ObtenerEventoIconosVoladores(recurso);

            StartCoroutine(DoCrearIconosVoladores(iconoBotonTiendaExterno.position, destino, iconosTotales, spriteName, evento));
        }

        public void CrearIconosVoladores(int recursosObtenidos, float porcentaje, EdificioModelo.Mina recurso, Vector3 destino, string spriteName)
        {
            if (jugador == null)
            {
                InicializarReferenciasPopups();
            }

            // The icon count grows with the share of capacity bought: porcentaje 0.5 gives
            // floor(5) + 3 = 8 icons, and 0.9 gives 12, which the next line cuts to 10.
            int iconosTotales = Mathf.FloorToInt(porcentaje * 10) + MINIMO_ICONOS_VOLADORES_ENTREGAR_RECURSOS;

            iconosTotales = iconosTotales < MAXIMO_ICONOS_VOLADORES_ENTREGAR_RECURSOS ? iconosTotales : MAXIMO_ICONOS_VOLADORES_ENTREGAR_RECURSOS;

            IniciarIconosVoladores(recurso, recursosObtenidos, iconosTotales);

            IconoVolador.OnEndEvent evento = ObtenerEventoIconosVoladores(recurso);

            StartCoroutine(DoCrearIconosVoladores(iconoBotonTiendaExterno.position, destino, iconosTotales, spriteName, evento));
        }

        /// <summary>
        /// Stores the total and the icon count for this resource and zeroes its landed counter. The
        /// counters are kept per resource type, so a new delivery of the same type replaces the
        /// state of the running one. NADA uses the premium-coin counters.
        /// </summary>
        private void IniciarIconosVoladores(EdificioModelo.Mina  recurso, int recursosObtenidos, int totalIconos)
        {
            switch (recurso)
            {
                case EdificioModelo.Mina.MONEDAS:
                    monedasObtenidasTotales = recursosObtenidos;
                    totalIconosMonedas = totalIconos;
                    iconosMonedasAcabados = 0;
                    break;
                case EdificioModelo.Mina.PIEDRAS:
                    piedrasObtenidasTotales = recursosObtenidos;
                    totalIconosPiedras = totalIconos;
                    iconosPiedrasAcabados = 0;
                    break;
                case EdificioModelo.Mina.VIDAS:
                    vidasObtenidasTotales = recursosObtenidos;
                    totalIconosVidas = totalIconos;
                    iconosVidasAcabados = 0;
                    break;
                case EdificioModelo.Mina.NADA:
                    monedasPremiumObtenidasTotales = recursosObtenidos;
                    totalIconosMonedasPremium = totalIconos;
                    iconosMonedasPremiumAcabados = 0;
                    break;
                default:
                    DebugExtra.ASSERT(false, "OnAnimacionEntregaRecursosAcabada en PopupTiendaGeneral no esta configurado para el tipo de recurso " + recurso);
                    break;
            }
        }

        /// <summary>
        /// Returns the end handler that reads the counters IniciarIconosVoladores just reset; an
        /// unknown type asserts and returns null.
        /// </summary>
        private IconoVolador.OnEndEvent ObtenerEventoIconosVoladores(EdificioModelo.Mina recurso)
        {
            IconoVolador.OnEndEvent evento = null;

            switch (recurso)
            {
                case EdificioModelo.Mina.MONEDAS:
                    evento = OnAnimacionEntregaMonedasAcabada;
                    break;
                case EdificioModelo.Mina.PIEDRAS:
                    evento = OnAnimacionEntregaPiedrasAcabada;
                    break;
                case EdificioModelo.Mina.VIDAS:
                    evento = OnAnimacionEntregaVidasAcabada;
                    break;
                case EdificioModelo.Mina.NADA:
                    evento = OnAnimacionEntregaMonedasPremiumAcabada;
                    break;
                default:
                    DebugExtra.ASSERT(false, "OnAnimacionEntregaRecursosAcabada en PopupTiendaGeneral no esta configurado para el tipo de recurso " + recurso);
                    break;
            }
            return evento;
        }

        /// <summary>
        /// Spawns one icon every 0.15 seconds, each offset by up to 0.1 units in x and y from the
        /// origin and paired with a click sound; 8 icons are spawned over 1.05 seconds.
        /// </summary>
        private IEnumerator DoCrearIconosVoladores(Vector3 origen, Vector3 destino, int totalIconos, string spriteName, IconoVolador.OnEndEvent evento)
        {
            for (int i = 0; i < totalIconos; i++)
            {
                AudioCollection._instance.Play("gui_click");

                CreaIconoVolador(origen + new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f), 0), destino, spriteName, evento);

                yield return new WaitForSeconds(0.15f);
            }
        }

        private void CreaIconoVolador(Vector3 origen, Vector3 destino, string spriteName, IconoVolador.OnEndEvent evento)
        {
            // Clones the view's icon template and parents it under RootNGUI so it sits in the UI
            // hierarchy; the clone is handed evento to call when its flight ends.
            IconoVolador iconoVolador = ((GameObject)Instantiate(jugador.vista.iconoVolador.gameObject)).GetComponent<IconoVolador>();

            iconoVolador.transform.parent = GameObject.Find("RootNGUI").transform;
            iconoVolador.transform.position = origen;
            iconoVolador.Play(spriteName, destino, evento);
        }

        private void OnAnimacionEntregaMonedasAcabada()
        {
            iconosMonedasAcabados++;
            AudioCollection._instance.Play("gold_get");

            // Each landed icon credits an equal share and the last one adds the remainder, so the
            // total is exact: 100 coins over 8 icons credits 12 seven times and 12 + 4 = 16 on the
            // eighth.
            int monedas = monedasObtenidasTotales / totalIconosMonedas;

            if (iconosMonedasAcabados == totalIconosMonedas)
            {
                monedas += monedasObtenidasTotales % totalIconosMonedas;
            }

            jugador.vista.SumarMonedas(monedas);
        }

        private void OnAnimacionEntregaPiedrasAcabada()
        {
            iconosPiedrasAcabados++;
            AudioCollection._instance.Play("rock_get");

            // Same split as for coins: 50 stones over 4 icons credits 12 three times and 12 + 2 =
            // 14 on the last one.
            int piedras = piedrasObtenidasTotales / totalIconosPiedras;

            if (iconosPiedrasAcabados == totalIconosPiedras)
            {
                piedras += piedrasObtenidasTotales % totalIconosPiedras;
            }

            jugador.vista.SumarPiedras(piedras);
        }

        private void OnAnimacionEntregaVidasAcabada()
        {
            iconosVidasAcabados++;
            AudioCollection._instance.Play("live_up");

            // Same split; 3 lives over 3 icons credit 1 each, with no remainder.
            int vidas = vidasObtenidasTotales / totalIconosVidas;

            if (iconosVidasAcabados == totalIconosVidas)
            {
                vidas += vidasObtenidasTotales % totalIconosVidas;
            }

            jugador.vista.SumarVidas(vidas);
        }

        private void OnAnimacionEntregaMonedasPremiumAcabada()
        {
            iconosMonedasPremiumAcabados++;
            AudioCollection._instance.Play("gems_get");

            // Same equal-share-plus-remainder split, for premium coins.
            int monedaspremium = monedasPremiumObtenidasTotales / totalIconosMonedasPremium;

            if (iconosMonedasPremiumAcabados == totalIconosMonedasPremium)
            {
                monedaspremium += monedasPremiumObtenidasTotales % totalIconosMonedasPremium;
            }

            jugador.vista.SumarMonedasPremium(monedaspremium);
        }

        #endregion
    }
}
