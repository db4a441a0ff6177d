using System;
using System.Globalization;
using UnityEngine;

namespace zaltanix.osiris.almacen
{
	/// <summary>
	/// Constantes del juego y opciones generales. Las opciones que deben sobrevivir al cierre del
	/// juego se guardan en PlayerPrefs; el resto solo dura la sesión.
	/// </summary>
	public class GeneralConfig
	{
		private const string KEY_MUSICA = "GeneralConfigMusica";
		private const string KEY_SONIDO = "GeneralConfigSonido";
		private const string KEY_TUTORIAL_GAMEPLAY_0 = "TutorialGameplay0Acabado";
		private const string KEY_TUTORIAL_GAMEPLAY_1 = "TutorialGameplay1Acabado";
		private const string KEY_REGISTRADO = "RegistradoPreviamente";
		private const string KEY_OFERTA_1 = "Oferta1Comprada";
		private const string KEY_OFERTA_2 = "Oferta2Comprada";
		private const string KEY_FECHA_EJECUCION = "FechaUltimaEjecucion";
		private const string KEY_FECHA_COMPRA_INAPP = "FechaUltimaCompraInApp";

		// Estado de la sesión
		public static bool VERSION_HD = false;
		public static bool loginCompletado = false;
		public static bool enTutorialCampaign = false;
		public static bool sonidoDeshabilitadoTorres = false;
		public static bool recibirGemasVueltaAlJuego = false;
		public static bool haCompradoEstaSesion = false;

		/// <summary>
		/// Parte del oro y la piedra del rival que se puede saquear.
		/// </summary>
		public const float SAQUEO_RECURSOS_DISPONIBLES = 0.2f;

		/// <summary>
		/// Escenas de los niveles de cada campaña: NIVELES_CAMPAIGN[campaign - 1][nivel - 1].
		/// </summary>
		public static string[][] NIVELES_CAMPAIGN = new string[][]
		{
			new string[] { "1-1 tutorial", "1-2", "1-3", "1-4", "1-5", "1-6 heliopolis", "1-7", "1-8", "1-9", "1-10", "1-11", "1-12" },
			new string[] { "2-1", "2-2", "2-3", "2-4", "2-5", "2-6", "2-7", "2-8", "2-9", "2-10", "2-11", "2-12" },
		};

		/// <summary>
		/// Escenas de las partidas entre jugadores (y contra el bot que sustituye a un rival).
		/// </summary>
		public static string[] NIVELES_MULTIPLAYER = { "1-6 heliopolis", "1-9", "1-12", "2-6", "2-12" };

		/// <summary>
		/// Máximo de recursos que se puede pedir al clan, por tier del edificio de clan (tier - 1).
		/// </summary>
		public static int[] solicitudDonacionMaximaPorNivel = { 500, 1000, 2000, 3500, 5000, 7500, 10000, 15000, 20000, 30000 };
		private static float[] porcentajesDonacion = { 0.1f, 0.25f, 0.5f };
		private static int[] recompensasRachasDiarias = { 1, 2, 3, 4, 5, 6, 10 };
		private static float[] porcentajesOferta = { 0.5f, 0.6f };

		// Packs de gemas: el 1 es el más pequeño. Dinero en céntimos.
		private static int[] gemasPorPack = { 80, 200, 480, 1000, 2200, 6000 };
		private static int[] gemasGratisPorPack = { 0, 20, 80, 200, 500, 1600 };
		private static int[] dineroPorPack = { 99, 199, 499, 999, 1999, 4999 };

		/// <summary>
		/// Defensas del saqueo para quien no ha guardado las suyas, por tier del edificio de saqueos:
		/// pares "hueco,modeloTorre" como los de ScriptSaqueos.
		/// </summary>
		private static string[] defensasDefecto = { "1,10,2,20", "1,10,2,20,3,30", "1,11,2,21,3,30", "1,11,2,21,3,31,4,10", "1,12,2,21,3,31,4,11" };

		/// <summary>
		/// Los favores del altar duran un día desde la compra.
		/// </summary>
		public const double DURACION_FAVOR_SEGUNDOS = 86400d;
		public const float FACTOR_FAVOR_ISIS_PRODUCCION = 1.5f;
		public const float FACTOR_FAVOR_PTAH_DURACION = 0.5f;

		public static Vector3 posicionFinalCamaraGestion = new Vector3(40f, 15f, 0f);

		public static Color colorOro = new Color(255f / 255f, 214f / 255f, 64f / 255f);
		public static Color colorOroOutline = new Color(110f / 255f, 70f / 255f, 0f / 255f);
		public static Color colorPiedra = new Color(210f / 255f, 200f / 255f, 180f / 255f);
		public static Color colorPiedraOutline = new Color(70f / 255f, 60f / 255f, 50f / 255f);
		public static Color colorVida = new Color(255f / 255f, 90f / 255f, 90f / 255f);
		public static Color colorRecursosInsuficientesFondoBlancoFill = new Color(220f / 255f, 30f / 255f, 30f / 255f);
		public static Color colorRecursosInsuficientesFondoBlancoOutline = new Color(90f / 255f, 0f / 255f, 0f / 255f);
		public static Color colorRecursosInsuficientesFondoNegro = new Color(255f / 255f, 80f / 255f, 80f / 255f);

