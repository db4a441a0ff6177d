// The game server's clans, friends and social actions (clanes_actions.php, friends_zone.php,
// social_actions.php): the clans with their members, ranks and donation requests, the messages each
// player gets (clan invitations and their answers), and each player's friends, whose connected state
// comes from when they were last seen (VistoPorUltimaVez: their login, and each general_actions.php
// UPDATE_CONNECTED in ServidorCiudad). The login reply carries the player's clan, invitations and friends.
using System;
using System.Collections.Generic;
using System.Globalization;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gestion;

namespace ServidorJuego
{
	public partial class Jugador
	{
		public string IdClan = string.Empty;
		/// <summary>When the player was last seen: his login, or his last UPDATE_CONNECTED.</summary>
		public DateTime VistoPorUltimaVez;
		/// <summary>Ids of his friends, in the order he added them.</summary>
		public readonly List<string> Amigos = new List<string>();
		/// <summary>His messages as the login sends them: "id_tipo_contenido_fecha".</summary>
		public readonly List<string> Mensajes = new List<string>();
		public int AmigosInvitados;
	}

	public class MiembroClan
	{
		public Jugador Jugador;
		public int Rango;
		public DateTime FechaIngreso;
		public int DonadoOro, DonadoPiedra, RecibidoOro, RecibidoPiedra;
		/// <summary>His open request: resource (0 gold, 1 stone), amount asked, amount given, when.</summary>
		public int PedidoTipo, PedidoCantidad, PedidoSatisfecho;
		public DateTime? PedidoFecha;
	}

	public class Clan
	{
		public string Id, Nombre, Descripcion, IdLider;
		public int Logo, MinCopas;
		public bool Publico;
		public string Mensaje = "-1";
		public DateTime FechaMensaje = DateTime.Now;
		public readonly List<MiembroClan> Miembros = new List<MiembroClan>();

		/// <summary>The clan's trophies: its members' together.</summary>
		public int Elo
		{
			get { int elo = 0; foreach (MiembroClan m in Miembros) elo += m.Jugador.Elo; return elo; }
		}

		public MiembroClan Miembro(string idJugador)
		{
			return Miembros.Find(m => m.Jugador.Id == idJugador);
		}
	}

	public partial class Servidor
	{
		/// <summary>The most members a clan takes (ClanesControlador.UnirseAlClan refuses a clan of 40).</summary>
		public const int MAXIMO_MIEMBROS_CLAN = 40;
		/// <summary>A player counts as connected this long after he was last seen.</summary>
		public const int SEGUNDOS_CONECTADO = 60;
		/// <summary>A donation request stays open this long (WidgetYaPedido counts 24 hours down).</summary>
		private const int HORAS_PEDIDO = 24;

		public readonly List<Clan> clanes = new List<Clan>();

		partial void AccionesClanes()
		{
			acciones["clanes_actions.php:0"] = CrearClan;
			acciones["clanes_actions.php:1"] = InvitarAlClan;
			acciones["clanes_actions.php:2"] = UnirseAlClan;
			acciones["clanes_actions.php:3"] = SalirDelClan;
			acciones["clanes_actions.php:4"] = CambiarRango;
			acciones["clanes_actions.php:5"] = EditarClan;
			acciones["clanes_actions.php:6"] = PedirDonacion;
			acciones["clanes_actions.php:7"] = Donar;
			acciones["clanes_actions.php:8"] = MensajeClan;
			acciones["clanes_actions.php:9"] = VerClan;
			acciones["clanes_actions.php:11"] = TopClanes;
			acciones["clanes_actions.php:12"] = BorrarMensaje;
			acciones["clanes_actions.php:13"] = RechazarInvitacion;
			acciones["clanes_actions.php:14"] = BorrarClan;
			acciones["friends_zone.php:0"] = p => AgregarAmigo(p, Buscar(Valor(p, "id_friend")));
			acciones["friends_zone.php:1"] = p => AgregarAmigo(p, jugadores.Find(j => string.Equals(j.Nick, Valor(p, "nick_friend"), StringComparison.OrdinalIgnoreCase)));
			acciones["friends_zone.php:2"] = EliminarAmigo;
			acciones["friends_zone.php:3"] = p => Amigos(Buscar(Valor(p, "id_user")), new Dictionary<string, object>());
			acciones["friends_zone.php:5"] = acciones["friends_zone.php:3"];
			acciones["social_actions.php"] = Social;
			alIniciarSesion.Add((j, r) =>
			{
				j.VistoPorUltimaVez = DateTime.Now;
				r["id_clan"] = j.IdClan;
				r["amigos_invitados"] = j.AmigosInvitados.ToString();
				// The messages the client lists are invitations: FichaInvitacion reads a clan from each.
				int n = 0;
				foreach (string mensaje in j.Mensajes)
					if (mensaje.Split('_')[1] == ((int)MensajeModelo.TipoMensaje.INVITACION).ToString())
						r["mensaje_" + n++] = mensaje;
				Amigos(j, r);
			});
		}

