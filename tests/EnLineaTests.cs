// Online battles through the host's scenes, with a game server stand-in and a Photon relay of each
// test's own: a skirmish with no rival is played against the bot and its result reaches the server,
// and the first one offers the online tutorial; a rival (a second client of the relay, as another
// device's Photon client talks to it) meets the player in one room and their RPCs run on each other;
// a friend is challenged by chat and the player joins the friend's room, and a friend's challenge is
// accepted and the friend joins the player's; in the prototype battle a life is taken by the host of the
// player who loses it and sent to the other. Then the rules: the Elo and the counts a result moves
// on the server, and an epic battle (its league shown by Elo) refused without lives.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using Host;
using RelayPhoton;
using ServidorJuego;
using UnityEngine;
using Xunit;
using zaltanix.osiris;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gestion;
using GameplayController = zaltanix.osiris.gameplay.GameplayController;
using JugadorControlador = zaltanix.osiris.gameplay.JugadorControlador;
using UIGeneral = zaltanix.osiris.gameplay.UIGeneral;

public class EnLineaTests : PruebaConServidor
{
	readonly Relay relay = new Relay().Iniciar();
	readonly List<Rival> rivales = new List<Rival>();

	public EnLineaTests() : base("enlinea")
	{
		// The daily streak is Otras' part of the login; without it a returning player's city would open its popup.
		List<Action<Jugador, Dictionary<string, object>>> login = (List<Action<Jugador, Dictionary<string, object>>>)typeof(Servidor)
			.GetField("alIniciarSesion", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(servidor);
		login.Add((j, r) => { if (!r.ContainsKey("racha_cobrada")) r["racha_cobrada"] = "1"; });
	}

	public override void Dispose()
	{
		foreach (Rival r in rivales)
			r.Dispose();
		base.Dispose();
		relay.Dispose();
	}

	/// <summary>
	/// A player past the city's tutorial and the online one, back in the city and connected to Photon
	/// and its chat: registered in one launch, then launched again.
	/// </summary>
	Sesion Jugador(string nick, int elo = 0, bool tutorialPvpAcabado = true, int tierCentro = 0)
	{
		Sesion sesion = Abrir(carpeta, relay: relay.Direccion);
		Registrar(sesion, nick);
		Esperar(sesion, () => GeneralConfig.loginCompletado, "el registro");
		sesion.Dispose();
		PlayerPrefs.SetInt("Gestion_TutorialAcabado", 1);
		PlayerPrefs.SetInt("TutorialPvpAcabado", tutorialPvpAcabado ? 1 : 0);
		PlayerPrefs.Save();
		lock (servidor)
		{
			Jugador jugador = servidor.jugadores.Find(j => j.Nick == nick);
			jugador.Elo = elo;
			jugador.Edificio(0).Tier = tierCentro;
		}

		GeneralConfig.recibirGemasVueltaAlJuego = false;  // as a new process has it
		sesion = Abrir(carpeta, relay: relay.Direccion);
		Esperar(sesion, () => PhotonNetwork.insideLobby && PhotonNetworkController._instance.chat.canales.Contains("general")
			&& InicializacionGestion.GetInstance().WidgetsAdicionalesCargados, "la ciudad, Photon y su chat");
		return sesion;
	}

	[Fact]
	public void UnaEscaramuzaSinRivalSeJuegaContraElBot()
	{
		Sesion sesion = Jugador("ramses", 1000);
		Ordenes(sesion, "click tweenBotonArena");
		Ordenes(sesion, "click BotonEscaramuza");
		Ordenes(sesion, "click BotonBuscarEscaramuza");
		// Nobody else looks for a skirmish: the player waits alone in a room of its own.
		Esperar(sesion, () => PhotonNetwork.room != null, "la sala de la escaramuza");
		Assert.Equal(1, PhotonNetwork.room.playerCount);
		Assert.Equal(2, PhotonNetwork.room.maxPlayers);

		// After 5 + 20 seconds the bot comes, the room is left, and the versus screen leads to the battle.
		Esperar(sesion, () => salida.ToString().Contains("INICIAR CARGA ESCENA NOMBRE Gameplay"), "la batalla contra el bot", 1200);
		Assert.Null(PhotonNetwork.room);
		CondicionesJugadorPartida bot = CondicionesPartida.GetInstance().JugadorRival;
		Assert.StartsWith("GP_BOT_NAME_", bot.Nick);
		Assert.InRange(bot.Elo, 950, 1049);
		Assert.Equal(CondicionesPartida.enumTipoPartida.ESCARAMUZA, CondicionesPartida.GetInstance().TipoPartida);
		Assert.Equal(bot.Nick, Texto("textoNombreJugador2"));
		Assert.Equal("ramses", Texto("textoNombreJugador1"));
		// Both sides' Elo change is worked out for the report at the end.
		Assert.Equal(HerramientasGenerales.EloCalculator(1000, bot.Elo), CondicionesPartida.GetInstance().JugadorLocal.CambioElo);

		// The battle against the bot is played in the Gameplay scene; the bot's lives run out and the win is reported.
		Esperar(sesion, () => Application.loadedLevelName == "Gameplay" && GameplayController.Comenzado, "el comienzo de la batalla");
		Assert.False(GameplayController.InNet);
		GameplayController._instance.jugadorRival.QuitarVidas(GameplayController._instance.jugadorRival.modelo.vidas);
		Jugador jugador;
		lock (servidor)
			jugador = servidor.jugadores.Find(j => j.Nick == "ramses");
		Esperar(sesion, () => { lock (servidor) return jugador.JugadasNormal == 1; }, "el resultado en el servidor");
		Assert.Equal(1, jugador.GanadasNormal);
		Assert.Equal(1000, jugador.Elo);
		Assert.Equal(Language.Get("GP_FIN_PARTIDA_GANAR", "GAMEPLAY"), UIGeneral._instance.resultadoTexto.text);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void UnaBatallaContraElBotAcabaPorLasVidas()
	{
		Sesion sesion = Jugador("ramses", 1000);
		Ordenes(sesion, "click tweenBotonArena");
		Ordenes(sesion, "click BotonEscaramuza");
		Ordenes(sesion, "click BotonBuscarEscaramuza");
		Esperar(sesion, () => Application.loadedLevelName == "Gameplay" && GameplayController.Comenzado, "la batalla contra el bot", 1500);
		// The player sends nothing: the bot's units, sent through the match, take all its lives and the loss goes out.
		Esperar(sesion, () => !GameplayController.Comenzado, "el final de la batalla", 2400);
		Assert.Equal(0, GameplayController._instance.jugadorLocal.modelo.vidas);
		Assert.Equal(Language.Get("GP_FIN_PARTIDA_PERDER", "GAMEPLAY"), UIGeneral._instance.resultadoTexto.text);
		Jugador jugador;
		lock (servidor)
			jugador = servidor.jugadores.Find(j => j.Nick == "ramses");
		Esperar(sesion, () => { lock (servidor) return jugador.JugadasNormal == 1; }, "el resultado en el servidor");
		Assert.Equal(0, jugador.GanadasNormal);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void UnJugadorJuegaDosEscaramuzasSeguidasContraElBot()
	{
		Sesion sesion = Jugador("ramses", 1000);
		Jugador jugador;
		lock (servidor)
			jugador = servidor.jugadores.Find(j => j.Nick == "ramses");
		for (int partida = 1; partida <= 2; partida++)
		{
			Ordenes(sesion, "click tweenBotonArena");
			Ordenes(sesion, "click BotonEscaramuza");
			Ordenes(sesion, "click BotonBuscarEscaramuza");
			// The second time the versus screen's tween, at its end since the first, is played again.
			Esperar(sesion, () => Application.loadedLevelName == "Gameplay" && GameplayController.Comenzado, "la batalla " + partida, 1500);
			GameplayController._instance.jugadorRival.QuitarVidas(GameplayController._instance.jugadorRival.modelo.vidas);
			Esperar(sesion, () => { lock (servidor) return jugador.JugadasNormal == partida; }, "el resultado " + partida);
			Ordenes(sesion, "click BotonVolverMenu");
			Esperar(sesion, () => Application.loadedLevelName == "Management" && GameObject.Find("tweenBotonArena") != null
				&& InicializacionGestion.GetInstance().WidgetsAdicionalesCargados, "la ciudad tras la batalla " + partida);
		}
		Assert.Equal(2, jugador.GanadasNormal);
		Assert.Empty(sesion.Fallos);
	}

	// Above city level 5 the day's first win opens the large share panel; closed, it gives way to the
	// results, the small share row among them, and their way back to the city.
	[Fact]
	public void LaPrimeraVictoriaDelDiaPorEncimaDelNivelCincoPideCompartirYLuegoMuestraElResultado()
	{
		Sesion sesion = Jugador("ramses", 1000, tierCentro: 6);
		Ordenes(sesion, "click tweenBotonArena", "click BotonEscaramuza", "click BotonBuscarEscaramuza");
		Esperar(sesion, () => Application.loadedLevelName == "Gameplay" && GameplayController.Comenzado, "la batalla contra el bot", 1500);
		GameplayController._instance.jugadorRival.QuitarVidas(GameplayController._instance.jugadorRival.modelo.vidas);
		Esperar(sesion, () => GameObject.Find("RedesSocialesGrande") != null, "el panel grande de compartir");
		Assert.Null(GameObject.Find("RedesSociales"));
		Ordenes(sesion, "click BotonCerrarCompartir");
		Esperar(sesion, () => GameObject.Find("RedesSocialesGrande") == null && GameObject.Find("RedesSociales") != null, "el resultado");
		Ordenes(sesion, "click BotonVolverMenu");
		Esperar(sesion, () => Application.loadedLevelName == "Management" && InicializacionGestion.GetInstance().WidgetsAdicionalesCargados, "la ciudad");
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void LaPrimeraEscaramuzaOfreceElTutorialEnLinea()
	{
		Sesion sesion = Jugador("ramses", 1000, false);
		Ordenes(sesion, "click tweenBotonArena");
		Ordenes(sesion, "click BotonEscaramuza");
		Ordenes(sesion, "click BotonBuscarEscaramuza");
		// Taking it plays the tutorial's battle against a bot, and it is not offered again.
		Ordenes(sesion, "click " + UnityEngine.Object.FindObjectOfType<PopupEscaramuza>().popupConfirmacionSimple.oBotonAceptar.name);
		Esperar(sesion, () => salida.ToString().Contains("INICIAR CARGA ESCENA NOMBRE Gameplay"), "la batalla del tutorial");
		Assert.True(WidgetVs.TutorialPvpIniciado);
		Assert.True(WidgetVs.TutorialPvpAcabado);
		Assert.Equal("escenario-pvp-tutorial", CondicionesPartida.GetInstance().EscenaNivel);
		Assert.StartsWith("GP_BOT_NAME_", CondicionesPartida.GetInstance().JugadorRival.Nick);
		Assert.Null(PhotonNetwork.room);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void ElTutorialPvpDeLasOpcionesSeJuegaHastaSuFinal()
	{
		Sesion sesion = Jugador("ramses", 1000);
		Ordenes(sesion, "click BotonAjustes");
		Ordenes(sesion, "click BotonTutorialPVP");
		Esperar(sesion, () => GameplayController._instance != null && GameplayController._instance.loader.loaded, "el nivel del tutorial");
		Assert.Equal("escenario-pvp-tutorial", CondicionesPartida.GetInstance().EscenaNivel);
		// Horus's fourteen lines, each moved on by a tap; the last starts the battle against the bot.
		for (int i = 0; i < 14; i++)
			Ordenes(sesion, "click PulsaAquiIzquierda");
		Esperar(sesion, () => GameplayController.Comenzado, "la batalla del tutorial");
		GameplayController._instance.jugadorRival.QuitarVidas(GameplayController._instance.jugadorRival.modelo.vidas);
		Esperar(sesion, () => !GameplayController.Comenzado, "el final del tutorial");
		Assert.Equal(Language.Get("GP_FIN_PARTIDA_GANAR", "GAMEPLAY"), UIGeneral._instance.resultadoTexto.text);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void DosClientesSeEncuentranEnUnaSalaYSusRpcLlegan()
	{
		Sesion sesion = Jugador("ramses", 1000);
		Ordenes(sesion, "click tweenBotonArena");
		Ordenes(sesion, "click BotonEscaramuza");
		Ordenes(sesion, "click BotonBuscarEscaramuza");
		Esperar(sesion, () => PhotonNetwork.room != null, "la sala de la escaramuza");

		// Another device looks for a skirmish of the same tier and finds the player's room.
		Rival horus = Conectar("horus");
		horus.Enviar(new JsonObject { ["op"] = "aleatoria", ["maximo"] = 2, ["propiedades"] = new JsonObject {
			["t"] = Valor((int)CondicionesPartida.enumTipoPartida.ESCARAMUZA), ["n"] = Valor(CondicionesPartida.GetInstance().Tier) } });
		JsonObject datos = null;
		Esperar(sesion, () => (datos = horus.Recibido("rpc")) != null, "los datos del jugador en el rival");
		Assert.Equal(2, PhotonNetwork.room.playerCount);
		Assert.Equal("pncDatosJugador", (string)datos["metodo"]);
		Assert.Equal("/PhotonNetworkController", (string)datos["vista"]);
		Assert.StartsWith(Usuario.GetInstance().Id + "_ramses_1000_", (string)datos["args"][0]["v"]);

		// The rival's answer runs on the player: the match is made with its data, on the map of the room's creator.
		string mapa = (string)datos["args"][1]["v"];
		horus.Rpc("/PhotonNetworkController", "pncDatosJugador", Valor("100099_horus_1200_7_1_1_1_3.1"), Valor("otro-mapa"));
		Esperar(sesion, () => CondicionesPartida.GetInstance().JugadorRival.Nick == "horus" && GameObject.Find("textoNombreJugador2") != null
			&& Texto("textoNombreJugador2") == "horus", "el rival en la pantalla de versus");
		Assert.Equal(1200, CondicionesPartida.GetInstance().JugadorRival.Elo);
		Assert.Equal(mapa, PhotonNetworkController._instance.DatosPartida);
		Assert.Equal(0, PhotonNetworkController._instance.NumPlayerInRoom);

		// When the player leaves, the rival hears of it.
		PhotonNetworkController._instance.SalirPartida();
		Esperar(sesion, () => horus.Recibido("sale") != null, "la salida del jugador en el rival");
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void UnJugadorRetaAUnAmigoPorChatYEntraEnSuSala()
	{
		Sesion sesion = Jugador("ramses", 1000);
		Rival horus = Conectar("horus");
		// What the friend's popup (PopupAmigo.Retar) asks of the notice.
		UnityEngine.Object.FindObjectOfType<PopupAviso>().Retar("horus");
		JsonObject reto = null;
		Esperar(sesion, () => (reto = horus.Recibido("privado", m => (string)m["remite"] == "ramses")) != null, "el reto en el amigo");
		Assert.Equal("RETO|2", (string)reto["mensaje"]);
		Assert.Equal("horus", PopupAviso.RetandoA);

		// The friend accepts: a hidden room of its name, and the answer by chat; the player joins it.
		horus.Enviar(new JsonObject { ["op"] = "crear", ["sala"] = "horus", ["visible"] = false, ["abierta"] = true, ["maximo"] = 2 });
		horus.Enviar(new JsonObject { ["op"] = "privado", ["destino"] = "ramses", ["mensaje"] = "ACEPTA" });
		Esperar(sesion, () => horus.Recibido("entra") != null, "el jugador en la sala del amigo");
		horus.Rpc("/PhotonNetworkController", "pncDatosJugador", Valor("100099_horus_1200_7_1_1_1_3.1"), Valor("mapa-de-horus"));
		Esperar(sesion, () => GameObject.Find("textoNombreJugador1") != null && Texto("textoNombreJugador1") == "horus", "el amigo en la pantalla de versus");
		// The room's creator shows first, and its map is played.
		Assert.Equal("ramses", Texto("textoNombreJugador2"));
		Assert.Equal("horus", PhotonNetwork.room.name);
		Assert.Equal(1, PhotonNetworkController._instance.NumPlayerInRoom);
		Assert.Equal("mapa-de-horus", PhotonNetworkController._instance.DatosPartida);
		Assert.Equal(CondicionesPartida.enumTipoPartida.AMIGOS, CondicionesPartida.GetInstance().TipoPartida);
		Assert.StartsWith(Usuario.GetInstance().Id + "_ramses_", (string)horus.Recibido("rpc")["args"][0]["v"]);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void UnRetoPorChatSeAceptaYAmbosEntranEnUnaSala()
	{
		Sesion sesion = Jugador("ramses", 1000);
		Rival horus = Conectar("horus");
		horus.Enviar(new JsonObject { ["op"] = "privado", ["destino"] = "ramses", ["mensaje"] = "RETO|1" });
		Esperar(sesion, () => GameObject.Find("BotonAceptarReto") != null, "el aviso del reto");
		Assert.Equal("horus", Texto("PopupAviso/oContenedor/textoNombre"));

		// Accepting makes a hidden room named after the player and tells the friend by chat, who joins it.
		Ordenes(sesion, "click BotonAceptarReto");
		Esperar(sesion, () => horus.Recibido("privado", m => (string)m["mensaje"] == "ACEPTA") != null, "la aceptacion en el amigo");
		Assert.Equal("ramses", PhotonNetwork.room.name);
		Assert.Empty(horus.Salas());
		horus.Enviar(new JsonObject { ["op"] = "unir", ["sala"] = "ramses" });
		Esperar(sesion, () => horus.Recibido("rpc") != null, "los datos del jugador en el amigo");
		horus.Rpc("/PhotonNetworkController", "pncDatosJugador", Valor("100099_horus_1200_7_1_1_1_3.1"), Valor("otro-mapa"));
		Esperar(sesion, () => GameObject.Find("textoNombreJugador2") != null && Texto("textoNombreJugador2") == "horus", "el amigo en la pantalla de versus");
		Assert.Equal(CondicionesPartida.enumTipoPartida.AMIGOS, CondicionesPartida.GetInstance().TipoPartida);
		Assert.Equal(2, PhotonNetwork.room.playerCount);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void EnLaBatallaPrototipoLaVidaLaQuitaElHostDeSuJugadorYLaMandaAlOtro()
	{
		Sesion sesion = Abrir(carpeta, Desconectar, "MenuGamesNetwork", relay.Direccion);
		Ordenes(sesion, "type EdtPassword 1234", "click BotonEntrar", "click BotonOmitirTutorial", "frames 20",
			"type EdtRoomName sala1", "click BotonCrearSala");
		GameManager gm = null;
		Esperar(sesion, () => (gm = GameManager.GetInstance()) != null && gm.readyPlayers == 1, "la batalla del jugador 1");
		// Player 2 joins and sends ten units down player 1's lane, which has no towers.
		Rival rival = Conectar("rival");
		rival.Enviar(new JsonObject { ["op"] = "unir", ["sala"] = "sala1" });
		rival.Rpc("/NetworkManager", "NetIniciarJugador", Valor(2), Valor(0), Valor(0), Valor(10), Valor(500), Valor(0));
		Esperar(sesion, () => gm.start, "el jugador 2 en la batalla");
		for (int i = 0; i < 10; i++)
			rival.Rpc("/NetworkManager", "NetLanzarUnidades", Valor(2), Valor(1), Valor(0), Valor(0f), Valor(0f), Valor(0));

		// Player 1's host takes its ten lives and loses; player 2's host hears them and wins (ActualizarDatos).
		Esperar(sesion, () => rival.Recibido("rpc", m => (string)m["metodo"] == "NetUpdatePlayerData" && (int)m["args"][1]["v"] == 0) != null, "la ultima vida en el jugador 2");
		Assert.True(gm.guiMsgPerder.activeSelf);
		Assert.False(gm.guiMsgGanar.activeSelf);
		Assert.Equal(new[] { 0, 10 }, new[] { gm.players[0].GetVidas(), gm.players[1].GetVidas() });
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void UnResultadoMueveElEloYLasPartidasDelJugador()
	{
		Jugador j = new Jugador { Id = "100001", Nick = "ramses", Elo = 1000, Vidas = 2 };
		servidor.jugadores.Add(j);
		int[] cambio = HerramientasGenerales.EloCalculator(1000, 1400);
		Assert.Equal(new[] { 29, 3 }, cambio);

		Dictionary<string, object> r = Partida(PeticionPartidasActions.PETICION_PARTIDA_ACCION.ADD_RANKING_WIN, "1400");
		Assert.Equal(1029, j.Elo);
		Assert.Equal((1, 1), (j.JugadasRanking, j.GanadasRanking));
		Assert.Equal("1", r["rank_world_pvp"].ToString());

		Partida(PeticionPartidasActions.PETICION_PARTIDA_ACCION.ADD_RANKING_LOST, "1029");
		Assert.Equal(1029 - 16, j.Elo);
		Assert.Equal((2, 1), (j.JugadasRanking, j.GanadasRanking));
		Assert.Equal(1, j.Vidas);

		// Skirmishes and friends' matches count, and leave the Elo.
		Partida(PeticionPartidasActions.PETICION_PARTIDA_ACCION.ADD_NORMAL_WIN, "2000");
		Partida(PeticionPartidasActions.PETICION_PARTIDA_ACCION.ADD_NORMAL_LOST, "2000");
		Assert.Equal(1013, j.Elo);
		Assert.Equal((2, 1), (j.JugadasNormal, j.GanadasNormal));
		Assert.Equal(4 * 3, j.UnidadesAsesinadas);

		// Without the player the result is not counted, and the game goes on.
		j.Id = "otro";
		Assert.Equal("2", Partida(PeticionPartidasActions.PETICION_PARTIDA_ACCION.ADD_RANKING_WIN, "1000")["resultado"].ToString());
		Assert.Equal(1013, j.Elo);
	}

	[Fact]
	public void UnaBatallaEpicaSinVidasNoSeBusca()
	{
		Sesion sesion = Jugador("ramses", 1400);
		PopupBatallaEpica epica = UnityEngine.Object.FindObjectOfType<PopupBatallaEpica>();
		// A player of level 10 or more opens it from the arena; the league shown goes by the Elo.
		epica.Activar();
		Assert.Equal("1400", epica.textoElo.text);
		Assert.Equal("icono_liga_3", epica.medalla.spriteName);
		Assert.Equal(0, Usuario.GetInstance().Vidas);

		Ordenes(sesion, "click BotonBuscarEpica");
		Assert.True(epica.popupTiendaVidas.EstaMostrandose);
		sesion.FramesHasta(() => false, 30);
		Assert.Equal(WidgetCargando.Estado.ABIERTO, WidgetCargando.GetInstance().EstadoActual);
		Assert.Null(PhotonNetwork.room);
		Assert.Empty(sesion.Fallos);
	}

	/////////////////////////////////////////////////////////////////////////
	// Another device's Photon client, as the relay sees it

	Rival Conectar(string nick)
	{
		Rival r = new Rival(relay.Direccion);
		rivales.Add(r);
		r.Enviar(new JsonObject { ["op"] = "conectar", ["nombre"] = nick });
		r.Enviar(new JsonObject { ["op"] = "chat_conectar", ["usuario"] = nick });
		return r;
	}

	static JsonObject Valor(object v)
	{
		if (v is float f)
			return new JsonObject { ["t"] = "f", ["v"] = f };
		return v is int i ? new JsonObject { ["t"] = "i", ["v"] = i } : new JsonObject { ["t"] = "s", ["v"] = (string)v };
	}

	Dictionary<string, object> Partida(PeticionPartidasActions.PETICION_PARTIDA_ACCION accion, string eloRival)
	{
		string data = "{\"id_user\":\"100001\",\"elo_rival\":\"" + eloRival + "\",\"uni_kill\":\"3\",\"uni_invo\":\"5\",\"tow_crea\":\"2\",\"action\":\"" + (int)accion + "\"}";
		using HttpClient http = new HttpClient();
		string cuerpo = "data=" + WebUtility.UrlEncode(data) + "&data2=" + WebUtility.UrlEncode(Uri.EscapeDataString(Servidor.Firmar(data)));
		string texto = http.PostAsync(servidor.Direccion + "general_actions.php", new StringContent(cuerpo, Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result;
		Dictionary<string, object> r = new Dictionary<string, object>();
		foreach (KeyValuePair<string, JsonNode> p in JsonNode.Parse(texto).AsObject())
			r[p.Key] = p.Value.ToString();
		return r;
	}

	sealed class Rival : IDisposable
	{
		readonly TcpClient tcp = new TcpClient();
		readonly StreamWriter escritor;
		readonly ConcurrentQueue<JsonObject> recibidos = new ConcurrentQueue<JsonObject>();

		public Rival(string direccion)
		{
			string[] partes = direccion.Split(':');
			tcp.Connect(partes[0], int.Parse(partes[1]));
			escritor = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
			new Thread(() =>
			{
				try
				{
					StreamReader lector = new StreamReader(tcp.GetStream());
					string linea;
					while ((linea = lector.ReadLine()) != null)
						recibidos.Enqueue(JsonNode.Parse(linea).AsObject());
				}
				catch (Exception) { }
			}) { IsBackground = true }.Start();
		}

		public void Enviar(JsonObject m) { escritor.WriteLine(m.ToJsonString()); }

		public void Rpc(string vista, string metodo, params JsonObject[] args)
		{
			Enviar(new JsonObject { ["op"] = "rpc", ["vista"] = vista, ["metodo"] = metodo, ["destino"] = "Others", ["args"] = new JsonArray(args) });
		}

		public JsonObject Recibido(string ev, Func<JsonObject, bool> condicion = null)
		{
			foreach (JsonObject m in recibidos)
				if ((string)m["ev"] == ev && (condicion == null || condicion(m)))
					return m;
			return null;
		}

		/// <summary>The rooms of the lobby's last list.</summary>
		public JsonArray Salas()
		{
			JsonArray ultima = new JsonArray();
			foreach (JsonObject m in recibidos)
				if ((string)m["ev"] == "salas")
					ultima = m["salas"].AsArray();
			return ultima;
		}

		public void Dispose() { tcp.Close(); }
	}
}
