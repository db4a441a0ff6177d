// The campaign's first level, "1-1 tutorial" (GeneralConfig.NIVELES_CAMPAIGN[0][0]), as its scene carries it:
// a level built as the generic one (EscenasBatalla's Portal, Torre, Oleadas; no phases) whose "_Escenario" holds
// ScriptTutorial1, with what its Init and its Tutorial1B dereference: the tower slots it points at (torre1 to
// torre4, torreSegundaArquera; torre3's "_SpriteRecoger" collects its prayers), the waves it moves by hand
// (oleada0 to oleada6, units placed in the level with AutoAsignarUnidadTutorial), the characters and the
// camera's marks, the door's sprite, the portals' looks and the music; and what the level's script finds in
// the battle's interface by name (the players' markers; the spells' menus are its own) and the advisors' dialogue
// (UITutorial), which the battle's scene of a campaign has not. Blank; the taps wired as the scene would.
using UnityEngine;
using zaltanix.osiris;
using zaltanix.osiris.gameplay;
using zaltanix.util;
using MonoBehaviour = UnityEngine.MonoBehaviour;

namespace Host
{
	public static partial class Escenas
	{
		/// <summary>Units of each of the tutorial's waves (oleada0 to oleada6), placed left of the portal.</summary>
		public static readonly int[] UNIDADES_TUTORIAL = { 2, 2, 2, 1, 1, 1, 2 };

		/// <summary>The tutorial's level, registered under its name in place of the generic one.</summary>
		private static void NivelTutorial()
		{
			GameplayInfo info = Escenario();
			GameObject escenario = info.gameObject;
			PortalControlador portal = info.portalOrigen;

			ScriptTutorial1 script = escenario.AddComponent<ScriptTutorial1>();
			script.portal = portal;
			// The slots along the path, the player's only ones.
			script.torre1 = TorreTutorial("Torre1", escenario, new Vector3(3f, 2f, 0f));
			script.torre2 = TorreTutorial("Torre2", escenario, new Vector3(9f, 2f, 0f));
			script.torre3 = TorreTutorial("Torre3", escenario, new Vector3(6f, 4f, 0f));
			script.torre4 = TorreTutorial("Torre4", escenario, new Vector3(6f, -2f, 0f));
			script.torreSegundaArquera = TorreTutorial("TorreSegundaArquera", escenario, new Vector3(10f, -2f, 0f));
			info.torresJugador1 = System.Array.ConvertAll(new[] { script.torre1, script.torre2, script.torre3, script.torre4,
				script.torreSegundaArquera }, t => t.GetComponent<TorreControlador>());
			info.torresJugador2 = new[] { Torre("Torre2_0", escenario, new Vector3(6f, 22f, 0f)) };

			// The battle's waves stay empty and the level has no phases (whose Init would start the battle's
			// countdown and end it with the last phase): the script sends its waves and ends it.
			info.oleadas = Oleadas("Oleadas", escenario, new Oleada[0]);
			script.oleadas = Oleadas("OleadasTutorial", escenario, new Oleada[0]);
			script.oleadas.modelo.repetirOleadas = false;
			script.oleadas.modelo.autoIniciar = false;

			// The waves' units, waiting left of the portal, out of the towers' reach (whose trigger they would
			// meet before the script tags them), until the script walks them to it.
			UnidadControlador[][] oleadas = new UnidadControlador[UNIDADES_TUTORIAL.Length][];
			for (int i = 0; i < oleadas.Length; i++)
			{
				oleadas[i] = new UnidadControlador[UNIDADES_TUTORIAL[i]];
				for (int j = 0; j < oleadas[i].Length; j++)
					oleadas[i][j] = UnidadTutorial("Oleada" + i + "_" + j, escenario, new Vector3(-30f - j, -3f + i, 0f));
			}
			script.oleada0 = oleadas[0];
			script.oleada1 = oleadas[1];
			script.oleada2 = oleadas[2];
			script.oleada3 = oleadas[3];
			script.oleada4 = oleadas[4];
			script.oleada5 = oleadas[5];
			script.oleada6 = oleadas[6];
			script.UnidadesDummy = new UnidadControlador[0];

			// The characters (Risitas and his two, the pharaoh, the soldier) and where they walk.
			script.personajeRisitas = Personaje("PersonajeRisitas", escenario, new Vector3(14f, 6f, 0f));
			script.secuaz1 = Personaje("Secuaz1", escenario, new Vector3(15f, 7f, 0f));
			script.secuaz2 = Personaje("Secuaz2", escenario, new Vector3(15f, 5f, 0f));
			script.jugador = Personaje("Jugador", escenario, new Vector3(-2f, 4f, 0f));
			script.soldado = Personaje("Soldado", escenario, new Vector3(-2f, 3f, 0f));
			Campos(script, "destinoPersonajeRisitas", "destinoSecuaz1", "destinoSecuaz2", "destinoJugadorAlInicio", "posicionInicialCamara",
				"posicionDestinoCamara", "destinoSoldado", "destinoJugadorPortal", "destinoSoldadoPortal", "puntoPortal2", "puntoFinalRisitas");
			script.destinoPersonajeRisitas.transform.position = new Vector3(12f, 5f, 0f);
			script.destinoJugadorAlInicio.transform.position = new Vector3(0f, 4f, 0f);
			script.posicionDestinoCamara.transform.position = new Vector3(12f, 2f, 0f);
			script.puntoFinalRisitas.transform.position = new Vector3(20f, 8f, 0f);
			// The door the pharaoh comes out of.
			script.puerta = Con<tk2dSprite>("Puerta", escenario);
			// The portals' looks, closed until the battle.
			script.portal1 = AspectoPortal("AspectoPortal1", portal.gameObject);
			script.portal2 = AspectoPortal("AspectoPortal2", portal.gameObject);
			script.musicaTutorial = Musica("MusicaTutorial", escenario);

			GameplayTutorial();
			escenario.SetActive(true);
		}

