using System;
using System.Collections.Generic;
using System.Collections;
using zaltanix.util;
using zaltanix.osiris.almacen;
using Debug = UnityEngine.Debug;

namespace zaltanix.osiris.estadisticas {
	/// <summary>
	/// Singleton that evaluates all achievements in AlmacenLogros.logros, counts pending claims and
	/// sends claim requests to the server.
	/// </summary>
	public class Logros : MonoBehaviour {
		private bool iniciado;
		private static Logros instance;

		/// <summary>
		/// Finds an existing component in the scene or creates a new object, so callers always get
		/// an instance.
		/// </summary>
		public static Logros GetInstance ()
		{
			if (instance == null) {
				instance = FindObjectOfType (typeof(Logros)) as Logros;
				if (instance == null) {
					UnityEngine.GameObject container = new UnityEngine.GameObject ("Logros");
					instance = container.AddComponent<Logros> ();
				}
			}
			
			return instance;
		}
		
		/// <summary>
		/// The first instance survives scene loads; any later duplicate destroys its own object so
		/// only one set of coroutines and state exists.
		/// </summary>
		private void Awake () {
			if (instance == null) {
				instance = this;
				if (UnityEngine.Application.isPlaying) {
					DontDestroyOnLoad(gameObject);
				}
			} else if (instance != this) {
				Debug.Log ("Instancia innecesaria de Logros descartada.");

				Destroy (gameObject);
				return;
			}
		}

		// Un flag para definir si la carga de logros la ha realizado el usuario desde el servidor
		// o se ha realizado de manera forzada
		// Se utiliza para soportar el caso en el que el usuario no pudo conectar con el servidor
		// para recuperar su perfil, sus logros y demás, y decide jugar una partida offline
		public void Iniciar() {
			// Only the first call loads state; later calls do nothing. IniciarForzado skips this
			// guard.
			if (iniciado) {
				return;
			}
			
			iniciado = true;

			IniciarForzado ();
		}

		// Este método actuará igual que Iniciar() pero forzará la carga de logros desde local,
		// independientemente de que haya sido obtenida desde el servidor o no
		// Se utiliza para soportar el caso en el que el usuario no pudo conectar con el servidor
		// para recuperar su perfil, sus logros y demás, y decide jugar una partida offline
		public void IniciarForzado() {
			// Reiniciamos los logros de la tabla
			foreach (Logro logro in AlmacenLogros.logros) {
				logro.completado = false;
				logro.cobrado = false;
			}

			ArrayList logrosIds = GameConfig.GetUsuarioLocalData().GetLogros();
			for (int i = 0; i < logrosIds.Count; i++) {
				// Stored ids are parsed from their string form; a non-numeric entry throws
				// FormatException. Ids on the stored list are treated as already claimed.
				int idLogro = int.Parse (logrosIds [i].ToString ());
				foreach (Logro logro in AlmacenLogros.logros) {
					if (logro.Id == idLogro) {
						logro.completado = true;
						logro.cobrado = true;
					}
				}
			}

			// primeraVez is true so achievements met during loading are marked without notifying
			// the player or reporting to the social platform.
			ActualizarLogros (true);
		}

		/// <summary>
		/// Achievements already completed are skipped, so an unlock is notified at most once per
		/// load.
		/// </summary>
		public static void ActualizarLogros(bool primeraVez) {
			foreach (Logro logro in AlmacenLogros.logros) {
				// Si el logro en cuestión ya está completado, no hacemos nada
				if (! logro.completado) {
					ActualizarLogro (logro, primeraVez);
				}
			}
		}

