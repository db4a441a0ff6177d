using System.Collections;
using System.Collections.Generic;
using zaltanix.osiris.almacen;
using zaltanix.util;
using Debug = UnityEngine.Debug;

namespace zaltanix.osiris.gestion
{
	/// <summary>
	/// Clase que se encarga de recolección de los recursos del edificio entre estos se tiene.
	/// Oro, Piedra y Vida.
	/// 
	/// * MINAS DE ORO:
	/// 	Se incrementa el oro en base al tick del edificio segun su tier.
	/// </summary>
	public class RecoleccionRecursos : MonoBehaviour {
		/// <summary>
		/// ASIGNAR TEXTO tk2d al objeto [en el editor]
		/// </summary>
		public tk2dTextMesh textoRecursosObtenidos;
		/// <summary>
		/// Asignar TextMeshTweenAlpha al atributo [en el editor]
		/// </summary>
		public TextMeshTweenAlpha tweenAlphaTextoRecursosObtenidos;
		/// <summary>
		/// Asignar TweenPosition al atributo (en el editor)
		/// </summary>
		public TweenPosition tweenPositionTextoRecursosObtenidos;
		/// <summary>
		/// Asignar el sprite del bocadillo que indica el recurso que produce el edificio (monedas, piedras o almas).
		/// Que a su ves indica el cuanto de recursos emite el edificio.
		/// </summary>
		public tk2dSprite bocadilloRecoger;
		/// <summary>
		/// Asignar el tween del bocadilloRecoger --> cloud_interiorMisilTween (object) (en el editor)
		/// </summary>
		public TweenPosition tweenPositionBocadilloRecoger;
		/// <summary>
		/// Asignar el script tweenAlphaBocadilloRecoger --> cloud_interiorMisilTween (object) (en el editor)
		/// </summary>
		public SpriteTweenAlpha tweenAlphaBocadilloRecoger;
		/// <summary>
		/// Asignar el script tweenScaleBocadilloRecoger --> cloud_interiorMisilTween (object) (en el editor)
		/// </summary>
		public SpriteTweenScale tweenScaleBocadilloRecoger;
		/// <summary>
		/// Asignar el tween SpriteTweenColor --> cloud_interiorMisilTween (object) (en el editor).
		/// </summary>
		public SpriteTweenColor tweenColorBocadilloRecoger; // activar al cambiar el maximo de reservas de monedas, piedras o vidas.
		/// <summary>
		/// Asignar Curva de TweenPostion --> edificio_contMinasTweenBocadilloMax (en el editor)
		/// </summary>
		public UnityEngine.AnimationCurve curvaAnimacionMaximoRecursos;
		/// <summary>
		/// Duracion de la Animacion para cuando se llegue al maximo de recolección de las monedas, piedras o vidas. [En el editor].
		/// </summary>
		public float duracionAnimacionMaximoRecursos;
		/// <summary>
		/// Definir el TO del tween edificio_contMinasTweenBocadilloMax (en el editor).
		/// </summary>
		public UnityEngine.Vector3 toAnimacionMaximoRecursos;
		/// <summary>
		/// Particulas de PTAH [Para las mas auditable]
		/// </summary>
		public UnityEngine.GameObject efectoParticulasPtah; // de momento auditado. [Nombre GO: particulasPtah]
		
		// -- Declaraciones propias de la clase
		/// <summary>
		/// Vista de los recursos del edificio, ya sea (nombre, nivel, tiporecurso, etc).
		/// </summary>
		EdificioVista vista; // [vista]
		/// <summary>
		/// Contiene los datos del jugador.
		/// </summary>
		JugadorControlador jugador; // [jugador]
		
