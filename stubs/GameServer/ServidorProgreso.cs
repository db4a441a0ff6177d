// Stand-in for the game server's progress actions (not available here): the rankings (rankings.php),
// the mission and achievement rewards (general_actions.php REWARD_MISION and ADD_LOGRO) and the links
// of social accounts (link_check.php, link_add.php). Rewards come from the game's own tables
// (AlmacenMisiones, AlmacenLogros); what they change is kept in the player.
using System;
using System.Collections.Generic;
using System.Linq;
using zaltanix.osiris.almacen;
using zaltanix.osiris.estadisticas;

namespace ServidorJuego
{
	public partial class Jugador
	{
		/// <summary>Country the client sends at login (its geo lookup).</summary>
		public string PaisRanking = string.Empty;
		/// <summary>City level, worked out at each login from the buildings the login sends.</summary>
		public int NivelCiudadRanking = 1;
		/// <summary>Ids of the achievements claimed (sent back at login as "logros").</summary>
		public readonly List<int> LogrosCobrados = new List<int>();
		/// <summary>Social ids linked to this player, by platform.</summary>
		public readonly Dictionary<string, string> Enlaces = new Dictionary<string, string>();
	}

	public partial class Servidor
	{
		/// <summary>How many rows a top sends (the client calls them the top 100).</summary>
		private const int FILAS_RANKING = 100;

		private const int TOP_100_WORLD_PVP = 0, TOP_100_COUNTRY_PVP = 1, TOP_100_WORLD_LVL = 2, TOP_100_COUNTRY_LVL = 3;

		partial void AccionesProgreso()
		{
			// The login keeps the country the client sends.
			Func<Dictionary<string, string>, Dictionary<string, object>> inicializacion = acciones["inicializacion.php"];
			acciones["inicializacion.php"] = p =>
			{
				Dictionary<string, object> r = inicializacion(p);
				Jugador jugador = r.ContainsKey("id_user") ? Buscar(r["id_user"].ToString()) : null;
				if (jugador != null && Valor(p, "pais") != string.Empty)
					jugador.PaisRanking = Valor(p, "pais");
				return r;
			};
			alIniciarSesion.Add(DatosProgreso);
			acciones["rankings.php"] = Ranking;
			acciones["general_actions.php:8"] = RecompensaMision;
			acciones["general_actions.php:6"] = RecompensaLogro;
			acciones["link_check.php"] = ComprobarEnlace;
			acciones["link_add.php"] = AnyadirEnlace;
		}

		/// <summary>
		/// The login's progress fields: the claimed achievements and the player's place in each
		/// ranking. Runs after the city's entries, so the level comes from the buildings it sent.
		/// </summary>
		private void DatosProgreso(Jugador jugador, Dictionary<string, object> r)
		{
			jugador.NivelCiudadRanking = NivelCiudad(r);
			r["logros"] = string.Join(",", jugador.LogrosCobrados);
			r["facebook"] = jugador.Enlaces.ContainsKey("FACEBOOK") ? "1" : "0";
			r["rank_world_pvp"] = Posicion(jugador, TOP_100_WORLD_PVP).ToString();
			r["rank_country_pvp"] = Posicion(jugador, TOP_100_COUNTRY_PVP).ToString();
			r["rank_world_lvl"] = Posicion(jugador, TOP_100_WORLD_LVL).ToString();
			r["rank_country_lvl"] = Posicion(jugador, TOP_100_COUNTRY_LVL).ToString();
		}

		/// <summary>
		/// 1 plus what each building's tiers add to the city (EdificioModelo.NivelCiudadObtenido), from
		/// the "edificio_N" entries ("id_tier_...") of the login's reply.
		/// </summary>
		private static int NivelCiudad(Dictionary<string, object> r)
		{
			int nivel = 1;
			for (int i = 0; r.ContainsKey("edificio_" + i); i++)
			{
				string[] partes = r["edificio_" + i].ToString().Split('_');
				int id, tier;
				if (partes.Length < 2 || !int.TryParse(partes[0], out id) || !int.TryParse(partes[1], out tier))
					continue;
				int[] niveles = AlmacenEdificios._GetEdificio(id)?.NivelSubirTier;
				for (int t = 0; niveles != null && t < Math.Min(tier, niveles.Length); t++)
					nivel += niveles[t];
			}
			return nivel;
		}

		/// <summary>The players of a ranking, best first: by Elo or by level, in the world or in one country.</summary>
		private List<Jugador> Clasificacion(int tipo, string pais)
		{
			IEnumerable<Jugador> lista = jugadores;
			if (tipo == TOP_100_COUNTRY_PVP || tipo == TOP_100_COUNTRY_LVL)
				lista = lista.Where(j => j.PaisRanking == pais);
			Func<Jugador, int> valor = tipo == TOP_100_WORLD_PVP || tipo == TOP_100_COUNTRY_PVP ? (Func<Jugador, int>)(j => j.Elo) : j => j.NivelCiudadRanking;
			return lista.OrderByDescending(valor).ThenBy(j => j.Id, StringComparer.Ordinal).ToList();
		}

		private int Posicion(Jugador jugador, int tipo)
		{
			return Clasificacion(tipo, jugador.PaisRanking).IndexOf(jugador) + 1;
		}

