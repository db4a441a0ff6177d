// The other starts, each a scene the host can begin with (--escena NAME): the debug launcher
// (StartTest), the asset bundle test (AssetTest), the demo logins and the demo menu, the Photon region
// check, the 2D Toolkit demo, and the prototype two-player battle (MenuGamesNetwork, whose build loads
// its own "Gameplay"). Also the HD art that MenuInicio instantiates on a large screen ("HD"), the
// assets the bundles hold, and the city's HD atlas loader in Management on a large screen.
using System;
using UnityEngine;
using zaltanix.osiris;
using zaltanix.osiris.gestion;
using MonoBehaviour = UnityEngine.MonoBehaviour;

namespace Host
{
	public static partial class Escenas
	{
		/// <summary>The bundles host's files (served by the game server's stand-in).</summary>
		public const string BUNDLE_TEST = "http://bundles.example/osiristd-android.unity3d";
		public const string BUNDLE_HD = "http://bundles.example/osiristd-hd-android.unity3d";

		static partial void EscenasOtras()
		{
			Motor.RegistrarEscena("StartTest", PruebaInicio);
			// StartTest loads it as "AssetTest".
			Motor.RegistrarEscena("AssetTest", PruebaBundles);
			Motor.RegistrarEscena("AssetBundleTest", PruebaBundles);
			Motor.RegistrarEscena("TestPhotonRegion", () => Nuevo("TestPhotonRegion", null).AddComponent<TestPhotonRegion>());
			Motor.RegistrarEscena("tk2dDemo", DemoTk2d);
			Motor.RegistrarEscena("MenuLoginDemo", () => LoginDemo(false));
			Motor.RegistrarEscena("MenuLoginDemoConChat", () => LoginDemo(true));
			Motor.RegistrarEscena("EscenaDemoConChat", DemoConChat);
			Motor.RegistrarEscena("MenuGamesNetwork", MenuPrototipo);
			Motor.RegistrarEscena("VinculoRed", Vinculo);
			// The lobby test's match goes on to its battle: the game's battle scene.
			Motor.RegistrarEscena("Gameplay test", EscenaGameplay);

			// The HD art that MenuInicio instantiates on a large screen (AssetBundleLoading), with the atlases and font it swaps.
			Resources.Registrar("HD", () =>
			{
				AssetBundleLoading hd = new GameObject("HD").AddComponent<AssetBundleLoading>();
				hd.url = BUNDLE_HD;
				hd.atlasLoading = Atlas("_AtlasLoading");
				hd.atlasTutorial = Atlas("_AtlasTutorial");
				hd.atlasGUIGestion = Atlas("_AtlasGUIGestion");
				hd.atlasGUI = Atlas("_AtlasGUI");
				hd.fuente = new GameObject("fuente").AddComponent<UIFont>();
				return hd.gameObject;
			});
			// What the bundles hold: AssetBundle.Load finds them by name among the resources.
			foreach (string nombre in new[] { "_AtlasGUI", "_AtlasLoading_xhd", "_AtlasTutorial_xhd", "_AtlasGUIGestion_xhd", "_AtlasGUI_xhd" })
			{
				string atlas = nombre;
				Resources.Registrar(atlas, () => Atlas(atlas).gameObject);
			}
			Resources.Registrar("fuente_hd", () => new GameObject("fuente_hd").AddComponent<UIFont>().gameObject);
			Resources.Registrar("muro_piedra", () => new Texture2D(256, 256) { name = "muro_piedra" });
			Resources.Registrar("rosco_loading", () => new Texture2D(128, 128) { name = "rosco_loading" });
		}

		/// <summary>On a large screen the city swaps its interface atlas for the HD one (AssetBundleManagement).</summary>
		static partial void GestionOtras(GameObject camara, JugadorControlador jugador)
		{
			if (!AssetBundleHD.isHD())
				return;
			AssetBundleManagement hd = Con<AssetBundleManagement>("AssetBundleManagement", null);
			hd.url = BUNDLE_HD;
			hd.atlasGUIGestion = Atlas("_AtlasGUIGestion");
		}

		private static UIAtlas Atlas(string nombre)
		{
			return Motor.CrearRecurso(() => new GameObject(nombre).AddComponent<UIAtlas>());
		}

		/////////////////////////////////////////////////////////////////////////
		// StartTest and AssetTest

