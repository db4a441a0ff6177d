using System.Collections;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gameplay;
using zaltanix.util;
using UnityEngine;
using System.Collections.Generic;

namespace zaltanix.osiris.gestion
{
    /// <summary>
    /// Clase que engloba toda la lógica para el modo Jugador.
    /// </summary>
	public class JugadorControlador : zaltanix.util.MonoBehaviour
	{	
        // Vista asociada al controlador.
        public JugadorVista vista;
        public BarraLateralChat chat;
        public PopupEspera popupEspera;
        public PopupRegistroDefensa popupRegistroDefensa;
        public RetosController retosController;
        // Por ahora static para no tener que asignarlo en cada prefab (no es un singleton).
        public static JugadorControlador instancia;
	
        // Popups.
	    private PopupArena popupArena;
        private PopupLogros popupLogros;
        private PopupMision popupMision;
        private PopupOpciones popupOpciones;
        private PopupRanking popupRanking;
        private PopupTiendaGeneral popupTiendaGeneral;
        private PopupTiendaGemas popupTiendaGemas;
        private PopupTiendaOro popupTiendaOro;
        private PopupTiendaPiedra popupTiendaPiedra;
        private PopupTiendaVidas popupTiendaVidas;
        private PopupCambiarSkin popupCambiarSkin;
        private PopupReto popupReto;
        private PopupTiendaConsumibles popupTiendaConsumibles;
        private PopupCampaign popupCampaign;
		
        /// <summary>
        /// Al activarse el controlador se almacena en instancia.
        /// </summary>
		private void OnEnable() 
        {
            // Any enabled instance overwrites the static field, so with two enabled controllers
            // the last one enabled wins, and other classes reach this controller through it.
            instancia = this;	
		}
		
        /// <summary>
        /// Al desactivarse el controlador se limpia instancia.
        /// </summary>
		private void OnDisable() 
        {	
			// The field is cleared on disable, so callers that use instancia outside the city
			// screen must expect null.
			instancia = null;	
		}
        
        /// <summary>
        /// Se aumenta en uno el tier del edificio que se pase como parámetro.
        /// </summary>
        public void SubirTierEdificio(int id)
        {
            EdificioModelo edificio = AlmacenEdificios._GetEdificio(id);
            // The tier is raised before the level check, so EsNivelSuperior is evaluated with the
            // new tier already in place.
            ++edificio.tier;

            // Se eleva el nivel de ciudad si procede.
            if (Usuario.GetInstance().EsNivelSuperior())
            {
                // Nivel is read after the check, so the level sent to analytics is the one reached
                // by this upgrade.
                AnalyticsApi.GetInstance().EventoTrackNivel(Usuario.GetInstance().Nivel);
                // The level-up animation plays only when the check passes; the view is refreshed
                // afterwards in either case.
                vista.AnimarSubidaNivelCiudad();
            }
            
            // Se refresca la vista.
            vista.RefrescaAspecto();

            // Se comprueba si hay tutoriales terminados.
            TutorialControlador.Instance.ComprobarTutorialDefensaSaqueo();
        }

        /// <summary>
        /// Se aumenta en uno el tier de la mejora del edificio que se pase como parámetro.
        /// </summary>
        public void SubirTierMejora(int id)
        {
            MejoraModelo mejora = AlmacenMejoras._GetMejora(id);
            // The tier is raised before the level check, for the same reason as for buildings.
            ++mejora.tier;

            // Se eleva el nivel de ciudad si procede.
            if (Usuario.GetInstance().EsNivelSuperior())
            {
                // The level sent to analytics is read after the check, so it is the newly reached
                // level.
                AnalyticsApi.GetInstance().EventoTrackNivel(Usuario.GetInstance().Nivel);
                vista.AnimarSubidaNivelCiudad();
            }

            // Se refresca la vista.
            vista.RefrescaAspecto();

            // Se comprueba si hay tutoriales terminados.
            TutorialControlador.Instance.ComprobarTutorialDefensaSaqueo();
        }

        /// <summary>
        /// Se quitan al jugador las monedas que se pasen como parámetro.
        /// </summary>
        public void RestarMonedas(int cantidad)
        {
            // The assert states the precondition but does not clamp, since the subtraction below
            // runs right after it. For example, 50 coins minus 30 leaves 20, and keeping the
            // amount within the balance is the caller's job.
            DebugExtra.ASSERT(cantidad <= Usuario.GetInstance().Monedas, "No se pueden quitar a un jugador más monedas de las que tiene");
            Usuario.GetInstance().Monedas -= cantidad;
            vista.RefrescaAspecto();
        }

