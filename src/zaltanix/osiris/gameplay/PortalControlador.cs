/*
 * Handles a portal that units pass through, with separate open state for two players, indexed 0
 * and 1. Entrar puts a unit on one of the portal's paths. When the path ends, OnWaypointEnd either
 * damages a building or sends the unit on to another portal. Players switch their selected portal
 * with Seleccionar. If maximoTiempoAbierto is set, the portal stays usable for that long, reverts
 * the player to the original portal, and reopens after tiempoDesactivado. The view gets progress
 * as a 0–100 percentage.
 */
using UnityEngine;
using System.Collections;
using zaltanix.util;
using zaltanix.osiris.gameplay;

namespace zaltanix.osiris.gameplay
{
	public class PortalControlador : zaltanix.util.MonoBehaviour
	{
		public PortalVista vista;
		public PortalModelo modelo;

		/// <summary>
		/// Both arrays have two slots, so every numplayer passed in must be 0 or 1.
		/// </summary>
		protected bool[] contandoMaximoTiempoAbierto = new bool[2] {false, false};
		protected bool[] abierto = new bool[2] {true, true};

		void Start()
		{
			// With an initial disabled time, both sides stay closed until the countdown in
			// DesactivadoInicialmente finishes.
			if (this.modelo.tiempoDesactivadoInicial > 0) {
				this.abierto[0] = false;
				this.abierto[1] = false;
				this.vista.Cerrar(0);
				this.vista.Cerrar(1);
				this.StartCoroutine(DesactivadoInicialmente(modelo.tiempoDesactivadoInicial));
			} else {
				this.vista.Activar(0);
				this.vista.Activar(1);
			}
		}

		/// <summary>
		/// Polls every 0.02 s until the game begins, then counts in 0.2 s steps. For example, a 2 s
		/// delay gives about ten steps of 10 percent before both sides reopen.
		/// </summary>
		IEnumerator DesactivadoInicialmente(float tiempo) {
			float contadorTiempo = 0.0f;
			this.vista.SetTiempo(0, 0);
			this.vista.SetTiempo(1, 0);
			while (true) {
				yield return new WaitForSeconds(0.02f);
				if (GameplayController.Comenzado) break;
			}
			while (contadorTiempo < tiempo) {
				yield return new WaitForSeconds(0.2f);
				contadorTiempo += 0.2f;
				this.vista.SetTiempo(0, 100.0f * contadorTiempo / tiempo);
				this.vista.SetTiempo(1, 100.0f * contadorTiempo / tiempo);
			}

			this.vista.Preparado(0);
			this.vista.Preparado(1);

			this.abierto[0] = true;
			this.abierto[1] = true;
		}

		public void setModelo(PortalModelo _modelo)
		{
			this.modelo = _modelo;
		}
		
		public void Entrar(UnidadControlador uc)
		{
			// Posiciona la unidad en el camino asociado.
			
			WaypointTweener wt;
			// The lane wraps over the available paths, e.g. carril 3 with 2 paths uses path 1. The
			// unit is flipped when the path does not walk right.
			wt = modelo.caminos[uc.getModelo().carril % modelo.caminos.Length].PonerEnCamino(uc.gameObject.transform, uc.getModelo().espejado, uc.getModelo().Velocidad,this.gameObject);
			uc.SetFlipped(!wt.CaminaDerecha());
			if (this.modelo.unidadesAparecen) {
				uc.vista.SalePortal();
			}
			uc.OnTeletransportar();
		}

		/// <summary>
		/// Same placement as Entrar, but without the exit animation or the OnTeletransportar
		/// callback.
		/// </summary>
		public void EntrarSinAnimacion(UnidadControlador uc)
		{
			// Posiciona la unidad en el camino asociado.
			
			WaypointTweener wt;
			wt = modelo.caminos[uc.getModelo().carril % modelo.caminos.Length].PonerEnCamino(uc.gameObject.transform, uc.getModelo().espejado, uc.getModelo().Velocidad,this.gameObject);
			uc.SetFlipped(!wt.CaminaDerecha());
		}
		
		public void OnWaypointEnd(GameObject go)
		{
			UnidadControlador uc = go.GetComponent<UnidadControlador>();
			if (this.modelo.efectoLlegadaUnidades) uc.OnPreTreletransportar();

			// In a saqueo replay, arrival only plays the arrival effect and does nothing else.
			if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.REPLAY_SAQUEO) return;

			EdificioDestruibleControlador dest = this.modelo.edificio;
			// Mirrored units hit the mirror building when one is set; otherwise they hit the
			// normal building.
			if (uc.getModelo().espejado && (this.modelo.edificioEspejo != null)) dest = this.modelo.edificioEspejo;

