// Stand-in for the game server's raids (saqueos_actions.php; not available here): each player's
// defences, raid shield and defence log. MATCHMAKING hands out another stored player's defences and
// resources, SAVE_DEFENSES keeps a player's own, SAVE_RESULT moves the loot, shields the defender and
// writes the raid (its recorded events included) into the defender's log, which his next login sends
// as "saqueo_N"; VIDEO_EXTRA_SAQUEOS pays the extra loot of the last raid once.
using System;
using System.Collections.Generic;
using System.Globalization;
using zaltanix.osiris.almacen;
using AccionSaqueos = PeticionSaqueos.PETICION_SAQUEOS_ACCION;

namespace ServidorJuego
{
	/// <summary>
	/// One raid suffered, as the defence log keeps it and FichaSaqueo reads it: the fields joined by
	/// '_' in the order of Texto.
	/// </summary>
	public class RegistroSaqueo
	{
		public int Slot;
		public string IdAtacante;
		public string NickAtacante;
		public int NivelAtacante;
		public int Oro;
		public int Piedra;
		public bool Victoria;
		public string Eventos;
		public DateTime Fecha;
		public string Porcentaje;
		public string Segundos;
		public string SkinAtacante;

		/// <summary>slot_id_nick_nivel_oro_piedra_victoria_eventos_fecha_porcentaje_segundos_skin, the date in UTC.</summary>
		public string Texto()
		{
			return string.Join("_", new string[] { Slot.ToString(), IdAtacante, NickAtacante, NivelAtacante.ToString(), Oro.ToString(),
				Piedra.ToString(), Victoria ? "1" : "0", Eventos, Fecha.ToString(GameConfig.FORMAT_DATETIME, CultureInfo.InvariantCulture),
				Porcentaje, Segundos, SkinAtacante });
		}
	}

	public partial class Jugador
	{
		public string Idioma = string.Empty;
		public string Defensas = string.Empty;
		/// <summary>When the last raid on this player ended; he is shielded for a day after it.</summary>
		public DateTime FechaEscudo;
		public readonly List<RegistroSaqueo> RegistroSaqueos = new List<RegistroSaqueo>();
		/// <summary>Where the next raid on this player goes in his log.</summary>
		public int SiguienteSlot;
		public int JugadasSaqueo, GanadasSaqueo, OroSaqueado, PiedraSaqueada;
		/// <summary>The extra loot that a video after this player's last raid may still pay.</summary>
		public int ExtraOroSaqueo, ExtraPiedraSaqueo;
	}

	public partial class Servidor
	{
		/// <summary>
		/// The shield's length, as the client counts it from fecha_escudo (BotonAyudaEscudoSaqueos,
		/// PopupAyudaEscudoSaqueos: 86400 s).
		/// </summary>
		public const double SEGUNDOS_ESCUDO = 86400d;

		/// <summary>Raids a defence log keeps: the newest, each in its slot.</summary>
		public const int MAXIMO_REGISTRO_SAQUEOS = 10;

		/// <summary>The share of the credited loot that the video after a raid adds (UIResultado.FinSaqueo).</summary>
		public const float FACTOR_EXTRA_SAQUEO = 0.25f;

		partial void AccionesSaqueos()
		{
			acciones["saqueos_actions.php"] = Saqueos;
			// The levels host's bundle of the raid level, named as GameplayLevelLoader asks for it.
			paginas["osiris-level-" + ConfigBundles.GetPlatform() + "-saqueos-" + ConfigBundles.GetLevelVersion(0, 0) + ".unity3d"] = p => "saqueos";
			// The language the registration names: the raider's notification is written in it.
			Func<Dictionary<string, string>, Dictionary<string, object>> inicializacion = acciones["inicializacion.php"];
			acciones["inicializacion.php"] = p =>
			{
				Dictionary<string, object> r = inicializacion(p);
				Jugador j = r.ContainsKey("id_user") ? Buscar(r["id_user"].ToString()) : null;
				if (j != null && p.ContainsKey("idioma"))
					j.Idioma = Valor(p, "idioma");
				return r;
			};
			alIniciarSesion.Add(SesionSaqueos);
		}

