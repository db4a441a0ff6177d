// For the tests: puts back the state the game shares between calls, as a fresh start leaves it
// (the engine's loop, PlayerPrefs in a new temp folder, the singletons and statics of Usuario, GameConfig
// and CondicionesPartida, the catalogues' tiers and achievements, the statistics), then runs the game's
// own start of its local data (GameConfig.Inicializar, Estadisticas.Iniciar).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using zaltanix.osiris;
using zaltanix.osiris.almacen;
using zaltanix.osiris.estadisticas;

static class ReglasEstado
{
	static string carpeta;

	static ReglasEstado()
	{
		AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (carpeta != null && Directory.Exists(carpeta)) Directory.Delete(carpeta, true); };
	}

	public static void Reiniciar()
	{
		Motor.Reiniciar();
		if (carpeta != null && Directory.Exists(carpeta)) Directory.Delete(carpeta, true);
		carpeta = Directory.CreateTempSubdirectory("reglas-").FullName;
		PlayerPrefs.Carpeta = carpeta;

		Estaticos();

		GameConfig.Inicializar();
		Estadisticas.Iniciar();
	}

	/// <summary>The game's statics as a new process has them.</summary>
	public static void Estaticos()
	{
		Poner(typeof(Usuario), "instance", null);
		Poner(typeof(CondicionesPartida), "_instance", null);
		Poner(typeof(FlurryApi), "instancia", null);  // its events still hold the last start's video controller
		Poner(typeof(zaltanix.osiris.gestion.MenuLoginDemoConChat), "inicializadoPreviamente", false);
		foreach (string campo in new[] { "_datosUsuarioLocales", "_datosEdificiosLocales", "_datosMejorasLocales", "datosUsuarioLocal" })
			Poner(typeof(GameConfig), campo, null);
		Poner(typeof(GameConfig), "datosEdificiosLocales", new Dictionary<int, EdificioLocalData>());
		Poner(typeof(GameConfig), "datosMejorasLocales", new Dictionary<int, MejoraLocalData>());
		Poner(typeof(GameConfig), "localDataExist", false);
		Poner(typeof(GameConfig), "registroPrevioServidor", false);
		GameConfig.SetVersionMasReciente(float.PositiveInfinity);
		GeneralConfig.loginCompletado = false;

		foreach (var e in AlmacenEdificios.edificios) { e.tier = 0; e.recursosPorObtener = 0; }
		foreach (var m in AlmacenMejoras.mejoras) m.tier = 0;
		foreach (var l in AlmacenLogros.logros) { l.completado = false; l.cobrado = false; }
	}

	/// <summary>Saved state of buildings and upgrades as the server sends it ("id_tier..."), put into
	/// the catalogue the way the game does after inicializacion.php.</summary>
	public static void Tiers(string[] edificios, string[] mejoras)
	{
		var e = new Dictionary<int, EdificioLocalData>();
		foreach (string t in edificios) { var d = new EdificioLocalData(t.Split('_')); e[d.GetId()] = d; }
		var m = new Dictionary<int, MejoraLocalData>();
		foreach (string t in mejoras) { var d = new MejoraLocalData(t.Split('_')); m[d.GetId()] = d; }
		GameConfig.SetEdificiosLocalData(e);
		GameConfig.SetMejorasLocalData(m);
		Usuario.GetInstance().ActualizarEdificiosYMejoras();
	}

	public static void Poner(Type tipo, string campo, object valor)
	{
		tipo.GetField(campo, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, valor);
	}
}
