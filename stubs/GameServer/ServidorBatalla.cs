// The battles' part of the game server's stand-in: the levels host's bundles (one a campaign level,
// and the PvP tutorial's, named as GameplayLevelLoader asks for them), the campaign scores (ADD_LEVEL, general_actions.php
// action 9), kept per player and sent back at login in "campa" as "campaign_level_score" joined by '=',
// and the consumables used in battle (CONSUME_ITEM, action 13) out of the ones the player holds, which
// the login sends in "items" (a count per consumable id). The weekly challenge: status.php names it
// ("reto_id", "reto_inicio"), the challenges host serves its data and its signature (as RetosController
// checks it: Peticion.Encrypt of the data), retos_actions.php keeps each player's best score for it
// (ADD_RETO, paying the challenge's own reward) and ranks them (TOP_RETO); the login sends the best
// score back in "puntuacion_reto" and "id_reto".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using zaltanix.osiris.almacen;

namespace ServidorJuego
{
	public partial class Jugador
	{
		/// <summary>Best score of each campaign level, by "campaign_level".</summary>
		public Dictionary<string, int> Puntuaciones = new Dictionary<string, int>();

		/// <summary>Best score in the challenge IdReto ("" before playing it).</summary>
		public string IdReto = string.Empty;
		public int PuntuacionReto;
	}

	/// <summary>The week's challenge, as the challenges host serves it to RetosController.</summary>
	public class Reto
	{
		public string Id = "1";
		public DateTime Inicio = DateTime.Today;
		public string Titulo = "CP_1_3_NOMBRE";
		public string Escena = "1-3";
		public int Dificultad = 1;
		public int Vidas = 10;
		/// <summary>Highest tower level allowed, by type: prayer, archers, artillery, magic, barracks.</summary>
		public int Rezo = 1, Arquera = 2, Artillera = 0, Magica = 0, Cuartel = 0;
		/// <summary>The enemies' speed and life, as multipliers.</summary>
		public double Velocidad = 1.2, Vida = 1.5;
		/// <summary>Level of each spell allowed (0: not allowed).</summary>
		public int Paz, Eclipse, Congelar, Meteoros, Tormenta, VelocidadHechizo, Regateo = 1, Armadura;
		public int RecompensaOro = 500, RecompensaPiedra, RecompensaGemas;
		/// <summary>Gems for the first places of the ranking.</summary>
		public int[] Ranking = { 30, 20, 10 };

		/// <summary>Its data as the client parses it (the multipliers always with decimals).</summary>
		public string Json()
		{
			string d(double v) { return v.ToString("0.0##", CultureInfo.InvariantCulture); }
			return "{\"titulo\":\"" + Titulo + "\",\"escena\":\"" + Escena + "\",\"dificultad\":" + Dificultad + ",\"vidas\":" + Vidas
				+ ",\"torres\":{\"rezo\":" + Rezo + ",\"arquera\":" + Arquera + ",\"artillera\":" + Artillera + ",\"magica\":" + Magica + ",\"cuartel\":" + Cuartel + "}"
				+ ",\"enemigos\":{\"velocidad\":" + d(Velocidad) + ",\"vida\":" + d(Vida) + "}"
				+ ",\"hechizos\":{\"paz\":" + Paz + ",\"eclipse\":" + Eclipse + ",\"congelar\":" + Congelar + ",\"meteoros\":" + Meteoros
				+ ",\"tormenta\":" + Tormenta + ",\"velocidad\":" + VelocidadHechizo + ",\"regateo\":" + Regateo + ",\"armadura\":" + Armadura + "}"
				+ ",\"recompensa\":{\"oro\":" + RecompensaOro + ",\"piedra\":" + RecompensaPiedra + ",\"gemas\":" + RecompensaGemas + "}"
				+ ",\"ranking\":[" + string.Join(",", Ranking) + "]}";
		}
	}

	public partial class Servidor
	{
		/// <summary>The week's challenge.</summary>
		public readonly Reto Reto = new Reto();

		/// <summary>Serves the challenge with a signature that doesn't match it, to try the client's check.</summary>
		public bool RetoMalFirmado;

		partial void AccionesBatalla()
		{
			// The challenges host: the challenge's data and its signature.
			paginas["reto_" + Reto.Id + ".json"] = p => Reto.Json();
			paginas["reto_" + Reto.Id + ".sign"] = p => Firmar(Reto.Json() + (RetoMalFirmado ? "?" : ""));
			alPedirEstado.Add(r =>
			{
				r["reto_id"] = Reto.Id;
				r["reto_inicio"] = Reto.Inicio.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture);
			});
			acciones["retos_actions.php:0"] = AddReto;
			acciones["retos_actions.php:1"] = TopReto;
			alIniciarSesion.Add((j, r) =>
			{
				r["puntuacion_reto"] = j.IdReto == string.Empty ? string.Empty : j.PuntuacionReto.ToString();
				r["id_reto"] = j.IdReto;
			});

