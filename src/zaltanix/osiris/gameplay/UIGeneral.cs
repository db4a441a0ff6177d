/*
 * Runs the battle screen's HUD. Awake publishes a static instance and Start arms a clock coroutine
 * that waits for GameplayController.Comenzado, then keeps the time label updated as elapsed time
 * or as a countdown. While play goes on, it moves the camera between the two players' sides, shows
 * spell, unit and wave indicators, and runs the pause menu and the paid ways to continue after
 * death. FinPartida ends the match: it destroys the tagged units, records statistics and scores
 * for each match type, fills the result panel, and swaps the Photon disconnect handlers for
 * end-of-match ones. In networked matches the disconnect handlers wait up to 15 real-time seconds
 * for the rival, or for our own reconnection, before giving the win or pausing with a
 * disconnection message.
 */
using UnityEngine;
using System.Collections;
using System;
using zaltanix.util;
using zaltanix.osiris.estadisticas;

using zaltanix.osiris.almacen;
using zaltanix.osiris.gestion;

namespace zaltanix.osiris.gameplay
{
    /// <summary>
    /// Unity component that other code reaches through the static _instance rather than through a
    /// scene reference.
    /// </summary>
    public class UIGeneral : zaltanix.util.MonoBehaviour
    {

        /// <summary>
        /// Set in Awake and cleared in OnDisable, so it is null before this object wakes and after
        /// it is disabled.
        /// </summary>
        public static UIGeneral _instance;


        public tk2dCamera camara;
        public Camera camaraNGui;

        public UIRoot uiRoot;

        /// <summary>
        /// Holds the sleep timeout that Start saw, so FinPartida can put it back after Start forces
        /// NeverSleep.
        /// </summary>
        protected int originalSleepTimeout;

        /// <summary>
        /// Camera targets for the two sides. InvierteIcono swaps them, so posicionJugador1 is
        /// always the position used while viendoJugador1 is true.
        /// </summary>
        public Vector3 posicionJugador1, posicionJugador2;

        /// <summary>
        /// True while the camera sits at posicionJugador1. CambiaAspectoBotonRival reads it to
        /// choose the sprites of the switch-view button.
        /// </summary>
        protected bool viendoJugador1 = true;
        public UISprite spriteBoton;
        public UISprite avatarBoton;

        public IndicadorMagia[] magiasJugador1, magiasJugador2;
        /// <summary>
        /// Built in Awake from the two public arrays and indexed by player number: row 0 is
        /// magiasJugador1 and row 1 is magiasJugador2. It holds the array references that existed
        /// at Awake time.
        /// </summary>
        protected IndicadorMagia[][] indicadores;
        public BotonHechizos[] botonesHechizos;
        public GameObject hechizosGeneral;
        public bool menuUnidadesDesactivados;
        /// <summary>
        /// True only while the ActivarMenuUnidades(float) coroutine is waiting to show the unit
        /// menu again.
        /// </summary>
        public bool esperandoActivarUnidades;
        public GameObject menuUnidades;
        public UITweener animacionUnidades;

        public GameObject botonPausaRepetir;
        public UIResultado uiResultado;
        public GameObject Resultado;
        public GameObject botonRetar;
        public UILabel[] resultadoNombre;
        public UILabel[] resultadoELO;
        public UILabel[] resultadoCopas;

        public UILabel resultadoTexto;
        public UILabel resultadoVidas;
        public UILabel resultadoTiempo;

        public GameObject[] resultadoBocadillo;
        /// <summary>
        /// Set when the rival's RETAR choice arrives. OnRepetirBatalla then accepts the rematch and
        /// reloads the scene, instead of only proposing it.
        /// </summary>
        public bool retando;

        public GameObject[] barrasRanking;

        public GameObject resultadoCampaign;
        public GameObject resultadoRanking;

        public UIPlayTween animacionPausa;
        public GameObject menuPausa;
        public UILabel textoPausa;
        public GameObject btnPausaContinuar;
        public UIPlayTween animacionFlash;

        public ChatUI chat;

        public UIPlayTween hechizoAnimacion;
        public UILabel hechizoTexto;
        public UISprite hechizoChispa;
        public bool mostrandoHechizo;

        public TweenPosition animacionSalirMagia;
        public UIPlayTween[] ocultaJugador;
        public UITweener panelAdvertencia;
        public UILabel textoAdvertencia;

        public PanelInformativoUnidad infoUnidad;

        /// <summary>
        /// The unit whose info panel is open. It is deselected before a new unit or a tower is
        /// shown, and it is cleared when that unit is hidden.
        /// </summary>
        protected UnidadControlador ultimaUnidadSeleccionada;

        public GameObject bocadilloIzquierda;
        public GameObject bocadilloDerecha;
        public UILabel labelBocadilloIzquierda;
        public UILabel labelBocadilloDerecha;

        public UILabel tiempo;
        /// <summary>
        /// Real-time stamp (Time.realtimeSinceStartup) taken when the match begins. It is 0 until
        /// EsperaComienzo sees Comenzado.
        /// </summary>
        private float tiempoInicial;

        public GameObject iconoVolador;
        public IndicadorOleadasFlotante indicadorEnemigos;

        public int saqueoOro = 123;
        public int saqueoPiedra = 456;
        public int saqueoPocentaje = 35;

        /// <summary>
        /// Only written through EnemigosRivalesInvocados, so the floating indicator reacts when the
        /// count crosses zero.
        /// </summary>
        protected int enemigosRivalesInvocados = 0;

        protected Vector3 portalRivalActivado = Vector3.zero;

        /// <summary>
        /// The setter toggles the indicator only when the count crosses zero, and only if the
        /// level's MostrarIndicadorRival is on. For example, 0→3 calls Aparece, 3→5 does nothing
        /// and 5→0 calls Desaparece. The stored value is updated whether or not the flag is on.
        /// </summary>
        public int EnemigosRivalesInvocados
        {
            get
            {
                return enemigosRivalesInvocados;
            }
            set
            {
                if (GameplayController._instance.loader.levelInfo.MostrarIndicadorRival)
                {
                    if (enemigosRivalesInvocados == 0 && value > 0)
                    {
                        indicadorEnemigos.Aparece();
                    }
                    if (enemigosRivalesInvocados > 0 && value == 0)
                    {
                        indicadorEnemigos.Desaparece();
                    }
                }
                enemigosRivalesInvocados = value;
            }
        }
        /// <summary>
        /// The setter first hands the position to the indicator as its 2D destination, then stores
        /// it.
        /// </summary>
        public Vector3 PortalRivalActivado
        {
            get
            {
                return portalRivalActivado;
            }
            set
            {
                Debug.Log("Poniendo posición "+value);
                indicadorEnemigos.PosicionDestino2d = value;
                portalRivalActivado = value;
            }
        }


        public TweenPosition tweenTiempo;

        /// <summary>
        /// These values travel as ints through NetworkGameplay.JugadorElige and come back in
        /// JugadorRivalElige: MENU is 0 and RETAR is 1.
        /// </summary>
        public enum menuFinPartida
        {
            MENU,
            RETAR
        }

        /// <summary>
        /// Unity runs Awake before the Start of objects loaded with it, so the singleton and the
        /// indicator rows are ready when Start-time code on other objects uses them.
        /// </summary>
        private void Awake()
        {
            _instance = this;
            indicadores = new IndicadorMagia[][] { magiasJugador1, magiasJugador2 };
        }

        public UILabel[] textoBotonesVolver;
        public GameObject botonRepetirTutorial;

        public void OcultarChat()
        {
            chat.gameObject.SetActive(false);
        }

        public TweenAlpha[] alphaJugadores;

        /// <summary>
        /// ResetToBeginning snaps each alpha tween to its start state without playing, which hides
        /// the scoreboards at once. MuestraMarcadorJugadores plays them forward to fade them in.
        /// </summary>
        public void OcultaMarcadorJugadores()
        {
            foreach (TweenAlpha ta in alphaJugadores)
            {
                ta.ResetToBeginning();
            }
        }

        public void MuestraMarcadorJugadores()
        {
            foreach (TweenAlpha ta in alphaJugadores)
            {
                ta.PlayForward();
            }
        }

        private void OnEnable()
        {
            
        }

        /// <summary>
        /// Removes both the in-play handlers and the end-of-match handlers. Removing a delegate
        /// that is not subscribed leaves a C# event unchanged, so this is safe to call from both
        /// OnDisable and FinPartida.
        /// </summary>
        private void DisablePhotonEvents()
        {
            PhotonNetworkController._instance.OnPlayerDisconnect -= OnRivalDesconectado;
            PhotonNetworkController._instance.OnDisconnect -= OnDesconectado;

            PhotonNetworkController._instance.OnPlayerDisconnect -= OnDesconectadoFinalPartida;
            PhotonNetworkController._instance.OnDisconnect -= OnDesconectadoFinalPartida;
        }

