// The player's local data: built from the server's reply, kept in PlayerPrefs and read back at the next
// start, and copied into Usuario and the catalogues.
using System;
using System.Collections;
using System.Collections.Generic;
using Xunit;
using zaltanix.osiris.almacen;
using L = UsuarioLocalData;

public class ReglasUsuarioTests
{
	public ReglasUsuarioTests() { ReglasEstado.Reiniciar(); }

	static Dictionary<string, object> Respuesta()
	{
		return new Dictionary<string, object> {
			{ "id_user", "77" }, { "nick", "Neferu" }, { "skin", 3L }, { "elo", 1310L }, { "oro", 900L }, { "piedra", 40L },
			{ "gemas", 12L }, { "vidas", 4L }, { "racha_cobrada", "1" }, { "items", new List<object> { 2L, 0L, 5L } },
			{ "campa", "1_3_120=1_4_0" }, { "logros", new List<object> { 4L, 12L } }, { "fecha_vida", "05-03-2021 9:07:00" },
			{ "mensaje_0", "5_0_hola_01-02-2021 10:00:00" }, { "mensaje_1", "6_1_adios_01-02-2021 11:00:00" }, { "saqueo_0", "x_y" },
		};
	}

	/// <summary>A new process: GameConfig forgets what it holds and reads PlayerPrefs again.</summary>
	static void NuevoArranque()
	{
		foreach (string campo in new[] { "_datosUsuarioLocales", "_datosEdificiosLocales", "_datosMejorasLocales", "datosUsuarioLocal" })
			ReglasEstado.Poner(typeof(GameConfig), campo, null);
		ReglasEstado.Poner(typeof(GameConfig), "datosEdificiosLocales", new Dictionary<int, EdificioLocalData>());
		ReglasEstado.Poner(typeof(GameConfig), "datosMejorasLocales", new Dictionary<int, MejoraLocalData>());
		GameConfig.Inicializar();
	}

	// What inicializacion.php sends is kept and comes back at the next start, buildings and upgrades too.
	[Fact]
	public void DatosGuardadosVuelvenEnElSiguienteArranque()
	{
		GameConfig.SetUsuarioLocalData(new L(Respuesta(), null));
		ReglasEstado.Tiers(new[] { "11_2_01-02-2021 10:00:00_1" }, new[] { "25_3" });
		NuevoArranque();

		Assert.True(GameConfig.GetLocalDataExist());
		var d = GameConfig.GetUsuarioLocalData();
		Assert.Equal("77", d.GetId());
		Assert.Equal(1310, d.GetEntero(L.ELO));
		Assert.Equal(new ArrayList { "2", "0", "5" }, d.GetLista(L.ITEMS));
		Assert.Equal(new DateTime(2021, 3, 5, 9, 7, 0), d.GetFecha(L.FECHA_VIDA));
		Assert.Equal("11_2_01-02-2021 10:00:00_1", GameConfig.GetEdificioLocalData(11).GetInternalData());
		Assert.Equal("25_3", GameConfig.GetMejoraLocalData(25).GetInternalData());
	}

	// Saved tiers, dates and the building flag go into the catalogue models; fields a text lacks
	// leave the model as it was. The city level adds up every step taken.
	[Fact]
	public void ActualizarEdificiosYMejorasPoneLosTiers()
	{
		var mina = AlmacenEdificios._GetEdificio(AlmacenEdificios.ID_MINA_ORO_1);
		var fecha = mina.fechaInicioDesarrollo;
		int nivel = Usuario.GetInstance().Nivel;
		ReglasEstado.Tiers(
			new[] { "20_3_01-02-2021 10:00:00_1_40_01-02-2021 11:30:00", "3" },
			new[] { "25_2_01-02-2021 10:00:00_0" });

		var saqueos = AlmacenEdificios._GetEdificio(AlmacenEdificios.ID_EDIFICIO_SAQUEOS);
		Assert.Equal(3, saqueos.tier);
		Assert.Equal(new DateTime(2021, 2, 1, 10, 0, 0), saqueos.fechaInicioDesarrollo);
		Assert.True(saqueos.EnDesarrollo);
		Assert.Equal(40, saqueos.recursosPorObtener);
		Assert.Equal(new DateTime(2021, 2, 1, 11, 30, 0), saqueos.fechaUltimaObtencionRecursos);
		Assert.Equal(0, mina.tier);
		Assert.Equal(fecha, mina.fechaInicioDesarrollo);
		var precio = AlmacenMejoras._GetMejora(AlmacenMejoras.ID_PRECIO_TORRES);
		Assert.Equal(2, precio.tier);
		Assert.False(precio.EnDesarrollo);
		Assert.Equal(nivel + 3 + 2, Usuario.GetInstance().Nivel);   // one level per step of each
	}

	// The first load sets the level already seen; afterwards each rise is reported once.
	[Fact]
	public void SubidaDeNivelSeAvisaUnaVez()
	{
		ReglasEstado.Tiers(new[] { "20_1" }, new string[0]);
		Assert.False(Usuario.GetInstance().EsNivelSuperior());
		ReglasEstado.Tiers(new[] { "20_2" }, new string[0]);
		Assert.True(Usuario.GetInstance().EsNivelSuperior());
		Assert.False(Usuario.GetInstance().EsNivelSuperior());
	}
}
