// The balance formulas of BalanceoGeneral: match tiers from city level and Elo, and the raid budgets.
using Xunit;
using zaltanix.osiris;
using zaltanix.osiris.almacen;
using Tier = zaltanix.osiris.BalanceoGeneral.TierBatallaEpica;

public class ReglasBalanceTests
{
	public ReglasBalanceTests() { ReglasEstado.Reiniciar(); }

	// Bounds {25,50,75,100,150,200,300} are inclusive; above 300 is tier 7.
	[Theory]
	[InlineData(25, 0)]
	[InlineData(26, 1)]
	[InlineData(301, 7)]
	public void TierEscaramuzaPorNivelDeCiudad(int nivel, int tier)
	{
		Assert.Equal(tier, BalanceoGeneral.CalcularTierEscaramuza(nivel));
	}

	// The first threshold {1250,1350,1450,1550} the Elo is below; 1550 and above is PLATINO.
	[Theory]
	[InlineData(1249, Tier.MADERA)]
	[InlineData(1250, Tier.BRONCE)]
	[InlineData(1550, Tier.PLATINO)]
	public void TierBatallaEpicaPorElo(int elo, Tier tier)
	{
		Assert.Equal(tier, BalanceoGeneral.CalcularTierBatallaEpica(elo));
	}

	// Bounds {25,50,100,150,200,1000} are inclusive; above 1000 is tier 6.
	[Theory]
	[InlineData(25, 0)]
	[InlineData(26, 1)]
	[InlineData(1001, 6)]
	public void TierSurvivalPorNivelDeCiudad(int nivel, int tier)
	{
		Assert.Equal(tier, BalanceoGeneral.CalcularTierSurvival(nivel));
	}

	// A raid takes its budgets from the raid building's tier (0 to 10): defence is attack x1.5.
	[Theory]
	[InlineData(7, 4000, 6000)]
	public void PresupuestosDelSaqueoPorTierDelEdificio(int tier, int ataque, int defensa)
	{
		AlmacenEdificios._GetEdificio(AlmacenEdificios.ID_EDIFICIO_SAQUEOS).tier = tier;
		CondicionesPartida.GetInstance().PreparaDatosSaqueo();
		Assert.Equal(ataque, CondicionesPartida.GetInstance().PresupuestoAtaque);
		Assert.Equal(defensa, CondicionesPartida.GetInstance().PresupuestoDefensa);
		Assert.Equal(tier, CondicionesPartida.GetInstance().JugadorLocal.TierEdificioSaqueo);
	}
}