        /// <summary>
        /// Unsubscribes from the network controller so that connection events raised after this
        /// object is disabled no longer reach its handlers.
        /// </summary>
        private void OnDisable()
        {
            _instance = null;

            PhotonNetworkController._instance.OnPlayerDisconnect -= OnDesconectadoFinalPartida;
            PhotonNetworkController._instance.OnDisconnect -= OnDesconectadoFinalPartida;

            DisablePhotonEvents();
        }

        /// <summary>
        /// ClearHandles runs before the two subscriptions, then the in-play handlers are attached.
        /// FinPartida later replaces them with OnDesconectadoFinalPartida.
        /// </summary>
        public void PonHandlesConexion()
        {
            PhotonNetworkController._instance.ClearHandles();
            PhotonNetworkController._instance.OnPlayerDisconnect += OnRivalDesconectado;
            PhotonNetworkController._instance.OnDisconnect += OnDesconectado;
        }

        /// <summary>
        /// One-time setup: hides the pause menu, sets up the clock and screen sleep, starts the
        /// wait-for-start coroutine, and sets the result-screen buttons according to the match
        /// type.
        /// </summary>
        private void Start()
        {
            menuPausa.SetActive(false);
            // Each wave indicator's myId is set to its index in indicadoresOleadas, so the id and
            // the array position always agree.
            for(int i = 0; i < indicadoresOleadas.Length; i++)
            {
                indicadoresOleadas[i].myId = i;
            }

            //Pedimos que comparta en facebook si toca
            Debug.Log("FECHA ULTIMO SHARE DE FACEBOOK:" + Usuario.GetInstance().FechaUltimoCompartidoFacebook);
            Debug.Log("FECHA ACTUAL:" + GameConfig.GetFechaActual());
            Debug.Log("DIFERENCIA (HORAS):" + (GameConfig.GetFechaActual() - Usuario.GetInstance().FechaUltimoCompartidoFacebook).TotalSeconds / (3600.0));

            // Hours since the last Facebook share, taken from GameConfig's clock. For example, 30
            // hours qualifies and 10 does not. A negative value means the stored date is later
            // than now, and it also qualifies.
            float horasUltimoShare = (float)(GameConfig.GetFechaActual() - Usuario.GetInstance().FechaUltimoCompartidoFacebook).TotalSeconds / 3600f;
            if (horasUltimoShare >= 24 || horasUltimoShare < 0)
            {
                // A second gate: at most once per local calendar day, using DateTime.Now in the
                // culture's short-date "d" format, and only for user level above 5. The pref is
                // written as soon as the offer is armed, so a later match the same day won't offer
                // it again even if the player never shared.
                if (PlayerPrefs.GetString("ultimo_compartir_facebook_gameplay") != DateTime.Now.ToString("d") && Usuario.GetInstance().Nivel > 5)
                {
                    uiResultado.mostrarCompartirFacebook = true;
                    PlayerPrefs.SetString("ultimo_compartir_facebook_gameplay", DateTime.Now.ToString("d"));
                }
            }


            string str = string.Empty;
            // If ActivarCuentaAtras ran before Start, the full duration is shown straight away.
            // For example, 90 seconds shows "01:30". Otherwise the label starts at "00:00".
            if (esCuentaAtras) str = GetTiempoRestanteString(duracionInicialCuentaAtras);
            else str = "00:00";
            tiempo.text = str;

            animacionSalirMagia.ResetToBeginning();
            originalSleepTimeout = Screen.sleepTimeout;
            // Keeps the display on for the whole battle. FinPartida restores originalSleepTimeout.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            Resultado.SetActive(false);

            chat.RefrescaChat();

            StartCoroutine(EsperaComienzo());
            // Starts the rival-enemy indicator hidden. The EnemigosRivalesInvocados setter brings
            // it back when the count rises above zero.
            indicadorEnemigos.Desaparece();

            // A campaign outside the tutorial labels the back buttons as returning to the map.
            // Every other case uses the generic label, hides replay during the campaign tutorial,
            // and hides the challenge button for EPICA and both plunder types.
            if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.CAMPAIGN && !GeneralConfig.enTutorialCampaign)
            {
                foreach (UILabel ul in textoBotonesVolver) ul.text = Language.Get("GP_FIN_PARTIDA_BOTON_VOLVER_MAPA", "GAMEPLAY");
            }
            else
            {
                foreach (UILabel ul in textoBotonesVolver) ul.text = Language.Get("GP_FIN_PARTIDA_BOTON_VOLVER", "GAMEPLAY");
                if(GeneralConfig.enTutorialCampaign)
                {
                    botonRepetirTutorial.SetActive(false);
                }

                if(CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.EPICA ||
                    CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO ||
                    CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.REPLAY_SAQUEO)
                {
                    botonRetar.SetActive(false);
                }
            }

            // These three buttons stay hidden until ActivarBotonRevertirCambios, ActivarBotonSalir
            // or ActivarBotonEliminar supplies a callback.
            botonRevertirCambios.SetActive(false);
            botonSalir.SetActive(false);
            botonEliminar.SetActive(false);
        }

        public void MostrarAdvertencia()
        {
            panelAdvertencia.PlayForward();
        }

        public void OcultarAdvertencia()
        {
            panelAdvertencia.PlayReverse();
        }

        public void TextoAdvertencia(string txt)
        {
            // ToUpper uses the current culture's casing rules.
            textoAdvertencia.text = txt.ToUpper();
        }

        public void OcultarNombreJugador()
        {
            // Picks the tween by the rival's numPlayer, so ocultaJugador needs entries at index 0
            // and 1.
            ocultaJugador[GameplayController._instance.jugadorRival.modelo.numPlayer].Play(true);
        }

        public void OcultarContadorTiempo()
        {
            tweenTiempo.gameObject.SetActive(false);
        }

        /// <summary>
        /// WaitForSeconds runs on scaled time, so while Time.timeScale is 0 both the start polling
        /// and the clock ticks stall.
        /// </summary>
        private IEnumerator EsperaComienzo()
        {
            while (!GameplayController.Comenzado)
            {
                yield return new WaitForSeconds(0.1f);
            }

            // The clock starts here, not in Start. Elapsed time is later this stamp subtracted
            // from real time, minus GameplayController.tiempoPausado.
            tiempoInicial = Time.realtimeSinceStartup;
            tweenTiempo.PlayForward();

            while (GameplayController.Comenzado)
            {
                // The tick is shorter than a second, so at normal time scale the seconds digit is
                // refreshed at least once per second.
                yield return new WaitForSeconds(0.9f);
                string tiempoNuevo = string.Empty;
                if (esCuentaAtras)
                {
                    tiempoNuevo = GetTiempoRestanteString();
                    // The countdown ends when the floored remainder reads "00:00". FinCuentaAtras
                    // is then sent to "_Escenario" with RequireReceiver, and the loop stops, so
                    // the label freezes there.
                    if (tiempoNuevo == "00:00")
                    {
                        tiempo.text = tiempoNuevo;
                        GameObject.Find("_Escenario").SendMessage("FinCuentaAtras",SendMessageOptions.RequireReceiver);
                        break;
                    }
                }
                else
                {
                    tiempoNuevo = GetTiempoTranscurridoString();
                }

                tiempo.text = tiempoNuevo;
            }
        }

        /// <summary>
        /// Example: the match began at 100 s, it is now 235.4 s and 10 s were paused. That gives
        /// 125.4 s, shown as "02:05". A negative result is clamped to 0.
        /// </summary>
        protected string GetTiempoTranscurridoString()
        {
            float t = Time.realtimeSinceStartup - tiempoInicial - GameplayController.tiempoPausado;
            if (t < 0) t = 0f;
            return Mathf.FloorToInt(t / 60).ToString("00") + ":" + Mathf.FloorToInt(t % 60).ToString("00");
        }

        protected string GetTiempoRestanteString()
        {
            // Example: with a 180 s countdown and 125.4 s elapsed, 54.6 s remain and "00:54" is
            // shown. Any value under 1 s floors to "00:00", so the countdown ends with less than
            // one second left.
            float t = duracionInicialCuentaAtras - (Time.realtimeSinceStartup - tiempoInicial - GameplayController.tiempoPausado);
            if (t < 0) t = 0f;
            return GetTiempoRestanteString(t);
        }