		/// <summary>The debug launcher: its buttons (GUI) reset the local data, start the game ("Start"), open AssetTest, delete the test players.</summary>
		private static void PruebaInicio()
		{
			Nuevo("StartTest", null).AddComponent<StartTest>();
		}

		/// <summary>Downloads the test bundle (with or without the cache) and applies its atlas to a sprite.</summary>
		private static void PruebaBundles()
		{
			AssetBundleTest prueba = Nuevo("AssetBundleTest", null).AddComponent<AssetBundleTest>();
			prueba.sprite = Con<UISprite>("Sprite", prueba.gameObject);
		}

		/////////////////////////////////////////////////////////////////////////
		// Demo logins

		/// <summary>
		/// The demo's name screen and the skirmish popup it opens, beside the Photon connection (kept
		/// across loads) and the back button. With the chat: the tutorial pictures that start the
		/// login, the player's card, the chat button, the general and private chats, the challenges.
		/// </summary>
		private static void LoginDemo(bool conChat)
		{
			GameObject camara = Nuevo("Camera", Nuevo("RootNGUI", null));
			camara.transform.parent.gameObject.AddComponent<UIRoot>();
			Nuevo("GestionBotonAtras", null).AddComponent<GestionBotonAtras>();
			Nuevo("WebServices", null).AddComponent<WebServices>();
			Nuevo("AnalyticsApi", null).AddComponent<AnalyticsApi>();
			Carga();
			// The connection to Photon, kept across loads.
			Red("PhotonNetworkController").AddComponent<PhotonNetworkController>();

			PopupEscaramuza escaramuza = Con<PopupEscaramuza>("PopupEscaramuza", camara);
			escaramuza.gameObject.AddComponent<UIPanel>();
			Campos(escaramuza, "oContenedor", "tween", "bloqueoClicks");
			CamposEn(escaramuza.oContenedor, escaramuza, "titulo", "textoDescripcion", "textoBotonBuscarPartida", "textoExplicacionRanking", "textoSinCoste");

			GameObject panel = Nuevo("MenuLoginDemo", camara);
			panel.AddComponent<UIPanel>();
			MonoBehaviour menu = conChat ? panel.AddComponent<MenuLoginDemoConChat>() : (MonoBehaviour)panel.AddComponent<MenuLoginDemo>();
			Campos(menu, "tween", "oBloqueoClicks", "oIconoErrorNombre", "oIconoCargando", "tituloElegirNombre", "textoBotonContinuar", "textoError");
			UIInput input = Con<UIInput>("InputNombre", panel);
			input.label = Con<UILabel>("Label", input.gameObject);
			GameObject continuar = Nuevo("BotonContinuar", panel);
			continuar.AddComponent<UIButton>().onClick.Add(new EventDelegate(menu, "Continuar"));
			SelectorAvatar selector = Con<SelectorAvatar>("SelectorAvatar", panel);
			Campos(selector, "spriteAvatarActual", "grid", "tweenMarcoAvatarSeleccionado");
			selector.botonesAvatar = new BotonAvatar[4];
			for (int i = 0; i < selector.botonesAvatar.Length; i++)
			{
				selector.botonesAvatar[i] = Con<BotonAvatar>("Avatar" + i, selector.grid.gameObject);
				selector.botonesAvatar[i].spriteAvatar = selector.botonesAvatar[i].gameObject.AddComponent<UISprite>();
			}
			// The name typed shows on the input's label, which the menu reads as the name.
			foreach (var campo in new (string, object)[] { ("inputNombre", input), ("textoNombre", input.label),
				("oBotonContinuar", continuar), ("selectorAvatar", selector), ("popupEscaramuza", escaramuza) })
				menu.GetType().GetField(campo.Item1).SetValue(menu, campo.Item2);
			if (!conChat)
				return;

			MenuLoginDemoConChat login = (MenuLoginDemoConChat)menu;
			login.tweenBotonChat = Tween<TweenScale>("BotonChat", camara);
			login.datosJugador = Con<WidgetDatosJugador>("DatosJugador", camara);
			Campos(login.datosJugador, "avatar", "textoNombre", "textoElo", "textoNivelCiudad", "tween");
			login.chatGeneral = Con<ChatGeneral>("ChatGeneral", camara);
			Campos(login.chatGeneral, "textoLineas", "inputMensaje");
			Boton("BotonEnviarChatGeneral", login.chatGeneral.gameObject, login.chatGeneral, "Enviar");
			login.popupChatPrivado = Con<PopupChatPrivado>("PopupChatPrivado", camara);
			Campos(login.popupChatPrivado, "oContenedor", "tween");
			GameObject avisos = Nuevo("PanelAviso", camara);
			avisos.AddComponent<UIPanel>();
			login.popupAviso = Con<PopupAviso>("PopupAviso", avisos);
			Campos(login.popupAviso, "oContenedor", "oBloqueoClicks", "tweenFicha", "textoAviso");
			PopupTutorial tutorial = Con<PopupTutorial>("PopupTutorial", camara);
			Campos(tutorial, "tween", "imagenTutorial");
			tutorial.menuLogin = login;
		}

