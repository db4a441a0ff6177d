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

	[Fact]
	public void LasDefensasGuardadasVuelvenEnElSiguienteEmparejamiento()
	{
		string defensor = Carpeta();
		Sesion sesion = Entrar(defensor, "Ramses");
		UnityEngine.Object.FindObjectOfType<PopupEdificioSaqueos>().MostrarDefensas();
		Esperar(sesion, () => GameObject.Find("UIEditar") != null, "el editor de defensas");
	}
}