		private static string FechaDe(DateTime fecha)
		{
			return fecha.ToString("dd-MM-yyyy H:mm:ss", CultureInfo.InvariantCulture);
		}

		private Clan ClanPorId(string id)
		{
			return clanes.Find(c => c.Id == id);
		}

		/// <summary>The player's membership of the clan the request names, or null.</summary>
		private MiembroClan MiembroDe(Dictionary<string, string> p, out Clan clan)
		{
			clan = ClanPorId(Valor(p, "id_clan"));
			return clan == null ? null : clan.Miembro(Valor(p, "id_user"));
		}

		private void Sacar(Clan clan, MiembroClan miembro)
		{
			clan.Miembros.Remove(miembro);
			miembro.Jugador.IdClan = string.Empty;
			if (clan.Miembros.Count == 0)
				clanes.Remove(clan);
		}

		/////////////////////////////////////////////////////////////////////////
		// clanes_actions.php

		/// <summary>A new clan with its founder as leader; names are unique, whatever their case.</summary>
		private Dictionary<string, object> CrearClan(Dictionary<string, string> p)
		{
			Jugador jugador = Buscar(Valor(p, "id_user"));
			string nombre = Valor(p, "nombre");
			int coste = Entero(p, "coste_oro");
			if (jugador == null || Valor(p, "id_lider") != jugador.Id || !string.IsNullOrEmpty(jugador.IdClan))
				return Rechazo("NO_PERMITIDO");
			if (nombre.Trim() == "" || Valor(p, "id_clan") == "" || ClanPorId(Valor(p, "id_clan")) != null
				|| clanes.Exists(c => string.Equals(c.Nombre, nombre, StringComparison.OrdinalIgnoreCase)))
				return Rechazo("NOMBRE_NO_VALIDO");
			if (coste < 0 || coste > jugador.Oro)
				return Rechazo("SIN_ORO");
			jugador.Oro -= coste;
			Clan clan = new Clan
			{
				Id = Valor(p, "id_clan"),
				Nombre = nombre,
				Descripcion = Valor(p, "descripcion"),
				IdLider = jugador.Id,
				Logo = Entero(p, "logo"),
				MinCopas = Entero(p, "min_copas"),
				Publico = Valor(p, "publico") == "1",
			};
			clan.Miembros.Add(new MiembroClan { Jugador = jugador, Rango = ClanModelo.MiembroClan.RANGO_LIDER, FechaIngreso = DateTime.Now });
			jugador.IdClan = clan.Id;
			clanes.Add(clan);
			return new Dictionary<string, object>();
		}

		/// <summary>Only the leader edits; the name stays.</summary>
		private Dictionary<string, object> EditarClan(Dictionary<string, string> p)
		{
			Clan clan;
			MiembroClan yo = MiembroDe(p, out clan);
			if (yo == null || yo.Rango < ClanModelo.MiembroClan.RANGO_LIDER)
				return Rechazo("NO_PERMITIDO");
			clan.Descripcion = Valor(p, "descripcion");
			clan.Logo = Entero(p, "logo");
			clan.MinCopas = Entero(p, "min_copas");
			clan.Publico = Valor(p, "publico") == "1";
			return new Dictionary<string, object>();
		}