		/// <summary>
		/// Duracion original del TweenPosition bocadillo posición.
		/// </summary>
		UnityEngine.AnimationCurve curvaOriginalTweenPositionBocadilloRecoger;
		/// <summary>
		/// The duration, endpoints and curve below hold the editor values saved in Start, so every
		/// show or hide can restore them after AnimarRecursosNoObtenibles has replaced them.
		/// </summary>
		float duracionOriginalTweenPositionBocadilloRecoger;
		UnityEngine.Vector3 fromOriginalTweenPositionBocadilloRecoger;
		UnityEngine.Vector3 toOriginalTweenPositionBocadilloRecoger;
		
		/// <summary>
		/// Peticion del edificio en el proceso.
		/// </summary>
		bool peticionEnProceso = false;
		/// <summary>
		/// Mientras que este en true, indica que el edificio ha obtenido recursos disponibles para recolección.
		/// </summary>
		bool mostrandoRecursos = false;
		
		/// Métodos de la clase
		
		/// <summary>
		/// Guarda las propiedades originales para luego al actualizar el bocadillo se pueda cambiar estas
		/// cada vez a su valores originales que se guardan al inicio.
		/// Revisar el edificio_cont --> tweenPositionBocadilloRecoger (object) (para mas detalle).
		/// </summary>
		void Start () {
			// Saved before any other method changes the tween. MostrarBocadillo, OcultarBocadillo
			// and AnimarRecursosNoObtenibles all rely on these copies being filled first.
			curvaOriginalTweenPositionBocadilloRecoger = tweenPositionBocadilloRecoger.animationCurve;
			duracionOriginalTweenPositionBocadilloRecoger = tweenPositionBocadilloRecoger.duration;
			fromOriginalTweenPositionBocadilloRecoger = tweenPositionBocadilloRecoger.from;
			toOriginalTweenPositionBocadilloRecoger = tweenPositionBocadilloRecoger.to;

			// Obtener el controlador del jugador.
			jugador = UnityEngine.GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();

			// Activar may not have run yet, so no building is bound. The text and the bubble stay
			// hidden until there is something to show.
			if (vista == null) {
				textoRecursosObtenidos.gameObject.SetActive(false);
				tweenAlphaBocadilloRecoger.gameObject.SetActive(false);
			}

			// The HD sprites are drawn at half scale. The collider is doubled on x and y so the
			// area the player can tap stays the same on screen; z is left as it is.
			if (GeneralConfig.VERSION_HD) {
				bocadilloRecoger.transform.localScale = new UnityEngine.Vector3(0.5f, 0.5f, 0.5f);
				UnityEngine.BoxCollider boxCollider = bocadilloRecoger.collider as UnityEngine.BoxCollider;
				boxCollider.size = new UnityEngine.Vector3(boxCollider.size.x * 2, boxCollider.size.y * 2, boxCollider.size.z);
			}
		}
		
		/// <summary>
		/// Activar los recursos de los edificios.
		/// </summary>
		public void Activar(EdificioVista _edificio) {
			// The view must be set before the coroutine starts, because RefrescarRecursos reads
			// vista.modelo right away.
			vista = _edificio;
			StartCoroutine("RefrescarRecursos"); //No es recomendable llamar a cor rutinas desde un objeto inactivo, usar al objeto en inactivo.
		}
		
