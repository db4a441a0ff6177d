using System;
using System.Collections.Generic;
using zaltanix.osiris;
using zaltanix.util;
using Debug = UnityEngine.Debug;

public class GameConfig
{
	// -------------------------------------------
	//	Constantes y variables static
	// -------------------------------------------
	const string KEY_DATOS_USUARIO = "DatosUsuarioLocales";
	const string KEY_DATOS_USUARIO_EDIFICIOS = "DatosUsuarioLocalesEdificios";
	const string KEY_DATOS_USUARIO_MEJORAS = "DatosUsuarioLocalesMejoras";
	
	private static string[] _datosUsuarioLocales = null;
	private static string[] _datosEdificiosLocales = null;
	private static string[] _datosMejorasLocales = null;
	
	public const string FORMAT_DATETIME = "dd-MM-yyyy H:mm:ss";
	public const string FORMAT_SHORT_DATETIME = "dd-MM-yyyy";
	
	public const float version = 3.1f; // aprovecho y intento que no sea float toda la vida para que acepte varios 0.0f00
	public static DateTime fechaReferenciaServidor = new DateTime();
	public static float tiempoRealReferenciaServidor = 0;

	public static DateTime GetFechaActual()
	{
		// Server time is the reference date plus the real time elapsed since it was taken. For
		// example, a reference of 10:00:00 taken at realtime 100 s, read at realtime 160 s, gives
		// 10:01:00.
		return fechaReferenciaServidor.AddSeconds(UnityEngine.Time.realtimeSinceStartup - tiempoRealReferenciaServidor);
	}
	
	/// <summary>
	/// Enlazado social nativo
	/// </summary>
	public static bool EnlazadoNativo
	{
		get
		{
			// Any stored value other than 0 counts as true.
			return (UnityEngine.PlayerPrefs.GetInt("enlazado_social_nativo", 0) == 0 ? false : true);
		}
		set
		{
			UnityEngine.PlayerPrefs.SetInt("enlazado_social_nativo", (value ? 1 : 0));
		}
	}
	
	/// <summary>
	/// Recupera los datos guardados localmente, y si no existen inicializa los datos con valores por defecto.
	/// </summary>
	public static void Inicializar()
	{
		//Calcula los valores por defecto de pais y continente
		CalcularPaisContinenteDefault ();
		
		// Loads from preferences only once per process. Later calls do nothing once the user array
		// is filled, apart from recomputing the country defaults.
		if (_datosUsuarioLocales == null || _datosUsuarioLocales.Length == 0)
		{			
			//Recuperamos los datos de usuario guardados en preferences, ok
			_datosUsuarioLocales = PlayerPrefsX.GetStringArray(KEY_DATOS_USUARIO);
			_datosEdificiosLocales = PlayerPrefsX.GetStringArray(KEY_DATOS_USUARIO_EDIFICIOS);
			_datosMejorasLocales = PlayerPrefsX.GetStringArray(KEY_DATOS_USUARIO_MEJORAS);
			
			//Si no existe ninguno de los valores guardados, los creamos con valores por defecto.		
			if (_datosUsuarioLocales == null || _datosUsuarioLocales.Length == 0 || _datosUsuarioLocales [0] == null || _datosUsuarioLocales [0] == string.Empty || _datosUsuarioLocales [0] == "-1")
			{
				localDataExist = false;
				datosUsuarioLocal = new UsuarioLocalData(null, null);
				_datosUsuarioLocales = datosUsuarioLocal.GetInternalData();
			}
			else
			{//En caso contrario los generamos de los datos recuperados.
				localDataExist = true;
				datosUsuarioLocal = new UsuarioLocalData(null, _datosUsuarioLocales);
				_datosUsuarioLocales = datosUsuarioLocal.GetInternalData();
				
				datosEdificiosLocales = EdificioLocalData.GenerarEdificios(_datosEdificiosLocales);
				_datosEdificiosLocales = EdificioLocalData.GetGeneralInternalData();

				datosMejorasLocales = MejoraLocalData.GenerarMejoras(_datosMejorasLocales);
				_datosMejorasLocales = MejoraLocalData.GetGeneralInternalData();
			}
				
			PlayerPrefsX.SetStringArray(KEY_DATOS_USUARIO, _datosUsuarioLocales);
			
			// Empty building or upgrade arrays are not written back, so previously saved entries
			// are never overwritten with nothing.
			if(_datosEdificiosLocales.Length != 0)
			{
				PlayerPrefsX.SetStringArray(KEY_DATOS_USUARIO_EDIFICIOS, _datosEdificiosLocales);
			}
			if(_datosMejorasLocales.Length != 0)
			{
				PlayerPrefsX.SetStringArray(KEY_DATOS_USUARIO_MEJORAS, _datosMejorasLocales);
			}
		}
	}
	
