/*
 * Shows a ranking popup that lists players or clans, with player rankings split into global, local
 * and friends categories, and a header with the user's avatar, nick, city level, Elo, league and
 * rank position. Activar opens it, fills the header, wires the tab buttons, picks a default
 * category and plays the slide-in tween; Desactivar reverses it, and OnPopupTweenFinished switches
 * the panels off once the closing tween ends. Changing tab or category goes through
 * RefrescarCategoriaRanking. It either repaints from the Rankings cache or, if that cache is 60
 * seconds old or older, empties the list and starts a coroutine that requests fresh data. The
 * coroutine repaints only if the user is still on the same tab and category. The scroller receives
 * only a row count from this class.
 */
using zaltanix.osiris.almacen;
using zaltanix.util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.osiris.gestion
{
    public class PopupRanking : zaltanix.util.MonoBehaviour
    {
        /// <summary>
        /// Root of the visible content: hidden in Start, shown by Activar, and hidden again after
        /// the closing tween.
        /// </summary>
        public GameObject oContenedor;
        public TweenPosition tween;

        public UILabel titulo;
        /// <summary>
        /// Full-screen widget that blocks clicks behind the popup. Its active state also marks
        /// whether the popup is open or closing, which OnPopupTweenFinished relies on.
        /// </summary>
        public UIWidget bloqueoClicks;
        /// <summary>
        /// Indexed by CategoriaRanking value: Activar assigns category i to element i, and Start
        /// asserts the length equals MAX_CATEGORIARANKING.
        /// </summary>
        public BotonCategoriaRanking[] botonesCategoriasRanking;
        /// <summary>
        /// Indexed by TipoRanking value; Activar addresses elements 0 and 1 directly, so the array
        /// needs at least two entries.
        /// </summary>
        public BotonTipoRanking[] botonesTiposRanking;

        public DietScroller scroller;
        public UIScrollView scrollView;

        public UILabel textoCargando;
        public GameObject oIconoCargando;

        public UISprite avatar;
        public UILabel textoNombre;
        public UILabel textoNivelCiudad;

        public UILabel tituloPosicion;
        public UILabel textoPosicion;

        public UILabel textoElo;
        public UILabel tituloLiga;
        public UISprite medallaLiga;

        private bool estaMostrandose;
        private UIPanel panel;
        private UIPanel scrollViewPanel;
        /// <summary>
        /// Found by name the first time Activar runs, together with jugador, and reused afterwards;
        /// Desactivar uses both, so it needs Activar to have run first.
        /// </summary>
        private CamaraMovimiento camaraMovimiento;
        private JugadorControlador jugador;

        public bool EstaMostrandose { get { return estaMostrandose; } }

        /// <summary>
        /// Tab currently shown; both request coroutines compare against it before repainting.
        /// </summary>
        private TipoRanking tipoRankingActual;
        public TipoRanking TipoRankingActual
        {
            get { return tipoRankingActual; }
        }

        /// <summary>
        /// Category currently shown; reset to GLOBAL whenever the tab changes.
        /// </summary>
        private CategoriaRanking categoriaRankingActual;
        public CategoriaRanking CategoriaRankingActual
        {
            get { return categoriaRankingActual; }
        }

        public enum TipoRanking
        {
            JUGADORES = 0,
            CLANES = 1,
            /// <summary>
            /// Equals the number of tab values above it, so it is a count, not a tab.
            /// </summary>
            MAX_TIPORANKING
        }

        public enum CategoriaRanking
        {
            GLOBAL = 0,
            LOCAL = 1,
            AMIGOS = 2,
            /// <summary>
            /// Equals the number of categories above it; Start compares the category button count
            /// with it.
            /// </summary>
            MAX_CATEGORIARANKING
        }

        /// <summary>
        /// Localizes the fixed labels and starts hidden: the panel, the container and the scroll
        /// view panel stay off until Activar. The panel references are cached here, so Activar and
        /// Desactivar depend on Start having run.
        /// </summary>
        void Start()
        {
            titulo.text = Language.Get("GS_RANKING_TITLE", "GESTION");
            tituloPosicion.text = Language.Get("GS_RANKING_POSITION", "GESTION");
            textoCargando.text = Language.Get("GS_LOADING_RANKING", "GESTION");

            panel = GetComponent<UIPanel>();
            panel.enabled = false;

            oContenedor.SetActive(false);

            scrollViewPanel = scrollView.GetComponent<UIPanel>();
            scrollViewPanel.enabled = false;

            DebugExtra.ASSERT(botonesCategoriasRanking.Length == ((int)CategoriaRanking.MAX_CATEGORIARANKING), "Tiene que haber el mismo número de BotonRanking que categorias de ranking");
        }

        public void Activar()
        {
            estaMostrandose = true;

            panel.enabled = true;

            //Activo el widget que bloquea los click
            if (bloqueoClicks.bottomAnchor.target == null)
            {
                // The four anchors are set to the RootNGUI transform only once; a non-null bottom
                // anchor target is taken to mean all four were set on an earlier opening.
                Transform contenedorAncla = GameObject.Find("RootNGUI").transform;
                bloqueoClicks.bottomAnchor.target = contenedorAncla;
                bloqueoClicks.topAnchor.target = contenedorAncla;
                bloqueoClicks.rightAnchor.target = contenedorAncla;
                bloqueoClicks.leftAnchor.target = contenedorAncla;
            }

            bloqueoClicks.gameObject.SetActive(true);

            oContenedor.SetActive(true);

            scrollViewPanel.enabled = true;

            // Pushes Desactivar onto the back-button stack so the back key closes the popup;
            // Cerrar pops it when the popup is closed by other means.
            GestionBotonAtras.Instance.Apilar(new GestionBotonAtras.OnBotonAtrasPulsado(Desactivar));

            if (jugador == null)
            {
                jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
                camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<CamaraMovimiento>();
            }
            // Tells the view a popup is open; Desactivar sends the matching OnPopupOcultado, and
            // the view's count of open popups decides when the camera moves again.
            jugador.vista.OnPopupMostrado();

            //desactivamos el script de mover la ciudad
            camaraMovimiento.SendMessage("OnDisable");


            //Refrescamos datos de nuestro usuairo
            avatar.spriteName = Usuario.CalcularSkin(Usuario.GetInstance().Skin);
            textoNombre.text = Usuario.GetInstance().Nick;
            textoNivelCiudad.text = Usuario.GetInstance().Nivel.ToString();

            textoElo.text = Usuario.GetInstance().Elo.ToString();
            BalanceoGeneral.TierBatallaEpica tierLiga = BalanceoGeneral.CalcularTierBatallaEpica(Usuario.GetInstance().Elo);

            // League name, league title and medal sprite are all derived from the same Elo value.
            string nombreTierLiga = BalanceoGeneral.CalcularNombreTierBatallaEpica(Usuario.GetInstance().Elo);
            tituloLiga.text = string.Format(Language.Get("GS_RANKING_LEAGUE", "GESTION"), nombreTierLiga);

            medallaLiga.spriteName = BalanceoGeneral.CalcularSpriteTierBatallaEpica(Usuario.GetInstance().Elo);
            if (GeneralConfig.VERSION_HD)
            {
                // On the HD build the medal is scaled up by 25 percent.
                medallaLiga.transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
            }

            //Activamos los botones del panel de categorias
            for (int i = 0; i < botonesCategoriasRanking.Length; i++)
            {
                // Button i gets category (CategoriaRanking)i, so the array order must match the
                // enum order: 0 GLOBAL, 1 LOCAL, 2 AMIGOS.
                botonesCategoriasRanking[i].SetCategoria((CategoriaRanking)i);
                botonesCategoriasRanking[i].Activar();
            }
            for (int i = 0; i < botonesTiposRanking.Length; i++)
            {
                botonesTiposRanking[i].Activar((TipoRanking)i);
            }

            //Seleccionamos tab por defecto de Ranking
            botonesTiposRanking[0].Seleccionar(); //Jugadores
            // The players tab is the default each time the popup opens, whatever tab was shown
            // last time.
            botonesTiposRanking[1].Deseleccionar();  //Clanes
            tipoRankingActual = TipoRanking.JUGADORES;

            // A world PvP rank of 500 or less, including a stored 0 or less, opens on GLOBAL with
            // the world rank; anything higher opens on LOCAL with the country rank. E.g. 320 opens
            // GLOBAL showing 320, while 800 opens LOCAL showing RankCountryPVP.
            if (Usuario.GetInstance().RankWorldPVP <= 500)
            {
                RefrescaPosicionRanking(Usuario.GetInstance().RankWorldPVP);

                //Mostramos la categoria por defecto que es GLOBAL
                botonesCategoriasRanking[0].Seleccionar(); //Global
                CambiarCategoriaRanking(CategoriaRanking.GLOBAL);
            }
            else
            {
                RefrescaPosicionRanking(Usuario.GetInstance().RankCountryPVP);

                //Mostramos la categoria por defecto que es LOCAL
                botonesCategoriasRanking[0].Seleccionar(); //Global
                // Both buttons are selected here, but CambiarCategoriaRanking(LOCAL) then
                // deselects every button except index 1, so LOCAL is left highlighted.
                botonesCategoriasRanking[1].Seleccionar(); //ClanAmigos
                CambiarCategoriaRanking(CategoriaRanking.LOCAL);
            }

           
            

            //Hago el tween
            tween.PlayForward();
        }

        /// <summary>
        /// Starts closing. The panels and the container stay enabled until OnPopupTweenFinished
        /// runs after the reverse tween, because the blocker is already inactive by then.
        /// </summary>
        void Desactivar()
        {
            scroller.Disable();

            bloqueoClicks.gameObject.SetActive(false);

            tween.PlayReverse();

            estaMostrandose = false;

            jugador.vista.OnPopupOcultado();

            // Another popup may still be open, so camera movement is re-enabled only when the view
            // reports that no popup is showing.
            if (!jugador.vista.MostrandoPopup)
            {
                //Activo el script de mover la ciudad
                camaraMovimiento.SendMessage("OnEnable");
            }
        }

        /// <summary>
        /// Es invocado por el script GestionBotonAtras que llevan da cbeza todos los objetos
        /// </summary>
        void Cerrar()
        {
            // Pops the back-button entry pushed by Activar before closing, so the stack keeps no
            // Desactivar callback for a popup that is already closed.
            Debug.Log("Cerrar");
            GestionBotonAtras.Instance.Desapilar();
            Desactivar();
        }

        /// <summary>
        /// Acts only when the blocker is inactive, that is after Desactivar. At the end of the
        /// opening tween the blocker is active and the panels stay enabled.
        /// </summary>
        public void OnPopupTweenFinished()
        {
            if (!bloqueoClicks.gameObject.activeSelf)
            {
                panel.enabled = false;
                oContenedor.SetActive(false);
                scrollViewPanel.enabled = false;
            }
        }

        /// <summary>
        /// Deselects every type button except the chosen one and leaves that one as it is.
        /// </summary>
        public void CambiarTipoRanking(TipoRanking _tipoRanking)
        {
            Debug.Log("CambiarTipoRanking, tipoRanking: " + _tipoRanking);

            //Desseleccionamos los botones de tipo ranking para que destaque el que esta seleccionado
            for (int i = 0; i < botonesTiposRanking.Length; i++)
            {
                if (i != (int)_tipoRanking)
                {
                    botonesTiposRanking[i].Deseleccionar();
                }
            }

            tipoRankingActual = _tipoRanking;

            // Switching tab always resets the category to GLOBAL. The category buttons are not
            // reselected here.
            categoriaRankingActual = CategoriaRanking.GLOBAL;
            RefrescarCategoriaRanking();
        }

        /// <summary>
        /// Same pattern as CambiarTipoRanking for categories: every other category button is
        /// deselected, and the tab is kept.
        /// </summary>
        public void CambiarCategoriaRanking(CategoriaRanking _categoriaRanking)
        {            
            Debug.Log("CambiarCategoriaRanking, categoriaRanking: " + _categoriaRanking);

            //Desseleccionamos las categorias ranking para que destaque la que esta seleccionada
            for (int i = 0; i < botonesCategoriasRanking.Length; i++)
            {
                if (i != (int)_categoriaRanking)
                {
                    botonesCategoriasRanking[i].Deseleccionar();
                }
            }

            categoriaRankingActual = _categoriaRanking;

            RefrescarCategoriaRanking();
        }

        /// <summary>
        /// The clans tab has no categories in this code, so its category buttons are disabled there
        /// and enabled again on the players tab.
        /// </summary>
        private void RefrescarCategoriaRanking()
        {
            if (tipoRankingActual == TipoRanking.JUGADORES)
            {           
                //Activamos todos los botones de la categoria ranking
                for (int i = 0; i < botonesCategoriasRanking.Length; i++)
                {
                    botonesCategoriasRanking[i].Activar();
                }

                RefrescarCategoriaRankingJugadores();
            }
            else
            {
                //Desactivamos todos los botones de la categoria ranking
                for (int i = 0; i < botonesCategoriasRanking.Length; i++)
                {
                    botonesCategoriasRanking[i].Desactivar();
                }
                RefrescarCategoriaRankingClanes();
            }            
        }

        private void RefrescarCategoriaRankingJugadores()
        {
            // The initial value matters only for the default branch, which asserts and then
            // continues with the world PvP action.
            PeticionRakingActions.PETICION_RANKING_ACCION accionRanking = PeticionRakingActions.PETICION_RANKING_ACCION.TOP_100_WORLD_PVP;
            switch (categoriaRankingActual)
            {
                case CategoriaRanking.GLOBAL:
                    accionRanking = PeticionRakingActions.PETICION_RANKING_ACCION.TOP_100_WORLD_PVP;
                    break;
                case CategoriaRanking.LOCAL:
                    accionRanking = PeticionRakingActions.PETICION_RANKING_ACCION.TOP_100_COUNTRY_PVP;
                    break;
                // Friends come from data already on the client, so there is no request and no
                // cache check. The row count is connected plus disconnected friends plus one for
                // the user: 4 online and 6 offline give 11 rows.
                case CategoriaRanking.AMIGOS:
                    //Aqui no espera por un delay ya que los amigos estan en local y ya se han pedido los motes y niveles
                    int cantidad = Usuario.GetInstance().GetFriendsConectadosOrdenados().Count + Usuario.GetInstance().GetFriendsDesconectadosOrdenados().Count + 1; // el +1 es por nosotros mismos
                    //Refrescamos el scroller
                    RefrescarLista(cantidad);
                    // The return skips the cache check below, which applies only to rankings
                    // fetched from the server.
                    return;
                default:
                    DebugExtra.ASSERT(false, "No esta configurado PopupRanking para para la categoria de ranking " + categoriaRankingActual.ToString());
                    break;
            }

            //Como no es ninguna de los 3 casos de arriba, es que es ranking de la base de datos

            float ultimoTiempoRefresco = Rankings.GetInstance().GetUltimoTiempoRefrescoTop(accionRanking);
            // A stored time of 0 means this ranking was never fetched. Otherwise it is fetched
            // again once 60 seconds or more have passed. Refreshed at Time.time 100, a request at
            // 150 reuses the cache (50 s) but one at 170 fetches again (70 s).
            if (ultimoTiempoRefresco == 0 || Time.time - ultimoTiempoRefresco >= 60) //Ha pasado mas de 1 min, pedimos el ranking
            {
                // The list is emptied to 0 rows while waiting. RefrescarLista hides the loading
                // indicators, so they have to be switched on after it.
                RefrescarLista(0);
                textoCargando.gameObject.SetActive(true);
                oIconoCargando.SetActive(true);
                // The category is passed so the coroutine can tell whether the user moved on
                // before the reply arrived.
                StartCoroutine(PedirRankingJugadores(accionRanking, categoriaRankingActual));
            }
            else//No ha pasado mas de 1 min desde la ultima peticion, simplemente pintamos los datos que tenemos en cliente
            {                        
                RefrescarListaRankingJugadores(accionRanking);
            }        
        }

        /// <summary>
        /// Zero or negative means no rank and shows the unranked text; any positive number is shown
        /// as is.
        /// </summary>
        public void RefrescaPosicionRanking(int posicion)
        {
            if (posicion <= 0)
            {
                textoPosicion.text = Language.Get("GS_UNRANKED", "GESTION");
            }
            else
            {
                textoPosicion.text = posicion.ToString();
            }
        }

        /// <summary>
        /// Repaints a player top-100 list from the Rankings cache and brings the user's stored rank
        /// for that list into line with it.
        /// </summary>
        private void RefrescarListaRankingJugadores(PeticionRakingActions.PETICION_RANKING_ACCION accionRanking)
        {
            List<RankingUser> listaRanking = null;
            switch (accionRanking)
            {
                case PeticionRakingActions.PETICION_RANKING_ACCION.TOP_100_COUNTRY_LVL:
                    listaRanking = Rankings.GetInstance().GetTop100CountryLVL();
                    break;
                case PeticionRakingActions.PETICION_RANKING_ACCION.TOP_100_COUNTRY_PVP:
                    listaRanking = Rankings.GetInstance().GetTop100CountryPVP();
                    break;
                case PeticionRakingActions.PETICION_RANKING_ACCION.TOP_100_WORLD_LVL:
                    listaRanking = Rankings.GetInstance().GetTop100WorldLVL();
                    break;
                case PeticionRakingActions.PETICION_RANKING_ACCION.TOP_100_WORLD_PVP:
                    listaRanking = Rankings.GetInstance().GetTop100WorldPVP();
                    break;
                default:
                    DebugExtra.ASSERT(false, "No esta configurado RefrescarListaRankingJugadores para accionRanking " + accionRanking.ToString());
                    break;
            }

            //Buscamos nuestra posicion en la lista
            int posicion = -1;
            // Matches by nick. The position is 1-based, so the first entry gives 1, and it stays
            // -1 if the user is absent.
            for (int i = 0; i < listaRanking.Count; i++)
            {
                RankingUser usuarioActual = listaRanking[i];
                if (usuarioActual.Nick == Usuario.GetInstance().Nick)
                {
                    posicion = i + 1;
                    break;
                }
            }            
            //Actualizamos posicion ranking de nuestro jugador
            switch (accionRanking)
            {
                case PeticionRakingActions.PETICION_RANKING_ACCION.TOP_100_COUNTRY_LVL:
                    // If the user is in the list, the stored rank becomes the list position. If
                    // absent, a stored rank of 100 or less cannot hold for a top-100 list, so it
                    // becomes 101; a stored rank above 100 is kept. E.g. stored 37 and absent
                    // gives 101, stored 250 stays 250, and a stored 0 also becomes 101. The same
                    // rule repeats for each action below.
                    if (posicion > 0)
                    {
                        Usuario.GetInstance().RankCountryLVL = posicion;
                    }
                    else if (posicion <= 0 && Usuario.GetInstance().RankCountryLVL <= 100)
                    {
                        Usuario.GetInstance().RankCountryLVL = 101;
                    }                    
                    RefrescaPosicionRanking(Usuario.GetInstance().RankCountryLVL);
                    break;
                case PeticionRakingActions.PETICION_RANKING_ACCION.TOP_100_COUNTRY_PVP:
                    if (posicion > 0)
                    {
                        Usuario.GetInstance().RankCountryPVP = posicion;
                    }
                    else if (posicion <= 0 && Usuario.GetInstance().RankCountryPVP <= 100)
                    {
                        Usuario.GetInstance().RankCountryPVP = 101;
                    }                    
                    RefrescaPosicionRanking(Usuario.GetInstance().RankCountryPVP);
                    break;
                case PeticionRakingActions.PETICION_RANKING_ACCION.TOP_100_WORLD_LVL:
                    if (posicion > 0)
                    {
                        Usuario.GetInstance().RankWorldLVL = posicion;
                    }
                    else if (posicion <= 0 && Usuario.GetInstance().RankWorldLVL <= 100)
                    {
                        Usuario.GetInstance().RankWorldLVL = 101;
                    }                    
                    RefrescaPosicionRanking(Usuario.GetInstance().RankWorldLVL);
                    break;
                case PeticionRakingActions.PETICION_RANKING_ACCION.TOP_100_WORLD_PVP:
                    if (posicion > 0)
                    {
                        Usuario.GetInstance().RankWorldPVP = posicion;
                    }
                    else if (posicion <= 0 && Usuario.GetInstance().RankWorldPVP <= 100)
                    {
                        Usuario.GetInstance().RankWorldPVP = 101;
                    }                    
                    RefrescaPosicionRanking(Usuario.GetInstance().RankWorldPVP);
                    break;
                default:
                    DebugExtra.ASSERT(false, "No esta configurado PedirRanking para accionRanking " + accionRanking.ToString());
                    break;
            }

            int cantidad = listaRanking.Count;

            //Refrescamos el scroller
            RefrescarLista(cantidad);
        }

        /// <summary>
        /// Shared last step of every refresh: hides the loading indicators, gives the scroller the
        /// row count and resets the scroll view position. The count reaches the scroller only while
        /// its object is active in the hierarchy.
        /// </summary>
        private void RefrescarLista(int numElementos)
        {
            textoCargando.gameObject.SetActive(false);

            oIconoCargando.SetActive(false);

            if (scroller.gameObject.activeInHierarchy)
            {
                scroller.Enable(numElementos);
            }

            scrollView.ResetPosition();
        }

        /// <summary>
        /// Es invocado por el panel de la ciudad
        /// </summary>
        public void MostrarRanking()
        {
            Debug.Log("MostrarRanking");

            // While the tutorial is showing, a request to open the popup is ignored.
            if (TutorialControlador.Instance.EstaMostrandose)
                return;

            Activar();
        }

        /// <summary>
        /// Runs the request and waits for it. On a transport failure or a logical failure it logs
        /// and stops without touching the list.
        /// </summary>
        private IEnumerator PedirRankingJugadores(PeticionRakingActions.PETICION_RANKING_ACCION accionRanking, CategoriaRanking categoria)
        {
            PeticionRakingActions peticion = new PeticionRakingActions(accionRanking);

            yield return StartCoroutine(peticion.WaitEjecucion());

            if (!peticion.resultadoOk)
            {
                Debug.Log("NO FUE BIEN, NI REEINTENTANDOLO");
                yield break;
            }

            if (!peticion.resultadoLogicoOk)
            {
                Debug.Log("REPORT " + peticion.msg);
                yield break;
            }

            // Repaints only if the user is still on the players tab and on the category the
            // request was made for. Otherwise a late reply would replace the list now on screen.
            if (tipoRankingActual == TipoRanking.JUGADORES && categoria == categoriaRankingActual) //El usuario no ha cambiado de categoria y estamos aun en el panel de ranking
            {
                RefrescarListaRankingJugadores(accionRanking);
            }
        }

        /// <summary>
        /// Applies the same 60-second rule as for players, using the separate clan timestamp.
        /// </summary>
        private void RefrescarCategoriaRankingClanes()
        {
            float ultimoTiempoRefresco = Rankings.GetInstance().GetUltimoTiempoRefrescoTopClanes();
            if (ultimoTiempoRefresco == 0 || Time.time - ultimoTiempoRefresco >= 60) //Ha pasado mas de 1 min, pedimos el ranking
            {
                RefrescarLista(0);
                textoCargando.gameObject.SetActive(true);
                oIconoCargando.SetActive(true);
                StartCoroutine(PedirRankingClanes(categoriaRankingActual));
            }
            else//No ha pasado mas de 1 min desde la ultima peticion, simplemente pintamos los datos que tenemos en cliente
            {
                RefrescarListaRankingClanes();
            }
        }

        private void RefrescarListaRankingClanes()
        {
            // Only the world PvP clan list is read, whatever the category.
            List<ClanModelo> listaRanking = Rankings.GetInstance().GetTop100ClanesWorldPVP();

            //Buscamos nuestra posicion en la lista
            int posicion = -1;
            for (int i = 0; i < listaRanking.Count; i++)
            {
                ClanModelo clanActual = listaRanking[i];
                // Matches by clan id; the position is 1-based, as for players.
                if (clanActual.Id == Usuario.GetInstance().IdClan)
                {
                    posicion = i + 1;
                    break;
                }
            }

            /// OJO!!!!!!
            /// Esto no es la posicion del usuario en la liga de clanes, es la posicion
            /// de la liga del clan al que pertenece
            posicion = posicion > 0 ? posicion : 101;
            // Shows the clan's place, or 101 when the clan is not in the list. Unlike the player
            // lists, nothing is stored back on the user.
            RefrescaPosicionRanking(posicion);

            int cantidad = listaRanking.Count;

            //Refrescamos el scroller
            RefrescarLista(cantidad);
        }

        /// <summary>
        /// Follows the same flow as PedirRankingJugadores for the clan top 100, and repaints only
        /// if the clans tab and the requested category are still current.
        /// </summary>
        private IEnumerator PedirRankingClanes(CategoriaRanking categoria)
        {
            PeticionClan peticion = new PeticionClan(PeticionClan.PETICION_CLAN_ACCION.GET_TOP_100, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, true, string.Empty, string.Empty, string.Empty);

            yield return StartCoroutine(peticion.WaitEjecucion());

            if (!peticion.resultadoOk)
            {
                Debug.Log("NO FUE BIEN, NI REEINTENTANDOLO");
                yield break;
            }

            if (!peticion.resultadoLogicoOk)
            {
                Debug.Log("REPORT " + peticion.msg);
                yield break;
            }

            if (tipoRankingActual == TipoRanking.CLANES && categoria == categoriaRankingActual) //El usuario no ha cambiado de categoria y estamos aun en el panel de ranking
            {
                RefrescarListaRankingClanes();
            }
        }
    }

}
