/*
 * Plays this level's opening from inspector data: start and end camera markers, a list of dialogue
 * codes and a phase array. PostStart frames the camera and sends out the pharaoh. StartFase1 locks
 * touch and favour generation and shows every code of frasesSoldado on the left avatar, waiting
 * for a tap each time. It then restores input and starts fases[0].
 */
using UnityEngine;
using System.Collections;

using zaltanix.osiris.gameplay;
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	public class Script2_4 : ScriptExtraBase {
		public GameObject posicionInicialCamara;
		public GameObject posicionFinalCamara;
		public FaraonControlador faraonJugador;
		public FaseNivelModelo[] fases;
		public string[] frasesSoldado;
		public float tiempoTransicionCamara = 2.5f;
		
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
			DesactivaTouch();
			yield return new WaitForSeconds(0.1f);
			
			GameplayController.GeneraFavorDivino = false;
			
			// The pan to posicionFinalCamara takes tiempoTransicionCamara seconds, 2.5 unless
			// changed, and overlaps the first lines.
			MueveCamaraSinNotificar(posicionFinalCamara.transform.position, tiempoTransicionCamara);
			foreach(string frase in frasesSoldado) {
				yield return StartCoroutine(mostrarFraseIzquierda(frase, 2));
			}
			
			UITutorial._instance.OcultarAvatarIzquierda();
			ActivaTouch();
			
			// Only the first phase is started, so fases needs at least one element.
			fases[0].IniciaElementosFase();
			GameplayController.GeneraFavorDivino = true;
			yield return null;
		}
	}
}
