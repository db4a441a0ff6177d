// The other starts, each a scene the host can begin with (--escena NAME): the debug launcher
// (StartTest), the asset bundle test (AssetTest), the demo logins and the demo menu, the Photon region
// check, the 2D Toolkit demo, and the prototype two-player battle (MenuGamesNetwork, whose build loads
// its own "Gameplay"). Also the HD art that MenuInicio instantiates on a large screen ("HD"), the
// assets the bundles hold, and the city's HD atlas loader in Management on a large screen.
using System;
using UnityEngine;
using zaltanix.osiris;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gestion;
using zaltanix.util;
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
			Red();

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

		/// <summary>The connection to Photon, kept across loads (PhotonNetworkController).</summary>
		private static void Red()
		{
			GameObject red = Nuevo("PhotonNetworkController", null);
			red.AddComponent<PhotonView>();
			red.AddComponent<PhotonNetworkController>();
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
		// 2D Toolkit demo

		/// <summary>A spinning model and the demo's buttons, each a tk2d item that sends its message to the controller.</summary>
		private static void DemoTk2d()
		{
			GameObject camara = Nuevo("Camera", null);
			camara.AddComponent<Camera>();
			camara.AddComponent<tk2dCamera>();
			camara.AddComponent<tk2dUICamera>();
			Nuevo("tk2dUIManager", null).AddComponent<tk2dUIManager>();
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
