// The start through the host's scenes, against a game server stand-in of each test's own: a new
// player's start-up and login, his avatar chosen first, a returning player, a login reply whose
// security doesn't match, and a status that announces a newer version.
using System;
using System.Collections.Generic;
using System.IO;
using Host;
using ServidorJuego;
using UnityEngine;
using Xunit;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gestion;

public class ArranqueTests : PruebaConServidor
{
	public ArranqueTests() : base("arranque") { }

	[Fact]
	public void UnJugadorNuevoEligeNombreYEntra()
	{
		Sesion sesion = Lanzar();
		Registrar(sesion, "Ramses");
		Esperar(sesion, () => GeneralConfig.loginCompletado, "el login");

		Jugador jugador = Assert.Single(servidor.jugadores);
		Assert.Equal("ramses", jugador.Nick);
		Assert.Equal("2", jugador.Skin);
		Assert.Equal(SystemInfo.deviceUniqueIdentifier, jugador.Dispositivo);
		Assert.Equal("ramses", Usuario.GetInstance().Nick);
		Assert.Equal(2, Usuario.GetInstance().Skin);
		Assert.Equal(jugador.Id, GameConfig.GetUsuarioLocalData().GetId());
		Assert.Equal("Management", Application.loadedLevelName);
		Assert.Equal(1, Peticiones("json.gp"));
		// The guest name that the loading screen tries first is refused; the chosen one goes through.
		Assert.Equal(2, Peticiones("inicializacion.php"));
		// The name screen closes once InicializacionGestion has the login.
		Esperar(sesion, () => GameObject.Find("InputNombre") == null, "que se cierre la pantalla del nombre");
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void UnJugadorNuevoEligeElAvatarLoPrimero()
	{
		Sesion sesion = Lanzar();
		// The click as the screen shows, before a frame has run the Start that gives the avatars their selector.
		Ordenes(sesion, "click Avatar2");
		Assert.Equal(2, UnityEngine.Object.FindObjectOfType<SelectorAvatar>().IdAvatarActual);
	}

	[Fact]
	public void UnJugadorQueVuelveEntraSinElegirNombre()
	{
		Sesion primera = Lanzar();
		Registrar(primera, "Nefertiti");
		Esperar(primera, () => GeneralConfig.loginCompletado, "el registro");
		primera.Dispose();

		Sesion sesion = Lanzar();
		Esperar(sesion, () => GeneralConfig.loginCompletado, "el login de vuelta");
		Assert.Equal("nefertiti", Usuario.GetInstance().Nick);
		Assert.Equal(Assert.Single(servidor.jugadores).Id, GameConfig.GetUsuarioLocalData().GetId());
		Assert.True(GameConfig.GetRegistroPrevioServidor());
		Assert.Equal(1, Peticiones("json.gp"));
		Assert.Null(GameObject.Find("InputNombre"));
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void UnaRespuestaMalFirmadaSeReintentaYElLoginDaError()
	{
		servidor.MalFirmadas.Add("inicializacion.php");
		Sesion sesion = Lanzar();
		Registrar(sesion, "Ramses");
		string error = Language.Get("GS_LOGIN_CONNECTION_ERROR", "GESTION");
		Esperar(sesion, () => sesion.Fallos.Count > 0 && GameObject.Find("TextoError") != null
			&& GameObject.Find("TextoError").GetComponent<UILabel>().text == error, "el error del login");

		Assert.False(GeneralConfig.loginCompletado);
		Assert.Contains(sesion.Fallos, f => f.Contains("INICIALIZACION"));
		// The guest name once, then the chosen name three times.
		Assert.Equal(4, Peticiones("inicializacion.php"));
		Assert.NotNull(GameObject.Find("BotonContinuar"));
		Assert.Equal("-1", GameConfig.GetUsuarioLocalData().GetId());
	}

	[Fact]
	public void UnaVersionMasRecientePideActualizar()
	{
		servidor.VersionMasReciente = "3.2";
		Sesion sesion = Lanzar();
		PopupActualizacionRequerida popup = null;
		Esperar(sesion, () => (popup = UnityEngine.Object.FindObjectOfType<PopupActualizacionRequerida>()) != null && popup.EstaMostrandose, "el aviso de actualizar");

		Assert.Equal(3.2f, GameConfig.GetVersionMasReciente());
		Assert.Equal("UPDATE 3.2", popup.titulo.text);
		Assert.False(GeneralConfig.loginCompletado);
		Assert.Equal(0, Peticiones("inicializacion.php"));
		Assert.Empty(sesion.Fallos);
	}
}
