/*
 * Holds balance tables and maps a player's Elo or city level to a tier index, which then selects
 * localized names, league icon sprite names, and attack and defense budgets. Each tier method
 * scans its bounds array in order and returns the first index whose bound is not passed, or the
 * array length when every bound is passed.
 */
using zaltanix.util;
using zaltanix.osiris;

namespace zaltanix.osiris
{
	public class BalanceoGeneral
	{
		public static int[] rangosEloBatallaEpica = {1250,1350,1450,1550};

		public enum TierBatallaEpica
		{
			MADERA,
			BRONCE,
			PLATA,
			ORO,
			PLATINO,
			DIAMANTE
		}
		
		/// <summary>
		/// Bounds are exclusive here: 1249 gives MADERA, 1250 gives BRONCE, and 1550 or more gives
		/// index 4, PLATINO.
		/// </summary>
		public static TierBatallaEpica CalcularTierBatallaEpica(int elo)
		{

			for(int i=0;i<BalanceoGeneral.rangosEloBatallaEpica.Length;i++)
			{
				if(elo<BalanceoGeneral.rangosEloBatallaEpica[i])return (TierBatallaEpica)i;
			}
			
			return (TierBatallaEpica)BalanceoGeneral.rangosEloBatallaEpica.Length;
		}

		public static string CalcularNombreTierBatallaEpica(int elo)
		{
			// Concatenating the enum yields its name, so an Elo of 1400 looks up
			// "GS_ACHIEVEMENT_TIER_PLATA" in the "GESTION" group.
			string nombre = Language.Get ("GS_ACHIEVEMENT_TIER_"+BalanceoGeneral.CalcularTierBatallaEpica(elo),"GESTION");
			return nombre;
		}

		public static string CalcularSpriteTierBatallaEpica(int elo)
		{
			// Sprite numbers are one-based: MADERA gives "icono_liga_1".
			string sprite = "icono_liga_"+((int)BalanceoGeneral.CalcularTierBatallaEpica(elo)+1);
			return sprite;
		}

		public static string CalcularSpriteMiniaturaTierBatallaEpica(int elo)
		{
			string sprite = "icono_liga_"+((int)BalanceoGeneral.CalcularTierBatallaEpica(elo)+1)+"_miniatura";
			return sprite;
		}

		public static string CalcularSpriteMiniaturaGrisTierBatallaEpica(int elo)
		{
			string sprite = "icono_liga_"+((int)BalanceoGeneral.CalcularTierBatallaEpica(elo)+1)+"_miniatura_gris";
			return sprite;
		}

		public const int COSTE_POR_BATALLA_EPICA = 350;
		public const int VIDAS_POR_BATALLA_EPICA_PERDIDA = 1;

		private static int[] rangosNivelCiudadEscaramuza = {25,50,75,100,150,200,300};

		/// <summary>
		/// Bounds are inclusive here: level 25 is tier 0, level 26 is tier 1, and anything above
		/// 300 is tier 7.
		/// </summary>
		public static int CalcularTierEscaramuza(int nivelCiudad)
		{
			for(int i=0;i<BalanceoGeneral.rangosNivelCiudadEscaramuza.Length;i++)
			{
				if(nivelCiudad<=BalanceoGeneral.rangosNivelCiudadEscaramuza[i])return i;
			}
			
			return BalanceoGeneral.rangosNivelCiudadEscaramuza.Length;
		}

		private static int[] rangosNivelCiudadSurvival = {25,50,100,150,200,1000};

		public static float[] bonificadorVidaSurvival = {0.85f,0.93f,1f,1.05f,1.1f,1.15f};

		/// <summary>
		/// Same inclusive scan: level 100 is tier 2 and anything above 1000 is tier 6.
		/// </summary>
		public static int CalcularTierSurvival(int nivelCiudad)
		{
			for(int i=0;i<BalanceoGeneral.rangosNivelCiudadSurvival.Length;i++)
			{
				if(nivelCiudad<=BalanceoGeneral.rangosNivelCiudadSurvival[i])return i;
			}
			
			return BalanceoGeneral.rangosNivelCiudadSurvival.Length;
		}

		private static int[] presupuestosAtaque = {0,1000,1500,2000,2500,3000,3500,4000,4500,5000,5500};
		private static float DIFERENCIAL_DEFENSA_ATAQUE = 1.5f;

		/// <summary>
		/// The tier indexes the table directly, so tier 0 has a budget of 0 and any tier outside 0
		/// to 10 throws IndexOutOfRangeException.
		/// </summary>
		public static int GetPresupuestoAtaque(int tier)
		{
			return presupuestosAtaque[tier];
		}

		public static int GetPresupuestoAtaqueMaximo()
		{
			return presupuestosAtaque[presupuestosAtaque.Length-1];
		}

		public static int GetPresupuestoDefensa(int tier)
		{
			// Defense is the attack budget times 1.5, truncated to int: tier 2 gives 1500 * 1.5 =
			// 2250.
			return (int)((float)presupuestosAtaque[tier]*DIFERENCIAL_DEFENSA_ATAQUE);
		}

		public static int GetPresupuestoDefensaMaximo()
		{
			return (int)((float)presupuestosAtaque[presupuestosAtaque.Length-1]*DIFERENCIAL_DEFENSA_ATAQUE);
		}
	}
}
