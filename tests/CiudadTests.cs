// The city through the host's scenes, against a game server stand-in of each test's own: a player
// registers, finishes the city tutorial (its PlayerPrefs as the tutorial leaves them, with the day's
// offers seen) and comes back to a city the server holds; then he builds (on time though frames
// are lost), rushes, cancels, collects, researches, changes his avatar, buys an altar favour, and
// his heartbeat reaches the server. Then the rules these rest on: a building's requirements, a
// rush with too few gems, a request the server refuses, and a second launch that shows the city
// as the server keeps it.
using System;
using System.Collections.Generic;
using System.IO;
using Host;
using ServidorJuego;
using UnityEngine;
using Xunit;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gestion;

public class CiudadTests : PruebaConServidor
{
	Jugador jugador;

	public CiudadTests() : base("ciudad") { }

	protected override Sesion Lanzar()
	{
		// Set by the first login of the process (a week since the last run) and read by the next.
		GeneralConfig.recibirGemasVueltaAlJuego = false;
		return base.Lanzar();
	}

	/// <summary>A failed request or exception ends the wait, which fails unless the condition holds.</summary>
	protected override bool Llega(Sesion sesion, Func<bool> condicion, int frames)
	{
		return sesion.FramesHasta(() => sesion.Fallos.Count > 0 || condicion(), frames) && condicion();
	}

	/// <summary>The popups open.</summary>
	protected override string Estado()
	{
		List<string> abiertos = new List<string>();
		foreach (UnityEngine.MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
		{
			System.Reflection.PropertyInfo p = mb.GetType().GetProperty("EstaMostrandose");
			if (p != null && (bool)p.GetValue(mb))
				abiertos.Add(mb.name);
		}
		return " (abiertos: " + string.Join(", ", abiertos) + ")";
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
		Ordenes(primera, "type InputNombre Ramses");
		Ordenes(primera, "click BotonContinuar");
		Esperar(primera, () => GeneralConfig.loginCompletado, "el registro");
		primera.Dispose();
		sesiones.Remove(primera);

		PlayerPrefsX.SetBool("Gestion_TutorialAcabado", true);
		// The day's special offer, offer to link Facebook and to rate the game already seen (they are the other areas').
		foreach (string clave in new[] { "FechaUltimaOfertaEspecial", "PopupConectarFacebook_FechaUltimoMostrado", "PopupValorarJuego_FechaUltimoMostrado" })
			PlayerPrefs.SetString(clave, DateTime.Now.ToString());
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
			&& GameObject.Find("PopupEdificio") != null && AlmacenEdificios._GetEdificio(0).tier == Servidor(() => jugador.Edificio(0).Tier)
			&& !GameObject.Find("InterfazRecursos").GetComponent<JugadorVista>().MostrandoPopup, "la ciudad");
		return sesion;
	}

	/// <summary>Opens a building's popup with a tap and waits for it.</summary>
	void Abrir(Sesion sesion, int edificio)
	{
		Ordenes(sesion, "click " + Escenas.EDIFICIOS[edificio]);
		Ordenes(sesion, "frames 10");
	}