        /// <summary>
        /// Se quitan al jugador las piedras que se pasen como parámetro.
        /// </summary>
        public void RestarPiedras(int cantidad)
        {
            // The caller must keep the amount within the current stone balance, because the
            // subtraction below is not clamped.
            DebugExtra.ASSERT(cantidad <= Usuario.GetInstance().Piedras, "No se pueden quitar a un jugador más piedras de las que tiene");
            Usuario.GetInstance().Piedras -= cantidad;
            vista.RefrescaAspecto();
        }

        /// <summary>
        /// Se quitan al jugador las monedasPremium que se pasen como parámetro.
        /// </summary>
        public void RestarMonedasPremium(int cantidad)
        {
            // The caller must keep the amount within the current gem balance, because the
            // subtraction below is not clamped.
            DebugExtra.ASSERT(cantidad <= Usuario.GetInstance().MonedasPremium, "No se pueden quitar a un jugador más monedas de las que tiene");
            Usuario.GetInstance().MonedasPremium -= cantidad;
            vista.RefrescaAspecto();
        }

        /// <summary>
        /// Se quitan al jugador las vidas que se pasen como parámetro.
        /// </summary>
        public void RestarVidas(int cantidad)
        {
            // The caller must keep the amount within the current life count, because the
            // subtraction below is not clamped.
            DebugExtra.ASSERT(cantidad <= Usuario.GetInstance().Vidas, "No se pueden quitar a un jugador más vidas de las que tiene");
            Usuario.GetInstance().Vidas -= cantidad;
            vista.RefrescaAspecto();
        }

        /// <summary>
        /// Se suman al jugador las monedas que se pasen como parámetro.
        /// </summary>
        public void SumarMonedas(int cantidad)
        {
            // The public Sumar methods add and then refresh once. Use the SinRefresco variant when
            // several resources change together, and refresh at the end.
            SumarMonedasSinRefresco(cantidad);
            vista.RefrescaAspecto();
        }

        /// <summary>
        /// This adds without refreshing the view, so the caller must call vista.RefrescaAspecto
        /// afterwards or the displayed coins fall behind. No check is made on the sign, so a
        /// negative amount subtracts with no assert.
        /// </summary>
        public void SumarMonedasSinRefresco(int cantidad)
                        {
            Usuario.GetInstance().Monedas += cantidad;
        }

        /// <summary>
        /// Se suman al jugador las piedras que se pasen como parámetro.
        /// </summary>
        public void SumarPiedras(int cantidad)
        {
            SumarPiedrasSinRefresco(cantidad);
            vista.RefrescaAspecto();
        }

        /// <summary>
        /// This adds stones without refreshing the view. The caller refreshes afterwards, for
        /// example after a batch of rewards.
        /// </summary>
        public void SumarPiedrasSinRefresco(int cantidad)
        {
            Usuario.GetInstance().Piedras += cantidad;
        }

        /// <summary>
        /// Se suman al jugador las monedasPremium que se pasen como parámetro.
        /// </summary>
        public void SumarMonedasPremium(int cantidad)
        {
            SumarMonedasPremiumSinRefresco(cantidad);
            vista.RefrescaAspecto();
        }

        /// <summary>
        /// This adds gems without refreshing the view. The caller refreshes afterwards.
        /// </summary>
        public void SumarMonedasPremiumSinRefresco(int cantidad)
        {
            Usuario.GetInstance().MonedasPremium += cantidad;
        }

        /// <summary>
        /// Se suman al jugador las vidas que se pasen como parámetro.
        /// </summary>
        public void SumarVidas(int cantidad)
        {
            SumarVidasSinRefresco(cantidad);
            vista.RefrescaAspecto();
        }

        /// <summary>
        /// This adds lives without refreshing the view. The caller refreshes afterwards.
        /// </summary>
        public void SumarVidasSinRefresco(int cantidad)
        {
            Usuario.GetInstance().Vidas += cantidad;
        }