			if (dest != null) {
				dest.Golepado(uc.getModelo().consumeVidas);
				if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO) {
					// Reads the third underscore-separated segment of the unit's name as an int;
					// int.Parse throws if that segment is not numeric.
					int cantidad = int.Parse(uc.name.Split('_')[2]);
					SaqueoRecorder.AtacarEdificio(dest.name,cantidad);
				}
				GameplayController._instance.UnidadLlegaDestino(uc);
			} else {
				// In a networked game, only rival-side units are forwarded or finished here; all
				// others stop at this point.
				if ((uc.getModelo().bando != UnidadModelo.BandoUnidad.RIVAL) && (GameplayController.InNet)) return;

				// An initial portal forwards the unit to its owner's selected portal; other
				// portals use portalDestino, and without one the unit counts as arrived.
				if (this.modelo.esInicial) this.StartCoroutine(this.TeletransportaUnidad(uc,uc.getModelo().jugador.modelo.portalSeleccionado.name));
				else if (this.modelo.portalDestino != null) this.StartCoroutine(this.TeletransportaUnidad(uc,this.modelo.portalDestino.name));
				else GameplayController._instance.UnidadLlegaDestino(uc);
			}
		}

		IEnumerator TeletransportaUnidad(UnidadControlador uc, string portalName) {
			// The 0.5 s delay lets the arrival effect play before the unit moves.
			if (this.modelo.efectoLlegadaUnidades) yield return new WaitForSeconds(0.5f);
			GameplayController._instance.CambiaPortalUnidad(uc, portalName);
		}

		/// <summary>
		/// Refuses when the portal is closed for this player, although the rival's player number
		/// skips the closed check. It also refuses when the portal is already selected. On success,
		/// the old portal goes back to ready, this one is activated, and true is returned.
		/// </summary>
		public bool Seleccionar(int numplayer) {
			if ((GameplayController._instance.jugadorRival.modelo.numPlayer != numplayer) && (!this.abierto[numplayer])) return false;
			if (GameplayController._instance.jugadores[numplayer].modelo.portalSeleccionado == this) return false;

			if (modelo.maximoTiempoAbierto > 0) {
				// Only one countdown runs per player; selecting again while it runs does not
				// restart it.
				if (!contandoMaximoTiempoAbierto[numplayer]) {
					contandoMaximoTiempoAbierto[numplayer] = true;
					// The previous portal is read here, before the assignment below replaces it,
					// so the coroutine can reset that portal's view.
					StartCoroutine(CerrarTemporalmente(numplayer, modelo.maximoTiempoAbierto, GameplayController._instance.jugadores[numplayer].modelo.portalSeleccionado));
				}
			}

			GameplayController._instance.jugadores[numplayer].modelo.portalSeleccionado.vista.Preparado(numplayer);
			GameplayController._instance.jugadores[numplayer].modelo.portalSeleccionado = this;
			this.vista.Activar(numplayer);
			return true;
		}

		/// <summary>
		/// Counts down from 100 in 0.2 s steps. It then closes the portal for this player, restores
		/// the player's original portal, switches the player to portal 0, and starts the reopen
		/// countdown with modelo.tiempoDesactivado.
		/// </summary>
		IEnumerator CerrarTemporalmente(int numplayer, float tiempo, PortalControlador portalAntiguo) {
			portalAntiguo.vista.Preparado(numplayer);

			this.vista.Activar(numplayer);
			this.vista.SetTiempo(numplayer, 100.0f);
			float tiempoTotal = tiempo;
			while (tiempo > 0) {
				yield return new WaitForSeconds(0.2f);
				tiempo -= 0.2f;
				this.vista.SetTiempo(numplayer, 100.0f * tiempo / tiempoTotal);
			}

			this.abierto[numplayer] = false;
			GameplayController._instance.jugadores[numplayer].SetPortalOriginal();
			contandoMaximoTiempoAbierto[numplayer] = false;
			GameplayController._instance.CambiaPortalJugador(GameplayController._instance.jugadores[numplayer],0);

			this.vista.Cerrar(numplayer);
			StartCoroutine(DesactivadoTemporalmente(numplayer, modelo.tiempoDesactivado));
		}

		/// <summary>
		/// Counts up from 0 to 100, then marks the portal ready and open again for this player.
		/// </summary>
		IEnumerator DesactivadoTemporalmente(int numplayer, float tiempo) {
			this.vista.SetTiempo(numplayer, 0);
			float tiempoContando = 0.0f;
			while (tiempoContando < tiempo) {
				yield return new WaitForSeconds(0.2f);
				tiempoContando += 0.2f;
				this.vista.SetTiempo(numplayer, 100.0f * tiempoContando / tiempo);
			}
			this.vista.Preparado(numplayer);
			this.abierto[numplayer] = true;
		}

		/// <summary>
		/// Closes this side for tiempo seconds without calling vista.Cerrar; the reopen countdown
		/// drives the view.
		/// </summary>
		public void Desactivar(int numplayer, float tiempo)
		{
			this.abierto[numplayer] = false;
			StartCoroutine(DesactivadoTemporalmente(numplayer, tiempo));
		}
	}
}