		/// <summary>
		/// Segun el maximo de recoleccar por hora (edificios) calcula la cantidad de recursos que el edificio
		/// tiene de forma temporal en el sistema.
		/// </summary>
		/// <returns>
		/// Cantidad de recursos actuales que contiene el edificio.
		/// </returns>
		int CalcularRecursosPorObtener() {
			// A building still under construction produces nothing, so the bubble and the
			// collected amount stay at 0.
			if (vista.modelo.EnDesarrollo) {
				return 0;
			}
			
			// This is the start of the production window. For life mines it may be moved forward
			// below.
			System.DateTime fechaInicioCalculoRecursosObtenidos = vista.modelo.fechaUltimaObtencionRecursos;

			// Lives lost after the last collection restart the count, so a life mine only produces
			// from the later of the two dates.
			if (vista.modelo.TipoMina == EdificioModelo.Mina.VIDAS) {
				// Si la fecha última de consumo de vidas (DateTime) es posterior a la establecida en fechaInicioCalculoRecursosObtenidos
				// se usa para calcular los recursos acumulados en el edificio desde esa fecha de consumo.
				if (Usuario.GetInstance().FechaUltimaVidaPerdida.Subtract(fechaInicioCalculoRecursosObtenidos).TotalSeconds > 0) {
					fechaInicioCalculoRecursosObtenidos = Usuario.GetInstance().FechaUltimaVidaPerdida;
				}
			}
			
			// Calcula el tiempo transcurrido desde la fecha de inicio seleccionada en el paso anterior hasta la fecha actual del juego.
			System.TimeSpan tiempoTranscurrido = GameConfig.GetFechaActual().Subtract(fechaInicioCalculoRecursosObtenidos);
			tiempoTranscurrido.Add(new System.TimeSpan(0,0,1));
			
			// Callers get this raw amount. The storage cap, the bonus and the 30-second wait are
			// applied later, in RecogerRecursos.
			int recursos = DoCalcularRecursosPorObtener(tiempoTranscurrido);
			// The view is told about the amount on every refresh, that is about once per second
			// while the coroutine runs.
			vista.OnRecursosPorRecogerCambiado(recursos);
			return recursos;
		}
		
		/// <summary>
		/// Calculo de los recursos a obtener de los edificios.
		/// </summary>
		/// <param name="tiempoTranscurrido">
		/// Tiempo transcurrido desde la ultima obtencion de recursos.
		/// </param>
		/// <returns>
		/// The calcular recursos por obtener.
		/// </returns>
		int DoCalcularRecursosPorObtener(System.TimeSpan tiempoTranscurrido) {
		    System.TimeSpan _time = new System.TimeSpan (0,0,1); //segudos. En segundos
		    long outRemainder;
		    // Counts whole seconds only and drops the remainder. For example, 95.7 s gives 95
		    // ticks, and at 2 per tick for this tier that is 190.
		    int _i = (int) System.Math.DivRem(tiempoTranscurrido.Ticks, _time.Ticks, out outRemainder);
		    // RecursosPorTickTier is indexed by tier, so it needs an entry for every tier the
		    // model can have. The product is truncated to int.
		    int resourceTransaction = (int)(_i * vista.modelo.RecursosPorTickTier[vista.modelo.tier]);
		    if (vista.modelo.TipoMina == EdificioModelo.Mina.VIDAS)
		        resourceTransaction = UnityEngine.Mathf.Max(UnityEngine.Mathf.Min(resourceTransaction, (Usuario.GetInstance().MaximoVidas - Usuario.GetInstance().Vidas)),0);
		    return resourceTransaction;
		}
		
