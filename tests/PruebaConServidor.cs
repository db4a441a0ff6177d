// The fixture of the tests that run the jobs through the host's scenes: a game server stand-in of each
// test's own, a PlayerPrefs folder, what the hosts print, the launches of the app and the waits for
// what a job reaches.
using System;
using System.Collections.Generic;
using System.IO;
using Host;
using ServidorJuego;
using UnityEngine;
using Xunit;

public abstract class PruebaConServidor : IDisposable
{
	/// <summary>How many frames a wait runs (forty seconds of play unless the class says otherwise).</summary>
	protected readonly int FRAMES;
	/// <summary>Whether a failed request or an exception of the game ends a wait as failed.</summary>
	readonly bool fallosCortan;

	protected readonly Servidor servidor = new Servidor().Iniciar();
	protected readonly string carpeta;
	protected readonly StringWriter salida = new StringWriter();
	protected readonly List<Sesion> sesiones = new List<Sesion>();

	protected PruebaConServidor(string nombre, int frames = 1200, bool fallosCortan = false)
	{
		carpeta = Directory.CreateTempSubdirectory(nombre + "-").FullName;
		FRAMES = frames;
		this.fallosCortan = fallosCortan;
	}

	public virtual void Dispose()
	{
		foreach (Sesion s in sesiones)
			s.Dispose();
		servidor.Dispose();
		Directory.Delete(carpeta, true);
	}

	/// <summary>A launch of the app in the test's PlayerPrefs folder: the game's statics as a new process has them.</summary>
	protected virtual Sesion Lanzar()
	{
		return Abrir(carpeta);
	}

	/// <summary>
	/// A start of the app on a device (a PlayerPrefs folder) at that scene: the game's statics as a new
	/// process has them, then what antes sets.
	/// </summary>
	protected Sesion Abrir(string carpeta, Action antes = null, string escena = "Start", string relay = null)
	{
		ReglasEstado.Estaticos();
		if (antes != null)
			antes();
		Sesion sesion = new Sesion(servidor.Direccion, carpeta, salida, escena, relay);
		sesiones.Add(sesion);
		return sesion;
	}

	/// <summary>Photon disconnected, as a new process has it.</summary>
	protected static void Desconectar()
	{
		PhotonNetwork.Disconnect();
		for (int i = 0; i < 10 && PhotonNetwork.connectionState != ConnectionState.Disconnected; i++)
			Motor.Frame();
	}

	/// <summary>Runs frames (the class's number unless given) until the condition holds; fails with the end of what the host printed.</summary>
	protected void Esperar(Sesion sesion, Func<bool> condicion, string que, int frames = 0)
	{
		if (!Llega(sesion, condicion, frames > 0 ? frames : FRAMES))
			Fallar(sesion, "no llega: " + que + Estado());
	}

	protected virtual bool Llega(Sesion sesion, Func<bool> condicion, int frames)
	{
		if (!fallosCortan)
			return sesion.FramesHasta(condicion, frames);
		return sesion.FramesHasta(() => sesion.Fallos.Count > 0 || condicion(), frames) && sesion.Fallos.Count == 0;
	}

	/// <summary>What a failed wait adds of the game's state.</summary>
	protected virtual string Estado()
	{
		return "";
	}

	protected void Fallar(Sesion sesion, string que)
	{
		string texto = salida.ToString();
		Assert.Fail(que + "\n" + string.Join("\n", sesion.Fallos) + "\n" + texto.Substring(Math.Max(0, texto.Length - 6000)));
	}

	/// <summary>The orders as the host's input, one after another; fails at one that can't be carried out.</summary>
	protected void Ordenes(Sesion sesion, params string[] ordenes)
	{
		foreach (string orden in ordenes)
			if (!sesion.Ejecutar(orden))
				Fallar(sesion, "no se pudo: " + orden);
	}

	/// <summary>A new player's name and avatar on the name screen.</summary>
	protected void Registrar(Sesion sesion, string nombre)
	{
		Esperar(sesion, () => GameObject.Find("InputNombre") != null, "la pantalla del nombre");
		Assert.True(sesion.Ejecutar("type InputNombre " + nombre));
		Assert.True(sesion.Ejecutar("click Avatar2"));
		Assert.True(sesion.Ejecutar("click BotonContinuar"));
	}

	protected int Peticiones(string accion)
	{
		lock (servidor)
			return servidor.peticiones.FindAll(p => p == accion).Count;
	}

	protected static string Texto(string objeto)
	{
		GameObject go = GameObject.Find(objeto);
		return go != null ? go.GetComponent<UILabel>().text : null;
	}
}
