/*
 * Models one mission as a set of goals plus gold, stone and lives rewards, all fixed by the
 * constructor and exposed through read-only properties. A goal is active when its counter is above
 * zero, or when its upgrade id differs from UPGRADEAR_NINGUNA. Active goals are addressed by an
 * index that follows one fixed field order. GetNumeroObjectivos counts the active goals,
 * GetTextoObjetivo builds the localized text for a given index, and GetObjetivoCompletado checks
 * that index against progress values read from Misiones. The three methods must walk the fields in
 * the same order, or one index would name different goals in each.
 */
using UnityEngine;
using zaltanix.osiris.almacen;
using zaltanix.util;

namespace zaltanix.osiris.estadisticas
{
	/// <summary>
	/// Only the constructor assigns the private fields and no setters exist, so an instance keeps
	/// its values for its whole life and can be shared without copying.
	/// </summary>
	public class Mision
	{
		//generico
		public const int UPGRADEAR_NINGUNA = -1;
		/// <summary>
		/// For an upgrade id field, -1 (UPGRADEAR_NINGUNA) turns that goal off, and -2 (this value)
		/// selects the "any" text instead of a named item. An id of 0 or above names a specific
		/// item.
		/// </summary>
		public const int UPGRADEAR_CUALQUIERA = -2;
		/// <summary>
		/// GetTextoObjetivo tests this value only for idEdificioUpgradear, where it selects the
		/// "any tower building" texts.
		/// </summary>
		public const int UPGRADEAR_EDIFICIO_TORRE = -3;
		
		/// <summary>
		/// id and tier identify the mission. No method in this class reads them except their
		/// getters.
		/// </summary>
		private int id = 0;
		private int tier = 0;
		/// <summary>
		/// Each counter from here down to saqueosRealizados is both the switch and the target for
		/// its goal. A value of 0 or less leaves the goal out of the count and the index order. A
		/// positive value is the amount shown in the text and, for the first four counters, the
		/// threshold compared in GetObjetivoCompletado.
		/// </summary>
		private int amigosInvitados = 0;
		private int nivelesSubidos = 0;
		private int partidasNormalesGanadas = 0;
		private int partidasRankingGanadas = 0;
		private int unidadesMatadasPartida = 0;
		private int unidadesInvocadasPartida = 0;
		private int torresConstruidasPartida = 0;
		private int saqueosRealizados = 0;
		
		//upgrades
		private int idTorreUpgradear = 0;
		/// <summary>
		/// Each tier pairs with the id above it. A tier above 0 picks the "specific level" text and
		/// is passed as a format argument. A tier of 0 or less picks the "any level" text.
		/// GetObjetivoCompletado does not read the tiers.
		/// </summary>
		private int tierTorreUpgradear = 0;
		private int idUnidadUpgradear = 0;
		private int tierUnidadUpgradear = 0;
		private int idTecnologiaUpgradear = 0;
		private int tierTecnologiaUpgradear = 0;
		private int idMejoraUnidadUpgradear = 0;
		private int tierMejoraUnidadUpgradear = 0;
		private int idEdificioUpgradear = 0;
		private int tierEdificioUpgradear = 0;
		
		//recompensas
		private int recompensaOro = 0;
		/// <summary>
		/// The rewards are only stored and returned by their getters. Nothing in this class pays
		/// them out.
		/// </summary>
		private int recompensaPiedra = 0;
		private int recompensaVidas = 0;
	