		/// <summary>
		/// A top ("top_0", "top_1"... as "id_nivel_elo_skin_nick", as RankingUser reads them) and the
		/// player's own place in it.
		/// </summary>
		private Dictionary<string, object> Ranking(Dictionary<string, string> p)
		{
			Jugador jugador = Buscar(Valor(p, "id_user"));
			int tipo;
			if (jugador == null || !int.TryParse(Valor(p, "tipo"), out tipo) || tipo < TOP_100_WORLD_PVP || tipo > TOP_100_COUNTRY_LVL)
				return Rechazo(jugador == null ? "NO_USER" : "NO_RANKING");
			List<Jugador> lista = Clasificacion(tipo, jugador.PaisRanking);
			Dictionary<string, object> r = new Dictionary<string, object>();
			for (int i = 0; i < Math.Min(FILAS_RANKING, lista.Count); i++)
			{
				Jugador j = lista[i];
				r["top_" + i] = j.Id + "_" + j.NivelCiudadRanking + "_" + j.Elo + "_" + j.Skin + "_" + j.Nick;
			}
			r["posicion"] = (lista.IndexOf(jugador) + 1).ToString();
			r["pais"] = jugador.PaisRanking;
			return r;
		}

		/// <summary>
		/// REWARD_MISION: the client sends the amounts of its current mission; they are paid when a
		/// mission of the table gives exactly them.
		/// </summary>
		private Dictionary<string, object> RecompensaMision(Dictionary<string, string> p)
		{
			Jugador jugador = Buscar(Valor(p, "id_user"));
			if (jugador == null)
				return Rechazo("NO_USER");
			int oro, piedra, vidas;
			int.TryParse(Valor(p, "moneda1"), out oro);
			int.TryParse(Valor(p, "moneda2"), out piedra);
			int.TryParse(Valor(p, "vidas"), out vidas);
			Mision mision = AlmacenMisiones.misiones.FirstOrDefault(m => m.RecompensaOro == oro && m.RecompensaPiedra == piedra && m.RecompensaVidas == vidas);
			if (mision == null)
				return Rechazo("NO_MISION");
			jugador.Oro += mision.RecompensaOro;
			jugador.Piedra += mision.RecompensaPiedra;
			jugador.Vidas += mision.RecompensaVidas;
			return new Dictionary<string, object>();
		}

		/// <summary>
		/// ADD_LOGRO: the achievement's reward from AlmacenLogros, once per achievement.
		/// </summary>
		private Dictionary<string, object> RecompensaLogro(Dictionary<string, string> p)
		{
			Jugador jugador = Buscar(Valor(p, "id_user"));
			int id;
			Logro logro = int.TryParse(Valor(p, "id_logro"), out id) ? AlmacenLogros.logros.FirstOrDefault(l => l.Id == id) : null;
			if (jugador == null || logro == null)
				return Rechazo(jugador == null ? "NO_USER" : "NO_LOGRO");
			if (jugador.LogrosCobrados.Contains(id))
				return Rechazo("LOGRO_COBRADO");
			jugador.LogrosCobrados.Add(id);
			switch (logro.TipoRecompensa)
			{
				case Logro.TipoRecurso.ORO: jugador.Oro += logro.Recompensa; break;
				case Logro.TipoRecurso.PIEDRA: jugador.Piedra += logro.Recompensa; break;
				case Logro.TipoRecurso.MONEDA_PREMIUM: jugador.Gemas += logro.Recompensa; break;
				case Logro.TipoRecurso.VIDAS: jugador.Vidas += logro.Recompensa; break;
			}
			return new Dictionary<string, object>();
		}

		private Jugador Enlazado(string plataforma, string idEnlace)
		{
			return jugadores.Find(j => j.Enlaces.ContainsKey(plataforma) && j.Enlaces[plataforma] == idEnlace);
		}

		/// <summary>
		/// link_check.php: a social id that another player holds is refused with that player's id
		/// and nick (PeticionLink reads id_other and nick_other_account).
		/// </summary>
		private Dictionary<string, object> ComprobarEnlace(Dictionary<string, string> p)
		{
			Jugador jugador = Buscar(Valor(p, "id_user"));
			if (jugador == null || Valor(p, "id_link") == string.Empty)
				return Rechazo(jugador == null ? "NO_USER" : "NO_LINK");
			Jugador otro = Enlazado(Valor(p, "plataforma"), Valor(p, "id_link"));
			if (otro != null && otro != jugador)
				return new Dictionary<string, object> { { "resultado", "2" }, { "mensaje", "LINKED_OTHER" }, { "id_other", otro.Id }, { "nick_other_account", otro.Nick } };
			return new Dictionary<string, object>();
		}

		/// <summary>
		/// link_add.php: links the social id to the player, unless another player holds it.
		/// </summary>
		private Dictionary<string, object> AnyadirEnlace(Dictionary<string, string> p)
		{
			Dictionary<string, object> r = ComprobarEnlace(p);
			if (r.ContainsKey("resultado"))
				return r;
			Buscar(Valor(p, "id_user")).Enlaces[Valor(p, "plataforma")] = Valor(p, "id_link");
			return r;
		}
	}
}
