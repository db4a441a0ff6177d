using System;
using System.Text;

namespace zaltanix.util
{
	/// <summary>
	/// Textos de precios, numeros romanos y tiempos restantes. Los tiempos usan d, h, m y s
	/// empezando por la mayor unidad distinta de cero; un tiempo negativo cuenta como cero.
	/// </summary>
	public static class MiscExtra
	{
		/// <summary>
		/// Separa los miles con puntos: 1234567 da "1.234.567".
		/// </summary>
		public static string CalcularPrecioConPuntos(this int precio)
		{
			string cifras = Math.Abs((long)precio).ToString();
			StringBuilder texto = new StringBuilder();
			for (int i = 0; i < cifras.Length; i++)
			{
				if (i > 0 && (cifras.Length - i) % 3 == 0)
					texto.Append('.');
				texto.Append(cifras[i]);
			}
			return (precio < 0 ? "-" : "") + texto.ToString();
		}

		static readonly int[] valoresRomanos = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
		static readonly string[] simbolosRomanos = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

		/// <summary>
		/// 4 da "IV". Sin representacion romana (cero o negativo) devuelve el numero tal cual.
		/// </summary>
		public static string CalcularNumerosRomanos(this int numero)
		{
			if (numero <= 0)
				return numero.ToString();
			StringBuilder texto = new StringBuilder();
			for (int i = 0; i < valoresRomanos.Length; i++)
			{
				while (numero >= valoresRomanos[i])
				{
					texto.Append(simbolosRomanos[i]);
					numero -= valoresRomanos[i];
				}
			}
			return texto.ToString();
		}

		/// <summary>Tres unidades: "1d 2h 3m", "2h 3m 4s", "3m 4s".</summary>
		public static string CalcularTextoTiempoRestanteLargo(this TimeSpan tiempo)
		{
			return TextoTiempo(tiempo, 3, int.MaxValue, true);
		}

		/// <summary>Dos unidades: "1d 2h", "2h 3m", "3m 4s".</summary>
		public static string CalcularTextoTiempoRestanteCorto(this TimeSpan tiempo)
		{
			return TextoTiempo(tiempo, 2, int.MaxValue, true);
		}

		/// <summary>Solo la mayor unidad, truncada: "1d", "2h", "3m", "4s".</summary>
		public static string CalcularTextoTiempoRestanteSimple(this TimeSpan tiempo)
		{
			return TextoTiempo(tiempo, 1, int.MaxValue, true);
		}

		/// <summary>Como Simple, pero los dias se cuentan en horas: 26 horas da "26h".</summary>
		public static string CalcularTextoTiempoRestanteSimpleSinDias(this TimeSpan tiempo)
		{
			return TextoTiempo(tiempo, 1, int.MaxValue, false);
		}

		/// <summary>
		/// Tantas unidades como quepan en tres cifras: "6d 23h", "9h 59m", "5m 30s", pero "23h" y "45m".
		/// </summary>
		public static string CalcularTextoTiempoRestanteMax3Cifras(this TimeSpan tiempo)
		{
			return TextoTiempo(tiempo, 4, 3, true);
		}

		private static string TextoTiempo(TimeSpan tiempo, int maximoUnidades, int maximoCifras, bool conDias)
		{
			if (tiempo < TimeSpan.Zero)
				tiempo = TimeSpan.Zero;

			long[] valores = conDias
				? new long[] { tiempo.Days, tiempo.Hours, tiempo.Minutes, tiempo.Seconds }
				: new long[] { 0, (long)tiempo.TotalHours, tiempo.Minutes, tiempo.Seconds };
			string[] unidades = { "d", "h", "m", "s" };

			int primera = 0;
			while (primera < valores.Length - 1 && valores[primera] == 0)
				primera++;

			StringBuilder texto = new StringBuilder();
			int cifras = 0;
			for (int i = primera; i < valores.Length && i < primera + maximoUnidades; i++)
			{
				string numero = valores[i].ToString();
				// La primera unidad se muestra siempre, aunque pase del maximo de cifras.
				if (i > primera && cifras + numero.Length > maximoCifras)
					break;
				cifras += numero.Length;
				if (texto.Length > 0)
					texto.Append(' ');
				texto.Append(numero).Append(unidades[i]);
			}
			return texto.ToString();
		}
	}
}