		/// <summary>
		/// The clan, by name or by id, with its members (the fields ClanModelo reads). A name that
		/// no clan has gives an empty reply, which the search shows as no result.
		/// </summary>
		private Dictionary<string, object> VerClan(Dictionary<string, string> p)
		{
			Clan clan = p.ContainsKey("nombre")
				? clanes.Find(c => string.Equals(c.Nombre, Valor(p, "nombre"), StringComparison.OrdinalIgnoreCase))
				: ClanPorId(Valor(p, "id_clan"));
			Dictionary<string, object> r = new Dictionary<string, object>();
			if (clan == null)
			{
				if (!p.ContainsKey("nombre"))
					r["resultado"] = "0";
				r["mensaje"] = "NO_CLAN";
				return r;
			}
			List<Clan> porElo = new List<Clan>(clanes);
			porElo.Sort((a, b) => b.Elo.CompareTo(a.Elo));
			r["clan_id_clan"] = clan.Id;
			r["clan_nombre"] = clan.Nombre;
			r["clan_descripcion"] = clan.Descripcion;
			r["clan_id_lider"] = clan.IdLider;
			r["clan_logo"] = clan.Logo.ToString();
			r["clan_msg"] = clan.Mensaje;
			r["clan_msg_fecha"] = FechaDe(clan.FechaMensaje);
			r["clan_elo"] = clan.Elo.ToString();
			r["clan_min_copas"] = clan.MinCopas.ToString();
			r["clan_publico"] = clan.Publico ? "1" : "0";
			r["clan_world_position"] = (porElo.IndexOf(clan) + 1).ToString();
			r["clan_members_count"] = clan.Miembros.Count.ToString();
			for (int i = 0; i < clan.Miembros.Count; i++)
			{
				MiembroClan m = clan.Miembros[i];
				r["clan_members_id_" + i] = m.Jugador.Id;
				r["clan_members_nick_" + i] = m.Jugador.Nick;
				r["clan_members_elo_" + i] = m.Jugador.Elo.ToString();
				r["clan_members_nivel_" + i] = NivelCiudadSaqueos(m.Jugador).ToString();
				r["clan_members_skin_" + i] = string.IsNullOrEmpty(m.Jugador.Skin) ? "0" : m.Jugador.Skin;
				r["clan_members_rango_" + i] = m.Rango.ToString();
				r["clan_members_donado_oro_" + i] = m.DonadoOro.ToString();
				r["clan_members_donado_piedra_" + i] = m.DonadoPiedra.ToString();
				r["clan_members_recibido_oro_" + i] = m.RecibidoOro.ToString();
				r["clan_members_recibido_piedra_" + i] = m.RecibidoPiedra.ToString();
				r["clan_members_fecha_ingreso_" + i] = FechaDe(m.FechaIngreso);
				if (m.PedidoFecha.HasValue)
				{
					r["clan_members_pedido_tipo_" + i] = m.PedidoTipo.ToString();
					r["clan_members_pedido_cantidad_" + i] = m.PedidoCantidad.ToString();
					r["clan_members_pedido_satisfecho_" + i] = m.PedidoSatisfecho.ToString();
					r["clan_members_pedido_fecha_" + i] = FechaDe(m.PedidoFecha.Value);
				}
			}
			return r;
		}

		/// <summary>The hundred clans with the most trophies, "elo_escudo_nombre" each (Rankings.ConstruirTopClanes).</summary>
		private Dictionary<string, object> TopClanes(Dictionary<string, string> p)
		{
			List<Clan> porElo = new List<Clan>(clanes);
			porElo.Sort((a, b) => b.Elo.CompareTo(a.Elo));
			Dictionary<string, object> r = new Dictionary<string, object>();
			for (int i = 0; i < porElo.Count && i < 100; i++)
				r["top_" + i] = porElo[i].Elo + "_" + porElo[i].Logo + "_" + porElo[i].Nombre;
			return r;
		}