	/// <summary>
	/// Si el registro previo en el servidor fue exitoso
	/// </summary>
	private static bool registroPrevioServidor = false;

	public static bool CheckRegistroPrevioServidor()
	{
		return registroPrevioServidor;
	}
	
	/// <summary>
	/// Datos generales del personaje almacenados localmente
	/// </summary>
	private static UsuarioLocalData datosUsuarioLocal;
	

	/// <summary>
	/// Obtener y guardar los datos de usuario
	/// </summary>
    public static UsuarioLocalData GetUsuarioLocalData()
    {
        return datosUsuarioLocal;
    }

    public static void SetUsuarioLocalData(UsuarioLocalData dat)
    {
        datosUsuarioLocal = dat;
        _datosUsuarioLocales = dat.GetInternalData();
        PlayerPrefsX.SetStringArray(KEY_DATOS_USUARIO, _datosUsuarioLocales);
    }
	
	/// <summary>
	/// Guarda los edificos locales
	/// </summary>
	/// <param name="dat">Dat.</param>
	public static void SetEdificiosLocalData(Dictionary<int, EdificioLocalData> dat)
	{				
		// An empty dictionary is ignored, which keeps both the cached and the saved building data.
		if (dat.Count == 0)
		{
			return;
		}
			
		datosEdificiosLocales = dat;
		_datosEdificiosLocales = new string[datosEdificiosLocales.Count];
		int index = 0;
		foreach (KeyValuePair<int, EdificioLocalData> kvp in dat) 
	    {
			// Stored in the dictionary's enumeration order, with no key. Each entry must carry its
			// own id to be rebuilt.
			_datosEdificiosLocales[index] = kvp.Value.GetInternalData();
			index++;
	    }
		
		PlayerPrefsX.SetStringArray(KEY_DATOS_USUARIO_EDIFICIOS, _datosEdificiosLocales);
	}
	
	/// <summary>
	/// Guarda las mejoras locales
	/// </summary>
	/// <param name="dat">Dat.</param>
	public static void SetMejorasLocalData(Dictionary<int, MejoraLocalData> dat)
	{				
		if (dat.Count == 0)
		{
			return;
		}
			
		datosMejorasLocales = dat;
		_datosMejorasLocales = new string[datosMejorasLocales.Count];
		int index = 0;
		foreach (KeyValuePair<int, MejoraLocalData> kvp in dat) 
	    {
			_datosMejorasLocales[index] = kvp.Value.GetInternalData();
			index++;
	    }
		
		PlayerPrefsX.SetStringArray(KEY_DATOS_USUARIO_MEJORAS, _datosMejorasLocales);
	}
	
	public static void DebugValuesDatosUsuario(string tag)
    {
        string debug = tag;
        // Needs Inicializar to have run first; the arrays are null before that.
        foreach (string v in _datosUsuarioLocales)
        {
            debug += v + " ";
        }
		
		debug += "::: Edif ";
		foreach(string v in _datosEdificiosLocales)
		{
			debug += v + " ";
		}
		
		debug += "::: Mejo ";
		foreach(string v in _datosMejorasLocales)
		{
			debug += v + " ";
		}
		
		debug += "::: Friend Con ";
		foreach(System.Collections.Generic.KeyValuePair<string,Friend> pair in Usuario.GetInstance().GetFriendsConectados())
		{
		    debug += pair.Value.GetNick() + " ";
		}
		
		debug += "::: Friend Descon ";
		foreach(System.Collections.Generic.KeyValuePair<string,Friend> pair in Usuario.GetInstance().GetFriendsDesconectados())
		{
		    debug += pair.Value.GetNick() + " ";
		}

		Debug.Log(debug);
    }
	
	/// <summary>
	/// Datos de edificios almacenados locamente
	/// </summary>
	private static Dictionary<int, EdificioLocalData> datosEdificiosLocales = new Dictionary<int, EdificioLocalData>();
	private static Dictionary<int, MejoraLocalData> datosMejorasLocales = new Dictionary<int, MejoraLocalData>();
	
