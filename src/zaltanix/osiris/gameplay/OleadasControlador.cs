/*
 * Runs a sequence of unit waves for one spawner. DoStart picks the wave array for the current
 * difficulty. Iniciar then starts the LanzaOleadas coroutine, which waits for the game to begin
 * and counts down each wave's pause while updating the view. It then spawns the wave's units one
 * by one and either advances, loops back or stops. The oleadas array is only filled by
 * SeleccionaDificultad, so DoStart must run before Iniciar or LanzarOleada. OnIndicadorPulsado and
 * the wave loop share the saltarseEspera flag, which cuts a countdown short.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaltanix.osiris.almacen;
using zaltanix.util;
using UnityEngine;

namespace zaltanix.osiris.gameplay
{
	public class OleadasControlador : zaltanix.util.MonoBehaviour {
		public OleadasVista vista;
		public OleadasModelo modelo;
		/// <summary>
		/// Setting through this property also hands the model to the view; assigning the public
		/// field modelo directly leaves the view with its old model.
		/// </summary>
		public OleadasModelo Modelo
		{
			set 
			{ 
				this.modelo = value;
				this.vista.Modelo = value;
			}
			get { return this.modelo; }
		}
		protected Oleada[] oleadas;
		protected bool    saltarseEspera = false;

		/// <summary>
		/// Easy, hard and super-hard each fall back to the normal array when their own array is
		/// empty, and then flag the game controller as normal-difficulty only; any other level
		/// always uses the normal array.
		/// </summary>
		protected void SeleccionaDificultad() {
			switch (CondicionesPartida.GetInstance().NivelDificultad) {
				case CondicionesPartida.enumNivelDificultad.FACIL:
					if ((this.modelo.oleadasFacil.Length) == 0) {
						this.oleadas = this.modelo.oleadas;
						GameplayController._instance.SoloDificultadNormal = true;
					} else {
						this.oleadas = this.modelo.oleadasFacil;
					}
					break;
				case CondicionesPartida.enumNivelDificultad.DIFICIL:
				case CondicionesPartida.enumNivelDificultad.SUPERDIFICIL:
					if ((this.modelo.oleadasDificil.Length) == 0) {
						this.oleadas = this.modelo.oleadas;
						GameplayController._instance.SoloDificultadNormal = true;
					} else {
						this.oleadas = this.modelo.oleadasDificil;
					}
					break;
				default:
					this.oleadas = this.modelo.oleadas;
					break;
			}
		}

		public void DoStart() {
			Debug.Log("DOStart("+this.name+") "+CondicionesPartida.GetInstance().NivelDificultad);

			SeleccionaDificultad();

			// Starting is skipped when there are no waves, because LanzaOleadas indexes
			// oleadas[modelo.oleadaActual] without a length check.
			if ((this.oleadas.Length > 0)&&(modelo.autoIniciar)) Iniciar();
		}

		public void Iniciar() {
			this.vista.Refresca(0.0f);
			this.StartCoroutine(this.LanzaOleadas());
		}

		/// <summary>
		/// True only in single-player or multiplayer levels whose local player walks mirrored
		/// paths; it chooses which end of a portal path the wave indicators point at.
		/// </summary>
		protected bool isMirror() {
			if (((GameplayController._instance.tipoDeNivel == GameplayController.enumTipoJuego.SinglePlayer)||(GameplayController._instance.tipoDeNivel == GameplayController.enumTipoJuego.Multijugador))&&((GameplayController._instance.jugadorLocal.modelo.caminoEspejado))) return true;			
			return false;
		}

		/// <summary>
		/// Spawns every element of wave numero, Cantidad units each, with a wait after every unit.
		/// Names use modelo.oleadaActual rather than numero, so the names stay the same even when
		/// LanzarOleada launches a different wave, e.g. UID 7, player 1, wave 3, element 0, unit 2
		/// gives "auto_7_1_3_0_2".
		/// </summary>
		IEnumerator _LanzarOleada(int numero) {

			for (int i=0;i<oleadas[numero].oleadas.Count;i++) {
				ElementoOleada elemento = oleadas[numero].oleadas[i];
				for (int j=0;j<elemento.Cantidad;j++) {
					switch (GameplayController._instance.tipoDeNivel) {
						case GameplayController.enumTipoJuego.Local:
						case GameplayController.enumTipoJuego.Multijugador:
							// Local and multiplayer games spawn one unit for the rival player,
							// plus a copy for the local player unless the game is networked.
							GameplayController._instance.CrearUnidad(GameplayController._instance.jugadorRival,"auto_"+modelo.UID+"_"+GameplayController._instance.jugadorLocal.modelo.numPlayer+"_"+modelo.oleadaActual+"_"+i+"_"+j, elemento.Id, UnityEngine.Random.Range(0,3),true,elemento.Portal,modelo.colaUnidadesNeutrales);
							if (!GameplayController.InNet)
								GameplayController._instance.CrearUnidad(GameplayController._instance.jugadorLocal,"auto_"+modelo.UID+"_"+GameplayController._instance.jugadorRival.modelo.numPlayer+"_"+modelo.oleadaActual+"_"+i+"_"+j, elemento.Id, UnityEngine.Random.Range(0,3),true,elemento.Portal,modelo.colaUnidadesNeutrales);
							break;
						case GameplayController.enumTipoJuego.SinglePlayer:
							// In single player, neutral waves pass true and the element's portal;
							// otherwise false and portal 0 are passed.
							if (modelo.unidadesNeutrales)
								GameplayController._instance.CrearUnidad(GameplayController._instance.jugadorLocal,"auto_"+modelo.UID+"_"+GameplayController._instance.jugadorRival.modelo.numPlayer+"_"+modelo.oleadaActual+"_"+i+"_"+j, elemento.Id, UnityEngine.Random.Range(0,3),true,elemento.Portal,modelo.colaUnidadesNeutrales);
							else
								GameplayController._instance.CrearUnidad(GameplayController._instance.jugadorLocal,"auto_"+modelo.UID+"_"+GameplayController._instance.jugadorRival.modelo.numPlayer+"_"+modelo.oleadaActual+"_"+i+"_"+j, elemento.Id, UnityEngine.Random.Range(0,3),false,0,modelo.colaUnidadesNeutrales);
							break;
					}
					// A positive Pausa overrides the unit type's own siguienteUnidad spacing; a
					// Pausa of 0 falls back to the store value for elemento.Id.
					yield return new WaitForSeconds(((elemento.Pausa>0.0f)?elemento.Pausa:AlmacenUnidades._GetUnidad(elemento.Id).siguienteUnidad));
				}
			}
		}

		/// <summary>
		/// Runs one wave on its own coroutine, outside the main loop, without advancing
		/// oleadaActual.
		/// </summary>
		public void LanzarOleada(int numero) {
			Debug.Log("INICIANDO OLEADAS "+this.name);
			this.StartCoroutine(_LanzarOleada(numero));
		}

		public void OnIndicadorPulsado() {
			this.saltarseEspera = true;
		}

		/// <summary>
		/// Main wave loop; it polls every 0.1 s until the game has begun.
		/// </summary>
		IEnumerator LanzaOleadas() {
			Debug.Log("LanzaOleadas("+this.name+")");

			while (!GameplayController.Comenzado) yield return new WaitForSeconds(0.1f);

			while (true) {
				// The deadline uses realtimeSinceStartup, so the countdown is measured in real
				// time, not in scaled game time.
				float tiempoSiguienteOleada = Time.realtimeSinceStartup + oleadas[modelo.oleadaActual].pausaOleada;

				// A negative tiempoMostrarCartel disables indicators and banner. Otherwise one
				// indicator is captured per element at the start of its neutral portal's first
				// path, and the banner appears tiempoMostrarCartel seconds before the deadline.
				// For example, with a 20 s pause and 5 s, it shows 15 s in.
				if (this.modelo.tiempoMostrarCartel >= 0.0f) {
					for (int i=0;i<oleadas[modelo.oleadaActual].oleadas.Count;i++) {
						ElementoOleada elemento = oleadas[modelo.oleadaActual].oleadas[i];
						this.vista.CapturaIndicador(GameObject.Find("_Escenario").GetComponent<GameplayInfo>().portalesNeutrales[elemento.Portal].modelo.caminos[0].getPoint(0,isMirror()));
					}

					while (Time.realtimeSinceStartup < tiempoSiguienteOleada - this.modelo.tiempoMostrarCartel) 
						yield return new WaitForSeconds(0.1f);

					// Leaves the loop if the game stopped while the banner was pending.
					if (!GameplayController.Comenzado) break;

					vista.Aparecer();
				}

				// The view gets the remaining seconds every 0.05 s; a pressed indicator ends the
				// wait early.
				while (Time.realtimeSinceStartup < tiempoSiguienteOleada) {
					this.vista.Refresca(tiempoSiguienteOleada - Time.realtimeSinceStartup);
					yield return new WaitForSeconds(0.05f);
					if (this.saltarseEspera) break;
				}
				// Cleared here so one press skips only the current countdown.
				this.saltarseEspera = false;
				
				if (!GameplayController.Comenzado) break;

				// The banner is hidden and the end of the countdown is signalled only when
				// tiempoMostrarCartel is strictly positive.
				if (this.modelo.tiempoMostrarCartel > 0.0f) {
					vista.Desaparecer();
					vista.FinOleada();
				}

				// Waiting on the spawn coroutine means the next countdown only starts after every
				// unit of this wave has been created.
				yield return this.StartCoroutine(this._LanzarOleada(modelo.oleadaActual));

				// After the last wave, the spawner is marked complete and _Escenario is told. Then
				// it either jumps back to repetirInicio or ends; otherwise the index moves to the
				// next wave.
				if (modelo.oleadaActual >= oleadas.Length-1) {
					modelo.completada = true;
					GameObject.Find("_Escenario").SendMessage("OnOleadaCompletada",this, SendMessageOptions.DontRequireReceiver);

					if (modelo.repetirOleadas) {
						modelo.oleadaActual = modelo.repetirInicio;
					} else {
						break;
					}
				} else 
					modelo.oleadaActual ++;
			}
		}
	}
}
