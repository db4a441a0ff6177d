/*
 * Runs one building in the management scene. It binds a building model to its view, progress
 * widget and resource collector, and it starts, cancels, finishes and gem-accelerates tier
 * upgrades. It also opens the popup that fits the building when the building is clicked. Each
 * upgrade coroutine changes the local model, balances and widgets first, then waits for a
 * PeticionEdificio; on failure it plays an error sound and restarts the scene, and on success it
 * fills a debug label and creates or cancels the device reminder. Popup references are static and
 * shared by every building, looked up lazily once the extra widgets report loaded, and cleared
 * when any building is destroyed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
    public class EdificioControlador : zaltanix.util.MonoBehaviour
    {
        /// <summary>
        /// Prefix of the PlayerPrefs key for the reminder id; IdRecordatorio appends the building
        /// Id, so each building keeps its own stored id.
        /// </summary>
        private const string KEY_ID_RECORDATORIO = "Edificio_IdRecordatorio";

        /// <summary>
        /// Seconds that EsperarYMostrarPopup waits after selection before MostrarPopup runs.
        /// </summary>
        private const float SEGUNDOS_HASTA_MOSTRAR_POPUP = 0.1f;

        /// <summary>
        /// Index of this building both in AlmacenEdificios.edificios and in the static edificios
        /// array. Iniciar loads the model from that index and Awake registers this controller
        /// there.
        /// </summary>
        public int tipoEdificio;

        /// <summary>
        /// Holds all upgrade state read and written below: tier, EnDesarrollo, start date,
        /// collection date and the per-tier cost and time arrays, indexed by the current tier.
        /// </summary>
        public EdificioModelo modelo;

        public EdificioVista vista;

        /// <summary>
        /// Shows the timer while an upgrade or a linked improvement is under way; cancel and paid
        /// completion hide it.
        /// </summary>
        public WidgetProgreso progreso;

        public RecoleccionRecursos recoleccion;

        /// <summary>
        /// Found in Start. It applies balance changes and the building tier increase, so it must be
        /// set before any upgrade coroutine runs.
        /// </summary>
        private JugadorControlador jugador;

        /// <summary>
        /// The popup fields below are shared by every building. InicializarReferenciasPopups fills
        /// them and LimpiarReferenciasPopups resets them; a null popupEdificio is the sign, checked
        /// everywhere, that they still need looking up.
        /// </summary>
        private static PopupEdificio popupEdificio;

        private static PopupEdificio popupEdificio2Especializaciones;

        private static PopupEdificio popupEdificio3Especializaciones;

        private static PopupCuartel popupCuartel;

        private static PopupTemplo popupTemplo;

        private static PopupLaboratorio popupLaboratorio;

        private static PopupArena popupArena;

        private static PopupEdificioSimple popupEdificioSimple;

        /// <summary>
        /// An instance field, but Start looks it up, together with popupEspera, only while it is
        /// null.
        /// </summary>
        private CamaraMovimiento camaraMovimiento;

        private static PopupPagarGemas popupPagarGemas;

        private static PopupEdificio popupCentroUrbano;

        /// <summary>
        /// Loading popup shown by DoSeleccionar and DoMostrarPopupPagarGemas while the extra
        /// widgets are still loading.
        /// </summary>
        private PopupEspera popupEspera;

        private static PopupEdificioSaqueos popupEdificioSaqueos;

        private static PopupAltar popupAltar;

        private static PopupEdificioClan popupEdificioClan;

        /// <summary>
        /// One slot per entry of AlmacenEdificios.edificios. A slot holds the controller from Awake
        /// until OnDisable, which sets it back to null. RefrescarPopup reads it by modelo.Id.
        /// </summary>
        private static EdificioControlador[] edificios = new EdificioControlador[AlmacenEdificios.edificios.Length];
        public static EdificioControlador[] Edificios
        {
            get { return edificios; }
        }

        /// <summary>
        /// Stored reminder id for this building, or -1 when none is stored. The key is built from
        /// modelo.Id, so reading or writing this before a model is set throws.
        /// </summary>
        private int IdRecordatorio
        {
            get { return PlayerPrefs.GetInt(KEY_ID_RECORDATORIO+modelo.Id, -1); }
            set { PlayerPrefs.SetInt(KEY_ID_RECORDATORIO+modelo.Id, value); }
        }

        void Awake()
        {
            // Awake runs once per object and is the only place that fills this slot.
            edificios[tipoEdificio] = this;
        }

        void Start()
        {
            // These are scene lookups by GameObject name; renaming those objects makes the chained
            // GetComponent calls throw.
            jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
            if (camaraMovimiento == null)
            {
                camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<CamaraMovimiento>();
                popupEspera = GameObject.Find("PopupEspera").GetComponent<PopupEspera>();
            }

            // Every visual step below calls into vista, so a missing view is flagged here at
            // startup.
            DebugExtra.ASSERT(vista != null, "El edificio no tiene vista!");
        }


        void OnDisable()
        {
            // Clears the registry slot so that RefrescarPopup does not reach a disabled controller
            // through it.
            edificios[tipoEdificio] = null;
        }

        void OnDestroy()
        {
            // The popup references are static, so destroying any one building clears them for all
            // buildings; the next click or refresh looks them up again.
            LimpiarReferenciasPopups();
        }

        /// <summary>
        /// Finds each popup by its scene object name. Callers run this only once
        /// WidgetsAdicionalesCargados is true: DoSeleccionar and DoMostrarPopupPagarGemas wait for
        /// it, and RefrescarPopup checks it.
        /// </summary>
        private static void InicializarReferenciasPopups()
        {
            popupEdificio = GameObject.Find("PopupEdificio").GetComponent<PopupEdificio>();
            popupEdificio2Especializaciones = GameObject.Find("PopupEdificio2Especializaciones").GetComponent<PopupEdificio>();
            popupEdificio3Especializaciones = GameObject.Find("PopupEdificio3Especializaciones").GetComponent<PopupEdificio>();
            popupCuartel = GameObject.Find("PopupCuartel").GetComponent<PopupCuartel>();
            popupTemplo = GameObject.Find("PopupTemplo").GetComponent<PopupTemplo>();
            popupLaboratorio = GameObject.Find("PopupLaboratorio").GetComponent<PopupLaboratorio>();
            popupArena = GameObject.Find("PopupArena").GetComponent<PopupArena>();
            popupEdificioSimple = GameObject.Find("PopupEdificioSimple").GetComponent<PopupEdificioSimple>();
            popupPagarGemas = GameObject.Find("PopupPagarGemas").GetComponent<PopupPagarGemas>();
            popupCentroUrbano = GameObject.Find("PopupCentroUrbano").GetComponent<PopupEdificio>();
            popupEdificioSaqueos = GameObject.Find("PopupEdificioSaqueos").GetComponent<PopupEdificioSaqueos>();
            popupAltar = GameObject.Find("PopupAltar").GetComponent<PopupAltar>();
            popupEdificioClan = GameObject.Find("PopupEdificioClan").GetComponent<PopupEdificioClan>();
        }

        private static void LimpiarReferenciasPopups()
        {
            popupEdificio = null;
            popupEdificio2Especializaciones = null;
            popupEdificio3Especializaciones = null;
            popupCuartel = null;
            popupTemplo = null;
            popupLaboratorio = null;
            popupArena = null;
            popupEdificioSimple = null;
            popupPagarGemas = null;
            popupCentroUrbano = null;
            popupEdificioSaqueos = null;
            popupAltar = null;
            popupEdificioClan = null;
        }

        /// <summary>
        /// Loads this building's model from the store by tipoEdificio. The altar is forced to tier
        /// 1 whatever was stored, and its look is refreshed for that tier.
        /// </summary>
        public void Iniciar()
        {
            setModelo(AlmacenEdificios.edificios[tipoEdificio]);
            if (modelo.Id == EdificioModelo.ALTAR)
            {
                modelo.tier = 1;
                vista.RefrescaAspecto();
            }
        }


        /// <summary>
        /// Binds a model and restores the visuals of any work already in progress, so it can be
        /// called on a model loaded mid-upgrade.
        /// </summary>
        public void setModelo(EdificioModelo nuevoModelo)
        {
            modelo = nuevoModelo;
            vista.setModelo(nuevoModelo);

            // Clamps tier to the last sprite index. For example, 5 sprite tiers and a stored tier
            // of 7 give tier 4.
            if (modelo.tier >= modelo.spriteTier.Length)
            {
                modelo.tier = modelo.spriteTier.Length - 1;
            }

            // Mines start resource collection on their view; buildings whose mine type is NADA
            // collect nothing.
            if (modelo.TipoMina != EdificioModelo.Mina.NADA)
            {
                recoleccion.Activar(vista);
            }

            // Resumes the timer from the stored start date with the current tier's time, so
            // elapsed time since the start already counts.
            if(modelo.EnDesarrollo)
            {
                float tiempo = modelo.TiempoSubirTier[modelo.tier];
                progreso.ActivarEdificio(modelo.fechaInicioDesarrollo, tiempo, this);
            }
            else
            {
                // A negative value means the building has no linked improvement type. When a
                // linked improvement is in process, the timer shows that improvement instead.
                int peticionMejoraTipo = AlmacenEdificios._GetPeticionMejoraTipo(modelo.Id);
                if (peticionMejoraTipo >= 0)
                {
                    PETICION_MEJORA_TIPO peticionMejora = (PETICION_MEJORA_TIPO)peticionMejoraTipo;
                    MejoraModelo mejora = AlmacenMejoras._GetMejoraEnProceso(peticionMejora);
                    if (mejora != null)
                    {
                        float tiempo = mejora.TiempoSubirTier[mejora.tier];
                        progreso.ActivarMejora(mejora.fechaInicioDesarrollo, tiempo, mejora);
                    }
                }
            }
        }

        /// <summary>
        /// Starts an upgrade if the player can pay for it. Gold is used when MonedasSubirTier
        /// exists, stone otherwise. If the player is short, the gems popup offers the difference: a
        /// cost of 500 with 320 in balance leaves 180 missing, and GeneralConfig turns those 180
        /// into the gem price. After a successful purchase, OnCompraRecursos calls this method
        /// again, so the balance is checked afresh.
        /// </summary>
        public void IniciarSubidaTier()
        {
            // A building already upgrading returns here, so a second start can't charge it twice.
            if (this.modelo.EnDesarrollo)
            {
                return;
            }

            if (this.modelo.MonedasSubirTier != null)
            {
                int balanceMonedas = Usuario.GetInstance().Monedas;
                int costeMonedas = modelo.MonedasSubirTier[modelo.tier];
                if (balanceMonedas < costeMonedas)
                {
                    int recursosQueFaltan = costeMonedas - Usuario.GetInstance().Monedas;
                    string tipoRecursos = Language.Get("GS_GOLD", "GESTION");
                    string tituloPagarGemas = string.Format(Language.Get("GS_PAY_RESOURCES_WITH_GEMS_POPUP_TITLE", "GESTION"), tipoRecursos);
                    string descPagarGemas = string.Format(Language.Get("GS_PAY_RESOURCES_WITH_GEMS_POPUP_DESCRIPTION", "GESTION"), recursosQueFaltan, tipoRecursos);
                    int gemasNecesarias = GeneralConfig.ConvertirRecursosEnGemas(recursosQueFaltan);
                    popupPagarGemas.Activar(recursosQueFaltan, gemasNecesarias, tituloPagarGemas, descPagarGemas, PagarOroConGemas);
                    return;
                }
            }
            else
            {
                int balancePiedras = Usuario.GetInstance().Piedras;
                int costePiedras = modelo.PiedrasSubirTier[modelo.tier];
                if (balancePiedras < costePiedras)
                {
                    int recursosQueFaltan = costePiedras - Usuario.GetInstance().Piedras;
                    string tipoRecursos = Language.Get("GS_STONE", "GESTION");
                    string tituloPagarGemas = string.Format(Language.Get("GS_PAY_RESOURCES_WITH_GEMS_POPUP_TITLE", "GESTION"), tipoRecursos);
                    string descPagarGemas = string.Format(Language.Get("GS_PAY_RESOURCES_WITH_GEMS_POPUP_DESCRIPTION", "GESTION"), recursosQueFaltan, tipoRecursos);
                    int gemasNecesarias = GeneralConfig.ConvertirRecursosEnGemas(recursosQueFaltan);
                    popupPagarGemas.Activar(recursosQueFaltan, gemasNecesarias, tituloPagarGemas, descPagarGemas, PagarPiedraConGemas);
                    return;
                }
            }

            // The coroutine is started by name, so this string must match the method name.
            StartCoroutine("PeticionIniciarSubidaTier");
        }

        /// <summary>
        /// Gold callback of the gems popup. It buys exactly the missing amount and reports through
        /// OnCompraRecursos.
        /// </summary>
        private void PagarOroConGemas(int recursosQueFaltan)
        {
            string inApp = "Comprar exacta de Oro";
            GestionPeticionesComprar.Instancia.ComprarOro(recursosQueFaltan, inApp, OnCompraRecursos);
        }

        private void PagarPiedraConGemas(int recursosQueFaltan)
        {
            string inApp = "Comprar exacta de Piedra";
            GestionPeticionesComprar.Instancia.ComprarPiedra(recursosQueFaltan, inApp, OnCompraRecursos);
        }

        /// <summary>
        /// Closes the gems popup whatever the result. Only a successful purchase retries the
        /// upgrade, through the full affordability check.
        /// </summary>
        private void OnCompraRecursos(bool result)
        {
            if (result)
            {
                IniciarSubidaTier();
            }
            popupPagarGemas.Cerrar();
        }

        /// <summary>
        /// Applies the upgrade start locally before the server answers. It deducts the cost, sets
        /// EnDesarrollo and a start date of now, starts the timer, and refreshes the popups and the
        /// view.
        /// </summary>
        private IEnumerator PeticionIniciarSubidaTier()
        {
            PeticionEdificio peticionEdificio = new PeticionEdificio(PETICION_EDIFICIO_ACCION.UPGRADE, modelo.Id, false);
            
            // Makes the same currency choice as IniciarSubidaTier, so the amount charged is the
            // amount that was checked.
            if (modelo.MonedasSubirTier != null)
            {
                jugador.RestarMonedas(modelo.MonedasSubirTier[modelo.tier]);
            }
            else
            {
                jugador.RestarPiedras(modelo.PiedrasSubirTier[modelo.tier]);

            }
            modelo.EnDesarrollo = true;
            modelo.fechaInicioDesarrollo = GameConfig.GetFechaActual();
            progreso.ActivarEdificio(modelo.fechaInicioDesarrollo, modelo.TiempoSubirTier[modelo.tier], this);
            RefrescarPopup(modelo);
            vista.OnMejoraEdificioIniciada();

            // Waits for the server. All local changes above are already visible by then.
            yield return StartCoroutine(peticionEdificio.WaitEjecucion());

            // On failure the method plays the error sound and restarts the scene. It does not undo
            // the local changes made above.
            if (!peticionEdificio.resultadoOk)
            {
                Debug.Log("Fallo en el envio de la peticion para iniciar la subida de tier del edificio");
                AudioCollection._instance.Play("gui_error");
                InicializacionGestion.GetInstance().ReiniciarEscena();
                yield break;
            }
            UILabel textoDebugPeticion = GameObject.Find("TextoDebugPeticion").GetComponent<UILabel>();
            textoDebugPeticion.text = "UPGRADE edificio " + modelo.Id + " debugServer: " + peticionEdificio.debugServer;
            // The bounds checks keep a model at max tier from indexing past the cost arrays when
            // the debug text is built.
            if (modelo.MonedasSubirTier != null && modelo.tier < modelo.MonedasSubirTier.Length)
            {
                textoDebugPeticion.text += "\nLOCAL coste: " + modelo.MonedasSubirTier[modelo.tier] + ", balance usuario: " + Usuario.GetInstance().Monedas;
            }
            else if (modelo.PiedrasSubirTier != null && modelo.tier < modelo.PiedrasSubirTier.Length)
            {
                textoDebugPeticion.text += "\nLOCAL coste: " + modelo.PiedrasSubirTier[modelo.tier] + ", balance usuario: " + Usuario.GetInstance().Piedras;
            }

            //crear recordatorio para que salte un rato mas tarde avisando al player de que ha acabado de subirse el edificio
            CrearRecordatorio();
        }

        /// <summary>
        /// Schedules a device reminder TiempoSubirTier seconds ahead for the current tier and
        /// stores its id under this building's key, replacing any earlier id. The title is a fixed
        /// string; the message and ticker are localized formats filled with the building name.
        /// </summary>
        public void CrearRecordatorio()
        {
            // At or past the last tier there is no time entry, so nothing is scheduled and the
            // stored id is left unchanged.
            if (modelo.tier >= modelo.TiempoSubirTier.Length)
            {
                return;
            }

            string nombreEdificio = AlmacenEdificios._GetNombreEdificio(modelo.Id);
            string titulo = "Empires of Sand";
            string mensaje = string.Format(Language.Get("GS_UPGRADE_BUILDING_REMINDER_TITLE", "GESTION"), nombreEdificio);
            string tickerText = string.Format(Language.Get("GS_UPGRADE_BUILDING_REMINDER_TICKER", "GESTION"), nombreEdificio);
            string action = "edificio subido";
            IdRecordatorio = Recordatorios.GetInstance().CrearRecordatorio(titulo, mensaje, tickerText, action, modelo.TiempoSubirTier[modelo.tier]);
        }

        /// <summary>
        /// Removes the stored reminder and resets the key to -1, so a second call does nothing.
        /// </summary>
        public void CancelarRecordatorio()
        {
            int idRecordatorio = IdRecordatorio;
            if (idRecordatorio != -1)
            {
                Recordatorios.GetInstance().EliminarRecordatorio(idRecordatorio);
                IdRecordatorio = -1;
            }
        }

        public void CancelarSubidaTier()
        {
            StartCoroutine("PeticionCancelarSubidaTier");
        }

        /// <summary>
        /// Cancels the upgrade and refunds in proportion to the time still left, changing local
        /// state before waiting for the CANCEL_UPGRADE request.
        /// </summary>
        private IEnumerator PeticionCancelarSubidaTier()
        {
            PeticionEdificio peticionEdificio = new PeticionEdificio(PETICION_EDIFICIO_ACCION.CANCEL_UPGRADE, modelo.Id, false);
            
            // The timer is stopped before the refund and the state change, so it no longer shows
            // the cancelled work.
            progreso.Desactivar();

            //recuperar recursos dependiendo del tiempo que falte
            DateTime fechaFin = modelo.fechaInicioDesarrollo.AddSeconds((int)(modelo.TiempoSubirTier[modelo.tier] * GeneralConfig.GetFactorBonusDuracionMejora()));
            // The end date is the start plus the tier time scaled by the duration bonus factor,
            // truncated to whole seconds. The result is used as a fraction, as the debug line
            // prints it times 100.
            float porcentajeRestante = MathExtra.PorcentajeTiempoRestante(modelo.fechaInicioDesarrollo, fechaFin, GameConfig.GetFechaActual());
            int cantidadRecuperada = 0;
            if (modelo.MonedasSubirTier != null)
            {
                // For example, a cost of 1000 with 0.25 left refunds 250. Any fractional part of
                // the refund is dropped by the int cast.
                cantidadRecuperada = (int)(modelo.MonedasSubirTier[modelo.tier] * porcentajeRestante);
                jugador.SumarMonedas(cantidadRecuperada);
            }
            else
            {
                cantidadRecuperada = (int)(modelo.PiedrasSubirTier[modelo.tier] * porcentajeRestante);
                jugador.SumarPiedras(cantidadRecuperada);
            }

            modelo.EnDesarrollo = false;
            // Resource collection for this building counts from now.
            modelo.fechaUltimaObtencionRecursos = GameConfig.GetFechaActual();

            RefrescarPopup(modelo);

            // The refund and state change are already applied when the request goes out. A failure
            // restarts the scene, as in the other coroutines.
            yield return StartCoroutine(peticionEdificio.WaitEjecucion());

            if (!peticionEdificio.resultadoOk)
            {
                Debug.Log("Fallo en el envio de la peticion para la cancelacion de subida de tier del edificio");
                AudioCollection._instance.Play("gui_error");
                InicializacionGestion.GetInstance().ReiniciarEscena();
                yield break;
            }

            UILabel textoDebugPeticion = GameObject.Find("TextoDebugPeticion").GetComponent<UILabel>();
            textoDebugPeticion.text = "CANCEL_UPGRADE edificio " + modelo.Id + " debugServer: " + peticionEdificio.debugServer;
            if (modelo.MonedasSubirTier != null)
            {
                textoDebugPeticion.text += "\nLOCAL recuperado: " + cantidadRecuperada + ", porcentajeRestante: " + (porcentajeRestante * 100).ToString("#") + "%";
            }
            else
            {
                textoDebugPeticion.text += "\nLOCAL recuperado: " + cantidadRecuperada + ", porcentajeRestante: " + (porcentajeRestante * 100).ToString("#") + "%";
            }

            //cancelar el creado anteriormente
            CancelarRecordatorio();
        }

        /// <summary>
        /// True from the moment an upgrade starts locally until it is cancelled or completed.
        /// </summary>
        public bool SubiendoTier()
        {
            return this.modelo.EnDesarrollo;
        }

        /// <summary>
        /// Finishes the current upgrade without payment. The local change comes first, then the
        /// FINISH_UPGRADE request, then the reminder is cancelled.
        /// </summary>
        public void SubirTier()
        {
            Debug.Log("SubirTier");
            StartCoroutine("PeticionSubirTier");
        }
        private IEnumerator PeticionSubirTier()
        {
            PeticionEdificio peticionEdificio = new PeticionEdificio(PETICION_EDIFICIO_ACCION.FINISH_UPGRADE, modelo.Id, false);

            // false means unpaid, so the collection clock is set to when the upgrade was due to
            // end, not to now.
            SubirTierSinNotificar(false);

            yield return StartCoroutine(peticionEdificio.WaitEjecucion());

            if (!peticionEdificio.resultadoOk)
            {
                Debug.Log("Fallo en el envio de la peticion para finalizar la subida de tier del edificio");
                AudioCollection._instance.Play("gui_error");
                InicializacionGestion.GetInstance().ReiniciarEscena();
                yield break;
            }
            UILabel textoDebugPeticion = GameObject.Find("TextoDebugPeticion").GetComponent<UILabel>();
            textoDebugPeticion.text = "FINISH_UPGRADE edificio " + modelo.Id + " debugServer: " + peticionEdificio.debugServer;

            textoDebugPeticion.text += "\nLOCAL nivel ciudad: " + Usuario.GetInstance().Nivel;
            
            //cancelar el creado anteriormente
            CancelarRecordatorio();
        }

        /// <summary>
        /// Applies the end of an upgrade locally and sends no request of its own; callers send it.
        /// A null model or player is logged to analytics and skipped instead of throwing.
        /// </summary>
        private void SubirTierSinNotificar(bool pagando)
        {
            Debug.Log("SubirTierSinNotificar");
            if (modelo == null)
            {
                AnalyticsApi.GetInstance().RegistrarError("NullReferenceException al acceder al modelo del edificio al subir de tier el edificio sin notificar, pagando=" + pagando);
                return;
            }

            modelo.EnDesarrollo = false;
            if (pagando)
            {
                // After a paid completion, resource collection starts again at now.
                modelo.fechaUltimaObtencionRecursos = GameConfig.GetFechaActual();
            }
            else
            {
                // After an unpaid completion, collection counts from the scheduled end. For
                // example, a start at time t with a tier time of 3600 s gives t + 3600 s. No bonus
                // factor is applied here.
                if (modelo.TiempoSubirTier != null)
                {
                    float tiempoSubirTier = 0;
                    // At or past the last tier, the last time entry is used and the case is
                    // logged.
                    if (modelo.tier >= modelo.TiempoSubirTier.Length)
                    {
                        AnalyticsApi.GetInstance().RegistrarError("IndexOutOfRangeException al acceder a TiempoSubirTier en SubirTierSinNotificar a nivel maximo");
                        tiempoSubirTier = modelo.TiempoSubirTier[modelo.TiempoSubirTier.Length - 1];
                    }
                    else
                    {
                        tiempoSubirTier = modelo.TiempoSubirTier[modelo.tier];
                    }
                    modelo.fechaUltimaObtencionRecursos = modelo.fechaInicioDesarrollo.AddSeconds(tiempoSubirTier);
                }
                else
                {
                    AnalyticsApi.GetInstance().RegistrarError("NullReferenceException al acceder a TiempoSubirTier en SubirTierSinNotificar");
                    modelo.fechaUltimaObtencionRecursos = GameConfig.GetFechaActual();
                }
            }

            
            // The player's building tier and the statistics are updated only while a time entry
            // exists for the current tier. Both calls are skipped for a model at or past the last
            // entry.
            if (modelo.TiempoSubirTier != null && modelo.tier < modelo.TiempoSubirTier.Length)
            {
                if (jugador == null)
                {
                    AnalyticsApi.GetInstance().RegistrarError("NullReferenceException al acceder a JugadorControlador en SubirTierSinNotificar");
                }
                else
                {
                    jugador.SubirTierEdificio(modelo.Id);
                    estadisticas.Estadisticas.AddEdificioSubido(modelo);
                }
            }

            // The view and popups are refreshed in every case, including at max tier.
            vista.RefrescaAspecto();
            vista.OnEdificioCambiado();
            RefrescarPopup(modelo);
        }

        /// <summary>
        /// Gem payment entry point. It is the confirmation callback and also the retry callback of
        /// ComprarGemasNecesarias. A false result does nothing. While the building is upgrading,
        /// the price is the tier's premium price scaled by the remaining fraction; when it is not,
        /// the full price buys the tier outright.
        /// </summary>
        public void Pagar(bool result)
        {
            if (result)
            {
                int costeFinal = modelo.MonedasPremiumSubirTier[modelo.tier];
                if (modelo.EnDesarrollo)
                {
                    //calcular coste restante para terminar el trabajo
                    DateTime fechaFin = modelo.fechaInicioDesarrollo.AddSeconds(modelo.TiempoSubirTier[modelo.tier] * GeneralConfig.GetFactorBonusDuracionMejora());
                    // Like the cancel refund and the popup price, this end date applies
                    // GetFactorBonusDuracionMejora, so the charged gems match the popup price.
                    float porcentajeRestante = MathExtra.PorcentajeTiempoRestante(modelo.fechaInicioDesarrollo, fechaFin, GameConfig.GetFechaActual());
                    // Rounds up, so for example 30 gems with 0.41 left gives 12.3, charged as 13.
                    costeFinal = Mathf.CeilToInt(costeFinal * porcentajeRestante);
                }

                // Without enough gems, the purchase flow is offered for the needed amount. It
                // calls Pagar again afterwards, which recomputes the price.
                if (Usuario.GetInstance().MonedasPremium < costeFinal)
                {
                    // no hay suficientes gemas y nos ofrecemos para comprarlas
                    GestionPeticionesComprar.Instancia.ComprarGemasNecesarias(costeFinal, Pagar);
                    return;
                }

                StartCoroutine("PeticionPagar");
            }
        }

        /// <summary>
        /// Carries out the gem payment. The price is recomputed at this moment, so it can differ
        /// from the amount Pagar checked a moment earlier.
        /// </summary>
        private IEnumerator PeticionPagar()
        {
            // Captured before SubirTierSinNotificar clears EnDesarrollo. It selects ACEL_UPGRADE
            // for an accelerated upgrade and FINISH_UPGRADE for an outright purchase, and later
            // chooses the debug text and the analytics event.
            bool enDesarrollo = modelo.EnDesarrollo;
            PETICION_EDIFICIO_ACCION peticionAccion = enDesarrollo ? PETICION_EDIFICIO_ACCION.ACEL_UPGRADE : PETICION_EDIFICIO_ACCION.FINISH_UPGRADE;
            PeticionEdificio peticionEdificio = new PeticionEdificio(peticionAccion, modelo.Id, true);

            //calcular coste restante para terminar el trabajo
            int costeFinal = modelo.MonedasPremiumSubirTier[modelo.tier]; ;
            // Stays 1 for an outright purchase, so the full premium price is charged.
            float porcentajeRestante = 1.0f;
            if (enDesarrollo)
		    {
                DateTime fechaFin = modelo.fechaInicioDesarrollo.AddSeconds(modelo.TiempoSubirTier[modelo.tier] * GeneralConfig.GetFactorBonusDuracionMejora());
                porcentajeRestante = MathExtra.PorcentajeTiempoRestante(modelo.fechaInicioDesarrollo, fechaFin, GameConfig.GetFechaActual());
                // Same end date and rounding up as Pagar.
                costeFinal = Mathf.CeilToInt(costeFinal * porcentajeRestante);
            }

            // Gems are deducted and the timer hidden before the tier is applied. With pagando set
            // to true, collection restarts at now.
            jugador.RestarMonedasPremium(costeFinal);
            progreso.Desactivar();

            SubirTierSinNotificar(true);
            RefrescarPopup(modelo);

            // The purchase is already applied locally; a failed request restarts the scene.
            yield return StartCoroutine(peticionEdificio.WaitEjecucion());

            if (!peticionEdificio.resultadoOk)
            {
                Debug.Log("Fallo en el envio de la peticion para finalizar la subida de tier del edificio");
                AudioCollection._instance.Play("gui_error");
                InicializacionGestion.GetInstance().ReiniciarEscena();
                yield break;
            }

            UILabel textoDebugPeticion = GameObject.Find("TextoDebugPeticion").GetComponent<UILabel>();
            if (enDesarrollo)
            {
                textoDebugPeticion.text = "ACEL_UPGRADE edificio " + modelo.Id + " debugServer: " + peticionEdificio.debugServer;
                textoDebugPeticion.text += "\nLOCAL balance usuario: " + (Usuario.GetInstance().MonedasPremium - costeFinal) + ", porcentaje progreso: " + (porcentajeRestante * 100) + "% , coste total: " + costeFinal;
            }
            else
            {
                textoDebugPeticion.text = "FINISH_UPGRADE con moneda premium edificio " + modelo.Id + " debugServer: " + peticionEdificio.debugServer;
                textoDebugPeticion.text += "\nLOCAL balance usuario: " + (Usuario.GetInstance().MonedasPremium - costeFinal) + ", coste total: " + costeFinal;
            }

            //cancelar el creado anteriormente
            CancelarRecordatorio();

            // Analytics fire only for mines bought outright, tagged by mine type with the gem cost
            // as value. An unknown mine type asserts and sends an empty title.
            if (modelo.TipoMina != EdificioModelo.Mina.NADA && peticionAccion == PETICION_EDIFICIO_ACCION.FINISH_UPGRADE)
            {
                string tituloAnalytics = string.Empty;
                switch (modelo.TipoMina)
                {
                    case EdificioModelo.Mina.MONEDAS:
                        {
                            tituloAnalytics = "Comprar Mina Oro";
                            break;
                        }
                    case EdificioModelo.Mina.PIEDRAS:
                        {
                            tituloAnalytics = "Comprar Mina Piedra";
                            break;
                        }
                    case EdificioModelo.Mina.VIDAS:
                        {
                            tituloAnalytics = "Comprar Fuente Vidas";
                            break;
                        }
                    default:
                        {
                            DebugExtra.ASSERT(false, "EdificioControlador no esta configurado para el tipo de mina " + modelo.TipoMina);
                            break;
                        }
                }
                AnalyticsApi.GetInstance().EventoTrackInGame(tituloAnalytics, costeFinal.ToString());
            }
        }

        /// <summary>
        /// Selection runs as a coroutine because it may have to wait for the popups to load.
        /// </summary>
        public void OnClick()
        {
            Debug.Log("EdificioControlador OnClick");
            StartCoroutine("DoSeleccionar");
        }

        /// <summary>
        /// Looks up the popups on first use, waiting frame by frame for the extra widgets. The
        /// loading popup appears only if they were not loaded when the click arrived.
        /// </summary>
        private IEnumerator DoSeleccionar()
        {
            if (popupEdificio == null)
            {
                bool primeraInicializacion = !InicializacionGestion.GetInstance().WidgetsAdicionalesCargados;
                if (primeraInicializacion)
                {
                    popupEspera.ActivarEspera(Language.Get("GS_LOADING_CITY", "GESTION"));
                }

                while (!InicializacionGestion.GetInstance().WidgetsAdicionalesCargados)
                {
                    yield return null;
                }

                if (primeraInicializacion)
                {
                    popupEspera.Cerrar();
                }

                InicializarReferenciasPopups();
            }

            // During the tutorial, a click on the tutorial's building while its upgrade button is
            // still disabled advances the tutorial and the selection carries on. Any other click
            // during the tutorial is ignored. So is a click while a player popup is open or while
            // the camera counts as moved.
            if (TutorialControlador.Instance.EstaMostrandose && TutorialControlador.Instance.IdEdificioTutorial == modelo.Id && !TutorialControlador.Instance.BotonMejorarHabilitado)
            {
                TutorialControlador.Instance.Continuar();
            }
            else if (TutorialControlador.Instance.EstaMostrandose || jugador.vista.MostrandoPopup || camaraMovimiento.CamaraMovida)
            {
                Debug.Log("CAMARA MOVIDA!");
                yield break;
            }
            // Plays the selection on the view, then opens the popup after the short delay.
            vista.OnEdificioSeleccionado();

            // NOTE: Pequeño delay de tiempo para que la animación de seleccion del edificio (del cual cuelga el widget de progreso o bonus de edificios) se ejecute hasta el final
            // y se puedan detectar correctamente los bonus asociados a dicho wiget de progreso o bonus de edificio
            StartCoroutine("EsperarYMostrarPopup");
        }

        private IEnumerator EsperarYMostrarPopup()
        {
            yield return new WaitForSeconds(SEGUNDOS_HASTA_MOSTRAR_POPUP);

            MostrarPopup();
        }

        /// <summary>
        /// Picks a popup by building Id. The arena and altar popups take no controller. BIBLIOTECA
        /// only logs.
        /// </summary>
        private void MostrarPopup()
        {
            switch (modelo.Id)
            {
                case EdificioModelo.CENTRO_URBANO: //0
                    {
                        popupCentroUrbano.Activar(this);
                        break;
                    }
                case EdificioModelo.BIBLIOTECA: //2
                    {
                        Debug.Log("Mostrar popup biblioteca");
                        break;
                    }
                case EdificioModelo.ARENA: //1
                    {
                        popupArena.Activar();
                        break;
                    }
                case EdificioModelo.CUARTEL: //8
                    {
                        // At TIER_NO_CONSTRUIDO these buildings show the simple popup; once built,
                        // they show their own popup.
                        if (modelo.tier == EdificioModelo.TIER_NO_CONSTRUIDO)
                        {
                            popupEdificioSimple.Activar(this);
                        }
                        else
                        {
                            popupCuartel.Activar(this);
                        }
                        break;
                    }
                case EdificioModelo.LABORATORIO: //9
                    {
                        if (modelo.tier == EdificioModelo.TIER_NO_CONSTRUIDO)
                        {
                            popupEdificioSimple.Activar(this);
                        }
                        else
                        {
                            popupLaboratorio.Activar(this);
                        }
                        break;
                    }
                case EdificioModelo.TEMPLO: //10
                    {
                        if (modelo.tier == EdificioModelo.TIER_NO_CONSTRUIDO)
                        {
                            popupEdificioSimple.Activar(this);
                        }
                        else
                        {
                            popupTemplo.Activar(this);
                        }
                        break;
                    }
                case EdificioModelo.SAQUEOS: //20
                    {
                        if (modelo.tier == EdificioModelo.TIER_NO_CONSTRUIDO)
                        {
                            popupEdificioSimple.Activar(this);
                        }
                        else
                        {
                            popupEdificioSaqueos.Activar(this);
                        }
                        break;
                    }
                case EdificioModelo.ALTAR: //22
                    {
                        popupAltar.Activar();
                        break;
                    }
                case EdificioModelo.CLAN: //21
                    {
                        if (modelo.tier == EdificioModelo.TIER_NO_CONSTRUIDO)
                        {
                            popupEdificioSimple.Activar(this);
                        }
                        else
                        {
                            popupEdificioClan.Activar(this);
                        }
                        break;
                    }
                default:
                    {
                        //recoger recursos de los molinos
                        OnRecogerRecursos();

                        //mostramos el popup especifico para torre o almacen
                        if (modelo.tipoTorre == AlmacenTorres.TIPO_TORRE.TORRE_BASE)
                        {
                            // A base tower always uses the generic popup.
                            popupEdificio.Activar(this);
                        }
                        else
                        {
                            // Specializations are counted for the next tier, tier + 1, capped at
                            // TiempoSubirTier.Length. With 15 entries, tier 3 asks for 4 and tier
                            // 15 asks for 15. A count of 2 picks the two-specialization popup, any
                            // count above 2 the three-specialization popup, and 1 or less the
                            // generic popup.
                            int numEspecializaciones = modelo.tier >= modelo.TiempoSubirTier.Length ? AlmacenTorres._GetNumeroEspecializaciones((int)modelo.tipoTorre, modelo.TiempoSubirTier.Length) : AlmacenTorres._GetNumeroEspecializaciones((int)modelo.tipoTorre, modelo.tier + 1);
                            if (numEspecializaciones > 1)
                            {
                                if (numEspecializaciones == 2)
                                {
                                    popupEdificio2Especializaciones.Activar(this);
                                }
                                else
                                {
                                    popupEdificio3Especializaciones.Activar(this);
                                }
                            }
                            else
                            {
                                popupEdificio.Activar(this);
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// While the tutorial waits for gold collection at a gold mine, the click only clears that
        /// flag and advances the tutorial; no resources are taken. Any other click during the
        /// tutorial does nothing.
        /// </summary>
        public void OnRecogerRecursos()
        {
            Debug.Log("OnRecogerRecursos");
            if (TutorialControlador.Instance.EstaMostrandose && modelo.TipoMina == EdificioModelo.Mina.MONEDAS && TutorialControlador.Instance.RecogerOroPendiente)
            {
                TutorialControlador.Instance.RecogerOroPendiente = false;
                TutorialControlador.Instance.Continuar();
            }
            else if (!TutorialControlador.Instance.EstaMostrandose)
            {
                // Outside the tutorial, the collector returns how many resources were taken, and
                // the view shows that amount only when it is above zero.
                int recogidos = recoleccion.RecogerRecursos();
                if (recogidos > 0)
                {
                    vista.OnRecursosRecogidos(recogidos);
                }
            }
        }

        /// <summary>
        /// Pressing scales the pay button forward with its tween; OnBotonPagarRelease plays the
        /// same tween in reverse.
        /// </summary>
        public void OnBotonPagarPress()
        {
            Debug.Log("OnBotonPagarPress");
            vista.tweenScaleBotonPagar.PlayForward();
            StartCoroutine("DoMostrarPopupPagarGemas");
        }

        /// <summary>
        /// Uses the same lazy popup setup as DoSeleccionar, then opens the gems popup at the
        /// current price and starts the price updates.
        /// </summary>
        private IEnumerator DoMostrarPopupPagarGemas()
        {
            if (popupEdificio == null)
            {
                bool primeraInicializacion = !InicializacionGestion.GetInstance().WidgetsAdicionalesCargados;
                if (primeraInicializacion)
                {
                    popupEspera.ActivarEspera(Language.Get("GS_LOADING_CITY", "GESTION"));
                }

                while (!InicializacionGestion.GetInstance().WidgetsAdicionalesCargados)
                {
                    yield return null;
                }

                if (primeraInicializacion)
                {
                    popupEspera.Cerrar();
                }

                InicializarReferenciasPopups();
            }

            int costeFinal = CalcularPrecioPopupPagarGemas();

            string tituloPagarGemas = Language.Get("GS_ACCELERATE_UPGRADE_TITLE", "GESTION");
            string descripcionPagarGemas = Language.Get("GS_ACCELERATE_UPGRADE_DESCRIPTION", "GESTION");
            // The same price is passed both as the amount and as the gem cost, since here the gems
            // buy time, not resources.
            popupPagarGemas.Activar(costeFinal, costeFinal, tituloPagarGemas, descripcionPagarGemas, OnConfirmacionAcelerarMejora);

            StartCoroutine("RefrescarPopupPagarGemas");
        }

        /// <summary>
        /// Works out the gem price to finish whatever this building is running. A linked
        /// improvement in process takes priority; otherwise the building's own upgrade data is
        /// used. The tier's premium price is scaled by the remaining fraction and rounded up, so
        /// for example 50 gems with 0.1 left gives 5.
        /// </summary>
        private int CalcularPrecioPopupPagarGemas()
        {
            //obtenemos el precio de cara a mostrarlo en el popup de pagar por las gemas necesarias
            int costeFinal = 0;
            // Start and end default to now, but one of the two branches below always overwrites
            // them.
            DateTime fechaInicio = GameConfig.GetFechaActual();
            DateTime fechaFin = GameConfig.GetFechaActual();
            bool obtenerDatosMejora = false;
            int peticionMejoraTipo = AlmacenEdificios._GetPeticionMejoraTipo(modelo.Id);
            if (peticionMejoraTipo >= 0)
            {
                MejoraModelo mejora = AlmacenMejoras._GetMejoraEnProceso((PETICION_MEJORA_TIPO)peticionMejoraTipo);
                if (mejora != null)
                {
                    costeFinal = mejora.MonedasPremiumSubirTier[mejora.tier];
                    fechaInicio = mejora.fechaInicioDesarrollo;
                    // The end date applies the same duration bonus factor as Pagar and the cancel
                    // refund.
                    fechaFin = fechaInicio.AddSeconds(mejora.TiempoSubirTier[mejora.tier] * GeneralConfig.GetFactorBonusDuracionMejora());
                    obtenerDatosMejora = true;
                }
            }
            if(!obtenerDatosMejora)
            {
                 costeFinal = modelo.MonedasPremiumSubirTier[modelo.tier];
                 fechaInicio = modelo.fechaInicioDesarrollo;
                 fechaFin = fechaInicio.AddSeconds(modelo.TiempoSubirTier[modelo.tier] * GeneralConfig.GetFactorBonusDuracionMejora());
            }
            float porcentajeRestante = MathExtra.PorcentajeTiempoRestante(fechaInicio, fechaFin, GameConfig.GetFechaActual());
            int costeFinalActualizado = Mathf.CeilToInt(costeFinal * porcentajeRestante);

            return costeFinalActualizado;
        }

        /// <summary>
        /// Updates the price once a second while the gems popup is open. Negative prices are shown
        /// as 0, and at 0 the popup closes and the loop ends.
        /// </summary>
        private IEnumerator RefrescarPopupPagarGemas()
        {
            while (popupPagarGemas.EstaMostrandose)
            {
                int costeFinalActualizado = CalcularPrecioPopupPagarGemas();
                if (costeFinalActualizado <= 0)
                {
                    costeFinalActualizado = 0;
                }

                popupPagarGemas.ActualizarPrecio(costeFinalActualizado);

                if (costeFinalActualizado <= 0)
                {
                    popupPagarGemas.Cerrar();
                    yield break;
                }

                yield return new WaitForSeconds(1.0f);
            }
        }

        public void OnBotonPagarRelease()
        {
            Debug.Log("OnBotonPagarRelease");
            vista.tweenScaleBotonPagar.PlayReverse();
        }

        /// <summary>
        /// Closes the popup first. An improvement in process is paid through MejoraControlador with
        /// this controller; otherwise Pagar(true) runs, which computes the price itself.
        /// </summary>
        void OnConfirmacionAcelerarMejora(int gemas)
        {
            //cerramos el popup
            popupPagarGemas.Cerrar();

            //comprobamos si estamos acelerando una mejora comun o un desarrollo inicial del edificio
            int peticionMejoraTipo = AlmacenEdificios._GetPeticionMejoraTipo(modelo.Id);
            if (peticionMejoraTipo >= 0)
            {
                MejoraModelo mejora = AlmacenMejoras._GetMejoraEnProceso((PETICION_MEJORA_TIPO)peticionMejoraTipo);
                if (mejora != null)
                {
                    MejoraControlador.Pagar(mejora, this);
                    return;
                }
            }
            // si no se estaba acelerando una mejora comun, se estaba acelerando un desarrollo inicial del edificio
            Pagar(true);
        }

        /// <summary>
        /// Static refresh after a model change. Before the popups are looked up, it looks them up
        /// if the extra widgets are loaded and returns otherwise.
        /// </summary>
        public static void RefrescarPopup(EdificioModelo modelo)
        {
            //si es null significa que estamos en los niveles iniciales antes de que se cargue el resto de los widgets adicionales
            //hacemos el lazy loading de los popups tambien
            if (popupEdificio == null)
            {
                if (InicializacionGestion.GetInstance().WidgetsAdicionalesCargados)
                {
                    InicializarReferenciasPopups();
                }
                else
                {
                    return;
                }
            }

            // Ids that can be unbuilt refresh both the simple popup and their own, since either
            // one may be open. ARENA and ALTAR have no case here and go through the default
            // branch.
            switch (modelo.Id)
            {    
                case EdificioModelo.CENTRO_URBANO: //0
                    {
                        popupCentroUrbano.RefrescaAspecto();
                        break;
                    }
                case EdificioModelo.BIBLIOTECA: //2
                    {
                        Debug.Log("Mostrar popup biblioteca");
                        break;
                    }
                case EdificioModelo.CUARTEL: //8
                    {
                        popupEdificioSimple.RefrescaAspecto();
                        popupCuartel.RefrescaAspecto();
                        break;
                    }
                case EdificioModelo.LABORATORIO: //9
                    {
                        popupEdificioSimple.RefrescaAspecto();
                        popupLaboratorio.RefrescaAspecto();
                        break;
                    }
                case EdificioModelo.TEMPLO: //10
                    {
                        popupEdificioSimple.RefrescaAspecto();
                        popupTemplo.RefrescaAspecto();
                        break;
                    }
                case EdificioModelo.SAQUEOS: //20
                    {
                        popupEdificioSimple.RefrescaAspecto();
                        popupEdificioSaqueos.RefrescaAspecto();
                        break;
                    }
                case EdificioModelo.CLAN: //21
                    {
                        popupEdificioSimple.RefrescaAspecto();
                        popupEdificioClan.RefrescaAspecto();
                        break;
                    }
                default:
                    {
                        //mostramos el popup especifico para torre o almacen?
                        if (modelo.tipoTorre == AlmacenTorres.TIPO_TORRE.TORRE_BASE)
                        {
                            popupEdificio.RefrescaAspecto();
                        }
                        else
                        {
                            //casuistica de que cambiemos el nivel del edificio para mostrar menos especializaciones (e.d a torre nivel 15)
                            int numEspecializaciones = modelo.tier >= modelo.TiempoSubirTier.Length ? AlmacenTorres._GetNumeroEspecializaciones((int)modelo.tipoTorre, modelo.TiempoSubirTier.Length) : AlmacenTorres._GetNumeroEspecializaciones((int)modelo.tipoTorre, modelo.tier + 1);
                            // The specialization count is taken for the next tier, capped as in
                            // MostrarPopup.
                            if (numEspecializaciones > 1)
                            {
                                //si el otro popup estaba viendose tambien hay que cerrarlo
                                if (popupEdificio.EstaMostrandose)
                                {
                                    popupEdificio.Cerrar();

                                    if (numEspecializaciones == 2)
                                    {
                                        popupEdificio2Especializaciones.Activar(EdificioControlador.edificios[modelo.Id]);
                                    }
                                    else
                                    {
                                        popupEdificio3Especializaciones.Activar(EdificioControlador.edificios[modelo.Id]);
                                    }
                                }
                                else
                                {
                                    if (numEspecializaciones == 2)
                                    {
                                        popupEdificio2Especializaciones.RefrescaAspecto();
                                    }
                                    else
                                    {
                                        popupEdificio3Especializaciones.RefrescaAspecto();
                                    }
                                }
                            }
                            else
                            {
                                // With one specialization or none, only the generic popup is
                                // refreshed.
                                popupEdificio.RefrescaAspecto();
                            }
                        }
                        break;
                    }
            }
        }
    }
}
