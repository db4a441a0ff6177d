// Clans, friends and chat through the host's scenes against a game server stand-in of each test's
// own: players run one after another (each launch a new process, its PlayerPrefs folder its device),
// and the other players of a clan may live only on the server. The clan building is built (tier 1) in
// the city the tests tap.
using System;
using System.Collections.Generic;
using System.IO;
using Host;
using ServidorJuego;
using UnityEngine;
using Xunit;
using zaltanix.osiris;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gestion;

public class ClanesTests : PruebaConServidor
{
	Sesion sesion;

	/// <summary>Thirty seconds of play.</summary>
	public ClanesTests() : base("clanes", 900, true) { }

	/// <summary>
	/// A launch of the app on a device (a PlayerPrefs folder of its own), the last one closed first:
	/// the Photon connection of the last one in this process ends with it, as with its process.
	/// </summary>
	Sesion Lanzar(string dispositivo)
	{
		if (sesion != null)
			sesion.Dispose();
		Desconectar();
		string prefs = Directory.CreateDirectory(Path.Combine(carpeta, dispositivo)).FullName;
		sesion = Abrir(prefs, () =>
		{
			// Past the city's tutorial, with the day's special offer and offers to link Facebook and to rate the game seen (the other areas').
			PlayerPrefs.Carpeta = prefs;
			GeneralConfig.recibirGemasVueltaAlJuego = false;
			PlayerPrefsX.SetBool("Gestion_TutorialAcabado", true);
			foreach (string clave in new[] { "FechaUltimaOfertaEspecial", "PopupConectarFacebook_FechaUltimoMostrado", "PopupValorarJuego_FechaUltimoMostrado" })
				PlayerPrefs.SetString(clave, DateTime.Now.ToString());
		});
		return sesion;
	}

	void Esperar(Func<bool> condicion, string que)
	{
		Esperar(sesion, condicion, que);
	}

	void Ordenes(params string[] ordenes)
	{
		Ordenes(sesion, ordenes);
	}

	/// <summary>Logged in, in the city, with the chat connected (InicializacionGestion.OnLoginExito starts it).</summary>
	static bool EnLaCiudad()
	{
		return GeneralConfig.loginCompletado && PhotonNetworkController._instance != null && PhotonNetworkController._instance.chat.Conectado;
	}

	/// <summary>A new player on a new device, logged in and launched again; his player on the server.</summary>
	Jugador Registrar(string nick)
	{
		Lanzar(nick);
		Ordenes("type InputNombre " + nick, "click Avatar2", "click BotonContinuar");
		Esperar(EnLaCiudad, "el login de " + nick);
		// The first login starts the city's tutorial; the next launch is past it.
		Volver(nick);
		lock (servidor)
			return servidor.jugadores.Find(j => j.Nick == nick.ToLowerInvariant());
	}

	/// <summary>The same device launched again: the player logs in by himself.</summary>
	void Volver(string nick)
	{
		Lanzar(nick);
		Esperar(EnLaCiudad, "el login de vuelta de " + nick);
	}

	/// <summary>A player who only lives on the server.</summary>
	Jugador Otro(string nick, int elo = 0)
	{
		lock (servidor)
		{
			Jugador j = new Jugador { Id = (200001 + servidor.jugadores.Count).ToString(), Nick = nick, Skin = "1", Dispositivo = nick, Elo = elo };
			servidor.jugadores.Add(j);
			return j;
		}
	}

	/// <summary>A clan on the server with these members and ranks, the first one its leader.</summary>
	Clan NuevoClan(string nombre, params (Jugador jugador, int rango)[] miembros)
	{
		lock (servidor)
		{
			Clan clan = new Clan { Id = nombre + "-id", Nombre = nombre, Descripcion = "Del Nilo", IdLider = miembros[0].jugador.Id, Publico = true };
			foreach (var m in miembros)
			{
				clan.Miembros.Add(new MiembroClan { Jugador = m.jugador, Rango = m.rango, FechaIngreso = DateTime.Now });
				m.jugador.IdClan = clan.Id;
			}
			servidor.clanes.Add(clan);
			return clan;
		}
	}

