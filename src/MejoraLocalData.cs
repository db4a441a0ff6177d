using System;
using System.Collections.Generic;
using zaltanix.osiris.gestion;

/// <summary>
/// Estado de una mejora que manda el servidor ("mejora_N") y se guarda en PlayerPrefs, como texto
/// separado por '_': id_tier_fechaInicioDesarrollo_enDesarrollo. Los campos que faltan no cambian el modelo.
/// </summary>
public class MejoraLocalData
{
	private static Dictionary<int, MejoraLocalData> generadas = new Dictionary<int, MejoraLocalData>();

	private string[] partes;

	public MejoraLocalData(string[] _partes)
	{
		partes = _partes;
	}

	public int GetId()
	{
		return int.Parse(partes[0]);
	}

	public string GetInternalData()
	{
		return string.Join("_", partes);
	}

	public static Dictionary<int, MejoraLocalData> GenerarMejoras(string[] guardadas)
	{
		generadas = new Dictionary<int, MejoraLocalData>();
		foreach (string texto in guardadas ?? new string[0])
		{
			if (!string.IsNullOrEmpty(texto))
			{
				MejoraLocalData mejora = new MejoraLocalData(texto.Split('_'));
				generadas[mejora.GetId()] = mejora;
			}
		}
		return generadas;
	}

	public static string[] GetGeneralInternalData()
	{
		List<string> textos = new List<string>();
		foreach (MejoraLocalData mejora in generadas.Values)
		{
			textos.Add(mejora.GetInternalData());
		}
		return textos.ToArray();
	}

	public void Aplicar(MejoraModelo modelo)
	{
		DateTime fecha;
		if (partes.Length > 1) modelo.tier = int.Parse(partes[1]);
		if (EdificioLocalData.LeerFecha(partes, 2, out fecha)) modelo.fechaInicioDesarrollo = fecha;
		if (partes.Length > 3) modelo.EnDesarrollo = partes[3] == "1";
	}
}
