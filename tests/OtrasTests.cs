// The other starts through the host's scenes, against a game server stand-in of each test's own: the
// prototype battle up to its waves, a demo login and its chat, the lobby test's chat and random match,
// the asset bundle test scene, the HD art on a large screen (and from the host's screen setting), and
// the battle's bundle loader (its own handlers, a download that fails).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using Host;
using ServidorJuego;
using UnityEngine;
using Xunit;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gameplay;

public class OtrasTests : PruebaConServidor
{
	public OtrasTests() : base("otras") { }

	public override void Dispose()
	{
		base.Dispose();
		Screen.width = 1280;
		Screen.height = 720;
		GeneralConfig.VERSION_HD = false;
	}

	/// <summary>A launch of the app in the test's PlayerPrefs folder, starting at that scene, with Photon disconnected as a new process has it.</summary>
	Sesion Lanzar(string escena)
	{
		return Abrir(carpeta, Desconectar, escena);
	}

	[Fact]
	public void LaBatallaPrototipoIniciaAlJugadorYLanzaLasOleadas()
	{
		Sesion sesion = Lanzar("MenuGamesNetwork");
		Ordenes(sesion, "type EdtPassword 1234", "click BotonEntrar", "click BotonOmitirTutorial", "frames 20",
			"type EdtRoomName sala1", "click BotonCrearSala");
		GameManager gm = null;
		Esperar(sesion, () => (gm = GameManager.GetInstance()) != null && gm.readyPlayers == 1, "IniciarJugador del jugador local");
		Assert.Equal("Gameplay", Application.loadedLevelName);
		Assert.Same(gm.players[0], gm.youPlayer);
		Assert.Equal(2, gm.numPlayerRival);
		Assert.Equal(1, gm.youPlayer.GetNumPlayer());
		Assert.False(gm.start);

		// The rival's client (another device's, as the relay sees it) joins the room and registers (buffered).
		// A shorter countdown and first wave than the scene's.
		gm.segundosParaEmpezar = 1f;
		gm.GetComponent<AutoOleadas>().tiempoPrimeraOleada = 1f;
		string[] relay = sesion.relay.Direccion.Split(':');
		using TcpClient rival = new TcpClient(relay[0], int.Parse(relay[1]));
		StreamWriter escritor = new StreamWriter(rival.GetStream()) { AutoFlush = true, NewLine = "\n" };
		escritor.WriteLine("{\"op\":\"conectar\",\"nombre\":\"rival\"}");
		escritor.WriteLine("{\"op\":\"unir\",\"sala\":\"sala1\"}");
		JsonArray args = new JsonArray();
		foreach (int v in new[] { 2, 0, 0, 10, 500, 0 })
			args.Add(new JsonObject { ["t"] = "i", ["v"] = v });
		escritor.WriteLine(new JsonObject { ["op"] = "rpc", ["vista"] = "/NetworkManager", ["metodo"] = "NetIniciarJugador", ["destino"] = "OthersBuffered", ["args"] = args }.ToJsonString());
		Esperar(sesion, () => gm.start, "IniciarJugador del rival");
		Assert.Equal(2, gm.readyPlayers);
		Assert.Equal(2, PhotonNetwork.room.playerCount);
		Assert.False(PhotonNetwork.room.open);
		Assert.Equal(2, gm.players[1].GetNumPlayer());
		// Once both are in, a plot of one's own field builds its tower.
		Ordenes(sesion, "click Torre1_1");
		Assert.True(gm.torresPlayer1[0].visualConstruida.activeSelf);

		// The first wave ("1111"): free level-3 beetles down the rival's lane.
		Esperar(sesion, () => GameObject.FindGameObjectsWithTag("Unidad").Length > 0, "la primera oleada");
		Unidad unidad = GameObject.FindGameObjectsWithTag("Unidad")[0].GetComponent<Unidad>();
		Assert.Equal(2, unidad.Carril);
		Assert.Equal(Unidad.bando.Local, unidad.Bando);
		Assert.Equal(1, unidad.gratis);
		Assert.True(gm.botonesUnidades[0].activeSelf);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void ElLoginDeLaDemoConChatRegistraAlJugadorEnElServidor()
	{
		Sesion sesion = Lanzar("MenuLoginDemoConChat");
		Ordenes(sesion, "type InputNombre Demo1", "click Avatar3", "click BotonContinuar");
		Esperar(sesion, () => GameObject.Find("DatosJugador/textoNombre").GetComponent<UILabel>().text == "demo1", "el jugador en su ficha");

		Jugador jugador = Assert.Single(servidor.jugadores);
		Assert.Equal("demo1", jugador.Nick);
		Assert.Equal("3", jugador.Skin);
		Assert.Equal("demo1", Usuario.GetInstance().Nick);
		Assert.Contains("status.php", servidor.peticiones);
		// The skirmish popup opens and Photon connects under the player's name.
		Esperar(sesion, () => PhotonNetwork.connected, "la conexion a Photon");
		Assert.Equal("demo1", PhotonNetwork.playerName);
		Assert.True(UnityEngine.Object.FindObjectOfType<zaltanix.osiris.gestion.PopupEscaramuza>().EstaMostrandose);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void ElChatDeLaDemoEnviaAlCanalGeneral()
	{
		Sesion sesion = Lanzar("MenuLoginDemoConChat");
		Ordenes(sesion, "type InputNombre Demo1", "click Avatar1", "click BotonContinuar");
		Esperar(sesion, () => zaltanix.osiris.PhotonNetworkController._instance.chat.canales.Contains("general"), "el canal general");
		Ordenes(sesion, "type inputMensaje Hola a todos", "click BotonEnviarChatGeneral");
		Esperar(sesion, () => GameObject.Find("ChatGeneral/textoLineas").GetComponent<UILabel>().text.Contains("demo1:[-] Hola a todos"), "el mensaje en el chat");
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void VinculoRedEscribeEnElCampoDeSuEtiquetaYMuestraElChat()
	{
		Sesion sesion = Lanzar("VinculoRed");
		Ordenes(sesion, "type Nick v1", "click Conectar a Photon Cloud");
		Esperar(sesion, () => Array.IndexOf(GUILayout.Textos, "Conectado al canal general") >= 0, "el canal general");
		Ordenes(sesion, "type Enviar mensaje: hola a todos", "click Enviar");
		// The chat's text area, printed with the GUI.
		Esperar(sesion, () => salida.ToString().Contains("v1:hola a todos"), "el mensaje en el chat");
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void UnaPartidaAleatoriaDeVinculoRedCargaSuBatalla()
	{
		Sesion sesion = Lanzar("VinculoRed");
		// The rival's client (another device's, as the relay sees it) waits in a room of type 0 and tier 0.
		string[] relay = sesion.relay.Direccion.Split(':');
		using TcpClient rival = new TcpClient(relay[0], int.Parse(relay[1]));
		StreamWriter escritor = new StreamWriter(rival.GetStream()) { AutoFlush = true, NewLine = "\n" };
		escritor.WriteLine("{\"op\":\"conectar\",\"nombre\":\"rival\"}");
		escritor.WriteLine("{\"op\":\"crear\",\"maximo\":2,\"propiedades\":{\"t\":{\"t\":\"i\",\"v\":0},\"n\":{\"t\":\"i\",\"v\":0}},\"propiedadesLobby\":[\"t\",\"n\"]}");
		Ordenes(sesion, "type Nick v1", "click Conectar a Photon Cloud", "click Buscar partida");
		Esperar(sesion, () => PhotonNetwork.room != null && PhotonNetwork.room.playerCount == 2, "la sala del rival");
		// The room's creator sends its player's data; the match is made and the battle loads.
		JsonArray datos = new JsonArray(new JsonObject { ["t"] = "s", ["v"] = "0_rival_1000_1_1_1,1,1,1_1,1,1,1_3.1" }, new JsonObject { ["t"] = "s", ["v"] = "" });
		escritor.WriteLine(new JsonObject { ["op"] = "rpc", ["vista"] = "/PhotonNetworkController", ["metodo"] = "pncDatosJugador", ["destino"] = "Others", ["args"] = datos }.ToJsonString());
		GameplayLevelLoader nivel = null;
		Esperar(sesion, () => Application.loadedLevelName == "Gameplay test" && (nivel = UnityEngine.Object.FindObjectOfType<GameplayLevelLoader>()) != null && nivel.loaded, "la batalla");
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void StartTestDescargaElBundleDePruebaYAplicaSuAtlas()
	{
		Sesion sesion = Lanzar("StartTest");
		Ordenes(sesion, "click ASSET TEST", "click Descargar sin caché", "click APLICAR NUEVO ATLAS");

		Assert.Equal("AssetTest", Application.loadedLevelName);
		Assert.Contains("osiristd-android.unity3d", servidor.peticiones);
		Assert.Equal("_AtlasGUI", UnityEngine.Object.FindObjectOfType<AssetBundleTest>().sprite.atlas.name);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void EnPantallaGrandeElArteHdSeDescargaEnDosPasadasYLaCiudadCambiaSuAtlas()
	{
		Screen.width = 1920;
		Screen.height = 1080;
		Sesion sesion = Lanzar("Start");
		Esperar(sesion, () => GeneralConfig.VERSION_HD, "el arte HD");

		AssetBundleLoading hd = AssetBundleLoading._instance;
		Assert.True(hd.completed);
		Assert.Null(hd.downloadError);
		Assert.Equal("_AtlasLoading_xhd", hd.atlasLoading.replacement.name);
		Assert.Equal("_AtlasGUI_xhd", hd.atlasGUI.replacement.name);
		Assert.Equal("rosco_loading", hd.rosco.mainTexture.name);
		Assert.True(servidor.peticiones.FindAll(p => p == "osiristd-hd-android.unity3d").Count >= 2);

		// The city swaps its interface atlas too.
		AssetBundleManagement ciudad = null;
		Esperar(sesion, () => (ciudad = UnityEngine.Object.FindObjectOfType<AssetBundleManagement>()) != null && ciudad.completed, "el atlas HD de la ciudad");
		Assert.Equal("_AtlasGUIGestion_xhd", ciudad.atlasGUIGestion.replacement.name);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void UnaPantallaAnchaDadaAlHostArrancaConElArteHd()
	{
		ReglasEstado.Estaticos();
		TextWriter consola = Console.Out;
		Console.SetOut(salida);
		try
		{
			Assert.Equal(0, Host.Programa.Main(new[] { "--servidor", servidor.Direccion, "--prefs", carpeta, "--pantalla", "2048x1536", "frames 150" }));
		}
		finally
		{
			Console.SetOut(consola);
		}
		Assert.Contains("Poniendo atlasGUI en HD", salida.ToString());
	}

	/// <summary>The battle's loader, on its own in the asset test's scene, downloading the url given.</summary>
	AssetBundleGameplay Gameplay(Sesion sesion, string url)
	{
		Esperar(sesion, () => Application.loadedLevelName == "AssetTest", "la escena");
		AssetBundleGameplay cargador = null;
		Motor.Construir(() =>
		{
			cargador = new GameObject("AssetBundleGameplay").AddComponent<AssetBundleGameplay>();
			cargador.url = url;
			cargador.atlasGUI = new GameObject("AtlasGUI").AddComponent<UIAtlas>();
		});
		Esperar(sesion, () => cargador.completed, "el final de la descarga");
		return cargador;
	}

	[Fact]
	public void ElBundleDeLaBatallaAplicaSuAtlasConSusPropiosManejadores()
	{
		Sesion sesion = Lanzar("AssetTest");
		AssetBundleGameplay cargador = Gameplay(sesion, Escenas.BUNDLE_TEST);

		Assert.Null(cargador.downloadError);
		Assert.Equal("_AtlasGUI", cargador.atlasGUI.replacement.name);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void UnaDescargaFallidaDejaElErrorYSeDaPorAcabada()
	{
		Sesion sesion = Lanzar("AssetTest");
		AssetBundleGameplay cargador = Gameplay(sesion, "http://bundles.example/no-existe.unity3d");

		Assert.Equal("404 Not Found", cargador.downloadError);
		Assert.Null(cargador.atlasGUI.replacement);
		Assert.Contains("ERROR EN LA DESCARGA DEL BUNDLE: 404 Not Found", salida.ToString());
		Assert.Empty(sesion.Fallos);
	}
}
