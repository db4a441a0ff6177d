// Stand-in for the game's bridge to the device's local notifications (Recordatorios; not available
// here): it keeps the ids of the reminders it is given until they are cancelled.
// Ids go on across runs (PlayerPrefs), as callers keep them to cancel after a restart.
using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.util
{
	public class Recordatorios
	{
		const string KEY_ULTIMO_ID = "Recordatorios_UltimoId";

		public class Recordatorio
		{
			public int Id;
		}

		static Recordatorios instancia;

		/// <summary>The scheduled reminders, for tests to read.</summary>
		public readonly List<Recordatorio> Programados = new List<Recordatorio>();

		public static Recordatorios GetInstance()
		{
			if (instancia == null) instancia = new Recordatorios();
			return instancia;
		}

		public int CrearRecordatorio(string titulo, string mensaje, string ticker, string accion, float segundos)
		{
			int id = PlayerPrefs.GetInt(KEY_ULTIMO_ID, 0) + 1;
			PlayerPrefs.SetInt(KEY_ULTIMO_ID, id);
			Programados.Add(new Recordatorio { Id = id });
			Debug.Log("Recordatorios: " + id + " \"" + mensaje + "\" in " + segundos + " s");
			return id;
		}

		public void EliminarRecordatorio(int id)
		{
			Programados.RemoveAll(r => r.Id == id);
			Debug.Log("Recordatorios: " + id + " cancelled");
		}
	}
}