		/// <summary>The lobby test (its GUI): the nick, the connection, the chat, the challenges, a random match; the loading screen it goes on with.</summary>
		private static void Vinculo()
		{
			Nuevo("WebServices", null).AddComponent<WebServices>();
			Nuevo("AnalyticsApi", null).AddComponent<AnalyticsApi>();
			Carga();
			Red("PhotonNetworkController").AddComponent<PhotonNetworkController>();
			Nuevo("VinculoRed", null).AddComponent<VinculoRed>();
		}

		/// <summary>An object of the network with its view, for RPCs.</summary>
		private static GameObject Red(string nombre)
		{
			GameObject red = Nuevo(nombre, null);
			red.AddComponent<PhotonView>();
			return red;
		}

		/// <summary>The demo with the chat: its login, and its menu of steps, whose buttons start the tutorial's battle, the surveys and a skirmish.</summary>
		private static void DemoConChat()
		{
			LoginDemo(true);
			GameObject camara = GameObject.Find("RootNGUI/Camera");
			EscenaDemoConChat demo = Con<EscenaDemoConChat>("EscenaDemoConChat", null);
			demo.camara = Con<tk2dCamera>("tk2dCamera", null);
			CamposEn(camara, demo, "labelPasos");
			foreach (var boton in new[] { ("botonTutorial", "EmpezarTutorial"), ("botonEncuesta", "EncuestaTutorial"),
				("botonMultiplayer", "EmpezarMultiplayer"), ("botonEncuestaMultiplayer", "EncuestaMultiplayer") })
			{
				CamposEn(camara, demo, boton.Item1);
				((GameObject)typeof(EscenaDemoConChat).GetField(boton.Item1).GetValue(demo)).AddComponent<UIButton>().onClick.Add(new EventDelegate(demo, boton.Item2));
			}
		}

		/////////////////////////////////////////////////////////////////////////
		// The prototype battle

		/// <summary>
		/// The prototype's menu: the password, the tutorial pictures, the connection and the room list.
		/// The prototype is a build of its own, where this menu is "Start" (InterfazIngame goes back
		/// to it) and "Gameplay" is its battle (GameManager).
		/// </summary>
		private static void MenuPrototipo()
		{
			Motor.RegistrarEscena("Start", MenuPrototipo);
			Motor.RegistrarEscena("Gameplay", BatallaPrototipo);
			GameObject camara = Camara2d("Main Camera");
			Red("NetworkManager").AddComponent<NetworkManager>().photonView.viewID = 1;
			MenuGamesNetwork menu = Con<MenuGamesNetwork>("MenuGamesNetwork", null);
			Campos(menu, "Background", "windowConectando", "relojConexion", "spriteTutorial");
			CamposEn(menu.windowConectando, menu, "labelConectando");
			foreach (string ventana in new[] { "windowEntrar", "windowTutorial", "windowConexion" })
				CamposEn(camara, menu, ventana);
			CamposEn(menu.windowEntrar, menu, "labelEntrarError");
			menu.edtPassword = Con<tk2dUITextInput>("EdtPassword", menu.windowEntrar);
			Boton("BotonEntrar", menu.windowEntrar, menu.gameObject, "OnEntrar");
			Boton("BotonContinuarTutorial", menu.windowTutorial, menu.gameObject, "OnContinuarTutorial");
			Boton("BotonOmitirTutorial", menu.windowTutorial, menu.gameObject, "OnOmitirTutorial");
			CamposEn(menu.windowConexion, menu, "labelSalaError", "menuSalas");
			menu.edtRoomName = Con<tk2dUITextInput>("EdtRoomName", menu.windowConexion);
			Boton("BotonCrearSala", menu.windowConexion, menu.gameObject, "CrearYUnirse");
			Boton("BotonUnirse", menu.windowConexion, menu.gameObject, "Unirse");
			Boton("BotonRefrescarSalas", menu.windowConexion, menu.gameObject, "ToggleRefrescaSalas");
		}

