// The battles' part of the game server's stand-in: the levels host's bundles (one a campaign level,
// named as GameplayLevelLoader asks for them), the campaign scores (ADD_LEVEL, general_actions.php
// action 9), kept per player and sent back at login in "campa" as "campaign_level_score" joined by '='.
using System;
using System.Collections.Generic;
using System.Text;
using zaltanix.osiris.almacen;

namespace ServidorJuego
{
	public partial class Jugador
	{
		/// <summary>Best score of each campaign level, by "campaign_level".</summary>
		public Dictionary<string, int> Puntuaciones = new Dictionary<string, int>();
	}

	public partial class Servidor
	{
		partial void AccionesBatalla()
		{
			// The levels host: a bundle per level, its path as the client builds it (spaces escaped).
			foreach (string[] campanya in GeneralConfig.NIVELES_CAMPAIGN)
				foreach (string nivel in campanya)
				{
					string bundle = "osiris-level-" + ConfigBundles.GetPlatform() + "-" + nivel.Replace(" ", "%20") + "-" + ConfigBundles.GetLevelVersion(0, 0) + ".unity3d";
					string contenido = nivel;
					paginas[bundle] = p => contenido;
				}
			acciones["general_actions.php:9"] = AddLevel;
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
	}
}