		/// <summary>
		/// Copies every argument as given, with no range checks. Note that levels raised comes
		/// before friends invited here, and that order matches the goal order in the methods below.
		/// Callers must pass -1 for each upgrade id they want disabled, because 0 is a valid id and
		/// enables the goal.
		/// </summary>
		public Mision( int _id, int _tier, 								//identificadores
						int _nivelesSubidos,							//nivel subidos del jugador
						int _amigosInvitados,							//amigos invitados
						int _partidasNormalesGanadas,					//partidas normales ganadadas
						int _partidasRankingGanadas,					//partidas de ranking ganadas
						int _unidadesMatadasPartida,					//unidades mayores matadas en partida
						int _unidadesInvocadasPartida,					//unidades mayores invocadas en partida
						int _torresConstruidasPartida,					//torres mayores construidas en partida
						int _saqueosRealizados,							//saqueos realizados (complegados servidor)
						
						//upgradeos
						int _idTorreUpgradear, 							//identificador de la torre a upgradear (Constructor modifica)
						int _tierTorreUpgradear,						//tier de la torre a upgradear (Constructor modifica)
						int _idUnidadUpgradear,							//identificador de la unidad a upgradear (Constructor modifica)
						int _tierUnidadUpgradear,						//tier de la unidad a upgradear (Constructor modifica)
						int _idTecnologiaUpgradear,						//identificador de la tecnologia a upgradear (Constructor modifica)
						int _tierTecnologiaUpgradear,					//tier de la tecnologia a upgradear (Constructor modifica)
						int _idMejoraUnidadUpgradear,					//identificador de la mejora de unidad a upgradear (Constructor modifica)
						int _tierMejoraUnidadUpgradear,					//tier de la mejora de unidad a upgradear (Constructor modifica)
						int _idEdificioUpgradear,						//identificador del edificio a upgradear (Constructor modifica)
						int _tierEdificioUpgradear,
						
						//recompensas
						int _recompensaOro,
						int _recompensaPiedra,
						int _recompensaVidas
		)
		{			
			id = _id;
			tier = _tier;
			
			nivelesSubidos = _nivelesSubidos;
			amigosInvitados = _amigosInvitados;
			partidasNormalesGanadas = _partidasNormalesGanadas;
			partidasRankingGanadas = _partidasRankingGanadas;
			unidadesMatadasPartida = _unidadesMatadasPartida;
			unidadesInvocadasPartida = _unidadesInvocadasPartida;
			torresConstruidasPartida = _torresConstruidasPartida;
			saqueosRealizados = _saqueosRealizados;
			
			idTorreUpgradear = _idTorreUpgradear;
			tierTorreUpgradear = _tierTorreUpgradear;
			idUnidadUpgradear = _idUnidadUpgradear;
			tierUnidadUpgradear = _tierUnidadUpgradear;
			idTecnologiaUpgradear = _idTecnologiaUpgradear;
			tierTecnologiaUpgradear = _tierTecnologiaUpgradear;
			idMejoraUnidadUpgradear = _idMejoraUnidadUpgradear;
			tierMejoraUnidadUpgradear = _tierMejoraUnidadUpgradear;
			idEdificioUpgradear = _idEdificioUpgradear;
			tierEdificioUpgradear = _tierEdificioUpgradear;
			
			recompensaOro = _recompensaOro;
			recompensaPiedra = _recompensaPiedra;
			recompensaVidas = _recompensaVidas;
		}
		
		/// <summary>
		/// All the properties below return their field unchanged.
		/// </summary>
		public int Id
		{
			get
			{
				return id;
			}
		}
		
		public int Tier
		{
			get
			{
				return tier;
			}
		}
		
		public int AmigosInvitados
		{
			get
			{
				return amigosInvitados;
			}
		}
		
		public int NivelesSubidos
		{
			get
			{
				return nivelesSubidos;
			}
		}
		
		public int PartidasNormalesGanadas
		{
			get
			{
				return partidasNormalesGanadas;
			}
		}
		
		public int PartidasRankingGanadas
		{
			get
			{
				return partidasRankingGanadas;
			}
		}
		
		public int UnidadesMatadasPartida
		{
			get
			{
				return unidadesMatadasPartida;
			}
		}
		
		public int UnidadesInvocadasPartida
		{
			get
			{
				return unidadesInvocadasPartida;
			}
		}
		
		public int TorresConstruidasPartida
		{
			get
			{
				return torresConstruidasPartida;
			}
		}
		
		public int SaqueosRealizados
		{
			get
			{
				return saqueosRealizados;
			}
		}
		
		public int IdTorreUpgradear
		{
			get
			{
				return idTorreUpgradear;
			}
		}
		
		public int TierTorreUpgradear
		{
			get
			{
				return tierTorreUpgradear;
			}
		}
		
		public int IdUnidadUpgradear
		{
			get
			{
				return idUnidadUpgradear;
			}
		}
		
		public int TierUnidadUpgradear
		{
			get
			{
				return tierUnidadUpgradear;
			}
		}
		
		public int IdTecnologiaUpgradear
		{
			get
			{
				return idTecnologiaUpgradear;
			}
		}
		
		public int TierTecnologiaUpgradear
		{
			get
			{
				return tierTecnologiaUpgradear;
			}
		}
		
	    public int IdMejoraUnidadUpgradear
		{
			get
			{
				return idMejoraUnidadUpgradear;
			}
		}
		
		public int TierMejoraUnidadUpgradear
		{
			get
			{
				return tierMejoraUnidadUpgradear;
			}
		}
		
