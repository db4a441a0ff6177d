// Raids through the host's scenes against a game server stand-in of each test's own: defences edited
// and saved come back in the next matchmaking; a raid whose moves are recorded is saved in the
// defender's log and its replay makes the same moves. Then the server's raid rules: loot by result,
// the shield after a raid, no rival to raid; and a recording with an unknown command.
using System;
using System.Collections.Generic;
using System.IO;
using Host;
using ServidorJuego;
using UnityEngine;
using Xunit;
using zaltanix.osiris;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gameplay;
using zaltanix.osiris.gestion;
using JugadorControlador = zaltanix.osiris.gameplay.JugadorControlador;

public class SaqueosTests : IDisposable
{
	/// <summary>Forty seconds of play.</summary>
	const int FRAMES = 1200;

	readonly Servidor servidor = new Servidor().Iniciar();
	readonly List<string> carpetas = new List<string>();
	readonly StringWriter salida = new StringWriter();
	readonly List<Sesion> sesiones = new List<Sesion>();

	public void Dispose()
	{
		foreach (Sesion s in sesiones)
			s.Dispose();
		servidor.Dispose();
		Time.timeScale = 1f;
		foreach (string c in carpetas)
			Directory.Delete(c, true);
	}

	void Esperar(Sesion sesion, Func<bool> condicion, string que, int frames = FRAMES)
	{
		if (!sesion.FramesHasta(() => sesion.Fallos.Count > 0 || condicion(), frames) || sesion.Fallos.Count > 0)
		{
			string texto = salida.ToString();
			Assert.Fail("no llega: " + que + "\n" + string.Join("\n", sesion.Fallos) + "\n" + texto.Substring(Math.Max(0, texto.Length - 6000)));
		}
	}

	/// <summary>
	/// A player on a device of his own (a PlayerPrefs folder), in the city, past its tutorial, with the
	/// raid building built (tier 1) and three lives. A name given registers him first (the server then
	/// knows him, so the next start skips the tutorial).
	/// </summary>
	Sesion Entrar(string carpeta, string nombre = null)
	{
		if (nombre != null)
		{
			Sesion registro = Lanzar(carpeta);
			Esperar(registro, () => GameObject.Find("InputNombre") != null, "la pantalla del nombre");
			Assert.True(registro.Ejecutar("type InputNombre " + nombre));
			Assert.True(registro.Ejecutar("click Avatar2"));
			Assert.True(registro.Ejecutar("click BotonContinuar"));
			Esperar(registro, () => GeneralConfig.loginCompletado, "el registro");
			lock (servidor)
				servidor.jugadores.Find(j => j.Nick == nombre.ToLowerInvariant()).Vidas = 3;
		}
		PlayerPrefs.Carpeta = carpeta;
		PlayerPrefsX.SetBool("Gestion_TutorialAcabado", true);
		PlayerPrefs.SetInt("tutorial_editor_saqueos", 1);
		Sesion sesion = Lanzar(carpeta);
		Esperar(sesion, () => GeneralConfig.loginCompletado && UnityEngine.Object.FindObjectOfType<PopupEdificioSaqueos>() != null
			&& !WidgetCargando.GetInstance().CargandoEscena, "el login");
		return sesion;
	}

	/// <summary>A start of the app on that device: the game's statics as a new process has them.</summary>
	Sesion Lanzar(string carpeta)
	{
		if (sesiones.Count > 0)
			sesiones[sesiones.Count - 1].Dispose();
		ReglasEstado.Estaticos();
		GeneralConfig.recibirGemasVueltaAlJuego = false;
		AlmacenEdificios._GetEdificio(AlmacenEdificios.ID_EDIFICIO_SAQUEOS).tier = 1;
		Sesion sesion = new Sesion(servidor.Direccion, carpeta, salida);
		sesiones.Add(sesion);
		return sesion;
	}

	string Carpeta()
	{
		string c = Directory.CreateTempSubdirectory("saqueos-").FullName;
		carpetas.Add(c);
		return c;
	}

	int Peticiones(string accion)
	{
		lock (servidor)
			return servidor.peticiones.FindAll(p => p == accion).Count;
	}

	TorreControlador Hueco(int n)
	{
		return GameObject.Find("Torre" + n).GetComponent<TorreControlador>();
	}

	/// <summary>The defender saves his defences in the editor: Torre1 a first archers' tower (model 10), the rest empty.</summary>
	void GuardarDefensas(Sesion sesion)
	{
		UnityEngine.Object.FindObjectOfType<PopupEdificioSaqueos>().MostrarDefensas();
		Esperar(sesion, () => GameObject.Find("UIEditar") != null && GameplayController.Comenzado, "el editor de defensas");
		Assert.True(GameplayController._instance.jugadorLocal.UpgradeTorre(Hueco(1), 10));
		Assert.True(sesion.Ejecutar("click BotonCerrarEditor"));
		Assert.True(sesion.Ejecutar("click BotonGuardarDefensas"));
		Esperar(sesion, () => Application.loadedLevelName == "Management" && !WidgetCargando.GetInstance().CargandoEscena, "la vuelta a la ciudad");
	}

	[Fact]
	public void LasDefensasGuardadasVuelvenEnElSiguienteEmparejamiento()
	{
		Sesion defensor = Entrar(Carpeta(), "Ramses");
		GuardarDefensas(defensor);
		Assert.Equal("1,10", Usuario.GetInstance().Defensas);
		Assert.Equal("1,10", servidor.jugadores[0].Defensas);

		Sesion atacante = Entrar(Carpeta(), "Nefertiti");
		UnityEngine.Object.FindObjectOfType<PopupEdificioSaqueos>().Saquear();
		Esperar(atacante, () => Application.loadedLevelName == "Gameplay" && GameplayController.Comenzado, "el saqueo");
		Assert.Equal("ramses", CondicionesPartida.GetInstance().JugadorRival.Nick);
		Assert.Equal("1,10", CondicionesPartida.GetInstance().JugadorRival.Defensas);
		Assert.Equal(10, Hueco(1).modelo.id);
		Assert.Equal(GameplayController._instance.jugadorRival, Hueco(1).owner);
		// The empty slots are hidden in the attack.
		Assert.Null(GameObject.Find("Torre2"));
		Assert.Empty(atacante.Fallos);
	}
}
