// Raids through the host's scenes against a game server stand-in of each test's own: defences edited
// and saved come back in the next matchmaking; a raid whose moves are recorded is saved in the
// defender's log, its replay makes the same moves and its revenge raids the raider; a raid with nobody
// to raid. Then the server's raid rules (loot by result, the shield after a raid, no rival in
// matchmaking) and a recording with an unknown command. The city's part is stood in for by
// the raid building's and a gold store's tier, set as a login from a built city would leave them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using Host;
using ServidorJuego;
using UnityEngine;
using Xunit;
using zaltanix.osiris;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gameplay;
using zaltanix.osiris.gestion;
using JugadorControlador = zaltanix.osiris.gameplay.JugadorControlador;

public class SaqueosTests : PruebaConServidor
{
	readonly List<string> carpetas = new List<string>();

	public SaqueosTests() : base("saqueos", fallosCortan: true) { }

	public override void Dispose()
	{
		base.Dispose();
		Time.timeScale = 1f;
		foreach (string c in carpetas)
			Directory.Delete(c, true);
	}

	protected override string Estado()
	{
		return " (" + GameObject.FindGameObjectsWithTag("UNIDAD").Length + " unidades, oro " + (GameplayController._instance != null ? GameplayController._instance.jugadorLocal.modelo.oro : -1) + ")";
	}

	/// <summary>
	/// A player on a device of his own (a PlayerPrefs folder), in the city, past its tutorial, with the
	/// raid building, a gold store and the archers' tower built (tier 1) and three lives. A name given registers him first (the server then
	/// knows him, so the next start skips the tutorial). The defence editor's own tutorial is seen unless told.
	/// </summary>
	Sesion Entrar(string carpeta, string nombre = null, bool tutorialEditorVisto = true)
	{
		if (nombre != null)
		{
			Sesion registro = Lanzar(carpeta, false);
			Registrar(registro, nombre);
			Esperar(registro, () => GeneralConfig.loginCompletado, "el registro");
			lock (servidor)
				servidor.jugadores.Find(j => j.Nick == nombre.ToLowerInvariant()).Vidas = 3;
		}
		PlayerPrefs.Carpeta = carpeta;
		PlayerPrefsX.SetBool("Gestion_TutorialAcabado", true);
		if (tutorialEditorVisto)
			PlayerPrefs.SetInt("tutorial_editor_saqueos", 1);
		Sesion sesion = Lanzar(carpeta, true);
		Esperar(sesion, () => GeneralConfig.loginCompletado && UnityEngine.Object.FindObjectOfType<PopupEdificioSaqueos>() != null
			&& !WidgetCargando.GetInstance().CargandoEscena, "el login");
		return sesion;
	}

	/// <summary>A start of the app on that device: the game's statics as a new process has them.</summary>
	Sesion Lanzar(string carpeta, bool ciudad)
	{
		if (sesiones.Count > 0)
			sesiones[sesiones.Count - 1].Dispose();
		return Abrir(carpeta, () =>
		{
			GeneralConfig.recibirGemasVueltaAlJuego = false;
			AlmacenEdificios._GetEdificio(AlmacenEdificios.ID_EDIFICIO_SAQUEOS).tier = 1;
			AlmacenEdificios._GetEdificio(AlmacenEdificios.ID_ALMACEN_ORO_1).tier = 1;
			// The archers' tower, which the city's tutorial builds (so not before it).
			if (ciudad)
				AlmacenEdificios._GetEdificio(AlmacenEdificios.ID_TORRE_FLECHAS).tier = 1;
		});
	}

	string Carpeta()
	{
		string c = Directory.CreateTempSubdirectory("saqueos-").FullName;
		carpetas.Add(c);
		return c;
	}

	TorreControlador Hueco(int n)
	{
		return GameObject.Find("Torre" + n).GetComponent<TorreControlador>();
	}