		private static void ActualizarLogro(Logro logro, bool primeraVez) {
			bool isLogroCumplido = false;

			switch (logro.Tipo) {
			case Logro.TipoLogro.COMPLETAR_CAMPAIGNS:
				isLogroCumplido = Estadisticas.CampaignsCompletadas >= logro.Cantidad;
				break;
			case Logro.TipoLogro.CONSTRUIR_TORRES:
				isLogroCumplido = Estadisticas.TorresConstruidas >= logro.Cantidad;
				break;
			case Logro.TipoLogro.COMPLETAR_NIVELES_CAMPAIGN:
				isLogroCumplido = Estadisticas.NivelesCampaignCompletados >= logro.Cantidad;
				break;
			case Logro.TipoLogro.GANAR_PARTIDAS_NORMALES:
				isLogroCumplido = Estadisticas.PartidasNormalesGanadas >= logro.Cantidad;
				break;
			case Logro.TipoLogro.GANAR_PARTIDAS_RANKING:
				isLogroCumplido = Estadisticas.PartidasRankingGanadas >= logro.Cantidad;
				break;
			case Logro.TipoLogro.GANAR_SAQUEOS:
				isLogroCumplido = Estadisticas.SaqueosGanados >= logro.Cantidad;
				break;
			case Logro.TipoLogro.INVITAR_AMIGOS:
				isLogroCumplido = Estadisticas.AmigosInvitados >= logro.Cantidad;
				break;
			case Logro.TipoLogro.INVOCAR_UNIDADES:
				isLogroCumplido = Estadisticas.UnidadesInvocadas >= logro.Cantidad;
				break;
			case Logro.TipoLogro.JUGAR_PARTIDAS_NORMALES:
				isLogroCumplido = Estadisticas.PartidasNormalesJugadas >= logro.Cantidad;
				break;
			case Logro.TipoLogro.JUGAR_PARTIDAS_RANKING:
				isLogroCumplido = Estadisticas.PartidasRankingJugadas >= logro.Cantidad;
				break;
			case Logro.TipoLogro.MATAR_UNIDADES:
				isLogroCumplido = Estadisticas.UnidadesMatadas >= logro.Cantidad;
				break;
			case Logro.TipoLogro.REALIZAR_SAQUEOS:
				isLogroCumplido = Estadisticas.SaqueosRealizados >= logro.Cantidad;
				break;
			case Logro.TipoLogro.SAQUEAR_ORO:
				isLogroCumplido = Estadisticas.OroSaqueado >= logro.Cantidad;
				break;
			case Logro.TipoLogro.SAQUEAR_PIEDRA:
				isLogroCumplido = Estadisticas.PiedraSaqueada >= logro.Cantidad;
				break;
			case Logro.TipoLogro.SEGUIR_FACEBOOK:
				isLogroCumplido = Usuario.GetInstance ().LikeFacebook;
				break;
			case Logro.TipoLogro.SEGUIR_TWITTER:
				isLogroCumplido = Usuario.GetInstance ().FollowTwitter;
				break;
			case Logro.TipoLogro.SUBIR_NIVELES:
				isLogroCumplido = Estadisticas.NivelesSubidos >= logro.Cantidad;
				break;
			case Logro.TipoLogro.COMPLETAR_NIVEL_CAMPAIGN:
				// El logo está definido en la tabla como Capítulo,Nivel, por lo que el
				// capítulo es el número resultante de dividir entre mil y el nivel es el
				// el resto de dividir entre mil
				int capitulo = logro.Cantidad / 1000;
				int nivel = logro.Cantidad %1000;

				// The level counts as completed when its stored score is zero or higher.
				isLogroCumplido = (Usuario.GetInstance().GetScore(capitulo,nivel) >= 0);
				break;
			default:
				DebugExtra.ASSERT (false, "No se ha definido la actualización de logro para el tipo de logro " + logro.Tipo.ToString ());
				break;
			}

			if (isLogroCumplido) {
				// Si el logro aún no estaba desbloqueado, avisamos al usuario
				if (! logro.completado && ! primeraVez) {
					string mensaje = Language.Get ("OT_ACHIEVEMENT_INGAME_NOTIFICATION", "OTROS");
					string nombre = Language.Get ("LOGRO_" + logro.Id + "_TITLE", "LOGROS").ToUpper();

					NotificacionesIngame.GetInstance().NotificarInmediato (mensaje, nombre, 0, "NotificacionInterna_Logro", null, NotificacionIngame.ModoNotificacion.TODO, NotificacionIngame.TipoNotificacion.LOGRO);
					
					// Reportamos el logro
					SocialApi.GetInstance().ReportProgreso (logro.Id, 1.0f);
				}


				// Marking completed must follow the notification check, which reads the old value.
				logro.completado = true;

				UnityEngine.GameObject jugadorControlador = UnityEngine.GameObject.Find ("InterfazRecursos");
				// Si estamos desbloqueando un logro y el combrueba finalizar desde Usuario.cs
				// no ha terminado aún, no podremos encontrar al jugador controlador
				if (jugadorControlador != null) {
					osiris.gestion.JugadorControlador jugador = jugadorControlador.GetComponent<osiris.gestion.JugadorControlador> ();
					jugador.vista.RefrescaAspecto ();
				}
			}
		}

		public int CalcularLogrosPorCobrarTier(Logro.TipoTier tier) {
			int numLogros = 0;

			foreach (Logro logro in AlmacenLogros.logros) {
				if (logro.Tier == tier && logro.completado && ! logro.cobrado) {
					numLogros++;
				}
			}

			return numLogros;
		}

