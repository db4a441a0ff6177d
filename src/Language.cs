using System;
using System.Collections.Generic;
using System.IO;

public enum LanguageCode
{
	EN,
	ES,
	DE,
	FR,
	PT,
	IT,
	RU,
	JA,
	ZH,
	KO
}

/// <summary>
/// Textos del juego por idioma. Se leen de Idiomas/CODIGO.txt junto al juego: una línea por texto,
/// "HOJA\tCLAVE\tTEXTO", con "\n" para los saltos de línea y '#' para comentarios. Lo que falta en el
/// idioma actual se busca en inglés, y si tampoco está se devuelve la clave.
/// </summary>
public class Language
{
	public const string CAMPAIGN = "CAMPAIGN";
	private const LanguageCode IDIOMA_BASE = LanguageCode.EN;

	private static LanguageCode idiomaActual = IDIOMA_BASE;
	private static Dictionary<string, string> textos;

	public static LanguageCode CurrentLanguage()
	{
		return idiomaActual;
	}

	public static void SwitchLanguage(LanguageCode idioma)
	{
		idiomaActual = idioma;
		textos = null;
	}

	public static string Get(string clave, string hoja)
	{
		if (textos == null)
		{
			textos = new Dictionary<string, string>();
			Cargar(IDIOMA_BASE);
			if (idiomaActual != IDIOMA_BASE)
			{
				Cargar(idiomaActual);
			}
		}
		string texto;
		return textos.TryGetValue(hoja + "\t" + clave, out texto) ? texto : clave;
	}

	private static void Cargar(LanguageCode idioma)
	{
		string ruta = Path.Combine(AppContext.BaseDirectory, "Idiomas", idioma + ".txt");
		if (!File.Exists(ruta))
		{
			return;
		}
		foreach (string linea in File.ReadAllLines(ruta))
		{
			string[] partes = linea.Split(new char[] { '\t' }, 3);
			if (partes.Length == 3 && !linea.StartsWith("#"))
			{
				textos[partes[0] + "\t" + partes[1]] = partes[2].Replace("\\n", "\n");
			}
		}
	}
}
