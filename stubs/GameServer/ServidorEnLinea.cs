// The game server's stand-in, online battles (see Servidor.cs): the results that PeticionPartidasActions
// sends to general_actions.php (skirmish and friend matches as normal, epic battles as ranked), kept in
// the player's state with the Elo change the client works out (HerramientasGenerales.EloCalculator), and
// given back at login as the player's statistics and place in the Elo ranking; a friend match also
// counts against that friend (sent with the friends, ServidorClanes).
using System;
using System.Collections.Generic;
using zaltanix.osiris;

namespace ServidorJuego
{
	public partial class Jugador
	{
		public int JugadasNormal;
		public int GanadasNormal;
		public int JugadasRanking;
		public int GanadasRanking;
		public int UnidadesAsesinadas;
		public int UnidadesInvocadas;
		public int TorresCreadas;
		/// <summary>Friends' matches (id_friend) by the friend's id: won, lost; sent at login as "stafr_N".</summary>
		public readonly Dictionary<string, int[]> PartidasAmigos = new Dictionary<string, int[]>();
	}

	public partial class Servidor
	{
		// PeticionPartidasActions.PETICION_PARTIDA_ACCION
		private const int NORMAL_GANADA = 2, NORMAL_PERDIDA = 3, RANKING_GANADA = 4, RANKING_PERDIDA = 5;

		partial void AccionesEnLinea()
		{
			foreach (int accion in new[] { NORMAL_GANADA, NORMAL_PERDIDA, RANKING_GANADA, RANKING_PERDIDA })
			{
				int a = accion;
				acciones["general_actions.php:" + a] = p => Partida(a, p);
			}
			alIniciarSesion.Add((j, r) =>
			{
				r["jugadas_normal"] = j.JugadasNormal.ToString();
				r["ganadas_normal"] = j.GanadasNormal.ToString();
				r["jugadas_ranking"] = j.JugadasRanking.ToString();
				r["ganadas_ranking"] = j.GanadasRanking.ToString();
				r["unidades_asesinadas"] = j.UnidadesAsesinadas.ToString();
				r["unidades_invocadas"] = j.UnidadesInvocadas.ToString();
				r["torres_creadas"] = j.TorresCreadas.ToString();
				r["rank_world_pvp"] = PuestoElo(j).ToString();
				r["rank_country_pvp"] = PuestoElo(j).ToString();
			});
		}

		/// <summary>
		/// A match's result: counted, and for a ranked one the Elo moved against the rival's as the
		/// client moves it; a ranked defeat costs the life the versus screen shows. Without the
		/// player, result 2 (the game goes on without counting it).
		/// </summary>
		private Dictionary<string, object> Partida(int accion, Dictionary<string, string> p)
		{
			Jugador j = Buscar(Valor(p, "id_user"));
			int eloRival;
			if (j == null || !int.TryParse(Valor(p, "elo_rival"), out eloRival))
				return Rechazo("NO_USER");
			int[] cambio = HerramientasGenerales.EloCalculator(j.Elo, eloRival);
			switch (accion)
			{
				case NORMAL_GANADA: j.JugadasNormal++; j.GanadasNormal++; break;
				case NORMAL_PERDIDA: j.JugadasNormal++; break;
				case RANKING_GANADA: j.JugadasRanking++; j.GanadasRanking++; j.Elo += cambio[0]; break;
				case RANKING_PERDIDA: j.JugadasRanking++; j.Elo -= cambio[1]; j.Vidas = Math.Max(0, j.Vidas - BalanceoGeneral.VIDAS_POR_BATALLA_EPICA_PERDIDA); break;
			}
			j.UnidadesAsesinadas += Entero(p, "uni_kill");
			j.UnidadesInvocadas += Entero(p, "uni_invo");
			j.TorresCreadas += Entero(p, "tow_crea");
			string amigo = Valor(p, "id_friend");
			if (amigo != string.Empty)
			{
				if (!j.PartidasAmigos.ContainsKey(amigo))
					j.PartidasAmigos[amigo] = new int[2];
				j.PartidasAmigos[amigo][accion == NORMAL_GANADA ? 0 : 1]++;
			}
			int puesto = PuestoElo(j);
			return new Dictionary<string, object> { { "rank_world_pvp", puesto.ToString() }, { "rank_country_pvp", puesto.ToString() } };
		}

		/// <summary>The player's place by Elo: 1 + the players above. All players here share the server's country.</summary>
		private int PuestoElo(Jugador j)
		{
			return 1 + jugadores.FindAll(o => o.Elo > j.Elo).Count;
		}
	}
}