		/// <summary>
		/// Refrescar los recursos de los edificios automaticamente usando una cor rutinas.
		/// Se refresca cada segundo.
		/// </summary>
		System.Collections.IEnumerator RefrescarRecursos() {
			// Any mine type without a case below leaves the name empty and hits the assert, and
			// the sprite lookup is still done with it.
			string nombreIcono = string.Empty;
			switch (vista.modelo.TipoMina) {
			
			case EdificioModelo.Mina.MONEDAS:
				nombreIcono="recolectar_oro";
				break;
				
			case EdificioModelo.Mina.PIEDRAS:
				nombreIcono="recolectar_piedra";
				break;
				
			case EdificioModelo.Mina.VIDAS:
				nombreIcono="recolectar_vidas";
				break;
			
			default:
				DebugExtra.ASSERT(false, "Comportamiento no definido para el tipo de mina " + vista.modelo.TipoMina.ToString());
				break;
			}
			// HD sprites use the same name with "_hd" added, for example "recolectar_oro_hd".
			if (GeneralConfig.VERSION_HD)
				nombreIcono += "_hd";
			bocadilloRecoger.spriteId = bocadilloRecoger.GetSpriteIdByName(nombreIcono);
			
			// Control de los recursos actuales en el edificio de forma infinita.
			while (true) {
				int recursos = CalcularRecursosPorObtener();
				if(vista.modelo.TipoMina == EdificioModelo.Mina.MONEDAS || 
					vista.modelo.TipoMina == EdificioModelo.Mina.PIEDRAS) { //not for life
						
					// The particle effect is shown whenever the production bonus factor is not 1,
					// and only for gold and stone mines.
					if (efectoParticulasPtah != null)
						efectoParticulasPtah.gameObject.SetActive(!UnityEngine.Mathf.Approximately(GeneralConfig.GetFactorBonusProduccion(), 1f));
				}

				// Lives show the bubble as soon as at least 1 is available. Gold and stone also
				// wait 30 seconds after the last collection.
				if ((vista.modelo.TipoMina == EdificioModelo.Mina.VIDAS && recursos > 0) || 
					((vista.modelo.TipoMina != EdificioModelo.Mina.VIDAS) && TieneSuficienteRecursosParaMostrar(recursos))) {
					// mostrandoRecursos makes the show and hide tweens play only when the state
					// changes, not on every one-second pass.
					if (!mostrandoRecursos) { //Misil town. Bocadillo. Se muestran los recursos.
						mostrandoRecursos = true;
						MostrarBocadillo();
					}
				} else {
					if (mostrandoRecursos) { 
						mostrandoRecursos = false;
						OcultarBocadillo();
					}
				}
				// The one-second wait sets how often the amount is recalculated and how often the
				// view is notified.
				yield return new UnityEngine.WaitForSeconds(1);
			}
		}
		
		/// <summary>
		/// Mostrar los bocadillos de los recursos de los edificios en misil town..
		/// </summary>
		public void MostrarBocadillo() {
			// Restores the original tween, because AnimarRecursosNoObtenibles may have left its
			// own curve and endpoints on it.
			tweenPositionBocadilloRecoger.animationCurve = curvaOriginalTweenPositionBocadilloRecoger;
			tweenPositionBocadilloRecoger.duration = duracionOriginalTweenPositionBocadilloRecoger;
			tweenPositionBocadilloRecoger.from = fromOriginalTweenPositionBocadilloRecoger;
			tweenPositionBocadilloRecoger.to = toOriginalTweenPositionBocadilloRecoger;
			tweenPositionBocadilloRecoger.PlayForward();
			tweenAlphaBocadilloRecoger.PlayForward();
			tweenScaleBocadilloRecoger.PlayForward();
		}
		
		/// <summary>
		/// Actualiza el color del texto de recursos obtenidos segun el tipo de recurso.
		/// </summary>
		/// <param name='tipoMina'>
		/// Tipo de mina cuyo recurso define el color del texto.
		/// </param>
		void ActualizarColorTextoRecursosObtenidos(EdificioModelo.Mina tipoMina) {
			switch (tipoMina) {
				case EdificioModelo.Mina.MONEDAS:
					textoRecursosObtenidos.color = GeneralConfig.colorOro;
					break;
				case EdificioModelo.Mina.PIEDRAS:
					textoRecursosObtenidos.color = GeneralConfig.colorPiedra;
					break;
				case EdificioModelo.Mina.VIDAS:
					textoRecursosObtenidos.color = GeneralConfig.colorVida;
					break;
				default:
					// The message reads vista.modelo, so it needs vista to be set even though the
					// switch only uses tipoMina.
					DebugExtra.ASSERT(false, "No está definido el tipo de recurso que produce el tipo de mina " + vista.modelo.TipoMina);
					break;
			}
		}