		public int IdEdificioUpgradear
		{
			get
			{
				return idEdificioUpgradear;
			}
		}
		
		public int TierEdificioUpgradear
		{
			get
			{
				return tierEdificioUpgradear;
			}
		}
		
		public int RecompensaOro
		{
			get
			{
				return recompensaOro;
			}
		}
		
		public int RecompensaPiedra
		{
			get
			{
				return recompensaPiedra;
			}
		}
		
		public int RecompensaVidas
		{
			get
			{
				return recompensaVidas;
			}
		}
		
		/// <summary>
		/// Adds one for each positive counter and one for each upgrade id other than
		/// UPGRADEAR_NINGUNA, so the result ranges from 0 to 13. Example: with nivelesSubidos = 3,
		/// idTorreUpgradear = -2, all other counters 0 and all other ids -1, the result is 2. Valid
		/// indices for the other two methods run from 0 to this result minus one.
		/// </summary>
		public int GetNumeroObjectivos()
		{
			int numObjetivos = 0;
			
			if(nivelesSubidos > 0)
			{
				numObjetivos++;
			}
			
			if(amigosInvitados > 0)
			{
				numObjetivos++;
			}
			
			if(partidasNormalesGanadas > 0)
			{
				numObjetivos++;
			}
			
			if(partidasRankingGanadas > 0)
			{
				numObjetivos++;
			}
			
			if(unidadesMatadasPartida > 0)
			{
				numObjetivos++;
			}
			
			if(unidadesInvocadasPartida > 0)
			{
				numObjetivos++;
			}
			
			if(torresConstruidasPartida > 0)
			{
				numObjetivos++;
			}
			
			if(saqueosRealizados > 0)
			{
				numObjetivos++;
			}
			
			if(idTorreUpgradear != UPGRADEAR_NINGUNA)
			{
				numObjetivos++;
			}
			
			if(idUnidadUpgradear != UPGRADEAR_NINGUNA)
			{
				numObjetivos++;
			}
			
			if(idTecnologiaUpgradear != UPGRADEAR_NINGUNA)
			{
				numObjetivos++;
			}
			
			if(idMejoraUnidadUpgradear != UPGRADEAR_NINGUNA)
			{
				numObjetivos++;
			}
			
			if(idEdificioUpgradear != UPGRADEAR_NINGUNA)
			{
				numObjetivos++;
			}
			
			return numObjetivos;
		}
		
