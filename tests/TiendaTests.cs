// The shop through the host's scenes, against a game server stand-in of each test's own: gold bought
// for gems, a gem pack that billing leaves unpaid, a purchase the test marks paid, the special offer,
// a video with none to show, the daily streak, the welcome-back gems and a promo code; then the rules
// they rest on: the price per amount, too few gems, the daily video limit, the streak after a missed day,
// the new mission the streak brings after a claimed one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Host;
using ServidorJuego;
using UnityEngine;
using Xunit;
using zaltanix.osiris;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gestion;

public class TiendaTests : PruebaConServidor
{
	public TiendaTests() : base("tienda", fallosCortan: true) { }

	public override void Dispose()
	{
		base.Dispose();
		Prime31.IAP.androidPurchasedItems.Clear();
	}

	/// <summary>A launch of the app in the test's PlayerPrefs folder: the game's statics as a new process has them.</summary>
	protected override Sesion Lanzar()
	{
		foreach (Sesion s in sesiones)
			s.Dispose();
		GeneralConfig.recibirGemasVueltaAlJuego = false;
		ReglasEstado.Poner(typeof(PopupOfertaEspecial), "primeraActivacionSesion", true);
		return base.Lanzar();
	}

	/// <summary>
	/// A new player signs up; then his city tutorial is done, as the tutorial leaves his
	/// PlayerPrefs, and the server has his last login that many days back with that streak.
	/// </summary>
	void Registrar(int dias = 0, int racha = 1)
	{
		Sesion sesion = Lanzar();
		Registrar(sesion, "Ramses");
		Esperar(sesion, () => GeneralConfig.loginCompletado && GameObject.Find("InputNombre") == null, "el login");
		sesion.Dispose();
		PlayerPrefs.SetInt("Gestion_TutorialAcabado", 1);
		Jugador j = Jugador();
		lock (servidor)
		{
			j.UltimaConexion = j.UltimaConexion.AddDays(-dias);
			j.Racha = racha;
		}
	}

	/// <summary>The player comes back to his city.</summary>
	Sesion Entrar()
	{
		Sesion sesion = Lanzar();
		Esperar(sesion, () => GeneralConfig.loginCompletado && Application.loadedLevelName == "Management", "el login de vuelta");
		return sesion;
	}

	/// <summary>A player signed up, his tutorial done, comes back that many days later.</summary>
	Sesion Volver(int dias = 0, int racha = 1)
	{
		Registrar(dias, racha);
		return Entrar();
	}

	Jugador Jugador()
	{
		lock (servidor)
			return Assert.Single(servidor.jugadores);
	}

	/// <summary>Clicks once the object shows, a frame later, as a player's tap comes.</summary>
	void Pulsar(Sesion sesion, string objeto)
	{
		Esperar(sesion, () => GameObject.Find(objeto) != null, objeto);
		sesion.Frame();
		Assert.True(sesion.Ejecutar("click " + objeto), string.Join("\n", sesion.Fallos));
	}

	/// <summary>The player's first gold store built (tier 1), as the city would have it: room for 2000 gold.</summary>
	static void AlmacenDeOro()
	{
		Array.Find(AlmacenEdificios.edificios, e => e.MaximoMonedaTier != null).tier = 1;
	}

	[Fact]
	public void ElOroSeCompraConGemas()
	{
		Sesion sesion = Volver();
		AlmacenDeOro();
		Pulsar(sesion, "BotonTienda");
		Pulsar(sesion, "BotonTiendaOro");
		int oro = Mathf.FloorToInt(Usuario.GetInstance().MaximoMonedas * 0.1f);
		int precio = GeneralConfig.ConvertirRecursosEnGemas(oro);
		Assert.Equal(oro.ToString(), GameObject.Find("PackOro0/textoRecursos").GetComponent<UILabel>().text);
		Assert.Equal(precio.ToString(), GameObject.Find("PackOro0/textoPrecio").GetComponent<UILabel>().text);
		int antes = Jugador().Oro;
		Pulsar(sesion, "PackOro0/oBotonComprar");
		Esperar(sesion, () => Peticiones("general_actions.php") == 1 && WebServices.GetInstance().GetTarget() == null, "la compra");

		Jugador j = Jugador();
		Assert.Equal(antes + oro, j.Oro);
		Assert.Equal(5 - precio, j.Gemas);
		Assert.Equal(antes + oro, Usuario.GetInstance().Monedas);
		Assert.Equal(5 - precio, Usuario.GetInstance().MonedasPremium);
		Assert.False(UnityEngine.Object.FindObjectOfType<PopupTiendaOro>().EstaMostrandose);
		// The bought gold flies to the counter.
		Esperar(sesion, () => GameObject.Find("InterfazRecursos/textoMonedas").GetComponent<UILabel>().text == (antes + oro).ToString(), "el oro en el contador");
	}