		/// <summary>
		/// Oculta el bocadillo de recursos de los edificios de la pantalla de misil town.
		/// </summary>
		void OcultarBocadillo() {
			tweenPositionBocadilloRecoger.animationCurve = curvaOriginalTweenPositionBocadilloRecoger;
			tweenPositionBocadilloRecoger.duration = duracionOriginalTweenPositionBocadilloRecoger;
			tweenPositionBocadilloRecoger.from = fromOriginalTweenPositionBocadilloRecoger;
			tweenPositionBocadilloRecoger.to = toOriginalTweenPositionBocadilloRecoger;
			tweenPositionBocadilloRecoger.PlayReverse();
			tweenAlphaBocadilloRecoger.PlayReverse();
			tweenScaleBocadilloRecoger.PlayReverse();
		}

		/// <summary>
		/// Animacion de los recursos obtenidos.
		/// </summary>
		void AnimarRecursosObtenidos() {
			tweenAlphaTextoRecursosObtenidos.PlayForward();
			tweenPositionTextoRecursosObtenidos.ResetToBeginning();
			tweenPositionTextoRecursosObtenidos.PlayForward();
		}

		/// <summary>
		/// Simular la recolección de recursos de los edificios.
		/// </summary>
		/// <param name='tipoMina'>
		/// Tipo de edificio (edificioModelo --> Mina (tipo monedas, vidas, piedras)).
		/// </param>
		/// <param name='recursos'>
		/// Recursos por obtener del edificio.
		/// </param>
		public void SimularRecogerRecursos(EdificioModelo.Mina tipoMina, int recursos) {
			// Only the visuals of a collection are played. No amount is sent to the server and the
			// collection date is not changed.
			ActualizarColorTextoRecursosObtenidos(tipoMina);
			textoRecursosObtenidos.text = recursos.ToString();
			OcultarBocadillo();
			AnimarRecursosObtenidos();
		}

		/// <summary>
		/// Desactivas las corrutinas del edificio seleccionado para su refresco de recursos.
		/// </summary>
		public void Desactivar() {
			// Stopping by name only works because Activar started the coroutine with the string
			// overload.
			StopCoroutine("RefrescarRecursos");
			// Reset so the next Activar shows the bubble again when there are resources.
			mostrandoRecursos = false;
		}

		/// <summary>
		/// Animacion de recursos no obtenibles (maximo general en un edificio de recursos).
		/// </summary>
		public void AnimarRecursosNoObtenibles() {
			tweenPositionBocadilloRecoger.animationCurve = curvaAnimacionMaximoRecursos;
			tweenPositionBocadilloRecoger.duration = duracionAnimacionMaximoRecursos;
			// Starts from the normal end position of the bubble and moves to the configured
			// "maximum reached" position. The next show or hide restores the originals.
			tweenPositionBocadilloRecoger.from = toOriginalTweenPositionBocadilloRecoger;
			tweenPositionBocadilloRecoger.to = toAnimacionMaximoRecursos;
			tweenPositionBocadilloRecoger.ResetToBeginning();
			tweenPositionBocadilloRecoger.PlayForward();
			tweenColorBocadilloRecoger.PlayForward();
		}

		/// <summary>
		/// Si la fecha de última obtención es mayor a 30 segundos y hay recursos » se pueden mostrar.
		/// 
		/// Nota:
		/// 30 segundos representa al bloqueador. Esto indica no se puede tomar los recursos 
		/// hasta la espera de 30 segundos desde la ultima obtencion.
		/// </summary>
		bool TieneSuficienteRecursosParaMostrar(int recursos) {
			// 30 seconds is the minimum wait after the last collection before gold or stone can be
			// shown or collected again.
			return
				GameConfig.GetFechaActual().Subtract(vista.modelo.fechaUltimaObtencionRecursos).TotalSeconds >= 30 &&
				recursos > 0;
		}