        /// <summary>
        /// Carga el mapa de la campaña indicada.
        /// </summary>
        public void MostrarCampanya(int idCampaign)
        {
            // The preference is written on every call, including the tutorial path below that
            // returns without loading a map.
            PlayerPrefs.SetFloat("last_version_campaign", 3.1f);
            Debug.Log("MostrarCampanya");

            // While a tutorial is showing, no map is ever loaded from here. The tutorial advances
            // only if its current step points at the campaign button, and otherwise the tap is
            // ignored.
            if (TutorialControlador.Instance.EstaMostrandose)
            {
                if(TutorialControlador.Instance.BotonCampanyaIndicado)
                {
                    TutorialControlador.Instance.Continuar();
                }
                return;   
            }
            switch (idCampaign) 
            {
                // The default label shares the case 1 branch, so any id other than 2, including 0
                // or a negative id, loads the first campaign map.
                default:
                case 1:
                    WidgetCargando.GetInstance().CargarEscenaNombre("MapaCampaign", "GS_UNROLLING_MAP");
                    break;
                case 2:
                    WidgetCargando.GetInstance().CargarEscenaNombre("MapaCampaign2", "GS_UNROLLING_MAP");
                    break;
            }
        }

        /// <summary>
        /// Inicializa referencias con las instancias de los popups en la escena.
        /// </summary>
        private void InicializarReferenciasPopups()
        {
            // GameObject.Find only finds active objects whose names match exactly. If a popup is
            // inactive or renamed, Find returns null and GetComponent throws, which leaves the
            // remaining references unset. Call this only after WidgetsAdicionalesCargados is true.
            popupArena = GameObject.Find("PopupArena").GetComponent<PopupArena>();
            popupLogros = GameObject.Find("PopupLogros").GetComponent<PopupLogros>();
            popupMision = GameObject.Find("PopupMision").GetComponent<PopupMision>();
            popupOpciones = GameObject.Find("PopupOpciones").GetComponent<PopupOpciones>();
            popupRanking = GameObject.Find("PopupRanking").GetComponent<PopupRanking>();
            popupTiendaGeneral = GameObject.Find("PopupTiendaGeneral").GetComponent<PopupTiendaGeneral>();
            popupTiendaGemas = GameObject.Find("PopupTiendaGemas").GetComponent<PopupTiendaGemas>();
            popupTiendaOro = GameObject.Find("PopupTiendaOro").GetComponent<PopupTiendaOro>();
            popupTiendaPiedra = GameObject.Find("PopupTiendaPiedra").GetComponent<PopupTiendaPiedra>();
            popupTiendaVidas = GameObject.Find("PopupTiendaVidas").GetComponent<PopupTiendaVidas>();
            popupCambiarSkin = GameObject.Find("PopupCambiarSkin").GetComponent<PopupCambiarSkin>();
            popupReto = GameObject.Find("PopupReto").GetComponent<PopupReto>();
            popupTiendaConsumibles=GameObject.Find("PopupTiendaConsumibles").GetComponent<PopupTiendaConsumibles>();
            popupCampaign = GameObject.Find("PopupCampaign").GetComponent<PopupCampaign>();
		}
		
		/// <summary>
        /// Se muestra el popup de arena. Si no está inicializado se carga en momento.
        /// </summary>
		public void MostrarArena()
        {
            Debug.Log("MostrarArena");
			
            // This starts the coroutine from the method itself. The other Mostrar methods start
            // theirs by name string, so renaming a Do method breaks them without a compile error.
            StartCoroutine(DoMostrarArena());
		}

        /// <summary>
        /// Se muestra el popup de arena. Si no está inicializado se hace esperar a que termine de cargar.
        /// </summary>
        private IEnumerator DoMostrarArena()
        {
			// Se comprueba si los popups están instanciados y en ese caso se carga en el momento.
            if (popupLogros == null)
            {
                // The flag is captured before waiting, so the wait popup is closed only by the
                // call that opened it. A call arriving after loading finished never touches it.
                bool primeraInicializacion = !InicializacionGestion.GetInstance().WidgetsAdicionalesCargados;
                if (primeraInicializacion)
                {
                    popupEspera.ActivarEspera(Language.Get("GS_LOADING_CITY", "GESTION"));
                }
				
				// Se espera hasta que el cargador de widgets añadidos esté listo.
				while (!InicializacionGestion.GetInstance().WidgetsAdicionalesCargados)
                {
					// Yielding null rechecks the flag once per frame until the extra widgets
					// finish loading.
					yield return null;
				}
                
                // Si ha sido la primera carga se cierra la espera.
                if (primeraInicializacion)
                {
                    popupEspera.Cerrar();
                }

                // Se inicializan las referencias a los popups.
                InicializarReferenciasPopups();
            }
			
			// Se muestra el popup de arena poque ya se han cargado todos los recursos.
            popupArena.MostrarArena();
			
		}
		
