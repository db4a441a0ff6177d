// Request signing: data2 = MD5 (hex) of the JSON plus the game's key.
using System;
using System.Security.Cryptography;
using System.Text;
using Xunit;

public class ReglasPeticionTests
{
	const string Clave = "YOUR_SIGNING_KEY";

	public ReglasPeticionTests() { ReglasEstado.Reiniciar(); }

	static string Md5(string texto)
	{
		return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(texto + Clave)));
	}

	[Theory]
	[InlineData("{\"id_user\":\"7\",\"version\":\"3.1\"}")]
	public void FirmaEsElMd5ConLaClave(string datos)
	{
		Assert.Equal(Md5(datos), Peticion.Encrypt(datos));
	}
}
