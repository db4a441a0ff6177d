/*
 * Holds one achievement definition plus its progress state. The constructor fixes the identity,
 * tier, target amount and reward, and those fields are read-only afterwards. The public flags
 * completado and cobrado are the only mutable state, and Logros changes them as achievements load,
 * unlock and get claimed. PorcentajeCompletado turns the global counters from Estadisticas, or the
 * Usuario social flags, into a clamped progress fraction. IconoRecompensa maps the reward resource
 * to a sprite name.
 */
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.estadisticas {
	public class Logro {
		public enum TipoLogro {
			SUBIR_NIVELES,
			INVITAR_AMIGOS,
			SEGUIR_FACEBOOK,
			SEGUIR_TWITTER,
			COMPLETAR_CAMPAIGNS,
			COMPLETAR_NIVELES_CAMPAIGN,
			JUGAR_PARTIDAS_NORMALES,
			GANAR_PARTIDAS_NORMALES,
			JUGAR_PARTIDAS_RANKING,
			GANAR_PARTIDAS_RANKING,
			REALIZAR_SAQUEOS,
			GANAR_SAQUEOS,
			SAQUEAR_ORO,
			SAQUEAR_PIEDRA,
			MATAR_UNIDADES,
			INVOCAR_UNIDADES,
			CONSTRUIR_TORRES,
			COMPLETAR_NIVEL_CAMPAIGN
		}

		public enum TipoRecurso {
			ORO,
			PIEDRA,
			MONEDA_PREMIUM,
			VIDAS
		}

		public enum TipoTier {
			MADERA,
			BRONCE,
			PLATA,
			ORO,
			PLATINO,
			DIAMANTE,
			MAX_TIPOTIER
		}

		/// <summary>
		/// Default for the last constructor parameter, so definitions that omit a technology reward
		/// store -1.
		/// </summary>
		public const int TECNOLOGIA_NINGUNA = -1;

		private int id;
		private TipoTier tier;
		private string nombre;
		private TipoLogro tipo;
		private int cantidad;
		private TipoRecurso tipoRecompensa;
		private int recompensa;
		private int idRecompensaTecnologia;
		/// <summary>
		/// Both flags start false in the constructor. Logros sets both true for ids saved locally,
		/// sets completado when the goal is met, and sets cobrado when the reward is claimed.
		/// CobrarLogro only accepts achievements that are completed and not yet claimed.
		/// </summary>
		public bool completado;
		public bool cobrado;

		public Logro (int _id,
		            TipoTier _tier,
		            string _nombre,
		            TipoLogro _tipo,
					int _cantidad,
		            TipoRecurso _tipoRecompensa,
		            int _recompensa,
					int _idRecompensaTecnologia = TECNOLOGIA_NINGUNA) {
			id = _id;
			tier = _tier;
			nombre = _nombre;
			tipo = _tipo;
			cantidad = _cantidad;
			tipoRecompensa = _tipoRecompensa;
			recompensa = _recompensa;
			idRecompensaTecnologia = _idRecompensaTecnologia;

			completado = false;
			cobrado = false;
		}

		public int Id {
			get {
				return id;
			}
		}

		public TipoTier Tier {
			get {
				return tier;
			}
		}

		public string Nombre {
			get {
				return nombre;
			}
		}

		public TipoLogro Tipo {
			get {
				return tipo;
			}
		}

		public int Cantidad {
			get {
				return cantidad;
			}
		}

		public TipoRecurso TipoRecompensa {
			get {
				return tipoRecompensa;
			}
		}

		public int Recompensa {
			get {
				return recompensa;
			}
		}

		public int IdRecompensaTecnologia {
			get {
				return idRecompensaTecnologia;
			}
		}

		/// <summary>
		/// Picks the counter that matches Tipo and returns the fraction of Cantidad reached,
		/// between 0 and 1.
		/// </summary>
		public float PorcentajeCompletado { 
			get {
				int completados = 0;
				switch (Tipo) {
				case TipoLogro.COMPLETAR_CAMPAIGNS:
					completados = Estadisticas.CampaignsCompletadas;
					break;
				case TipoLogro.CONSTRUIR_TORRES:
					completados = Estadisticas.TorresConstruidas;
					break;
				case TipoLogro.COMPLETAR_NIVELES_CAMPAIGN:
					completados = Estadisticas.NivelesCampaignCompletados;
					break;
				case TipoLogro.GANAR_PARTIDAS_NORMALES:
					completados = Estadisticas.PartidasNormalesGanadas;
					break;
				case TipoLogro.GANAR_PARTIDAS_RANKING:
					completados = Estadisticas.PartidasRankingGanadas;
					break;
				case TipoLogro.GANAR_SAQUEOS:
					completados = Estadisticas.SaqueosGanados;
					break;
				case TipoLogro.INVITAR_AMIGOS:
					completados = Estadisticas.AmigosInvitados;
					break;
				case TipoLogro.INVOCAR_UNIDADES:
					completados = Estadisticas.UnidadesInvocadas;
					break;
				case TipoLogro.JUGAR_PARTIDAS_NORMALES:
					completados = Estadisticas.PartidasNormalesJugadas;
					break;
				case TipoLogro.JUGAR_PARTIDAS_RANKING:
					completados = Estadisticas.PartidasRankingJugadas;
					break;
				case TipoLogro.MATAR_UNIDADES:
					completados = Estadisticas.UnidadesMatadas;
					break;
				case TipoLogro.REALIZAR_SAQUEOS:
					completados = Estadisticas.SaqueosRealizados;
					break;
				case TipoLogro.SAQUEAR_ORO:
					completados = Estadisticas.OroSaqueado;
					break;
				case TipoLogro.SAQUEAR_PIEDRA:
					completados = Estadisticas.PiedraSaqueada;
					break;
				case TipoLogro.SEGUIR_FACEBOOK:
					// The social follow flags count as 1 or 0, so with Cantidad 1 the progress is
					// either 0 or 1.
					completados = Usuario.GetInstance().LikeFacebook ? 1 : 0;
					break;
				case TipoLogro.SEGUIR_TWITTER:
					completados = Usuario.GetInstance().FollowTwitter ? 1 : 0;
					break;
				case TipoLogro.SUBIR_NIVELES:
					completados = Estadisticas.NivelesSubidos;
					break;
				case TipoLogro.COMPLETAR_NIVEL_CAMPAIGN:
					// No se hace nada, porque son logros ligados a un único nivel
					// y que solo se completan una vez
					completados = 0;
					break;
				default:
					// For an unhandled type, completados stays 0 after the assert.
					DebugExtra.ASSERT (false, "No se ha definido la actualización de logro para el tipo de logro " + Tipo.ToString ());
					break;
				}

				// Min caps overshoot and the float casts avoid integer division. For example, 120
				// kills against 50 gives 1.0, and 20 against 50 gives 0.4 instead of 0.
				float porcentaje = (float) UnityEngine.Mathf.Min(completados, Cantidad) / (float) Cantidad;
				return porcentaje;
			}
		}

		public string IconoRecompensa { 
			get {
				// For an unhandled reward type, an empty name is returned after the assert.
				string icono = string.Empty;
				switch (TipoRecompensa) {
				case TipoRecurso.ORO:
					icono = "icono_moneda";
					break;
				case TipoRecurso.PIEDRA:
					icono = "icono_piedra";
					break;
				case TipoRecurso.MONEDA_PREMIUM:
					icono = "icono_gema";
					break;
				case TipoRecurso.VIDAS:
					icono = "icono_corazon";
					break;
				default:
					DebugExtra.ASSERT (false, "No está configurado el tipo de recompensa " + TipoRecompensa.ToString ());
					break;
				}

				return icono;
			}
		}
	}
}