		/// <summary>
		/// Joins as a member: a public clan whose trophy minimum he reaches, or any clan that invited
		/// him; never a full one. He leaves his old clan first.
		/// </summary>
		private Dictionary<string, object> UnirseAlClan(Dictionary<string, string> p)
		{
			Jugador jugador = Buscar(Valor(p, "id_user"));
			Clan clan = ClanPorId(Valor(p, "id_clan"));
			if (jugador == null || clan == null)
				return Rechazo("NO_CLAN");
			if (clan.Miembro(jugador.Id) != null)
				return new Dictionary<string, object>();
			if (clan.Miembros.Count >= MAXIMO_MIEMBROS_CLAN)
				return Rechazo("CLAN_LLENO");
			bool invitado = jugador.Mensajes.Exists(m => m.Contains("\"idClan\": \"" + clan.Id + "\""));
			if (!invitado && (!clan.Publico || jugador.Elo < clan.MinCopas))
				return Rechazo("NO_PERMITIDO");
			Clan anterior = ClanPorId(jugador.IdClan);
			if (anterior != null)
				Sacar(anterior, anterior.Miembro(jugador.Id));
			clan.Miembros.Add(new MiembroClan { Jugador = jugador, Rango = ClanModelo.MiembroClan.RANGO_MIEMBRO, FechaIngreso = DateTime.Now });
			jugador.IdClan = clan.Id;
			return new Dictionary<string, object>();
		}

		/// <summary>
		/// A member leaves, or is expelled by a co-leader or leader of a higher rank than his.
		/// The last one out closes the clan.
		/// </summary>
		private Dictionary<string, object> SalirDelClan(Dictionary<string, string> p)
		{
			Clan clan;
			MiembroClan yo = MiembroDe(p, out clan);
			MiembroClan objetivo = clan == null ? null : clan.Miembro(Valor(p, "id_user_objetivo"));
			if (yo == null || objetivo == null)
				return Rechazo("NO_MIEMBRO");
			if (objetivo != yo && (yo.Rango < ClanModelo.MiembroClan.RANGO_COLIDER || objetivo.Rango >= yo.Rango))
				return Rechazo("NO_PERMITIDO");
			Sacar(clan, objetivo);
			return new Dictionary<string, object>();
		}

		/// <summary>A co-leader or leader moves a member of a lower rank, to a rank still below his own.</summary>
		private Dictionary<string, object> CambiarRango(Dictionary<string, string> p)
		{
			Clan clan;
			MiembroClan yo = MiembroDe(p, out clan);
			MiembroClan objetivo = clan == null ? null : clan.Miembro(Valor(p, "id_user_cambio"));
			int rango = Entero(p, "rango");
			if (yo == null || objetivo == null)
				return Rechazo("NO_MIEMBRO");
			if (yo.Rango < ClanModelo.MiembroClan.RANGO_COLIDER || objetivo.Rango >= yo.Rango || rango >= yo.Rango
				|| rango < ClanModelo.MiembroClan.RANGO_MIEMBRO || Math.Abs(rango - objetivo.Rango) != 1)
				return Rechazo("NO_PERMITIDO");
			objetivo.Rango = rango;
			return new Dictionary<string, object>();
		}

		/// <summary>The leader's message to his clan.</summary>
		private Dictionary<string, object> MensajeClan(Dictionary<string, string> p)
		{
			Clan clan;
			MiembroClan yo = MiembroDe(p, out clan);
			if (yo == null || yo.Rango < ClanModelo.MiembroClan.RANGO_LIDER)
				return Rechazo("NO_PERMITIDO");
			clan.Mensaje = Valor(p, "mensaje");
			clan.FechaMensaje = DateTime.Now;
			return new Dictionary<string, object>();
		}

