// The battles through the host's scenes, against a game server stand-in of each test's own: a campaign
// level played from the city to its end and back; the actions in a battle; the weekly challenge played
// and ranked; then the rules these rest on: the level flags by score, the waves' order, a unit's damage
// and death, a tower that can't be paid, the lives run out, a challenge whose signature doesn't match.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Host;
using ServidorJuego;
using UnityEngine;
using Xunit;
using zaltanix.osiris;
using zaltanix.osiris.almacen;
using zaltanix.osiris.estadisticas;
using zaltanix.osiris.gameplay;
using JugadorControlador = zaltanix.osiris.gameplay.JugadorControlador;

public class BatallaTests : PruebaConServidor
{
	/// <summary>A minute and a half of play.</summary>
	public BatallaTests() : base("batalla", 2700, true) { }

	/// <summary>
	/// A player registered on the server whose city tutorial is done and whose day's streak is
	/// claimed (as the tutorial and the streak popup leave the PlayerPrefs), logged in again.
	/// </summary>
	Sesion JugadorConCiudad(Action<Jugador> estado = null)
	{
		Sesion primera = Lanzar();
		Registrar(primera, "Ramses");
		Esperar(primera, () => GeneralConfig.loginCompletado, "el registro");
		primera.Dispose();

		PlayerPrefs.SetInt("Gestion_TutorialAcabado", 1);
		string[] datos = JsonSerializer.Deserialize<string[]>(PlayerPrefs.GetString("DatosUsuarioLocales"));
		datos[UsuarioLocalData.RACHA_COBRADA] = "1";
		PlayerPrefs.SetString("DatosUsuarioLocales", JsonSerializer.Serialize(datos));

		if (estado != null)
			lock (servidor)
				estado(Assert.Single(servidor.jugadores));
		// As a new process has it: the return gems only after a week away.
		GeneralConfig.recibirGemasVueltaAlJuego = false;
		Sesion sesion = Lanzar();
		Esperar(sesion, () => GeneralConfig.loginCompletado && Application.loadedLevelName == "Management", "el login de vuelta");
		return sesion;
	}

	[Fact]
	public void UnNivelDeCampanyaSeJuegaHastaElFinYSeReportaSuPuntuacion()
	{
		// The first level is the tutorial's (ScriptTutorial1): the second, open once the first is beaten.
		Sesion sesion = JugadorConCiudad(j => j.Puntuaciones["1_1"] = 1009950);
		Ordenes(sesion, "click BotonCampaign");
		// The path from the level beaten draws itself and opens the next.
		Esperar(sesion, () => Application.loadedLevelName == "MapaCampaign" && GameObject.Find("Nivel2") != null, "el mapa");
		Ordenes(sesion, "frames 120");
		Ordenes(sesion, "click Nivel2");
		Ordenes(sesion, "frames 30");
		Ordenes(sesion, "click BotonDificultad0");
		Ordenes(sesion, "click BotonJugar");
		Esperar(sesion, () => Application.loadedLevelName == "Gameplay" && GameplayController.Comenzado, "el comienzo de la batalla");
		Assert.Equal(CondicionesPartida.enumTipoPartida.CAMPAIGN, CondicionesPartida.GetInstance().TipoPartida);
		Assert.Equal(CondicionesPartida.enumNivelDificultad.FACIL, CondicionesPartida.GetInstance().NivelDificultad);
		int completados = Estadisticas.NivelesCampaignCompletados;

		// The wave comes and is beaten: the rival is declared dead and the battle ends won, a level newly
		// completed.
		UIGeneral ui = UIGeneral._instance;
		Esperar(sesion, () => ui.resultadoTexto.text != "", "el final de la batalla");
		Assert.Equal(Language.Get("GP_FIN_PARTIDA_GANAR", "GAMEPLAY"), ui.resultadoTexto.text);
		Assert.Equal(completados + 1, Estadisticas.NivelesCampaignCompletados);
		string[] tiempo = ui.resultadoTiempo.text.Split(':');
		int esperada = GameplayController._instance.CalculaPutuacion(int.Parse(tiempo[0]) * 60 + int.Parse(tiempo[1]));
		Assert.Equal(esperada, Usuario.GetInstance().GetScore(1, 2));
		Esperar(sesion, () => { lock (servidor) return servidor.jugadores[0].Puntuaciones.ContainsKey("1_2"); }, "el ADD_LEVEL");
		Assert.Equal(esperada, servidor.jugadores[0].Puntuaciones["1_2"]);

		// Back to the map, where the level shows beaten, and to the city, whose login brings the score back.
		Ordenes(sesion, "click BotonVolverMenu");
		Esperar(sesion, () => Application.loadedLevelName == "MapaCampaign", "el mapa");
		Ordenes(sesion, "click BotonVolverCiudad");
		Esperar(sesion, () => Application.loadedLevelName == "Management" && GameObject.Find("BotonCampaign") != null, "la ciudad");
		Assert.Equal(esperada, Usuario.GetInstance().GetScore(1, 2));
		Assert.Equal(1, Peticiones("general_actions.php"));
		Assert.Empty(sesion.Fallos);
	}