		/// <summary>
		/// Validaciones del recurso para la recolección del edificio.
		/// </summary>
		/// <returns>
		/// Devuelve los recursos por recoger, o 0 si no se pueden recoger.
		/// </returns>
		public int RecogerRecursos() {
			// peticionEnProceso blocks a second collection while a server request is still
			// pending. Tier 0 also returns 0.
			if (this.vista == null || vista.modelo.TipoMina == EdificioModelo.Mina.NADA
				|| this.peticionEnProceso || this.vista.modelo.tier == 0) {
				return 0;
			}

			int recursos = CalcularRecursosPorObtener();
			int recursosPorObtener = recursos;
			if (recursos <= 0) {
				return 0;
			}
			
			/// » Calcular el Máximo de recursos a obtener segun el tier del edificio de recursos.
			if (vista.modelo.TipoMina != EdificioModelo.Mina.VIDAS && vista.modelo.MaximoRecursosPorObtenerTier != null && vista.modelo.MaximoRecursosPorObtenerTier[vista.modelo.tier] > 0) {
				recursosPorObtener = UnityEngine.Mathf.Min(recursosPorObtener, vista.modelo.MaximoRecursosPorObtenerTier[vista.modelo.tier]);
			}

			///» Si la mina es vida y no hay recursos por obtener, o no hay suficientes recursos para mostrar » retorna 0.
			if ((vista.modelo.TipoMina == EdificioModelo.Mina.VIDAS && recursosPorObtener < 1) || 
				(vista.modelo.TipoMina != EdificioModelo.Mina.VIDAS && !TieneSuficienteRecursosParaMostrar(recursos))) {
				return 0;
			}

			///» Añadir el bonus del factor de producción propia de ptah.
			if(vista.modelo.TipoMina != EdificioModelo.Mina.VIDAS)
				recursosPorObtener = (int) (recursosPorObtener * GeneralConfig.GetFactorBonusProduccion());

			// --- Validacion de recursos en el maximo de monedas.
			if (vista.modelo.TipoMina == EdificioModelo.Mina.MONEDAS) {
				// With storage full nothing is collected and the collection date is not reset, so
				// production keeps accumulating.
				if (Usuario.GetInstance().Monedas >= Usuario.GetInstance().MaximoMonedas) {
					this.AnimarRecursosNoObtenibles();
					this.jugador.vista.AnimarMaximoMonedasAlcanzado();
					return 0;
				}
				// Clamped to the free storage. For example, 1500 produced with 800 free collects
				// 800.
				recursosPorObtener = UnityEngine.Mathf.Min(recursosPorObtener, Usuario.GetInstance().MaximoMonedas - Usuario.GetInstance().Monedas);
			} 
			else if (vista.modelo.TipoMina == EdificioModelo.Mina.PIEDRAS) {
				if (Usuario.GetInstance().Piedras >= Usuario.GetInstance().MaximoPiedras) {
					this.AnimarRecursosNoObtenibles();
					this.jugador.vista.AnimarMaximoPiedrasAlcanzado();
					return 0;
				}
				recursosPorObtener = UnityEngine.Mathf.Min(recursosPorObtener, Usuario.GetInstance().MaximoPiedras - Usuario.GetInstance().Piedras);
			}
			
			// --- Comprobacion de recursos del edificio en vida, piedra o monedas.
			textoRecursosObtenidos.text = recursosPorObtener.ToString();
			ActualizarColorTextoRecursosObtenidos(vista.modelo.TipoMina);
			// Each request coroutine is started by name with a single argument, so its name and
			// parameter list must stay as they are.
			switch (vista.modelo.TipoMina) {
			case EdificioModelo.Mina.MONEDAS:
				StartCoroutine("PeticionRecogerMonedas", recursosPorObtener);
				break;
			case EdificioModelo.Mina.PIEDRAS:
				StartCoroutine("PeticionRecogerPiedras", recursosPorObtener);
				break;
			case EdificioModelo.Mina.VIDAS:
				StartCoroutine("PeticionRecogerVidas", recursosPorObtener);
				break;
			default:
				DebugExtra.ASSERT(false, "No está definido el tipo de recurso que produce el tipo de mina " + vista.modelo.TipoMina);
				break;
	        }
	        // Returns the amount after the cap, the bonus and the storage clamp. The request
	        // itself is still running when this returns.
	        return recursosPorObtener;
		}
		
