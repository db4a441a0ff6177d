/*
 * Shows the epic-battle popup with the player's Elo, league name and medal, and starts matchmaking
 * for an epic match. Activar opens the panel, stretches the click blocker over the root UI,
 * registers Desactivar on the back-button stack and plays the opening tween. Closing reverses the
 * tween, and OnPopupTweenFinished turns the panel off afterwards. The first time, BuscarPartida
 * runs the PvP tutorial confirmation flow through callbacks on PopupConfirmacionSimple. Later it
 * goes straight to IniciarPartida, which either opens the lives shop or connects to an epic match.
 */
using System.Collections;
using zaltanix.osiris.almacen;
using UnityEngine;

namespace zaltanix.osiris.gestion
{
    /// <summary>
    /// Popup para lanzar una batalla épica.
    /// </summary>
    public class PopupBatallaEpica : zaltanix.util.MonoBehaviour
    {
        public GameObject oContenedor;
        public TweenPosition tween;
        public UILabel titulo;
        public UILabel textoDescripcion;
        public UILabel tituloElo;
        public UILabel textoElo;
        public UILabel textoBotonBuscarPartida;
        public UILabel tituloCoste;
        public UILabel textoCantidadCoste;
        public UISprite medalla;
        public UILabel textoLiga;
        public UIWidget bloqueoClicks;
        public PopupTiendaVidas popupTiendaVidas;
        public PopupConfirmacionSimple popupConfirmacionSimple;

        /// <summary>
        /// Stays true from Activar until the closing tween has finished, not just until Desactivar
        /// runs.
        /// </summary>
        private bool estaMostrandose;
        private UIPanel panel;

        /// <summary>
        /// Devuelve si este popup se está mostrando.
        /// </summary>
        public bool EstaMostrandose
        {
            get { return this.estaMostrandose; }
        }

        private void Start()
        {
            titulo.text = Language.Get("GS_EPIC_BATTLE_TITLE", "GESTION");
            textoDescripcion.text = Language.Get("GS_EPIC_BATTLE_POPUP_DESCRIPTION", "GESTION");
            tituloElo.text = Language.Get("GS_EPIC_BATTLE_POPUP_ELO_TITLE", "GESTION");
            textoBotonBuscarPartida.text = Language.Get("GS_LOOK_FOR_MATCH", "GESTION");
            tituloCoste.text = Language.Get("GS_EPIC_BATTLE_COST", "GESTION");

            panel = GetComponent<UIPanel>();
            panel.enabled = false;
            oContenedor.SetActive(false);
        }

        /// <summary>
        /// Este método se llama para inicializar el popup justo antes de mostrarlo.
        /// </summary>
        public void Activar()
        {
            this.estaMostrandose = true;
            panel.enabled = true;

            // The blocker's anchors are bound to the root UI only once; a null target means
            // Activar has not run before.
            if (bloqueoClicks.bottomAnchor.target == null)
            {
                Transform rootNgui = GameObject.Find("RootNGUI").transform;
                bloqueoClicks.bottomAnchor.target = rootNgui;
                bloqueoClicks.topAnchor.target = rootNgui;
                bloqueoClicks.leftAnchor.target = rootNgui;
                bloqueoClicks.rightAnchor.target = rootNgui;
            }
            bloqueoClicks.cachedGameObject.SetActive(true);
            oContenedor.SetActive(true);
            GestionBotonAtras.Instance.Apilar(Desactivar);

            this.tween.PlayForward();
            this.RefrescaAspecto();
        }

        public void RefrescaAspecto()
        {
            this.textoElo.text = Usuario.GetInstance().Elo.ToString();
            this.textoCantidadCoste.text = 350.ToString();

            // The league name and the medal sprite both come from the current Elo through
            // BalanceoGeneral. The league label inserts the name into the localized format string.
            BalanceoGeneral.TierBatallaEpica tierBatallaEpica = BalanceoGeneral.CalcularTierBatallaEpica(Usuario.GetInstance().Elo);
            string nombreTierBatallaEpica = BalanceoGeneral.CalcularNombreTierBatallaEpica(Usuario.GetInstance().Elo);
            this.textoLiga.text = string.Format(Language.Get("GS_RANKING_LEAGUE", "GESTION"), nombreTierBatallaEpica);
            this.medalla.spriteName = BalanceoGeneral.CalcularSpriteTierBatallaEpica(Usuario.GetInstance().Elo);
            // HD builds enlarge the medal to 1.25 on every axis; other builds leave its scale as
            // it is.
            if (GeneralConfig.VERSION_HD)
            {
                this.medalla.transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
            }
        }

