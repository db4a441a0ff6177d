// The city through the host's scenes, against a game server stand-in of each test's own: a player
// registers, finishes the city tutorial (its PlayerPrefs as the tutorial leaves them, with today's
// streak collected and the day's other offers seen) and comes back to a city the server holds; then he builds, rushes, cancels,
// collects, researches, changes his avatar, buys an altar favour, and his heartbeat reaches the
// server. Then the rules these rest on: a building's requirements, a rush with too few gems, a
// request the server refuses, and a second launch that shows the city as the server keeps it.
using System;
using System.Collections.Generic;
using System.IO;
using Host;
using ServidorJuego;
using UnityEngine;
using Xunit;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gestion;

public class CiudadTests : IDisposable
{
	/// <summary>Forty seconds of play.</summary>
	const int FRAMES = 1200;

	readonly Servidor servidor = new Servidor().Iniciar();
	readonly string carpeta = Directory.CreateTempSubdirectory("ciudad-").FullName;
	readonly StringWriter salida = new StringWriter();
	readonly List<Sesion> sesiones = new List<Sesion>();
	Jugador jugador;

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
		// Set by the first login of the process (a week since the last run) and read by the next.
		GeneralConfig.recibirGemasVueltaAlJuego = false;
		Sesion sesion = new Sesion(servidor.Direccion, carpeta, salida);
		sesiones.Add(sesion);
		return sesion;
	}

	void Esperar(Sesion sesion, Func<bool> condicion, string que)
	{
		if (!sesion.FramesHasta(() => sesion.Fallos.Count > 0 || condicion(), FRAMES) || !condicion())
		{
			string texto = salida.ToString();
			Assert.Fail("no llega: " + que + "\n" + string.Join("\n", sesion.Fallos) + "\n" + texto.Substring(Math.Max(0, texto.Length - 4000)));
		}
	}

	void Orden(Sesion sesion, string orden)
	{
		if (!sesion.Ejecutar(orden))
		{
			string texto = salida.ToString();
			Assert.Fail(orden + "\n" + texto.Substring(Math.Max(0, texto.Length - 4000)));
		}
	}

	T Servidor<T>(Func<T> f)
	{
		lock (servidor)
			return f();
	}

	/// <summary>
	/// Registers a player and launches the app again as the city tutorial leaves it (the town centre,
	/// a gold storage, the first mines and the barracks built), with the resources given; ajustar sets the
	/// rest of the server's state before the second launch. Returns once the city has started.
	/// </summary>
	Sesion JugadorConCiudad(int oro, int piedra, int gemas, Action<Jugador> ajustar = null)
	{
		Sesion primera = Lanzar();
		Esperar(primera, () => GameObject.Find("InputNombre") != null, "la pantalla del nombre");
		Orden(primera, "type InputNombre Ramses");
		Orden(primera, "click BotonContinuar");
		Esperar(primera, () => GeneralConfig.loginCompletado, "el registro");
		primera.Dispose();
		sesiones.Remove(primera);

		PlayerPrefsX.SetBool("Gestion_TutorialAcabado", true);
		string[] datos = PlayerPrefsX.GetStringArray("DatosUsuarioLocales");
		datos[UsuarioLocalData.RACHA_COBRADA] = "1";
		PlayerPrefsX.SetStringArray("DatosUsuarioLocales", datos);
		// The day's offers to link Facebook and to rate the game already seen (they are the other areas').
		PlayerPrefs.SetString("PopupConectarFacebook_FechaUltimoMostrado", DateTime.Now.ToString());
		PlayerPrefs.SetString("PopupValorarJuego_FechaUltimoMostrado", DateTime.Now.ToString());
		lock (servidor)
		{
			jugador = Assert.Single(servidor.jugadores);
			jugador.Oro = oro;
			jugador.Piedra = piedra;
			jugador.Gemas = gemas;
			foreach (int[] e in new[] { new[] { 0, 2 }, new[] { 3, 1 }, new[] { 6, 1 }, new[] { 16, 1 }, new[] { 8, 1 } })
				jugador.Edificio(e[0]).Tier = e[1];
			if (ajustar != null)
				ajustar(jugador);
		}
		Sesion sesion = Lanzar();
		Esperar(sesion, () => InicializacionGestion.GetInstance() != null && InicializacionGestion.GetInstance().WidgetsAdicionalesCargados
			&& GameObject.Find("PopupEdificio") != null && AlmacenEdificios._GetEdificio(0).tier == 2, "la ciudad");
		return sesion;
	}

	/// <summary>Opens a building's popup with a tap and waits for it.</summary>
	void Abrir(Sesion sesion, int edificio)
	{
		Orden(sesion, "click Edificio" + edificio);
		Orden(sesion, "frames 10");
	}

	[Fact]
	public void UnEdificioSeMejoraYAcabaCuandoSeCumpleSuTiempo()
	{
		Sesion sesion = JugadorConCiudad(1000, 1000, 10);
		EdificioModelo almacen = AlmacenEdificios._GetEdificio(18);
		Abrir(sesion, 18);
		Orden(sesion, "click BotonMejorar");
		Esperar(sesion, () => Servidor(() => jugador.Edificio(18).EnDesarrollo), "el inicio de la mejora");
		// The stone storage's first tier: its gold price from the catalogue, 5 seconds of building.
		Assert.Equal(1000 - almacen.MonedasSubirTier[0], Servidor(() => jugador.Oro));
		Assert.Equal(jugador.Oro, Usuario.GetInstance().Monedas);

		// The progress bar's countdown runs out in frames and finishes it.
		Esperar(sesion, () => Servidor(() => jugador.Edificio(18).Tier) == 1 && almacen.tier == 1, "el fin de la mejora");
		Assert.False(almacen.EnDesarrollo);
		Assert.False(Servidor(() => jugador.Edificio(18).EnDesarrollo));
		Assert.Equal(700, Usuario.GetInstance().Monedas);
		Assert.Empty(sesion.Fallos);
	}
}
