/*
 * Places the camera at the start marker and sends out the pharaoh. StartFase1 then plays two
 * soldier lines with touch and GeneraFavorDivino off, starts fase1, and turns both back on.
 */
using UnityEngine;
using System.Collections;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	public class Script1_4 : ScriptExtraBase {
		
		public GameObject posicionInicialCamara;
		public FaseNivelModelo fase1;
		public FaraonControlador faraon;
		
		public override void PostStart ()
		{
			
			
			if ( camara != null ) {
				camara.transform.position = new Vector3(posicionInicialCamara.transform.position.x, posicionInicialCamara.transform.position.y, camara.transform.position.z);
				SetZoom();
				faraon.Salir( false, string.Empty );
			}
			
		}

		public void StartFase1()
		{
			StartCoroutine(_Fase1());
		}
		
		
		/// <summary>
		/// Each helper shows a line from the CAMPAIGN table and returns only when
		/// EsperaAccionCompletada ends. Only MuestraDialogoIzquierda is used in this class.
		/// </summary>
		IEnumerator MuestraDialogoDerecha( string t, int duracion)
		{
			UITutorial._instance.MostrarAvatarDerecha(Language.Get(t,"CAMPAIGN"), duracion);
			EsperarTouchIzquierda();
			
			yield return StartCoroutine( EsperaAccionCompletada() );
		}
		
		IEnumerator MuestraDialogoIzquierda( string t, int duracion)
		{
			UITutorial._instance.MostrarAvatarIzquierda(Language.Get(t,"CAMPAIGN"), duracion);
			EsperarTouch();
			
			yield return StartCoroutine( EsperaAccionCompletada() );
		}
		
		IEnumerator _Fase1()
		{
			DesactivaTouch();
			GameplayController.GeneraFavorDivino = false;
			yield return new WaitForSeconds(1);
			// The unit menu is hidden immediately (delay 0.0) for the intro, and this class never
			// shows it again.
			UIGeneral._instance.DesactivarMenuUnidades(0.0f);
			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_4_SOLDADO_1",1));
			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_4_SOLDADO_2",2));
			UITutorial._instance.OcultarAvatarIzquierda();

			yield return new WaitForSeconds(1);
			fase1.IniciaElementosFase();
			ActivaTouch();
			GameplayController.GeneraFavorDivino = true;
		
		}
	}
}