		public int CalcularLogrosPorCobrar() {
			int numLogros = 0;
			
			foreach (Logro logro in AlmacenLogros.logros) {
				if (logro.completado && ! logro.cobrado) {
					numLogros++;
				}
			}
			
			return numLogros;
		}

		/// <summary>
		/// Returns true once the claim request has started; it returns false when the achievement
		/// is not completed, is already claimed, or its gold or stone reward would exceed storage.
		/// For example 900 coins plus 200 against a maximum of 1000 is refused. Premium currency
		/// and lives are never capped here.
		/// </summary>
		public bool CobrarLogro(Logro logro) {
			if (logro.completado && ! logro.cobrado) {
				switch (logro.TipoRecompensa) {
				case Logro.TipoRecurso.ORO:
					// Si la recompensa implica desbordar el máximo de oro que podemos guardar
					// no permitimos cobrarlo
					if (Usuario.GetInstance().Monedas + logro.Recompensa > Usuario.GetInstance().MaximoMonedas) {
						return false;
					}
					break;
				case Logro.TipoRecurso.PIEDRA:
					// Si la recompensa implica desbordar el máximo de piedra que podemos guardar
					// no permitimos cobrarlo
					if (Usuario.GetInstance().Piedras + logro.Recompensa > Usuario.GetInstance().MaximoPiedras) {
						return false;
					}
					break;
				case Logro.TipoRecurso.MONEDA_PREMIUM:
					break;
				case Logro.TipoRecurso.VIDAS:
					break;
				default:
					DebugExtra.ASSERT (false, "No está configurado el tipo de recompensa " + logro.TipoRecompensa.ToString ());
					break;
				}
				
				// Started by name so the coroutine can be found and stopped by that name.
				StartCoroutine( "PeticionCobrarLogro", logro);
				
				return true;
			}
			
			return false;

		}

		private IEnumerator PeticionCobrarLogro(Logro logro) {
			int recompensaOro = 0;
			int recompensaPiedra = 0;
			int recompensaMonedaPremium = 0;
			int recompensaVidas = 0;

			switch (logro.TipoRecompensa) {
			case Logro.TipoRecurso.ORO:
				recompensaOro = logro.Recompensa;
				break;
			case Logro.TipoRecurso.PIEDRA:
				recompensaPiedra = logro.Recompensa;
				break;
			case Logro.TipoRecurso.MONEDA_PREMIUM:
				recompensaMonedaPremium = logro.Recompensa;
				break;
			case Logro.TipoRecurso.VIDAS:
				recompensaVidas = logro.Recompensa;
				break;
			default:
				DebugExtra.ASSERT (false, "No está configurado el tipo de recompensa " + logro.TipoRecompensa.ToString ());
				break;
			}
			
			PeticionLogros peticionLogros = new PeticionLogros (
				PeticionLogros.PETICION_LOGROS_ACCION.ADD_LOGRO,
				
				logro.Id.ToString(), 
				recompensaOro, 
				recompensaPiedra, 
				recompensaMonedaPremium,
				recompensaVidas
				);			
			
			// Marked claimed and the resources added before the server answers, so a second claim
			// while the request is pending is rejected; on failure the Management scene is
			// restarted so its state is rebuilt.
			logro.cobrado = true;

			// Assumes the resource interface exists at claim time; unlike ActualizarLogro there is
			// no null check here.
			osiris.gestion.JugadorControlador jugador = UnityEngine.GameObject.Find ("InterfazRecursos").GetComponent<osiris.gestion.JugadorControlador> ();
			jugador.SumarMonedas(recompensaOro);
			jugador.SumarPiedras(recompensaPiedra);
			jugador.SumarMonedasPremium(recompensaMonedaPremium);
			jugador.SumarVidas(recompensaVidas);
			
			
			yield return StartCoroutine( peticionLogros.WaitEjecucion() );
			
			// A failed connection and a server-side rejection are handled the same way; outside
			// the Management scene nothing happens beyond the log.
			if (! peticionLogros.resultadoOk) {
				Debug.Log("NO FUE BIEN, NI REEINTENTANDOLO");
				if ( UnityEngine.Application.loadedLevelName == "Management" ) { 
					AudioCollection._instance.Play( "gui_error" );
					osiris.gestion.InicializacionGestion.GetInstance().ReiniciarEscena();
				}
				yield break;
			}
			if (! peticionLogros.resultadoLogicoOk) {
				Debug.Log("REPORT " + peticionLogros.msg);
				if (UnityEngine.Application.loadedLevelName == "Management") {
					AudioCollection._instance.Play( "gui_error" );
					osiris.gestion.InicializacionGestion.GetInstance().ReiniciarEscena();
				}
				yield break;
			}
		}
	}
}
