/*
 * Keeps the player's running statistics in static counters. Iniciar seeds them from saved local
 * user data, and the Add methods increase them as events happen. Most Add methods also pass the
 * event to Misiones, then call Logros.ActualizarLogros(false) so achievements are checked against
 * the new totals. The getters return zero until Iniciar has run. Campaign totals are not read from
 * storage; they are rebuilt from the per-level scores.
 */
using System;
using UnityEngine;
namespace zaltanix.osiris.estadisticas
{
	/// <summary>
	/// Every member is static, so there is a single set of counters for the whole process.
	/// </summary>
	public class Estadisticas
	{
		private static int amigosInvitados;
		private static int nivelesSubidos;
		private static int campaignsCompletadas;
		private static int nivelesCampaignCompletados;
		private static int partidasNormalesJugadas;
		private static int partidasNormalesGanadas;
		private static int partidasRankingJugadas;
		private static int partidasRankingGanadas;
		private static int saqueosRealizados;
		private static int saqueosGanados;
		private static int oroSaqueado;
		private static int piedraSaqueada;
		private static int unidadesMatadas;
		private static int unidadesInvocadas;
		private static int torresConstruidas;
		
		public static int AmigosInvitados 	{ get { return amigosInvitados; } }
		public static int NivelesSubidos { get { return nivelesSubidos; } }
		public static int CampaignsCompletadas { get { return campaignsCompletadas; } }
		public static int NivelesCampaignCompletados { get { return nivelesCampaignCompletados; } }
		public static int PartidasNormalesJugadas { get { return partidasNormalesJugadas; } }
		public static int PartidasNormalesGanadas { get { return partidasNormalesGanadas; } }
		public static int PartidasRankingJugadas { get { return partidasRankingJugadas; } }
		public static int PartidasRankingGanadas { get { return partidasRankingGanadas; } }
		public static int SaqueosRealizados { get { return saqueosRealizados; } }
		public static int SaqueosGanados { get { return saqueosGanados; } }
		public static int OroSaqueado { get { return oroSaqueado; } }
		public static int PiedraSaqueada { get { return piedraSaqueada; } }
		public static int UnidadesMatadas { get { return unidadesMatadas; } }
		public static int UnidadesInvocadas { get { return unidadesInvocadas; } }
		public static int TorresConstruidas { get { return torresConstruidas; } }
		
		/// <summary>
		/// Each call overwrites every counter. Calling it again re-seeds from saved data and
		/// discards increments that were never persisted. nivelesSubidos starts from the user's
		/// current Nivel.
		/// </summary>
		public static void Iniciar()
		{
			amigosInvitados = GameConfig.GetUsuarioLocalData().GetAmigosInvitados();
			nivelesSubidos = Usuario.GetInstance().Nivel;
			
			partidasNormalesJugadas = GameConfig.GetUsuarioLocalData().GetPartidasJugadasNormalPVP();
			partidasNormalesGanadas = GameConfig.GetUsuarioLocalData().GetPartidasGanadasNormalPVP();
			partidasRankingJugadas = GameConfig.GetUsuarioLocalData().GetPartidasJugadasRankingPVP();
			partidasRankingGanadas = GameConfig.GetUsuarioLocalData().GetPartidasGanadasRankingPVP();
			saqueosRealizados = GameConfig.GetUsuarioLocalData().GetPartidasJugadasSaqueo();
			saqueosGanados = GameConfig.GetUsuarioLocalData().GetPartidasGanadasSaqueo();
			oroSaqueado = GameConfig.GetUsuarioLocalData().GetOroSaqueado();
			piedraSaqueada = GameConfig.GetUsuarioLocalData().GetPiedraSaqueado();
			unidadesMatadas = GameConfig.GetUsuarioLocalData().GetUnidadesAsesinadas();
			unidadesInvocadas = GameConfig.GetUsuarioLocalData().GetUnidadesInvocadas();
			torresConstruidas = GameConfig.GetUsuarioLocalData().GetTorresCreadas();
			
	        // Inicializamos campañas completadas y niveles de campaign completados
	        // porque durante todo el periodo en el que todavia no existia esta forma de trackear
	        // los logros campaignCreator y campaignDevastator, se han generado campañas
	        // completadas, que debemos registrar para que funciones correctamente a partir de ahora
		     campaignsCompletadas = 0;
			 nivelesCampaignCompletados = 0;

	        // Campaign and level loops are zero-based, but GetScore is called with one-based
	        // indices (i+1, j+1).
	        int n_campaigns = zaltanix.osiris.almacen.GeneralConfig._GetCampaigns();
	        for (int i = 0; i < n_campaigns; i++)
			{
				//a. obtener el número total de niveles de campaña
				int nivelesTotalesCampaign = zaltanix.osiris.almacen.GeneralConfig._GetNivelesCampaign(i);
				//b. averiguar cuántos niveles tienen datos de stats guardados => difernete score != -1
				int nivelesCompletadosCampaign = 0;
				for (int j = 0; j < nivelesTotalesCampaign; j++)
				{
					// estos score en realidad son coins
					int score = Usuario.GetInstance().GetScore(i+1, j+1);
					// Any score of zero or more counts as a completed level. For example, a
					// campaign of 5 levels with 3 scores adds 3 here but does not count as
					// completed.
					if (score >= 0)
					{
						nivelesCampaignCompletados++;
						nivelesCompletadosCampaign++;
					}
					
				}
				//c. si todos lo tienen, la campaña está completada
				if (nivelesCompletadosCampaign >= nivelesTotalesCampaign)
				{
					// A campaign whose level count is 0 also lands here, because 0 >= 0.
					campaignsCompletadas++;
				}
			}
	        		
		}
		
