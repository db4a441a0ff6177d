/*
 * Parses a comma-separated script into timed actions and replays them in file order against one
 * player's controller. Load must run before Run, because Run only walks the list Load filled.
 * Calling Run again restarts the replay from the first action, and each action fires at its listed
 * second counted from Run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	/// <summary>
	/// Bot que juega el lado rival repitiendo una partida grabada por GameplayRecorder. El guion es
	/// un TextAsset de Resources con una linea por accion: "segundos, ACCION, id, valor". Cada
	/// accion pasa por el JugadorControlador del bot, asi que paga su oro igual que un jugador.
	/// </summary>
	public class GameplayScriptPlayer : zaltanix.util.MonoBehaviour
	{
		private class Accion
		{
			public float segundos;
			public string tipo;
			public int id;
			public int valor;
		}

		private List<Accion> acciones = new List<Accion>();
		private int numPlayer;

		public void Load(int nuevoNumPlayer, string script)
		{
			numPlayer = nuevoNumPlayer;
			acciones.Clear();
			if (string.IsNullOrEmpty(script))
				return;

			TextAsset texto = Resources.Load<TextAsset>(script);
			if (texto == null)
			{
				Debug.Log("No se encuentra el script de bot " + script);
				return;
			}

			foreach (string linea in texto.text.Split('\n'))
			{
				// Lines with fewer than four fields, such as a blank trailing line, are skipped; a
				// field that is not a number makes Parse throw, which stops loading.
				string[] campos = linea.Split(',');
				if (campos.Length < 4)
					continue;
				Accion accion = new Accion();
				accion.segundos = float.Parse(campos[0].Trim(), CultureInfo.InvariantCulture);
				accion.tipo = campos[1].Trim();
				accion.id = int.Parse(campos[2].Trim());
				accion.valor = int.Parse(campos[3].Trim());
				acciones.Add(accion);
			}
		}

		public void Run()
		{
			StopCoroutine("Ejecutar");
			StartCoroutine("Ejecutar");
		}

		private IEnumerator Ejecutar()
		{
			float transcurrido = 0;
			foreach (Accion accion in acciones)
			{
				// An action whose second is not later than the time already waited runs at once;
				// for example, lines at 5, 3 and 8 wait 5, 0 and 3 seconds.
				if (accion.segundos > transcurrido)
				{
					yield return new WaitForSeconds(accion.segundos - transcurrido);
					transcurrido = accion.segundos;
				}
				Realizar(accion);
			}
		}

		private void Realizar(Accion accion)
		{
			GameplayController gc = GameplayController._instance;
			JugadorControlador jugador = gc.jugadores[numPlayer];
			switch (accion.tipo)
			{
			case "UPGRADE_TORRE":
				jugador.UpgradeTorre(jugador.modelo.torres[accion.id], accion.valor);
				break;
			case "VENDER_TORRE":
				gc.VenderTorre(jugador.modelo.torres[accion.id]);
				break;
			case "CREA_UNIDAD":
				UnidadModelo unidad = AlmacenUnidades._GetUnidadGameplay(accion.id, jugador.condiciones);
				if (jugador.CrearUnidad(unidad))
				{
					// The unit is sent toward whichever of the two players is not this bot, and is
					// named from the bot's player number and unit counter.
					JugadorControlador destino = gc.jugadores[0] == jugador ? gc.jugadores[1] : gc.jugadores[0];
					gc.CrearUnidad(destino, "ud_" + jugador.modelo.numPlayer + "_" + jugador.ContadorUnidades, unidad.ID, Random.Range(0, 3), false, 0, 0);
				}
				break;
			case "CAMBIA_PORTAL":
				gc.CambiaPortalJugador(jugador, accion.id);
				break;
			}
		}
	}
}