	[Fact]
	public void UnEdificioSeMejoraYAcabaCuandoSeCumpleSuTiempo()
	{
		Sesion sesion = JugadorConCiudad(1000, 1000, 10);
		EdificioModelo almacen = AlmacenEdificios._GetEdificio(18);
		Abrir(sesion, 18);
		Ordenes(sesion, "click BotonMejorar");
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

	// On a busy machine the host lets go of the frames it falls behind: the game's clock still keeps the real time.
	[Fact]
	public void UnaMejoraAcabaASuTiempoAunqueSeHayanPerdidoFrames()
	{
		Sesion sesion = JugadorConCiudad(1000, 1000, 10);
		Abrir(sesion, 18);
		Ordenes(sesion, "click BotonMejorar");
		Esperar(sesion, () => Servidor(() => jugador.Edificio(18).EnDesarrollo), "el inicio de la mejora");
		// Its 5 seconds go by without a frame.
		System.Threading.Thread.Sleep(5500);
		Assert.True(sesion.FramesHasta(() => Servidor(() => jugador.Edificio(18).Tier) == 1 && AlmacenEdificios._GetEdificio(18).tier == 1, 60));
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void UnaMejoraSeAceleraConGemasPorElTiempoQueLeQueda()
	{
		Sesion sesion = JugadorConCiudad(1000, 1000, 10);
		EdificioModelo almacen = AlmacenEdificios._GetEdificio(19);
		Abrir(sesion, 19);
		Ordenes(sesion, "click BotonMejorar");
		Esperar(sesion, () => Servidor(() => jugador.Edificio(19).EnDesarrollo), "el inicio de la mejora");
		Ordenes(sesion, "click BotonTerminar");
		Esperar(sesion, () => Servidor(() => jugador.Edificio(19).Tier) == 1, "la mejora pagada");
		// 15 minutes of building, nearly all left: the tier's whole gem price, rounded up.
		Assert.Equal(10 - almacen.MonedasPremiumSubirTier[0], Servidor(() => jugador.Gemas));
		Assert.Equal(jugador.Gemas, Usuario.GetInstance().MonedasPremium);
		Assert.Equal(1, almacen.tier);
		Assert.False(almacen.EnDesarrollo);
		Assert.False(Servidor(() => jugador.Edificio(19).EnDesarrollo));
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void UnaMejoraCanceladaDevuelveLoQueFaltaPorConstruir()
	{
		Sesion sesion = JugadorConCiudad(1000, 1000, 10);
		Abrir(sesion, 7);
		Ordenes(sesion, "click BotonMejorar");
		Esperar(sesion, () => Servidor(() => jugador.Edificio(7).EnDesarrollo), "el inicio de la mejora");
		Assert.Equal(1000 - AlmacenEdificios._GetEdificio(7).PiedrasSubirTier[0], Servidor(() => jugador.Piedra));
		Ordenes(sesion, "click BotonCancelar");
		Ordenes(sesion, "click BotonAceptar");
		Esperar(sesion, () => !Servidor(() => jugador.Edificio(7).EnDesarrollo), "la cancelacion");
		// A few seconds of 15 minutes gone: the refund is the price but for a stone or two.
		Assert.InRange(Servidor(() => jugador.Piedra), 995, 1000);
		Assert.InRange(Usuario.GetInstance().Piedras, 995, 1000);
		Assert.Equal(0, AlmacenEdificios._GetEdificio(7).tier);
		Assert.False(AlmacenEdificios._GetEdificio(7).EnDesarrollo);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void UnaMinaDaLoProducidoHastaSuMaximoYElDelAlmacen()
	{
		// The first mine has made an hour's gold (0.055556 a second: 200), the second ten hours'
		// (2000, more than its 500), and the gold storage holds 2000.
		Sesion sesion = JugadorConCiudad(1400, 1000, 10, j =>
		{
			j.Edificio(3).UltimaObtencion = DateTime.Now.AddHours(-1);
			j.Edificio(4).Tier = 1;
			j.Edificio(4).UltimaObtencion = DateTime.Now.AddHours(-10);
		});
		Abrir(sesion, 3);
		Esperar(sesion, () => Servidor(() => jugador.Oro) == 1600, "el oro de la primera mina");
		Esperar(sesion, () => Usuario.GetInstance().Monedas == 1600, "el oro en la barra");
		Ordenes(sesion, "click BotonCerrar");
		Abrir(sesion, 4);
		Esperar(sesion, () => Servidor(() => jugador.Oro) == 2000, "el oro de la segunda mina");
		Esperar(sesion, () => Usuario.GetInstance().Monedas == 2000, "el oro en la barra");
		Assert.Equal(2000, Usuario.GetInstance().MaximoMonedas);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void UnaUnidadSeInvestigaEnElCuartel()
	{
		Sesion sesion = JugadorConCiudad(1000, 1000, 10);
		// The barracks' first unit: its first tier is ready at once, the second takes 15 minutes.
		MejoraModelo unidad = AlmacenMejoras._GetMejoraEnOrden(PETICION_MEJORA_TIPO.UNIDAD, 0, 0);
		Abrir(sesion, 8);
		Ordenes(sesion, "click 5Unidades/GridUnidades/1WidgetUnidad");
		Ordenes(sesion, "click PopupUnidad/ContenedorPopupMovil/5Mejorar/BotonMejorar");
		Esperar(sesion, () => Servidor(() => jugador.Mejora(unidad.Id).Tier) == 1 && unidad.tier == 1, "la unidad investigada");
		Assert.Equal(1000 - unidad.MonedasSubirTier[0], Servidor(() => jugador.Oro));
		Assert.Equal(jugador.Oro, Usuario.GetInstance().Monedas);

		Ordenes(sesion, "click PopupUnidad/ContenedorPopupMovil/5Mejorar/BotonMejorar");
		Esperar(sesion, () => Servidor(() => jugador.Mejora(unidad.Id).EnDesarrollo), "la segunda investigacion");
		Ordenes(sesion, "click PopupUnidad/ContenedorPopupMovil/4EnConstruccion/BotonTerminar");
		Esperar(sesion, () => Servidor(() => jugador.Mejora(unidad.Id).Tier) == 2 && unidad.tier == 2, "la investigacion pagada");
		Assert.Equal(10 - unidad.MonedasPremiumSubirTier[1], Servidor(() => jugador.Gemas));
		Assert.Equal(1000 - unidad.MonedasSubirTier[0] - unidad.MonedasSubirTier[1], Servidor(() => jugador.Oro));
		Assert.False(unidad.EnDesarrollo);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void ElJugadorCambiaSuAvatar()
	{
		Sesion sesion = JugadorConCiudad(1000, 1000, 10);
		Ordenes(sesion, "click BotonAvatar");
		Ordenes(sesion, "click AvatarSkin3");
		Ordenes(sesion, "click BotonModificar");
		Esperar(sesion, () => Servidor(() => jugador.Skin) == "3", "el avatar nuevo");
		Assert.Equal(3, Usuario.GetInstance().Skin);
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void UnFavorDelAltarSeCompraConGemas()
	{
		Sesion sesion = JugadorConCiudad(1000, 1000, 150);
		Abrir(sesion, 22);
		Ordenes(sesion, "click BotonComprarIsis");
		Esperar(sesion, () => Servidor(() => jugador.FechaIsis) != DateTime.MinValue, "el favor de Isis");
		Assert.Equal(50, Servidor(() => jugador.Gemas));
		Assert.Equal(50, Usuario.GetInstance().MonedasPremium);
		Assert.True(GeneralConfig.GetFechaFinFavorIsis() > GameConfig.GetFechaActual());
		Assert.Equal(GeneralConfig.FACTOR_FAVOR_ISIS_PRODUCCION, GeneralConfig.GetFactorBonusProduccion());
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void ElJugadorAvisaDeQueSigueConectado()
	{
		Sesion sesion = JugadorConCiudad(1000, 1000, 10);
		DateTime entrada = DateTime.Now;
		// StillAlive says so every timeOut seconds (5).
		Esperar(sesion, () => Servidor(() => jugador.VistoPorUltimaVez) > entrada, "el aviso");
		Assert.Empty(sesion.Fallos);
	}

	// The device's back key closes the popup on top (GestionBotonAtras: each popup pushes its callback);
	// with none open it asks whether to quit: "no" keeps the game, "yes" ends it (Application.Quit).
	[Fact]
	public void LaTeclaAtrasCierraElPopupYSinNingunoPreguntaSiSalir()
	{
		Sesion sesion = JugadorConCiudad(1000, 1000, 10);
		Abrir(sesion, 22);
		PopupAltar altar = UnityEngine.Object.FindObjectOfType<PopupAltar>();
		Assert.True(altar.EstaMostrandose);
		Ordenes(sesion, "back");
		Assert.False(altar.EstaMostrandose);

		string si = Language.Get("OT_QUIT_ALERT_POSITIVE_BUTTON", "OTROS"), no = Language.Get("OT_QUIT_ALERT_NEGATIVE_BUTTON", "OTROS");
		Ordenes(sesion, "back");
		Ordenes(sesion, "click " + no);
		Ordenes(sesion, "frames 30");
		Assert.False(sesion.Salir);

		Ordenes(sesion, "back");
		Assert.False(sesion.Ejecutar("click " + si));
		Assert.True(sesion.Salir);
		Assert.Empty(sesion.Fallos);
	}

	/////////////////////////////////////////////////////////////////////////
	// Rules

	[Fact]
	public void SinLosRequisitosOSinGemasBastantesLaCiudadNoAvanza()
	{
		Sesion sesion = JugadorConCiudad(1000, 1000, 0);
		// The laboratory asks for the town centre at tier 3; it is at 2.
		Abrir(sesion, 9);
		Assert.Null(GameObject.Find("BotonMejorar"));
		UILabel explicacion = GameObject.Find("PopupEdificioSimple/ContenedorPopupMovil/explicacionRequisitoMejorar/textoExplicacion").GetComponent<UILabel>();
		Assert.Equal(string.Format(Language.Get("GS_URBAN_CENTER_REQUISITE_EXPLANATION", "GESTION"), 3), explicacion.text);
		Ordenes(sesion, "click BotonCerrar");

		// A rush with no gems: the client offers them for money instead (a purchase never paid here).
		Abrir(sesion, 19);
		Ordenes(sesion, "click BotonMejorar");
		Esperar(sesion, () => Servidor(() => jugador.Edificio(19).EnDesarrollo), "el inicio de la mejora");
		int peticiones = Servidor(() => servidor.peticiones.Count);
		Ordenes(sesion, "click BotonTerminar");
		Ordenes(sesion, "frames 60");
		Assert.DoesNotContain("edificio_actions.php", Servidor(() => servidor.peticiones.GetRange(peticiones, servidor.peticiones.Count - peticiones)));
		Assert.Equal(0, AlmacenEdificios._GetEdificio(19).tier);
		Assert.True(AlmacenEdificios._GetEdificio(19).EnDesarrollo);
		Assert.Equal(0, Usuario.GetInstance().MonedasPremium);
		Assert.Equal(0, Servidor(() => jugador.Edificio(19).Tier));
		Assert.True(Servidor(() => jugador.Edificio(19).EnDesarrollo));
		Assert.Empty(sesion.Fallos);
	}

	[Fact]
	public void ElServidorRechazaLoQueNoSePuedePagarYLaCiudadVuelveASuEstado()
	{
		Sesion sesion = JugadorConCiudad(1000, 1000, 10);
		// The gold has gone elsewhere since the login: the client still sees 1000.
		lock (servidor)
			jugador.Oro = 100;
		Abrir(sesion, 19);
		Ordenes(sesion, "click BotonMejorar");
		Esperar(sesion, () => Usuario.GetInstance().Monedas == 700, "la mejora en el cliente");
		Ordenes(sesion, "frames 30");
		Assert.False(Servidor(() => jugador.Edificio(19).EnDesarrollo));
		Assert.Equal(100, Servidor(() => jugador.Oro));
		sesion.Dispose();
		sesiones.Remove(sesion);

		// The next launch shows the city as the server keeps it.
		Sesion otra = Lanzar();
		Esperar(otra, () => GameObject.Find("PopupEdificio") != null && InicializacionGestion.GetInstance().WidgetsAdicionalesCargados, "la ciudad otra vez");
		Assert.Equal(100, Usuario.GetInstance().Monedas);
		Assert.False(AlmacenEdificios._GetEdificio(19).EnDesarrollo);
		Assert.Equal(2, AlmacenEdificios._GetEdificio(0).tier);
		Assert.Equal(1, AlmacenEdificios._GetEdificio(8).tier);
		Assert.Empty(otra.Fallos);
	}
}