		public static bool MusicaHabilitada
		{
			get { return PlayerPrefsX.GetBool(KEY_MUSICA, true); }
			set { PlayerPrefsX.SetBool(KEY_MUSICA, value); }
		}

		public static bool SonidoHabilitado
		{
			get { return PlayerPrefsX.GetBool(KEY_SONIDO, true); }
			set { PlayerPrefsX.SetBool(KEY_SONIDO, value); }
		}

		public static bool TutorialGameplay0Acabado
		{
			get { return PlayerPrefsX.GetBool(KEY_TUTORIAL_GAMEPLAY_0, false); }
			set { PlayerPrefsX.SetBool(KEY_TUTORIAL_GAMEPLAY_0, value); }
		}

		public static bool TutorialGameplay1Acabado
		{
			get { return PlayerPrefsX.GetBool(KEY_TUTORIAL_GAMEPLAY_1, false); }
			set { PlayerPrefsX.SetBool(KEY_TUTORIAL_GAMEPLAY_1, value); }
		}

		public static bool registradoPreviamente
		{
			get { return PlayerPrefsX.GetBool(KEY_REGISTRADO, false); }
			set { PlayerPrefsX.SetBool(KEY_REGISTRADO, value); }
		}

		public static bool oferta1Comprada
		{
			get { return PlayerPrefsX.GetBool(KEY_OFERTA_1, false); }
			set { PlayerPrefsX.SetBool(KEY_OFERTA_1, value); }
		}

		public static bool oferta2Comprada
		{
			get { return PlayerPrefsX.GetBool(KEY_OFERTA_2, false); }
			set { PlayerPrefsX.SetBool(KEY_OFERTA_2, value); }
		}

		public static DateTime FechaUltimaEjecucion
		{
			get { return LeerFecha(KEY_FECHA_EJECUCION); }
			set { PlayerPrefs.SetString(KEY_FECHA_EJECUCION, value.ToString(GameConfig.FORMAT_DATETIME, CultureInfo.InvariantCulture)); }
		}

		public static DateTime FechaUltimaCompraInApp
		{
			get { return LeerFecha(KEY_FECHA_COMPRA_INAPP); }
			set { PlayerPrefs.SetString(KEY_FECHA_COMPRA_INAPP, value.ToString(GameConfig.FORMAT_DATETIME, CultureInfo.InvariantCulture)); }
		}

		/// <summary>
		/// Sin fecha guardada devuelve DateTime.MinValue.
		/// </summary>
		private static DateTime LeerFecha(string clave)
		{
			DateTime fecha;
			if (DateTime.TryParseExact(PlayerPrefs.GetString(clave, string.Empty), GameConfig.FORMAT_DATETIME, CultureInfo.InvariantCulture, DateTimeStyles.None, out fecha))
			{
				return fecha;
			}
			return DateTime.MinValue;
		}

		private static int Acotar(int indice, int longitud)
		{
			return Math.Max(0, Math.Min(indice, longitud - 1));
		}

		public static int _GetCampaigns()
		{
			return NIVELES_CAMPAIGN.Length;
		}

		/// <summary>
		/// Número de niveles de la campaña con índice desde 0.
		/// </summary>
		public static int _GetNivelesCampaign(int indiceCampaign)
		{
			return NIVELES_CAMPAIGN[indiceCampaign].Length;
		}

		/// <summary>
		/// Un mapa al azar para una partida entre jugadores. En red (red = true) el valor se manda
		/// al rival como DatosPartida; contra el bot va directo a PrepararEscenario. Las batallas
		/// épicas se juegan en los mapas de la segunda mitad de la lista.
		/// </summary>
		public static string GetRandomMultiplayer(bool red, CondicionesPartida.enumTipoPartida tipoPartida)
		{
			int primero = tipoPartida == CondicionesPartida.enumTipoPartida.EPICA ? NIVELES_MULTIPLAYER.Length / 2 : 0;
			string mapa = NIVELES_MULTIPLAYER[UnityEngine.Random.Range(primero, NIVELES_MULTIPLAYER.Length)];
			Debug.Log("Mapa multijugador " + mapa + (red ? " (red)" : " (bot)"));
			return mapa;
		}