	/// <summary>
	/// Obtiene la información del edificio local del edificio cuyo id se pasa por parámetro.
	/// </summary>
	/// <returns>
	/// Objeto EdificioLocalData con los datos a recuperar
	/// </returns>
	/// <param name='idEdificio'>
	/// Identificador del edificio
	/// </param>
	public static EdificioLocalData GetEdificioLocalData(int idEdificio)
	{
		// Returns null for an unknown id.
		if(datosEdificiosLocales.ContainsKey(idEdificio))
		{	
			return datosEdificiosLocales[idEdificio];	
		}
		return null;
	}
	
	public static MejoraLocalData GetMejoraLocalData(int idMejora)
	{
		if(datosMejorasLocales.ContainsKey(idMejora))
		{	
			return datosMejorasLocales[idMejora];	
		}
		return null;
	}
	
	/// <summary>
	/// Si existe los datos en el dispositivo
	/// </summary>
	private static bool localDataExist = false;

	public static bool GetLocalDataExist ()
	{
		return localDataExist;
	}
	
	/// <summary>
	/// Versión más reciente
	/// </summary>
	private static float versionMasReciente = float.PositiveInfinity;

	public static void SetVersionMasReciente (float _versionMasReciente)
	{
		versionMasReciente = _versionMasReciente;
	}

	public static float GetVersionMasReciente ()
	{
		return versionMasReciente;
	}
	
	/// <summary>
	/// Datoss de GA
	/// </summary>
	public static string conversionID = "YOUR_CONVERSION_ID";
	public static string conversionLabel = "YOUR_CONVERSION_LABEL";
	
	/// <summary>
	/// Valores por defecto del pais y continente
	/// </summary>
	public static string paisDefault = string.Empty;
	public static string continenteDefault = string.Empty;

	/// <summary>
	/// Calcula El valor por defecto del pais y continente, segun el idioma en el que esta el juego
	/// </summary>
	private static void CalcularPaisContinenteDefault()
	{
		string _paisDefault = string.Empty;
		string _continenteDefault = string.Empty;
		// Default country and continent follow the game language. Unlisted languages fall back to
		// US / NA.
		if (Language.CurrentLanguage() == LanguageCode.EN)
		{
			_paisDefault = "US";
			_continenteDefault = "NA";
		}
		else if (Language.CurrentLanguage() == LanguageCode.ES)
		{
			_paisDefault = "ES";
			_continenteDefault = "EU";
		}
        else if (Language.CurrentLanguage() == LanguageCode.DE)
        {
            _paisDefault = "DE";
            _continenteDefault = "EU";
        }
        else if (Language.CurrentLanguage() == LanguageCode.FR)
        {
            _paisDefault = "FR";
            _continenteDefault = "EU";
        }
		else if (Language.CurrentLanguage() == LanguageCode.PT)
		{
		    _paisDefault = "PT";
		    _continenteDefault = "EU";
		}
		else if (Language.CurrentLanguage() == LanguageCode.IT)
		{
		    _paisDefault = "IT";
		    _continenteDefault = "EU";
		}
		else if (Language.CurrentLanguage() == LanguageCode.JA)
		{
		    _paisDefault = "JP";
		    _continenteDefault = "AS";
		}
		else if (Language.CurrentLanguage() == LanguageCode.ZH)
		{
		    _paisDefault = "CN";
		    _continenteDefault = "AS";
		}
		else if (Language.CurrentLanguage() == LanguageCode.KO)
		{
		    _paisDefault = "KR";
		    _continenteDefault = "AS";
		}
		else
		{
			_paisDefault = "US";
			_continenteDefault = "NA";
		}
		paisDefault = _paisDefault;
		continenteDefault = _continenteDefault;
	}
	
	/// <summary>
	/// Tipo de oferta
	/// </summary>
	private static int tipoOferta = 0;

	public static int GetOferta()
	{
		return tipoOferta;
	}
	
	/// <summary>
	/// Set y Gets de registro previo en servidor
	/// </summary>
	/// <param name="state">State.</param>
	public static void SetRegistroPrevioServidor (bool state)
	{
		registroPrevioServidor = state;
	}
	
	public static bool GetRegistroPrevioServidor()
	{
		return registroPrevioServidor;
	}

	/// <summary>
	/// Force the server photon.
	/// </summary>
	public static string forceServerPhoton = string.Empty;
	
	/// <summary>
	/// Gets the link store.
	/// </summary>
	/// <returns>The link store.</returns>
	public static string GetLinkStore()
	{
		return "https://play.google.com/store/apps/details?id=com.zaltanix.empiresofsand";
	}

	/// <summary>
	/// Datos del reto gloabal
	/// </summary>
	public static string idReto;
	public static DateTime fechaInicioReto;
	public static string[] nicksGanadoresReto;
	public static int[] skinsGanadoresReto;
};
