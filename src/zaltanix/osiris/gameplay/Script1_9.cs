/*
 * Scripts a two-phase level built around the unit risitas. StartFase1 makes risitas a rival unit,
 * plays a three-line intro with camera pans and starts the first phase. StartFase2 clears the
 * field, starts phase two and sends the pharaoh along a new route. It then shows speech bubbles
 * over risitas and finally sends risitas into portalRisitas.
 */
using UnityEngine;
using System.Collections;

using zaltanix.osiris.gameplay;
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	public class Script1_9 : ScriptExtraBase {
		public GameObject posicionInicialCamara;
		
		public FaraonControlador faraonJugador;
		
		public FaseNivelModelo fase1;
		public FaseNivelModelo fase2;
		
		public UnidadControlador risitas;
		public GameObject posicionBocadilloRisitas;
		
		public PortalControlador portalRisitas;
		public GameObject posicionRisitas;
		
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
		
		private IEnumerator _Fase1() {
			GameplayController._instance.jugadorRival.modelo.vidas = 1000;
			// risitas receives a Clone() of the model returned for 1003, then is bound to the
			// rival player and the RIVAL side.
			risitas.setModelo(AlmacenUnidades._GetUnidad(1003).Clone());
			risitas.getModelo().jugador = GameplayController._instance.jugadorRival;
			risitas.vista.SalePortal();
			risitas.getModelo().bando = UnidadModelo.BandoUnidad.RIVAL;
			
			DesactivaTouch();
			yield return new WaitForSeconds(0.1f);
			
			GameplayController.GeneraFavorDivino = false;
			
			risitas.vista.sprite.FlipX = true;
			risitas.vista.animacion.Play("diosAnubis_reposo_nivel_1");
			yield return StartCoroutine(mostrarFraseIzquierda("CP_1_9_SOLDADO_1", 2));
			MueveCamaraSinNotificar(GameObject.Find("EdificioDestruible").transform.position, 2.5f);
			yield return StartCoroutine(mostrarFraseIzquierda("CP_1_9_SOLDADO_2", 1));
			MueveCamaraSinNotificar(posicionInicialCamara.transform.position, 2.5f);
			yield return StartCoroutine(mostrarFraseIzquierda("CP_1_9_SOLDADO_3", 1));
			
			UITutorial._instance.OcultarAvatarIzquierda();
			fase1.IniciaElementosFase();
			ActivaTouch();
			GameplayController.GeneraFavorDivino = true;
			yield return null;
		}
		
		/// <summary>
		/// Every UNIDAD-tagged object except the one named "Dios_Anubis" loses 1000 life, and the
		/// unit queue is emptied both before and after that pass.
		/// </summary>
		public void StartFase2() {
			fase1.oleada.vista.Desaparecer();
			fase1.oleada.StopAllCoroutines();
			GameplayController._instance.colaUnidades.ClearAll();
			GameObject[] rivales = GameObject.FindGameObjectsWithTag("UNIDAD");
			foreach(GameObject o in rivales) {
				if(o.name != "Dios_Anubis") {
					o.GetComponent<UnidadControlador>().QuitarVida(1000);
				}
			}
			GameplayController._instance.colaUnidades.ClearAll();
			
			StartCoroutine(_Fase2());
		}
		
		/// <summary>
		/// Timeline from StartFase2: phase two starts after 1 s, the pharaoh leaves at about 5 s,
		/// and the camera pans to risitas at about 10 s. Two 2 s bubbles then play, and the camera
		/// returns to the position saved in pos.
		/// </summary>
		private IEnumerator _Fase2() {
			UIGeneral._instance.DesactivarMenuUnidades(0);
			
			yield return new WaitForSeconds(1f);
			risitas.vista.sprite.FlipX = true;
			risitas.vista.animacion.Play("diosAnubis_reposo_nivel_1");
			Debug.Log("prefase 2");
			fase2.IniciaElementosFase();
			Debug.Log("moviendo faraon 1");
			yield return new WaitForSeconds(4f);
			// The pharaoh's route is swapped to the scene objects SalidaFaraon1 and LlegadaFaraon1
			// before Salir is called again.
			faraonJugador.modelo.salida = GameObject.Find("SalidaFaraon1").transform;
			faraonJugador.modelo.llegada = GameObject.Find("LlegadaFaraon1").transform;
			faraonJugador.Salir(false, string.Empty);
			yield return new WaitForSeconds(5f);
			Vector3 pos = camara.transform.position;
			MueveCamaraSinNotificar(risitas.transform.position, 2.0f);
			yield return new WaitForSeconds(1.5f);
			// Each bubble is placed where risitas's child PosicionBocadillo stands at the moment
			// it is shown.
			MostrarTextoIzquierda(risitas.transform.FindChild("PosicionBocadillo").transform.position, Language.Get("CP_1_9_ANUBIS_1", "CAMPAIGN"));
			yield return new WaitForSeconds(2f);
			OcultarTextoIzquierda();
			yield return new WaitForSeconds(0.5f);
			MostrarTextoIzquierda(risitas.transform.FindChild("PosicionBocadillo").transform.position, Language.Get("CP_1_9_ANUBIS_2", "CAMPAIGN"));
			yield return new WaitForSeconds(2f);
			OcultarTextoIzquierda();
			MueveCamaraSinNotificar(pos, 1f);
			// Polls every 0.5 s, first until the phase-two wave reports completada, then until the
			// count of UNIDAD-tagged objects is exactly one. The second loop exits on no other
			// count.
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
			MueveCamaraSinNotificar(risitas.transform.position, 2.0f);
			yield return new WaitForSeconds(2f);
			MostrarTextoIzquierda(risitas.transform.FindChild("PosicionBocadillo").transform.position, Language.Get("CP_1_9_ANUBIS_3", "CAMPAIGN"));
			yield return new WaitForSeconds(2f);
			OcultarTextoIzquierda();
			// risitas walks into portalRisitas without the entry animation. Touch, switched off
			// for this closing scene, is then restored.
			portalRisitas.EntrarSinAnimacion(risitas);
			risitas.vista.animacion.Play("diosAnubis_andar_nivel_1");
			ActivaTouch();
			yield return null;
		}
	}
}