		/// <summary>
		/// A member asks his clan for gold or stone, once a day at most, no more than the largest
		/// request the clan building allows (GeneralConfig.solicitudDonacionMaximaPorNivel).
		/// </summary>
		private Dictionary<string, object> PedirDonacion(Dictionary<string, string> p)
		{
			Clan clan;
			MiembroClan yo = MiembroDe(p, out clan);
			int tipo = Entero(p, "tipo_recurso"), cantidad = Entero(p, "pedido_cantidad");
			int maximo = GeneralConfig.solicitudDonacionMaximaPorNivel[GeneralConfig.solicitudDonacionMaximaPorNivel.Length - 1];
			if (yo == null)
				return Rechazo("NO_MIEMBRO");
			if (yo.PedidoFecha.HasValue && DateTime.Now.Subtract(yo.PedidoFecha.Value).TotalHours <= HORAS_PEDIDO)
				return Rechazo("YA_PEDIDO");
			if ((tipo != 0 && tipo != 1) || cantidad <= 0 || cantidad > maximo)
				return Rechazo("CANTIDAD_NO_VALIDA");
			yo.PedidoTipo = tipo;
			yo.PedidoCantidad = cantidad;
			yo.PedidoSatisfecho = 0;
			yo.PedidoFecha = DateTime.Now;
			return new Dictionary<string, object>();
		}

		/// <summary>
		/// Gold or stone from one member to another's open request: never more than is left to give,
		/// nor than the donor has. It moves from the donor's account to the asker's.
		/// </summary>
		private Dictionary<string, object> Donar(Dictionary<string, string> p)
		{
			Clan clan;
			MiembroClan yo = MiembroDe(p, out clan);
			MiembroClan receptor = clan == null ? null : clan.Miembro(Valor(p, "id_user_recibe"));
			int cantidad = Entero(p, "pedido_cantidad_donada");
			if (yo == null || receptor == null || receptor == yo)
				return Rechazo("NO_MIEMBRO");
			if (!receptor.PedidoFecha.HasValue || DateTime.Now.Subtract(receptor.PedidoFecha.Value).TotalHours > HORAS_PEDIDO)
				return Rechazo("SIN_PEDIDO");
			bool oro = receptor.PedidoTipo == 0;
			if (cantidad <= 0 || cantidad > receptor.PedidoCantidad - receptor.PedidoSatisfecho
				|| cantidad > (oro ? yo.Jugador.Oro : yo.Jugador.Piedra))
				return Rechazo("CANTIDAD_NO_VALIDA");
			receptor.PedidoSatisfecho += cantidad;
			if (oro)
			{
				yo.Jugador.Oro -= cantidad;
				receptor.Jugador.Oro += cantidad;
				yo.DonadoOro += cantidad;
				receptor.RecibidoOro += cantidad;
			}
			else
			{
				yo.Jugador.Piedra -= cantidad;
				receptor.Jugador.Piedra += cantidad;
				yo.DonadoPiedra += cantidad;
				receptor.RecibidoPiedra += cantidad;
			}
			return new Dictionary<string, object>();
		}

		/// <summary>An invitation from a member of rank 1 or more to a player outside his clan, kept as a message for him.</summary>
		private Dictionary<string, object> InvitarAlClan(Dictionary<string, string> p)
		{
			Jugador emisor = Buscar(Valor(p, "id_user"));
			Jugador receptor = Buscar(Valor(p, "id_user_receptor"));
			Clan clan = emisor == null ? null : ClanPorId(emisor.IdClan);
			MiembroClan yo = clan == null ? null : clan.Miembro(emisor.Id);
			if (receptor == null || yo == null || yo.Rango < ClanModelo.MiembroClan.RANGO_VETERANO || receptor.IdClan == clan.Id)
				return Rechazo("NO_PERMITIDO");
			receptor.Mensajes.Add(Valor(p, "id_mensaje") + "_" + Valor(p, "tipo") + "_" + Valor(p, "contenido") + "_" + Fecha());
			return new Dictionary<string, object>();
		}

		private Dictionary<string, object> BorrarMensaje(Dictionary<string, string> p)
		{
			Jugador jugador = Buscar(Valor(p, "id_user"));
			if (jugador == null)
				return Rechazo("NO_USER");
			jugador.Mensajes.RemoveAll(m => m.StartsWith(Valor(p, "id_mensaje_rechazado") + "_"));
			return new Dictionary<string, object>();
		}