        protected string GetTiempoRestanteString(float tiempoRestante)
        {
            // Minutes are not capped at 59: 3600 s formats as "60:00". The "00" format pads to at
            // least two digits.
            return Mathf.FloorToInt(tiempoRestante / 60).ToString("00") + ":" + Mathf.FloorToInt(tiempoRestante % 60).ToString("00");
        }

        /// <summary>
        /// Only sets the mode and length. Start uses them for the first label if this runs earlier,
        /// and each EsperaComienzo tick re-reads esCuentaAtras.
        /// </summary>
        public void ActivarCuentaAtras(float duracion)
        {
            esCuentaAtras = true;
            duracionInicialCuentaAtras = duracion;
        }

        /// <summary>
        /// Unlike GetTiempoTranscurridoString, there is no clamp at zero and the result is floored
        /// to whole seconds. For example, 235.4 − 10 − 100 gives 125.
        /// </summary>
        public int GetTiempoTranscurrido()
        {
            float t = Time.realtimeSinceStartup - GameplayController.tiempoPausado;
            int result = Mathf.FloorToInt(t - tiempoInicial);
            return result;
        }

        /// <summary>
        /// Does nothing before the match begins. iTween moves only the x and y of the tk2d camera
        /// over 0.3 s, so its z stays put. Then the flag flips and the button sprites are
        /// refreshed.
        /// </summary>
        public void CambiaPerspectiva()
        {
            if (!GameplayController.Comenzado) return;
            if (viendoJugador1)
            {


                iTween.MoveTo(camara.gameObject, iTween.Hash("x", posicionJugador2.x, "y", posicionJugador2.y, "easetype", "easeInOutQuad", "time", 0.3f));

                viendoJugador1 = false;
                CambiaAspectoBotonRival();
            }
            else
            {

                iTween.MoveTo(camara.gameObject, iTween.Hash("x", posicionJugador1.x, "y", posicionJugador1.y, "easetype", "easeInOutQuad", "time", 0.3f));

                viendoJugador1 = true;
                CambiaAspectoBotonRival();
            }
        }

        /// <summary>
        /// While viewing player 1's side, the button is red and shows the skin of whichever
        /// participant has numPlayer 1. Otherwise it is blue and shows the skin of numPlayer 0. The
        /// skin comes from CondicionesPartida's local or rival entry, depending on which one is the
        /// local player.
        /// </summary>
        public void CambiaAspectoBotonRival()
        {
            if (viendoJugador1)
            {
                spriteBoton.spriteName = "boton_rival_rojo";
                if (GameplayController._instance.jugadorLocal.modelo.numPlayer == 1) avatarBoton.spriteName = Usuario.CalcularSkin(CondicionesPartida.GetInstance().JugadorLocal.Skin);
                else avatarBoton.spriteName = Usuario.CalcularSkin(CondicionesPartida.GetInstance().JugadorRival.Skin);
            }
            else {
                spriteBoton.spriteName = "boton_rival_azul";
                if (GameplayController._instance.jugadorLocal.modelo.numPlayer == 0) avatarBoton.spriteName = Usuario.CalcularSkin(CondicionesPartida.GetInstance().JugadorLocal.Skin);
                else avatarBoton.spriteName = Usuario.CalcularSkin(CondicionesPartida.GetInstance().JugadorRival.Skin);
            
            }
        }

        /// <summary>
        /// Swaps the two camera targets and resets the flag to viewing player 1 without moving the
        /// camera. After the swap, the sprite mapping refers to the new posicionJugador1.
        /// </summary>
        public void InvierteIcono()
        {
            viendoJugador1 = true;

            Vector3 v = posicionJugador2;
            posicionJugador2 = posicionJugador1;
            posicionJugador1 = v;

            CambiaAspectoBotonRival();
        }

        /// <summary>
        /// For 1, the flag is forced true and then CambiaPerspectiva moves to posicionJugador2. If
        /// the match hasn't begun, CambiaPerspectiva returns early, leaving the flag true and the
        /// button unchanged. Any number other than 0 or 1 does nothing.
        /// </summary>
        public void SetJugadorLocal(int numero)
        {
            switch (numero)
            {
                case 0:
                    viendoJugador1 = true;
                    CambiaAspectoBotonRival();
                    break;
                case 1:
                    viendoJugador1 = true;
                    CambiaPerspectiva();
                    break;
            }

        }