	/// <summary>
	/// The defender saves his defences in the editor: Torre1 a first archers' tower (model 10), the rest empty.
	/// On his first entry the editor's tutorial comes first, its eight lines each moved on by a tap.
	/// </summary>
	void GuardarDefensas(Sesion sesion, int toquesTutorial = 0)
	{
		UnityEngine.Object.FindObjectOfType<PopupEdificioSaqueos>().MostrarDefensas();
		for (int i = 0; i < toquesTutorial; i++)
			Assert.True(sesion.Ejecutar("click PulsaAquiDerecha"));
		Esperar(sesion, () => GameObject.Find("UIEditar") != null && GameplayController.Comenzado, "el editor de defensas");
		// The slot's tower menu: its first button shows the archers' tower, a second click builds it.
		Assert.True(sesion.Ejecutar("click Torre1"));
		UICamera.Notify(GameObject.Find("BotonTorre0"), "OnClick", null);
		UICamera.Notify(GameObject.Find("BotonTorre0"), "OnClick", null);
		Assert.Equal(10, Hueco(1).modelo.id);
		Assert.True(sesion.Ejecutar("click BotonCerrarEditor"));
		Assert.True(sesion.Ejecutar("click BotonGuardarDefensas"));
		Esperar(sesion, () => Application.loadedLevelName == "Management" && !WidgetCargando.GetInstance().CargandoEscena, "la vuelta a la ciudad");
	}

	[Fact]
	public void UnDefensorNuevoRecorreElTutorialDelEditorYGuardaSusDefensas()
	{
		Sesion defensor = Entrar(Carpeta(), "Ramses", false);
		GuardarDefensas(defensor, 8);
		Assert.Equal(1, PlayerPrefs.GetInt("tutorial_editor_saqueos", 0));
		Assert.Equal("1,10", servidor.jugadores[0].Defensas);
		Assert.Empty(defensor.Fallos);
	}

	[Fact]
	public void LasDefensasGuardadasVuelvenEnElSiguienteEmparejamiento()
	{
		Sesion defensor = Entrar(Carpeta(), "Ramses");
		GuardarDefensas(defensor);
		Assert.Equal("1,10", Usuario.GetInstance().Defensas);
		Assert.Equal("1,10", servidor.jugadores[0].Defensas);
		// His city as the server keeps it: the town centre at tier 3, a level a tier (city level 4).
		lock (servidor)
			servidor.jugadores[0].Edificio(0).Tier = 3;

		Sesion atacante = Entrar(Carpeta(), "Nefertiti");
		UnityEngine.Object.FindObjectOfType<PopupEdificioSaqueos>().Saquear();
		Esperar(atacante, () => Application.loadedLevelName == "Gameplay" && GameplayController.Comenzado, "el saqueo");
		Assert.Equal("ramses", CondicionesPartida.GetInstance().JugadorRival.Nick);
		Assert.Equal("1,10", CondicionesPartida.GetInstance().JugadorRival.Defensas);
		Assert.Equal(4, CondicionesPartida.GetInstance().JugadorRival.NivelCiudad);
		Assert.Equal(10, Hueco(1).modelo.id);
		Assert.Equal(GameplayController._instance.jugadorRival, Hueco(1).owner);
		// The empty slots are hidden in the attack.
		Assert.Null(GameObject.Find("Torre2"));
		Assert.Empty(atacante.Fallos);
	}