			// The levels host: a bundle per level (the campaigns' and the PvP tutorial's, which
			// WidgetVs.IniciarTutorialPvp names), its path as the client builds it (spaces escaped).
			foreach (string[] campanya in GeneralConfig.NIVELES_CAMPAIGN.Append(new[] { "escenario-pvp-tutorial" }))
				foreach (string nivel in campanya)
				{
					string bundle = "osiris-level-" + ConfigBundles.GetPlatform() + "-" + nivel.Replace(" ", "%20") + "-" + ConfigBundles.GetLevelVersion(0, 0) + ".unity3d";
					string contenido = nivel;
					paginas[bundle] = p => contenido;
				}
			acciones["general_actions.php:9"] = AddLevel;
			acciones["general_actions.php:13"] = ConsumirItem;
			alIniciarSesion.Add((j, r) => r["campa"] = Puntuaciones(j));
		}

		private static string Puntuaciones(Jugador j)
		{
			List<string> lista = new List<string>();
			foreach (KeyValuePair<string, int> p in j.Puntuaciones)
				lista.Add(p.Key + "_" + p.Value);
			return string.Join("=", lista);
		}

		/// <summary>A campaign level beaten: its score is kept when it beats the stored one.</summary>
		private Dictionary<string, object> AddLevel(Dictionary<string, string> p)
		{
			Jugador jugador = Buscar(Valor(p, "id_user"));
			int score;
			string[] nivel = Valor(p, "id_campaign_level").Split('_');
			if (jugador == null || nivel.Length != 2 || !int.TryParse(Valor(p, "score"), out score))
				return new Dictionary<string, object> { { "resultado", "2" }, { "mensaje", "NO_VALIDO" } };
			string clave = nivel[0] + "_" + nivel[1];
			int anterior;
			if (!jugador.Puntuaciones.TryGetValue(clave, out anterior) || score > anterior)
				jugador.Puntuaciones[clave] = score;
			return new Dictionary<string, object>();
		}
	

		/// <summary>A consumable used in battle: one fewer, if the player holds one.</summary>
		private Dictionary<string, object> ConsumirItem(Dictionary<string, string> p)
		{
			Jugador jugador = Buscar(Valor(p, "id_user"));
			int item;
			if (jugador == null || !int.TryParse(Valor(p, "id_item"), out item) || item < 0 || item >= jugador.Consumibles.Length || jugador.Consumibles[item] <= 0)
				return new Dictionary<string, object> { { "resultado", "2" }, { "mensaje", "NO_ITEM" } };
			jugador.Consumibles[item]--;
			return new Dictionary<string, object>();
		}
	

		/// <summary>
		/// A challenge won: its score is kept when it is the player's first in this challenge or beats
		/// the stored one, and the first time the challenge's reward is paid (gold, else stone, else
		/// gems, as the client picks it).
		/// </summary>
		private Dictionary<string, object> AddReto(Dictionary<string, string> p)
		{
			Jugador jugador = Buscar(Valor(p, "id_user"));
			int score;
			if (jugador == null || Valor(p, "reto_id") != Reto.Id || !int.TryParse(Valor(p, "score"), out score))
				return new Dictionary<string, object> { { "resultado", "2" }, { "mensaje", "NO_VALIDO" } };
			if (jugador.IdReto != Reto.Id)
			{
				if (Reto.RecompensaOro > 0) jugador.Oro += Reto.RecompensaOro;
				else if (Reto.RecompensaPiedra > 0) jugador.Piedra += Reto.RecompensaPiedra;
				else jugador.Gemas += Reto.RecompensaGemas;
				jugador.IdReto = Reto.Id;
				jugador.PuntuacionReto = score;
			}
			else if (score > jugador.PuntuacionReto)
				jugador.PuntuacionReto = score;
			return new Dictionary<string, object>();
		}

		/// <summary>
		/// The challenge's ranking: the players who have a score in it, best first, a row each
		/// ("id_level_score_skin_nick"; the city's level is the client's to work out from the
		/// buildings, which this part doesn't keep: 1), and the asking player's place from 0.
		/// </summary>
		private Dictionary<string, object> TopReto(Dictionary<string, string> p)
		{
			Jugador yo = Buscar(Valor(p, "id_user"));
			List<Jugador> lista = jugadores.FindAll(j => j.IdReto == Reto.Id);
			lista.Sort((a, b) => b.PuntuacionReto.CompareTo(a.PuntuacionReto));
			Dictionary<string, object> r = new Dictionary<string, object>();
			for (int i = 0; i < lista.Count; i++)
			{
				Jugador j = lista[i];
				r["top_" + i] = j.Id + "_1_" + j.PuntuacionReto + "_" + j.Skin + "_" + j.Nick;
				if (j == yo)
					r["rank_reto"] = i.ToString();
			}
			return r;
		}
	}
}