        /// <summary>
        /// Plunder, plunder replay and the plunder editor show no magic indicator. In other modes
        /// the spell goes into the first slot of that player's row that is not showing. If every
        /// slot is showing, nothing is shown. numplayer must be 0 or 1.
        /// </summary>
        public void ActivaIndicadorMagia(int numplayer, HechizoModelo hechizo)
        {
            if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.EDITOR_SAQUEO ||
                CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO ||
                CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.REPLAY_SAQUEO)
            {

            }
            else
            {
                for (int i = 0; i < indicadores[numplayer].Length; i++)
                {
                    if (!indicadores[numplayer][i].mostrandose)
                    {
                        indicadores[numplayer][i].Mostrar(hechizo.spriteOn, hechizo.spriteOff, hechizo.cantidad1);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A tiempo of 0 leaves the menu hidden until ActivarMenuUnidades() is called. A non-zero
        /// value schedules its return. Each call starts its own coroutine, so overlapping calls
        /// each replay the menu.
        /// </summary>
        public void DesactivarMenuUnidades(float tiempo = 0f)
        {
            animacionUnidades.PlayReverse();

            if (tiempo != 0f)
            {
                StartCoroutine(ActivarMenuUnidades(tiempo));
            }
        }

        public void ActivarMenuUnidades()
        {
            animacionUnidades.PlayForward();
        }

        /// <summary>
        /// The flag is cleared before the menu is replayed, so code that checks
        /// esperandoActivarUnidades sees false once the menu is coming back.
        /// </summary>
        IEnumerator ActivarMenuUnidades(float tiempo)
        {
            esperandoActivarUnidades = true;
            yield return new WaitForSeconds(tiempo);
            esperandoActivarUnidades = false;
            ActivarMenuUnidades();
        }

        /// <summary>
        /// Passes the same lock duration to every spell button. Each button handles its own
        /// unlocking.
        /// </summary>
        public void DesactivarHechizos(float tiempo)
        {
            foreach (BotonHechizos b in botonesHechizos)
            {
                b.Bloquea(tiempo);
            }
        }

        public void OcultarHechizosTotalmente()
        {
            hechizosGeneral.SetActive(false);
        }

        public void MostrarBotonesMagias()
        {
            animacionSalirMagia.PlayForward();
        }

        public void OcultarBotonesMagias()
        {
            animacionSalirMagia.PlayReverse();
        }

        public void RefrescaMenuUnidades()
        {
            // Sends RefrescaDatos to the menu and all its children. DontRequireReceiver means
            // children without that method are skipped without an error.
            menuUnidades.BroadcastMessage("RefrescaDatos", SendMessageOptions.DontRequireReceiver);
        }


        #region Chat

        /// <summary>
        /// Hands the text to GameplayController under the local player's number and clears the
        /// input box. Adding the line to the chat view happens through NuevoMensajeChat, not here.
        /// </summary>
        public void OnMandarChat()
        {
            GameplayController._instance.NuevoMensajeChat(GameplayController._instance.jugadorLocal.modelo.numPlayer, chat.txtChat.text);
            chat.txtChat.text = string.Empty;
        }

        public void NuevoMensajeChat(string str)
        {
            chat.NuevoChat(str);
        }

        #endregion
        /// <summary>
        /// Unity maps the Android back key to KeyCode.Escape. In plunder modes the key is forwarded
        /// to "_Escenario" as OnBackKey. Otherwise it opens the pause menu, or resumes if the menu
        /// is open and its continue button is visible. With continue hidden, as on disconnect
        /// messages, the key does nothing.
        /// </summary>
        void Update()
        {

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO ||
                    CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.REPLAY_SAQUEO ||
                    CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.EDITOR_SAQUEO)
                {
                    if(GameObject.Find("_Escenario") != null) GameObject.Find("_Escenario").SendMessage("OnBackKey");
                }
                else
                {
                    if (!menuPausa.activeSelf)
                    {
                        MenuPausa();
                    }
                    else if (btnPausaContinuar.activeSelf)
                    {
                        OnPausaContinuar();
                    }
                }
            }
        }

        #region Comprar opciones para revivir

        /// <summary>
        /// Disables touch input and clears Comenzado, which stops the clock loop and blocks
        /// pausing. It then undoes the pause set by OpcionComprarVidas before ending the match as a
        /// loss.
        /// </summary>
        private void FalloComprarVidas()
        {
            EasyTouch.SetEnabled(false);
            GameplayController.Comenzado = false;            
            GameplayController._instance.ReanudarGameplay();
            alphaComprarVidas.PlayReverse();
            _instance.FinPartida(Language.Get("GP_FIN_PARTIDA_PERDER", "GAMEPLAY"), false);
        }

        /// <summary>
        /// Counts real time, so unlike WaitForSeconds it keeps advancing while Time.timeScale is 0.
        /// </summary>
        private IEnumerator WaitForRealSeconds(float time)
        {
            float start = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup < start + time)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Gives the player 3 real seconds to accept. After that the button is hidden and the match
        /// ends as a loss.
        /// </summary>
        private IEnumerator MaximoTiempoComprarVidas()
        {
            yield return StartCoroutine(WaitForRealSeconds(3f));

            BotonComprarVidas.SetActive(false);
            FalloComprarVidas();
        }

        #region Continuar jugando por 100 gemas
        public GameObject ResultadoComprarVidas;
        public GameObject BotonComprarVidas;
        public TweenAlpha alphaComprarVidas;

        /// <summary>
        /// Hiding the button first stops a second tap from starting another purchase. StopCoroutine
        /// with a string only stops coroutines started with that same string, which is why
        /// OpcionComprarVidas starts the timeout by name.
        /// </summary>
        public void ComprarVidas()
        {
            BotonComprarVidas.SetActive(false);
            StopCoroutine("MaximoTiempoComprarVidas");
            GestionPeticionesComprar.Instancia.ComprarVidasGameplay("VIDAS_GAMEPLAY", delegate (bool resultado)
            {
                if (resultado)
                {
                    // On success the lives are set to 5, not added to. Every unit on the rival's
                    // side takes 100000 neutral damage, the panel fades out, play resumes and the
                    // local player is revived.
                    GameplayController._instance.jugadorLocal.modelo.vidas = 5;
                    foreach (GameObject g in GameObject.FindGameObjectsWithTag("UNIDAD"))
                    {
                        UnidadControlador uc = g.GetComponent<UnidadControlador>();
                        // Assumes every object tagged "UNIDAD" carries a UnidadControlador.
                        if (uc.getModelo().bando == UnidadModelo.BandoUnidad.RIVAL) uc.Golpeado(ProyectilModelo.enumTipoDano.NEUTRAL, 100000, -1);
                    }
                    alphaComprarVidas.PlayReverse();
                    GameplayController._instance.ReanudarGameplay();
                    GameplayController._instance.jugadorLocal.Resucitar();
                }
                else
                {

                    FalloComprarVidas();
                }
            });
        }

        /// <summary>
        /// Pauses play, shows the offer, and starts the 3-second timeout by name so ComprarVidas
        /// can cancel it.
        /// </summary>
        public void OpcionComprarVidas()
        {
            GameplayController._instance.PausarGameplay();
            ResultadoComprarVidas.SetActive(true);
            BotonComprarVidas.SetActive(true);
            alphaComprarVidas.PlayForward();
            StartCoroutine("MaximoTiempoComprarVidas");
        }
        #endregion

        #region Continuar jugando por oferta

        public PopupTiendaConsumibles tiendaConsumibles;

        /// <summary>
        /// If the consumable grants extra lives, the lives are set to that count. Otherwise the
        /// item is applied through UIItems' click handler. Either way, rival units are cleared and
        /// the player revived, as in ComprarVidas. No pause is set here, so this relies on
        /// MostrarTiendaConsumibles having paused play.
        /// </summary>
        public void ComprarOferta(int _idConsumible)
        {
            tiendaConsumibles.gameObject.SetActive(false);


            if (AlmacenConsumibles._GetModelo(_idConsumible).vidasExtra > 0)
            {
                GameplayController._instance.jugadorLocal.modelo.vidas = AlmacenConsumibles._GetModelo(_idConsumible).vidasExtra;
            }
            else
            {
                UIItems._instance.OnClick(_idConsumible);
            }

            foreach (GameObject g in GameObject.FindGameObjectsWithTag("UNIDAD"))
            {
                UnidadControlador uc = g.GetComponent<UnidadControlador>();
                if (uc.getModelo().bando == UnidadModelo.BandoUnidad.RIVAL) uc.Golpeado(ProyectilModelo.enumTipoDano.NEUTRAL, 100000, -1);
            }
            GameplayController._instance.ReanudarGameplay();
            GameplayController._instance.jugadorLocal.Resucitar();
        }

        /// <summary>
        /// Same end-as-loss path as FalloComprarVidas, without the gem panel's fade.
        /// </summary>
        public void FalloComprarOferta()
        {
            EasyTouch.SetEnabled(false);
            GameplayController.Comenzado = false;
            GameplayController._instance.ReanudarGameplay();
            _instance.FinPartida(Language.Get("GP_FIN_PARTIDA_PERDER", "GAMEPLAY"), false);
        }

        /// <summary>
        /// Pauses play before showing the store. OcultarTiendaConsumibles and ComprarOferta resume
        /// it.
        /// </summary>
        public void MostrarTiendaConsumibles(bool muerto)
        {
            GameplayController._instance.PausarGameplay();
            tiendaConsumibles.gameObject.SetActive(true);
            tiendaConsumibles.Activar(muerto, null);
        }

        public void OcultarTiendaConsumibles()
        {
            tiendaConsumibles.gameObject.SetActive(false);
            GameplayController._instance.ReanudarGameplay();
        }
        #endregion
        #endregion

        #region Iconos voladores

        /// <summary>
        /// Makes a new clone on each call rather than using the pool. It is parented under the
        /// object named "UI Root" and placed at origen in world space. IconoVolador.Play handles
        /// the flight to destino and fires evento.
        /// </summary>
        public void CreaIconoVolador(Vector3 origen, Vector3 destino, string spriteName, IconoVolador.OnEndEvent evento)
        {
            IconoVolador icono = ((GameObject)Instantiate(iconoVolador)).GetComponent<IconoVolador>();
            icono.transform.parent = GameObject.Find("UI Root").transform;
            icono.transform.position = origen;
            icono.Play(spriteName, destino, evento);
        }
        #endregion

        #region Final de la partida

        /// <summary>
        /// PartidaTerminada is set before anything else, so a disconnect during the rest of this
        /// method takes the end-of-match path in OnDesconectado. The order of steps is: unpause,
        /// mute if sound is off, close chat, destroy all units, hide controls, swap network
        /// handlers, record results per match type, fill labels, report, restore screen sleep.
        /// </summary>
        public void FinPartida(string resultado, bool ganador = false)
        {
            PartidaTerminada = true;
            // Resumes through the same path as the continue button, so the simulation and the
            // Pausado flag are restored before the results.
            if (GameplayController.Pausado)
            {
                OnPausaContinuar();
            }

            if (!GeneralConfig.SonidoHabilitado) this.audio.volume = 0f;

            chat.CerrarChat();

            // Every tagged unit takes 500000 physical damage, on both sides, so the field is
            // emptied.
            foreach (GameObject g in GameObject.FindGameObjectsWithTag("UNIDAD"))
            {
                UnidadControlador uc = g.GetComponent<UnidadControlador>();
                uc.Golpeado(ProyectilModelo.enumTipoDano.FISICO, 500000, -1);
            }

            OcultarBotonesMagias();
            DesactivarMenuUnidades(0f);

            int tiempoTranscurrido = GetTiempoTranscurrido();

            int scoreCampaign = -1;


            //No queremos que se lance el 'Rival Desconectado' al desconectarnos nosotros en la room
            DisablePhotonEvents();

            // From here on, a rival leaving or our own disconnect only updates the result bubbles
            // and buttons.
            PhotonNetworkController._instance.OnPlayerDisconnect += OnDesconectadoFinalPartida;
            PhotonNetworkController._instance.OnDisconnect += OnDesconectadoFinalPartida;
            

            // Integer division: 125 s counts as 2 minutes, and anything under 60 s counts as 0.
            int minutosJugados = tiempoTranscurrido/60;
            switch (CondicionesPartida.GetInstance().TipoPartida)
            {
                case CondicionesPartida.enumTipoPartida.CAMPAIGN:
                case CondicionesPartida.enumTipoPartida.RETO:
                    // Stays -1 for RETO. For a campaign it takes the stored best score, and the
                    // statistics checks below treat -1 as no previous score for this level.
                    int prevScore = -1;
                    if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.CAMPAIGN)
                    {
                        //traza analytics de final de la partida.
                        if (ganador)
                        {
                            AnalyticsApi.GetInstance().EventoTrackPassLevelCampaign(CondicionesPartida.GetInstance().Campaign, CondicionesPartida.GetInstance().CampaignLevel, GameplayController._instance.jugadorLocal.modelo.vidas, minutosJugados);
                        }
                        else
                        {
                            AnalyticsApi.GetInstance().EventoTrackLostLevelCampaign(CondicionesPartida.GetInstance().Campaign, CondicionesPartida.GetInstance().CampaignLevel, minutosJugados);
                        }

                        int prevMaxScore = Usuario.GetInstance().GetScore(CondicionesPartida.GetInstance().Campaign, CondicionesPartida.GetInstance().CampaignLevel);
                        prevScore = prevMaxScore;
                        if (ganador)
                        {

                            // The new score is saved only if it beats the stored best. The score
                            // shown is the higher of the two. For example, with a best of 800, a
                            // new 650 shows 800, while a new 900 is saved and shown.
                            scoreCampaign = GameplayController._instance.ReportarNivelCompletado(tiempoTranscurrido, prevMaxScore);
                            if (scoreCampaign > prevMaxScore)
                            {
                                Usuario.GetInstance().SetScore(CondicionesPartida.GetInstance().Campaign, CondicionesPartida.GetInstance().CampaignLevel, scoreCampaign);
                                prevMaxScore = scoreCampaign;
                            }
                            else
                            {
                                scoreCampaign = prevMaxScore;
                            }
                            // The city tutorial's battle won: its next start resumes past it (TutorialControlador.RetomarTutorial).
                            if (GeneralConfig.enTutorialCampaign && CondicionesPartida.GetInstance().CampaignLevel == 1)
                                GeneralConfig.TutorialGameplay0Acabado = true;
                        }
                        else
                        {
                            scoreCampaign = prevMaxScore;
                        }
                    }
                    else
                    {
                        //traza analytics de final de la partida.

                        if (ganador)
                        {
                            AnalyticsApi.GetInstance().EventoTrackRetoCompleted(CondicionesPartida.GetInstance().Reto.ID, minutosJugados);
                            // The stored challenge best is used only when both its id and score
                            // strings are non-empty. Otherwise the best is 0 and the id is "0". If
                            // the score string doesn't parse, TryParse leaves 0.
                            int mejorRetoPuntuacion = 0;
                            string mejorRetoId = "0";
                            if(GameConfig.GetUsuarioLocalData().GetIdPuntuacionReto() != string.Empty && GameConfig.GetUsuarioLocalData().GetPuntuacionReto() != string.Empty)
                            {
                                int.TryParse(GameConfig.GetUsuarioLocalData().GetPuntuacionReto(), out mejorRetoPuntuacion);
                                mejorRetoId = GameConfig.GetUsuarioLocalData().GetIdPuntuacionReto();
                            }
                            

                            int puntosFinNivel = GameplayController._instance.CalculaPutuacion(tiempoTranscurrido);
                            scoreCampaign = puntosFinNivel;

                            // A request is built when the score beats the stored best, or when the
                            // stored best belongs to a different challenge. For example, a stored
                            // 500 for challenge "7" versus challenge "9" scoring 300 still builds
                            // one.
                            if (puntosFinNivel > mejorRetoPuntuacion || CondicionesPartida.GetInstance().Reto.ID != mejorRetoId)
                            {
                                // The reward checks run gems, then stone, then gold, and each
                                // later one overwrites the earlier, so gold takes precedence over
                                // stone and stone over gems. Type 1 pairs with gold, 2 with stone
                                // and 3 with gems. If none is positive, type 1 goes with amount 0.
                                int tipoIniRecompensa = 1;
                                int cantidadRecompensa = 0;
                                int idRet = -1;
                                if (CondicionesPartida.GetInstance().Reto.RecompensaGemas > 0)
                                {
                                    tipoIniRecompensa = 3;
                                    cantidadRecompensa = CondicionesPartida.GetInstance().Reto.RecompensaGemas;
                                }
                                if (CondicionesPartida.GetInstance().Reto.RecompensaPiedra > 0)
                                {
                                    tipoIniRecompensa = 2;
                                    cantidadRecompensa = CondicionesPartida.GetInstance().Reto.RecompensaPiedra;
                                }
                                if (CondicionesPartida.GetInstance().Reto.RecompensaOro > 0)
                                {
                                    tipoIniRecompensa = 1;
                                    cantidadRecompensa = CondicionesPartida.GetInstance().Reto.RecompensaOro;
                                }
                                // If the challenge ID isn't numeric, TryParse sets idRet to 0,
                                // replacing its -1.
                                int.TryParse(CondicionesPartida.GetInstance().Reto.ID, out idRet); 
                                PeticionRetos peticion = new PeticionRetos(PeticionRetos.PETICION_RETOS_ACCION.ADD_RETO, tipoIniRecompensa, cantidadRecompensa, puntosFinNivel, idRet);
                            }
                        }
                        else
                        {
                            AnalyticsApi.GetInstance().EventoTrackRetoFailed(CondicionesPartida.GetInstance().Reto.ID, minutosJugados);
                            //traza reto perdido 

                        }
                    }

                    // For a lost challenge, scoreCampaign is still -1 when passed to the result
                    // panel.
                    uiResultado.FinPartidaCampaign(ganador, scoreCampaign, tiempoTranscurrido, false);
                    resultadoTiempo.text = GetTiempoTranscurridoString();
                    // For a campaign, this counts a completed level only on a first win (no
                    // previous score). For a challenge, it depends on whether the stored score for
                    // the current Campaign/CampaignLevel is -1.
                    if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.CAMPAIGN ? (ganador && prevScore == -1) : Usuario.GetInstance().GetScore(CondicionesPartida.GetInstance().Campaign, CondicionesPartida.GetInstance().CampaignLevel) == -1)
                    {
                        Estadisticas.AddNivelCampaignCompletado(); 
                    }
                    // For RETO, prevScore is still -1, so only the win and CampaignLevel equal to
                    // 12 decide this branch.
                    if (ganador && CondicionesPartida.GetInstance().CampaignLevel == 12 && prevScore == -1)
                    {
                        Estadisticas.AddCampaignCompletada(); 
                    }
                    break;
                case CondicionesPartida.enumTipoPartida.ESCARAMUZA:
                case CondicionesPartida.enumTipoPartida.AMIGOS:
                    Estadisticas.AddPartidaNormalJugada(); 
                    if (ganador)
                    {
                        Estadisticas.AddPartidaNormalGanada(); 
                    }
                    uiResultado.FinPartidaEscaramuza(ganador, false);
                    break;
                case CondicionesPartida.enumTipoPartida.EPICA:
                    Estadisticas.AddPartidaRankingJugada(); 
                    if (ganador)
                    {
                        Estadisticas.AddPartidaRankingGanada(); 
                        // The score reported to the world PvP ranking is the current Elo plus the
                        // first entry of CambioElo.
                        SocialApi.GetInstance().ReportScore(SocialApi.RANKINGS.WORLD_PVP,CondicionesPartida.GetInstance().JugadorLocal.Elo+CondicionesPartida.GetInstance().JugadorLocal.CambioElo[0]);
                    }
                    uiResultado.FinPartidaEpica(ganador, false);
                    break;
                case CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO:
                    Estadisticas.AddSaqueoRealizado(); 
                    if(ganador)
                    {
                        Estadisticas.AddSaqueoGanado(); 
                    }

                    uiResultado.FinSaqueo(ganador, false);
                    break;
                case CondicionesPartida.enumTipoPartida.REPLAY_SAQUEO:
                    uiResultado.FinSaqueoReal(ganador, true);
                    break;
            }