	/// <summary>Clicks an object as the touch screen does, with no frame after it (so no income comes in between).</summary>
	static void Pulsar(string nombre)
	{
		GameObject go = GameObject.Find(nombre);
		Assert.NotNull(go);
		UICamera.Notify(go, "OnClick", null);
	}

	/// <summary>The player's city lets it build archers up to their second level and cast the haggle spell.</summary>
	Sesion EnBatalla(Action<Jugador> estado = null)
	{
		Sesion sesion = JugadorConCiudad(j => { j.Puntuaciones["1_1"] = 1009950; estado?.Invoke(j); });
		Ordenes(sesion, "frames 60");
		AlmacenEdificios._GetEdificio(11).tier = 2;
		AlmacenMejoras._GetMejora(2).tier = 1;
		Ordenes(sesion, "click BotonCampaign");
		// The path from the level beaten draws itself and opens the next.
		Esperar(sesion, () => Application.loadedLevelName == "MapaCampaign" && GameObject.Find("Nivel2") != null, "el mapa");
		Ordenes(sesion, "frames 120");
		Ordenes(sesion, "click Nivel2");
		Ordenes(sesion, "frames 30");
		Ordenes(sesion, "click BotonJugar");
		Esperar(sesion, () => Application.loadedLevelName == "Gameplay" && GameplayController.Comenzado, "el comienzo de la batalla");
		return sesion;
	}