        /// <summary>
        /// Se muestra el popup de logros. Si no está inicializado se carga en momento.
        /// </summary>
		public void MostrarLogros()
        {
            Debug.Log("MostrarLogros");
            // The string must match the coroutine's method name exactly, since it is looked up by
            // name at run time.
            StartCoroutine("DoMostrarLogros");
			
		}
		
        /// <summary>
        /// Se muestra el popup de logros. Si no está inicializado se hace esperar a que termine de cargar.
        /// </summary>
        private IEnumerator DoMostrarLogros()
        {
			// Se comprueba si los popups están instanciados y en ese caso se carga en el momento.
			if(popupLogros == null)
            {
                // The wait popup is opened only when loading is still in progress at the moment of
                // the tap.
                bool primeraInicializacion = !InicializacionGestion.GetInstance().WidgetsAdicionalesCargados;
                if (primeraInicializacion)
                {
                    popupEspera.ActivarEspera(Language.Get("GS_LOADING_CITY", "GESTION"));
                }
                        
                // Se espera hasta que el cargador de widgets añadidos esté listo.
                while (!InicializacionGestion.GetInstance().WidgetsAdicionalesCargados)
                {
					// Wait one frame per check until the extra widgets are loaded.
					yield return null;
				}
				
				// Si ha sido la primera carga se cierra la espera.
                if (primeraInicializacion)
                {
                    popupEspera.Cerrar();
                }
				
				// Se inicializan las referencias a los popups.
				InicializarReferenciasPopups();
			}
			
			// Se muestra el popup de logros poque ya se han cargado todos los recursos.
			popupLogros.MostrarLogros();
			
		}
		
        /// <summary>
        /// Se muestra el popup de misiones. Si no está inicializado se carga en momento.
        /// </summary>
		public void MostrarMisiones()
        {
            Debug.Log("MostrarMisiones");
            // The string must match the method name DoMostrarMisiones.
            StartCoroutine("DoMostrarMisiones");
			
		}
		
        /// <summary>
        /// Se muestra el popup de misiones. Si no está inicializado se hace esperar a que termine de cargar.
        /// </summary>
        private IEnumerator DoMostrarMisiones()
        {
			// Se comprueba si los popups están instanciados y en ese caso se carga en el momento.
			if(popupLogros == null)
            {
                bool primeraInicializacion = !InicializacionGestion.GetInstance().WidgetsAdicionalesCargados;
                if (primeraInicializacion)
                {
                    popupEspera.ActivarEspera(Language.Get("GS_LOADING_CITY", "GESTION"));
                }
        		
                // Se espera hasta que el cargador de widgets añadidos esté listo.
                while (!InicializacionGestion.GetInstance().WidgetsAdicionalesCargados)
                {
					yield return null;
				}
				
				// Si ha sido la primera carga se cierra la espera.
                if (primeraInicializacion)
                {
                    popupEspera.Cerrar();
                }
				
				// Se inicializan las referencias a los popups.
				InicializarReferenciasPopups();
			}
			
			// Se muestra el popup de misiones poque ya se han cargado todos los recursos.
			popupMision.MostrarMision();
			
		}
		
        /// <summary>
        /// Se muestra el popup de opciones. Si no está inicializado se carga en momento.
        /// </summary>
		public void MostrarOpciones()
        {
            Debug.Log("MostrarOpciones");
            // The string must match the method name DoMostrarOpciones.
            StartCoroutine("DoMostrarOpciones");
			
		}
		
        /// <summary>
        /// Se muestra el popup de opciones. Si no está inicializado se hace esperar a que termine de cargar.
        /// </summary>
        private IEnumerator DoMostrarOpciones()
        {
			// Se comprueba si los popups están instanciados y en ese caso se carga en el momento.
			if(popupLogros == null)
            {
                bool primeraInicializacion = !InicializacionGestion.GetInstance().WidgetsAdicionalesCargados;
                if (primeraInicializacion)
                {
                    popupEspera.ActivarEspera(Language.Get("GS_LOADING_CITY", "GESTION"));
                }
				
				// Se espera hasta que el cargador de widgets añadidos esté listo.
                while (!InicializacionGestion.GetInstance().WidgetsAdicionalesCargados)
                {
					yield return null;
				}
				
				// Si ha sido la primera carga se cierra la espera.
                if (primeraInicializacion)
                {
                    popupEspera.Cerrar();
                }
				
				// Se inicializan las referencias a los popups.
				InicializarReferenciasPopups();
			}
			
			// Se muestra el popup de opciones poque ya se han cargado todos los recursos.
			popupOpciones.MostrarOpciones();
			
		}
		