	/// <summary>The units on the field, by name ("ud_0_N"), with their model and lane, as they show.</summary>
	static void Unidades(SortedDictionary<string, string> vistas)
	{
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("UNIDAD"))
		{
			UnidadControlador uc = go.GetComponent<UnidadControlador>();
			if (go.name.StartsWith("ud_0_") && !vistas.ContainsKey(go.name))
				vistas[go.name] = uc.getModelo().ID + "/" + uc.getModelo().carril;
		}
	}

	[Fact]
	public void UnSaqueoGrabadoSeGuardaYSuRepeticionHaceLosMismosMovimientos()
	{
		string carpetaDefensor = Carpeta();
		GuardarDefensas(Entrar(carpetaDefensor, "Ramses"));
		Jugador ramses = servidor.jugadores[0];

		// The raid: two units of the barracks' first row, sent from the unit menu (a click shows
		// the unit, a second sends it); then the raider leaves.
		Sesion atacante = Entrar(Carpeta(), "Nefertiti");
		Jugador nefertiti = servidor.jugadores[1];
		int oroDefensor = ramses.Oro, oroAtacante = nefertiti.Oro;
		UnityEngine.Object.FindObjectOfType<PopupEdificioSaqueos>().Saquear();
		Esperar(atacante, () => Application.loadedLevelName == "Gameplay" && GameplayController.Comenzado, "el saqueo");
		BotonCrearUnidad boton = UnityEngine.Object.FindObjectOfType<BotonCrearUnidad>();
		Assert.True(atacante.Ejecutar("frames 10"));
		Assert.True(atacante.Ejecutar("click " + boton.name));
		Assert.True(atacante.Ejecutar("click " + boton.name));
		Assert.True(atacante.Ejecutar("frames 15"));
		Assert.True(atacante.Ejecutar("click " + boton.name));
		SortedDictionary<string, string> enSaqueo = new SortedDictionary<string, string>();
		Esperar(atacante, () => { Unidades(enSaqueo); return enSaqueo.Count == 2 && GameObject.FindGameObjectsWithTag("UNIDAD").Length == 0; }, "que las unidades acaben", 900);
		// The loot flies to its counter.
		Assert.True(atacante.Ejecutar("frames 60"));
		Assert.True(atacante.Ejecutar("click BotonSalirSaqueo"));
		Esperar(atacante, () => ramses.RegistroSaqueos.Count == 1, "el resultado guardado");

		// The results: no video to see (the ad stand-in has none), so the loot's summary at once, and no extra.
		UIResultado resultado = UIGeneral._instance.uiResultado;
		Esperar(atacante, () => resultado.labelSaqueo[0].text == UIGeneral._instance.saqueoOro.ToString(), "el resumen del saqueo", 450);
		Assert.Equal(3, Peticiones("saqueos_actions.php"));  // the defences, the search and the result
		// The defender loses what was taken; the raider gains what his store holds of it.
		RegistroSaqueo registro = ramses.RegistroSaqueos[0];
		Assert.Equal(nefertiti.Id, registro.IdAtacante);
		Assert.True(registro.Oro > 0);
		Assert.Equal(oroDefensor - registro.Oro, ramses.Oro);
		Assert.Equal(oroAtacante + UIGeneral._instance.saqueoOro, nefertiti.Oro);
		Assert.True(UIGeneral._instance.saqueoOro > 0);
		Assert.Contains(",1," + boton.idUnidad + ",", registro.Eventos);

		// The defender's next start: the raid in his log, and its replay.
		Sesion defensor = Entrar(carpetaDefensor);
		Assert.Single(Usuario.GetInstance().GetRegistroSaqueos());
		// Shielded for a day since the raid: the countdown beside the resources shows it.
		BotonAyudaEscudoSaqueos escudo = UnityEngine.Object.FindObjectOfType<BotonAyudaEscudoSaqueos>();
		Esperar(defensor, () => escudo.oContenedor.activeSelf, "el escudo");
		Assert.Equal("1d", escudo.textoTiempo.text);
		Assert.True(defensor.Ejecutar("click tweenBotonRegistroDefensa"));
		FichaSaqueo ficha = UnityEngine.Object.FindObjectOfType<FichaSaqueo>();
		Assert.Equal("nefertiti", ficha.textoNombre.text);
		Assert.Equal(registro.Oro.ToString(), ficha.textoMonedas.text);
		Assert.True(defensor.Ejecutar("click BotonRepeticion"));
		SortedDictionary<string, string> enReplay = new SortedDictionary<string, string>();
		Esperar(defensor, () => { if (Application.loadedLevelName == "Gameplay") Unidades(enReplay); return SaqueoPlayer.finalizado && enReplay.Count == 2; }, "la repeticion");
		Assert.Equal(enSaqueo, enReplay);
		Assert.Equal(10, Hueco(1).modelo.id);

		// Back in the city, the same row's revenge raids the raider.
		Assert.True(defensor.Ejecutar("click BotonSalirReplay"));
		Esperar(defensor, () => Application.loadedLevelName == "Management" && !WidgetCargando.GetInstance().CargandoEscena, "la vuelta a la ciudad");
		Assert.True(defensor.Ejecutar("click tweenBotonRegistroDefensa"));
		Assert.True(defensor.Ejecutar("click BotonVenganza"));
		Esperar(defensor, () => Application.loadedLevelName == "Gameplay" && GameplayController.Comenzado, "la venganza");
		Assert.Equal(CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO, CondicionesPartida.GetInstance().TipoPartida);
		Assert.Equal(nefertiti.Id, CondicionesPartida.GetInstance().JugadorRival.Id);
		Assert.Empty(defensor.Fallos);
	}

	[Fact]
	public void UnSaqueoQueSeLlevaLaPiedraGana()
	{
		Entrar(Carpeta(), "Ramses");
		Jugador ramses = servidor.jugadores[0];
		// Mostly stone: the stone building holds 66% of what can be taken (a fifth of each), past the 50% that wins.
		// His defences as GuardarDefensas saves them (one archers' tower).
		lock (servidor)
		{
			ramses.Oro = 100;
			ramses.Piedra = 1000;
			ramses.Defensas = "1,10";
		}
		Sesion atacante = Entrar(Carpeta(), "Nefertiti");
		UnityEngine.Object.FindObjectOfType<PopupEdificioSaqueos>().Saquear();
		Esperar(atacante, () => Application.loadedLevelName == "Gameplay" && GameplayController.Comenzado, "el saqueo");
		// The stone building's portal, then units (the tower stops some) until its three hits are taken.
		Assert.True(atacante.Ejecutar("click PortalPiedra/Aspecto"));
		string boton = UnityEngine.Object.FindObjectOfType<BotonCrearUnidad>().name;
		ScriptSaqueos script = UnityEngine.Object.FindObjectOfType<ScriptSaqueos>();
		Assert.True(atacante.Ejecutar("click " + boton));
		Func<bool> ganado = () => int.Parse(script.uiSaqueoRealizado.text.TrimEnd('%')) >= 50;
		for (int i = 0; i < 20 && !ganado(); i++)
		{
			Assert.True(atacante.Ejecutar("click " + boton));
			Assert.True(atacante.Ejecutar("frames 30"));
		}
		Esperar(atacante, ganado, "la piedra saqueada", 600);
		Assert.True(atacante.Ejecutar("click BotonSalirSaqueo"));
		Esperar(atacante, () => ramses.RegistroSaqueos.Count == 1, "el resultado guardado");
		// The raid's requests go out as their own type, not as analytics (BI).
		Assert.Contains("PETICIONWEB (SAQUEOS) OK", salida.ToString());
		Assert.Equal(132, ramses.RegistroSaqueos[0].Piedra);
		Assert.True(ramses.RegistroSaqueos[0].Victoria);
		Assert.Equal(1, servidor.jugadores[1].GanadasSaqueo);
	}

	[Fact]
	public void SinRivalQueSaquearElBuscadorLoDice()
	{
		Sesion sesion = Entrar(Carpeta(), "Ramses");
		UnityEngine.Object.FindObjectOfType<PopupEdificioSaqueos>().Saquear();
		string error = Language.Get("GS_OPPONENT_NOT_FOUND_POPUP_TITLE", "GESTION");
		Esperar(sesion, () => GameObject.Find("PopupEspera/oContenedor/textoExplicacion") != null
			&& GameObject.Find("PopupEspera/oContenedor/textoExplicacion").GetComponent<UILabel>().text == error, "el aviso de que no hay rival");
		Assert.Equal("Management", Application.loadedLevelName);
		Assert.Equal(1, Peticiones("saqueos_actions.php"));
	}
}

