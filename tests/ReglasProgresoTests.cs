// Progress: the statistics (Estadisticas) and what they feed, the current mission (Misiones) and the
// achievements (Logros, Logro).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using zaltanix.osiris.almacen;
using zaltanix.osiris.estadisticas;

public class ReglasProgresoTests
{
	public ReglasProgresoTests() { ReglasEstado.Reiniciar(); }

	/// <summary>Local data as the server sends it, then the statistics loaded from it.</summary>
	static void Datos(Dictionary<string, object> respuesta)
	{
		GameConfig.SetUsuarioLocalData(new UsuarioLocalData(respuesta, null));
		Usuario.GetInstance().ActualizarGeneral();
		Estadisticas.Iniciar();
	}

	/// <summary>A fresh mission drawn (counters at 0), then the saved index set to this one and loaded.</summary>
	static void Mision(int id)
	{
		Misiones.ObtenerNuevaMision();
		PlayerPrefs.SetInt("IndiceMision", id);
		PlayerPrefsX.SetBool("PrimeraMision", false);
		Misiones.GetInstance().Iniciar();
		Assert.Equal(id, Misiones.GetInstance().GetMisionActual().Id);
	}

	static void Veces(int n, System.Action accion) { for (int i = 0; i < n; i++) accion(); }

	// Progress is the statistic over the target, capped at 1 (tower builder: 50 towers).
	[Theory]
	[InlineData(20, 0.4f)]
	[InlineData(80, 1f)]
	public void PorcentajeDeUnLogro(int torres, float porcentaje)
	{
		Datos(new Dictionary<string, object> { { "torres_creadas", (long)torres } });
		Assert.Equal(porcentaje, AlmacenLogros.logros[73].PorcentajeCompletado, 4);
	}

	// At start the campaign statistics come from the saved scores: a level with a score (0 too) is
	// completed, a campaign when all its levels are; an achievement for one level follows its score.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void CampanyasCompletadasSalenDeLasPuntuaciones(bool todos)
	{
		int niveles = todos ? GeneralConfig._GetNivelesCampaign(0) : 3;
		var puntos = Enumerable.Range(1, niveles).Select(n => "1_" + n + "_" + (n == 3 ? 0 : 10));
		Datos(new Dictionary<string, object> { { "campa", string.Join("=", puntos) } });
		Logros.GetInstance().IniciarForzado();

		Assert.Equal(niveles, Estadisticas.NivelesCampaignCompletados);
		Assert.Equal(todos ? 1 : 0, Estadisticas.CampaignsCompletadas);
		Assert.True(AlmacenLogros.logros[9].completado);     // chapter 1, level 3
		Assert.Equal(todos, AlmacenLogros.logros[10].completado);   // chapter 1, level 6
		Assert.Equal(todos, AlmacenLogros.logros[6].completado);
	}

	// Reaching a target completes the achievement; one the server lists as claimed is not to claim.
	[Theory]
	[InlineData("", 1)]
	[InlineData("12", 0)]
	public void LogroCumplidoQuedaPorCobrar(string cobrados, int porCobrar)
	{
		Datos(new Dictionary<string, object> { { "logros", cobrados } });
		Logros.GetInstance().IniciarForzado();
		Veces(4, Estadisticas.AddPartidaNormalJugada);
		Assert.Equal(0, Logros.GetInstance().CalcularLogrosPorCobrar());

		Estadisticas.AddPartidaNormalJugada();
		Assert.True(AlmacenLogros.logros[12].completado);
		Assert.Equal(porCobrar, Logros.GetInstance().CalcularLogrosPorCobrar());
		Assert.Equal(porCobrar, Logros.GetInstance().CalcularLogrosPorCobrarTier(Logro.TipoTier.MADERA));
	}

	// A mission is complete only once all its goals are met (mission 1: win a match, summon 10 units).
	[Fact]
	public void MisionCompletaConTodosSusObjetivos()
	{
		Mision(1);
		Estadisticas.AddPartidaNormalGanada();
		Veces(9, Estadisticas.AddUnidadInvocada);
		Assert.False(Misiones.HayMisionPorCobrar());
		Assert.False(Misiones.PuedeCobrarMision());

		Estadisticas.AddUnidadInvocada();
		Assert.True(Misiones.HayMisionPorCobrar());
		Assert.True(Misiones.GetInstance().GetMisionActual().GetObjetivoCompletado(1));
	}

	// Mission 7 asks for any tower raised to level 3 (and any technology): the archers' tower at level 2
	// (11) doesn't tick it, at level 3 (12) it does.
	[Fact]
	public void MisionDeSubirUnaTorreANivelTres()
	{
		Mision(7);
		Estadisticas.AddTorreSubida(AlmacenTorres._GetModelo(11));
		Assert.False(Misiones.GetInstance().GetMisionActual().GetObjetivoCompletado(0));
		Estadisticas.AddTorreSubida(AlmacenTorres._GetModelo(12));
		Assert.True(Misiones.GetInstance().GetMisionActual().GetObjetivoCompletado(0));
	}

	// The reward (300 gold, 300 stone) may not take either resource past its storage.
	[Theory]
	[InlineData(0, 0, true)]
	[InlineData(1, 0, false)]
	[InlineData(0, 1, false)]
	public void MisionSoloSeCobraSiCabeLaRecompensa(int oroDeMas, int piedraDeMas, bool puede)
	{
		Mision(1);
		Estadisticas.AddPartidaNormalGanada();
		Veces(10, Estadisticas.AddUnidadInvocada);
		var u = Usuario.GetInstance();
		u.Monedas = u.MaximoMonedas - 300 + oroDeMas;
		u.Piedras = u.MaximoPiedras - 300 + piedraDeMas;
		Assert.Equal(puede, Misiones.PuedeCobrarMision());
	}

	// Mission 11 asks for a tower building to be raised (-3): another building does not count.
	[Theory]
	[InlineData(AlmacenEdificios.ID_TORRE_MAGICA, true)]
	[InlineData(AlmacenEdificios.ID_MINA_ORO_1, false)]
	public void MisionDeSubirUnaTorre(int edificio, bool completa)
	{
		Mision(11);
		Estadisticas.AddAmigoInvitado();
		Veces(10, Estadisticas.AddTorreConstruida);
		var modelo = AlmacenEdificios._GetEdificio(edificio);
		modelo.tier = 1;
		Estadisticas.AddEdificioSubido(modelo);
		Assert.Equal(completa, Misiones.HayMisionPorCobrar());
		Assert.Equal(modelo.NivelSubirTier[0], Misiones.NivelesSubidos);
	}

	// A model that cannot be counted is reported to analytics and counts nothing; nothing throws.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void SubidaQueNoSePuedeContarSeReporta(bool nulo)
	{
		new GameObject("AnalyticsApi").AddComponent<AnalyticsApi>();
		Mision(0);
		int antes = Estadisticas.NivelesSubidos;
		var modelo = AlmacenEdificios._GetEdificio(AlmacenEdificios.ID_EDIFICIO_SAQUEOS);
		modelo.tier = modelo.NivelSubirTier.Length + 1;
		EventosAnalitica.Registrados.Clear();

		Estadisticas.AddEdificioSubido(nulo ? null : modelo);
		Assert.Equal(antes, Estadisticas.NivelesSubidos);
		Assert.Equal(0, Misiones.NivelesSubidos);
		Assert.Contains(EventosAnalitica.Registrados, e => e.Evento == "error warning" && e.Datos.Contains("AddEdificioSubido"));
	}
}
