/*
 * Scripts a two-phase level with farming towers. StartFase1 gives Torre1 to Torre10 fresh cloned
 * models, upgrades the farming towers and runs a one-line intro while farming, favour and touch
 * are held off. StartFase2 removes life from every unit except Reina_Escorpion. Its coroutine then
 * zeroes farm income, reroutes the pharaoh and starts phase two, waiting until its wave is done
 * and one unit remains. The tower-sound flag stays set from PostStart until the intro ends.
 */
using UnityEngine;
using System.Collections;
using zaltanix.osiris.gameplay;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay {
	public class Script2_3 : ScriptExtraBase {

		public GameObject posicionInicialCamara;
		public FaseNivelModelo fase1;
		public FaseNivelModelo fase2;
		public FaraonControlador faraonJugador;
		public GameObject puntoIntermedioFaraon;
		
		public TorreControlador[] torresFarmeras;

		public override void PostStart()
		{
			GeneralConfig.sonidoDeshabilitadoTorres = true;
			if(camara != null) {
				camara.transform.position = new Vector3(posicionInicialCamara.transform.position.x, posicionInicialCamara.transform.position.y, camara.transform.position.z);
				SetZoom();
				faraonJugador.Salir(false, string.Empty);
			}
		}
		
		public void StartFase1() {
			GeneralConfig.sonidoDeshabilitadoTorres = true;
			// Expects ten scene objects named Torre1 through Torre10, each with a
			// TorreControlador. Each gets its own clone of the same catalogue model and a
			// refreshed look.
			for(int i= 1; i <= 10; i++) {
				TorreControlador controlador = GameObject.Find("Torre" + i).GetComponent<TorreControlador>();
				controlador.setModelo(AlmacenTorres._GetModelo(2).Clone());
				controlador.vista.RefrescaAspecto();
			}
			// Each farming tower is upgraded through GameplayController with its own fresh clone.
			foreach(TorreControlador tc in torresFarmeras) {
				GameplayController._instance.UpgradeTorre(tc, AlmacenTorres._GetModelo(40).Clone());
			}
			StartCoroutine(_Fase1());
		}
		
		public void StartFase2() {
			fase1.oleada.StopAllCoroutines();
			fase1.oleada.vista.Desaparecer();
			
			GameObject[] rivales = GameObject.FindGameObjectsWithTag("UNIDAD");
			// Every UNIDAD-tagged object except the one named "Reina_Escorpion" loses 1000 life,
			// and the unit queue is emptied afterwards.
			foreach(GameObject o in rivales) {
				if(o.name != "Reina_Escorpion") {
					o.GetComponent<UnidadControlador>().QuitarVida(1000);
				}
			}
			GameplayController._instance.colaUnidades.ClearAll();
			
			StartCoroutine(_Fase2());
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
		
		private IEnumerator _Fase1() {
			GameplayController._instance.jugadorRival.modelo.vidas = 1000;
			DesactivaTouch();
			yield return new WaitForSeconds(0.1f);
			
			GameplayController.GeneraFavorDivino = false;
			
            // Farming is held off during the intro and switched back on once the phase has
            // started.
            foreach (TorreControlador tc in torresFarmeras)
            {
                tc.modelo.generarFarmeo = false;
            }
			
			yield return StartCoroutine(mostrarFraseIzquierda("CP_2_3_SOLDADO_1", 2));
			MueveCamaraSinNotificar(GameObject.Find("EdificioDestruible").transform.position, 2.5f);
			
			UITutorial._instance.OcultarAvatarIzquierda();
			fase1.IniciaElementosFase();
			ActivaTouch();
			GameplayController.GeneraFavorDivino = true;
			
            foreach (TorreControlador tc in torresFarmeras)
            {
                tc.modelo.generarFarmeo = true;
            }
			
			// The tower-sound flag set in PostStart and StartFase1 is cleared only here, after the
			// intro.
			GeneralConfig.sonidoDeshabilitadoTorres = false;
			
			yield return null;
		}
		
		private IEnumerator _Fase2() {
			UIGeneral._instance.DesactivarMenuUnidades(0);
			MueveCamaraSinNotificar(posicionInicialCamara.transform.position, 1f);
			yield return new WaitForSeconds(1f);
			DesactivaTouch();
			yield return new WaitForSeconds(0.1f);
			
			GameplayController.GeneraFavorDivino = false;
			
            // Farm towers stop farming and their generaRecursos drops to 0, with the display
            // refreshed. Only generarFarmeo is switched back on below, so the income value stays
            // at 0.
            foreach (TorreControlador tc in torresFarmeras)
            {
                tc.modelo.generarFarmeo = false;
                tc.modelo.generaRecursos = 0;
                tc.vista.RefrescaRecursos(0);
            }
			
			Debug.Log("moviendo faraon 1");
			yield return new WaitForSeconds(4f);
			faraonJugador.modelo.salida = GameObject.Find("SalidaFaraon1").transform;
			faraonJugador.modelo.llegada = GameObject.Find("LlegadaFaraon1").transform;
			faraonJugador.Salir(false, string.Empty);
			
			Debug.Log("prefase 2");
			fase2.IniciaElementosFase();
			MueveCamaraSinNotificar(puntoIntermedioFaraon.transform.position, 2.5f);
			
			UITutorial._instance.OcultarAvatarIzquierda();
			ActivaTouch();
			GameplayController.GeneraFavorDivino = true;
            foreach (TorreControlador tc in torresFarmeras)
            {
                tc.modelo.generarFarmeo = true;
            }
			
			// Polls every 0.5 s, first until phase two's wave reports completada, then until
			// exactly one UNIDAD-tagged object is left.
			while(! fase2.oleada.modelo.completada) {
				yield return new WaitForSeconds(0.5f);
			}
			while(true) {
				GameObject[] rivales = GameObject.FindGameObjectsWithTag("UNIDAD");
				if(rivales.Length == 1) {
					break;
				}
				yield return new WaitForSeconds(0.5f);
			}
			
			DesactivaTouch();
			
			ActivaTouch();
			
			yield return null;
		}
	}
}