		/// <summary>
		/// Servidor de Photon más cercano al jugador, según su continente y país.
		/// </summary>
		public static string ObtenerUrlPhoton(string continente, string pais)
		{
			switch (continente)
			{
			case "EU":
				return "app-eu.exitgamescloud.com";
			case "NA":
			case "SA":
			case "AN":
				return "app-us.exitgamescloud.com";
			case "AF":
				// El norte y el oeste de África están más cerca de Europa.
				return Array.IndexOf(new string[] { "MA", "DZ", "TN", "LY", "EG", "EH", "MR", "ML", "SN", "GM", "GN", "GW", "SL", "LR", "CI", "BF", "GH", "TG", "BJ", "NE", "NG", "CV" }, pais) >= 0 ? "app-eu.exitgamescloud.com" : "app-asia.exitgamescloud.com";
			case "AS":
				if (Array.IndexOf(new string[] { "CN", "TW", "HK", "MO", "KP", "KR", "JP", "MN" }, pais) >= 0)
					return "app-jp.exitgamescloud.com";
				if (Array.IndexOf(new string[] { "IL", "TR", "CY", "LB", "SY", "JO", "PS", "GE", "AM", "AZ" }, pais) >= 0)
					return "app-eu.exitgamescloud.com";
				return "app-asia.exitgamescloud.com";
			default:
				return "app-asia.exitgamescloud.com";
			}
		}

		public static DateTime GetFechaFinFavorIsis()
		{
			return FinFavor(GameConfig.GetUsuarioLocalData().GetFechaBuffoIsis());
		}

		public static DateTime GetFechaFinFavorBastet()
		{
			return FinFavor(GameConfig.GetUsuarioLocalData().GetFechaBuffoBastet());
		}

		public static DateTime GetFechaFinFavorPtah()
		{
			return FinFavor(GameConfig.GetUsuarioLocalData().GetFechaBuffoPtah());
		}

		private static DateTime FinFavor(DateTime compra)
		{
			return compra == DateTime.MinValue ? compra : compra.AddSeconds(DURACION_FAVOR_SEGUNDOS);
		}

		/// <summary>
		/// Multiplica lo que producen las minas mientras dura el favor de Isis.
		/// </summary>
		public static float GetFactorBonusProduccion()
		{
			return GetFechaFinFavorIsis() > GameConfig.GetFechaActual() ? FACTOR_FAVOR_ISIS_PRODUCCION : 1f;
		}

		/// <summary>
		/// Multiplica la duración de construcciones y mejoras mientras dura el favor de Ptah.
		/// </summary>
		public static float GetFactorBonusDuracionMejora()
		{
			return GetFechaFinFavorPtah() > GameConfig.GetFechaActual() ? FACTOR_FAVOR_PTAH_DURACION : 1f;
		}

		/// <summary>
		/// Gemas que cuestan unos recursos: crece con la raíz, así que comprar mucho sale más barato
		/// por unidad (100 = 3 gemas, 10000 = 25, 1000000 = 250). Al menos 1 si hay algo que pagar.
		/// </summary>
		public static int ConvertirRecursosEnGemas(int recursos)
		{
			if (recursos <= 0)
			{
				return 0;
			}
			return Math.Max(1, (int)Math.Ceiling(Math.Sqrt(recursos) / 4d));
		}

		public static int _GetNumeroPacks()
		{
			return gemasPorPack.Length;
		}

		public static int _GetGemasPorPack(int pack)
		{
			return gemasPorPack[Acotar(pack - 1, gemasPorPack.Length)];
		}

		public static int _GetGemasGratisPorPack(int pack)
		{
			return gemasGratisPorPack[Acotar(pack - 1, gemasGratisPorPack.Length)];
		}

		public static int _GetDineroPorPack(int pack)
		{
			return dineroPorPack[Acotar(pack - 1, dineroPorPack.Length)];
		}

		/// <summary>
		/// El pack más pequeño que da al menos esas gemas; si ninguno llega, el mayor.
		/// </summary>
		public static int _GetMenorPackGemasSuficiente(int gemas)
		{
			for (int i = 0; i < gemasPorPack.Length; i++)
			{
				if (gemasPorPack[i] >= gemas)
				{
					return i + 1;
				}
			}
			return gemasPorPack.Length;
		}

		/// <summary>
		/// Descuento de la oferta (0.5 = 50%).
		/// </summary>
		public static float _GetPorcentajeOferta(int oferta)
		{
			return porcentajesOferta[Acotar(oferta - 1, porcentajesOferta.Length)];
		}

		/// <summary>
		/// Parte de lo que queda por donar que da cada botón de donación.
		/// </summary>
		public static float GetPorcentajeDonacion(int indice)
		{
			return porcentajesDonacion[Acotar(indice, porcentajesDonacion.Length)];
		}

		/// <summary>
		/// Gemas del día indice de la racha (0 es el primer día); del último en adelante, las del último.
		/// </summary>
		public static int _GetRecompensasRachasDiarias(int indice)
		{
			return recompensasRachasDiarias[Acotar(indice, recompensasRachasDiarias.Length)];
		}

		public static string GetEscudoClan(int idEscudo)
		{
			return "escudo_clan_" + (idEscudo + 1);
		}

		public static string GetDefensasDefecto(int tierEdificioSaqueo)
		{
			return defensasDefecto[Acotar(tierEdificioSaqueo - 1, defensasDefecto.Length)];
		}
	}
}