        private void Desactivar()
        {
            // Only hides the blocker and reverses the tween; OnPopupTweenFinished resets the panel
            // and flag once the tween ends.
            this.bloqueoClicks.cachedGameObject.SetActive(false);
            this.tween.PlayReverse();
        }

        private void BuscarPartida()
        {
            Debug.Log("BuscarPartida");
            AnalyticsApi.GetInstance().EventoTrackJugarPartida("BATALLA_EPICA");
            // Until the PvP tutorial is marked finished, the search shows a two-button
            // confirmation instead of starting a match. Accepting starts the tutorial; cancelling
            // ends it and leads to a final popup whose button starts the match.
            if (!WidgetVs.TutorialPvpAcabado)
            {
                popupConfirmacionSimple.ActivarDosBotones(Language.Get("GS_PVP_TUTORIAL_POPUP_EXPLANATION_1", "GESTION"), OnTutorialPvpAceptado, OnTutorialPvpCancelado);
            }
            else
            {
                IniciarPartida();
            }
        }

        private void OnTutorialPvpAceptado()
        {
            Debug.Log("OnTutorialPvpAceptado");
            // empieza el tutorial
			InicializacionGestion.GetInstance().MarcarTutorialPvpComoIniciado();
            WidgetVs.GetInstance().IniciarTutorialPvp();
        }

        private void OnTutorialPvpCancelado()
        {
            Debug.Log("OnTutorialPvpCancelado");
            // termina de verdad el tutorial de pvp
            WidgetVs.TutorialPvpAcabado = true;
            StartCoroutine("EsperaYMuestraPopupFinal");
        }

        /// <summary>
        /// Espera a que se cierre el popup de confirmación y luego muestra el popup final del tutorial de pvp.
        /// </summary>
        /// <returns></returns>
        private IEnumerator EsperaYMuestraPopupFinal()
        {
            // The same PopupConfirmacionSimple is reused. This waits frame by frame until it no
            // longer reports showing before activating it again with one button.
            while (popupConfirmacionSimple.EstaMostrandose)
            {
                yield return null;
            }
            popupConfirmacionSimple.ActivarUnBoton(Language.Get("GS_PVP_TUTORIAL_POPUP_EXPLANATION_2", "GESTION"), OnPopupFinalTutorialAceptado);
        }

        private void OnPopupFinalTutorialAceptado()
        {
            Debug.Log("OnPopupFinalTutorialAceptado");
            // empieza pvp
            IniciarPartida();
        }

        private void IniciarPartida()
        {
            // With zero or fewer lives the lives shop opens instead of matchmaking.
            if (Usuario.GetInstance().Vidas <= 0)
            {
                popupTiendaVidas.Activar();
            }
            else
            {
                // The match tier is computed from the player's level, stored in CondicionesPartida
                // and passed with the EPICA match type to WidgetVs.Conectar.
                int tierEscaramuza = BalanceoGeneral.CalcularTierEscaramuza(Usuario.GetInstance().Nivel);
                CondicionesPartida.GetInstance().Tier = tierEscaramuza;
                WidgetVs.GetInstance().Conectar(CondicionesPartida.enumTipoPartida.EPICA, tierEscaramuza);
            }
        }

        private void Cerrar()
        {
            Debug.Log("Cerrar");
            GestionBotonAtras.Instance.Desapilar();
            this.Desactivar();
        }

        /// <summary>
        /// Este method se llama desde un TweenCallback del objeto. Cuando se completa el Tween y el popup no está activo. Parece que el additive de UIPlayTween está estropeado pues no lo desactiva.
        /// </summary>
        public void OnPopupTweenFinished()
        {
            // The callback runs at the end of both directions; an inactive blocker marks a close,
            // so only then are estaMostrandose, the panel and the container reset.
            if (!bloqueoClicks.cachedGameObject.activeSelf)
            {
                this.estaMostrandose = false;
                panel.enabled = false;
                oContenedor.SetActive(false);
            }
        }
    }
}