		/// <summary>
		/// The invitation goes, and its sender gets the answer. The client names the sender by the
		/// nick the invitation carries, so he is looked up by id or by nick.
		/// </summary>
		private Dictionary<string, object> RechazarInvitacion(Dictionary<string, string> p)
		{
			Dictionary<string, object> r = BorrarMensaje(p);
			string destino = Valor(p, "id_user_receptor");
			Jugador receptor = Buscar(destino) ?? jugadores.Find(j => j.Nick == destino);
			if (receptor != null)
				receptor.Mensajes.Add(Valor(p, "id_mensaje") + "_" + Valor(p, "tipo") + "_" + Valor(p, "contenido") + "_" + Fecha());
			return r;
		}

		private Dictionary<string, object> BorrarClan(Dictionary<string, string> p)
		{
			Clan clan;
			MiembroClan yo = MiembroDe(p, out clan);
			if (yo == null || yo.Rango < ClanModelo.MiembroClan.RANGO_LIDER)
				return Rechazo("NO_PERMITIDO");
			foreach (MiembroClan m in clan.Miembros)
				m.Jugador.IdClan = string.Empty;
			clanes.Remove(clan);
			return new Dictionary<string, object>();
		}

		/////////////////////////////////////////////////////////////////////////
		// friends_zone.php

		/// <summary>The player's friends, the fields Friend reads, into r.</summary>
		private Dictionary<string, object> Amigos(Jugador jugador, Dictionary<string, object> r)
		{
			if (jugador == null)
				return Rechazo("NO_USER");
			int i = 0;
			foreach (string id in jugador.Amigos)
			{
				Jugador amigo = Buscar(id);
				if (amigo == null)
					continue;
				r["friend_id_" + i] = amigo.Id;
				r["friend_nick_" + i] = amigo.Nick;
				r["friend_nivel_" + i] = NivelCiudadSaqueos(amigo).ToString();
				r["friend_elo_" + i] = amigo.Elo.ToString();
				r["friend_con_" + i] = DateTime.Now.Subtract(amigo.VistoPorUltimaVez).TotalSeconds <= SEGUNDOS_CONECTADO ? "1" : "0";
				r["friend_skin_" + i] = string.IsNullOrEmpty(amigo.Skin) ? "0" : amigo.Skin;
				// The player's matches against him, won and lost ("id_won_lost", as Friend reads them).
				int[] partidas = jugador.PartidasAmigos.GetValueOrDefault(amigo.Id, new int[2]);
				r["stafr_" + i] = amigo.Id + "_" + partidas[0] + "_" + partidas[1];
				i++;
			}
			return r;
		}

		/// <summary>Another player becomes his friend; the reply is his whole list.</summary>
		private Dictionary<string, object> AgregarAmigo(Dictionary<string, string> p, Jugador amigo)
		{
			Jugador jugador = Buscar(Valor(p, "id_user"));
			if (jugador == null || amigo == null || amigo == jugador)
				return Rechazo("NO_USER");
			if (!jugador.Amigos.Contains(amigo.Id))
				jugador.Amigos.Add(amigo.Id);
			return Amigos(jugador, new Dictionary<string, object>());
		}

		private Dictionary<string, object> EliminarAmigo(Dictionary<string, string> p)
		{
			Jugador jugador = Buscar(Valor(p, "id_user"));
			if (jugador == null || !jugador.Amigos.Remove(Valor(p, "id_friend")))
				return Rechazo("NO_FRIEND");
			return new Dictionary<string, object>();
		}

		/////////////////////////////////////////////////////////////////////////
		// social_actions.php

		/// <summary>Likes and shares are acknowledged; invited friends are counted (sent at login as amigos_invitados).</summary>
		private Dictionary<string, object> Social(Dictionary<string, string> p)
		{
			Jugador jugador = Buscar(Valor(p, "id_user"));
			if (jugador == null)
				return Rechazo("NO_USER");
			if (Valor(p, "action") == ((int)PeticionSocialActions.PETICION_SOCIAL_ACCION.INVITE_FRIENDS).ToString())
				jugador.AmigosInvitados += Entero(p, "num_friends");
			return new Dictionary<string, object>();
		}
	}
}