		/// <summary>
		/// Walks the goals in the same order as GetNumeroObjectivos, with i counting only the
		/// active goals seen so far, and returns the text of the goal whose position equals indice.
		/// Using the example above, indice 0 gives the levels text formatted with 3, and indice 1
		/// gives the "any tower" text.
		/// </summary>
		public string GetTextoObjetivo( int indice )
		{
			int i = 0;
			
			if(nivelesSubidos > 0)
			{
				if(i == indice)
				{
					// An exact count of 1 uses the singular key with no argument. Any larger count
					// uses the plural key with the count as the single format argument. The same
					// pattern repeats for each counter goal below.
					if(nivelesSubidos == 1)
					{
						return Language.Get("MISION_LEVEL_UP_DES","MISIONES");
					}
					else
					{
						return string.Format( Language.Get("MISION_LEVELS_UP_DES","MISIONES"), nivelesSubidos );
					}
				}			
				
				// i grows only inside an active goal's block, so a skipped goal does not use up an
				// index.
				++i;
			}
			
			if( amigosInvitados > 0 )
			{
				if( i == indice )
				{
					if(amigosInvitados == 1)
					{
						return Language.Get("MISION_INVITE_FRIEND_DES","MISIONES");
					}
					else
					{
						return string.Format( Language.Get("MISION_INVITE_FRIENDS_DES","MISIONES"), amigosInvitados );
					}
				}			
				
				++i;
			}
			
			if( partidasNormalesGanadas > 0 )
			{
				if( i == indice )
				{
					if(partidasNormalesGanadas == 1)
					{
						return Language.Get("MISION_REGULAR_MATCH_WON_DES","MISIONES");
					}
					else
					{
						return string.Format( Language.Get("MISION_REGULAR_MATCHES_WON_DES","MISIONES"), partidasNormalesGanadas );
					}
				}			
				
				++i;
			}
			
			if( partidasRankingGanadas > 0 )
			{
				if( i == indice )
				{
					if(partidasRankingGanadas == 1)
					{
						return Language.Get("MISION_RANKING_MATCH_WON_DES","MISIONES");
					}
					else
					{
						return string.Format( Language.Get("MISION_RANKING_MATCHES_WON_DES","MISIONES"), partidasRankingGanadas );
					}
				}			
				
				++i;
			}
			
			if( unidadesMatadasPartida > 0 )
			{
				if( i == indice )
				{
					if(unidadesMatadasPartida == 1)
					{
						return Language.Get("MISION_UNIT_KILLED_IN_MATCH_DES","MISIONES");
					}
					else
					{
						return string.Format( Language.Get("MISION_UNITS_KILLED_IN_MATCH_DES","MISIONES"), unidadesMatadasPartida );
					}
				}			
				
				++i;
			}
			
			if( unidadesInvocadasPartida > 0 )
			{
				if( i == indice )
				{
					if(unidadesInvocadasPartida == 1)
					{
						return Language.Get("MISION_UNIT_SUMMONED_IN_MATCH_DES","MISIONES");
					}
					else
					{
						return string.Format( Language.Get("MISION_UNITS_SUMMONED_IN_MATCH_DES","MISIONES"), unidadesInvocadasPartida );
					}
				}			
				
				++i;
			}
			
			if( torresConstruidasPartida > 0 )
			{
				if( i == indice )
				{
					if(torresConstruidasPartida == 1)
					{
						return Language.Get("MISION_TOWER_BUILT_IN_MATCH_DES","MISIONES");
					}
					else
					{
						return string.Format( Language.Get("MISION_TOWERS_BUILT_IN_MATCH_DES","MISIONES"), torresConstruidasPartida );
					}
				}			
				
				++i;
			}

			if( saqueosRealizados > 0 )
			{
				if( i == indice )
				{
					// Plunders always use the plural key with the count, even when the count is 1.
					return string.Format( Language.Get("MISION_PLUNDERS_DONE_DES","MISIONES"), saqueosRealizados );
				}			
				
				++i;
			}
			
			if( idTorreUpgradear != UPGRADEAR_NINGUNA )
			{
				if(i == indice)
				{
					// Upgrade goals branch first on the id: -2 produces an "any" text with no
					// name, and an id of 0 or above looks up its name through
					// AlmacenEdificios._GetNombreEdificio. Each branch then splits on the tier as
					// described at the field declarations.
					if(idTorreUpgradear == UPGRADEAR_CUALQUIERA)
					{
						if(tierTorreUpgradear > 0)
						{
							return string.Format( Language.Get("MISION_UPGRADE_ANY_TOWER_SPECIFIC_LEVEL_DES","MISIONES"), tierTorreUpgradear );
						}
						else
						{
							return Language.Get("MISION_UPGRADE_ANY_TOWER_ANY_LEVEL_DES","MISIONES");
						}
					}
					else if(idTorreUpgradear >= 0)
					{
						if(tierTorreUpgradear > 0)
						{
							// The name is passed before the tier, so this key receives two format
							// arguments while the "any level" key receives only the name.
							return string.Format( Language.Get("MISION_UPGRADE_SPECIFIC_TOWER_SPECIFIC_LEVEL_DES","MISIONES"), AlmacenEdificios._GetNombreEdificio(idTorreUpgradear), tierTorreUpgradear );
						}
						else
						{
							return string.Format( Language.Get("MISION_UPGRADE_SPECIFIC_TOWER_ANY_LEVEL_DES","MISIONES"), AlmacenEdificios._GetNombreEdificio(idTorreUpgradear) );
						}
					}
				}
				
				++i;
			}
			
			if( idUnidadUpgradear != UPGRADEAR_NINGUNA )
			{
				if(i == indice)
				{
					if(idUnidadUpgradear == UPGRADEAR_CUALQUIERA)
					{
						if(tierUnidadUpgradear > 0)
						{
							return string.Format( Language.Get("MISION_UPGRADE_ANY_GAMEPLAY_UNIT_SPECIFIC_LEVEL_DES","MISIONES"), tierUnidadUpgradear );
						}
						else
						{
							return Language.Get("MISION_UPGRADE_ANY_GAMEPLAY_UNIT_ANY_LEVEL_DES","MISIONES");
						}
					}
					else if(idUnidadUpgradear >= 0)
					{
						if(tierUnidadUpgradear > 0)
						{
							// Unit names are also resolved through
							// AlmacenEdificios._GetNombreEdificio, so the id must be one that
							// lookup recognizes.
							return string.Format( Language.Get("MISION_UPGRADE_SPECIFIC_GAMEPLAY_UNIT_SPECIFIC_LEVEL_DES","MISIONES"), AlmacenEdificios._GetNombreEdificio(idUnidadUpgradear), tierUnidadUpgradear );
						}
						else
						{
							return string.Format( Language.Get("MISION_UPGRADE_SPECIFIC_GAMEPLAY_UNIT_ANY_LEVEL_DES","MISIONES"), AlmacenEdificios._GetNombreEdificio(idUnidadUpgradear) );
						}
					}
				}
				
				++i;
			}
			
			if( idTecnologiaUpgradear != UPGRADEAR_NINGUNA )
			{
				if(i == indice)
				{
					if(idTecnologiaUpgradear == UPGRADEAR_CUALQUIERA)
					{
						if(tierTecnologiaUpgradear > 0)
						{
							return string.Format( Language.Get("MISION_UPGRADE_ANY_TECHNOLOGY_SPECIFIC_LEVEL_DES","MISIONES"), tierTecnologiaUpgradear );
						}
						else
						{
							return Language.Get("MISION_UPGRADE_ANY_TECHNOLOGY_ANY_LEVEL_DES","MISIONES");
						}
					}
					else if(idTecnologiaUpgradear >= 0)
					{
						if(tierTecnologiaUpgradear > 0)
						{
							return string.Format( Language.Get("MISION_UPGRADE_SPECIFIC_TECHNOLOGY_SPECIFIC_LEVEL_DES","MISIONES"), AlmacenEdificios._GetNombreEdificio(idTecnologiaUpgradear), tierTecnologiaUpgradear );
						}
						else
						{
							return string.Format( Language.Get("MISION_UPGRADE_SPECIFIC_TECHNOLOGY_ANY_LEVEL_DES","MISIONES"), AlmacenEdificios._GetNombreEdificio(idTecnologiaUpgradear) );
						}
					}
				}
				
				++i;
			}
			
			if( idMejoraUnidadUpgradear != UPGRADEAR_NINGUNA )
			{
				if(i == indice)
				{
					if(idMejoraUnidadUpgradear == UPGRADEAR_CUALQUIERA)
					{
						if(tierMejoraUnidadUpgradear > 0)
						{
							return string.Format( Language.Get("MISION_UPGRADE_ANY_MANAGEMENT_UNIT_SPECIFIC_LEVEL_DES","MISIONES"), tierMejoraUnidadUpgradear );
						}
						else
						{
							return Language.Get("MISION_UPGRADE_ANY_MANAGEMENT_UNIT_ANY_LEVEL_DES","MISIONES");
						}
					}
					else if(idMejoraUnidadUpgradear >= 0)
					{
						if(tierMejoraUnidadUpgradear > 0)
						{
							return string.Format( Language.Get("MISION_UPGRADE_SPECIFIC_MANAGEMENT_UNIT_SPECIFIC_LEVEL_DES","MISIONES"), AlmacenEdificios._GetNombreEdificio(idMejoraUnidadUpgradear), tierMejoraUnidadUpgradear );
						}
						else
						{
							return string.Format( Language.Get("MISION_UPGRADE_SPECIFIC_MANAGEMENT_UNIT_ANY_LEVEL_DES","MISIONES"), AlmacenEdificios._GetNombreEdificio(idMejoraUnidadUpgradear) );
						}
					}
				}
				
				++i;
			}
			
			if( idEdificioUpgradear != UPGRADEAR_NINGUNA )
			{
				if(i == indice)
				{
					if(idEdificioUpgradear == UPGRADEAR_CUALQUIERA)
					{
						if(tierEdificioUpgradear > 0)
						{
							return string.Format( Language.Get("MISION_UPGRADE_ANY_BUILDING_SPECIFIC_LEVEL_DES","MISIONES"), tierEdificioUpgradear );
						}
						else
						{
							return Language.Get("MISION_UPGRADE_ANY_BUILDING_ANY_LEVEL_DES","MISIONES");
						}
					}
					else if(idEdificioUpgradear == UPGRADEAR_EDIFICIO_TORRE)
					{
						if(tierEdificioUpgradear > 0)
						{
							return string.Format( Language.Get("MISION_UPGRADE_ANY_TOWER_BUILDING_SPECIFIC_LEVEL_DES","MISIONES"), tierEdificioUpgradear );
						}
						else
						{
							return Language.Get("MISION_UPGRADE_ANY_TOWER_BUILDING_ANY_LEVEL_DES","MISIONES");
						}
					}
					else if(idEdificioUpgradear >= 0)
					{
						if(tierEdificioUpgradear > 0)
						{
							return string.Format( Language.Get("MISION_UPGRADE_SPECIFIC_BUILDING_SPECIFIC_LEVEL_DES","MISIONES"), AlmacenEdificios._GetNombreEdificio(idEdificioUpgradear), tierEdificioUpgradear );
						}
						else
						{
							return string.Format( Language.Get("MISION_UPGRADE_SPECIFIC_BUILDING_ANY_LEVEL_DES","MISIONES"), AlmacenEdificios._GetNombreEdificio(idEdificioUpgradear) );
						}
					}
				}
				
				++i;
			}
			
			// Reached when indice is negative, or is equal to or greater than
			// GetNumeroObjectivos(). The method reports the problem through DebugExtra.ASSERT with
			// the index, then returns an empty string rather than throwing.
			DebugExtra.ASSERT(false, "No se encontro el objetivo de mision con indice "+indice);
			
			return string.Empty;
		}
		
