/*
 * Sends raid-mode requests to the server and reports the outcome through callbacks the caller
 * supplies: saving the player's defences, finding a rival, and saving a raid result. Each public
 * method starts a coroutine on this component that builds a PeticionSaqueos and waits on its
 * WaitEjecucion coroutine. If resultadoOk is false, the coroutine plays the gui_error sound and
 * calls onError. If the request completed but resultadoLogicoOk is false, it plays the same sound
 * and calls onErrorLogico. Otherwise it calls the success callback. Callers reach the component
 * through the static Instancia, which holds the first instance to run Awake.
 */
using System.Collections;
using zaltanix.util;
using Debug = UnityEngine.Debug;


namespace zaltanix.osiris
{
	public class GestionPeticionesSaqueos : MonoBehaviour
	{
		/// <summary>
		/// Set by the first instance's Awake and cleared only by that same instance when it is
		/// disabled or destroyed, so a second copy never takes it over or clears it.
		/// </summary>
		static GestionPeticionesSaqueos instancia;
		
		public static GestionPeticionesSaqueos Instancia
		{
			get
			{
				return instancia;
			}
		}
		
		void Awake()
		{
			if(instancia == null){
				instancia = this;
			}
		}
		
		void OnDisable()
		{
			if(instancia == this){
				instancia = null;
			}
		}
		
		void OnDestroy()
		{
			if(instancia == this){
				instancia = null;
			}
		}
		
		//****************************************************
		// guardar defensas
		//****************************************************
		public delegate void OnExito();
		/// <summary>
		/// OnError means the request did not complete OK (resultadoOk false). OnErrorLogico means
		/// it completed but its logical result was not OK. Any callback may be null and is then
		/// skipped.
		/// </summary>
		public delegate void OnError();
		public delegate void OnErrorLogico();
		public void GuardarDefensas(OnExito onExito, OnError onError, OnErrorLogico onErrorLogico, string defensas)
		{
			// The coroutine runs on this component, so deactivating its GameObject stops it before
			// any callback is called.
			StartCoroutine(PedirGuardarDefensas(onExito, onError, onErrorLogico, defensas));
		}
		private IEnumerator PedirGuardarDefensas(OnExito onExito, OnError onError, OnErrorLogico onErrorLogico, string defensas)
		{
			// Uses the same positional PeticionSaqueos constructor as the other two requests. Here
			// only the action and the defences string are meaningful; the other slots hold empty
			// strings or fixed values.
			PeticionSaqueos peticion = new PeticionSaqueos(PeticionSaqueos.PETICION_SAQUEOS_ACCION.SAVE_DEFENSES, defensas, 
				string.Empty, string.Empty, string.Empty, "0", "0", string.Empty, string.Empty, "0", string.Empty, string.Empty, 
				string.Empty, string.Empty, string.Empty, "1", string.Empty);
			
			yield return StartCoroutine(peticion.WaitEjecucion());
			if(!(peticion.resultadoOk))
			{
				Debug.Log("NO FUE BIEN, NI REEINTENTANDOLO");
				AudioCollection._instance.Play("gui_error");
				if(onError != null){
					onError();
				}
				// yield break ends the coroutine, so the success branch never runs after an error.
				yield break;
			}
			else
			{
				if(!(peticion.resultadoLogicoOk))
				{
					AudioCollection._instance.Play("gui_error");
					if(onErrorLogico != null){
						onErrorLogico();
					}
					yield break;
				}
				
				if(onExito != null){
					onExito();
				}
			}
		}
		