        /// <summary>
        /// Se muestra el popup de ranking. Si no está inicializado se carga en momento.
        /// </summary>
		public void MostrarRanking()
        {
            Debug.Log("MostrarRanking");
            // The string must match the method name DoMostrarRanking.
            StartCoroutine("DoMostrarRanking");
			
		}
		
        /// <summary>
        /// Se muestra el popup de ranking. Si no está inicializado se hace esperar a que termine de cargar.
        /// </summary>
        private IEnumerator DoMostrarRanking()
        {
			// Se comprueba si los popups están instanciados y en ese caso se carga en el momento.
			if(popupLogros == null)
            {
                bool primeraInicializacion = !InicializacionGestion.GetInstance().WidgetsAdicionalesCargados;
                if (primeraInicializacion)
                {
                    popupEspera.ActivarEspera(Language.Get("GS_LOADING_CITY", "GESTION"));
                }
				
				// Se espera hasta que el cargador de widgets añadidos esté listo.
                while (!InicializacionGestion.GetInstance().WidgetsAdicionalesCargados)
                {
					yield return null;
				}
				
				// Si ha sido la primera carga se cierra la espera.
                if (primeraInicializacion)
                {
                    popupEspera.Cerrar();
                }
				
				// Se inicializan las referencias a los popups.
				InicializarReferenciasPopups();
			}
			
			// Se muestra el popup de ranking poque ya se han cargado todos los recursos.
			popupRanking.MostrarRanking();
			
		}
		
        /// <summary>
        /// Se muestra el popup de tienda general. Si no está inicializado se carga en momento.
        /// </summary>
		public void MostrarTiendaGeneral()
        {
            Debug.Log("MostrarTiendaGeneral");
            // The string must match the method name DoMostrarTiendaGeneral.
            StartCoroutine("DoMostrarTiendaGeneral");
			
		}
		
        /// <summary>
        /// Se muestra el popup de tienda general. Si no está inicializado se hace esperar a que termine de cargar.
        /// </summary>
        private IEnumerator DoMostrarTiendaGeneral()
        {
			// Se comprueba si los popups están instanciados y en ese caso se carga en el momento.
			if(popupLogros == null)
            {
                bool primeraInicializacion = !InicializacionGestion.GetInstance().WidgetsAdicionalesCargados;
                if (primeraInicializacion)
                {
                    popupEspera.ActivarEspera(Language.Get("GS_LOADING_CITY", "GESTION"));
                }
				
				// Se espera hasta que el cargador de widgets añadidos esté listo.
                while (!InicializacionGestion.GetInstance().WidgetsAdicionalesCargados)
                {
					yield return null;
				}
				
				// Si ha sido la primera carga se cierra la espera.
                if (primeraInicializacion)
                {
                    popupEspera.Cerrar();
                }
				
				// Se inicializan las referencias a los popups.
				InicializarReferenciasPopups();
			}
			
			// Se muestra el popup de tienda general poque ya se han cargado todos los recursos.
			popupTiendaGeneral.MostrarTienda();
			
		}
		
        /// <summary>
        /// Se muestra el popup de tienda de gemas. Si no está inicializado se carga en momento.
        /// </summary>
		public void MostrarTiendaGemas()
        {
            Debug.Log("MostrarTiendaGemas");
            // The string must match the method name DoMostrarTiendaGemas.
            StartCoroutine("DoMostrarTiendaGemas");
			
		}
		
        /// <summary>
        /// Se muestra el popup de tienda de gemas. Si no está inicializado se hace esperar a que termine de cargar.
        /// </summary>
        private IEnumerator DoMostrarTiendaGemas()
        {
			// Se comprueba si los popups están instanciados y en ese caso se carga en el momento.
			if(popupLogros == null)
            {
                bool primeraInicializacion = !InicializacionGestion.GetInstance().WidgetsAdicionalesCargados;
                if (primeraInicializacion)
                {
                    popupEspera.ActivarEspera(Language.Get("GS_LOADING_CITY", "GESTION"));
                }
				
				// Se espera hasta que el cargador de widgets añadidos esté listo.
                while (!InicializacionGestion.GetInstance().WidgetsAdicionalesCargados)
                {
					yield return null;
				}
				
				// Si ha sido la primera carga se cierra la espera.
                if (primeraInicializacion)
                {
                    popupEspera.Cerrar();
                }
				
				// Se inicializan las referencias a los popups.
				InicializarReferenciasPopups();
			}
			
			// Se muestra el popup de tienda de gemas poque ya se han cargado todos los recursos.
			popupTiendaGemas.MostrarTienda();
			
		}
		
