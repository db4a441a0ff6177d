using System;

namespace zaltanix.osiris
{
	public static class HerramientasGenerales
	{
		/// <summary>Puntos que se reparten como mucho en una partida (factor K del Elo).</summary>
		public const int FACTOR_K_ELO = 32;

		/// <summary>
		/// Cambio de Elo de un jugador contra un rival: [0] lo que gana si vence y [1] lo que
		/// pierde si es derrotado, ambos positivos y de al menos 1. Contra un rival igual da
		/// 16 y 16; contra uno 400 puntos mejor, 29 y 3.
		/// </summary>
		public static int[] EloCalculator(int eloJugador, int eloRival)
		{
			double esperado = 1.0 / (1.0 + Math.Pow(10.0, (eloRival - eloJugador) / 400.0));
			int ganancia = (int)Math.Round(FACTOR_K_ELO * (1.0 - esperado));
			int perdida = (int)Math.Round(FACTOR_K_ELO * esperado);
			return new int[] { Math.Max(1, ganancia), Math.Max(1, perdida) };
		}
	}
}
