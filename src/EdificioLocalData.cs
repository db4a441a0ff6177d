using System;
using System.Collections.Generic;
using System.Globalization;
using zaltanix.osiris.gestion;

/// <summary>
/// Estado de un edificio que manda el servidor ("edificio_N") y se guarda en PlayerPrefs, como
/// texto separado por '_': id_tier_fechaInicioDesarrollo_enDesarrollo_recursosPorObtener_fechaUltimaObtencion.
/// Solo el id es obligatorio; los campos que faltan no cambian el modelo.
/// </summary>
public class EdificioLocalData
{
	private static Dictionary<int, EdificioLocalData> generados = new Dictionary<int, EdificioLocalData>();

	private string[] partes;

	public EdificioLocalData(string[] _partes)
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

	/// <summary>
	/// Reconstruye los edificios guardados; GetGeneralInternalData devuelve después sus textos.
	/// </summary>
	public static Dictionary<int, EdificioLocalData> GenerarEdificios(string[] guardados)
	{
		generados = new Dictionary<int, EdificioLocalData>();
		foreach (string texto in guardados ?? new string[0])
		{
			if (!string.IsNullOrEmpty(texto))
			{
				EdificioLocalData edificio = new EdificioLocalData(texto.Split('_'));
				generados[edificio.GetId()] = edificio;
			}
		}
		return generados;
	}

	public static string[] GetGeneralInternalData()
	{
		List<string> textos = new List<string>();
		foreach (EdificioLocalData edificio in generados.Values)
		{
			textos.Add(edificio.GetInternalData());
		}
		return textos.ToArray();
	}

	public void Aplicar(EdificioModelo modelo)
	{
		DateTime fecha;
		if (partes.Length > 1) modelo.tier = int.Parse(partes[1]);
		if (LeerFecha(partes, 2, out fecha)) modelo.fechaInicioDesarrollo = fecha;
		if (partes.Length > 3) modelo.EnDesarrollo = partes[3] == "1";
		if (partes.Length > 4) modelo.recursosPorObtener = int.Parse(partes[4]);
		if (LeerFecha(partes, 5, out fecha)) modelo.fechaUltimaObtencionRecursos = fecha;
	}

	/// <summary>
	/// Fecha en GameConfig.FORMAT_DATETIME en la posición indicada, si la hay.
	/// </summary>
	public static bool LeerFecha(string[] partes, int indice, out DateTime fecha)
	{
		fecha = DateTime.MinValue;
		return partes.Length > indice && DateTime.TryParseExact(partes[indice], GameConfig.FORMAT_DATETIME, CultureInfo.InvariantCulture, DateTimeStyles.None, out fecha);
	}
}
