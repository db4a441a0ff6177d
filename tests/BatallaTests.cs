// The battles through the host's scenes, against a game server stand-in of each test's own: a campaign
// level played from the city to its end and back; then the rules the battle rests on.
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

public class BatallaTests : IDisposable
{
	/// <summary>A minute and a half of play.</summary>
	const int FRAMES = 2700;

	readonly Servidor servidor = new Servidor().Iniciar();
	readonly string carpeta = Directory.CreateTempSubdirectory("batalla-").FullName;
	readonly StringWriter salida = new StringWriter();
	readonly List<Sesion> sesiones = new List<Sesion>();

	public void Dispose()
	{
		foreach (Sesion s in sesiones)
			s.Dispose();
		servidor.Dispose();
		Directory.Delete(carpeta, true);
	}

	Sesion Lanzar()
	{
		ReglasEstado.Estaticos();
		Sesion sesion = new Sesion(servidor.Direccion, carpeta, salida);
		sesiones.Add(sesion);
		return sesion;
	}

	void Esperar(Sesion sesion, Func<bool> condicion, string que)
	{
		if (!sesion.FramesHasta(() => condicion() || sesion.Fallos.Count > 0, FRAMES) || sesion.Fallos.Count > 0)
		{
			string texto = salida.ToString();
			Assert.Fail("no llega: " + que + " " + string.Join("; ", sesion.Fallos) + "\n" + texto.Substring(Math.Max(0, texto.Length - 5000)));
		}
	}

	void Ejecutar(Sesion sesion, string orden)
	{
		if (!sesion.Ejecutar(orden))
		{
			string texto = salida.ToString();
			Assert.Fail(orden + ": " + string.Join("; ", sesion.Fallos) + "\n" + texto.Substring(Math.Max(0, texto.Length - 5000)));
		}
	}

	int Peticiones(string accion)
	{
		lock (servidor)
			return servidor.peticiones.FindAll(p => p == accion).Count;
	}

