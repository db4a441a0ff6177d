// Progress through the host's scenes, against a game server stand-in of each test's own: the rankings,
// claiming a mission and an achievement, the city tutorial, the options (music, linking an account) and
// the rating and feedback prompts; then the rules they rest on (the ranking's 60 s cache, a mission not
// yet complete, an achievement claimed once, the tutorial's step back).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using ServidorJuego;
using UnityEngine;
using Xunit;
using zaltanix.osiris;
using zaltanix.osiris.almacen;
using zaltanix.osiris.estadisticas;
using zaltanix.osiris.gestion;
using GameplayController = zaltanix.osiris.gameplay.GameplayController;

public class ProgresoTests : PruebaConServidor
{
	public ProgresoTests() : base("progreso")
	{
		// The daily streak's popup is another part's: the test's players have collected it today.
		var alIniciarSesion = (List<Action<Jugador, Dictionary<string, object>>>)typeof(Servidor)
			.GetField("alIniciarSesion", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(servidor);
		alIniciarSesion.Add((j, r) => r["racha_cobrada"] = "1");
	}

	/// <summary>
	/// A player logs in with the city loaded; a veteran has done the tutorial on this device.
	/// </summary>
	Sesion Entrar(string nombre, bool veterano = true)
	{
		Sesion sesion = Lanzar();
		// The tutorial's once-a-run flags, as a new process has them.
		foreach (string campo in new[] { "monedasRestadas", "monedasPremiumRestadas", "completarTutorialGameplay" })
			ReglasEstado.Poner(typeof(TutorialControlador), campo, false);
		ReglasEstado.Poner(typeof(Rankings), "instance", null);
		Esperar(sesion, () => GameObject.Find("InputNombre") != null, "la pantalla del nombre");
		// (The start-up of an unregistered device clears the flag before the name screen.)
		if (veterano)
		{
			TutorialControlador.TutorialAcabado = true;
			GeneralConfig.FechaUltimaEjecucion = DateTime.Now;
		}
		GeneralConfig.recibirGemasVueltaAlJuego = false;
		Ordenes(sesion, "type InputNombre " + nombre, "click Avatar2", "click BotonContinuar");
		Esperar(sesion, () => GeneralConfig.loginCompletado && InicializacionGestion.GetInstance() != null
			&& InicializacionGestion.GetInstance().WidgetsAdicionalesCargados && TutorialControlador.Instance != null, "el login");
		return sesion;
	}

	Jugador Registrado(string nick)
	{
		lock (servidor)
			return servidor.jugadores.Find(j => j.Nick == nick);
	}

	/// <summary>The names that the ranking's rows show, top down.</summary>
	static List<string> Filas()
	{
		return UnityEngine.Object.FindObjectsOfType<FichaRankingJugadores>()
			.Where(f => f.gameObject.activeInHierarchy)
			.OrderBy(f => int.Parse(f.textoPosicionRanking.text))
			.Select(f => f.textoNombre.text).ToList();
	}

	/// <summary>The mission in play is mission 1 (win a match, summon 10 units; 300 gold and 300 stone).</summary>
	static void MisionUno()
	{
		PlayerPrefs.SetInt("IndiceMision", 1);
		PlayerPrefsX.SetBool("PrimeraMision", false);
		typeof(Misiones).GetField("iniciado", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Misiones.GetInstance(), false);
		Misiones.GetInstance().Iniciar();
		Assert.Equal(1, Misiones.GetInstance().GetMisionActual().Id);
	}

	/// <summary>Ramses in his city with mission 1 in play, a match won and that many units summoned (as a battle reports them).</summary>
	Sesion MisionUnoEnJuego(int unidades)
	{
		Sesion sesion = Entrar("Ramses");
		Almacenes();
		MisionUno();
		Estadisticas.AddPartidaNormalGanada();
		for (int i = 0; i < unidades; i++)
			Estadisticas.AddUnidadInvocada();
		return sesion;
	}

	/// <summary>A gold and a stone store (level 1), so that the rewards fit.</summary>
	static void Almacenes()
	{
		foreach (int id in new[] { 6, 18 })
			AlmacenEdificios._GetEdificio(id).tier = 1;
	}

	[Fact]
	public void UnRankingMuestraALosJugadoresPorSuElo()
	{
		lock (servidor)
		{
			servidor.jugadores.Add(new Jugador { Id = "200001", Nick = "keops", Skin = "1", Elo = 1200, PaisRanking = servidor.Pais });
			servidor.jugadores.Add(new Jugador { Id = "200002", Nick = "kefren", Skin = "3", Elo = 300, PaisRanking = "EG" });
			servidor.jugadores.Add(new Jugador { Id = "200003", Nick = "micerino", Skin = "0", Elo = 700, PaisRanking = servidor.Pais });
		}
		Sesion sesion = Entrar("Ramses");
		Registrado("ramses").Elo = 500;
		Ordenes(sesion, "click BotonRanking");
		Esperar(sesion, () => Filas().Count == 4, "las filas del ranking");

		Assert.Equal(new[] { "keops", "micerino", "ramses", "kefren" }, Filas());
		Assert.Equal("3", Texto("textoPosicion"));
		// The country's ranking leaves out the player from another country.
		Ordenes(sesion, "click BotonRankingLOCAL");
		Esperar(sesion, () => Filas().Count == 3, "el ranking del pais");
		Assert.Equal(new[] { "keops", "micerino", "ramses" }, Filas());
		// The friends' ranking is built here, from the player's friends (none yet).
		int pedidos = Peticiones("rankings.php");
		Ordenes(sesion, "click BotonRankingAMIGOS", "frames 5");
		Assert.Equal(new[] { "ramses" }, Filas());
		Assert.Equal(pedidos, Peticiones("rankings.php"));
		Assert.Empty(sesion.Fallos);
	}

	// Within a minute a ranking already fetched is drawn again without asking the server.
	[Fact]
	public void UnRankingPedidoHaceMenosDeUnMinutoNoSeVuelveAPedir()
	{
		Sesion sesion = Entrar("Ramses");
		Ordenes(sesion, "click BotonRanking");
		Esperar(sesion, () => Filas().Count == 1, "el ranking");
		Ordenes(sesion, "click BotonRankingLOCAL", "frames 30");
		int pedidos = Peticiones("rankings.php");
		Ordenes(sesion, "click BotonRankingGLOBAL", "frames 30");

		Assert.Equal(pedidos, Peticiones("rankings.php"));
		Assert.Equal(PopupRanking.CategoriaRanking.GLOBAL, UnityEngine.Object.FindObjectOfType<PopupRanking>().CategoriaRankingActual);
		Assert.Equal(new[] { "ramses" }, Filas());
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void UnaMisionCumplidaSeCobraUnaVez()
	{
		Sesion sesion = MisionUnoEnJuego(10);
		int oro = Usuario.GetInstance().Monedas, oroServidor = Registrado("ramses").Oro, piedra = Registrado("ramses").Piedra;
		Ordenes(sesion, "click BotonMisiones", "click BotonCobrarMision");
		Esperar(sesion, () => Registrado("ramses").Oro == oroServidor + 300, "el cobro de la mision");

		Assert.Equal(piedra + 300, Registrado("ramses").Piedra);
		Assert.Equal(oro + 300, Usuario.GetInstance().Monedas);
		Assert.True(Misiones.MisionCobrada());
		Ordenes(sesion, "click BotonCobrarMision", "frames 60");
		Assert.Equal(oroServidor + 300, Registrado("ramses").Oro);
		Assert.Equal(oro + 300, Usuario.GetInstance().Monedas);
		Assert.Empty(sesion.Fallos);
	}

	// A claim that the server refuses once the player has left the city (for the campaign map) takes
	// the rewards back with the claimed flag, so that a second claim pays once.
	[Fact]
	public void UnCobroDeMisionRechazadoFueraDeLaCiudadDevuelveLaRecompensa()
	{
		Sesion sesion = MisionUnoEnJuego(10);
		int oro = Usuario.GetInstance().Monedas, piedra = Usuario.GetInstance().Piedras;
		Jugador jugador = Registrado("ramses");
		string id = jugador.Id;
		lock (servidor)
		{
			// The server holds the claim until the map is up, then knows no such player.
			Ordenes(sesion, "click BotonMisiones", "click BotonCobrarMision", "click BotonCampaign");
			Esperar(sesion, () => Application.loadedLevelName == "MapaCampaign", "el mapa de la campaña");
			jugador.Id = "0";
		}
		Esperar(sesion, () => !Misiones.MisionCobrada(), "el rechazo del cobro");
		lock (servidor)
			jugador.Id = id;

		Assert.Equal(oro, Usuario.GetInstance().Monedas);
		Assert.Equal(piedra, Usuario.GetInstance().Piedras);
	}

	// A mission with a goal left (nine units of ten) pays nothing.
	[Fact]
	public void UnaMisionSinAcabarNoSeCobra()
	{
		Sesion sesion = MisionUnoEnJuego(9);
		int oro = Registrado("ramses").Oro;
		Ordenes(sesion, "click BotonMisiones", "click BotonCobrarMision", "frames 60");

		Assert.False(Misiones.MisionCobrada());
		Assert.Equal(oro, Registrado("ramses").Oro);
		PopupMision popup = UnityEngine.Object.FindObjectOfType<PopupMision>();
		Assert.True(popup.oTicksObjectivos[0].activeSelf);
		Assert.False(popup.oTicksObjectivos[1].activeSelf);
		Assert.Equal(string.Format(Language.Get("MISION_UNITS_SUMMONED_IN_MATCH_DES", "MISIONES"), 10), popup.textosObjetivos[1].text);
		Assert.Contains("10", popup.textosObjetivos[1].text);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void UnLogroDesbloqueadoPorUnaEstadisticaSeCobra()
	{
		Sesion sesion = Entrar("Ramses");
		// A friend invited unlocks "Sociable" (the first wooden one, 1 gem).
		Estadisticas.AddAmigoInvitado();
		Logro sociable = AlmacenLogros.logros[0];
		Assert.True(sociable.completado);
		Assert.Equal(1, Logros.GetInstance().CalcularLogrosPorCobrar());
		int gemas = Usuario.GetInstance().MonedasPremium;
		Ordenes(sesion, "click BotonLogros", "click BotonCobrarLogro1");
		Esperar(sesion, () => Registrado("ramses").LogrosCobrados.Contains(0), "el cobro del logro");

		Assert.Equal(5 + 1, Registrado("ramses").Gemas);
		Assert.Equal(gemas + 1, Usuario.GetInstance().MonedasPremium);
		Assert.True(sociable.cobrado);
		Assert.Equal(0, Logros.GetInstance().CalcularLogrosPorCobrar());
		Assert.Empty(sesion.Fallos);
	}

	// A claimed achievement is not claimed again, in this session or (from the server's list) the next.
	[Fact]
	public void UnLogroCobradoNoSeVuelveACobrar()
	{
		Sesion sesion = Entrar("Ramses");
		Estadisticas.AddAmigoInvitado();
		Ordenes(sesion, "click BotonLogros", "click BotonCobrarLogro1");
		Esperar(sesion, () => Registrado("ramses").LogrosCobrados.Contains(0), "el cobro del logro");
		Assert.False(Logros.GetInstance().CobrarLogro(AlmacenLogros.logros[0]));
		sesion.Dispose();

		Sesion otra = Lanzar();
		Esperar(otra, () => GeneralConfig.loginCompletado, "el login de vuelta");
		Assert.True(AlmacenLogros.logros[0].cobrado);
		Assert.Equal(5 + 1, Registrado("ramses").Gemas);
		Assert.Empty(otra.Fallos);
	}

	// A city kept at level 5 or more has "reach level 5" complete at the run's first login, which reads
	// the level before it puts the buildings on screen.
	[Fact]
	public void UnaCiudadGuardadaDeNivelCincoTieneSuLogroAlPrimerLogin()
	{
		Entrar("Ramses").Dispose();
		lock (servidor)
		{
			Jugador ramses = Registrado("ramses");
			ramses.Edificio(0).Tier = 6;  // the town centre
			ramses.Edificio(6).Tier = ramses.Edificio(18).Tier = 1;  // the stores that take the reward
		}
		Sesion sesion = Lanzar();
		Esperar(sesion, () => GeneralConfig.loginCompletado && InicializacionGestion.GetInstance() != null
			&& InicializacionGestion.GetInstance().WidgetsAdicionalesCargados, "el login de vuelta");
		Ordenes(sesion, "click BotonLogros", "click BotonCobrarLogro13");
		Esperar(sesion, () => Registrado("ramses").LogrosCobrados.Contains(60), "el cobro del logro de nivel");
	}

	// The badges go by tier: each tier's button counts its achievements to claim and shows them; one not
	// yet reached (a bronze one: five friends, one invited) shows its progress and claims nothing.
	[Fact]
	public void LosLogrosSeMuestranPorTier()
	{
		Sesion sesion = Entrar("Ramses");
		Estadisticas.AddAmigoInvitado();
		Ordenes(sesion, "click BotonLogros", "frames 5");
		PopupLogros popup = UnityEngine.Object.FindObjectOfType<PopupLogros>();
		Func<Logro.TipoTier, int> delTier = t => AlmacenLogros.logros.Count(l => l.Tier == t);
		Func<int> mostrados = () => popup.widgetsLogros.Count(w => w.gameObject.activeSelf);
		Assert.Equal("1", popup.botonesTierLogro[(int)Logro.TipoTier.MADERA].textoNotificaciones.text);
		Assert.True(popup.botonesTierLogro[(int)Logro.TipoTier.MADERA].oIconoNotificaciones.activeSelf);
		Assert.False(popup.botonesTierLogro[(int)Logro.TipoTier.BRONCE].oIconoNotificaciones.activeSelf);
		Assert.Equal(delTier(Logro.TipoTier.MADERA), mostrados());

		Ordenes(sesion, "click BotonTierLogroBRONCE", "frames 5");
		Assert.Equal(delTier(Logro.TipoTier.BRONCE), mostrados());
		Assert.Equal(Language.Get("LOGRO_1_TITLE", "LOGROS").ToUpper(), popup.widgetsLogros[0].textoNombre.text);
		Assert.False(popup.widgetsLogros[0].tweenScaleBotonCobrar.gameObject.activeSelf);
		Assert.Equal(0.2f, popup.widgetsLogros[0].barraProgreso.value, 4);
		popup.widgetsLogros[0].Cobrar();
		Ordenes(sesion, "frames 30");
		Assert.Empty(Registrado("ramses").LogrosCobrados);
		Assert.False(AlmacenLogros.logros[1].cobrado);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void LaMusicaApagadaSigueApagadaAlVolver()
	{
		Sesion sesion = Entrar("Ramses");
		Ordenes(sesion, "click BotonAjustes", "click BotonMusica");
		Assert.False(GeneralConfig.MusicaHabilitada);
		Assert.True(GameObject.Find("oIconoDesconectadoMusica").activeSelf);
		sesion.Dispose();

		Sesion otra = Lanzar();
		Esperar(otra, () => GeneralConfig.loginCompletado && InicializacionGestion.GetInstance() != null
			&& InicializacionGestion.GetInstance().WidgetsAdicionalesCargados, "el login de vuelta");
		Assert.False(GeneralConfig.MusicaHabilitada);
		Ordenes(otra, "click BotonAjustes");
		Assert.True(GameObject.Find("oIconoDesconectadoMusica").activeSelf);
		Ordenes(otra, "click BotonMusica");
		Assert.True(GeneralConfig.MusicaHabilitada);
		Assert.Empty(otra.Fallos);
	}

	[Fact]
	public void EnlazarUnaCuentaSinSesionNoEnlazaNada()
	{
		Sesion sesion = Entrar("Ramses");
		Ordenes(sesion, "click BotonAjustes", "click PopupOpciones/oContenedor/oBotonFacebook", "click BotonConectarFacebook");
		string error = Language.Get("GS_LINK_ACCOUNT_ERROR_MESSAGE", "GESTION");
		Esperar(sesion, () => Texto("PopupEspera/oContenedor/textoExplicacion") == error, "el error de enlazar");

		Assert.Equal(0, Peticiones("link_check.php") + Peticiones("link_add.php"));
		Assert.Empty(Registrado("ramses").Enlaces);
		Assert.False(GameConfig.GetUsuarioLocalData().ConectadoConFacebook());
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void ValorarElJuegoLoRegistra()
	{
		// A later session of the app: the first of each run never asks.
		ReglasEstado.Poner(typeof(PopupValorarJuego), "sesionNueva", false);
		EventosAnalitica.Registrados.Clear();
		Sesion sesion = Entrar("Ramses");
		Ordenes(sesion, "click BotonValorarSi", "frames 30");

		Assert.Contains(EventosAnalitica.Registrados, e => e.Evento == "GEN1_RATEO_JUEGO");
		// On this platform (standalone) the game opens no store page.
		Assert.Empty(Motor.UrlsAbiertas);
		Assert.False(UnityEngine.Object.FindObjectOfType<PopupValorarJuego>().EstaMostrandose);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void QuienNoValoraElJuegoPuedeEscribirAlEstudio()
	{
		ReglasEstado.Poner(typeof(PopupValorarJuego), "sesionNueva", false);
		EtceteraAndroid.CorreosAbiertos.Clear();
		Sesion sesion = Entrar("Ramses");
		Ordenes(sesion, "click BotonValorarNo", "click BotonEnviarFeedback");
		Esperar(sesion, () => EtceteraAndroid.CorreosAbiertos.Count > 0, "el correo");

		Assert.Equal("contact@studio.example", Assert.Single(EtceteraAndroid.CorreosAbiertos));
		Assert.Empty(sesion.Fallos);
	}

	/// <summary>
	/// A new player's first login walks the tutorial to its end: its dialogue (0 to 3), the three towers
	/// (4 to 12), the gate and the defeat (13 to 16), its battle (17), won with an archers' tower; back in
	/// the city the gold mine and store, the stone mine and store (each rush asks billing for the gems the
	/// tutorial holds, unpaid, so each build runs its time), the gold collected (37), the barracks and its
	/// first unit's research (42 to 50), the arena's, campaign's and chat's buttons (54 to 56) and the end.
	/// </summary>
	[Fact]
	public void ElTutorialLlevaDesdeElPrimerLoginHastaSuFinal()
	{
		GeneralConfig.enTutorialCampaign = false;
		EventosAnalitica.Registrados.Clear();
		Sesion sesion = Entrar("Ramses", false);
		Esperar(sesion, () => TutorialControlador.PasoTutorial == 0, "el primer paso");
		Assert.Equal(0, Usuario.GetInstance().MonedasPremium);
		Ordenes(sesion, "frames 150", "click PulsaAquiDerecha", "click PulsaAquiDerecha", "click PulsaAquiDerecha", "click PulsaAquiDerecha");
		Assert.Equal(4, TutorialControlador.PasoTutorial);
		const string MEJORAR = "PopupEdificio/ContenedorPopupMovil/5Mejorar/BotonMejorar", TERMINAR = "PopupEdificio/ContenedorPopupMovil/4EnConstruccion/BotonTerminar";
		foreach (string torre in new[] { "_TorreArquera", "_TorreMagia", "_TorreCuartel" })
		{
			int paso = TutorialControlador.PasoTutorial;
			Paso(sesion, paso + 1, "frames 45", "click " + torre);
			Paso(sesion, paso + 2, "frames 45", "click " + MEJORAR);
			// The build takes its 5 seconds and its end moves the tutorial on.
			Esperar(sesion, () => TutorialControlador.PasoTutorial >= paso + 3, "el final de " + torre);
		}
		Esperar(sesion, () => Application.loadedLevelName == "Gameplay" && GameplayController.Comenzado, "la batalla del tutorial");
		Assert.Equal(17, TutorialControlador.PasoTutorial);
		Assert.True(GeneralConfig.enTutorialCampaign);
		Assert.Equal(GeneralConfig.NIVELES_CAMPAIGN[0][0], CondicionesPartida.GetInstance().EscenaNivel);

		// The level's script (ScriptTutorial1) leads it: its dialogue, four towers, the farm's prayers, the meteors.
		Ordenes(sesion, BATALLA_TUTORIAL);
		Esperar(sesion, () => GeneralConfig.TutorialGameplay0Acabado, "la batalla ganada");
		Paso(sesion, 18, "click BotonVolverMenu");
		Paso(sesion, 22, "click PulsaAquiDerecha", "click PulsaAquiDerecha", "click PulsaAquiDerecha", "click PulsaAquiDerecha");
		foreach (string edificio in new[] { "_MinaOro1", "_AlmacenOro1", "_MinaPiedra1", "_AlmacenPiedra1" })
		{
			int paso = TutorialControlador.PasoTutorial;
			Paso(sesion, paso + 1, "frames 60", "click " + edificio);
			Paso(sesion, paso + 2, "frames 45", "click " + MEJORAR);
			Paso(sesion, paso + 3, "frames 30", "click " + TERMINAR);
			// After the gold mine a tap goes on; after the store, its own tap.
			if (edificio == "_MinaOro1")
				Paso(sesion, 26, "click PulsaAquiDerecha");
			else if (edificio == "_AlmacenOro1")
				Paso(sesion, 30, "frames 30", "click _AlmacenOro1");
		}
		// The gold mine's 30 seconds, then its collection.
		Esperar(sesion, () => TutorialControlador.PasoTutorial == 37, "la mina de oro construida");
		Paso(sesion, 38, "frames 30", "click _MinaOro1/RecoleccionRecursos/_SpriteRecoger");
		Paso(sesion, 42, "click PulsaAquiDerecha", "click PulsaAquiDerecha", "click PulsaAquiDerecha", "click PulsaAquiDerecha");
		Paso(sesion, 43, "frames 60", "click _Cuartel");
		Paso(sesion, 44, "frames 45", "click PopupEdificioSimple/ContenedorPopupMovil/5Mejorar/BotonMejorar");
		Paso(sesion, 45, "frames 30", "click PopupEdificioSimple/ContenedorPopupMovil/4EnConstruccion/BotonTerminar");
		Esperar(sesion, () => AlmacenEdificios._GetEdificio(8).tier == 1, "el cuartel construido");
		Paso(sesion, 46, "frames 30", "click _Cuartel");
		Paso(sesion, 47, "frames 45", "click PopupCuartel/ContenedorPopupMovil/5Unidades/GridUnidades/1WidgetUnidad");
		Paso(sesion, 48, "frames 45", "click PopupUnidad/ContenedorPopupMovil/5Mejorar/BotonMejorar");
		Paso(sesion, 50, "frames 45", "click PopupCuartel/ContenedorPopupMovil/WidgetDatosGenerales/BotonCerrar");
		Paso(sesion, 52, "frames 30", "click PulsaAquiDerecha");
		Paso(sesion, 54, "frames 30", "click PulsaAquiIzquierda", "frames 30", "click PulsaAquiIzquierda");
		Paso(sesion, 57, "frames 30", "click tweenBotonArena", "frames 30", "click BotonCampaign", "frames 30", "click tweenBotonChat");
		Ordenes(sesion, "frames 30", "click PulsaAquiIzquierda", "frames 30", "click PulsaAquiIzquierda");
		Esperar(sesion, () => TutorialControlador.TutorialAcabado, "el final del tutorial");

		Assert.False(TutorialControlador.Instance.EstaMostrandose);
		foreach (int id in new[] { 11, 12, 15, 3, 6, 16, 18, 8 })
			Assert.Equal(1, Registrado("ramses").Edificio(id).Tier);
		Assert.Equal(1, Registrado("ramses").Mejora(AlmacenMejoras.ID_ESCARABAJO).Tier);
		Assert.True(Registrado("ramses").Puntuaciones.ContainsKey("1_1"));
		Assert.Contains(EventosAnalitica.Registrados, e => e.Evento == "GEN2_TUTORIAL_COMPLETADO");
		// The five gems taken at its start come back at step 57.
		Esperar(sesion, () => Usuario.GetInstance().MonedasPremium == 5, "las gemas del tutorial");
		Assert.Empty(sesion.Fallos);
	}

	/// <summary>The tutorial's battle as a player plays it (README).</summary>
	static readonly string[] BATALLA_TUTORIAL = {
		"frames 450", "click PulsaAquiDerecha", "frames 60", "click PulsaAquiDerecha", "frames 60",
		"click PulsaAquiDerecha", "frames 90", "click Torre1", "frames 15", "click BotonTorre0",
		"click BotonTorre0", "frames 400", "click PulsaAquiDerecha", "frames 30", "click PulsaAquiDerecha",
		"frames 30", "click PulsaAquiDerecha", "frames 60", "click Torre2", "frames 15", "click BotonTorre1",
		"click BotonTorre1", "frames 450", "click PulsaAquiDerecha", "frames 30", "click PulsaAquiDerecha",
		"frames 90", "click Torre3", "frames 15", "click BotonTorre3", "click BotonTorre3", "frames 120",
		"click Torre3/_SpriteRecoger", "frames 30", "click PulsaAquiDerecha", "frames 650",
		"click Torre3/_SpriteRecoger", "click TorreSegundaArquera", "frames 15", "click BotonTorre0",
		"click BotonTorre0", "frames 360", "frames 420", "click Torre3/_SpriteRecoger", "click Torre4",
		"frames 15", "click BotonTorre4", "click BotonTorre4", "frames 60", "click PulsaAquiDerecha",
		"frames 30", "click PulsaAquiDerecha", "frames 1800", "click PulsaAquiDerecha", "frames 30",
		"click PulsaAquiDerecha", "frames 45", "click BotonHechizosDefensa", "frames 15",
		"click BotonHechizoDefensa4", "click BotonHechizoDefensa4", "frames 15", "click FullClick", "frames 15",
		"click PulsaAquiDerecha", "frames 30", "click PulsaAquiDerecha", "frames 30", "click PulsaAquiDerecha",
		"frames 30", "click PulsaAquiDerecha", "frames 90"
	};

	/// <summary>The orders, then until the tutorial is at that step (or past it, when it goes on by itself).</summary>
	void Paso(Sesion sesion, int paso, params string[] ordenes)
	{
		Ordenes(sesion, ordenes);
		Esperar(sesion, () => TutorialControlador.PasoTutorial >= paso, "el paso " + paso);
	}

	// Going back replays the step before (3 back to 2), and the next tap goes on from there.
	[Fact]
	public void ElTutorialRetrocedeUnPaso()
	{
		Sesion sesion = Entrar("Ramses", false);
		Esperar(sesion, () => TutorialControlador.PasoTutorial == 0, "el primer paso");
		Ordenes(sesion, "click PulsaAquiDerecha", "click PulsaAquiDerecha", "click PulsaAquiDerecha");
		TutorialControlador.Instance.Retroceder();
		Assert.Equal(2, TutorialControlador.PasoTutorial);
		Ordenes(sesion, "frames 5");
		Assert.Equal("GS_TUTORIAL_A_TEXT_2", Texto("textoIzquierda"));
		Ordenes(sesion, "click PulsaAquiDerecha");
		Assert.Equal(3, TutorialControlador.PasoTutorial);
		Assert.Empty(sesion.Fallos);
	}
}
