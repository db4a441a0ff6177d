/*
 * Shows and hides the upgrade popup for a building and decides which of its child widgets appear.
 * Activar stores the EdificioControlador, blocks clicks behind the popup, pushes Desactivar onto
 * the back-button stack, freezes camera movement and plays the tween forward, then RefrescaAspecto
 * fills the widgets from the building model. RefrescaAspecto picks one of five states: top tier
 * reached, upgrade in progress (WidgetEnConstruccion), upgrade blocked by an unmet requirement
 * (WidgetExplicacionRequisitoMejorar), upgrade available (WidgetMejorar), or pay instead of
 * upgrading (WidgetMejorarPagando). Desactivar undoes Activar, and the panel is switched off only
 * when the reverse tween reaches OnPopupTweenFinished. Subclasses override Start and
 * RefrescaAspecto and call the base versions.
 */
using UnityEngine;
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
    public class PopupConstruccion : zaltanix.util.MonoBehaviour
    {    
        /// <summary>
        /// Root of the visible content; turned on in Activar and turned off again only from
        /// OnPopupTweenFinished once the popup is closing.
        /// </summary>
        public GameObject oContenedor;
        /// <summary>
        /// Played forward in Activar and in reverse in Desactivar.
        /// </summary>
        public TweenPosition tween;
        public WidgetDatosGenerales datosGenerales;
        public UISprite edificioActual;
        public WidgetMejorar mejorar;                                
        public WidgetEnConstruccion enConstruccion;
        public WidgetMejorarPagando mejorarPagando;
        public PopupConfirmacion confirmacion;                                            
        /// <summary>
        /// Click blocker behind the popup; its active state also marks the popup as open, which
        /// OnPopupTweenFinished uses to tell opening from closing.
        /// </summary>
        public UIWidget bloqueoClicks;
        public WidgetExplicacionRequisitoMejorar explicacionRequisitoMejorar;

        //lbl
        public UILabel tituloMejorar;

        /// <summary>
        /// Cached on the first read of CentroUrbano; building 0 is the one whose tier gates
        /// upgrades in RefrescaAspecto.
        /// </summary>
        private EdificioModelo centroUrbano;
        public EdificioModelo CentroUrbano
        {
            get
            {
                // The store is queried only while the cache is null, so later reads return the
                // same model instance.
                if (centroUrbano == null)
                {
                    centroUrbano = AlmacenEdificios._GetEdificio(0);
                }
                return centroUrbano;
            }
        }
        
        /// <summary>
        /// Set by Activar; while it is null RefrescaAspecto returns without doing anything.
        /// </summary>
        protected EdificioControlador edificio;
        public EdificioControlador Edificio
        {
            get { return edificio; }
        }
        
        /// <summary>
        /// True between Activar and Desactivar; PopupEdificioSimple reads it to decide whether to
        /// redirect to a dedicated popup.
        /// </summary>
        private bool estaMostrandose;
        public bool EstaMostrandose
        {
            get { return estaMostrandose; }
        }
        
        private UIPanel panel;

        /// <summary>
        /// Looked up by name together with jugador on the first Activar; Desactivar uses both, so
        /// it must not run before Activar has run once.
        /// </summary>
        private CamaraMovimiento camaraMovimiento;

        private JugadorControlador jugador;

        public virtual void Start()
        {            
            tituloMejorar.text = Language.Get("GS_UPGRADE", "GESTION");            

            // Panel and content start hidden so nothing shows until Activar.
            panel = GetComponent<UIPanel>();
            panel.enabled = false;
            oContenedor.SetActive(false);
        }
        
        public virtual void Activar(EdificioControlador controlador)
        {   
            estaMostrandose = true;            
            panel.enabled = true;

            // The blocker's four anchors are tied once, on the first Activar, to the scene object
            // named RootNGUI; later calls skip the Find.
            if (bloqueoClicks.bottomAnchor.target == null)
            {
                Transform anchor = GameObject.Find("RootNGUI").transform;
                bloqueoClicks.bottomAnchor.target = anchor;
                bloqueoClicks.topAnchor.target = anchor;
                bloqueoClicks.leftAnchor.target = anchor;
                bloqueoClicks.rightAnchor.target = anchor;
            }
            bloqueoClicks.cachedGameObject.SetActive(true);
            
            oContenedor.SetActive(true);
            
            // Registers Desactivar so the back button can close this popup; Cerrar removes this
            // entry when the popup is closed from code.
            GestionBotonAtras.Instance.Apilar(Desactivar);

            // Only jugador is tested, so both lookups happen together and only once.
            if (jugador == null)
            {
                jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
                camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<CamaraMovimiento>();
            }

            jugador.vista.OnPopupMostrado();

            // Pauses camera movement while the popup is open; Desactivar sends OnEnable back only
            // when no popup is left showing.
            camaraMovimiento.SendMessage("OnDisable");

            // edificio must be set before RefrescaAspecto, which returns early while it is null.
            edificio = controlador;

            tween.PlayForward();

            RefrescaAspecto();
        }
        
        public virtual void RefrescaAspecto()
        {
            if (edificio == null)
            {
                return;
            }
            
            EdificioModelo modelo = edificio.modelo;
                        
            datosGenerales.Activar(modelo);
            
            //aspecto
            if (modelo.Id == 20) // PORQUE EN EL CASO DE SAQUEOS SIEMPRE TIENE QUE SER EL SPRITE 1
            {
                edificioActual.spriteName = AlmacenEdificios._GetSpriteEdificioNGUI(modelo.Id, 1);
            }
            else
            {
                edificioActual.spriteName = AlmacenEdificios._GetSpriteEdificioNGUI(modelo.Id, modelo.tier);
            }
            edificioActual.MakePixelPerfect();
                            
            //widget mejorar            
            int[] precioSubirTier = modelo.MonedasSubirTier;
            int[] maximoRecursoEdificio = modelo.MaximoMonedaTier;
            int recurso = Usuario.GetInstance().Monedas;
            
            // Coins are the default currency; when MonedasSubirTier is null, the price table,
            // maximum table, player amount, explanation key and icon all switch to their stone
            // versions.
            string explicacion = "GS_GOLD_REQUISITE_EXPLANATION";
            string iconoRecurso = "icono_moneda";
            
            if (precioSubirTier == null)
            {
                precioSubirTier = modelo.PiedrasSubirTier;
                maximoRecursoEdificio = modelo.MaximoPiedrasTier;
                recurso = Usuario.GetInstance().Piedras;
                
                explicacion = "GS_STONE_REQUISITE_EXPLANATION";
                iconoRecurso = "icono_piedra";
            }
            
            // For example, with a price table {100, 250}, tier 1 gives 250 and tier 2 gives -1.
            int precioProximaMejora = precioSubirTier.Length > modelo.tier ? precioSubirTier[modelo.tier] : -1; //Si es mayor significa que no tiene mas mejoras
            
            // Top tier: all action widgets are hidden and only the explanation shows;
            // precioProximaMejora is -1 here, which WidgetExplicacionRequisitoMejorar treats as no
            // price.
            if (modelo.tier >= precioSubirTier.Length)
            {
                mejorar.Desactivar();
                enConstruccion.Desactivar();
                mejorarPagando.Desactivar();
                
                string explicacionMaximoTier = Language.Get("GS_MAXIMUM_TIER_EXPLANATION", "GESTION");
                                        
                explicacionRequisitoMejorar.Activar(explicacionMaximoTier, precioProximaMejora, iconoRecurso);
            }
            else if (precioProximaMejora >= 0) //Si tiene un siguiente tier
            {
                if (modelo.EnDesarrollo) //Si esta en desarrollo
                {
                    // Desactivar is passed as the close callback so tutorial steps inside the
                    // in-progress widget can close this popup.
                    enConstruccion.ActivarEdificio(modelo, Cancelar, Pagar, Desactivar);
                    mejorar.Desactivar();

                    explicacionRequisitoMejorar.Desactivar();
                }
                else
                {
                    // Requirements are checked in a fixed order and only the first unmet one is
                    // explained: urban-centre tier, the buildings requirement, city level,
                    // research running for this building, then the limit of three buildings in
                    // development. Each array is indexed by the current tier, so
                    // RequisitoNivelCiudad[2] = 5 blocks a tier-2 building while the player level
                    // is 4.
                    if (modelo.RequisitoTierCentroUrbano != null && modelo.RequisitoTierCentroUrbano[modelo.tier] > CentroUrbano.tier)
                    {                        
                        string explicacionCentroUrbano = string.Format(Language.Get("GS_URBAN_CENTER_REQUISITE_EXPLANATION", "GESTION"),
                                                                       modelo.RequisitoTierCentroUrbano[modelo.tier]);
                                                                       
                        explicacionRequisitoMejorar.Activar(explicacionCentroUrbano, precioProximaMejora, iconoRecurso);
                        mejorar.Desactivar();
                    }
                    else if (modelo.RequisitoEdificiosTierX != null && modelo.RequisitoEdificiosTierX[modelo.tier] > Usuario.GetInstance().CalcularEdificiosTier(modelo.RequisitoEdificiosX[modelo.tier]))
                    {
                        string explicacionRequisitoEdificio = string.Format(Language.Get("GS_BUILDINGS_REQUISITE_EXPLANATION", "GESTION"),
                                                                        modelo.RequisitoEdificiosTierX[modelo.tier], modelo.RequisitoEdificiosX[modelo.tier]);
                                                                        
                        explicacionRequisitoMejorar.Activar(explicacionRequisitoEdificio, precioProximaMejora, iconoRecurso);
                        mejorar.Desactivar();
                    }
                    else if (modelo.RequisitoNivelCiudad != null && modelo.RequisitoNivelCiudad[modelo.tier] > Usuario.GetInstance().Nivel)
                    {
                        string explicacionNivelCiudad = string.Format(Language.Get("GS_CITY_LEVEL_REQUISITE_EXPLANATION", "GESTION"),
                                                                        modelo.RequisitoNivelCiudad[modelo.tier]);
                                                                        
                        explicacionRequisitoMejorar.Activar(explicacionNivelCiudad, precioProximaMejora, iconoRecurso);
                        mejorar.Desactivar();
                    }
                    else if (AlmacenEdificios._GetPeticionMejoraTipo(modelo.Id) >= 0 && 
                        AlmacenMejoras._GetMejoraEnProceso((PETICION_MEJORA_TIPO) AlmacenEdificios._GetPeticionMejoraTipo(modelo.Id)) != null)
                    {
                        // Reached when the building maps to a research type (a non-negative value)
                        // and that research is in progress.
                        string explicacionInvestigandoEdificio = Language.Get("GS_ONGOING_RESEARCH_EXPLANATION", "GESTION");
                        
                        explicacionRequisitoMejorar.Activar(explicacionInvestigandoEdificio, precioProximaMejora, iconoRecurso);
                        mejorar.Desactivar();
                    }
                    else if (AlmacenEdificios._GetNumeroEdificiosEnDesarrollo() >= 3)
                    {
                        // The same limit of 3 used in the check is the number shown in the
                        // message.
                        string explicacionMaximoEdificiosEnDesarrollo = string.Format(Language.Get("GS_MAXIMUM_BUILDINGS_IN_PROGRESS_EXPLANATION", "GESTION"),
                                                                              3);
                                                                              
                        explicacionRequisitoMejorar.Activar(explicacionMaximoEdificiosEnDesarrollo, precioProximaMejora, iconoRecurso);
                        mejorar.Desactivar();
                    }
                    else
                    {
                        explicacionRequisitoMejorar.Desactivar();
                        
                        // Only this branch offers the upgrade, with Construir as its callback.
                        mejorar.ActivarEdificio(modelo, Construir);
                    }
                    
                    enConstruccion.Desactivar();
                }
                
                mejorarPagando.Desactivar();
            }
            else //Si no tiene mas tier
            {
                mejorar.Desactivar();
                enConstruccion.Desactivar();
                                
                // Reached when the tier is still inside the table but its price is negative; for
                // example, table {100, -1} at tier 1 offers paying instead of upgrading.
                mejorarPagando.ActivarEdificio(modelo, Pagar);
                explicacionRequisitoMejorar.Desactivar();
            }
        }
        
        protected virtual void Desactivar()
        {
            // During the tutorial for this same building, closing advances the tutorial when the
            // close button is allowed, or steps it back when the upgrade button or a unit step is
            // active.
            if (TutorialControlador.Instance.EstaMostrandose && TutorialControlador.Instance.IdEdificioTutorial == edificio.modelo.Id)
            {
                if (TutorialControlador.Instance.BotonCerrarHabilitado)
                {
                    TutorialControlador.Instance.Continuar();
                }
                else if (TutorialControlador.Instance.BotonMejorarHabilitado || TutorialControlador.Instance.IdUnidadTutorial >= 0)
                {
                    TutorialControlador.Instance.Retroceder();
                }
            }                                           
            
            //Si esta mostrando la cuenta atras debemos de pararla
            enConstruccion.PararCuentaAtras();
            
            // Si tiene animaciones hay que pararla sino el popup no se ordena bien
            mejorar.PararAnimacion();
            
            // The blocker is hidden before the reverse tween starts, so OnPopupTweenFinished sees
            // the popup as closing when the tween ends.
            bloqueoClicks.cachedGameObject.SetActive(false);
            
            tween.PlayReverse();
            
            estaMostrandose = false;

            jugador.vista.OnPopupOcultado();

            // Camera movement comes back only when the player view reports no popup open, so
            // closing one of several open popups keeps the camera frozen.
            if (!jugador.vista.MostrandoPopup)
            {
                camaraMovimiento.SendMessage("OnEnable");
            }
        }

        public void Cerrar()
        {
            Debug.Log("Cerrar");            
            // Pops the back-button entry pushed in Activar before hiding, so the stack does not
            // keep a handler for a closed popup.
            GestionBotonAtras.Instance.Desapilar();
            Desactivar();
        }
        
        public void Construir ()
        {
            //Primero recolectamos los recursos en caso de que tengamos suficientes
            edificio.recoleccion.RecogerRecursos();          
                        
            // The timestamp is reset after collecting, so the next collection counts from the
            // moment the upgrade starts.
            edificio.modelo.fechaUltimaObtencionRecursos = GameConfig.GetFechaActual();
            
            //Y empezamos la mejora
            edificio.IniciarSubidaTier();
        }
        
        public void Cancelar()
        {
            string titulo = Language.Get("GS_CANCEL_UPGRADE_CONFIRMATION_TITLE", "GESTION");
            // Passing "{0}" as the second argument writes the placeholder back into mensaje,
            // leaving it for the confirmation popup, which also receives the development start
            // date and duration.
            string mensaje = string.Format(Language.Get("GS_CANCEL_UPGRADE_CONFIRMATION_EXPLANATION", "GESTION"), datosGenerales.titulo.text, "{0}");
                                     
            // The current tier's entry is the same duration WidgetEnConstruccion counts down.
            float duracionDesarrollo = edificio.modelo.TiempoSubirTier[edificio.modelo.tier];
            confirmacion.Activar(titulo, mensaje, DoCancelar, null, edificio.modelo.fechaInicioDesarrollo, duracionDesarrollo);
        }
        
        private void DoCancelar()
        {            
            edificio.CancelarSubidaTier();
        }
        
        public void Pagar()
        {
            edificio.Pagar(true);
        }
        
        /// <summary>
        /// Runs when a tween ends; the panel and content are turned off only after the reverse
        /// tween (blocker already hidden by Desactivar), so the closing animation stays visible
        /// until it finishes.
        /// </summary>
        public void OnPopupTweenFinished()
        {
            if (!bloqueoClicks.cachedGameObject.activeSelf)
            {
                panel.enabled = false;
                oContenedor.SetActive(false);
            }
        }
    }
}
