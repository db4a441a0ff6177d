/*
 * Plays a short opening for this level. PostStart only places the camera and sends the pharaoh
 * out. _Fase1 gives the rival 1000 lives and hides the unit menu. It then turns off touch and
 * divine favor, pauses the game and shows three dialogue steps. After that it restores touch,
 * favor and time and starts fase1's elements.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.osiris.gameplay
{
	public class Script1_11 : ScriptExtraBase
	{
		public GameObject posicionInicialCamara;
		public FaseNivelModelo fase1;

		public FaraonControlador faraonJugador;
		

		public override void PostStart ()
		{
			
			if (camara != null)
			{
				
				camara.transform.position=new Vector3 (posicionInicialCamara.transform.position.x, posicionInicialCamara.transform.position.y,camara.transform.position.z);
				
				SetZoom();
				faraonJugador.Salir (false, string.Empty);
			}
		}
		
		public void StartFase1 ()
		{
			
            StartCoroutine (_Fase1());


		}
		
		IEnumerator dt (string t, int avatar)
		{
			UITutorial._instance.MostrarAvatarDerecha (Language.Get (t, "CAMPAIGN"), avatar);
			EsperarTouchIzquierda ();
			yield return StartCoroutine (EsperaAccionCompletada ());

		}
	
		IEnumerator di (string t, int avatar)
		{
			UITutorial._instance.MostrarAvatarIzquierda (Language.Get (t, "CAMPAIGN"), avatar);
			EsperarTouch ();
			yield return StartCoroutine (EsperaAccionCompletada ());
		}	
		
	
		
		
		IEnumerator _Fase1 ()
		{
					
			GameplayController._instance.jugadorRival.modelo.vidas=1000;

			// The 0.1 s wait lets one short pause pass before the unit menu is hidden and touch is
			// disabled.
			yield return new WaitForSeconds (0.1f);
		
			UIGeneral._instance.DesactivarMenuUnidades (0f);
	
			DesactivaTouch();
			GameplayController.GeneraFavorDivino=false;
			GameplayController.Pausado=true;
			
			yield return StartCoroutine(di("",2));
			yield return StartCoroutine(di("",2));
			yield return StartCoroutine(di("",2));
		
			UITutorial._instance.OcultarAvatarIzquierda();
			ActivaTouch();
					
			GameplayController.GeneraFavorDivino=true;
		    GameplayController.Pausado=false;
		    // This call comes after unpausing, so the phase elements start while the game is
		    // running.
		    fase1.IniciaElementosFase();
	
			yield return null;
		}
	}
}
