// Request signing: data2 = MD5 (hex) of the JSON plus the game's key; a reply is trusted only when its
// "security" is the signature of resultado + time + mensaje.
using System;
using System.Collections;
using System.Collections.Generic;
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
	[InlineData("")]
	[InlineData("{\"id_user\":\"7\",\"version\":\"3.1\"}")]
	[InlineData("ñandú ☥")]
	public void FirmaEsElMd5ConLaClave(string datos)
	{
		Assert.Equal(Md5(datos), Peticion.Encrypt(datos));
	}

	class Comprobador : Peticion
	{
		public override IEnumerator Ejecutar() { yield break; }
		public bool Comprobar(IDictionary d) { return CheckSeguridadBasica(d); }
	}

	[Theory]
	[InlineData(null, null, true)]
	[InlineData("security", "00000000000000000000000000000000", false)]
	[InlineData("mensaje", "otro", false)]
	[InlineData("time", null, false)]
	[InlineData("security", null, false)]
	public void RespuestaSoloValidaConSuFirma(string campo, string valor, bool valida)
	{
		var d = new Dictionary<string, object> { { "resultado", 1L }, { "time", "1700000000" }, { "mensaje", "ok" } };
		d["security"] = Md5("11700000000ok");
		if (campo != null)
		{
			if (valor == null) d.Remove(campo); else d[campo] = valor;
		}
		Assert.Equal(valida, new Comprobador().Comprobar(d));
	}
}