		/// <summary>
		/// The prototype's battle: the two players' fields side by side (player 1's at x 0, player
		/// 2's at x 56.8), each with its lane of waypoints and its tower plots; the status panel, the
		/// unit and spell buttons, the waves' sign, the in-game menu; the network's object.
		/// </summary>
		private static void BatallaPrototipo()
		{
			Camara2d("Main Camera");
			GameObject red = Red("NetworkManager");
			red.AddComponent<NetworkManager>();
			// A view of the scene: its id is the scene's, the same on every client.
			red.GetComponent<PhotonView>().viewID = 1;
			Con<Modificadores>("Modificadores", null);
			GameObject hud = Nuevo("HUD", null);

			MenuHechizos hechizos = Con<MenuHechizos>("MenuHechizos", hud);
			Campos(hechizos, "txtAtaque", "txtDefensa");
			GameManager gm = Con<GameManager>("GameManager", null);
			AutoOleadas oleadas = gm.gameObject.AddComponent<AutoOleadas>();
			Campos(oleadas, "cartel");
			CamposEn(oleadas.cartel, oleadas, "textoCartel");
			hechizos.HechizosDefensa = new[] { Boton("HechizoPaz", hud, gm.gameObject, "DoHechizoPaz").gameObject,
				Boton("HechizoCongelar", hud, gm.gameObject, "DoHechizoCongelar").gameObject };
			hechizos.HechizosAtaque = new[] { Boton("HechizoVelocidad", hud, gm.gameObject, "DoHechizoAumentarVelocidadLocal").gameObject,
				Boton("HechizoReducirCoste", hud, gm.gameObject, "DoHechizoReducirCoste").gameObject };
			Boton("BotonDefensa", hud, hechizos.gameObject, "MostrarMenuDefensa");
			Boton("BotonAtaque", hud, hechizos.gameObject, "MostrarMenuAtaque");

			CamposEn(hud, gm, "rezoPlayer1", "rezoTextPlayer1", "nickImgPlayer1", "nickPlayer1", "rezoPlayer2", "rezoTextPlayer2",
				"nickImgPlayer2", "nickPlayer2", "botonSwitchLabel", "guiMsgGanar", "guiMsgPerder", "textoInfoHechizo", "loadingIcon");
			gm.guiMsgGanar.SetActive(false);
			gm.guiMsgPerder.SetActive(false);
			gm.textoEstadoInicio = Con<tk2dTextMesh>("TextoEstadoInicio", Nuevo("PanelEstado", hud));
			gm.botonHomeBaseEnemy = Boton("BotonHomeBaseEnemy", hud, gm.gameObject, "SwitchCamara").gameObject.AddComponent<tk2dSprite>();
			gm.botonesUnidades = new GameObject[5];
			gm.labelsPreciosUnidades = new tk2dTextMesh[5];
			for (int i = 0; i < 5; i++)
			{
				gm.botonesUnidades[i] = Boton("BotonUnidad" + (i + 1), hud, gm.gameObject, "SpawnUnidad" + (i + 1)).gameObject;
				gm.labelsPreciosUnidades[i] = Con<tk2dTextMesh>("Precio", gm.botonesUnidades[i]);
			}
			gm.labelPlayer = new tk2dTextMesh[6];
			string[] datos = { "Vidas", "Oro", "Dps" };
			for (int i = 0; i < 6; i++)
				gm.labelPlayer[i] = Con<tk2dTextMesh>(datos[i % 3] + "Player" + (i / 3 + 1), hud);
			gm.players = new[] { Con<Player>("Player1", null), Con<Player>("Player2", null) };
			gm.waypointsPlayer1 = Carril(1, 0f);
			gm.waypointsPlayer2 = Carril(2, 56.8f);
			Solares(1, 0f);
			Solares(2, 56.8f);
			gm.nidoSpawn = new[] { Nuevo("NidoSpawn1", null), Nuevo("NidoSpawn2", null) };
			gm.prefabUnidades = Motor.CrearRecurso(() =>
			{
				GameObject unidad = new GameObject("Unidad") { tag = "Unidad" };
				unidad.AddComponent<Unidad>();
				unidad.AddComponent<tk2dSprite>();
				return unidad;
			});
			gm.objImpacto = Motor.CrearRecurso(() => new GameObject("Impacto"));

			// The in-game menu, found by the network's object as "UI Camera".
			InterfazIngame interfaz = Con<InterfazIngame>("UI Camera", null);
			Campos(interfaz, "menuIngame", "menuDesconectado");
			CamposEn(interfaz.menuDesconectado, interfaz, "txtDesconexion");
			Boton("BotonMenu", interfaz.gameObject, interfaz.gameObject, "SacarMenuInGame");
			Boton("BotonDesconectar", interfaz.menuIngame, interfaz.gameObject, "OnDesconectar");
			Boton("BotonVolver", interfaz.menuIngame, interfaz.gameObject, "OcultarMenuInGame");
			Boton("BotonIrAlMenu", interfaz.menuDesconectado, interfaz.gameObject, "IrAlMenu");
		}