		//****************************************************
		// buscar rival
		//****************************************************
		public delegate void OnBuscarRivalExito(string rivalId, string rivalNick, 
			int rivalNivel, int oro, int piedra, string defensas, string slot, string idioma, string skin, int tierEdificioSaqueos);
		public void BuscarRival(
			OnBuscarRivalExito onExito, 
			OnError onError, 
			OnErrorLogico onErrorLogico)
		{
			// This overload has no forced rival and passes string.Empty as the last request
			// argument.
			StartCoroutine(PedirRival(onExito, onError, onErrorLogico, string.Empty));
		}
		public void BuscarRival(
			OnBuscarRivalExito onExito, 
			OnError onError, 
			OnErrorLogico onErrorLogico, string rivalIdForzado)
		{
			StartCoroutine(PedirRival(onExito, onError, onErrorLogico, rivalIdForzado));
		}
		private IEnumerator PedirRival(
			OnBuscarRivalExito onExito, 
			OnError onError, 
			OnErrorLogico onErrorLogico, string rivalIdForzado)
		{
			PeticionSaqueos peticion = new PeticionSaqueos(PeticionSaqueos.PETICION_SAQUEOS_ACCION.MATCHMAKING, string.Empty, 
				string.Empty, string.Empty, string.Empty, "0", "0", "0", string.Empty, string.Empty, string.Empty, string.Empty, 
				string.Empty, string.Empty, string.Empty, string.Empty, rivalIdForzado);
			
			yield return StartCoroutine(peticion.WaitEjecucion());
			if(!(peticion.resultadoOk))
			{
				Debug.Log("NO FUE BIEN, NI REEINTENTANDOLO");
				AudioCollection._instance.Play("gui_error");
				if(onError != null){
					onError();
				}
				yield break;
			}
			else
			{
				if(!(peticion.resultadoLogicoOk))
				{
					AudioCollection._instance.Play("gui_error");
					if(onErrorLogico != null){
						onErrorLogico();
					}
					yield break;
				}
				
				if(onExito != null){
					// datosUsuarioMatchmaking is read by position: 0 id, 1 nick, 2 level, 3 oro, 4
					// piedra, 5 defences, 6 slot, 7 language, 8 skin. It needs at least nine
					// entries. If entries 2 to 4 are not integers, int.Parse throws
					// FormatException, which ends the coroutine without calling any callback.
					string rivalId = peticion.datosUsuarioMatchmaking[0];
					string rivalNick = peticion.datosUsuarioMatchmaking[1];
					int rivalNivel = int.Parse(peticion.datosUsuarioMatchmaking[2]);
					int oro = int.Parse(peticion.datosUsuarioMatchmaking[3]);
					int piedra = int.Parse(peticion.datosUsuarioMatchmaking[4]);
					string defensas = peticion.datosUsuarioMatchmaking[5];
					string slot = peticion.datosUsuarioMatchmaking[6];
					string idioma = peticion.datosUsuarioMatchmaking[7];
					string skin = peticion.datosUsuarioMatchmaking[8];
					// The tier passed to the callback is fixed at 0 rather than read from the
					// response.
					int tierEdificioSaqueo = 0;
					onExito(rivalId, rivalNick, rivalNivel, oro, piedra, defensas, slot, idioma, skin, tierEdificioSaqueo);
				}
			}
		}
		
		
		//****************************************************
		// guardar resultado
		//****************************************************
		public void GuardarResultado(OnExito onExito, OnError onError, OnErrorLogico onErrorLogico, 
                                     string rivalId, string rivalNick, int rivalNivel, 
                                     int oroSaqueado, int piedraSaqueada, int oroSaqueadoSumar, int piedraSaqueadaSumar, bool victoria, 
			                         string slot, string eventos, string mensaje, string porcentajeSaqueo, string segundosSaqueo, int skin)
		{
			StartCoroutine(PedirGuardarResultado(onExito, onError, onErrorLogico, 
                                                 rivalId, rivalNick, rivalNivel, 
                                                 oroSaqueado, piedraSaqueada, oroSaqueadoSumar, piedraSaqueadaSumar, victoria, 
				                                 slot, eventos, mensaje, porcentajeSaqueo, segundosSaqueo, skin));
		}
		
		private IEnumerator PedirGuardarResultado(OnExito onExito, OnError onError, OnErrorLogico onErrorLogico, 
                                                  string rivalId, string rivalNick, int rivalNivel, 
                                                  int oroSaqueado, int piedraSaqueada, int oroSaqueadoSumar, int piedraSaqueadaSumar, bool victoria, 
			                                      string slot, string eventos, string mensaje, string porcentajeSaqueo, string segundosSaqueo, int skin)
		{
			// The boolean is sent as "1" or "0", and each numeric argument goes through ToString,
			// because the request is built from strings only.
			string victoriaString = (victoria ? "1" : "0");
			PeticionSaqueos peticion = new PeticionSaqueos(PeticionSaqueos.PETICION_SAQUEOS_ACCION.SAVE_RESULT,
				string.Empty, rivalId, rivalNick, rivalNivel.ToString(), oroSaqueado.ToString(), piedraSaqueada.ToString(), 
                oroSaqueadoSumar.ToString(), piedraSaqueadaSumar.ToString(), victoriaString,
				 slot, eventos, mensaje, porcentajeSaqueo, segundosSaqueo, skin.ToString(), string.Empty);
			
			yield return StartCoroutine(peticion.WaitEjecucion());
			if(!(peticion.resultadoOk))
			{
				Debug.Log("NO FUE BIEN, NI REEINTENTANDOLO");
				AudioCollection._instance.Play("gui_error");
				if(onError != null){
					onError();
				}
				yield break;
			}
			else
			{
				if(!(peticion.resultadoLogicoOk))
				{
					AudioCollection._instance.Play("gui_error");
					if(onErrorLogico != null){
						onErrorLogico();
					}
					yield break;
				}
				
				if(onExito != null){
					onExito();
				}
			}
		}
	}
}
