// The faults mended in the classes added for the build, where a job rests on them: the gem shop's packs
// and the special offer as their callers number them (from 1), and the sandstorm cast online.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using zaltanix.osiris;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gameplay;
using zaltanix.util;
using Jugador = zaltanix.osiris.gameplay.JugadorControlador;

public class FallosTests
{
	public FallosTests() { ReglasEstado.Reiniciar(); }

	// The gem shop shows pack i + 1 on button i (PopupTiendaGemas.Activar): every pack once, from the
	// smallest. A shortfall of gems buys the smallest pack that covers it, by the same number; past the
	// largest, the largest.
	[Fact]
	public void TiendaDeGemasMuestraCadaPackUnaVezDesdeElMenor()
	{
		int packs = GeneralConfig._GetNumeroPacks();
		int[] gemas = Enumerable.Range(1, packs).Select(GeneralConfig._GetGemasPorPack).ToArray();
		Assert.Equal(new[] { 80, 200, 480, 1000, 2200, 6000 }, gemas);
		Assert.Equal(1, GeneralConfig._GetMenorPackGemasSuficiente(1));
		Assert.Equal(2, GeneralConfig._GetMenorPackGemasSuficiente(gemas[0] + 1));
		Assert.Equal(packs, GeneralConfig._GetMenorPackGemasSuficiente(gemas[packs - 1] + 1));
	}

	// PopupOfertaEspecial.ActualizarPrecio sells offer 1 at the price of pack 1 against 200 gems and
	// offer 2 at that of pack 2 against 480: each shows a discount above 0%. Each offer (GameConfig.GetOferta,
	// 1 or 2) announces its own discount (NotificacionOferta).
	[Fact]
	public void OfertaEspecialConDescuento()
	{
		Assert.True(1f - GeneralConfig._GetGemasPorPack(1) / 200f > 0f);
		Assert.True(1f - GeneralConfig._GetGemasPorPack(2) / 480f > 0f);
		Assert.Equal(0.5f, GeneralConfig._GetPorcentajeOferta(1));
		Assert.Equal(0.6f, GeneralConfig._GetPorcentajeOferta(2));
	}

	/// <summary>What reaches the rival: the RPCs NetworkGameplay sends, taken on its own object before
	/// NetworkGameplay's handlers (the room's only client gets them when they go to all).</summary>
	class Rival : UnityEngine.MonoBehaviour
	{
		public readonly List<string> recibido = new List<string>();

		[RPC]
		void gpNetTormentaArena(int numPlayer, int hechizoID) { recibido.Add("tormenta " + numPlayer); }

		[RPC]
		void gpBloquearTorre(int numPlayer, int idTorre, int hechizoID) { recibido.Add("bloquear " + numPlayer + " " + idTorre); }
	}

	/// <summary>A behaviour of the battle as its scene holds it, disabled so only what the cast calls runs.</summary>
	static T Parado<T>(string nombre) where T : UnityEngine.MonoBehaviour
	{
		T c = new GameObject(nombre).AddComponent<T>();
		c.enabled = false;
		return c;
	}

	static bool Frames(int n, System.Func<bool> condicion)
	{
		for (int i = 0; i < n && !condicion(); i++)
		{
			Motor.Frame();
			System.Threading.Thread.Sleep(10);  // the relay's answers come over TCP
		}
		return condicion();
	}

	// Online, the attack spells button casts the sandstorm on the rival's towers
	// (BotonHechizos -> GameplayController.HechizoTormentaArena): the rival gets each tower blocked
	// (BloquearTorre), and no sandstorm of its own to run.
	[Fact]
	public void TormentaDeArenaEnRedLlegaAlRivalUnaVez()
	{
		using RelayPhoton.Relay relay = new RelayPhoton.Relay().Iniciar();
		ServerSettings.Relay = relay.Direccion;
		if (PhotonNetwork.connected)
		{
			PhotonNetwork.Disconnect();
			Frames(10, () => !PhotonNetwork.connected);
		}
		PhotonNetwork.ConnectUsingSettings("prueba");
		Assert.True(Frames(300, () => PhotonNetwork.insideLobby));
		PhotonNetwork.CreateRoom("prueba");
		Assert.True(Frames(300, () => PhotonNetwork.room != null));
		CondicionesPartida.GetInstance().TipoPartida = CondicionesPartida.enumTipoPartida.ESCARAMUZA;

		Rival rival = null;
		BotonHechizos boton = null;
		Motor.Construir(() =>
		{
			GameObject red = new GameObject("NetworkGameplay");
			rival = red.AddComponent<Rival>();
			NetworkGameplay net = red.AddComponent<NetworkGameplay>();
			typeof(NetworkGameplay).GetField("PhotonOthersTarget", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(net, PhotonTargets.All);

			GameplayController gc = Parado<GameplayController>("GameplayController");
			gc.faraones = new FaraonControlador[0];
			gc.jugadores = new Jugador[2];
			for (int i = 0; i < 2; i++)
			{
				gc.jugadores[i] = Parado<Jugador>("Jugador" + i);
				gc.jugadores[i].modelo = Parado<JugadorModelo>("Modelo" + i);
				gc.jugadores[i].condiciones = new LimitadorJugadorLocalGameplay();
			}
			gc.jugadorLocal = gc.jugadores[0];
			gc.jugadorRival = gc.jugadores[1];

			// One tower of the rival's, built (model 10), to be blocked.
			TorreControlador torre = Parado<TorreControlador>("Torre");
			torre.modelo = AlmacenTorres._GetModeloGameplay(10, gc.jugadorRival.condiciones);
			torre.vista = Parado<TorreVista>("TorreVista");
			torre.vista.spriteBloqueda = new GameObject("SpriteBloqueda").AddComponent<tk2dSpriteAnimator>();
			GameObject tap = new GameObject("_SpriteTap");
			tap.transform.parent = torre.vista.spriteBloqueda.transform;
			tap.AddComponent<tk2dSprite>();
			tap.AddComponent<SpriteTweenAlpha>().enabled = false;
			gc.jugadorRival.modelo.torres = new[] { torre };

			UIGeneral ui = Parado<UIGeneral>("UIGeneral");
			ui.magiasJugador1 = ui.magiasJugador2 = new IndicadorMagia[0];
			ui.mostrandoHechizo = true;
			Parado<TorreUIManager>("TorreUIManager");
			new GameObject("AudioCollection").AddComponent<AudioCollection>();
			boton = new GameObject("BotonHechizosAtaque").AddComponent<BotonHechizos>();
			boton.botones = new BotonHechizoIndividual[0];
		});
		GameplayController.InNet = true;

		boton.OnClickHechizoAtaque1();
		Assert.True(Frames(30, () => rival.recibido.Count > 0));
		Frames(30, () => false);

		Assert.Equal(new[] { "bloquear 1 0" }, rival.recibido);
		Assert.True(boton.bloqueado);
		Assert.Empty(Motor.Excepciones);

		GameplayController.InNet = false;
		PhotonNetwork.Disconnect();
		Frames(10, () => !PhotonNetwork.connected);
	}
}
