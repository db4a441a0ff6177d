/*
 * Replays a semicolon-separated script of timed events. Load splits the text into events, and Run
 * starts the Execute coroutine. Execute waits until each event's time is reached and then
 * dispatches it by command code to GameplayController or to scene objects found by name. The
 * static _instance tracks the enabled component. The static finalizado is cleared by Load and set
 * once the last event has run.
 */
using UnityEngine;
using System.Collections;
using zaltanix.util;
using zaltanix.osiris.gameplay;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	public class SaqueoPlayer : zaltanix.util.MonoBehaviour
	{		
		public static SaqueoPlayer _instance = null;
		
		/// <summary>
		/// Filled by Load; each entry has the form "time,command,arguments...", with fields
		/// separated by commas.
		/// </summary>
		private string[] eventos = null;
		
		public static bool finalizado = false;
		
		void OnEnable()
		{
			_instance = this;
		}
		
		void OnDisable()
		{
			_instance = null;
		}
		
		public void Load(string _eventos)
		{			
			finalizado = false;
						
			Debug.Log("_eventos: " + _eventos);
			
			eventos = _eventos.Split(';');
		}
		
		public void LoadAndExecute(string _eventos)
		{
			Load(_eventos);
			Run();
		}

		
		public void Run()
		{
			if (eventos == null || eventos.Length == 0)
			{
				Debug.Log("IMPOSIBLE LANZAR SCRIPT");
				return;
			}				
			
			StartCoroutine(Execute());
		}
		
		/// <summary>
		/// Returns null when no object has that name; otherwise it looks the component up by type
		/// name. The result serves as an existence check before the typed lookups below.
		/// </summary>
		public Component GetComponente(string objeto, string componente)
		{
			if(GameObject.Find(objeto) == null)
				return null;
			return GameObject.Find(objeto).GetComponent(componente);
		}
		
		IEnumerator Execute()
		{						
			float comienzo = Time.realtimeSinceStartup;						
			
			// Replay clock in seconds, advanced each frame by the elapsed real time, multiplied at
			// faster speeds.
			float tiempoActual = 0;
			float ultimoTiempo = Time.realtimeSinceStartup;
			
			// Index 0 of the script is never dispatched.
			int indiceEvento = 1; // Saltamos la pausa inicial
			// Counts created units, so they are named ud_0_0, ud_0_1 and so on; commands 2, 3 and
			// 6 find units by these names.
			int rival_ud = 0;
			
			float lastTiempo = -1;
			
			yield return new WaitForSeconds(0.1f);
			
			// Reset after the 0.1 s wait so that the wait is not counted on the replay clock.
			ultimoTiempo = Time.realtimeSinceStartup;
			while(true)
			{				
				if(indiceEvento >= eventos.Length)
				{					
					Debug.Log("FIN REPLAY");
					finalizado = true;
					
					yield break;
				}
								
				string evento = eventos[ indiceEvento ++ ];		
				string[] comandos = evento.Split(',');
				// Invariant culture makes "1.5" parse as one and a half seconds under any locale.
				float tiempo = float.Parse(comandos[0], System.Globalization.CultureInfo.InvariantCulture);
				int comando = int.Parse(comandos[1]);
				
				// Esperamos al tiempo del comando				
				while(tiempo > tiempoActual)
				{
					// Yields one frame at a time until the clock reaches the event's time; events
					// already due run at once, in script order, within the same frame.
					yield return null;					
					
					float t = Time.realtimeSinceStartup;
					// realtimeSinceStartup ignores Time.timeScale, so speed-up is applied by hand
					// below.
					float tiempoTranscurrido = t - ultimoTiempo;					
										
					ultimoTiempo = t;					
					
					// Any other scale counts at 1x; for example, a 0.05 s frame at timeScale 6
					// adds 0.2 s to the clock.
					if(Time.timeScale == 3f)	// x2
					{
						tiempoTranscurrido *= 2;
					}
					if(Time.timeScale == 6f)	// x4
					{
						tiempoTranscurrido *= 4;
					}
					
					tiempoActual += tiempoTranscurrido;	
				}					
				
				int id = 0;
				string nombre = string.Empty;
				
				switch (comando) 
				{
				// comandos[3] names the portal and comandos[2] is the unit's counter index; both
				// must exist before Entrar is called.
				case 6:
					//ENTRAR EN PORTAL
					if (GetComponente(comandos[3], "PortalControlador") != null && GetComponente("ud_0_" + comandos[2], "UnidadControlador") != null) 
					{
						GameObject.Find(comandos[3]).GetComponent<PortalControlador>().Entrar(GameObject.Find("ud_0_" + comandos[2]).GetComponent<UnidadControlador>());
					} 
					break;
				case 7:					
					Debug.Log("GOLPEO EMPALIZADA " + comandos[2]);
					if(GetComponente(comandos[2], "EdificioBloqueanteControlador") != null)
					{
						GameObject.Find(comandos[2]).GetComponent<EdificioBloqueanteControlador>().Golpear();
					}
					
					break;
				case 9:
					//ESCENARIO
					Debug.Log("defensas " + comandos[2]);
					// Fields are comma-separated, so the defence list arrives with '+' in place of
					// commas and is restored here.
					GameObject.Find("_Escenario").GetComponent<ScriptSaqueos>().CargarDefensas(comandos[2].Replace("+", ","));
					break;
				
				case 8:
					//ESCENARIO
					try
					{
					// A FormatException while parsing the numbers only skips this event.
					GameObject.Find("_Escenario").GetComponent<ScriptSaqueos>().DatosSaqueo(comandos[2],int.Parse(comandos[3]),int.Parse(comandos[4]),int.Parse(comandos[5]));
					}
					catch(System.FormatException)
					{}
					break;
					
				case 4: // Hechizo:
					
					id = int.Parse(comandos[2]);
					int nivel = int.Parse(comandos[3]);
					
					// Como estamos haciendo un replay, aplicaremos los hechizos siempre al playerManager del rival (en este caso playmaker del escenario). En el replay siempre aplicaban al local.
					int numPlayer = GameplayController._instance.jugadorRival.modelo.numPlayer;

					switch(id)
					{
						case 7: // Armadura
							GameplayController._instance.HechizoArmadura(numPlayer, AlmacenHechizos._GetHechizo(7, nivel));
							break;						
						case 2: // Regateo
							GameplayController._instance.HechizoRegateo(numPlayer, AlmacenHechizos._GetHechizo(2, nivel));
							break;
						case 6: // Tormenta Arena
							GameplayController._instance.HechizoTormentaArena(numPlayer, AlmacenHechizos._GetHechizo(6, nivel));
							break;
						case 3: // Velocidad
							GameplayController._instance.HechizoVelocidad(numPlayer, AlmacenHechizos._GetHechizo(3, nivel));
							break;
						default: 
							DebugExtra.ASSERT(false, "No se ha configurado SaqueoPlayer para el hechizo de id " + id);
							break;
					}					
					break;
					
				case 1: // Unidad:
										
					id = int.Parse(comandos[2]);
					int carril = int.Parse(comandos[3]);
					
					// The unit is named from rival_ud rather than from any value in the event.
					GameplayController._instance.CrearUnidad(GameplayController._instance.jugadorLocal, "ud_0_" + rival_ud, id , carril, false, 0, 0);
					
					rival_ud ++;
					
					break;
					
				case 0:	// Portal:
										
					id = int.Parse(comandos[2]);
					
					GameplayController._instance.CambiaPortalJugador(GameplayController._instance.jugadorLocal, id);
					
					break;
					
				case 3:	// Llega Destino
					id = int.Parse(comandos[2]);
					nombre = "ud_0_" + id;

					GameObject objetoUnidadLlegada = GameObject.Find(nombre);
					
					if(objetoUnidadLlegada != null)
					{
						UnidadControlador unidadLlegada = objetoUnidadLlegada.GetComponent<UnidadControlador>();
						
						GameplayController._instance.UnidadLlegaDestino(unidadLlegada);	
					}
					Debug.Log("EDIFICIO (" + comandos[3] + ")");
					
					// The building in comandos[3] is hit whether or not the unit was found.
					if(GameObject.Find(comandos[3].Trim()) != null)
					{
						GameObject.Find(comandos[3].Trim()).GetComponent<EdificioDestruibleRecursosControlador>().Golepado(1);
					}
					
					break;
					
				case 2:	// muere unidad:
					
					id = int.Parse(comandos[2]);
					nombre = "ud_0_" + id;
					
					if(GameObject.Find(nombre) != null)
					{
						UnidadControlador unidadMuerta = GameObject.Find(nombre).GetComponent<UnidadControlador>();
						GameplayController._instance.MatarUnidad(unidadMuerta);
					}
					
					break;
				// Unknown command codes are ignored.
				default:					 
					break;
				}
			}
		}
	}
}