		/// » Envio de petición de recolección de monedas, piedras y vidas de los edificios.
		/// <summary>
		/// Peticion para obtener los recursos del edificio, peticiones de retorno, etc.
		/// -- Envio de información al servidor (misil town) y guardar la peticion.
		/// </summary>
		/// <param name='monedas'>
		/// Obtener monedas individualmente.
		/// </param>
		System.Collections.IEnumerator PeticionRecogerMonedas(int monedas) {
			// Set before anything else so a tap during the request is rejected by RecogerRecursos.
			this.peticionEnProceso = true;
			PeticionEdificio peticionEdificio = new PeticionEdificio(
				PETICION_EDIFICIO_ACCION.COBRAR_ORO, vista.modelo.Id, false);
      		// Clamped again against the current balance, because it may have changed since
      		// RecogerRecursos ran.
      		int monedasObtenidas = UnityEngine.Mathf.Max(UnityEngine.Mathf.Min(Usuario.GetInstance().MaximoMonedas-Usuario.GetInstance().Monedas, monedas), 0);
			// The balance is updated locally before the server answers, and Reiniciar resets the
			// collection date right away.
			jugador.SumarMonedasSinRefresco(monedasObtenidas);
			this.Reiniciar();
			
			yield return StartCoroutine(peticionEdificio.WaitEjecucion());

			this.peticionEnProceso = false;
			// On a failed request the scene is reloaded instead of undoing the local addition.
			if (!peticionEdificio.resultadoOk) {
				Debug.Log("Fallo en el envio de la peticion para recoger monedas del edificio");
				AudioCollection._instance.Play("gui_error");
				InicializacionGestion.GetInstance().ReiniciarEscena();
				yield break;
			}
			// A value of 0 or more from the server replaces the local balance by adding the
			// difference. A negative value keeps the local estimate.
			if (peticionEdificio.NuevaMoneda >= 0) { // el valor seteado por el servidor tiene prioridad
				jugador.SumarMonedasSinRefresco(peticionEdificio.NuevaMoneda - Usuario.GetInstance().Monedas);
			}
			
			// --- Solo para debugear: Envio de informacion hasta el gameObject TextoDebugPeticion.
			UILabel textoDebugPeticion = UnityEngine.GameObject.Find("TextoDebugPeticion").GetComponent<UILabel>();
			textoDebugPeticion.text = "COBRAR_ORO edificio " + this.vista.modelo.Id + " debugServer: " + peticionEdificio.debugServer;
			textoDebugPeticion.text += "\nLOCAL balance usuario: " + Usuario.GetInstance().Monedas + ", cantidad obtenida: " + monedasObtenidas;
		}
		
		/// <summary>
		/// Peticion para obtener piedras individualmente mediante peticion al servidor (appengine).
		/// </summary>
		/// <param name='piedras'>
		/// Piedras.
		/// </param>
		System.Collections.IEnumerator PeticionRecogerPiedras(int piedras) {
			this.peticionEnProceso = true;
			PeticionEdificio peticionEdificio = new PeticionEdificio(
				PETICION_EDIFICIO_ACCION.COBRAR_PIEDRA, vista.modelo.Id, false);
			int piedrasObtenidas = UnityEngine.Mathf.Max(UnityEngine.Mathf.Min(Usuario.GetInstance().MaximoPiedras-Usuario.GetInstance().Piedras, piedras), 0);
			jugador.SumarPiedrasSinRefresco(piedrasObtenidas);
			this.Reiniciar();
			
			yield return StartCoroutine(peticionEdificio.WaitEjecucion());

			this.peticionEnProceso = false;
			if (!peticionEdificio.resultadoOk) {
				Debug.Log("Fallo en el envio de la peticion para recoger monedas del edificio");
				AudioCollection._instance.Play("gui_error");
				InicializacionGestion.GetInstance().ReiniciarEscena();
				yield break;
			}
			// The confirmed stone balance is read from the same NuevaMoneda field the gold request
			// uses.
			if (peticionEdificio.NuevaMoneda >= 0) { // el valor seteado por el servidor tiene prioridad
				jugador.SumarPiedrasSinRefresco(peticionEdificio.NuevaMoneda - Usuario.GetInstance().Piedras);
			}
			
			// --- Solo para debugear: Envio de informacion hasta el gameObject TextoDebugPeticion.
			UILabel textoDebugPeticion = UnityEngine.GameObject.Find("TextoDebugPeticion").GetComponent<UILabel>();
			textoDebugPeticion.text = "COBRAR_PIEDRA edificio " + this.vista.modelo.Id + " debugServer: " + peticionEdificio.debugServer;
			textoDebugPeticion.text += "\nLOCAL balance usuario: " + Usuario.GetInstance().Piedras + ", cantidad obtenida: " + piedrasObtenidas;
		}

