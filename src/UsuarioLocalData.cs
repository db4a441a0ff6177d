/*
 * Turns either the server's initialisation response or a previously saved string array into one
 * text slot per key of CLAVES, then serves typed reads from those slots. The constructor fills
 * each slot by priority: the response value, then the saved array, then the previous instance from
 * GameConfig, then empty. Afterwards it fills in a missing id or country. Getters parse on every
 * call, so a malformed value reads as 0, DateTime.MinValue or an empty list rather than failing.
 * The date and location setters write into the slots and hand the whole instance to GameConfig to
 * be stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Datos generales del jugador que devuelve inicializacion.php, guardados en PlayerPrefs como un
/// array de textos: la posición i guarda la clave CLAVES[i] de la respuesta.
/// </summary>
public class UsuarioLocalData
{
	/// <summary>
	/// Each constant is an index into both CLAVES and datos, so a new field needs a constant and a
	/// key at the same position. FECHA_VIDA = 45 is the last of the 46 keys.
	/// </summary>
	public const int ID = 0, NICK = 1, SKIN = 2, ELO = 3, ORO = 4, PIEDRA = 5, GEMAS = 6, VIDAS = 7, ID_CLAN = 8,
		PAIS = 9, CONTINENTE = 10, RACHA = 11, RACHA_COBRADA = 12, CAMPAIGN = 13, DEFENSAS = 14, ITEMS = 15,
		LOGROS = 16, INGAMES = 17, INAPPS = 18, FACEBOOK = 19, LIKE_FACEBOOK = 20, FOLLOW_TWITTER = 21,
		FECHA_ESCUDO = 22, FECHA_SAQUEO = 23, FECHA_ISIS = 24, FECHA_BASTET = 25, FECHA_PTAH = 26,
		PUNTUACION_RETO = 27, ID_PUNTUACION_RETO = 28, AMIGOS_INVITADOS = 29,
		JUGADAS_NORMAL = 30, GANADAS_NORMAL = 31, JUGADAS_RANKING = 32, GANADAS_RANKING = 33, JUGADAS_SAQUEO = 34,
		GANADAS_SAQUEO = 35, ORO_SAQUEADO = 36, PIEDRA_SAQUEADA = 37, UNIDADES_ASESINADAS = 38, UNIDADES_INVOCADAS = 39,
		TORRES_CREADAS = 40, RANK_WORLD_PVP = 41, RANK_COUNTRY_PVP = 42, RANK_WORLD_LVL = 43, RANK_COUNTRY_LVL = 44,
		FECHA_VIDA = 45;

	/// <summary>
	/// Claves de la respuesta del servidor. Las listas llegan como array JSON o como texto separado
	/// por comas; las fechas en GameConfig.FORMAT_DATETIME.
	/// </summary>
	public static readonly string[] CLAVES = {
		"id_user", "nick", "skin", "elo", "oro", "piedra", "gemas", "vidas", "id_clan",
		"pais", "continente", "racha", "racha_cobrada", "campa", "defensas", "items",
		"logros", "ingames", "inapps", "facebook", "like_facebook", "follow_twitter",
		"fecha_escudo", "fecha_saqueo", "fecha_isis", "fecha_bastet", "fecha_ptah",
		"puntuacion_reto", "id_reto", "amigos_invitados",
		"jugadas_normal", "ganadas_normal", "jugadas_ranking", "ganadas_ranking", "jugadas_saqueo",
		"ganadas_saqueo", "oro_saqueado", "piedra_saqueada", "unidades_asesinadas", "unidades_invocadas",
		"torres_creadas", "rank_world_pvp", "rank_country_pvp", "rank_world_lvl", "rank_country_lvl",
		"fecha_vida",
	};

	/// <summary>
	/// Sized from CLAVES, so every constant above is a valid index; the constructor leaves no slot
	/// null.
	/// </summary>
	private string[] datos = new string[CLAVES.Length];
	private List<string> mensajes;
	private List<string> saqueos;

	/// <summary>
	/// Con la respuesta del servidor toma sus valores; lo que no trae se conserva de los datos
	/// locales anteriores. Con un array guardado lo recupera. Sin nada, valores por defecto (id "-1").
	/// </summary>
	public UsuarioLocalData(IDictionary respuesta, string[] guardados)
	{
		// This can be null, as the check below shows. It is consulted only when a response is
		// given: a response missing some keys keeps the values already loaded, while building from
		// a saved array alone does not fall back to it.
		UsuarioLocalData anteriores = GameConfig.GetUsuarioLocalData();
		for (int i = 0; i < CLAVES.Length; i++)
		{
			if (respuesta != null && respuesta.Contains(CLAVES[i]) && respuesta[CLAVES[i]] != null)
			{
				object valor = respuesta[CLAVES[i]];
				// A JSON array becomes comma-joined text, e.g. [3,0,7] is stored as "3,0,7", which
				// GetLista splits back into items.
				datos[i] = valor is IList ? Unir((IList)valor) : valor.ToString();
			}
			else if (guardados != null && i < guardados.Length && guardados[i] != null)
			{
				datos[i] = guardados[i];
			}
			else if (respuesta != null && anteriores != null)
			{
				datos[i] = anteriores.datos[i];
			}
			else
			{
				datos[i] = string.Empty;
			}
		}
		// An empty id, whether nothing was found or the server sent an empty value, is stored as
		// "-1".
		if (datos[ID] == string.Empty)
		{
			datos[ID] = "-1";
		}
		// The continent is replaced along with the country even if the response carried one, so
		// both come from GameConfig's defaults.
		if (datos[PAIS] == string.Empty)
		{
			datos[PAIS] = GameConfig.paisDefault;
			datos[CONTINENTE] = GameConfig.continenteDefault;
		}
		// Los mensajes ("mensaje_0", "mensaje_1"...) y el registro de saqueos ("saqueo_0"...) solo
		// vienen del servidor; no se guardan.
		mensajes = Filas(respuesta, "mensaje_");
		saqueos = Filas(respuesta, "saqueo_");
	}

	private static List<string> Filas(IDictionary respuesta, string prefijo)
	{
		List<string> filas = new List<string>();
		// Reads consecutive keys from 0 and stops at the first missing index. With mensaje_0,
		// mensaje_1 and mensaje_3, only two rows are taken. A null response gives an empty list.
		for (int i = 0; respuesta != null && respuesta.Contains(prefijo + i); i++)
		{
			filas.Add(respuesta[prefijo + i].ToString());
		}
		return filas;
	}

	private static string Unir(IList lista)
	{
		List<string> textos = new List<string>();
		foreach (object o in lista)
		{
			textos.Add(o.ToString());
		}
		return string.Join(",", textos.ToArray());
	}

	public string[] GetInternalData()
	{
		// Returns the array itself rather than a copy, so writes to it change this instance.
		return datos;
	}

	private void Guardar()
	{
		// Each setter ends here, so every change is handed over at once as the whole instance.
		GameConfig.SetUsuarioLocalData(this);
	}

	public string GetTexto(int indice)
	{
		return datos[indice];
	}

	/// <summary>
	/// 0 si el valor está vacío o no es un número.
	/// </summary>
	public int GetEntero(int indice)
	{
		int valor;
		// For example, "" or "abc" read as 0.
		return int.TryParse(datos[indice], out valor) ? valor : 0;
	}

	/// <summary>
	/// DateTime.MinValue si no hay fecha.
	/// </summary>
	public DateTime GetFecha(int indice)
	{
		DateTime fecha;
		// Parses with the invariant culture and the exact format that SetFecha writes, so a stored
		// date parses back; an empty slot gives MinValue.
		if (DateTime.TryParseExact(datos[indice], GameConfig.FORMAT_DATETIME, CultureInfo.InvariantCulture, DateTimeStyles.None, out fecha))
		{
			return fecha;
		}
		return DateTime.MinValue;
	}

	private void SetFecha(int indice, DateTime fecha)
	{
		datos[indice] = fecha.ToString(GameConfig.FORMAT_DATETIME, CultureInfo.InvariantCulture);
		Guardar();
	}

	public ArrayList GetLista(int indice)
	{
		ArrayList lista = new ArrayList();
		// Blank items are dropped and the rest trimmed. For example, "3, ,5 " gives ["3","5"], and
		// an empty slot gives an empty list.
		foreach (string valor in datos[indice].Split(','))
		{
			if (valor.Trim() != string.Empty)
			{
				lista.Add(valor.Trim());
			}
		}
		return lista;
	}

	public List<string> GetMensajes()
	{
		return mensajes;
	}

	/// <summary>
	/// Saqueos sufridos, como textos separados por '_' que lee FichaSaqueo.
	/// </summary>
	public List<string> GetSaqueos()
	{
		return saqueos;
	}

	public string GetId() { return datos[ID]; }
	public string GetNick() { return datos[NICK]; }
	public string GetPais() { return datos[PAIS]; }
	public string GetContinente() { return datos[CONTINENTE]; }

	public void SetLocalizacion(string pais, string continente)
	{
		datos[PAIS] = pais;
		datos[CONTINENTE] = continente;
		Guardar();
	}

	/// <summary>
	/// Días seguidos jugando, contando desde 1.
	/// </summary>
	public int GetRacha() { return Math.Max(1, GetEntero(RACHA)); }
	public ArrayList GetLogros() { return GetLista(LOGROS); }
	public ArrayList GetIngames() { return GetLista(INGAMES); }
	public ArrayList GetInapps() { return GetLista(INAPPS); }
	/// <summary>
	/// True when the INAPPS slot holds at least one non-blank item.
	/// </summary>
	public bool HaCompradoInAppPreviamente() { return GetInapps().Count > 0; }
	public bool ConectadoConFacebook() { return GetEntero(FACEBOOK) == 1; }
	public DateTime GetFechaEscudoSaqueo() { return GetFecha(FECHA_ESCUDO); }
	public DateTime GetFechaUltimoSaqueo() { return GetFecha(FECHA_SAQUEO); }
	public DateTime GetFechaBuffoIsis() { return GetFecha(FECHA_ISIS); }
	public DateTime GetFechaBuffoBastet() { return GetFecha(FECHA_BASTET); }
	public DateTime GetFechaBuffoPtah() { return GetFecha(FECHA_PTAH); }
	public void SetFechaBuffoIsis(DateTime fecha) { SetFecha(FECHA_ISIS, fecha); }
	public void SetFechaBuffoBastet(DateTime fecha) { SetFecha(FECHA_BASTET, fecha); }
	public void SetFechaBuffoPtah(DateTime fecha) { SetFecha(FECHA_PTAH, fecha); }
	public string GetPuntuacionReto() { return datos[PUNTUACION_RETO]; }
	public string GetIdPuntuacionReto() { return datos[ID_PUNTUACION_RETO]; }
	public int GetAmigosInvitados() { return GetEntero(AMIGOS_INVITADOS); }
	public int GetPartidasJugadasNormalPVP() { return GetEntero(JUGADAS_NORMAL); }
	public int GetPartidasGanadasNormalPVP() { return GetEntero(GANADAS_NORMAL); }
	public int GetPartidasJugadasRankingPVP() { return GetEntero(JUGADAS_RANKING); }
	public int GetPartidasGanadasRankingPVP() { return GetEntero(GANADAS_RANKING); }
	public int GetPartidasJugadasSaqueo() { return GetEntero(JUGADAS_SAQUEO); }
	public int GetPartidasGanadasSaqueo() { return GetEntero(GANADAS_SAQUEO); }
	public int GetOroSaqueado() { return GetEntero(ORO_SAQUEADO); }
	public int GetPiedraSaqueado() { return GetEntero(PIEDRA_SAQUEADA); }
	public int GetUnidadesAsesinadas() { return GetEntero(UNIDADES_ASESINADAS); }
	public int GetUnidadesInvocadas() { return GetEntero(UNIDADES_INVOCADAS); }
	public int GetTorresCreadas() { return GetEntero(TORRES_CREADAS); }
}