		/// <summary>A tower slot of the tutorial; torre3's farm shows its prayers in "_SpriteRecoger", whose tap collects them.</summary>
		private static GameObject TorreTutorial(string nombre, GameObject padre, Vector3 posicion)
		{
			TorreControlador torre = Torre(nombre, padre, posicion);
			GameObject recoger = Nuevo("_SpriteRecoger", torre.gameObject);
			recoger.transform.position = posicion;
			recoger.AddComponent<tk2dSprite>();
			recoger.AddComponent<BoxCollider>();
			recoger.AddComponent<UIButton>().onClick.Add(new EventDelegate(torre, "OnRecoger"));
			return torre.gameObject;
		}

		/// <summary>A unit placed in the level (the battle's blank unit, untagged until the script sends it), which sets itself up.</summary>
		private static UnidadControlador UnidadTutorial(string nombre, GameObject padre, Vector3 posicion)
		{
			// Taken from the battle's pool (its units' prefab), which takes it back when it dies or arrives, as
			// the units it makes: a defender that met it keeps it in its list, where a destroyed one would fail.
			GameObject go = GameObjectPool._instance.getObject(1);
			go.name = nombre;
			go.tag = "Untagged";
			go.transform.parent = padre.transform;
			go.transform.position = posicion;
			Nuevo("BarraLlena", go);
			go.AddComponent<AutoAsignarUnidadTutorial>();
			return go.GetComponent<UnidadControlador>();
		}

		/// <summary>A character: its sprite, its animations and where its speech bubble goes.</summary>
		private static GameObject Personaje(string nombre, GameObject padre, Vector3 posicion)
		{
			GameObject go = Nuevo(nombre, padre);
			go.AddComponent<tk2dSprite>();
			go.AddComponent<tk2dSpriteAnimator>();
			Nuevo("PosicionBocadillo", go);
			go.transform.position = posicion;
			return go;
		}

