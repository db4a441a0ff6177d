// The faults mended in the classes added for the build, where a job rests on them: the gem shop's packs
// and the special offer as their callers number them (from 1), and the sandstorm cast online.
using System.Linq;
using Xunit;
using zaltanix.osiris.almacen;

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
}
