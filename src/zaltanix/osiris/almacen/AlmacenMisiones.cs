using System.Collections.Generic;
using zaltanix.osiris.estadisticas;

namespace zaltanix.osiris.almacen
{
	/// <summary>
	/// Catálogo de misiones. Cada misión es de un tier, y el tier que le toca al jugador sale de
	/// su nivel de ciudad. Misiones busca las misiones por Id, no por posición.
	/// </summary>
	public class AlmacenMisiones
	{
		private const int NO = Mision.UPGRADEAR_NINGUNA;
		private const int CUALQUIERA = Mision.UPGRADEAR_CUALQUIERA;

		/// <summary>
		/// Nivel de ciudad desde el que empieza cada tier de misiones.
		/// </summary>
		public static int[] nivelInicioTier = { 0, 15, 40 };

		public static Mision[] misiones = new Mision[]
		{
			//id, tier, niveles, amigos, normales, ranking, matadas, invocadas, torres, saqueos,
			//torre, tier, unidad, tier, tecnologia, tier, mejora unidad, tier, edificio, tier, oro, piedra, vidas
			new Mision(0, 0, 2, 0, 0, 0, 0, 0, 0, 0, NO, 0, NO, 0, NO, 0, NO, 0, NO, 0, 500, 0, 0),
			new Mision(1, 0, 0, 0, 1, 0, 0, 10, 0, 0, NO, 0, NO, 0, NO, 0, NO, 0, NO, 0, 300, 300, 0),
			new Mision(2, 0, 0, 0, 0, 0, 15, 0, 5, 0, NO, 0, NO, 0, NO, 0, NO, 0, NO, 0, 0, 500, 0),
			new Mision(3, 0, 0, 0, 0, 0, 0, 0, 0, 0, NO, 0, NO, 0, NO, 0, NO, 0, CUALQUIERA, 0, 400, 0, 1),
			new Mision(4, 1, 5, 0, 0, 0, 0, 0, 0, 0, NO, 0, NO, 0, NO, 0, NO, 0, NO, 0, 3000, 0, 0),
			new Mision(5, 1, 0, 0, 3, 0, 0, 20, 0, 0, NO, 0, NO, 0, NO, 0, NO, 0, NO, 0, 2000, 2000, 0),
			new Mision(6, 1, 0, 0, 0, 0, 0, 0, 0, 1, NO, 0, NO, 0, NO, 0, NO, 0, NO, 0, 0, 3000, 1),
			new Mision(7, 1, 0, 0, 0, 0, 0, 0, 0, 0, CUALQUIERA, 3, NO, 0, CUALQUIERA, 0, NO, 0, NO, 0, 2500, 0, 0),
			new Mision(8, 2, 10, 0, 0, 0, 0, 0, 0, 0, NO, 0, NO, 0, NO, 0, NO, 0, NO, 0, 20000, 0, 0),
			new Mision(9, 2, 0, 0, 0, 3, 40, 0, 0, 0, NO, 0, NO, 0, NO, 0, NO, 0, NO, 0, 15000, 15000, 0),
			new Mision(10, 2, 0, 0, 0, 0, 0, 0, 0, 3, NO, 0, NO, 0, NO, 0, NO, 0, NO, 0, 0, 20000, 2),
			new Mision(11, 2, 0, 1, 0, 0, 0, 0, 10, 0, NO, 0, NO, 0, NO, 0, NO, 0, Mision.UPGRADEAR_EDIFICIO_TORRE, 0, 10000, 10000, 1),
		};

		public static Mision _GetMision(int id)
		{
			foreach (Mision mision in misiones)
			{
				if (mision.Id == id) return mision;
			}
			return null;
		}

		/// <summary>
		/// Tier de misiones para un nivel de ciudad.
		/// </summary>
		public static int _GetRangoTierMision(int nivelCiudad)
		{
			int tier = 0;
			for (int i = 0; i < nivelInicioTier.Length; i++)
			{
				if (nivelCiudad >= nivelInicioTier[i]) tier = i;
			}
			return tier;
		}

		private static List<Mision> MisionesTier(int tier)
		{
			return new List<Mision>(misiones).FindAll(m => m.Tier == tier);
		}

		public static int _GetNumeroMisionesTier(int tier)
		{
			return MisionesTier(tier).Count;
		}

		/// <summary>
		/// La misión número indice (desde 0) de las del tier.
		/// </summary>
		public static Mision _GetMisionTier(int tier, int indice)
		{
			return MisionesTier(tier)[indice];
		}
	}
}