		/// <summary>At each login: the player's defences, shield, raid figures and defence log, newest last.</summary>
		private void SesionSaqueos(Jugador j, Dictionary<string, object> r)
		{
			r["defensas"] = j.Defensas;
			r["fecha_escudo"] = j.FechaEscudo == default(DateTime) ? string.Empty : j.FechaEscudo.ToString(GameConfig.FORMAT_DATETIME, CultureInfo.InvariantCulture);
			r["jugadas_saqueo"] = j.JugadasSaqueo.ToString();
			r["ganadas_saqueo"] = j.GanadasSaqueo.ToString();
			r["oro_saqueado"] = j.OroSaqueado.ToString();
			r["piedra_saqueada"] = j.PiedraSaqueada.ToString();
			for (int i = 0; i < j.RegistroSaqueos.Count; i++)
				r["saqueo_" + i] = j.RegistroSaqueos[i].Texto();
		}

		private Dictionary<string, object> Saqueos(Dictionary<string, string> p)
		{
			Jugador j = Buscar(Valor(p, "id_user"));
			if (j == null)
				return Rechazo("NO_USER");
			switch ((AccionSaqueos)Entero(p, "action", -1))
			{
				case AccionSaqueos.SAVE_DEFENSES:
					return GuardarDefensas(j, p);
				case AccionSaqueos.SAVE_RESULT:
					return GuardarResultado(j, p);
				case AccionSaqueos.MATCHMAKING:
					return BuscarRival(j, p);
				case AccionSaqueos.VIDEO_EXTRA_SAQUEOS:
					return ExtraSaqueo(j, p);
				default:
					return Rechazo("NO_ACTION");
			}
		}

		public static bool Escudado(Jugador j, DateTime ahora)
		{
			return j.FechaEscudo != default(DateTime) && j.FechaEscudo.AddSeconds(SEGUNDOS_ESCUDO) > ahora;
		}

		/// <summary>
		/// The text of ScriptSaqueos.GenerarTextoDefensas: "slot,model" pairs (a barracks' model with
		/// its defenders' spot as "model/x/y/z"), or one space for none. Pairs that aren't a slot and a
		/// tower model the game knows are refused.
		/// </summary>
		private Dictionary<string, object> GuardarDefensas(Jugador j, Dictionary<string, string> p)
		{
			string defensas = Valor(p, "defensas");
			if (defensas.Trim().Length > 1)
			{
				string[] partes = defensas.Split(',');
				if (partes.Length % 2 != 0)
					return Rechazo("DEFENSAS_NO_VALIDAS");
				for (int i = 0; i < partes.Length; i += 2)
				{
					int slot, modelo;
					if (!int.TryParse(partes[i], out slot) || !int.TryParse(partes[i + 1].Split('/')[0], out modelo)
						|| Array.Find(AlmacenTorres.torres, m => m.id == modelo) == null)
						return Rechazo("DEFENSAS_NO_VALIDAS");
				}
			}
			j.Defensas = defensas;
			return new Dictionary<string, object>();
		}

		/// <summary>
		/// Another player to raid: the one named (a revenge, a friend) or, of the rest, the one whose
		/// shield ended longest ago; never oneself nor a shielded player. His resources, defences, the
		/// slot his log will keep the raid in, his language and skin.
		/// </summary>
		private Dictionary<string, object> BuscarRival(Jugador j, Dictionary<string, string> p)
		{
			DateTime ahora = DateTime.Now;
			string forzado = Valor(p, "rival_id_forzado");
			Jugador rival = null;
			foreach (Jugador otro in jugadores)
			{
				if (otro == j || Escudado(otro, ahora) || (forzado != string.Empty && otro.Id != forzado))
					continue;
				if (rival == null || otro.FechaEscudo < rival.FechaEscudo)
					rival = otro;
			}
			if (rival == null)
				return Rechazo("NO_RIVAL");
			return new Dictionary<string, object>
			{
				{ "rival_id", rival.Id },
				{ "rival_nick", rival.Nick },
				{ "rival_nivel", NivelCiudadSaqueos(rival).ToString() },
				{ "rival_oro", rival.Oro.ToString() },
				{ "rival_piedra", rival.Piedra.ToString() },
				{ "defensas", rival.Defensas },
				{ "slot", (rival.SiguienteSlot % MAXIMO_REGISTRO_SAQUEOS).ToString() },
				{ "idioma", rival.Idioma },
				{ "skin", rival.Skin },
			};
		}

