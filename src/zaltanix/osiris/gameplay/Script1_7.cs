/*
 * Runs this level's scripted opening. PostStart frames the camera and sends the player's pharaoh
 * out. StartFase1 then runs a coroutine that freezes play and shows two lines on the left avatar,
 * waiting for a tap after each. Once both are acknowledged it starts the phase's elements and
 * restores touch, divine favour and play.
 */
using UnityEngine;
using System.Collections;

using zaltanix.osiris.gameplay;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	public class Script1_7 : ScriptExtraBase {
		public GameObject posicionInicialCamara;
		
		public FaseNivelModelo fase1;
		public FaraonControlador faraonJugador;

		public override void PostStart() {
			if(camara != null) {
				// Only x and y come from the marker; the camera keeps its own z.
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
		/// Sets rival lives to 1000 and waits 0.1 s before locking the unit menu, touch, favour
		/// generation and play. Favour, play and touch come back only after both lines are
		/// acknowledged.
		/// </summary>
		private IEnumerator _Fase1() {
			GameplayController._instance.jugadorRival.modelo.vidas = 1000;
			yield return new WaitForSeconds(0.1f);
			
			UIGeneral._instance.DesactivarMenuUnidades(0);
			DesactivaTouch();
			GameplayController.GeneraFavorDivino = false;
			GameplayController.Pausado = true;
			yield return StartCoroutine(mostrarFraseIzquierda("CP_1_7_SOLDADO_1", 2));
			yield return StartCoroutine(mostrarFraseIzquierda("CP_1_7_SOLDADO_2", 2));
			UITutorial._instance.OcultarAvatarIzquierda();
			fase1.IniciaElementosFase();
			ActivaTouch();
			GameplayController.GeneraFavorDivino = true;
			GameplayController.Pausado = false;
			yield return null;
		}
	}
}
