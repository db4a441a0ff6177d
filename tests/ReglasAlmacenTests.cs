// The catalogues (buildings, upgrades, towers, units, spells) and what a player's own bonuses and tiers
// make of them, through the limiter the game gives the local player (LimitadorJugadorLocalGameplay).
using Xunit;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gameplay;

public class ReglasAlmacenTests
{
	public ReglasAlmacenTests() { ReglasEstado.Reiniciar(); }

	// Lookups go by id, not by position (the altar, 22, is listed before the clan building, 21).
	[Theory]
	[InlineData(22)]
	public void EdificioPorId(int id)
	{
		Assert.Equal(id, AlmacenEdificios._GetEdificio(id).Id);
	}

	[Fact]
	public void IdsDesconocidosNoDanModelo()
	{
		Assert.Null(AlmacenEdificios._GetEdificio(99));
		Assert.Null(AlmacenMejoras._GetMejora(99));
		Assert.Null(AlmacenMejoras._GetMejora(PETICION_MEJORA_TIPO.MAGIA, 1, 0));
		Assert.Null(AlmacenTorres._GetModelo(999));
		Assert.Null(AlmacenUnidades._GetUnidad(-5));
		Assert.Null(AlmacenHechizos._GetHechizo(99));
		Assert.Null(AlmacenHechizos._GetHechizo(8, 1));
	}

	// An upgrade is found by its global id, or by type, category and index within the category.
	[Theory]
	[InlineData(PETICION_MEJORA_TIPO.TECNOLOGIA, 1, 1, AlmacenMejoras.ID_PRECIO_TORRES)]
	public void MejoraPorCategoriaYPorId(PETICION_MEJORA_TIPO tipo, int categoria, int indice, int id)
	{
		var mejora = AlmacenMejoras._GetMejora(tipo, categoria, indice);
		Assert.Equal(id, mejora.Id);
		Assert.Same(mejora, AlmacenMejoras._GetMejora(id));
	}

	// A tower's cost counts every tower it evolves from, each one scaled by the player's tower-price
	// technology and truncated: tower 12 comes from 11, 10, 1 and 0 (130 + 100 + 75 + 0 + 0).
	[Theory]
	[InlineData(3, 280)]   // x0.92: 119 + 92 + 69
	public void CosteDeTorreConSuCadenaYElPrecioDelJugador(int tierPrecioTorres, int coste)
	{
		ReglasEstado.Tiers(new string[0], new[] { AlmacenMejoras.ID_PRECIO_TORRES + "_" + tierPrecioTorres });
		Assert.Equal(12, AlmacenTorres._GetModelo(12).id);
		Assert.Equal(coste, AlmacenTorres.GetCosteTorre(12, new LimitadorJugadorLocalGameplay()));
	}

	// A tower can be built while its level is no higher than the tier of its tower building
	// (archers: building 11).
	[Theory]
	[InlineData(11, true)]
	[InlineData(12, false)]
	public void TorrePermitidaPorElTierDeSuEdificio(int torre, bool permitida)
	{
		ReglasEstado.Tiers(new[] { AlmacenEdificios.ID_TORRE_FLECHAS + "_2" }, new string[0]);
		Assert.Equal(permitida, new LimitadorJugadorLocalGameplay().PuedeConstruirTorre(torre));
	}

	// A unit can be summoned while its level is no higher than the tier of its unit upgrade (beetle:
	// upgrade 9); the first beetle (id 0) always, id -1 never.
	[Theory]
	[InlineData(0, 0, true)]
	[InlineData(1, 1, false)]
	[InlineData(2, 1, true)]
	[InlineData(5, -1, false)]
	public void UnidadPermitidaPorElTierDeSuMejora(int tierEscarabajo, int unidad, bool permitida)
	{
		ReglasEstado.Tiers(new string[0], new[] { AlmacenMejoras.ID_ESCARABAJO + "_" + tierEscarabajo });
		Assert.Equal(permitida, new LimitadorJugadorLocalGameplay().PuedeInvocarUnidad(unidad));
	}

	// In battle a unit takes the player's technologies (speed 20, price 21, life 22, shield 23) on a
	// copy; the catalogue keeps its values.
	[Fact]
	public void UnidadEnPartidaConLasTecnologiasDelJugador()
	{
		ReglasEstado.Tiers(new string[0], new[] { "20_1", "21_5", "22_2", "23_4" });
		var limitador = new LimitadorJugadorLocalGameplay();
		var u = AlmacenUnidades._GetUnidadGameplay(0, limitador);
		Assert.Equal(29, u.coste);                // 35 x 0.85
		Assert.Equal(65 * 1.05f, u.vida, 3);
		Assert.Equal(u.vida, u.vidaInicial);
		Assert.Equal(4f * 1.02f, u._velocidad, 3);
		Assert.Equal(1.12f, u.modificadorArmadura, 3);
		Assert.Same(limitador, u.condiciones);
		var catalogo = AlmacenUnidades._GetUnidad(0);
		Assert.Equal(35, catalogo.coste);
		Assert.Equal(65f, catalogo.vida);
		Assert.Equal(1f, catalogo.modificadorArmadura);
	}

	// In battle a tower takes the player's tower technologies on a copy: range (27) scales its reach,
	// fire rate (24) divides its fire interval, and the range leaves the interval alone.
	[Fact]
	public void TorreEnPartidaConLasTecnologiasDelJugador()
	{
		ReglasEstado.Tiers(new string[0], new[] { "24_2", "27_3" });
		var catalogo = AlmacenTorres._GetModelo(11);
		var t = AlmacenTorres._GetModeloGameplay(11, new LimitadorJugadorLocalGameplay());
		Assert.Equal(catalogo.alcance * 1.08f, t.alcance, 3);
		Assert.Equal(catalogo.intervaloProyectiles / 1.05f, t.intervaloProyectiles, 3);
	}

	// A spell by type and level: the level is clamped to 1..5.
	[Theory]
	[InlineData(AlmacenHechizos.PAZ, 0, 0)]
	[InlineData(AlmacenHechizos.PAZ, 3, 20)]
	[InlineData(AlmacenHechizos.CONGELAR, 9, 42)]
	public void HechizoPorTipoYNivel(int tipo, int nivel, int id)
	{
		var h = AlmacenHechizos._GetHechizo(tipo, nivel);
		Assert.Equal(id, h.ID);
		Assert.Same(h, AlmacenHechizos._GetHechizo(id));
	}
}