	/// <summary>
	/// A player registered on the server whose city tutorial is done and whose day's streak is
	/// claimed (as the tutorial and the streak popup leave the PlayerPrefs), logged in again.
	/// </summary>
	Sesion JugadorConCiudad(Action<Jugador> estado = null)
	{
		Sesion primera = Lanzar();
		Esperar(primera, () => GameObject.Find("InputNombre") != null, "la pantalla del nombre");
		Ejecutar(primera, "type InputNombre Ramses");
		Ejecutar(primera, "click Avatar2");
		Ejecutar(primera, "click BotonContinuar");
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
		Sesion sesion = JugadorConCiudad();
		Ejecutar(sesion, "click BotonCampaign");
		Ejecutar(sesion, "click Nivel1");
		Ejecutar(sesion, "frames 30");
		Ejecutar(sesion, "click BotonDificultad0");
		Ejecutar(sesion, "click BotonJugar");
		Esperar(sesion, () => Application.loadedLevelName == "Gameplay" && GameplayController.Comenzado, "el comienzo de la batalla");
		Assert.Equal(CondicionesPartida.enumTipoPartida.CAMPAIGN, CondicionesPartida.GetInstance().TipoPartida);
		Assert.Equal(CondicionesPartida.enumNivelDificultad.FACIL, CondicionesPartida.GetInstance().NivelDificultad);

		// The wave comes and is beaten: the rival is declared dead and the battle ends won.
		UIGeneral ui = UIGeneral._instance;
		Esperar(sesion, () => ui.resultadoTexto.text != "", "el final de la batalla");
		Assert.Equal(Language.Get("GP_FIN_PARTIDA_GANAR", "GAMEPLAY"), ui.resultadoTexto.text);
		string[] tiempo = ui.resultadoTiempo.text.Split(':');
		int esperada = GameplayController._instance.CalculaPutuacion(int.Parse(tiempo[0]) * 60 + int.Parse(tiempo[1]));
		Assert.Equal(esperada, Usuario.GetInstance().GetScore(1, 1));
		Esperar(sesion, () => { lock (servidor) return servidor.jugadores[0].Puntuaciones.ContainsKey("1_1"); }, "el ADD_LEVEL");
		Assert.Equal(esperada, servidor.jugadores[0].Puntuaciones["1_1"]);

		// Back to the map, where the level shows beaten, and to the city, whose login brings the score back.
		Ejecutar(sesion, "click BotonVolverMenu");
		Esperar(sesion, () => Application.loadedLevelName == "MapaCampaign", "el mapa");
		Ejecutar(sesion, "click BotonVolverCiudad");
		Esperar(sesion, () => Application.loadedLevelName == "Management" && GameObject.Find("BotonCampaign") != null, "la ciudad");
		Assert.Equal(esperada, Usuario.GetInstance().GetScore(1, 1));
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
		Sesion sesion = JugadorConCiudad(estado);
		Ejecutar(sesion, "frames 60");
		AlmacenEdificios._GetEdificio(11).tier = 2;
		AlmacenMejoras._GetMejora(2).tier = 1;
		Ejecutar(sesion, "click BotonCampaign");
		Ejecutar(sesion, "click Nivel1");
		Ejecutar(sesion, "frames 30");
		Ejecutar(sesion, "click BotonJugar");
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
		Ejecutar(sesion, "click " + torre.name);
		Pulsar("BotonTorre0");
		int oro = local.modelo.oro;
		Pulsar("BotonTorre0");
		Assert.Equal(10, torre.modelo.id);
		Assert.Equal(AlmacenTorres.GetCosteTorre(10, condiciones), oro - local.modelo.oro);

		// Upgraded to its second level: the difference of their prices.
		Esperar(sesion, () => !GameObject.Find("TorreUIManager").transform.FindChild("MenuTorre").gameObject.activeSelf, "que se cierre el menú");
		Ejecutar(sesion, "click " + torre.name);
		Pulsar("BotonTorre0");
		oro = local.modelo.oro;
		Pulsar("BotonTorre0");
		Assert.Equal(11, torre.modelo.id);
		Assert.Equal(AlmacenTorres.GetCosteTorre(11, condiciones) - AlmacenTorres.GetCosteTorre(10, condiciones), oro - local.modelo.oro);

		// Sold: its sale price back, and the empty slot again.
		Esperar(sesion, () => !GameObject.Find("TorreUIManager").transform.FindChild("MenuTorre").gameObject.activeSelf, "que se cierre el menú");
		// (the menu puts the sale after the tower's evolutions)
		string vender = "BotonTorre" + torre.modelo.evoluciones.Length;
		Ejecutar(sesion, "click " + torre.name);
		Pulsar(vender);
		oro = local.modelo.oro;
		int venta = torre.modelo.venta;
		Pulsar(vender);
		Assert.Equal(1, torre.modelo.id);
		Assert.Equal(venta, local.modelo.oro - oro);

		// A unit sent: paid for, it walks the path to the rival's end and takes its lives (while the
		// spell, the consumable and the pause go on).
		UnidadModelo escarabajo = AlmacenUnidades._GetUnidadGameplay(0, condiciones);
		int vidasRival = gc.jugadorRival.modelo.vidas;
		Pulsar("BotonUnidad0");
		oro = local.modelo.oro;
		Pulsar("BotonUnidad0");
		Assert.Equal(escarabajo.Coste, oro - local.modelo.oro);
		Assert.Equal(1, local.modelo.numUnidadesInvocadas);

		// The haggle spell, confirmed by a second click: the units cost less for a while.
		HechizoModelo regateo = AlmacenHechizos._GetHechizo(AlmacenHechizos.REGATEO, CondicionesPartida.GetInstance().TierHechizos[AlmacenHechizos.REGATEO]);
		Pulsar("BotonHechizoREGATEO");
		Pulsar("BotonHechizoREGATEO");
		Assert.Equal(regateo.cantidad2, local.modelo.modificadorCoste.Valor);

		// The gold consumable: its gold now, one fewer held, and the server told.
		oro = local.modelo.oro;
		Pulsar("Consumible3");
		Assert.Equal(AlmacenConsumibles._GetModelo(3).parametro, local.modelo.oro - oro);
		Assert.Equal(0, Usuario.GetInstance().InventariConsumibles[3]);
		Esperar(sesion, () => { lock (servidor) return servidor.jugadores[0].Consumibles[3] == 0; }, "el CONSUME_ITEM");

		// The pause stops the battle until it goes on.
		Ejecutar(sesion, "click BotonPausa");
		Assert.True(GameplayController.Pausado);
		Assert.Equal(0.01f, Time.timeScale);
		Ejecutar(sesion, "click BotonPausaContinuar");
		Assert.False(GameplayController.Pausado);
		Assert.Equal(1f, Time.timeScale);

		Esperar(sesion, () => gc.jugadorRival.modelo.vidas < vidasRival, "la unidad en la meta del rival");
		Assert.Equal(vidasRival - escarabajo.consumeVidas, gc.jugadorRival.modelo.vidas);
		Assert.Empty(sesion.Fallos);
	}
}