	/// <summary>The tap on the clan building, built (tier 1; city level 10 allows it).</summary>
	PopupEdificioClan AbrirEdificioClan()
	{
		AlmacenEdificios._GetEdificio(AlmacenEdificios.ID_EDIFICIO_CLAN).tier = 1;
		Esperar(() => !GameObject.Find("InterfazRecursos").GetComponent<JugadorVista>().MostrandoPopup, "la ciudad sin popups");
		Ordenes("click _EdificioClan");
		PopupEdificioClan popup = Popup<PopupEdificioClan>();
		Esperar(() => popup.EstaMostrandose, "el popup del edificio del clan");
		return popup;
	}

	/// <summary>Until the chat has joined the clan's channel, as the login starts it.</summary>
	void EsperarChatClan()
	{
		Esperar(() => PhotonNetworkController._instance.chat.canales.Contains("clan_" + Usuario.GetInstance().IdClan), "el canal del clan");
	}

	/// <summary>Until the server has had n more clan requests than antes and the client is done with them.</summary>
	void EsperarPeticionesClan(int antes, int n, string que)
	{
		Esperar(() => Peticiones("clanes_actions.php") == antes + n && WebServices.GetInstance().GetTarget() == null, que);
	}

	static T Popup<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	[Fact]
	public void UnClanCreadoSeEditaYSeEncuentraPorNombreConSuFundador()
	{
		Jugador ramses = Registrar("Ramses");
		AbrirEdificioClan();
		Ordenes("click BotonCrearClan", "type InputNombreClan Osiris", "type InputDescripcionClan Los del Nilo", "click BotonGuardarCambiosClan");
		Esperar(() => Usuario.GetInstance().IdClan != "", "el clan creado");
		Clan clan = Assert.Single(servidor.clanes);
		Assert.Equal("Osiris", clan.Nombre);
		Assert.Equal(ramses.Id, clan.IdLider);
		Assert.Equal(ClanModelo.MiembroClan.RANGO_LIDER, Assert.Single(clan.Miembros).Rango);
		Assert.Equal(clan.Id, ramses.IdClan);

		// The leader edits it from his clan's view: a new description, and private.
		Ordenes("click BotonVerClan", "click BotonEditarClan", "type InputDescripcionClan Hijos de Ra", "click BotonPrivacidadSiguiente", "click BotonGuardarCambiosClan");
		EsperarPeticionesClan(0, 2, "la edicion");
		Assert.Equal("Hijos de Ra", clan.Descripcion);
		Assert.False(clan.Publico);

		// Found by name, in other letters' case, and viewed: the reply names its founder.
		Ordenes("click BotonBuscarClan", "type InputBuscarClan osiris", "click BotonBuscar", "click GridClanes/Item0");
		PopupVerClan ver = Popup<PopupVerClan>();
		Esperar(() => ver.textoLider.text == "ramses", "el lider en la vista del clan");
		Assert.Equal("Osiris", ver.textoNombreClan.text);
		Assert.Equal("Hijos de Ra", ver.textoDescripcion.text);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void QuienSeUneApareceEnElClanYSaleAlAbandonarlo()
	{
		Jugador nefertiti = Otro("nefertiti");
		Clan clan = NuevoClan("Osiris", (nefertiti, ClanModelo.MiembroClan.RANGO_LIDER));
		Jugador ramses = Registrar("Ramses");
		AbrirEdificioClan();
		Ordenes("click BotonBuscarClan", "type InputBuscarClan Osiris", "click BotonBuscar", "click GridClanes/Item0", "click BotonUnirseClan");
		Esperar(() => clan.Miembro(ramses.Id) != null, "la union al clan");
		Assert.Equal(clan.Id, ramses.IdClan);

		// Back in the game, the clan the building fetches has him as a member.
		Volver("Ramses");
		Assert.Equal(clan.Id, Usuario.GetInstance().IdClan);
		AbrirEdificioClan();
		ClanModelo modelo = ClanesControlador.GetInstance().GetClanPorIdSinRefrescar(clan.Id);
		Assert.Equal(2, modelo.MiembrosClan.Count);
		Assert.Equal(ClanModelo.MiembroClan.RANGO_MIEMBRO, modelo.GetMiembroPorId(ramses.Id).Rango);
		Assert.Equal("nefertiti", modelo.GetMiembroPorId(modelo.IdLider).Nick);

		Ordenes("click BotonVerClan", "click BotonAbandonarClan");
		Esperar(() => clan.Miembro(ramses.Id) == null, "la salida del clan");
		Assert.Equal("", ramses.IdClan);
		Assert.Equal("", Usuario.GetInstance().IdClan);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void UnaInvitacionAlClanSeRechazaOSeAcepta()
	{
		Jugador nefertiti = Registrar("Nefertiti");
		Jugador ramses = Registrar("Ramses");
		Jugador keops = Otro("keops");
		Clan osiris = NuevoClan("Osiris", (nefertiti, ClanModelo.MiembroClan.RANGO_LIDER));
		NuevoClan("Anubis", (keops, ClanModelo.MiembroClan.RANGO_LIDER));
		lock (servidor)
		{
			nefertiti.Amigos.Add(ramses.Id);
			// Yesterday's invitation to Anubis, from its leader.
			ramses.Mensajes.Add("keops1_0_{\n\"idClan\": \"Anubis-id\",\n\"nombreClan\": \"Anubis\",\n\"nombreEmisor\": \"keops\",\n\"skin\": 1,\n\"nivel\": 1\n}_"
				+ DateTime.Now.AddDays(-1).ToString(GameConfig.FORMAT_DATETIME, System.Globalization.CultureInfo.InvariantCulture));
		}

		// The leader invites her friend from his card.
		Volver("Nefertiti");
		Ordenes("click FichaJugador_ramses", "click BotonInvitarAmigo");
		Esperar(() => ramses.Mensajes.Count == 2, "la invitacion");

		// He turns down Anubis's and takes Osiris's, from his defence log (newest first), shown as
		// its Activar shows it (a new player's tutorial holds its button back).
		Volver("Ramses");
		Assert.Equal(2, Usuario.GetInstance().GetMensajes().Count);
		PopupRegistroDefensa registro = Popup<PopupRegistroDefensa>();
		registro.oContenedor.SetActive(true);
		registro.RefrescarAspecto();
		Ordenes("click GridRegistroDefensa/Item1/fichaInvitacion/BotonCancelarInvitacion");
		Esperar(() => ramses.Mensajes.Count == 1 && keops.Mensajes.Count == 1, "el rechazo");
		Assert.Contains("Osiris-id", ramses.Mensajes[0]);
		Assert.Contains("ramses", keops.Mensajes[0]);
		Ordenes("click GridRegistroDefensa/Item0/fichaInvitacion/BotonAceptarInvitacion");
		Esperar(() => osiris.Miembro(ramses.Id) != null && ramses.Mensajes.Count == 0, "la union por la invitacion");
		Assert.Equal(osiris.Id, ramses.IdClan);
		Assert.Equal(osiris.Id, Usuario.GetInstance().IdClan);
		// The join adds him to the clan he sees once.
		Assert.Single(ClanesControlador.GetInstance().GetClanPorIdSinRefrescar(osiris.Id).MiembrosClan, m => m.Id == ramses.Id);
		Assert.Empty(Usuario.GetInstance().GetMensajes());
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void UnaDonacionPasaOroDelDonanteAlQueLoPide()
	{
		Jugador ramses = Registrar("Ramses");
		Jugador nefertiti = Registrar("Nefertiti");
		Clan clan = NuevoClan("Osiris", (nefertiti, ClanModelo.MiembroClan.RANGO_LIDER), (ramses, ClanModelo.MiembroClan.RANGO_MIEMBRO));
		nefertiti.Oro = 1000;
		int oroRamses = ramses.Oro;

		// He asks for the gold his clan building allows (tier 1).
		Volver("Ramses");
		PopupEdificioClan edificio = AbrirEdificioClan();
		Ordenes("click BotonPedirOro");
		Esperar(() => edificio.widgetYaPedido.gameObject.activeSelf, "la peticion de oro");
		Assert.Equal(GeneralConfig.solicitudDonacionMaximaPorNivel[0], clan.Miembro(ramses.Id).PedidoCantidad);

		// She, the leader, leaves a message to her clan, sees the request in the clan chat and gives half of it.
		Volver("Nefertiti");
		AbrirEdificioClan();
		Ordenes("click BotonVerClan", "click BotonEnviarMensaje", "type InputMensajeClan Donad al nuevo", "click BotonEnviarMensajeClan");
		Esperar(() => clan.Mensaje == "Donad al nuevo", "el mensaje del lider");
		EsperarChatClan();
		Ordenes("type InputChatClan Ahi va", "click BotonEnviarChatClan");
		Esperar(() => GameObject.Find("BotonDonarMiembro") != null, "la peticion en el chat del clan");
		int oroLocal = Usuario.GetInstance().Monedas;
		int mitad = (int)(GeneralConfig.solicitudDonacionMaximaPorNivel[0] * GeneralConfig.GetPorcentajeDonacion(2));
		int antes = Peticiones("clanes_actions.php");
		Ordenes("click BotonDonarMiembro", "click BotonDonar2");
		EsperarPeticionesClan(antes, 1, "la donacion");
		Assert.Equal(oroRamses + mitad, ramses.Oro);
		Assert.Equal(1000 - mitad, nefertiti.Oro);
		Assert.Equal(oroLocal - mitad, Usuario.GetInstance().Monedas);
		Assert.Equal(mitad, clan.Miembro(ramses.Id).PedidoSatisfecho);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void UnMensajeDelChatDelClanYUnoPrivadoLleganASuReceptor()
	{
		Jugador ramses = Registrar("Ramses");
		Jugador nefertiti = Otro("nefertiti");
		NuevoClan("Osiris", (nefertiti, ClanModelo.MiembroClan.RANGO_LIDER), (ramses, ClanModelo.MiembroClan.RANGO_MIEMBRO));
		ramses.Amigos.Add(nefertiti.Id);
		nefertiti.VistoPorUltimaVez = DateTime.Now;
		Volver("Ramses");
		EsperarChatClan();

		Ordenes("type InputChatClan Hola clan", "click BotonEnviarChatClan");
		Esperar(() => GameObject.Find("GridChatClan/Item0") != null, "el mensaje en el chat del clan");
		ChatClanItem fila = GameObject.Find("GridChatClan/Item0").GetComponent<ChatClanItem>();
		Assert.Equal("Hola clan", fila.textoMensaje.text);
		Assert.Contains("ramses", fila.textoNombre.text);

		Ordenes("click FichaJugador_nefertiti", "click BotonChatAmigo", "type InputChatPrivado Hola amiga", "click BotonEnviarChatPrivado");
		PopupChatPrivado privado = Popup<PopupChatPrivado>();
		Esperar(() => privado.textoConversacion.text.Contains("Hola amiga"), "el mensaje privado");
		Assert.Equal("nefertiti", privado.titulo.text);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void UnAmigoAgregadoPorNickSeListaConectadoYSeElimina()
	{
		Jugador nefertiti = Otro("nefertiti");
		NuevoClan("Osiris", (nefertiti, ClanModelo.MiembroClan.RANGO_LIDER));
		Jugador ramses = Registrar("Ramses");
		AbrirEdificioClan();
		Ordenes("click BotonBuscarClan", "type InputBuscarClan Osiris", "click BotonBuscar", "click GridClanes/Item0",
			"click GridMiembrosClan/Item0", "click BotonAgregarAmigo");
		Esperar(() => Usuario.GetInstance().GetFriendConNombre("nefertiti") != null, "el amigo agregado");
		Assert.Equal(new[] { nefertiti.Id }, ramses.Amigos);

		nefertiti.VistoPorUltimaVez = DateTime.Now;
		Volver("Ramses");
		Esperar(() => GameObject.Find("FichaJugador_nefertiti") != null, "el amigo en la lista");
		FichaJugador ficha = GameObject.Find("FichaJugador_nefertiti").GetComponent<FichaJugador>();
		Assert.True(ficha.Amigo.IsConectado());
		Assert.Equal(1f, ficha.avatar.alpha);

		Ordenes("click FichaJugador_nefertiti", "click BotonEliminarAmigo");
		Esperar(() => GameObject.Find("FichaJugador_nefertiti") == null, "el amigo eliminado");
		Assert.Empty(ramses.Amigos);
		Assert.Null(Usuario.GetInstance().GetFriendConNombre("nefertiti"));
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void LaFichaDeUnAmigoMuestraSusPartidasYSuNivel()
	{
		Jugador ramses = Registrar("Ramses");
		Jugador nefertiti = Otro("nefertiti");
		lock (servidor)
		{
			ramses.Amigos.Add(nefertiti.Id);
			// Her city: the town centre at tier 3, a level a tier (city level 4).
			nefertiti.Edificio(0).Tier = 3;
		}
		// A match against her won, as GameplayController.ReportarFinalPartida reports a friend's match.
		new PeticionPartidasActions(PeticionPartidasActions.PETICION_PARTIDA_ACCION.ADD_NORMAL_WIN, "0", 0, 0, 0, nefertiti.Id, nefertiti.Id);
		Esperar(() => { lock (servidor) return ramses.GanadasNormal == 1; }, "el resultado");

		Volver("Ramses");
		Ordenes("click FichaJugador_nefertiti");
		PopupAmigo popup = Popup<PopupAmigo>();
		Assert.Equal("1", popup.textoVictoriasLocal.text);
		Assert.Equal("0", popup.textoVictoriasAmigo.text);
		Assert.Equal("4", popup.textoNivelCiudad.text);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void LaFilaDeUnMiembroDelClanMuestraSuNivel()
	{
		Jugador nefertiti = Otro("nefertiti");
		// Her city: the town centre at tier 3 (city level 4 at her login).
		nefertiti.Edificio(0).Tier = 3;
		NuevoClan("Osiris", (nefertiti, ClanModelo.MiembroClan.RANGO_LIDER));
		Registrar("Ramses");
		AbrirEdificioClan();
		Ordenes("click BotonBuscarClan", "type InputBuscarClan Osiris", "click BotonBuscar", "click GridClanes/Item0");
		MiembroClanItem fila = GameObject.Find("GridMiembrosClan/Item0").GetComponent<MiembroClanItem>();
		Assert.Equal("nefertiti", fila.textoNombre.text);
		Assert.Equal("4", fila.textoNivelCiudad.text);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void UnColiderPuedeAscenderDegradarYExpulsarSoloPorDebajoDeSuRango()
	{
		Jugador lider = Otro("keops"), veterano = Otro("kefren"), miembro = Otro("micerino");
		Jugador ramses = Registrar("Ramses");
		Clan clan = NuevoClan("Osiris", (lider, ClanModelo.MiembroClan.RANGO_LIDER), (ramses, ClanModelo.MiembroClan.RANGO_COLIDER),
			(veterano, ClanModelo.MiembroClan.RANGO_VETERANO), (miembro, ClanModelo.MiembroClan.RANGO_MIEMBRO));
		Volver("Ramses");
		AbrirEdificioClan();
		Ordenes("click BotonVerClan");
		PopupMiembroClan popup = Popup<PopupMiembroClan>();
		Func<string> botones = () => (popup.oBotonAscender.activeSelf ? "A" : "") + (popup.oBotonDegradar.activeSelf ? "D" : "") + (popup.oBotonExpulsar.activeSelf ? "E" : "");

		Ordenes("click GridMiembrosClan/Item0");
		Assert.Equal("", botones());
		Ordenes("click BotonCerrarMiembroClan", "click GridMiembrosClan/Item2");
		Assert.Equal("DE", botones());
		Ordenes("click BotonCerrarMiembroClan", "click GridMiembrosClan/Item3");
		Assert.Equal("AE", botones());

		// He promotes the member; meanwhile the veteran became co-leader, whom he may no longer demote nor expel.
		Ordenes("click BotonAscender");
		Esperar(() => clan.Miembro(miembro.Id).Rango == ClanModelo.MiembroClan.RANGO_VETERANO, "el ascenso");
		lock (servidor)
			clan.Miembro(veterano.Id).Rango = ClanModelo.MiembroClan.RANGO_COLIDER;
		Ordenes("click GridMiembrosClan/Item2", "click BotonDegradar");
		EsperarPeticionesClan(0, 3, "el degradado");
		Ordenes("click GridMiembrosClan/Item2", "click BotonExpulsar");
		EsperarPeticionesClan(0, 4, "la expulsion");
		Assert.Equal(ClanModelo.MiembroClan.RANGO_COLIDER, clan.Miembro(veterano.Id).Rango);
		Assert.Equal(4, clan.Miembros.Count);

		// The one he promoted is still below him: he demotes him and expels him (his view no longer lists the other).
		Ordenes("click GridMiembrosClan/Item2", "click BotonDegradar");
		EsperarPeticionesClan(0, 5, "el segundo degradado");
		Assert.Equal(ClanModelo.MiembroClan.RANGO_MIEMBRO, clan.Miembro(miembro.Id).Rango);
		Ordenes("click GridMiembrosClan/Item2", "click BotonExpulsar");
		EsperarPeticionesClan(0, 6, "la segunda expulsion");
		Assert.Null(clan.Miembro(miembro.Id));
		Assert.Equal("", miembro.IdClan);
		Assert.Equal(3, clan.Miembros.Count);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void UnNickDesconocidoNoSeAgregaYLoDice()
	{
		Registrar("Ramses");
		PopupMiembroClan popup = Popup<PopupMiembroClan>();
		popup.StartCoroutine("IniciarPeticionAgregarAmigo", "nadie");
		PopupEspera espera = Popup<PopupEspera>();
		string error = Language.Get("GS_FRIEND_ADDED_NOT_FOUND", "GESTION");
		Esperar(() => espera.textoExplicacion.text == error, "el error");
		Assert.True(espera.EstaMostrandose);
		Assert.Empty(Usuario.GetInstance().GetAllFriends());
		Assert.Equal(0, Usuario.GetInstance().GetInvitaciones("nadie"));
	}

	[Fact]
	public void UnClanLlenoNoAdmiteMasMiembros()
	{
		List<(Jugador, int)> miembros = new List<(Jugador, int)>();
		for (int i = 0; i < Servidor.MAXIMO_MIEMBROS_CLAN; i++)
			miembros.Add((Otro("faraon" + i), i == 0 ? ClanModelo.MiembroClan.RANGO_LIDER : ClanModelo.MiembroClan.RANGO_MIEMBRO));
		Clan clan = NuevoClan("Osiris", miembros.ToArray());
		Jugador ramses = Registrar("Ramses");
		AbrirEdificioClan();
		Ordenes("click BotonBuscarClan", "type InputBuscarClan Osiris", "click BotonBuscar", "click GridClanes/Item0", "click BotonUnirseClan");
		PopupEspera espera = Popup<PopupEspera>();
		string error = Language.Get("GS_UNIRSE_CLAN_ERROR_LLENO", "GESTION");
		Esperar(() => espera.textoExplicacion.text == error, "el error");
		Assert.True(espera.EsError);
		Assert.Equal(Servidor.MAXIMO_MIEMBROS_CLAN, clan.Miembros.Count);
		Assert.Equal("", ramses.IdClan);
		Assert.Equal(1, Peticiones("clanes_actions.php"));
	}

	[Fact]
	public void UnaDonacionMayorQueLoQueFaltaNoSeHace()
	{
		Jugador ramses = Otro("ramses");
		Jugador nefertiti = Registrar("Nefertiti");
		Clan clan = NuevoClan("Osiris", (nefertiti, ClanModelo.MiembroClan.RANGO_LIDER), (ramses, ClanModelo.MiembroClan.RANGO_MIEMBRO));
		MiembroClan pide = clan.Miembro(ramses.Id);
		pide.PedidoTipo = 0;
		pide.PedidoCantidad = GeneralConfig.solicitudDonacionMaximaPorNivel[0];
		pide.PedidoFecha = DateTime.Now;
		nefertiti.Oro = 1000;
		Volver("Nefertiti");
		AbrirEdificioClan();
		EsperarChatClan();
		Ordenes("type InputChatClan Ahi va", "click BotonEnviarChatClan");
		Esperar(() => GameObject.Find("BotonDonarMiembro") != null, "la peticion en el chat del clan");

		// Someone else gave all but a tenth while she had the request open.
		lock (servidor)
			pide.PedidoSatisfecho = pide.PedidoCantidad * 9 / 10;
		Ordenes("click BotonDonarMiembro", "click BotonDonar2");
		EsperarPeticionesClan(0, 2, "la donacion");
		Assert.Equal(1000, nefertiti.Oro);
		Assert.Equal(0, ramses.Oro);
		Assert.Equal(pide.PedidoCantidad * 9 / 10, pide.PedidoSatisfecho);
		Assert.Empty(sesion.Fallos);
	}
}
