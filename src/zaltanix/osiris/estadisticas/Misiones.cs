/*
 * Tracks the player's progress toward one active mission, picked from AlmacenMisiones, and pays
 * out its rewards. Counters and flags live in static fields: ints are saved with PlayerPrefs and
 * bools with PlayerPrefsX under the KEY_ constants. Gameplay code calls the static Add* methods,
 * which raise a counter or set an upgrade flag and then call ActualizarMisiones; that method
 * latches the per-match goals and sets misionCompletada once every requirement is met. Iniciar
 * must run on the instance before the fields hold saved values, and on a fresh save it draws the
 * first mission. Claiming goes through CobrarLogros, which credits rewards at once, confirms with
 * the server and calls RevertirMision if that fails.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using zaltanix.osiris.gestion;

namespace zaltanix.osiris.estadisticas
{
	public class Misiones : zaltanix.util.MonoBehaviour
	{
		/// <summary>
		/// Each key is the storage name of the field with the matching name. Changing a string
		/// makes the saved value under the old name unreadable, so Iniciar falls back to that
		/// read's default.
		/// </summary>
		private const string KEY_INDICE_MISION = "IndiceMision";
		private const string KEY_AMIGOS_INVITADOS = "AmigosInvitados";
		private const string KEY_NIVELES_SUBIDOS = "NivelesSubidos";
		private const string KEY_PARTIDAS_NORMALES_GANADAS = "PartidasNormalesGanadas";
		private const string KEY_PARTIDAS_RANKING_GANADAS = "PartidasRankingGanadas";
		private const string KEY_UNIDADES_MATADAS_PARTIDA = "UnidadesMatadasPartida";
		private const string KEY_UNIDADES_MATADAS_PARTIDA_COMPLETADO = "UnidadesMatadasPartidaCompletado";
		private const string KEY_UNIDADES_INVOCADAS_PARTIDA = "UnidadesInvocadasPartida";
		private const string KEY_UNIDADES_INVOCADAS_PARTIDA_COMPLETADO = "UnidadesInvocadasPartidaCompletado";
		private const string KEY_TORRES_CONSTRUIDAS_PARTIDA = "TorresConstruidasPartida";
		private const string KEY_TORRES_CONSTRUIDAS_PARTIDA_COMPLETADO = "TorresConstruidasPartidaCompletado";
		private const string KEY_SAQUEOS_REALIZADOS = "SaqueosRealizados";
		private const string KEY_SAQUEOS_REALIZADOS_COMPLETADO = "SaqueosRealizadosCompletado";
		private const string KEY_TORRE_SUBIDA = "TorreSubida";
		private const string KEY_UNIDAD_SUBIDA = "UnidadSubida";
		private const string KEY_TECNOLOGIA_SUBIDA = "TecnologiaSubida";
		private const string KEY_MEJORA_UNIDAD_SUBIDA = "MejoraUnidadSubida";
		private const string KEY_EDIFICIO_SUBIDO = "EdificioSubido";
		private const string KEY_MISION_COBRADA = "MisionCobrada";
		private const string KEY_PRIMERA_MISION = "PrimeraMision";

		/// <summary>
		/// Set either by Awake or by GetInstance; the first instance to get here is the one that
		/// survives scene loads.
		/// </summary>
		private static Misiones instance;

		/// <summary>
		/// Holds the Id of the active mission, which is passed straight to
		/// AlmacenMisiones._GetMision. A value of -1 means no mission has been drawn yet, and most
		/// readers return early on any negative value.
		/// </summary>
		private static int indiceMision = -1;
		private static int amigosInvitados;
		private static int nivelesSubidos;
		private static int partidasNormalesGanadas;
		private static int partidasRankingGanadas;
		/// <summary>
		/// Per-match counters, zeroed by ReiniciarDatosPartida. Each has a *Completado flag that
		/// latches true once a single match reaches the mission's target, so a later reset does not
		/// undo it.
		/// </summary>
		private static int unidadesMatadasPartida;
		private static bool unidadesMatadasPartidaCompletado;
		private static int unidadesInvocadasPartida;
		private static bool unidadesInvocadasPartidaCompletado;
		private static int torresConstruidasPartida;
		private static bool torresConstruidasPartidaCompletado;
		/// <summary>
		/// Not reset per match, only by ObtenerNuevaMision, but still latched through its own
		/// *Completado flag like the per-match goals.
		/// </summary>
		private static int saqueosRealizados;
		private static bool saqueosRealizadosCompletado;
		/// <summary>
		/// Upgrade flags. Each is set only while the active mission is incomplete and its target id
		/// matches the upgraded model.
		/// </summary>
		private static bool torreSubida;
		private static bool unidadSubida;
		private static bool tecnologiaSubida;
		private static bool mejoraUnidadSubida;
		private static bool edificioSubido;
		/// <summary>
		/// Not saved. It is set only inside ActualizarMisiones and cleared by ObtenerNuevaMision,
		/// so after Iniciar it stays false until the next ActualizarMisiones call.
		/// </summary>
		private static bool misionCompletada;
		/// <summary>
		/// Saved, unlike misionCompletada. It stops the same mission from being claimed twice until
		/// ObtenerNuevaMision clears it.
		/// </summary>
		private static bool misionCobrada;

		public static int AmigosInvitados { get { return amigosInvitados; }}
		public static int NivelesSubidos { get { return nivelesSubidos; }}
		public static int PartidasNormalesGanadas { get { return partidasNormalesGanadas; }}
		public static int PartidasRankingGanadas { get { return partidasRankingGanadas; }}
		public static int UnidadesMatadasPartida { get { return unidadesMatadasPartida; }}
		public static bool UnidadesMatadasPartidaCompletado { get { return unidadesMatadasPartidaCompletado; }}
		public static int UnidadesInvocadasPartida { get { return unidadesInvocadasPartida; }}
		public static bool UnidadesInvocadasPartidaCompletado { get { return unidadesInvocadasPartidaCompletado; }}
		public static int TorresConstruidasPartida { get { return torresConstruidasPartida; }}
		public static bool TorresConstruidasPartidaCompletado { get { return torresConstruidasPartidaCompletado; }}
		public static int SaqueosRealizados { get { return saqueosRealizados; }}
		public static bool SaqueosRealizadosCompletado { get { return saqueosRealizadosCompletado; }}
		public static bool TorreSubida { get { return torreSubida; }}
		public static bool UnidadSubida { get { return unidadSubida; }}
		public static bool TecnologiaSubida { get { return tecnologiaSubida; }}
		public static bool MejoraUnidadSubida { get { return mejoraUnidadSubida; }}
		public static bool EdificioSubido { get { return edificioSubido; }}


		/// <summary>
		/// Lazily finds an existing component or creates a new GameObject for it. AddComponent runs
		/// Awake before instance is assigned here, so Awake sees null and adopts the new object as
		/// the persistent instance.
		/// </summary>
		public static Misiones GetInstance()
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(Misiones)) as Misiones;
				
				if (instance == null)
				{
					GameObject obj = new GameObject("Misiones");
					instance = obj.AddComponent<Misiones>();
				}	
			}
			return instance;
		}
		
		/// <summary>
		/// The first instance is kept and made persistent, and any later one destroys itself before
		/// the mission check. DontDestroyOnLoad is called only while the game is playing.
		/// </summary>
		void Awake()
		{
			if (instance == null)
            {
                instance = this;
                if (Application.isPlaying)
                {
                    DontDestroyOnLoad(this.gameObject);
                }
            }
            else if (instance != this)
            {
                Debug.Log("Instancia innecesaria de Misiones descartada.");
                Destroy(gameObject);
                return;
            }
			 
			// Comprobar el consistencia en el número de objetivos
			foreach (Mision mision in zaltanix.osiris.almacen.AlmacenMisiones.misiones)
			{
				// Each mission must report between 0 and 3 objectives.
				zaltanix.util.DebugExtra.ASSERT(mision.GetNumeroObjectivos() <= 3 && mision.GetNumeroObjectivos() >= 0, "La mision con id " + mision.Id + " tiene " + mision.GetNumeroObjectivos() + " objetivos");
			}
		}
		
		/// <summary>
		/// Counters keep growing even without an active mission, because ActualizarMisiones then
		/// returns at once. ObtenerNuevaMision zeroes them when a mission is drawn.
		/// </summary>
		public static void AddAmigoInvitado()
		{
			amigosInvitados++;
			PlayerPrefs.SetInt(KEY_AMIGOS_INVITADOS, amigosInvitados);
			ActualizarMisiones();
		}
		
		public static void AddPartidaNormalGanada()
		{
			partidasNormalesGanadas++;
			PlayerPrefs.SetInt(KEY_PARTIDAS_NORMALES_GANADAS, partidasNormalesGanadas);
			ActualizarMisiones();
        }
		
		public static void AddPartidaRankingGanada()
		{
			partidasRankingGanadas++;
			PlayerPrefs.SetInt(KEY_PARTIDAS_RANKING_GANADAS, partidasRankingGanadas);
			ActualizarMisiones();
        }
		
		/// <summary>
		/// Counts for the current match only. ReiniciarDatosPartida evaluates the total first and
		/// then zeroes it.
		/// </summary>
		public static void AddUnidadesMatadasPartida()
		{
			unidadesMatadasPartida++;
			PlayerPrefs.SetInt(KEY_UNIDADES_MATADAS_PARTIDA, unidadesMatadasPartida);
			ActualizarMisiones();
        }
		
		public static void AddUnidadesInvocadasPartida()
		{
			unidadesInvocadasPartida++;
			PlayerPrefs.SetInt(KEY_UNIDADES_INVOCADAS_PARTIDA, unidadesInvocadasPartida);
			ActualizarMisiones();
        }
		
		public static void AddTorresConstruidasPartida()
		{
			torresConstruidasPartida++;
			PlayerPrefs.SetInt(KEY_TORRES_CONSTRUIDAS_PARTIDA, torresConstruidasPartida);
			ActualizarMisiones();
        }

		/// <summary>
		/// Unlike the three per-match counters, this total keeps growing across matches until a new
		/// mission is drawn.
		/// </summary>
		public static void AddSaqueoRealizado()
		{
			saqueosRealizados++;
			PlayerPrefs.SetInt(KEY_SAQUEOS_REALIZADOS, saqueosRealizados);
			ActualizarMisiones();
        }

		/// <summary>
		/// Only counts while a mission is active and not yet completed; -2 in the mission accepts
		/// any tower, and the tower must reach the mission's level.
		/// </summary>
		public static void AddTorreSubida(zaltanix.osiris.gameplay.TorreModelo modelo)
		{
			if(indiceMision >= 0 && ! misionCompletada)
			{
				Mision mision = zaltanix.osiris.almacen.AlmacenMisiones._GetMision(indiceMision);
				int torreMision = mision.IdTorreUpgradear;
				// Example: a mission with IdTorreUpgradear 5 and TierTorreUpgradear 3 ignores
				// tower 5 at nivel 2 and sets the flag when it reaches nivel 3.
				if((torreMision == modelo.id || torreMision == -2) && modelo.nivel >= mision.TierTorreUpgradear)
				{
					torreSubida = true;
					PlayerPrefsX.SetBool(KEY_TORRE_SUBIDA, torreSubida);
					ActualizarMisiones();
				}
			}
        }
		
		/// <summary>
		/// Unlike AddTorreSubida, there is no level requirement here: any upgrade of the matching
		/// unit, or of any unit with -2, sets the flag.
		/// </summary>
		public static void AddUnidadSubida(zaltanix.osiris.gameplay.UnidadModelo modelo)
		{
			if(indiceMision >= 0 && ! misionCompletada)
			{
				int unidadMision = zaltanix.osiris.almacen.AlmacenMisiones._GetMision(indiceMision).IdUnidadUpgradear;
				if(unidadMision == modelo.ID || unidadMision == -2)
				{
					unidadSubida = true;
					PlayerPrefsX.SetBool(KEY_UNIDAD_SUBIDA, unidadSubida);
					ActualizarMisiones();
				}
			}
        }
		
		/// <summary>
		/// The level total grows whether or not a mission is active. tier is 1-based, so tier 2
		/// reads NivelSubirTier[1], and tier must be at least 1 or the index falls outside the
		/// array.
		/// </summary>
		public static void AddMejoraSubida(zaltanix.osiris.gestion.MejoraModelo modelo)
		{
			nivelesSubidos+=modelo.NivelSubirTier[modelo.tier-1];
			PlayerPrefs.SetInt(KEY_NIVELES_SUBIDOS, nivelesSubidos);
			
			if(indiceMision >= 0 && ! misionCompletada)
			{
				Mision mision = zaltanix.osiris.almacen.AlmacenMisiones._GetMision(indiceMision);
				// Only TECNOLOGIA and UNIDAD upgrades can set a flag. Other types add only to
				// nivelesSubidos.
				if(modelo.Tipo == PETICION_MEJORA_TIPO.TECNOLOGIA)
				{
					if(mision.IdTecnologiaUpgradear == modelo.Id || mision.IdTecnologiaUpgradear == -2)
					{
						tecnologiaSubida = true;
						PlayerPrefsX.SetBool(KEY_TECNOLOGIA_SUBIDA, tecnologiaSubida);
						ActualizarMisiones();
					}
				}
				else if(modelo.Tipo == PETICION_MEJORA_TIPO.UNIDAD)
				{
					if(mision.IdMejoraUnidadUpgradear == modelo.Id || mision.IdMejoraUnidadUpgradear == -2)
					{
						mejoraUnidadSubida = true;
						PlayerPrefsX.SetBool(KEY_MEJORA_UNIDAD_SUBIDA, mejoraUnidadSubida);
						ActualizarMisiones();
					}
				}
			}
			// Runs even when no flag changed, so that the larger nivelesSubidos total is checked
			// against the mission.
			ActualizarMisiones();
        }
		
		public static void AddEdificioSubido(zaltanix.osiris.gestion.EdificioModelo modelo)
		{
			// Same 1-based tier lookup as AddMejoraSubida.
			nivelesSubidos+=modelo.NivelSubirTier[modelo.tier-1];
			PlayerPrefs.SetInt(KEY_NIVELES_SUBIDOS, nivelesSubidos);
			
			if(indiceMision >= 0 && ! misionCompletada)
			{
				Mision mision = zaltanix.osiris.almacen.AlmacenMisiones._GetMision(indiceMision);
				// -2 accepts any building, and -3 accepts only buildings that
				// AlmacenEdificios._EsEdificioTorre reports true for.
				if(mision.IdEdificioUpgradear == modelo.Id 
				|| mision.IdEdificioUpgradear == -2
				|| (mision.IdEdificioUpgradear == -3 && zaltanix.osiris.almacen.AlmacenEdificios._EsEdificioTorre(modelo.Id)))
				{
					edificioSubido = true;
					PlayerPrefsX.SetBool(KEY_EDIFICIO_SUBIDO, edificioSubido);
					ActualizarMisiones();
				}
			}
			ActualizarMisiones();
        }
		
		/// <summary>
		/// Per-instance guard, so the saved state is loaded into the static fields only once.
		/// </summary>
		bool iniciado = false;
		public void Iniciar()
		{
			if(iniciado)return;
			iniciado = true;
			
			// Default -1 leaves the component without a mission until ObtenerNuevaMision runs.
			indiceMision = PlayerPrefs.GetInt(KEY_INDICE_MISION, -1);
			misionCobrada = PlayerPrefsX.GetBool(KEY_MISION_COBRADA, false);
			
			amigosInvitados = PlayerPrefs.GetInt(KEY_AMIGOS_INVITADOS, 0);
			nivelesSubidos = PlayerPrefs.GetInt(KEY_NIVELES_SUBIDOS, 0);
			
			partidasNormalesGanadas = PlayerPrefs.GetInt(KEY_PARTIDAS_NORMALES_GANADAS, 0);
			partidasRankingGanadas = PlayerPrefs.GetInt(KEY_PARTIDAS_RANKING_GANADAS, 0);
			
			unidadesMatadasPartida = PlayerPrefs.GetInt(KEY_UNIDADES_MATADAS_PARTIDA, 0);
			unidadesMatadasPartidaCompletado = PlayerPrefsX.GetBool(KEY_UNIDADES_MATADAS_PARTIDA_COMPLETADO, false);
			unidadesInvocadasPartida = PlayerPrefs.GetInt(KEY_UNIDADES_INVOCADAS_PARTIDA, 0);
			unidadesInvocadasPartidaCompletado = PlayerPrefsX.GetBool(KEY_UNIDADES_INVOCADAS_PARTIDA_COMPLETADO, false);
			torresConstruidasPartida = PlayerPrefs.GetInt(KEY_TORRES_CONSTRUIDAS_PARTIDA, 0);
			torresConstruidasPartidaCompletado = PlayerPrefsX.GetBool(KEY_TORRES_CONSTRUIDAS_PARTIDA_COMPLETADO, false);
			saqueosRealizados = PlayerPrefs.GetInt(KEY_SAQUEOS_REALIZADOS, 0);
			saqueosRealizadosCompletado = PlayerPrefsX.GetBool(KEY_SAQUEOS_REALIZADOS_COMPLETADO, false);
			
			torreSubida = PlayerPrefsX.GetBool(KEY_TORRE_SUBIDA, false);
			unidadSubida = PlayerPrefsX.GetBool(KEY_UNIDAD_SUBIDA, false);
			tecnologiaSubida = PlayerPrefsX.GetBool(KEY_TECNOLOGIA_SUBIDA, false);
			mejoraUnidadSubida = PlayerPrefsX.GetBool(KEY_MEJORA_UNIDAD_SUBIDA, false);
			edificioSubido = PlayerPrefsX.GetBool(KEY_EDIFICIO_SUBIDO, false);

			// The flag defaults to true on a fresh save, so a mission is drawn exactly once. The
			// flag is cleared before the draw.
			if(PlayerPrefsX.GetBool(KEY_PRIMERA_MISION, true))
			{
				PlayerPrefsX.SetBool(KEY_PRIMERA_MISION, false);
				ObtenerNuevaMision();
			}
		}
		
		/// <summary>
		/// Re-evaluates the active mission. It does nothing without a mission and stops changing
		/// state once the mission is complete. Every counter is compared with &gt;=, so a target of
		/// 0 is met at once.
		/// </summary>
		public static void ActualizarMisiones()
		{
			if(indiceMision < 0 || misionCompletada) return;

			Mision mision = zaltanix.osiris.almacen.AlmacenMisiones._GetMision(indiceMision);			
			
			// Comprobar estadísticas que no actualizan hasta el fin de la partida
			if(unidadesMatadasPartida >= mision.UnidadesMatadasPartida)
			{
				unidadesMatadasPartidaCompletado = true;
				PlayerPrefsX.SetBool(KEY_UNIDADES_MATADAS_PARTIDA_COMPLETADO, unidadesMatadasPartidaCompletado);
			}
			if(unidadesInvocadasPartida >= mision.UnidadesInvocadasPartida)
			{
				unidadesInvocadasPartidaCompletado = true;
				PlayerPrefsX.SetBool(KEY_UNIDADES_INVOCADAS_PARTIDA_COMPLETADO, unidadesInvocadasPartidaCompletado);
			}
			if(torresConstruidasPartida >= mision.TorresConstruidasPartida)
			{
				torresConstruidasPartidaCompletado = true;
				PlayerPrefsX.SetBool(KEY_TORRES_CONSTRUIDAS_PARTIDA_COMPLETADO, torresConstruidasPartidaCompletado);
			}
			if(saqueosRealizados >= mision.SaqueosRealizados)
			{
				saqueosRealizadosCompletado = true;
				PlayerPrefsX.SetBool(KEY_SAQUEOS_REALIZADOS_COMPLETADO, saqueosRealizadosCompletado);
			}
			
			// Comprobar misión completada globalmente
			if(nivelesSubidos >= mision.NivelesSubidos && amigosInvitados >= mision.AmigosInvitados
				&& partidasNormalesGanadas >= mision.PartidasNormalesGanadas && partidasRankingGanadas >= mision.PartidasRankingGanadas
				&& unidadesMatadasPartidaCompletado && unidadesInvocadasPartidaCompletado
				&& torresConstruidasPartidaCompletado && saqueosRealizadosCompletado)
			{
				// The nested ifs act as one AND. An id of -1 means that upgrade is not required,
				// and any other value needs its flag.
				if(mision.IdEdificioUpgradear == -1 || edificioSubido)
				if(mision.IdMejoraUnidadUpgradear == -1 || mejoraUnidadSubida)
				if(mision.IdTecnologiaUpgradear == -1 || tecnologiaSubida)
				if(mision.IdTorreUpgradear == -1 || torreSubida)
				if(mision.IdUnidadUpgradear == -1 || unidadSubida)
				misionCompletada = true;
			}
		}
		
		/// <summary>
		/// True only for a completed, unclaimed mission; it does not check resource limits.
		/// </summary>
		public static bool HayMisionPorCobrar()
		{
			return (misionCompletada && !misionCobrada);
		}
		
		public static bool PuedeCobrarMision()
		{
			if(indiceMision < 0 || !misionCompletada || misionCobrada) return false;
			
			Mision mision = zaltanix.osiris.almacen.AlmacenMisiones._GetMision(indiceMision);
			
			// Checks gold and stones only: claiming is refused if either would exceed its maximum.
			// Example: 900 coins plus a reward of 200 against a maximum of 1000 gives false.
			if(Usuario.GetInstance().Monedas + mision.RecompensaOro > Usuario.GetInstance().MaximoMonedas
				|| Usuario.GetInstance().Piedras + mision.RecompensaPiedra > Usuario.GetInstance().MaximoPiedras) 
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Same guards as PuedeCobrarMision, but each of these three tests only one resource
		/// against its maximum.
		/// </summary>
		public static bool PuedeCobrarOroMision()
		{
			if(indiceMision < 0 || !misionCompletada || misionCobrada) return false;
			
			Mision mision = zaltanix.osiris.almacen.AlmacenMisiones._GetMision(indiceMision);
			
			if(Usuario.GetInstance().Monedas + mision.RecompensaOro > Usuario.GetInstance().MaximoMonedas) 
			{
				return false;
			}
			return true;
		}
		
		public static bool PuedeCobrarPiedrasMision()
		{
			if(indiceMision < 0 || !misionCompletada || misionCobrada) return false;
			
			Mision mision = zaltanix.osiris.almacen.AlmacenMisiones._GetMision(indiceMision);
			
			if(Usuario.GetInstance().Piedras + mision.RecompensaPiedra > Usuario.GetInstance().MaximoPiedras) 
			{
				return false;
			}
			return true;
		}
		
		public static bool PuedeCobrarVidasMision()
		{
			if(indiceMision < 0 || !misionCompletada || misionCobrada) return false;
			
			Mision mision = zaltanix.osiris.almacen.AlmacenMisiones._GetMision(indiceMision);
			
			if(Usuario.GetInstance().Vidas + mision.RecompensaVidas > Usuario.GetInstance().MaximoVidas) 
			{
				return false;
			}
			return true;
		}
		
		public static bool MisionCobrada()
		{
			return misionCobrada;
		}
		
		/// <summary>
		/// Must be called on the instance, because it starts the coroutine by name on this
		/// MonoBehaviour.
		/// </summary>
		public void CobrarLogros()
		{
			if(HayMisionPorCobrar() && PuedeCobrarMision())
			{
				StartCoroutine("PeticionCobrarMision");
			}
		}
		
		/// <summary>
		/// Rewards are granted and marked claimed locally before the server answers; a failed
		/// request clears the claimed flag and RevertirMision undoes the rewards.
		/// </summary>
		private IEnumerator PeticionCobrarMision()
		{
			Mision mision = zaltanix.osiris.almacen.AlmacenMisiones._GetMision(indiceMision);
			// Carries the mission's gold, stone and lives rewards, with 0 passed in the fourth
			// slot.
			PeticionMisiones peticionMisiones = new PeticionMisiones(PeticionMisiones.PETICION_MISIONES_ACCION.REWARD_MISION, mision.RecompensaOro, mision.RecompensaPiedra, 0, mision.RecompensaVidas);
			
			// Needs an object named "InterfazRecursos" with a JugadorControlador in the loaded
			// scene; without it Find returns null and the next line throws.
			JugadorControlador jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
			jugador.SumarMonedas(mision.RecompensaOro);
			jugador.SumarPiedras(mision.RecompensaPiedra);
			jugador.SumarVidas(mision.RecompensaVidas);
			
			// Marked claimed and saved before the request is awaited, so a second CobrarLogros
			// during the wait fails the HayMisionPorCobrar check.
			misionCobrada = true;
			PlayerPrefsX.SetBool(KEY_MISION_COBRADA, misionCobrada);
			
			yield return StartCoroutine(peticionMisiones.WaitEjecucion());
			
			// Two failures are handled separately: resultadoOk covers the request itself, and
			// resultadoLogicoOk covers a server-side refusal whose msg is logged. Both go through
			// RevertirMision.
			if( !peticionMisiones.resultadoOk ) 
			{
				Debug.Log("NO FUE BIEN, NI REEINTENTANDOLO");
				RevertirMision();
				yield break;
			}

			if( ! peticionMisiones.resultadoLogicoOk) 
			{
				Debug.Log("REPORT "+peticionMisiones.msg);
				RevertirMision();
				yield break;
			}
		}
		
		/// <summary>
		/// In the Management scene the scene is reloaded so the displayed resources are rebuilt;
		/// elsewhere the rewards credited before the request are taken back.
		/// </summary>
		public void RevertirMision()
		{
			zaltanix.util.AudioCollection._instance.Play("gui_error");
			
			misionCobrada = false;
			PlayerPrefsX.SetBool(KEY_MISION_COBRADA, misionCobrada);
			
			if(Application.loadedLevelName == "Management")
			{
				InicializacionGestion.GetInstance().ReiniciarEscena();
			}
			else
			{
				// Subtracts from Usuario directly, by the same amounts that JugadorControlador
				// added in PeticionCobrarMision.
				Mision mision = zaltanix.osiris.almacen.AlmacenMisiones._GetMision(indiceMision);
				Usuario.GetInstance().Monedas -= mision.RecompensaOro;
				Usuario.GetInstance().Piedras -= mision.RecompensaPiedra;
				Usuario.GetInstance().Vidas -= mision.RecompensaVidas;
			}
		}
		
		/// <summary>
		/// The tier comes from the player's level. Random.Range with ints excludes its upper bound,
		/// so 4 missions in a tier give a local index from 0 to 3. The saved value is that
		/// mission's Id, not the local index.
		/// </summary>
		public static void ObtenerNuevaMision()
		{
			Debug.Log("ObtenerNuevaMision");
			int tier = zaltanix.osiris.almacen.AlmacenMisiones._GetRangoTierMision(Usuario.GetInstance().Nivel);
			int numeroMisiones = zaltanix.osiris.almacen.AlmacenMisiones._GetNumeroMisionesTier(tier);
			int indiceLocal = Random.Range(0,numeroMisiones);
			indiceMision = zaltanix.osiris.almacen.AlmacenMisiones._GetMisionTier(tier, indiceLocal).Id;
			PlayerPrefs.SetInt(KEY_INDICE_MISION, indiceMision);
			
			// Clears completion and the claimed flag first, so the new mission starts unclaimed.
			misionCompletada = false;
			misionCobrada = false;
			PlayerPrefsX.SetBool(KEY_MISION_COBRADA, misionCobrada);
			
			// Every counter and flag is zeroed and saved, so progress from the previous mission
			// does not carry over.
			amigosInvitados = 0;
			PlayerPrefs.SetInt(KEY_AMIGOS_INVITADOS, amigosInvitados);
			nivelesSubidos = 0;
			PlayerPrefs.SetInt(KEY_NIVELES_SUBIDOS, nivelesSubidos);
			
			partidasNormalesGanadas = 0;
			PlayerPrefs.SetInt(KEY_PARTIDAS_NORMALES_GANADAS, partidasNormalesGanadas);
			partidasRankingGanadas = 0;
			PlayerPrefs.SetInt(KEY_PARTIDAS_RANKING_GANADAS, partidasRankingGanadas);
			
			unidadesMatadasPartida = 0;
			PlayerPrefs.SetInt(KEY_UNIDADES_MATADAS_PARTIDA, unidadesMatadasPartida);
			unidadesMatadasPartidaCompletado = false;
			PlayerPrefsX.SetBool(KEY_UNIDADES_MATADAS_PARTIDA_COMPLETADO, unidadesMatadasPartidaCompletado);
			unidadesInvocadasPartida = 0;
			PlayerPrefs.SetInt(KEY_UNIDADES_INVOCADAS_PARTIDA, unidadesInvocadasPartida);
			unidadesInvocadasPartidaCompletado = false;
			PlayerPrefsX.SetBool(KEY_UNIDADES_INVOCADAS_PARTIDA_COMPLETADO, unidadesInvocadasPartidaCompletado);
			torresConstruidasPartida = 0;
			PlayerPrefs.SetInt(KEY_TORRES_CONSTRUIDAS_PARTIDA, torresConstruidasPartida);
			torresConstruidasPartidaCompletado = false;
			PlayerPrefsX.SetBool(KEY_TORRES_CONSTRUIDAS_PARTIDA_COMPLETADO, torresConstruidasPartidaCompletado);
			saqueosRealizados = 0;
			PlayerPrefs.SetInt(KEY_SAQUEOS_REALIZADOS, saqueosRealizados);
			saqueosRealizadosCompletado = false;
			PlayerPrefsX.SetBool(KEY_SAQUEOS_REALIZADOS_COMPLETADO, saqueosRealizadosCompletado);
						
			torreSubida = false;
			PlayerPrefsX.SetBool(KEY_TORRE_SUBIDA, torreSubida);
			unidadSubida = false;
			PlayerPrefsX.SetBool(KEY_UNIDAD_SUBIDA, unidadSubida);
			tecnologiaSubida = false;
			PlayerPrefsX.SetBool(KEY_TECNOLOGIA_SUBIDA, tecnologiaSubida);
			mejoraUnidadSubida = false;
			PlayerPrefsX.SetBool(KEY_MEJORA_UNIDAD_SUBIDA, mejoraUnidadSubida);
			edificioSubido = false;
			PlayerPrefsX.SetBool(KEY_EDIFICIO_SUBIDO, edificioSubido);
		}
		
		/// <summary>
		/// Returns null while no mission has been drawn.
		/// </summary>
		public Mision GetMisionActual()
		{
			if(indiceMision < 0)
			{
				return null;
			}
			return zaltanix.osiris.almacen.AlmacenMisiones._GetMision(indiceMision);
		}
		
		/// <summary>
		/// Evaluates before zeroing, so that this match's counts can latch their *Completado flags
		/// before they are lost.
		/// </summary>
		public static void ReiniciarDatosPartida()
		{
			ActualizarMisiones();
			unidadesMatadasPartida = 0;
			PlayerPrefs.SetInt(KEY_UNIDADES_MATADAS_PARTIDA, unidadesMatadasPartida);
			unidadesInvocadasPartida = 0;
			PlayerPrefs.SetInt(KEY_UNIDADES_INVOCADAS_PARTIDA, unidadesInvocadasPartida);
			torresConstruidasPartida = 0;
			PlayerPrefs.SetInt(KEY_TORRES_CONSTRUIDAS_PARTIDA, torresConstruidasPartida);
		}
	}
}