            resultadoTexto.text = resultado;

            // Both result arrays need entries at 0 and 1. The choice bubbles start hidden until a
            // rematch or menu choice arrives.
            for (int i = 0; i <= 1; i++)
            {
                resultadoNombre[i].text = GameplayController._instance.jugadores[i].modelo.nick;
                resultadoBocadillo[i].SetActive(false);
            }
            // Both label arrays are indexed by numPlayer. resultadoCopas receives Elo and
            // resultadoELO receives NivelCiudad.
            resultadoCopas[GameplayController._instance.jugadorLocal.modelo.numPlayer].text = CondicionesPartida.GetInstance().JugadorLocal.Elo.ToString();
            resultadoCopas[GameplayController._instance.jugadorRival.modelo.numPlayer].text = CondicionesPartida.GetInstance().JugadorRival.Elo.ToString();

            resultadoELO[GameplayController._instance.jugadorLocal.modelo.numPlayer].text = CondicionesPartida.GetInstance().JugadorLocal.NivelCiudad.ToString();
            resultadoELO[GameplayController._instance.jugadorRival.modelo.numPlayer].text = CondicionesPartida.GetInstance().JugadorRival.NivelCiudad.ToString();

            // Campaign and plunder replay are not reported here. Only NullReferenceException is
            // caught, and it is logged.
            if (CondicionesPartida.GetInstance().TipoPartida != CondicionesPartida.enumTipoPartida.CAMPAIGN && CondicionesPartida.GetInstance().TipoPartida != CondicionesPartida.enumTipoPartida.REPLAY_SAQUEO)
            {
                try
                {
                    GameplayController._instance.ReportarFinalPartida(ganador);
                }
                catch (NullReferenceException e)
                {
                    Debug.LogError("ERROR QUE SOLO DEBERIA PASAR EN EL EDITOR: " + e.ToString());
                }
            }
            Screen.sleepTimeout = originalSleepTimeout;
        }

        /// <summary>
        /// Online, the rival is told MENU only while the room still holds another player. Then the
        /// room is left and the city scene loaded. Offline, the path goes through
        /// VolverMenuCamapaign, which also reports the match as unfinished.
        /// </summary>
        public void OnVolverAlMenu()
        {
            if (GameplayController.InNet)
            {
                if (PhotonNetwork.room != null && PhotonNetwork.room.playerCount > 1)
                {
                    NetworkGameplay._instance.JugadorElige(GameplayController._instance.jugadorLocal.modelo.numPlayer, (int)menuFinPartida.MENU);
                }
                if (PhotonNetwork.room != null) PhotonNetwork.LeaveRoom();
                WidgetCargando.GetInstance().CargarEscenaNombre("Management", "GS_RETURNING_TO_THE_CITY");
            }
            else
            {
                VolverMenuCamapaign();
            }
        }

        /// <summary>
        /// Always reports the match as unfinished first. A campaign outside the tutorial returns to
        /// MapaCampaign when Campaign is 1 and to MapaCampaign2 otherwise. Every other case goes to
        /// Management.
        /// </summary>
        public void VolverMenuCamapaign()
        {
            GameplayController._instance.ReportarFinalPartidaSinAcabar();

            if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.CAMPAIGN && !GeneralConfig.enTutorialCampaign)
            {
                if (CondicionesPartida.GetInstance().Campaign == 1)
                {
                    WidgetCargando.GetInstance().CargarEscenaNombre("MapaCampaign", "GS_UNROLLING_MAP"); ;
                }
                else
                {
                    WidgetCargando.GetInstance().CargarEscenaNombre("MapaCampaign2", "GS_UNROLLING_MAP");
                }
            }
            else
            {
                WidgetCargando.GetInstance().CargarEscenaNombre("Management", "GS_RETURNING_TO_THE_CITY");
            }
        }

        public void OnVolverMapaCampaign()
        {
            VolverMenuCamapaign();
        }

        /// <summary>
        /// Online: if the rival already asked for a rematch, it is accepted and the current scene
        /// reloaded. In every online case RETAR is then announced, the local bubble shown without
        /// its menu icon, and the challenge button hidden. Offline, the "Gameplay" scene is simply
        /// reloaded.
        /// </summary>
        public void OnRepetirBatalla()
        {
            int jugadorLocal = GameplayController._instance.jugadorLocal.modelo.numPlayer;

            if (GameplayController.InNet)
            {
                if (retando)
                {
                    NetworkGameplay._instance.JugadorAceptaReto(jugadorLocal);
                    WidgetCargando.GetInstance().CargarEscenaNombre(Application.loadedLevelName, "GS_READYING_THE_TROOPS");
                }
                NetworkGameplay._instance.JugadorElige(jugadorLocal, (int)menuFinPartida.RETAR);
                resultadoBocadillo[jugadorLocal].SetActive(true);
                resultadoBocadillo[jugadorLocal].transform.FindChild("IconoMenu").gameObject.SetActive(false);
                botonRetar.SetActive(false);
            }
            else
            {
                WidgetCargando.GetInstance().CargarEscenaNombre("Gameplay", "GS_READYING_THE_TROOPS");
            }
        }

        public void RetoAceptado()
        {
            WidgetCargando.GetInstance().CargarEscenaNombre(Application.loadedLevelName, "GS_READYING_THE_TROOPS");
        }

        /// <summary>
        /// Resets both icons, then shows the one for the choice. MENU hides the local challenge
        /// button. RETAR sets retando so the next OnRepetirBatalla accepts. An unknown value leaves
        /// the bubble showing with no icon.
        /// </summary>
        public void JugadorRivalElige(int numplayer, int eleccion)
        {
            resultadoBocadillo[numplayer].SetActive(true);
            resultadoBocadillo[numplayer].transform.FindChild("IconoRetar").gameObject.SetActive(false);
            resultadoBocadillo[numplayer].transform.FindChild("IconoMenu").gameObject.SetActive(false);
            switch (eleccion)
            {
                case (int)menuFinPartida.MENU:
                    botonRetar.SetActive(false);
                    resultadoBocadillo[numplayer].transform.FindChild("IconoMenu").gameObject.SetActive(true);
                    break;
                case (int)menuFinPartida.RETAR:
                    retando = true;
                    resultadoBocadillo[numplayer].transform.FindChild("IconoRetar").gameObject.SetActive(true);
                    break;
            }
        }

        #endregion

        #region Pausa

        /// <summary>
        /// GameObject.Find only returns active objects, so this expects "BotonPausa" to be active
        /// when called.
        /// </summary>
        public void OcultarBotonPausaDefinitivamente()
        {
            GameObject.Find("BotonPausa").SetActive(false);
        }

        /// <summary>
        /// Ignored before the match begins. Outside single-player, the replay button in the pause
        /// menu is hidden.
        /// </summary>
        public void MenuPausa()
        {
            if (!GameplayController.Comenzado) { Debug.Log("PAUSA SIN Comenzado, descartada..."); return; }
            if (GameplayController._instance.tipoDeNivel != GameplayController.enumTipoJuego.SinglePlayer)
            {
                botonPausaRepetir.SetActive(false);
            }
            MostrarPausa("GP_MENSAJE_PAUSA", true);
        }


        public void OnRepetirPartida()
        {
            GameplayController._instance.ReanudarGameplay();
            WidgetCargando.GetInstance().CargarEscenaNombre("Gameplay", "GS_READYING_THE_TROOPS");
        }

        /// <summary>
        /// Offline, the simulation is paused. Online, only the Pausado flag is set, since the
        /// networked match keeps running.
        /// </summary>
        public void MostrarPausa(string texto, bool mostrarContinuar)
        {
            menuPausa.SetActive(true);
            textoPausa.text = Language.Get(texto, "GAMEPLAY");
            btnPausaContinuar.SetActive(mostrarContinuar);
            animacionPausa.Play(true);
            if (!GameplayController.InNet) GameplayController._instance.PausarGameplay();
            else GameplayController.Pausado = true;
        }

        /// <summary>
        /// Does nothing while Pausado is set, so the menu is deactivated only after play has
        /// resumed.
        /// </summary>
        public void DesactivarObjetoPausa()
        {
            if (GameplayController.Pausado) return;
            menuPausa.SetActive(false);
        }

        /// <summary>
        /// Mirrors MostrarPausa: offline resumes the simulation, online only clears the flag. The
        /// same UIPlayTween is then played.
        /// </summary>
        public void OnPausaContinuar()
        {
            Debug.Log("OnPausaContinuar()");
            if (!GameplayController.InNet) GameplayController._instance.ReanudarGameplay();
            else GameplayController.Pausado = false;
            animacionPausa.Play(true);
        }


        /// <summary>
        /// Online, the rival is notified of the abandon before leaving the room. Offline, the pause
        /// is undone. Both then leave through VolverMenuCamapaign.
        /// </summary>
        public void OnSalirPartida()
        {
            if (GameplayController.InNet)
            {
                NetworkGameplay._instance.JugadorAbandonaPartida(GameplayController._instance.jugadorLocal.modelo.numPlayer);
                PhotonNetwork.LeaveRoom();
            }
            else
            {
                GameplayController._instance.ReanudarGameplay();
            }

            VolverMenuCamapaign();
        }

        #endregion

        #region Conexión
        /// <summary>
        /// During a running online match, the room is reopened so the rival can rejoin, and a
        /// 15-second wait begins. Otherwise the match stops and a pause with no continue button
        /// shows the rival-disconnected message.
        /// </summary>
        public void OnRivalDesconectado()
        {
            Debug.Log("OnRivalDesconectado");
            WidgetVs.GetInstance().MostrarPartida();
            if (GameplayController.InNet && GameplayController.Comenzado)
            {
                PhotonNetwork.room.open = true;
                StartCoroutine(EsperarReconexionRival());
            }
            else
            {
                GameplayController.Comenzado = false;
                if (GameplayController.InNet) botonPausaRepetir.SetActive(false);
                MostrarPausa("GP_MENSAJE_RIVAL_DESCONECTADO", false);
            }
        }

        /// <summary>
        /// Unless the rival abandoned, this polls every frame for up to 15 real seconds for the
        /// room to hold two players again. On rejoin it restores time scale, resends tower info and
        /// returns. On timeout or abandon, the local side wins: the rival player is killed and
        /// marked as having chosen MENU.
        /// </summary>
        private IEnumerator EsperarReconexionRival()
        {
            if(!GameplayController.rivalAbandona)
            {
                Debug.Log("ESPERANDO RECONEXIÓN DEL RIVAL...");
                float waitInit = Time.realtimeSinceStartup;
                PhotonNetworkController._instance.esperandoReconexion = true;
                while (Time.realtimeSinceStartup - waitInit < 15)
                {
                    if (PhotonNetwork.room.playerCount > 1)
                    {

                        // Puts the time scale back to 1 whatever it was, so scaled coroutines and
                        // the simulation run again.
                        Time.timeScale = 1f;
                        Debug.Log("RECONECTADO!");
                        NetworkGameplay._instance.InformacionTorres(GameplayController._instance.jugadorLocal);
                        PhotonNetworkController._instance.esperandoReconexion = false;
                        yield break;
                    }
                    yield return null;
                }
                Time.timeScale = 1f;
            }
            else
            {
                Debug.Log("RIVAL DESCONECTADO Y MUERTO, NO SE ESPERA RECONEXION...");
            }
            victoriaPorDesconexion = true;
            GameplayController._instance.JugadorMuerto(GameplayController._instance.jugadorRival.modelo.numPlayer);

            JugadorRivalElige(GameplayController._instance.jugadorRival.modelo.numPlayer, (int)menuFinPartida.MENU);
        }

        /// <summary>
        /// Initial value 0 seconds; OnApplicationPause and every other method here leave it
        /// unchanged.
        /// </summary>
        private float lastApplicationPause = 0f;

        /// <summary>
        /// Makes sure the disconnect analytics event goes out at most once for this UI instance.
        /// </summary>
        public bool enviadoDesconectado = false;
        public bool victoriaPorDesconexion = false;

        /// <summary>
        /// Going to the background drops the Photon connection. Coming back restarts the network
        /// controller and runs OnDesconectado, which reconnects mid-match or only updates the
        /// result screen after it.
        /// </summary>
        void OnApplicationPause(bool newState)
        {
            if (newState) 
            {
                PhotonNetwork.Disconnect();
            }
            else
            {
                PhotonNetworkController._instance.ReIniciar();
                OnDesconectado();
            }
        }

        /// <summary>
        /// Only online matches react. Stopping and starting by name ensures a single Reconectar
        /// runs even if disconnects repeat.
        /// </summary>
        public void OnDesconectado()
        {
            Debug.Log("OnDesconectado");
            WidgetVs.GetInstance().MostrarPartida();
            if (GameplayController.InNet)
            {
                if (!PartidaTerminada)
                {
                    StopCoroutine("Reconectar");
                    StartCoroutine("Reconectar");
                }
                else
                {
                    OnDesconectadoFinalPartida();
                }
            }
        }

        /// <summary>
        /// All steps share one 15-second real-time budget from waitInit. The steps are: wait out
        /// Disconnecting, connect if Disconnected, wait for connected and in lobby, then rejoin and
        /// wait for the rival. For example, a 12 s reconnect leaves 3 s to see the rival. Running
        /// out at any stage ends in ForzarDesconectado.
        /// </summary>
        private IEnumerator Reconectar()
        {
            Debug.Log("RECONECTANDO...");
            PhotonNetworkController._instance.esperandoReconexion = true;

            float waitInit = Time.realtimeSinceStartup;

            while (PhotonNetwork.connectionState == ConnectionState.Disconnecting)
            {

                yield return null;
            }
            if (PhotonNetwork.connectionState == ConnectionState.Disconnected)
            {
                PhotonNetworkController._instance.Conectar();
            }

            while ((!PhotonNetwork.connected || !PhotonNetwork.insideLobby) && Time.realtimeSinceStartup - waitInit < 15)
            {
                Debug.Log("Esperando que pase a estado conectado..." + PhotonNetwork.connectionState + " " + PhotonNetwork.connected);
                yield return null;
            }
            

            Debug.Log("CONECTADO. UNIENDOSE A LA ROOM!");
            if (Time.realtimeSinceStartup - waitInit < 15)
            {
                //En este punto, ya hemos reconectado, nos metemos en la partida y esperamos a que nos manden el mensaje interno de 'Reconectado'
                PhotonNetworkController._instance.Reconectar();
                // The room wait uses the time left from the same budget, not a fresh 15 seconds.
                while (Time.realtimeSinceStartup - waitInit < 15)
                {
                    yield return null;
                    if (PhotonNetwork.room != null && PhotonNetwork.room.playerCount > 1)
                    {
                        Debug.Log("RECONECTADO! " + (Time.realtimeSinceStartup - waitInit) + " vs "+15f);
                        Time.timeScale = 1f;
                        AnalyticsApi.GetInstance().EventoTrackGameplayReconnect();
                        NetworkGameplay._instance.InformacionTorres(GameplayController._instance.jugadorLocal);
                        yield break;
                    }
                }
            }
            Time.timeScale = 1f;
            ForzarDesconectado();
        }

        /// <summary>
        /// Ends the match as unfinished for reporting, stops it locally, hides replay, and shows a
        /// disconnection pause with no continue button.
        /// </summary>
        public void ForzarDesconectado()
        {
            GameplayController._instance.ReportarFinalPartidaSinAcabar();
            GameplayController.Comenzado = false;
            botonPausaRepetir.SetActive(false);
            MostrarPausa("GP_MENSAJE_DESCONECTADO", false);
            if (!enviadoDesconectado)
            {
                AnalyticsApi.GetInstance().EventoTrackGameplayDisconnect();
                enviadoDesconectado = true;
            }
        }

        /// <summary>
        /// After the match, any disconnect is treated as the rival choosing the menu: no rematch is
        /// possible, so the local bubble and the challenge button are hidden.
        /// </summary>
        public void OnDesconectadoFinalPartida()
        {
            JugadorRivalElige(GameplayController._instance.jugadorRival.modelo.numPlayer, (int)menuFinPartida.MENU);
            int jugadorLocal = GameplayController._instance.jugadorLocal.modelo.numPlayer;
            resultadoBocadillo[jugadorLocal].SetActive(false);
            botonRetar.SetActive(false);

            
        }



        #endregion

        #region Hechizos

        public void Flash()
        {
            animacionFlash.Play(true);
        }

        /// <summary>
        /// A new request is ignored while one is still playing. The spell name comes from the
        /// "GESTION" text table.
        /// </summary>
        public void AnimacionHechizo(string icono, string nombre)
        {
            if (!mostrandoHechizo)
            {
                hechizoTexto.text = Language.Get(nombre, "GESTION");
                mostrandoHechizo = true;
                StartCoroutine("HechizoChispa");
            }
        }

        /// <summary>
        /// Timeline in scaled time: 0.2 s delay, play, nine spark frames at 0.025 s each (about
        /// 0.225 s) with a screen flash on frame 5, hide the spark, 2 s, play again, 2 s, clear the
        /// flag. That is about 4.4 s in total.
        /// </summary>
        private IEnumerator HechizoChispa()
        {
            yield return new WaitForSeconds(0.2f);
            hechizoAnimacion.Play(true);
            hechizoChispa.gameObject.SetActive(true);
            for (int i = 1; i <= 9; i++)
            {
                hechizoChispa.spriteName = ("efecto_magia_" + i);
                if (i == 5)
                {
                    Flash();
                }
                yield return new WaitForSeconds(0.025f);
            }
            hechizoChispa.gameObject.SetActive(false);
            yield return new WaitForSeconds(2f);
            hechizoAnimacion.Play(true);
            yield return new WaitForSeconds(2f);
            mostrandoHechizo = false;
        }
        #endregion

        #region Control de Unidades Seleccionadas

        public void BackClick()
        {
            infoUnidad.OcultarInformacion();
            DeseleccionarUnidad();
        }

        /// <summary>
        /// Only deselects a unit whose object is still active.
        /// </summary>
        private void DeseleccionarUnidad()
        {
            if (ultimaUnidadSeleccionada != null && ultimaUnidadSeleccionada.gameObject.activeSelf)
            {
                ultimaUnidadSeleccionada.vista.Deseleccionar();
            }
        }

        /// <summary>
        /// The previous unit is deselected before the new one is recorded, so at most one unit is
        /// highlighted.
        /// </summary>
        public void MostrarInformacionUnidad(UnidadControlador uc)
        {
            DeseleccionarUnidad();
            ultimaUnidadSeleccionada = uc;
            infoUnidad.MostrarInformacion(uc.getModelo());
        }

        /// <summary>
        /// Refreshes the panel only if this unit is still the selected one.
        /// </summary>
        public void ActualizaInfoUnidad(UnidadControlador uc)
        {
            if (ultimaUnidadSeleccionada == uc)
            {
                infoUnidad.MostrarInformacion(uc.getModelo());
            }
        }

        /// <summary>
        /// Clears the selection and closes the panel only for the selected unit. Other units are
        /// ignored.
        /// </summary>
        public void OcultaInfoUnidad(UnidadControlador uc)
        {
            if (ultimaUnidadSeleccionada == uc)
            {
                DeseleccionarUnidad();
                ultimaUnidadSeleccionada = null;
                infoUnidad.OcultarInformacion();
            }
        }

        /// <summary>
        /// Showing a tower drops any unit selection, so later unit updates won't overwrite the
        /// tower's panel.
        /// </summary>
        public void MostrarInformacion(TorreModelo torre)
        {
            DeseleccionarUnidad();
            ultimaUnidadSeleccionada = null;
            infoUnidad.MostrarInformacion(torre);
        }
        #endregion

        #region Encuesta
        /// <summary>
        /// Opens an external web form in the system browser through Application.OpenURL.
        /// </summary>
        public void SacarEncuesta()
        {
            Application.OpenURL("https://docs.google.com/forms/d/YOUR_FORM_ID/viewform");
        }
        #endregion

        #region Efectos Poderes Divinos

        /// <summary>
        /// Takes pooled object 5, converts the 2D game-camera position into NGUI camera space, and
        /// flies it in 1 s along a curve through a raised midpoint to the local player's gold
        /// label. It then plays its particles and returns it to the pool after 5 s.
        /// </summary>
        public void EfectoRecogerPoderDivino(Vector3 posicion2d)
        {
            GameObject puerco = GameObjectPool._instance.getObject(5);
            puerco.transform.position = MathExtra._CameraPos2Camera(camara.camera, posicion2d, camaraNGui);

            Vector3 origen = GameplayController._instance.jugadores[GameplayController._instance.jugadorLocal.modelo.numPlayer].vista.labelOro.transform.position;
            // The midpoint is lifted by 0.3 units and the end approached from 0.1 below, which
            // bends the path into an arc.
            Vector3 medio = (puerco.transform.position + origen) / 2f;

            iTween.MoveTo(puerco, iTween.Hash("time", 1f, "easetype", iTween.EaseType.easeOutQuad, "path", new Vector3[]{
                medio+Vector3.up*0.3f, origen-Vector3.up*0.1f, origen
            }));

            puerco.GetComponent<ParticleSystem>().Play(true);

            StartCoroutine(EsperaEfectoYGuarda(puerco));
            
        }

        /// <summary>
        /// Waits on scaled time, so the return to the pool is delayed while the game is paused.
        /// </summary>
        private IEnumerator EsperaEfectoYGuarda(GameObject gobj)
        {
            yield return new WaitForSeconds(5f);
            GameObjectPool._instance.unloadObject(gobj);
        }
        #endregion

        #region Bocadillos
        /// <summary>
        /// The bubble is anchored to a game-world position through AnclaNGUI2dToolkitPosition. The
        /// right-hand bubble works the same way.
        /// </summary>
        public void MostrarBocadilloIzquierda(Vector3 pos, string texto)
        {
            bocadilloIzquierda.SetActive(true);
            labelBocadilloIzquierda.text = texto;
            bocadilloIzquierda.GetComponent<AnclaNGUI2dToolkitPosition>().SetPosicion(pos);
        }
        public void OcultarBocadilloIzquierda()
        {
            bocadilloIzquierda.SetActive(false);
        }
        public void MostrarBocadilloDerecha(Vector3 pos, string texto)
        {
            bocadilloDerecha.SetActive(true);
            labelBocadilloDerecha.text = texto;
            bocadilloDerecha.GetComponent<AnclaNGUI2dToolkitPosition>().SetPosicion(pos);
        }
        public void OcultarBocadilloDerecha()
        {
            bocadilloDerecha.SetActive(false);
        }

        #endregion

        #region VarCeption
        /// <summary>
        /// Takes pooled object 6 and plays its tk2d animation at pos. This method does not return
        /// it to the pool.
        /// </summary>
        public void EfectoAparecerUnidad(Vector3 pos)
        {
            GameObject g = GameObjectPool._instance.getObject(6);
            g.transform.position = pos;
            g.GetComponent<tk2dSpriteAnimator>().Play();
        }
        #endregion

        #region Movimiento Camara

        /// <summary>
        /// Calls CamaraMovimiento's OnEnable and OnDisable directly as plain methods, without
        /// changing the component's enabled state.
        /// </summary>
        public void ActivarMovimiento()
        {
            camara.GetComponent<CamaraMovimiento>().OnEnable();
        }

        public void DesactivarMovimiento()
        {
            camara.GetComponent<CamaraMovimiento>().OnDisable();
        }
        #endregion
        #region Botones Generales

        /// <summary>
        /// Each editor button keeps one callback, which is replaced on every Activar call, and the
        /// button shows when a callback is set. Clicks with no callback do nothing.
        /// ActivarBotonSalir also hides the pause button.
        /// </summary>
        public delegate void OnRevertirCambios();
        public GameObject botonRevertirCambios;
        private OnRevertirCambios onRevertirCambios;

        public delegate void OnSalir();
        public GameObject botonSalir;
        private OnSalir onSalir;

        public delegate void OnEliminar();
        public GameObject botonEliminar;
        private OnEliminar onEliminar;

        public GameObject botonPausar;

        public void ActivarBotonRevertirCambios(OnRevertirCambios callback)
        {
            onRevertirCambios = callback;
            botonRevertirCambios.SetActive(true);
        }

        public void RevertirCambios()
        {
            if (onRevertirCambios != null) onRevertirCambios.Invoke();
        }

        public void ActivarBotonSalir(OnSalir callback)
        {
            onSalir = callback;
            botonSalir.SetActive(true);
            botonPausar.SetActive(false);
        }

        public void Salir()
        {
            if (onSalir != null) onSalir.Invoke();
        }

        public void ActivarBotonEliminar(OnEliminar callback)
        {
            onEliminar = callback;
            botonEliminar.SetActive(true);
        }

        public void Eliminar()
        {
            if (onEliminar != null) onEliminar.Invoke();
        }
        #endregion

        /// <summary>
        /// False by default, so the clock counts up unless ActivarCuentaAtras is called.
        /// </summary>
        protected bool esCuentaAtras;
        protected float duracionInicialCuentaAtras;
        /// <summary>
        /// Set in FinPartida and never cleared here. OnDesconectado uses it to choose between
        /// reconnecting and the end-of-match handling.
        /// </summary>
        protected bool PartidaTerminada;

        public zaltanix.util.SpriteTweenAlpha animacionEclipse;

        /// <summary>
        /// Plays only if the eclipse object is active. An inactive one is left untouched.
        /// </summary>
        public void MostrarCortinilla()
        {
            if(animacionEclipse.gameObject.activeSelf) animacionEclipse.PlayForward();
        }

        public void OcultarCortinilla()
        {
            if (animacionEclipse.gameObject.activeSelf) animacionEclipse.PlayReverse();
        }

        public IndicadorOleadasFlotante[] indicadoresOleadas;

        /// <summary>
        /// Returns the first indicator with no assigned object, or null if all are taken. It
        /// doesn't claim the indicator: the caller must set goAsignado, and LiberaIndicadorOleada
        /// frees it.
        /// </summary>
        public IndicadorOleadasFlotante GetIndiciadorOleada()
        {
            foreach(IndicadorOleadasFlotante indicador in indicadoresOleadas)
            {
                if(indicador.goAsignado == null)
                {
                    return indicador;
                }
            }
            return null;
        }

        public void LiberaIndicadorOleada(IndicadorOleadasFlotante indicador)
        {
            indicador.goAsignado = null;
        }

        public GameObject botonSkip;

        /// <summary>
        /// RequireReceiver makes Unity log an error if "_Escenario" has no OnSkip method.
        /// </summary>
        public void OnSkip()
        {
            GameObject.Find("_Escenario").SendMessage("OnSkip", SendMessageOptions.RequireReceiver);
        }

        public void EnableSkip()
        {
            botonSkip.SetActive(true);
        }

        public void DisableSkip()
        {
            botonSkip.SetActive(false);
        }
    }
}
