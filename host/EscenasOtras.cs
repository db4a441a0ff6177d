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
