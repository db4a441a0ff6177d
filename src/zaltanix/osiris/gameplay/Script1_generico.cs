/*
 * Plays a level intro configured from the inspector: camera start and end markers, a list of
 * dialogue codes and a phase array. StartFase1 locks touch and favour, then pans the camera while
 * each code in frasesSoldado is shown on the left avatar and acknowledged in turn. It then
 * restores input and starts only the first phase.
 */
using UnityEngine;
using System.Collections;

using zaltanix.osiris.gameplay;
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	public class Script1_generico : ScriptExtraBase {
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
			
			// The pan takes tiempoTransicionCamara seconds (2.5 by default) and runs alongside the
			// dialogue rather than before it. With an empty frasesSoldado, the intro ends at once.
			MueveCamaraSinNotificar(posicionFinalCamara.transform.position, tiempoTransicionCamara);
			foreach(string frase in frasesSoldado) {
				yield return StartCoroutine(mostrarFraseIzquierda(frase, 2));
			}
			
			UITutorial._instance.OcultarAvatarIzquierda();
			ActivaTouch();
			
			// fases must hold at least one entry; later phases are not started here.
			fases[0].IniciaElementosFase();
			GameplayController.GeneraFavorDivino = true;
			yield return null;
		}
	}
}