	[Fact]
	public void EnLaBatallaSeConstruyeUnaTorreSeEnviaUnaUnidadSeLanzaUnHechizoYSeUsaUnConsumible()
	{
		Sesion sesion = EnBatalla(j => j.Consumibles[3] = 1);
		GameplayController gc = GameplayController._instance;
		JugadorControlador local = gc.jugadorLocal;
		TorreControlador torre = local.modelo.torres[0];
		iJugadorCondicional condiciones = local.condiciones;

		// Built: the archers' tower (the slot's first evolution), at its price.
		Ordenes(sesion, "click " + torre.name);
		Pulsar("BotonTorre0");
		int oro = local.modelo.oro;
		Pulsar("BotonTorre0");
		Assert.Equal(10, torre.modelo.id);
		Assert.Equal(AlmacenTorres.GetCosteTorre(10, condiciones), oro - local.modelo.oro);

		// Upgraded to its second level: the difference of their prices.
		Esperar(sesion, () => !GameObject.Find("TorreUIManager").transform.FindChild("MenuTorre").gameObject.activeSelf, "que se cierre el menú");
		Ordenes(sesion, "click " + torre.name);
		Pulsar("BotonTorre0");
		oro = local.modelo.oro;
		Pulsar("BotonTorre0");
		Assert.Equal(11, torre.modelo.id);
		Assert.Equal(AlmacenTorres.GetCosteTorre(11, condiciones) - AlmacenTorres.GetCosteTorre(10, condiciones), oro - local.modelo.oro);

		// Sold: its sale price back, and the empty slot again.
		Esperar(sesion, () => !GameObject.Find("TorreUIManager").transform.FindChild("MenuTorre").gameObject.activeSelf, "que se cierre el menú");
		// (the menu puts the sale after the tower's evolutions)
		string vender = "BotonTorre" + torre.modelo.evoluciones.Length;
		Ordenes(sesion, "click " + torre.name);
		Pulsar(vender);
		oro = local.modelo.oro;
		int venta = torre.modelo.venta;
		Pulsar(vender);
		Assert.Equal(1, torre.modelo.id);
		Assert.Equal(venta, local.modelo.oro - oro);

		// A unit sent: paid for, it walks the path to the rival's end and takes its lives (while the
		// spell, the consumable and the pause go on). The paths' next-to-last points are portals, which
		// the unit jumps to the end.
		foreach (zaltanix.util.Waypoint camino in UnityEngine.Object.FindObjectsOfType<zaltanix.util.Waypoint>())
			camino.portales = new[] { camino.points.Length - 2 };
		UnidadModelo escarabajo = AlmacenUnidades._GetUnidadGameplay(0, condiciones);
		int vidasRival = gc.jugadorRival.modelo.vidas;
		Pulsar("BotonUnidad0");
		oro = local.modelo.oro;
		Pulsar("BotonUnidad0");
		Assert.Equal(escarabajo.Coste, oro - local.modelo.oro);
		Assert.Equal(1, local.modelo.numUnidadesInvocadas);

		// The haggle spell, once the countdown has unlocked the spells (the battle goes on): its menu, then
		// the spell confirmed by a second click; the units cost less for a while.
		HechizoModelo regateo = AlmacenHechizos._GetHechizo(AlmacenHechizos.REGATEO, CondicionesPartida.GetInstance().TierHechizos[AlmacenHechizos.REGATEO]);
		BotonHechizos ataque = GameObject.Find("BotonHechizosAtaque").GetComponent<BotonHechizos>();
		Esperar(sesion, () => !ataque.bloqueado, "el final de la cuenta atrás");
		Ordenes(sesion, "click BotonHechizosAtaque");
		Assert.True(ataque.mostrado);
		Pulsar("BotonHechizoAtaque3");
		Pulsar("BotonHechizoAtaque3");
		Assert.Equal(regateo.cantidad2, local.modelo.modificadorCoste.Valor);
		Assert.True(GameplayController.Comenzado);

		// The gold consumable: its gold now, one fewer held, and the server told.
		oro = local.modelo.oro;
		Pulsar("Consumible3");
		Assert.Equal(AlmacenConsumibles._GetModelo(3).parametro, local.modelo.oro - oro);
		Assert.Equal(0, Usuario.GetInstance().InventariConsumibles[3]);
		Esperar(sesion, () => { lock (servidor) return servidor.jugadores[0].Consumibles[3] == 0; }, "el CONSUME_ITEM");

		// The pause stops the battle until it goes on.
		Ordenes(sesion, "click BotonPausa");
		Assert.True(GameplayController.Pausado);
		Assert.Equal(0.01f, Time.timeScale);
		Ordenes(sesion, "click BotonPausaContinuar");
		Assert.False(GameplayController.Pausado);
		Assert.Equal(1f, Time.timeScale);

		Esperar(sesion, () => gc.jugadorRival.modelo.vidas < vidasRival, "la unidad en la meta del rival");
		Assert.Equal(vidasRival - escarabajo.consumeVidas, gc.jugadorRival.modelo.vidas);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void ElRetoSemanalSeJuegaConSusLimitesYSuVictoriaSeEnviaYSeClasifica()
	{
		Sesion sesion = JugadorConCiudad();
		Reto reto = servidor.Reto;
		int oro = servidor.jugadores[0].Oro;
		Ordenes(sesion, "click BotonReto");
		Ordenes(sesion, "click BotonJugarReto");
		Esperar(sesion, () => Application.loadedLevelName == "Gameplay" && GameplayController.Comenzado, "el comienzo del reto");

		// The challenge's own scene, difficulty, lives and limits.
		GameplayController gc = GameplayController._instance;
		Assert.Equal(CondicionesPartida.enumTipoPartida.RETO, CondicionesPartida.GetInstance().TipoPartida);
		Assert.Equal(reto.Escena, CondicionesPartida.GetInstance().EscenaNivel);
		Assert.Equal(CondicionesPartida.enumNivelDificultad.NORMAL, CondicionesPartida.GetInstance().NivelDificultad);
		Assert.Equal(reto.Vidas, gc.jugadorLocal.modelo.vidas);
		Assert.IsType<LimitadorJugadorReto>(gc.jugadorLocal.condiciones);
		Assert.True(gc.jugadorLocal.condiciones.PuedeConstruirTorre(11));
		Assert.False(gc.jugadorLocal.condiciones.PuedeConstruirTorre(12));
		Assert.True(gc.jugadorLocal.condiciones.PuedeLanzarMagia(AlmacenHechizos.REGATEO));
		Assert.False(gc.jugadorLocal.condiciones.PuedeLanzarMagia(AlmacenHechizos.PAZ));

		// Won: the score by CalculaPutuacion goes out with ADD_RETO, which pays the challenge's reward.
		UIGeneral ui = UIGeneral._instance;
		Esperar(sesion, () => ui.resultadoTexto.text != "", "el final del reto");
		Assert.Equal(Language.Get("GP_FIN_PARTIDA_GANAR", "GAMEPLAY"), ui.resultadoTexto.text);
		string[] tiempo = ui.resultadoTiempo.text.Split(':');
		int esperada = gc.CalculaPutuacion(int.Parse(tiempo[0]) * 60 + int.Parse(tiempo[1]));
		Jugador jugador = servidor.jugadores[0];
		Esperar(sesion, () => { lock (servidor) return jugador.IdReto == reto.Id; }, "el ADD_RETO");
		Assert.Equal(esperada, jugador.PuntuacionReto);
		Assert.Equal(oro + reto.RecompensaOro, jugador.Oro);

		// Its ranking (TOP_RETO) on the results, with the player first.
		Esperar(sesion, () => GameObject.Find("Ranking001") != null, "el ranking del reto");
		ElementoRankingVista fila = GameObject.Find("Ranking001").GetComponent<ElementoRankingVista>();
		Assert.Equal(jugador.Nick, fila.labelNombre.text);
		Assert.Equal(esperada.ToString().Substring(0, 3), fila.labelPuntos.text);
		Assert.Equal(1, Usuario.GetInstance().RankRetos);

		Ordenes(sesion, "click BotonVolverMenu");
		Esperar(sesion, () => Application.loadedLevelName == "Management" && GameObject.Find("BotonReto") != null, "la ciudad");
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void LaBanderaDeCadaNivelDelMapaVaPorSuPuntuacion()
	{
		Sesion sesion = JugadorConCiudad(j =>
		{
			j.Puntuaciones["1_1"] = 4059950;
			j.Puntuaciones["1_2"] = 3109950;
			j.Puntuaciones["1_3"] = 1009950;
		});
		Ordenes(sesion, "click BotonCampaign");
		Esperar(sesion, () => Application.loadedLevelName == "MapaCampaign" && GameObject.Find("Nivel4") != null, "el mapa");
		// The path from the last level beaten draws itself and opens the next.
		Ordenes(sesion, "frames 120");
		string Bandera(int nivel)
		{
			tk2dSprite sprite = GameObject.Find("Nivel" + nivel).GetComponent<IndicadorCampaignVista>().sprite;
			return sprite.Collection.spriteDefinitions[sprite.spriteId].name;
		}
		Assert.Equal("bandera_pesadilla", Bandera(1));
		Assert.Equal("bandera_dificil", Bandera(2));
		Assert.Equal("bandera_verde", Bandera(3));
		// The first level without a score is the one to play; the next ones are locked.
		Assert.Equal("bandera_azul", Bandera(4));
		Assert.Equal("bandera_gris", Bandera(5));
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void LasOleadasSalenEnOrdenUnaUnidadMuereUnaTorreSinOroNoSeConstruyeYSinVidasSeAcaba()
	{
		Sesion sesion = EnBatalla();
		GameplayController gc = GameplayController._instance;
		JugadorControlador local = gc.jugadorLocal;

		// A tower the player can't pay: the menu refuses it and nothing changes.
		TorreControlador torre = local.modelo.torres[0];
		local.setOro(AlmacenTorres.GetCosteTorre(10, local.condiciones) - 1);
		Ordenes(sesion, "click " + torre.name);
		Pulsar("BotonTorre0");
		Pulsar("BotonTorre0");
		Assert.Equal(1, torre.modelo.id);
		Assert.Equal(AlmacenTorres.GetCosteTorre(10, local.condiciones) - 1, local.modelo.oro);

		// Two waves, an eagle and then a scorpion: they come out in that order.
		GameObject go = new GameObject("OleadasPrueba");
		OleadasControlador oleadas = go.AddComponent<OleadasControlador>();
		oleadas.modelo = go.AddComponent<OleadasModelo>();
		oleadas.vista = go.AddComponent<OleadasVista>();
		oleadas.vista.modelo = oleadas.modelo;
		oleadas.modelo.UID = 7;
		oleadas.modelo.tiempoMostrarCartel = -1f;
		oleadas.modelo.repetirOleadas = false;
		oleadas.modelo.oleadasFacil = oleadas.modelo.oleadasDificil = new Oleada[0];
		oleadas.modelo.oleadas = new Oleada[2];
		int[] ids = { 10, 20 };
		for (int i = 0; i < 2; i++)
		{
			oleadas.modelo.oleadas[i] = go.AddComponent<Oleada>();
			oleadas.modelo.oleadas[i].pausaOleada = 0.5f;
			oleadas.modelo.oleadas[i].oleadas.Add(new ElementoOleada { Id = ids[i], Cantidad = 1 });
		}
		List<int> salidas = new List<int>();
		List<UnidadControlador> unidades = new List<UnidadControlador>();
		oleadas.DoStart();
		Esperar(sesion, () =>
		{
			foreach (UnidadControlador uc in UnityEngine.Object.FindObjectsOfType<UnidadControlador>())
				if (uc.name.StartsWith("auto_7_") && !unidades.Contains(uc))
				{
					unidades.Add(uc);
					salidas.Add(uc.getModelo().ID);
				}
			return salidas.Count == 2;
		}, "las dos oleadas");
		Assert.Equal(ids, salidas);

		// A unit's damage comes off its life; with none left it dies.
		UnidadControlador unidad = unidades[1];
		float vida = unidad.getModelo().vida;
		unidad.Golpeado(ProyectilModelo.enumTipoDano.NEUTRAL, 5f, -1);
		Assert.Equal(vida - 5f, unidad.getModelo().vida);
		Assert.False(unidad.muerto);
		unidad.Golpeado(ProyectilModelo.enumTipoDano.NEUTRAL, vida, -1);
		Assert.Equal(0f, unidad.getModelo().vida);
		Assert.True(unidad.muerto);

		// All the lives lost: in a campaign the battle stops and the consumables' shop is offered;
		// closing it loses the battle, and no score goes out.
		local.QuitarVidas(local.modelo.vidas);
		Assert.True(GameplayController.Pausado);
		Assert.True(GameObject.Find("PopupTiendaConsumibles") != null);
		Ordenes(sesion, "click BotonCerrarTienda");
		UIGeneral ui = UIGeneral._instance;
		Esperar(sesion, () => ui.resultadoTexto.text != "", "el final de la batalla");
		Assert.Equal(Language.Get("GP_FIN_PARTIDA_PERDER", "GAMEPLAY"), ui.resultadoTexto.text);
		Assert.False(GameplayController.Comenzado);
		Assert.Equal(-1, Usuario.GetInstance().GetScore(1, 2));
		Assert.Equal(0, Peticiones("general_actions.php"));
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void UnRetoCuyaFirmaNoCoincideSeRechaza()
	{
		servidor.RetoMalFirmado = true;
		Sesion sesion = JugadorConCiudad();
		Ordenes(sesion, "click BotonReto");
		UILabel texto = null;
		Esperar(sesion, () => (texto = GameObject.Find("PopupEspera/oContenedor/textoExplicacion")?.GetComponent<UILabel>()) != null && texto.text == Language.Get("GS_POPUP_RETO_ERROR_CARGADO", "GESTION"), "el aviso");
		Assert.Null(GameObject.Find("InterfazRecursos").GetComponent<zaltanix.osiris.gestion.JugadorControlador>().retosController.UltimoRetoCargado);
		Assert.Equal(Language.Get("GS_POPUP_RETO_ERROR_CARGADO", "GESTION"), texto.text);
		Assert.Null(GameObject.Find("BotonJugarReto"));
		Assert.Equal("Management", Application.loadedLevelName);
		Assert.Empty(sesion.Fallos);
	}
}
