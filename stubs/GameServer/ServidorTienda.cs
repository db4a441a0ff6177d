// The shop's part of the game server's stand-in: purchases for gems (SHOP_INGAME: gold, stone, lives,
// consumables and the altar's favours), purchases that billing has paid (SHOP_INAPP) and their
// verification (verify_inapp.php), the daily streak and the welcome-back gems kept at login,
// the rewarded videos (VIDEO_*) and the promo codes (promocode.php). Prices and amounts come from
// the game's tables; a purchase the player can't pay, or priced otherwise, is refused.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gestion;
using TipoIngame = PeticionShopActions.PETICION_SHOP_TIPO_INGAME;

namespace ServidorJuego
{
	public partial class Jugador
	{
		/// <summary>Day of the daily streak (1 the first) and whether its reward has been handed.</summary>
		public int Racha = 1;
		public bool RachaCobrada = true;

		/// <summary>Date of the last login; a test or a run may set it to try the streak and the return.</summary>
		public DateTime UltimaConexion;

		/// <summary>The last login came seven days or more after the one before: the welcome-back gems are due.</summary>
		public bool GemasVueltaPendientes;

		/// <summary>Dates the altar's favours were bought (Isis, Bastet, Ptah).</summary>
		public DateTime FechaIsis, FechaBastet, FechaPtah;

		/// <summary>Consumables held, by the consumable's id.</summary>
		public int[] Consumibles = new int[AlmacenConsumibles.consumibles.Length];

		/// <summary>In-app purchases (pack index) and the in-game offers bought (PETICION_SHOP_TIPO_INGAME).</summary>
		public readonly List<string> Inapps = new List<string>();
		public readonly List<string> Ingames = new List<string>();

		/// <summary>Rewarded videos of the day VideosDia counts.</summary>
		public int VideosVistos;
		public DateTime VideosDia;

		public readonly List<string> PromocionesUsadas = new List<string>();
	}

	public partial class Servidor
	{
		/// <summary>
		/// The promo codes on offer and the gems each gives (none unless a test or a run adds them).
		/// </summary>
		public readonly Dictionary<string, int> CodigosPromocionales = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

		// The prices the client asks in GestionPeticionesComprar (ComprarVidas, ComprarBuffo*), the
		// lives it gives (3 in the city), the welcome-back gems (PopupGemasGratis.PedirPromoGemas7Dias)
		// and the daily video limit (VideoAdControlador.MAX_VIDEOS_VISTOS): the game holds them in its
		// code only.
		private const int PRECIO_VIDAS = 20, VIDAS_GESTION = 3, PRECIO_FAVOR = 100, GEMAS_VUELTA = 20, MAX_VIDEOS_DIA = 10;
		private const int DIAS_VUELTA = 7;

		partial void AccionesTienda()
		{
			acciones["general_actions.php:" + (int)PeticionShopActions.PETICION_SHOP_ACCION.SHOP_INAPP] = CompraInApp;
			acciones["general_actions.php:" + (int)PeticionShopActions.PETICION_SHOP_ACCION.SHOP_INGAME] = CompraInGame;
			acciones["verify_inapp.php"] = VerificarInApp;
			acciones["general_actions.php:" + (int)PeticionGeneral.PETICION_GENERAL_ACCION.GET_PROMO_7_DAYS] = GemasVuelta;
			acciones["general_actions.php:" + (int)PeticionGeneral.PETICION_GENERAL_ACCION.VIDEO_RACHA_DIARIA] = VideoGemas;
			acciones["general_actions.php:" + (int)PeticionGeneral.PETICION_GENERAL_ACCION.VIDEO_RECUPERA_COPAS] = VideoCopas;
			acciones["promocode.php"] = Promocion;
			paginas["ultima_conexion"] = UltimaConexion;
			alIniciarSesion.Add(SesionTienda);
		}