	[Fact]
	public void UnPackDeGemasQueNoSePagaNoDaNada()
	{
		Sesion sesion = Volver();
		Pulsar(sesion, "BotonTienda");
		Pulsar(sesion, "BotonTiendaGemas");
		Assert.Equal(GeneralConfig._GetGemasPorPack(2).ToString(), GameObject.Find("PackGemas2/textoRecursos").GetComponent<UILabel>().text);
		Pulsar(sesion, "PackGemas2");
		Esperar(sesion, () => salida.ToString().Contains("OnCompra, result: False"), "la compra sin pagar");
		sesion.FramesHasta(() => false, 30);

		Assert.Contains("purchase of pack_2 not paid", salida.ToString());
		Assert.Equal(5, Usuario.GetInstance().MonedasPremium);
		Assert.Equal(5, Jugador().Gemas);
		Assert.Equal(0, Peticiones("general_actions.php"));
		// The shop stays open to try again; the wait is gone.
		Assert.True(UnityEngine.Object.FindObjectOfType<PopupTiendaGemas>().EstaMostrandose);
		Assert.False(UnityEngine.Object.FindObjectOfType<PopupEspera>().EstaMostrandose);
	}

	[Fact]
	public void UnaCompraQueLaPruebaPagaSeVerificaYSeEntrega()
	{
		Registrar();
		// The store holds a purchase of pack 2 that the test has paid and the game has not consumed.
		Prime31.IAP.androidPurchasedItems.Add(new Prime31.GooglePurchase { productId = "pack_2" });
		Sesion sesion = Lanzar();
		Esperar(sesion, () => GeneralConfig.loginCompletado && Prime31.IAP.androidPurchasedItems.Count == 0
			&& Peticiones("general_actions.php") == 1 && WebServices.GetInstance().GetTarget() == null, "la compra pendiente");

		int gemas = GeneralConfig._GetGemasPorPack(2);
		Assert.Equal(5 + gemas, Jugador().Gemas);
		Assert.Equal(new[] { "2" }, Jugador().Inapps);
		Assert.Equal(5 + gemas, Usuario.GetInstance().MonedasPremium);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void LaOfertaEspecialSinPagarNoDaNada()
	{
		Sesion sesion = Volver();
		// The offer opens by itself at the first login with the tutorial done; its buy button comes in with the animation.
		PopupOfertaEspecial oferta = UnityEngine.Object.FindObjectOfType<PopupOfertaEspecial>();
		Esperar(sesion, () => oferta.EstaMostrandose, "la oferta");
		Pulsar(sesion, "BotonComprarOferta");
		Esperar(sesion, () => salida.ToString().Contains("purchase of pack_1 not paid"), "la compra de la oferta");
		sesion.FramesHasta(() => false, 30);

		Assert.False(GeneralConfig.oferta1Comprada);
		Assert.Equal(2, Usuario.GetInstance().Skin);
		Assert.Equal(5, Usuario.GetInstance().MonedasPremium);
		Assert.Equal(5, Jugador().Gemas);
		Assert.Equal(0, Peticiones("general_actions.php"));
		Assert.True(oferta.EstaMostrandose);
	}

	[Fact]
	public void UnVideoSinAnuncioDaElMensajeDelJuego()
	{
		Sesion sesion = Volver();
		Pulsar(sesion, "BotonVideo");
		PopupEspera espera = UnityEngine.Object.FindObjectOfType<PopupEspera>();

		Assert.True(espera.EsError);
		Assert.Equal(Language.Get("OT_VIDEO_AD_FAILED_ERROR", "OTROS"), espera.textoExplicacion.text);
		Assert.Equal(1, PlayerPrefs.GetInt("BotonVideo_VideosVistos", 0));
		Assert.Null(GameObject.Find("BotonVideo"));
		Assert.Equal(0, Peticiones("general_actions.php"));
	}

	[Fact]
	public void LaRachaDelDiaSeCobra()
	{
		Sesion sesion = Volver(1, 3);
		int recompensa = GeneralConfig._GetRecompensasRachasDiarias(3);
		PopupRachaDiaria popup = UnityEngine.Object.FindObjectOfType<PopupRachaDiaria>();
		Esperar(sesion, () => popup.EstaMostrandose, "la racha");

		Assert.Equal(4, GameConfig.GetUsuarioLocalData().GetRacha());
		Assert.Equal(5 + recompensa, Usuario.GetInstance().MonedasPremium);
		Assert.Equal(5 + recompensa, Jugador().Gemas);
		Assert.Equal(recompensa.ToString(), GameObject.Find("IndicadorRacha4/textoBoton").GetComponent<UILabel>().text);
		Pulsar(sesion, "IndicadorRacha4/oBoton");
		Esperar(sesion, () => !popup.EstaMostrandose, "que se cierre la racha");

		Assert.True(Usuario.GetInstance().RachaCobrada);
		Assert.Equal(5 + recompensa, Usuario.GetInstance().MonedasPremium);
		// The video it offers then has none to show, and the chain goes on to the special offer.
		Esperar(sesion, () => UnityEngine.Object.FindObjectOfType<PopupOfertaEspecial>().EstaMostrandose, "la oferta tras la racha");
	}

	[Fact]
	public void LasGemasDeVueltaSeCobranUnaVez()
	{
		Registrar(8);
		GeneralConfig.FechaUltimaEjecucion = DateTime.Now.AddDays(-8);
		Sesion sesion = Lanzar();
		PopupGemasGratis popup = null;
		Esperar(sesion, () => (popup = UnityEngine.Object.FindObjectOfType<PopupGemasGratis>()) != null && popup.EstaMostrandose, "las gemas de vuelta");
		int gemas = Jugador().Gemas;
		Pulsar(sesion, "BotonCobrarGemasGratis");
		Esperar(sesion, () => Peticiones("general_actions.php") == 1 && WebServices.GetInstance().GetTarget() == null, "el cobro");

		Assert.Equal(gemas + 20, Jugador().Gemas);
		Assert.False(GeneralConfig.recibirGemasVueltaAlJuego);
		// The next login, the same day, offers them no more.
		sesion = Lanzar();
		Esperar(sesion, () => GeneralConfig.loginCompletado && Application.loadedLevelName == "Management" && UnityEngine.Object.FindObjectOfType<PopupOfertaEspecial>().EstaMostrandose, "el login siguiente");
		Assert.False(UnityEngine.Object.FindObjectOfType<PopupGemasGratis>().EstaMostrandose);
		Assert.Equal(gemas + 20, Jugador().Gemas);
	}

	[Fact]
	public void UnCodigoPromocionalDaSusGemasUnaVez()
	{
		servidor.CodigosPromocionales["HORUS"] = 50;
		Sesion sesion = Volver();
		PeticionPromocodes primera = new PeticionPromocodes(PeticionPromocodes.PETICION_PROMOCODES_ACCION.SEND_PROMO, "horus");
		Esperar(sesion, () => primera.resultadoOk, "la respuesta al codigo");
		Assert.Equal(55, Usuario.GetInstance().MonedasPremium);
		Assert.Equal(55, Jugador().Gemas);

		PeticionPromocodes segunda = new PeticionPromocodes(PeticionPromocodes.PETICION_PROMOCODES_ACCION.SEND_PROMO, "HORUS");
		Esperar(sesion, () => segunda.resultadoOk, "la respuesta al codigo usado");
		Assert.False(segunda.resultadoLogicoOk);
		Assert.Equal(55, Usuario.GetInstance().MonedasPremium);
		Assert.Equal(55, Jugador().Gemas);
	}

	/// <summary>Gems per amount grow with its square root, at least one.</summary>
	[Fact]
	public void ElPrecioCreceConLaRaizDeLaCantidad()
	{
		Assert.Equal(0, GeneralConfig.ConvertirRecursosEnGemas(0));
		Assert.Equal(1, GeneralConfig.ConvertirRecursosEnGemas(1));
		Assert.Equal(3, GeneralConfig.ConvertirRecursosEnGemas(100));
		Assert.Equal(4, GeneralConfig.ConvertirRecursosEnGemas(200));
		Assert.Equal(25, GeneralConfig.ConvertirRecursosEnGemas(10000));
	}

	[Fact]
	public void ConMenosGemasQueElPrecioSePideElPackQueFalta()
	{
		Sesion sesion = Volver();
		AlmacenDeOro();
		Pulsar(sesion, "BotonTienda");
		Pulsar(sesion, "BotonTiendaOro");
		// Filling the store costs more gems than the player holds: billing is asked for the pack that covers them.
		int antes = Usuario.GetInstance().Monedas;
		int oro = Usuario.GetInstance().MaximoMonedas - antes;
		int faltan = GeneralConfig.ConvertirRecursosEnGemas(oro) - 5;
		Assert.True(faltan > 0);
		Pulsar(sesion, "PackOro2/oBotonComprar");
		string pack = "pack_" + GeneralConfig._GetMenorPackGemasSuficiente(faltan);
		Esperar(sesion, () => salida.ToString().Contains("purchase of " + pack + " not paid"), "la compra del pack");
		sesion.FramesHasta(() => false, 30);

		Assert.Equal(antes, Usuario.GetInstance().Monedas);
		Assert.Equal(5, Usuario.GetInstance().MonedasPremium);
		Assert.Equal(0, Peticiones("general_actions.php"));
		Assert.True(UnityEngine.Object.FindObjectOfType<PopupTiendaOro>().EstaMostrandose);
	}

	[Fact]
	public void LosVideosDelDiaTienenLimite()
	{
		ReglasEstado.Reiniciar();
		GameConfig.fechaReferenciaServidor = DateTime.Now;
		VideoAdControlador videos = new GameObject("VideoAdControlador").AddComponent<VideoAdControlador>();
		string hoy = GameConfig.GetFechaActual().ToString("dd-MM-yyyy H:mm:ss", CultureInfo.InvariantCulture);
		PlayerPrefs.SetString("VideoAdControlador_FechaUltimoReinicioVideosVistos", hoy);
		videos.VideosVistos = 9;
		Assert.False(videos.IsMaxVideosVistosAlcanzado());
		videos.VideosVistos = 10;
		Assert.True(videos.IsMaxVideosVistosAlcanzado());

		// A new day starts the count again.
		string ayer = GameConfig.GetFechaActual().AddDays(-1).ToString("dd-MM-yyyy H:mm:ss", CultureInfo.InvariantCulture);
		PlayerPrefs.SetString("VideoAdControlador_FechaUltimoReinicioVideosVistos", ayer);
		Assert.False(videos.IsMaxVideosVistosAlcanzado());
		Assert.Equal(0, videos.VideosVistos);
	}

	[Fact]
	public void TrasUnDiaPerdidoLaRachaVuelveAlPrimero()
	{
		Sesion sesion = Volver(2, 5);
		PopupRachaDiaria popup = UnityEngine.Object.FindObjectOfType<PopupRachaDiaria>();
		Esperar(sesion, () => popup.EstaMostrandose, "la racha");

		Assert.Equal(1, GameConfig.GetUsuarioLocalData().GetRacha());
		Assert.Equal(1, Jugador().Racha);
		Assert.Equal(5 + GeneralConfig._GetRecompensasRachasDiarias(0), Jugador().Gemas);
		Assert.NotNull(GameObject.Find("IndicadorRacha1/oBoton"));
		Assert.Null(GameObject.Find("IndicadorRacha6/oBoton"));
	}

	[Fact]
	public void TrasUnaMisionCobradaLaRachaDelDiaTraeOtra()
	{
		Registrar(1);
		// The mission in play claimed on the last day, as Misiones keeps it.
		PlayerPrefs.SetInt("IndiceMision", 1);
		PlayerPrefsX.SetBool("PrimeraMision", false);
		PlayerPrefsX.SetBool("MisionCobrada", true);
		Sesion sesion = Entrar();
		PopupRachaDiaria popup = UnityEngine.Object.FindObjectOfType<PopupRachaDiaria>();
		Esperar(sesion, () => popup.EstaMostrandose, "la racha");

		// The popup announces a new mission, and it is the one in play.
		Assert.True(popup.tweenMarcoMision.gameObject.activeSelf);
		Assert.False(zaltanix.osiris.estadisticas.Misiones.MisionCobrada());
		Assert.False(PlayerPrefsX.GetBool("MisionCobrada", true));
		Assert.Empty(sesion.Fallos);
	}
}