		// Metodos para actualizar las estadisticas
		
		public static void AddAmigoInvitado()
		{
			Debug.Log("AddAmigoInvitado");
			amigosInvitados += 1;
			Misiones.AddAmigoInvitado();
			Logros.ActualizarLogros(false);
		}
		
		/// <summary>
		/// Forwards to Misiones only. No counter here changes and no achievement refresh runs.
		/// </summary>
		public static void AddTorreSubida(zaltanix.osiris.gameplay.TorreModelo modelo)
		{
			Misiones.AddTorreSubida(modelo);
		}
		
		public static void AddUnidadSubida(zaltanix.osiris.gameplay.UnidadModelo modelo)
		{
			Misiones.AddUnidadSubida(modelo);
		}
		
		public static void AddMejoraSubida(zaltanix.osiris.gestion.MejoraModelo modelo)
		{
            // Each bad-input case is reported through AnalyticsApi instead of throwing. In those
            // cases neither nivelesSubidos nor Misiones changes, but achievements are still
            // refreshed below.
            if (modelo == null)
            {
				AnalyticsApi.GetInstance().RegistrarError("NullReferenceException de modelo en AddMejoraSubida de Estadisticas");
            }
            else if (modelo.NivelSubirTier == null)
            {
				AnalyticsApi.GetInstance().RegistrarError("NullReferenceException de modelo.NivelSubirTier en AddMejoraSubida de Estadisticas");
            }
            else if ((modelo.tier-1) >= modelo.NivelSubirTier.Length)
            {
				AnalyticsApi.GetInstance().RegistrarError("IndexOutOfRangeException de modelo.NivelSubirTier en AddMejoraSubida de Estadisticas");
            }
            else
            {
				// tier is one-based: a model at tier 2 adds NivelSubirTier[1] to nivelesSubidos.
				nivelesSubidos += modelo.NivelSubirTier[modelo.tier - 1];
				Misiones.AddMejoraSubida(modelo);
            }
	
			Logros.ActualizarLogros(false);
		}
		
		public static void AddEdificioSubido(zaltanix.osiris.gestion.EdificioModelo modelo)
		{
			// Uses the same guard chain and one-based tier indexing as AddMejoraSubida, applied to
			// buildings.
			if (modelo == null)
            {
				AnalyticsApi.GetInstance().RegistrarError("NullReferenceException de modelo en AddEdificioSubido de Estadisticas");
            }
            else if (modelo.NivelSubirTier == null)
            {
				AnalyticsApi.GetInstance().RegistrarError("NullReferenceException de modelo.NivelSubirTier en AddEdificioSubido de Estadisticas");
            }
            else if ((modelo.tier-1) >= modelo.NivelSubirTier.Length)
            {
				AnalyticsApi.GetInstance().RegistrarError("IndexOutOfRangeException de modelo.NivelSubirTier en AddEdificioSubido de Estadisticas");
            }
            else
            {
				nivelesSubidos += modelo.NivelSubirTier[modelo.tier - 1];
				Misiones.AddEdificioSubido(modelo);
            }
	
			Logros.ActualizarLogros(false);
		}
		
		public static void AddCampaignCompletada()
		{
			campaignsCompletadas += 1;
			Logros.ActualizarLogros(false); 
		}
		
		public static void AddNivelCampaignCompletado()
		{
			nivelesCampaignCompletados += 1;
			Logros.ActualizarLogros(false);
		}
		
		public static void AddPartidaNormalJugada()
		{
			partidasNormalesJugadas += 1;
			Logros.ActualizarLogros(false);
		}
		
		public static void AddPartidaNormalGanada()
		{
			partidasNormalesGanadas += 1;
			Misiones.AddPartidaNormalGanada();
			Logros.ActualizarLogros(false);
		}
		
		public static void AddPartidaRankingJugada()
		{
			partidasRankingJugadas += 1;
			Logros.ActualizarLogros(false);
		}
		
		public static void AddPartidaRankingGanada()
		{
			partidasRankingGanadas += 1;
			Misiones.AddPartidaRankingGanada();
			Logros.ActualizarLogros(false);
		}
		
		public static void AddSaqueoRealizado()
		{
			saqueosRealizados += 1;
			Logros.ActualizarLogros(false);
			// Here achievements are refreshed before Misiones is told about the raid.
			Misiones.AddSaqueoRealizado();
		}
		
		public static void AddSaqueoGanado()
		{
			// Raid wins update achievements only, with no mission call.
			saqueosGanados += 1;
			Logros.ActualizarLogros(false);
		}
		
		public static void AddOroSaqueado(int cantidad)
		{
			// cantidad is added unchanged, so a negative amount lowers the total.
			oroSaqueado += cantidad;
			Logros.ActualizarLogros(false);
		}
		
		public static void AddPiedraSaqueada(int cantidad)
		{
			piedraSaqueada += cantidad;
			Logros.ActualizarLogros(false);
		}
		
		public static void AddUnidadMatada()
		{
			unidadesMatadas += 1;
			Misiones.AddUnidadesMatadasPartida();
			Logros.ActualizarLogros(false);
		}
		
		public static void AddUnidadInvocada()
		{
			unidadesInvocadas += 1;
			Misiones.AddUnidadesInvocadasPartida();
			Logros.ActualizarLogros(false);
		}
		
		public static void AddTorreConstruida()
		{
			torresConstruidas += 1;
			Misiones.AddTorresConstruidasPartida();
			Logros.ActualizarLogros(false);
		}
	}
	
}