        /// <summary>
        /// Se muestra el popup de tienda de oro. Si no está inicializado se carga en momento.
        /// </summary>
		public void MostrarTiendaOro()
        {
            Debug.Log("MostrarTiendaOro");
            // The string must match the method name DoMostrarTiendaOro.
            StartCoroutine("DoMostrarTiendaOro");
			
		}
		
        /// <summary>
        /// Se muestra el popup de tienda de oro. Si no está inicializado se hace esperar a que termine de cargar.
        /// </summary>
        private IEnumerator DoMostrarTiendaOro()
        {
			// Se comprueba si los popups están instanciados y en ese caso se carga en el momento.
			if(popupLogros == null)
            {
                bool primeraInicializacion = !InicializacionGestion.GetInstance().WidgetsAdicionalesCargados;
                if (primeraInicializacion)
                {
                    popupEspera.ActivarEspera(Language.Get("GS_LOADING_CITY", "GESTION"));
                }
                 
		        // Se espera hasta que el cargador de widgets añadidos esté listo.
                while (!InicializacionGestion.GetInstance().WidgetsAdicionalesCargados)
                {
					yield return null;
				}
				
				// Si ha sido la primera carga se cierra la espera.
                if (primeraInicializacion)
                {
                    popupEspera.Cerrar();
                }
				
				// Se inicializan las referencias a los popups.
				InicializarReferenciasPopups();
			}
			
			// Se muestra el popup de tienda de oro poque ya se han cargado todos los recursos.
			popupTiendaOro.MostrarTienda();
			
		}
		
        /// <summary>
        /// Se muestra el popup de tienda de piedras. Si no está inicializado se carga en momento.
        /// </summary>
		public void MostrarTiendaPiedra()
        {
            Debug.Log("MostrarTiendaPiedra");
            // The string must match the method name DoMostrarTiendaPiedra.
            StartCoroutine("DoMostrarTiendaPiedra");
			
		}
		
        /// <summary>
        /// Se muestra el popup de tienda de piedras. Si no está inicializado se hace esperar a que termine de cargar.
        /// </summary>
        private IEnumerator DoMostrarTiendaPiedra()
        {
			// Se comprueba si los popups están instanciados y en ese caso se carga en el momento.
			if(popupLogros == null)
            {
                bool primeraInicializacion = !InicializacionGestion.GetInstance().WidgetsAdicionalesCargados;
                if (primeraInicializacion)
                {
                    popupEspera.ActivarEspera(Language.Get("GS_LOADING_CITY", "GESTION"));
                }
				
				// Se espera hasta que el cargador de widgets añadidos esté listo.
                while (!InicializacionGestion.GetInstance().WidgetsAdicionalesCargados)
                {
					yield return null;
				}
                
                // Si ha sido la primera carga se cierra la espera.
                if (primeraInicializacion)
                {
                    popupEspera.Cerrar();
                }
				
				// Se inicializan las referencias a los popups.
				InicializarReferenciasPopups();
			}

            // Se muestra el popup de tienda de piedras poque ya se han cargado todos los recursos.
            popupTiendaPiedra.MostrarTienda();	
		}
		
        /// <summary>
        /// Se muestra el popup de tienda de vidas. Si no está inicializado se carga en momento.
        /// </summary>
		public void MostrarTiendaVidas()
        {
            Debug.Log("MostrarTiendaVidas");
            // The string must match the method name DoMostrarTiendaVidas.
            StartCoroutine("DoMostrarTiendaVidas");

            // This runs in the same frame the coroutine starts, before the shop popup is shown. It
            // requires AlmacenConsumibles.consumibles to hold at least one entry, or indexing
            // throws.
            GestionPeticionesComprar.Instancia.ComprarConsumible(AlmacenConsumibles.consumibles[0], 1, OnCompra, true);
        }

        private void OnCompra(bool _exito)
        {

        }

