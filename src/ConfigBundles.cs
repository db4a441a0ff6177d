using System.Collections.Generic;

/// <summary>
/// Datos con los que se arma la direccion de los bundles de niveles: la plataforma y la version de
/// cada nivel, que va en la direccion para que una version nueva no se tome de la cache.
/// </summary>
public class ConfigBundles
{
	/// <summary>
	/// Version de los niveles que no tienen una propia.
	/// </summary>
	public const int VERSION_NIVELES = 1;

	/// <summary>
	/// Versiones propias por "campaign_nivel".
	/// </summary>
	private static Dictionary<string, int> versiones = new Dictionary<string, int>();

	public static string GetPlatform()
	{
		return Plataforma.GetPlataforma().ToString().ToLower();
	}

	public static int GetLevelVersion(int campaign, int nivel)
	{
		int version;
		return versiones.TryGetValue(campaign + "_" + nivel, out version) ? version : VERSION_NIVELES;
	}
}
