/*
 * Rankings keeps, in one lazily created instance, the last ranking lists received from the server
 * and the Time.time at which each arrived. Each Construir method reads the consecutive "top_N"
 * rows of a response through Filas, turns them into RankingUser or ClanModelo objects, replaces
 * the stored list and stamps the time. A ranking never received reads back as a new empty list and
 * a refresh time of 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using zaltanix.osiris.gestion;

/// <summary>
/// Últimos rankings recibidos del servidor y el Time.time en que llegó cada uno (0 = nunca).
/// Las respuestas traen una fila por posición: "top_0", "top_1"...
/// </summary>
public class Rankings
{
	private static Rankings instance;

	private Dictionary<PeticionRakingActions.PETICION_RANKING_ACCION, List<RankingUser>> tops = new Dictionary<PeticionRakingActions.PETICION_RANKING_ACCION, List<RankingUser>>();
	private Dictionary<PeticionRakingActions.PETICION_RANKING_ACCION, float> tiempos = new Dictionary<PeticionRakingActions.PETICION_RANKING_ACCION, float>();
	private Dictionary<PeticionRetos.PETICION_RETOS_ACCION, float> tiemposRetos = new Dictionary<PeticionRetos.PETICION_RETOS_ACCION, float>();
	/// <summary>
	/// One list serves every challenge action: ConstruirTopRetos replaces it whatever the action,
	/// while its refresh times are kept per action.
	/// </summary>
	private List<RankingUser> topRetos = new List<RankingUser>();
	private List<ClanModelo> topClanes = new List<ClanModelo>();
	private float tiempoClanes;

	public static Rankings GetInstance()
	{
		if (instance == null)
		{
			instance = new Rankings();
		}
		return instance;
	}

	private static List<string> Filas(IDictionary datos)
	{
		List<string> filas = new List<string>();
		// Reading stops at the first missing index, so rows after a gap are dropped: keys top_0,
		// top_1 and top_3 give two rows, and no "top_0" gives an empty list.
		for (int i = 0; datos.Contains("top_" + i); i++)
		{
			filas.Add(datos["top_" + i].ToString());
		}
		return filas;
	}

	private static List<RankingUser> Usuarios(IDictionary datos)
	{
		return Filas(datos).ConvertAll(fila => new RankingUser(fila));
	}

	public void ConstruirTop(PeticionRakingActions.PETICION_RANKING_ACCION accion, IDictionary datos)
	{
		tops[accion] = Usuarios(datos);
		tiempos[accion] = Time.time;
	}

	/// <summary>
	/// Filas de clan "elo_escudo_nombre".
	/// </summary>
	public void ConstruirTopClanes(IDictionary datos)
	{
		// The split limit of 3 keeps any '_' inside the clan name: "1200_4_Los_Reyes" gives
		// "1200", "4" and "Los_Reyes".
		topClanes = Filas(datos).ConvertAll(fila => new ClanModelo(fila.Split(new char[] { '_' }, 3)));
		tiempoClanes = Time.time;
	}

	public void ConstruirTopRetos(PeticionRetos.PETICION_RETOS_ACCION accion, IDictionary datos)
	{
		topRetos = Usuarios(datos);
		tiemposRetos[accion] = Time.time;
	}

	public float GetUltimoTiempoRefrescoTop(PeticionRakingActions.PETICION_RANKING_ACCION accion)
	{
		float tiempo;
		return tiempos.TryGetValue(accion, out tiempo) ? tiempo : 0f;
	}

	public float GetUltimoTiempoRefrescoTopRetos(PeticionRetos.PETICION_RETOS_ACCION accion)
	{
		float tiempo;
		return tiemposRetos.TryGetValue(accion, out tiempo) ? tiempo : 0f;
	}

	public float GetUltimoTiempoRefrescoTopClanes()
	{
		return tiempoClanes;
	}

	private List<RankingUser> GetTop(PeticionRakingActions.PETICION_RANKING_ACCION accion)
	{
		List<RankingUser> top;
		// The empty list for a missing ranking is not stored, so anything added to it is lost.
		return tops.TryGetValue(accion, out top) ? top : new List<RankingUser>();
	}

	public List<RankingUser> GetTop100WorldPVP() { return GetTop(PeticionRakingActions.PETICION_RANKING_ACCION.TOP_100_WORLD_PVP); }
	public List<RankingUser> GetTop100CountryPVP() { return GetTop(PeticionRakingActions.PETICION_RANKING_ACCION.TOP_100_COUNTRY_PVP); }
	public List<RankingUser> GetTop100WorldLVL() { return GetTop(PeticionRakingActions.PETICION_RANKING_ACCION.TOP_100_WORLD_LVL); }
	public List<RankingUser> GetTop100CountryLVL() { return GetTop(PeticionRakingActions.PETICION_RANKING_ACCION.TOP_100_COUNTRY_LVL); }
	public List<RankingUser> GetTopRetos() { return topRetos; }
	public List<ClanModelo> GetTop100ClanesWorldPVP() { return topClanes; }
}