        /// <summary>
        /// Se muestra el popup de tienda de vidas. Si no está inicializado se hace esperar a que termine de cargar.
        /// </summary>
        private IEnumerator DoMostrarTiendaVidas()
        {
			// Se comprueba si los popups están instanciados y en ese caso se carga en el momento.
			if(popupLogros == null)
            {
                bool primeraInicializacion = !InicializacionGestion.GetInstance().WidgetsAdicionalesCargados;
                if (primeraInicializacion)
                {
                    popupEspera.ActivarEspera(Language.Get("GS_LOADING_CITY", "GESTION"));
                }
				
				// Se espera hasta que el cargador de widgets añadidos esté listo.
                while (!InicializacionGestion.GetInstance().WidgetsAdicionalesCargados)
                {
					yield return null;
				}
				
				// Si ha sido la primera carga se cierra la espera.
                if (primeraInicializacion)
                {
                    popupEspera.Cerrar();
                }
				
				// Se inicializan las referencias a los popups.
				InicializarReferenciasPopups();
			}
			
			// Se muestra el popup de tienda de vidas poque ya se han cargado todos los recursos.
			popupTiendaVidas.MostrarTienda();
			
		}
		
        /// <summary>
        /// Se muestra el popup de cambiar skin. Si no está inicializado se carga en momento.
        /// </summary>
        public void MostrarPopupCambiarSkin()
        {
            Debug.Log("MostrarPopupCambiarSkin");
            // The string must match the method name DoMostrarPopupCambiarSkin.
            StartCoroutine("DoMostrarPopupCambiarSkin");
        }
		
        /// <summary>
        /// Se muestra el popup de cambiar skin. Si no está inicializado se hace esperar a que termine de cargar.
        /// </summary>
        private IEnumerator DoMostrarPopupCambiarSkin()
        {
			// Se comprueba si los popups están instanciados y en ese caso se carga en el momento.
			if(popupLogros == null)
            {
                bool primeraInicializacion = !InicializacionGestion.GetInstance().WidgetsAdicionalesCargados;
                if (primeraInicializacion)
                {
                    popupEspera.ActivarEspera(Language.Get("GS_LOADING_CITY", "GESTION"));
                }
				
				// Se espera hasta que el cargador de widgets añadidos esté listo.
                while (!InicializacionGestion.GetInstance().WidgetsAdicionalesCargados)
                {
					yield return null;
				}
				
				// Si ha sido la primera carga se cierra la espera.
                if (primeraInicializacion)
                {
                    popupEspera.Cerrar();
                }
				
				// Se inicializan las referencias a los popups.
				InicializarReferenciasPopups();
			}
            // The edit-avatar event is tracked only after loading completes, once per opening, and
            // just before the popup is shown.
            AnalyticsApi.GetInstance().EventoTrackEditarAvatarDirecto();

            // Se muestra el popup de cambiar skin.
            popupCambiarSkin.Mostrar();
        }

        /// <summary>
        /// Se muestra el popup de reto. Si no está inicializado se carga en momento.
        /// </summary>
        public void MostrarPopupReto()
        {
            Debug.Log("MostrarPopupReto");
            // The string must match the method name DoMostrarPopupReto.
            StartCoroutine("DoMostrarPopupReto");
        }
        
		/// <summary>
        /// Se muestra el popup de reto.
        /// </summary>
        private IEnumerator DoMostrarPopupReto()
        {
            // This records whether this call opened the wait popup, so that the error or close
            // below acts on the right state.
            bool popupEsperaMostrado = false;
			// Se comprueba si los popups están instanciados y en ese caso se carga en el momento.
			if (popupReto == null)
            {
                // This is only true if loading was still running when the popup was requested.
                bool primeraInicializacion = !InicializacionGestion.GetInstance().WidgetsAdicionalesCargados;
                if (primeraInicializacion)
                {
                    popupEsperaMostrado = true;
                    popupEspera.ActivarEspera(Language.Get("GS_LOADING_CITY", "GESTION"));
                }
		
				// Se espera hasta que el cargador de widgets añadidos esté listo.
                while (!InicializacionGestion.GetInstance().WidgetsAdicionalesCargados)
                {
					yield return null;
				}
				
				// Se inicializan las referencias a los popups.
				InicializarReferenciasPopups();
			}

            // Si hay un reto cargando se espera a que este se termine de cargar.
            if (retosController.CargandoNuevoReto)
            {
                // The wait popup is opened here only if the widget wait did not already open it,
                // so it is never activated twice.
                if (!popupEsperaMostrado)
                {
                    popupEsperaMostrado = true;
                    popupEspera.ActivarEspera(Language.Get("GS_LOADING_CITY", "GESTION"));
                }
                // Wait frame by frame until the challenge controller finishes loading a new
                // challenge.
                while (retosController.CargandoNuevoReto)
                {
                    yield return null;
                }
            }

            // Si no se ha conseguido cargar el reto para ser mostrado se da un error.
            if (retosController.UltimoRetoCargado == null)
            {
                // If the wait popup is open, the error is shown inside it. Otherwise a new error
                // popup is activated.
                if (popupEsperaMostrado)
                {
                    popupEspera.MostrarError(Language.Get("GS_POPUP_RETO_ERROR_CARGADO", "GESTION"), true);
                }
                else
                {
                    popupEspera.ActivarError(Language.Get("GS_POPUP_RETO_ERROR_CARGADO", "GESTION"), true);
                }
            }
            else
            {
                // Se cierra la espera si se ha mostrado.
                if (popupEsperaMostrado)
                {
                    // The wait popup is closed before the challenge popup is shown, so that it
                    // does not stay on top.
                    popupEspera.Cerrar();
                }

                // Se muestra el popup de reto poque ya se han cargado todos los recursos.
                popupReto.Mostrar();
            }
		}