		/// <summary>
		/// Peticion para obtener vidas individualmente mediante peticion al servidor (appengine).
		/// </summary>
		/// <param name='vidas'>
		/// Vidas.
		/// </param>
		System.Collections.IEnumerator PeticionRecogerVidas(int vidas) {
			this.peticionEnProceso = true;
			PeticionEdificio peticionEdificio = new PeticionEdificio(
				PETICION_EDIFICIO_ACCION.COBRAR_VIDAS, vista.modelo.Id, false);
			// The free life capacity is clamped again at send time and never goes below 0.
			int vidasObtenidas = UnityEngine.Mathf.Max(UnityEngine.Mathf.Min(Usuario.GetInstance().MaximoVidas-Usuario.GetInstance().Vidas, vidas), 0);
			jugador.SumarVidasSinRefresco(vidasObtenidas);
			this.Reiniciar();
			
			yield return StartCoroutine(peticionEdificio.WaitEjecucion());

			this.peticionEnProceso = false;
			if (!peticionEdificio.resultadoOk) {
				Debug.Log("Fallo en el envio de la peticion para recoger vidas del edificio");
				AudioCollection._instance.Play("gui_error");
				InicializacionGestion.GetInstance().ReiniciarEscena();
				yield break;
			}
			if(peticionEdificio.NuevaMoneda >= 0) { // el valor seteado por el servidor tiene prioridad
				jugador.SumarVidasSinRefresco(peticionEdificio.NuevaMoneda - Usuario.GetInstance().Vidas);
			}
			
			// -- Solo para debugear: Envio de informacion hasta el gameObject TextoDebugPeticion.
			UILabel textoDebugPeticion = UnityEngine.GameObject.Find("TextoDebugPeticion").GetComponent<UILabel>();
			textoDebugPeticion.text = "COBRAR_VIDAS edificio " + this.vista.modelo.Id + " debugServer: " + peticionEdificio.debugServer;
			textoDebugPeticion.text += "\nLOCAL balance usuario: " + Usuario.GetInstance().Vidas + ", cantidad obtenida: " + vidasObtenidas;
		}
		
		/// <summary>
		/// Reinicia la fecha de ultima obtencion de recursos del edificio, oculta el bocadillo
		/// y anima los recursos obtenidos.
		/// </summary>
		void Reiniciar() {
			// Collection restarts the production window and the 30-second wait from the current
			// game time.
			vista.modelo.fechaUltimaObtencionRecursos = GameConfig.GetFechaActual();
			this.mostrandoRecursos = false;
			this.OcultarBocadillo();
			this.AnimarRecursosObtenidos();
			// The view is told 0 right away. The next refresh recalculates from the new date.
			vista.OnRecursosPorRecogerCambiado(0);
		}
		
		/// <summary>
		/// Oculta el texto de recursos obtenidos.
		/// </summary>
		public void OnTweenTextoRecursosObtenidosFinished() {
			Debug.Log("OnTweenTextoRecursosObtenidosFinished");
			this.textoRecursosObtenidos.gameObject.SetActive(false);
	 	}
	}
}