		/// <summary>The lane that the units attacking a player walk, in that player's field.</summary>
		private static Transform[] Carril(int jugador, float x)
		{
			GameObject carril = Nuevo("WaypointsPlayer" + jugador, null);
			Transform[] puntos = new Transform[4];
			for (int i = 0; i < puntos.Length; i++)
			{
				puntos[i] = Nuevo("Waypoint" + (i + 1), carril).transform;
				puntos[i].position = new Vector3(x - 12f + 8f * i, i % 2 == 0 ? 4f : -4f, 0f);
			}
			return puntos;
		}

		/// <summary>
		/// A player's tower plots (under "_Construibles1" or "_Construibles2"), one of each kind along
		/// the lane, each with its built look and its reusable projectiles (two levels below it).
		/// </summary>
		private static void Solares(int jugador, float x)
		{
			GameObject construibles = Nuevo("_Construibles" + jugador, null);
			int tipos = Enum.GetValues(typeof(MatrizBalance.TIPO_TORRE)).Length;
			for (int i = 0; i < tipos; i++)
			{
				Torre torre = Con<Torre>("Torre" + jugador + "_" + (i + 1), construibles);
				torre.numTorre = i + 1;
				torre.tipoTorre = i;
				torre.transform.position = new Vector3(x - 8f + 8f * i, 0f, 0f);
				torre.spritesProyectil = new[] { "flecha", "bola_magica", "bomba" };
				torre.visualConstruida = Nuevo("Construida", torre.gameObject);
				GameObject proyectiles = Nuevo("Proyectiles", torre.gameObject);
				for (int k = 0; k < 3; k++)
					Con<tk2dSprite>("Visual", Con<Proyectil>("Proyectil" + (k + 1), proyectiles).gameObject);
			}
		}

		/// <summary>The main camera of the tk2d scenes, and the tk2d input.</summary>
		private static GameObject Camara2d(string nombre)
		{
			GameObject camara = Nuevo(nombre, null);
			camara.tag = "MainCamera";
			camara.AddComponent<Camera>();
			camara.AddComponent<tk2dCamera>();
			camara.AddComponent<tk2dUICamera>();
			Nuevo("tk2dUIManager", null).AddComponent<tk2dUIManager>();
			return camara;
		}

		/////////////////////////////////////////////////////////////////////////
		// 2D Toolkit demo

		/// <summary>A spinning model and the demo's buttons, each a tk2d item that sends its message to the controller.</summary>
		private static void DemoTk2d()
		{
			GameObject camara = Camara2d("Main Camera");
			GameObject controlador = Nuevo("DemoButtonController", null);
			controlador.AddComponent<tk2dDemoButtonController>();
			GameObject recarga = Nuevo("DemoReloadController", null);
			recarga.AddComponent<tk2dDemoReloadController>();
			foreach (string metodo in new[] { "SpinLeft", "SpinRight", "StopSpinning" })
				Boton(metodo, camara, controlador, metodo);
			Boton("Reload", camara, recarga, "Reload");
		}

		/// <summary>A tk2d button: a click sends metodo to destino.</summary>
		private static tk2dUIItem Boton(string nombre, GameObject padre, GameObject destino, string metodo)
		{
			tk2dUIItem boton = Con<tk2dUIItem>(nombre, padre);
			boton.sendMessageTarget = destino;
			boton.SendMessageOnClickMethodName = metodo;
			return boton;
		}
	}
}