        /// <summary>
        /// Se muestra el popup de tienda de consumibles. Si no está inicializado se carga en momento.
        /// </summary>
        public void MostrarPopupTiendaConsumibless()
        {
            Debug.Log("MostrarPopupTiendaConsumibless");
            
            // While a tutorial is showing, the consumables shop is never opened from here, and the
            // tap is ignored.
            if(TutorialControlador.Instance.EstaMostrandose)
            {
                return;
            }
            
            // The string must match the method name DoMostrarPopupTiendaConsumibles.
            StartCoroutine("DoMostrarPopupTiendaConsumibles");
        }
        
        /// <summary>
        /// Se muestra el popup de tienda de consumibles.
        /// </summary>
        private IEnumerator DoMostrarPopupTiendaConsumibles()
        {
            // Se comprueba si los popups están instanciados y en ese caso se carga en el momento.
            if (popupTiendaConsumibles == null)
            {
                // The wait popup is opened only when loading is still in progress at the moment of
                // the tap.
                bool primeraInicializacion = !InicializacionGestion.GetInstance().WidgetsAdicionalesCargados;
                if(primeraInicializacion)
                {
                    popupEspera.ActivarEspera(Language.Get("GS_LOADING_CITY", "GESTION"));
                }
        
                // Se espera hasta que el cargador de widgets añadidos esté listo.
                while (!InicializacionGestion.GetInstance().WidgetsAdicionalesCargados)
                {
                    // Wait one frame per check until the extra widgets are loaded.
                    yield return null;
                }
                
                // Si ha sido la primera carga se cierra la espera.
                if(primeraInicializacion)
                {
                    popupEspera.Cerrar();
                }
                
                // Se inicializan las referencias a los popups.
                InicializarReferenciasPopups();
            }

            // Se muestra el popup de tienda de consumibles poque ya se han cargado todos los recursos.
            popupTiendaConsumibles.MostrarTienda();
        }
        
        /// <summary>
        /// Se muestra el popup de campaña. Si no está inicializado se carga en momento.
        /// </summary>
        public void MostrarPopupCampaign()
        {
            Debug.Log("MostrarPopupCampaign");
            // The string must match the method name DoMostrarPopupCampaign.
            StartCoroutine("DoMostrarPopupCampaign");
        }
        
        /// <summary>
        /// Se muestra el popup de campaign.
        /// </summary>
        private IEnumerator DoMostrarPopupCampaign()
        {
            // Se comprueba si los popups están instanciados y en ese caso se carga en el momento.
            if (popupCampaign == null)
            {
                // The wait popup is opened only when loading is still in progress at the moment of
                // the tap.
                bool primeraInicializacion = !InicializacionGestion.GetInstance().WidgetsAdicionalesCargados;
                if (primeraInicializacion)
                {
                    popupEspera.ActivarEspera(Language.Get("GS_LOADING_CITY", "GESTION"));
                }
        
                // Se espera hasta que el cargador de widgets añadidos esté listo.
                while (!InicializacionGestion.GetInstance().WidgetsAdicionalesCargados)
                {
                    // Wait one frame per check until the extra widgets are loaded.
                    yield return null;
                }
                
                // Si ha sido la primera carga se cierra la espera.
                if (primeraInicializacion)
                {
                    popupEspera.Cerrar();
                }
                
                // Se inicializan las referencias a los popups.
                InicializarReferenciasPopups();
            }
            
            // Se muestra el popup de campaña poque ya se han cargado todos los recursos.
            popupCampaign.MostrarCampaigns();
        }
	}
}
