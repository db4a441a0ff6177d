/*
 * Scripts a level with two destructible buildings, each tied to its own wave controller and
 * portal. StartFase1 plays a three-line intro while panning between the two barracks, then starts
 * both wave controllers. Four minutes later it reopens portal1 and the origin portal and
 * re-enables the unit menu. OnEdificioDestruido shuts down the fallen building's side and either
 * reroutes the player to the other portal or, once both are down, ends the player's attack.
 */
using UnityEngine;
using System.Collections;

using zaltanix.osiris.gameplay;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	public class Script1_8 : ScriptExtraBase {
		public GameObject posicionInicialCamara;
		
		public FaseNivelModelo fase1;
		public FaraonControlador faraonJugador;
		
		public EdificioDestruibleControlador edificio1;
		public EdificioDestruibleControlador edificio2;
		
		public PortalControlador portal1;
		public PortalControlador portal2;
		public PortalControlador portalOrigen;
		
		public OleadasControlador oleadas1;
		public OleadasControlador oleadas2;
		
		public GameObject cuartel1;
		public GameObject cuartel2;

		public override void PostStart() {
			if(camara != null) {
				camara.transform.position = new Vector3(posicionInicialCamara.transform.position.x, posicionInicialCamara.transform.position.y, camara.transform.position.z);
				SetZoom();
				faraonJugador.Salir(false, string.Empty);
			}
		}
		
		public void StartFase1() {
			StartCoroutine(_Fase1());
		}
		
		private IEnumerator mostrarFrase(string codigo, int avatar) {
			UITutorial._instance.MostrarAvatarDerecha(Language.Get(codigo, "CAMPAIGN"), avatar);
			EsperarTouchIzquierda();
			yield return StartCoroutine(EsperaAccionCompletada());
		}
		
		private IEnumerator mostrarFraseIzquierda(string codigo, int avatar) {
			UITutorial._instance.MostrarAvatarIzquierda(Language.Get(codigo, "CAMPAIGN"), avatar);
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());
		}
		
		/// <summary>
		/// Any building other than edificio1 takes the second branch as if it were edificio2.
		/// Example: edificio1 falls while edificio2 still has life, so units on paths starting with
		/// "CaminoPlayer0" are hit and player 0 switches to portal 1. When edificio2 falls later,
		/// edificio1's vida is already at or below 0, so DesactivarAtaque runs instead.
		/// </summary>
		public void OnEdificioDestruido(EdificioDestruibleControlador edificio) {
			if(edificio == edificio1) {
				if(edificio2.modelo.vida <= 0) {
					DesactivarAtaque();
				} else {
					MatarUnidadesEnCamino("CaminoPlayer0");
					GameplayController._instance.CambiaPortalJugador(GameplayController._instance.jugadores[0], 1);
				}
				oleadas1.StopAllCoroutines();
				oleadas1.vista.Desaparecer();
				oleadas1.vista.FinOleada();
				portal1.Desactivar(0, 100000);
			} else {
				if(edificio1.modelo.vida <= 0) {
					DesactivarAtaque();
				} else {
					MatarUnidadesEnCamino("CaminoPlayer1");
					GameplayController._instance.CambiaPortalJugador(GameplayController._instance.jugadores[0], 0);
				}
				oleadas2.StopAllCoroutines();
				oleadas2.vista.Desaparecer();
				oleadas2.vista.FinOleada();
				portal2.Desactivar(0, 100000);
			}
		}
		
		/// <summary>
		/// Disables the unit menu, empties the unit queue and hits every UNIDAD-tagged object on
		/// the LOCAL side with 100000 neutral damage. Each tagged object is expected to carry a
		/// UnidadControlador.
		/// </summary>
		protected void DesactivarAtaque() {
			UIGeneral._instance.DesactivarMenuUnidades(0);
			GameplayController._instance.colaUnidades.ClearAll();
			GameObject[] rivales = GameObject.FindGameObjectsWithTag("UNIDAD");
			foreach(GameObject u in rivales) {
				UnidadControlador controlador = u.GetComponent<UnidadControlador>();
				if(controlador.getModelo().bando == UnidadModelo.BandoUnidad.LOCAL) {
					controlador.Golpeado(ProyectilModelo.enumTipoDano.NEUTRAL, 100000, -1);
				}
			}
		}
		
		/// <summary>
		/// Hits every tagged unit whose WaypointTweener waypoint name starts with the prefix,
		/// whatever its side. Units without a tweener are skipped.
		/// </summary>
		protected void MatarUnidadesEnCamino(string camino) {
			GameObject[] rivales = GameObject.FindGameObjectsWithTag("UNIDAD");
			foreach(GameObject u in rivales) {
				UnidadControlador controlador = u.GetComponent<UnidadControlador>();
				zaltanix.util.WaypointTweener tween = u.GetComponent<zaltanix.util.WaypointTweener>();
				if(tween != null && tween.waypoint.name.StartsWith(camino)) {
					controlador.Golpeado(ProyectilModelo.enumTipoDano.NEUTRAL, 100000, -1);
				}
			}
		}
		
		private IEnumerator _Fase1() {
			GameplayController._instance.jugadorRival.modelo.vidas = 1000;
			yield return new WaitForSeconds(0.1f);
			
			UIGeneral._instance.DesactivarMenuUnidades(0);
			DesactivaTouch();
			GameplayController.GeneraFavorDivino = false;
			GameplayController.Pausado = true;
			yield return StartCoroutine(mostrarFraseIzquierda("CP_1_8_SOLDADO_1", 2));
			// Each pan starts without waiting and runs while the next line is on screen.
			MueveCamaraSinNotificar(cuartel1.transform.position, 1.5f);
			yield return StartCoroutine(mostrarFraseIzquierda("CP_1_8_SOLDADO_2", 2));
			MueveCamaraSinNotificar(cuartel2.transform.position, 1.5f);
			yield return StartCoroutine(mostrarFraseIzquierda("CP_1_8_SOLDADO_3", 2));
			MueveCamaraSinNotificar(posicionInicialCamara.transform.position, 1.5f);
			
			UITutorial._instance.OcultarAvatarIzquierda();
			ActivaTouch();
			GameplayController.GeneraFavorDivino = true;
			GameplayController.Pausado = false;
			
			// The phase and both wave controllers start only after the intro is acknowledged, so
			// the wait below counts from here.
			fase1.IniciaElementosFase();
			oleadas1.DoStart();
			oleadas1.Iniciar();
			oleadas2.DoStart();
			oleadas2.Iniciar();
			
			yield return new WaitForSeconds(4 * 60); //regenera el portal de origen a los 4 mins
			portal1.StopAllCoroutines();
			// Both portals get the same reset: coroutines stopped, SetTiempo(100, 0), and the
			// first aspect made ready and opened. No check is made on whether edificio1 was
			// destroyed.
			portal1.vista.SetTiempo(100, 0);
			portal1.vista.aspecto[0].Listo();
			portal1.vista.aspecto[0].Abrir();
			portalOrigen.StopAllCoroutines();
			portalOrigen.vista.SetTiempo(100, 0);
			portalOrigen.vista.aspecto[0].Listo();
			portalOrigen.vista.aspecto[0].Abrir();
			UIGeneral._instance.ActivarMenuUnidades();
			// This last line stays for a fixed 1.5 s, with no tap wait and with touch still
			// enabled.
			UITutorial._instance.MostrarAvatarIzquierda(Language.Get("CP_1_8_SOLDADO_4", "CAMPAIGN"), 2);
			yield return new WaitForSeconds(1.5f);
			UITutorial._instance.OcultarAvatarIzquierda();
			yield return null;
		}
	}
}