/// <summary>
/// The raid rules of the server stand-in (saqueos_actions.php, signed as the client signs) and of the
/// replay's player.
/// </summary>
public class ReglasSaqueosTests : IDisposable
{
	readonly Servidor servidor = new Servidor().Iniciar();
	readonly Jugador defensor = new Jugador { Id = "100001", Nick = "ramses", Skin = "1", Oro = 100, Piedra = 50 };
	readonly Jugador atacante = new Jugador { Id = "100002", Nick = "nefertiti", Skin = "2", Oro = 10, Piedra = 0 };

	public ReglasSaqueosTests()
	{
		servidor.jugadores.Add(defensor);
		servidor.jugadores.Add(atacante);
	}

	public void Dispose()
	{
		servidor.Dispose();
	}

	JsonElement Pedir(string script, Dictionary<string, string> parametros)
	{
		string datos = JsonSerializer.Serialize(parametros);
		using (HttpClient cliente = new HttpClient())
		{
			FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string> { { "data", datos }, { "data2", Servidor.Firmar(datos) } });
			return JsonDocument.Parse(cliente.PostAsync(servidor.Direccion + script, form).Result.Content.ReadAsStringAsync().Result).RootElement;
		}
	}

	JsonElement Saqueo(Jugador j, PeticionSaqueos.PETICION_SAQUEOS_ACCION accion, params string[] pares)
	{
		Dictionary<string, string> p = new Dictionary<string, string> { { "id_user", j.Id }, { "action", ((int)accion).ToString() } };
		for (int i = 0; i < pares.Length; i += 2)
			p[pares[i]] = pares[i + 1];
		return Pedir("saqueos_actions.php", p);
	}

	JsonElement Resultado(string oro, string oroSumar, string victoria = "1")
	{
		return Saqueo(atacante, PeticionSaqueos.PETICION_SAQUEOS_ACCION.SAVE_RESULT, "rival_id", defensor.Id, "oro", oro, "piedra", "0",
			"oroSaqueadorSumar", oroSumar, "piedraSaqueadorSumar", "0", "victoria", victoria, "slot", "0", "eventos", "0.1;0,9,1+10",
			"porcentajeSaqueo", "60", "segundosSaqueo", "12", "skinRival", atacante.Skin);
	}

	[Theory]
	// What was taken leaves the defender; the raider gains what his store holds of it.
	[InlineData(100, "20", "20", "1", 80, 30)]
	[InlineData(100, "20", "5", "1", 80, 15)]
	// Never more than the defender has.
	[InlineData(10, "20", "20", "0", 0, 20)]
	// More credited than taken, or a negative amount, is refused and nothing moves.
	[InlineData(100, "20", "30", "1", 100, 10)]
	[InlineData(100, "-5", "0", "1", 100, 10)]
	public void ElBotinPasaSegunElResultado(int oroDefensor, string oro, string oroSumar, string victoria, int oroDefensorDespues, int oroAtacanteDespues)
	{
		defensor.Oro = oroDefensor;
		JsonElement r = Resultado(oro, oroSumar, victoria);
		Assert.Equal(oroDefensorDespues, defensor.Oro);
		Assert.Equal(oroAtacanteDespues, atacante.Oro);
		bool aceptado = oroDefensorDespues != oroDefensor;
		Assert.Equal(aceptado ? "1" : "2", r.GetProperty("resultado").GetString());
		Assert.Equal(aceptado ? 1 : 0, defensor.RegistroSaqueos.Count);
		if (aceptado)
		{
			string[] partes = defensor.RegistroSaqueos[0].Texto().Split('_');
			Assert.Equal(new[] { "0", atacante.Id, atacante.Nick, "1", (oroDefensor - oroDefensorDespues).ToString(), "0", victoria, "0.1;0,9,1+10" }, partes[..8]);
			Assert.Equal(victoria == "1" ? 1 : 0, atacante.GanadasSaqueo);
			Assert.Equal(1, atacante.JugadasSaqueo);
		}
	}

	[Fact]
	public void TrasUnSaqueoElDefensorQuedaEscudadoUnDia()
	{
		Jugador tercero = new Jugador { Id = "100003", Nick = "keops", Skin = "0" };
		servidor.jugadores.Add(tercero);
		Assert.Equal(defensor.Id, Saqueo(tercero, PeticionSaqueos.PETICION_SAQUEOS_ACCION.MATCHMAKING).GetProperty("rival_id").GetString());
		DateTime antes = DateTime.Now;
		Resultado("20", "20");
		Assert.InRange(defensor.FechaEscudo, antes.AddSeconds(-1), DateTime.Now);

		// The login gives the shield's start and the raid in the defence log.
		JsonElement login = Pedir("inicializacion.php", new Dictionary<string, string> { { "id_user", defensor.Id } });
		Assert.Equal(defensor.FechaEscudo.ToString(GameConfig.FORMAT_DATETIME, CultureInfo.InvariantCulture), login.GetProperty("fecha_escudo").GetString());
		Assert.Equal(defensor.RegistroSaqueos[0].Texto(), login.GetProperty("saqueo_0").GetString());

		// Shielded, he is not offered (the raider is); a day later he is again.
		Assert.Equal(atacante.Id, Saqueo(tercero, PeticionSaqueos.PETICION_SAQUEOS_ACCION.MATCHMAKING).GetProperty("rival_id").GetString());
		Assert.Equal("NO_RIVAL", Saqueo(tercero, PeticionSaqueos.PETICION_SAQUEOS_ACCION.MATCHMAKING, "rival_id_forzado", defensor.Id).GetProperty("mensaje").GetString());
		defensor.FechaEscudo = DateTime.Now.AddSeconds(-Servidor.SEGUNDOS_ESCUDO - 1);
		Assert.Equal(defensor.Id, Saqueo(tercero, PeticionSaqueos.PETICION_SAQUEOS_ACCION.MATCHMAKING, "rival_id_forzado", defensor.Id).GetProperty("rival_id").GetString());
	}

	[Theory]
	// Nobody else, another player shielded, or a forced rival the server doesn't know.
	[InlineData(false, false, "")]
	[InlineData(true, true, "")]
	[InlineData(true, false, "999999")]
	public void SinRivalQueSaquearElEmparejamientoLoRechaza(bool otro, bool escudado, string forzado)
	{
		if (!otro)
			servidor.jugadores.Remove(defensor);
		if (escudado)
			defensor.FechaEscudo = DateTime.Now;
		JsonElement r = Saqueo(atacante, PeticionSaqueos.PETICION_SAQUEOS_ACCION.MATCHMAKING, "rival_id_forzado", forzado);
		Assert.Equal("2", r.GetProperty("resultado").GetString());
		Assert.Equal("NO_RIVAL", r.GetProperty("mensaje").GetString());
	}

	// A raider's name may hold the recording's separators (the name screen lets punctuation pass): the
	// raid's data still reads as one event of six fields.
	[Fact]
	public void UnNombreConSeparadoresNoRompeLaGrabacion()
	{
		SaqueoRecorder.Init();
		SaqueoRecorder.DatosSaqueo("ana;b,c", 2, 100, 50);
		string[] eventos = SaqueoRecorder.Eventos.Split(';');
		Assert.Equal(2, eventos.Length);
		Assert.Equal(new[] { "8", "ana b c", "2", "100", "50" }, eventos[1].Split(',')[1..]);
	}

	[Fact]
	public void UnaGrabacionConUnaOrdenDesconocidaSigueConLasDemas()
	{
		ReglasEstado.Reiniciar();
		List<Exception> fallos = new List<Exception>();
		Action<Exception> alFallar = e => fallos.Add(e);
		Motor.AlFallar += alFallar;
		try
		{
			GameObject escenario = new GameObject("_Escenario");
			SaqueoPlayer player = escenario.AddComponent<SaqueoPlayer>();
			// An unknown command (42), then a palisade hit (7) on one that isn't there: both skipped.
			player.LoadAndExecute("0.1;0,42,x,y;0.05,7,Empalizada1");
			for (int i = 0; i < 30 && !SaqueoPlayer.finalizado; i++)
			{
				Motor.Frame();
				System.Threading.Thread.Sleep(10);  // the recording's times are real seconds
			}
			Assert.True(SaqueoPlayer.finalizado);
			Assert.Empty(fallos);
		}
		finally
		{
			Motor.AlFallar -= alFallar;
		}
	}
}