		private static AspectoPortalVista AspectoPortal(string nombre, GameObject padre)
		{
			AspectoPortalVista aspecto = Con<AspectoPortalVista>(nombre, padre);
			Campos(aspecto, "fondoPortal", "particulas");
			// Its five lights, each with its glow.
			aspecto.luces = new GameObject[5];
			for (int i = 0; i < aspecto.luces.Length; i++)
				Con<tk2dSprite>("Brillo", aspecto.luces[i] = Nuevo("Luz" + i, aspecto.gameObject));
			return aspecto;
		}

		/// <summary>
		/// What the level's script finds in the battle's interface: the advisors' dialogue (its taps move it
		/// on), the speech bubbles' anchors, the players' markers and the mana bar's mark (the two spell
		/// menus are the battle's own, EscenasBatalla's Acciones).
		/// </summary>
		private static void GameplayTutorial()
		{
			UIGeneral general = UIGeneral._instance;
			GameObject ui = general.transform.parent.gameObject;
			tk2dCamera camara2d = general.camara;
			UICamera camaraNGUI = ui.GetComponent<UICamera>();
			foreach (GameObject bocadillo in new[] { general.bocadilloIzquierda, general.bocadilloDerecha })
			{
				AnclaNGUI2dToolkitPosition ancla = bocadillo.AddComponent<AnclaNGUI2dToolkitPosition>();
				ancla.Camara2dToolkit = camara2d;
				ancla.CamaraNGUI = camaraNGUI;
			}

			DialogoTutorial(ui, camara2d, camaraNGUI);

			// The markers: the rival's mana and name (whose tween the level leaves at its end), the local's mana.
			GameObject marcadores2 = Nuevo("MarcadoresJugador2", ui);
			Nuevo("sprFavorDivino", marcadores2);
			Parado(Con<UISprite>("sprNombreJugador", marcadores2).gameObject.AddComponent<TweenPosition>());
			Nuevo("FavorDivino1", Nuevo("MarcadoresJugador1", ui));
		}

		/// <summary>
		/// The advisors' dialogue (UITutorial) in the battle's interface, for the scripts that talk through it (the
		/// tutorial's level, the defence editor's first entry): its taps PulsaAquiDerecha and PulsaAquiIzquierda move it
		/// on; its arrow keeps to the point it is given.
		/// </summary>
		private static void DialogoTutorial(GameObject ui, tk2dCamera camara2d, UICamera camaraNGUI)
		{
			GameObject panel = Nuevo("PanelTutorial", ui);
			panel.AddComponent<UIPanel>();
			UITutorial tutorial = Con<UITutorial>("UITutorial", panel, false);
			Campos(tutorial, "avatarIzquierda", "animacionAvatarIzquierda", "animacionBocadilloIzquierda", "expresionAvatarIzquierda",
				"animacionBocadilloIzquierdaCambio", "textoIzquierda", "avatarDerecha", "animacionAvatarDerecha", "animacionBocadilloDerecha",
				"expresionAvatarDerecha", "animacionBocadilloDerechaCambio", "textoDerecha", "flechaIndicadora", "animacionAparecer",
				"pulsaAquiDerecha", "pulsaAquiIzquierda", "Bufido");
			AnclaNGUI2dToolkitPosition flecha = tutorial.flechaIndicadora.AddComponent<AnclaNGUI2dToolkitPosition>();
			flecha.sprite = tutorial.flechaIndicadora.AddComponent<UISprite>();
			flecha.Camara2dToolkit = camara2d;
			flecha.CamaraNGUI = camaraNGUI;
			tutorial.pulsaAquiDerecha.name = "PulsaAquiDerecha";
			tutorial.pulsaAquiDerecha.AddComponent<UIEventTrigger>();
			tutorial.pulsaAquiIzquierda.name = "PulsaAquiIzquierda";
			tutorial.pulsaAquiIzquierda.AddComponent<UIEventTrigger>();
			tutorial.Bufido.AddComponent<UISprite>();
			Parado(tutorial.Bufido.AddComponent<TweenPosition>());
			Parado(tutorial.Bufido.AddComponent<TweenAlpha>());
			tutorial.gameObject.SetActive(true);
		}
	}
}