		/// <summary>
		/// Uses the same walk and index as GetTextoObjetivo, so a given index refers to the same
		/// goal in both methods. It returns whether that goal is met according to the values held
		/// by Misiones.
		/// </summary>
		public bool GetObjetivoCompletado( int indice )
		{
			int i = 0;
			
			if(nivelesSubidos > 0)
			{
				if(i == indice)
				{
					// The first four goals compare accumulated progress against the target with
					// >=. Example: with nivelesSubidos = 3, Misiones.NivelesSubidos = 2 gives
					// false, and 3 or more gives true.
					return Misiones.NivelesSubidos >= nivelesSubidos;
				}			
				
				++i;
			}
			
			if( amigosInvitados > 0 )
			{
				if( i == indice )
				{
					return Misiones.AmigosInvitados >= amigosInvitados;
				}			
				
				++i;
			}
			
			if( partidasNormalesGanadas > 0 )
			{
				if( i == indice )
				{
					return Misiones.PartidasNormalesGanadas >= partidasNormalesGanadas;
				}			
				
				++i;
			}
			
			if( partidasRankingGanadas > 0 )
			{
				if( i == indice )
				{
					return Misiones.PartidasRankingGanadas >= partidasRankingGanadas;
				}			
				
				++i;
			}
			
			if( unidadesMatadasPartida > 0 )
			{
				if( i == indice )
				{
					// The per-match goals and plunders return a flag from Misiones instead of
					// comparing a count. The target stored here is only used for the text and to
					// enable the goal.
					return Misiones.UnidadesMatadasPartidaCompletado;
				}			
				
				++i;
			}
			
			if( unidadesInvocadasPartida > 0 )
			{
				if( i == indice )
				{
					return Misiones.UnidadesInvocadasPartidaCompletado;
				}			
				
				++i;
			}
			
			if( torresConstruidasPartida > 0 )
			{
				if( i == indice )
				{
					return Misiones.TorresConstruidasPartidaCompletado;
				}			
				
				++i;
			}

			if( saqueosRealizados > 0 )
			{
				if( i == indice )
				{
					return Misiones.SaqueosRealizadosCompletado;
				}			
				
				++i;
			}
			
			if( idTorreUpgradear != UPGRADEAR_NINGUNA )
			{
				if(i == indice)
				{
					// Upgrade goals also return a flag from Misiones. The id and tier stored here,
					// including the "any" values, are not passed along or checked in this method.
					return Misiones.TorreSubida;
				}
				
				++i;
			}
			
			if( idUnidadUpgradear != UPGRADEAR_NINGUNA )
			{
				if(i == indice)
				{
					return Misiones.UnidadSubida;
				}
				
				++i;
			}
			
			if( idTecnologiaUpgradear != UPGRADEAR_NINGUNA )
			{
				if(i == indice)
				{
					return Misiones.TecnologiaSubida;
				}
				
				++i;
			}
			
			if( idMejoraUnidadUpgradear != UPGRADEAR_NINGUNA )
			{
				if(i == indice)
				{
					return Misiones.MejoraUnidadSubida;
				}
				
				++i;
			}
			
			if( idEdificioUpgradear != UPGRADEAR_NINGUNA )
			{
				if(i == indice)
				{
					return Misiones.EdificioSubido;
				}
				
				++i;
			}
			
			// Out-of-range indices assert with the index and return false, so an invalid index
			// reads as an incomplete goal.
			DebugExtra.ASSERT(false, "No se encontro el objetivo de mision con indice "+indice);
			return false;
		}
	}
}