		/// <summary>
		/// The city level shown beside a raider and a rival (a friend, a clan member): his kept buildings counted
		/// as the login counts them (NivelCiudad).
		/// </summary>
		private static int NivelCiudadSaqueos(Jugador j)
		{
			Dictionary<string, object> edificios = new Dictionary<string, object>();
			foreach (KeyValuePair<int, EstadoEdificio> e in j.Edificios)
				edificios["edificio_" + edificios.Count] = e.Key + "_" + e.Value.Tier;
			return NivelCiudad(edificios);
		}

		/// <summary>
		/// A raid's end: the defender loses what was looted (never more than he has), the raider gains
		/// what fitted in his storage (the capped amounts he sends), the defender is shielded and the raid,
		/// with its recorded events, goes into his log at its slot. The raider's figures and the extra that
		/// a video may add are kept.
		/// </summary>
		private Dictionary<string, object> GuardarResultado(Jugador j, Dictionary<string, string> p)
		{
			Jugador rival = Buscar(Valor(p, "rival_id"));
			if (rival == null || rival == j)
				return Rechazo("NO_RIVAL");
			int oro = Entero(p, "oro", -1), piedra = Entero(p, "piedra", -1);
			int oroSumar = Entero(p, "oroSaqueadorSumar", -1), piedraSumar = Entero(p, "piedraSaqueadorSumar", -1);
			int slot = Entero(p, "slot", -1);
			if (oro < 0 || piedra < 0 || oroSumar < 0 || piedraSumar < 0 || oroSumar > oro || piedraSumar > piedra)
				return Rechazo("RESULTADO_NO_VALIDO");
			bool victoria = Valor(p, "victoria") == "1";

			oro = Math.Min(oro, rival.Oro);
			piedra = Math.Min(piedra, rival.Piedra);
			rival.Oro -= oro;
			rival.Piedra -= piedra;
			j.Oro += Math.Min(oroSumar, oro);
			j.Piedra += Math.Min(piedraSumar, piedra);
			j.JugadasSaqueo++;
			if (victoria)
				j.GanadasSaqueo++;
			j.OroSaqueado += oro;
			j.PiedraSaqueada += piedra;
			j.ExtraOroSaqueo = (int)(Math.Min(oroSumar, oro) * FACTOR_EXTRA_SAQUEO);
			j.ExtraPiedraSaqueo = (int)(Math.Min(piedraSumar, piedra) * FACTOR_EXTRA_SAQUEO);

			DateTime ahora = DateTime.Now;
			rival.FechaEscudo = ahora;
			if (slot < 0 || slot >= MAXIMO_REGISTRO_SAQUEOS)
				slot = rival.SiguienteSlot % MAXIMO_REGISTRO_SAQUEOS;
			rival.SiguienteSlot = slot + 1;
			rival.RegistroSaqueos.RemoveAll(s => s.Slot == slot);
			rival.RegistroSaqueos.Add(new RegistroSaqueo
			{
				Slot = slot,
				IdAtacante = j.Id,
				NickAtacante = j.Nick,
				NivelAtacante = NivelCiudadSaqueos(j),
				Oro = oro,
				Piedra = piedra,
				Victoria = victoria,
				Eventos = Valor(p, "eventos"),
				Fecha = ahora.ToUniversalTime(),
				Porcentaje = Valor(p, "porcentajeSaqueo"),
				Segundos = Valor(p, "segundosSaqueo"),
				SkinAtacante = Valor(p, "skinRival"),
			});
			return new Dictionary<string, object>();
		}

		/// <summary>The video after a raid: its extra loot (moneda1_extra, moneda2_extra), once, up to what that raid allows.</summary>
		private Dictionary<string, object> ExtraSaqueo(Jugador j, Dictionary<string, string> p)
		{
			int oro = Entero(p, "moneda1_extra", -1), piedra = Entero(p, "moneda2_extra", -1);
			if (oro < 0 || piedra < 0 || oro > j.ExtraOroSaqueo || piedra > j.ExtraPiedraSaqueo)
				return Rechazo("RECOMPENSA_NO_VALIDA");
			j.Oro += oro;
			j.Piedra += piedra;
			j.ExtraOroSaqueo = 0;
			j.ExtraPiedraSaqueo = 0;
			return new Dictionary<string, object>();
		}
	}
}