		private static string Texto(DateTime fecha)
		{
			return fecha == default(DateTime) ? string.Empty : fecha.ToString(GameConfig.FORMAT_DATETIME, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// At each login: the streak moves on a day after yesterday's login, starts again after a
		/// missed day, and the day's reward (GeneralConfig._GetRecompensasRachasDiarias) is added to
		/// the gems; a return after seven days leaves the welcome-back gems due. A new player's
		/// first day has nothing to claim.
		/// </summary>
		private void SesionTienda(Jugador j, Dictionary<string, object> r)
		{
			DateTime ahora = DateTime.Now;
			if (j.UltimaConexion != default(DateTime))
			{
				int dias = (ahora.Date - j.UltimaConexion.Date).Days;
				if (dias >= 1)
				{
					j.Racha = dias == 1 ? j.Racha + 1 : 1;
					j.Gemas += GeneralConfig._GetRecompensasRachasDiarias(j.Racha - 1);
					j.RachaCobrada = false;
				}
				if ((ahora - j.UltimaConexion).TotalDays >= DIAS_VUELTA)
					j.GemasVueltaPendientes = true;
			}
			j.UltimaConexion = ahora;
			r["gemas"] = j.Gemas.ToString();
			r["racha"] = j.Racha.ToString();
			r["racha_cobrada"] = j.RachaCobrada ? "1" : "0";
			// The client shows the popup once: the reward is already in the gems.
			j.RachaCobrada = true;
			r["items"] = Array.ConvertAll(j.Consumibles, c => c.ToString());
			r["inapps"] = j.Inapps;
			r["ingames"] = j.Ingames;
			r["fecha_isis"] = Texto(j.FechaIsis);
			r["fecha_bastet"] = Texto(j.FechaBastet);
			r["fecha_ptah"] = Texto(j.FechaPtah);
		}

		/// <summary>
		/// For a run: puts a player's last login (id_user) the given days back (dias), to try the
		/// streak and the return, as a test does through Jugador.UltimaConexion.
		/// </summary>
		private string UltimaConexion(Dictionary<string, string> p)
		{
			Jugador j = Buscar(Valor(p, "id_user"));
			int dias = Entero(p, "dias", -1);
			if (j == null || dias < 0)
				return "NO";
			j.UltimaConexion = DateTime.Now.AddDays(-dias);
			return "OK";
		}

		/// <summary>
		/// A purchase for gems: the price of what is bought by the game's tables, refused when the
		/// player lacks the gems or the request prices it otherwise.
		/// </summary>
		private Dictionary<string, object> CompraInGame(Dictionary<string, string> p)
		{
			Jugador j = Buscar(Valor(p, "id_user"));
			if (j == null)
				return Rechazo("NO_USER");
			TipoIngame tipo = (TipoIngame)Entero(p, "id_ingame", -1);
			int precio = Entero(p, "precio", -1);
			int cantidad = 0;
			switch (tipo)
			{
				case TipoIngame.ORO:
				case TipoIngame.PIEDRA:
					cantidad = Entero(p, "moneda", -1);
					if (cantidad <= 0 || precio != GeneralConfig.ConvertirRecursosEnGemas(cantidad))
						return Rechazo("PRECIO_NO_VALIDO");
					break;
				case TipoIngame.VIDAS_GESTION:
				case TipoIngame.VIDAS_GAMEPLAY:
					if (precio != PRECIO_VIDAS)
						return Rechazo("PRECIO_NO_VALIDO");
					break;
				case TipoIngame.BUFFO1:
				case TipoIngame.BUFFO2:
				case TipoIngame.BUFFO3:
					if (precio != PRECIO_FAVOR)
						return Rechazo("PRECIO_NO_VALIDO");
					break;
				case TipoIngame.ITEMS:
					// cantidad is what the player will hold: the new ones are what it adds.
					ConsumibleModelo consumible = AlmacenConsumibles._GetModelo(Entero(p, "id_item", -1));
					if (consumible == null)
						return Rechazo("ITEM_NO_VALIDO");
					cantidad = Entero(p, "cantidad", -1) - j.Consumibles[consumible.id];
					if (cantidad <= 0 || precio != consumible.precio * cantidad)
						return Rechazo("PRECIO_NO_VALIDO");
					break;
				default:
					return Rechazo("INGAME_NO_VALIDO");
			}
			if (precio > j.Gemas)
				return Rechazo("GEMAS_INSUFICIENTES");
			j.Gemas -= precio;
			Entregar(j, tipo, cantidad, p);
			return new Dictionary<string, object>();
		}

		/// <summary>What a purchase gives, in-game or in-app.</summary>
		private static void Entregar(Jugador j, TipoIngame tipo, int cantidad, Dictionary<string, string> p)
		{
			DateTime ahora = DateTime.Now;
			switch (tipo)
			{
				case TipoIngame.ORO: j.Oro += cantidad; break;
				case TipoIngame.PIEDRA: j.Piedra += cantidad; break;
				// The lives bought in battle are that battle's; the city's are the player's.
				case TipoIngame.VIDAS_GESTION: j.Vidas += VIDAS_GESTION; break;
				case TipoIngame.BUFFO1: j.FechaIsis = ahora; break;
				case TipoIngame.BUFFO2: j.FechaBastet = ahora; break;
				case TipoIngame.BUFFO3: j.FechaPtah = ahora; break;
				case TipoIngame.ITEMS: j.Consumibles[Entero(p, "id_item", -1)] += cantidad; break;
			}
		}

		/// <summary>
		/// A purchase that billing has paid: the pack (id_inapp) gives its gems, priced by
		/// GeneralConfig._GetDineroPorPack; bought for something (id_ingame), that thing's price in
		/// gems is taken from them; an offer fills gold and stone by what the client sends, gives its
		/// skin and is kept among the player's offers.
		/// </summary>
		private Dictionary<string, object> CompraInApp(Dictionary<string, string> p)
		{
			Jugador j = Buscar(Valor(p, "id_user"));
			if (j == null)
				return Rechazo("NO_USER");
			int pack = Entero(p, "id_inapp", -1);
			if (pack < 1 || pack > GeneralConfig._GetNumeroPacks() || Entero(p, "precio", -1) != GeneralConfig._GetDineroPorPack(pack))
				return Rechazo("INAPP_NO_VALIDA");
			TipoIngame tipo = p.ContainsKey("id_ingame") ? (TipoIngame)Entero(p, "id_ingame", -1) : TipoIngame.UNDEFINED;
			int gemas = GeneralConfig._GetGemasPorPack(pack);
			int cantidad = 0, precio = 0;
			switch (tipo)
			{
				case TipoIngame.UNDEFINED:
					break;
				case TipoIngame.ORO:
				case TipoIngame.PIEDRA:
					cantidad = Math.Max(0, Entero(p, "moneda", -1));
					precio = GeneralConfig.ConvertirRecursosEnGemas(cantidad);
					break;
				case TipoIngame.VIDAS_GESTION:
				case TipoIngame.VIDAS_GAMEPLAY:
					precio = PRECIO_VIDAS;
					break;
				case TipoIngame.BUFFO1:
				case TipoIngame.BUFFO2:
				case TipoIngame.BUFFO3:
					precio = PRECIO_FAVOR;
					break;
				case TipoIngame.ITEMS:
					ConsumibleModelo consumible = AlmacenConsumibles._GetModelo(Entero(p, "id_item", -1));
					if (consumible == null)
						return Rechazo("ITEM_NO_VALIDO");
					cantidad = Math.Max(0, Entero(p, "cantidad", -1));
					precio = consumible.precio * cantidad;
					break;
				case TipoIngame.OFERTA1:
				case TipoIngame.OFERTA2:
					j.Oro += Math.Max(0, Entero(p, "moneda1"));
					j.Piedra += Math.Max(0, Entero(p, "moneda2"));
					j.Skin = tipo == TipoIngame.OFERTA1 ? "4" : "5";
					j.Ingames.Add(((int)tipo).ToString());
					break;
				default:
					return Rechazo("INGAME_NO_VALIDO");
			}
			if (precio > j.Gemas + gemas)
				return Rechazo("GEMAS_INSUFICIENTES");
			j.Gemas += gemas - precio;
			Entregar(j, tipo, cantidad, p);
			j.Inapps.Add(pack.ToString());
			return new Dictionary<string, object>();
		}

		/// <summary>
		/// A store's purchase (json, with its productId) sent to be checked: it must name one of the
		/// game's packs.
		/// </summary>
		private Dictionary<string, object> VerificarInApp(Dictionary<string, string> p)
		{
			if (Buscar(Valor(p, "id_user")) == null)
				return Rechazo("NO_USER");
			string producto = null;
			try
			{
				JsonElement compra = JsonDocument.Parse(Valor(p, "json")).RootElement;
				JsonElement id;
				if (compra.ValueKind == JsonValueKind.Object && compra.TryGetProperty("productId", out id))
					producto = id.GetString();
			}
			catch (JsonException) { }
			int pack = InAppsApi.GetInstance().GetIndiceProducto(producto);
			if (pack < 1 || pack > GeneralConfig._GetNumeroPacks())
				return Rechazo("INAPP_NO_VALIDA");
			return new Dictionary<string, object>();
		}

		/// <summary>The welcome-back gems, once per return after seven days.</summary>
		private Dictionary<string, object> GemasVuelta(Dictionary<string, string> p)
		{
			Jugador j = Buscar(Valor(p, "id_user"));
			if (j == null)
				return Rechazo("NO_USER");
			if (!j.GemasVueltaPendientes)
				return Rechazo("PROMO_NO_DISPONIBLE");
			j.GemasVueltaPendientes = false;
			j.Gemas += GEMAS_VUELTA;
			return new Dictionary<string, object>();
		}

		/// <summary>A rewarded video seen: counted against the day's limit; false past it.</summary>
		private static bool ContarVideo(Jugador j)
		{
			DateTime hoy = DateTime.Now.Date;
			if (j.VideosDia != hoy)
			{
				j.VideosDia = hoy;
				j.VideosVistos = 0;
			}
			if (j.VideosVistos >= MAX_VIDEOS_DIA)
				return false;
			j.VideosVistos++;
			return true;
		}

		/// <summary>The gem a video gives (premium_extra, the 1 of VideoAdRecompensaControladorGemas).</summary>
		private Dictionary<string, object> VideoGemas(Dictionary<string, string> p)
		{
			Jugador j = Buscar(Valor(p, "id_user"));
			if (j == null)
				return Rechazo("NO_USER");
			int gemas = Entero(p, "premium_extra", -1);
			if (gemas != 1)
				return Rechazo("RECOMPENSA_NO_VALIDA");
			if (!ContarVideo(j))
				return Rechazo("MAX_VIDEOS");
			j.Gemas += gemas;
			return new Dictionary<string, object>();
		}

		/// <summary>The cups a video gives back after a lost battle: the Elo the client sends, never lower.</summary>
		private Dictionary<string, object> VideoCopas(Dictionary<string, string> p)
		{
			Jugador j = Buscar(Valor(p, "id_user"));
			if (j == null)
				return Rechazo("NO_USER");
			int elo = Entero(p, "new_elo", -1);
			if (elo < 0)
				return Rechazo("RECOMPENSA_NO_VALIDA");
			if (!ContarVideo(j))
				return Rechazo("MAX_VIDEOS");
			j.Elo = Math.Max(j.Elo, elo);
			return new Dictionary<string, object>();
		}

		/// <summary>A promo code: its gems once per player (reward), refused when unknown or used.</summary>
		private Dictionary<string, object> Promocion(Dictionary<string, string> p)
		{
			Jugador j = Buscar(Valor(p, "id_user"));
			if (j == null)
				return Rechazo("NO_USER");
			string codigo = Valor(p, "id_promo").Trim();
			if (!CodigosPromocionales.ContainsKey(codigo))
				return Rechazo("PROMO_NO_VALIDA");
			if (j.PromocionesUsadas.Contains(codigo.ToLowerInvariant()))
				return Rechazo("PROMO_USADA");
			j.PromocionesUsadas.Add(codigo.ToLowerInvariant());
			j.Gemas += CodigosPromocionales[codigo];
			return new Dictionary<string, object> { { "reward", CodigosPromocionales[codigo].ToString() } };
		}
	}
}
