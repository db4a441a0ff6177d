/*
 * Runs a campaign stage in two parts. StartFase1 plays a narrated tour of the start point, the
 * empalizada and the camino with touch and GeneraFavorDivino off, then starts fase1 and shows the
 * unit menu. StartFase2 redirects portal1 and starts fase2 at once, with no dialogue.
 */
using UnityEngine;
using System.Collections;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	public class Script1_5 : ScriptExtraBase {
		
		public GameObject posicionInicialCamara;
		public GameObject empalizada;
		public GameObject camino;
		public FaraonControlador faraon;
		public FaseNivelModelo fase1;
		public FaseNivelModelo fase2;
		public PortalControlador portal1;
		public PortalControlador portal2;
		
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

		public void StartFase2()
		{
			// portal1 is pointed at portal2 and detached from its edificio before fase2 starts, so
			// the phase runs with the new link already in place.
			portal1.modelo.portalDestino = portal2;
			portal1.modelo.edificio = null;
			fase2.IniciaElementosFase();

		}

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
			// The rival's vidas is set to 1000 before the intro begins.
			GameplayController._instance.jugadorRival.modelo.vidas = 1000;
			yield return new WaitForSeconds(1);
			UIGeneral._instance.DesactivarMenuUnidades(0.0f);
			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_5_SOLDADO_1",2));
			MueveCamaraSinNotificar(empalizada.transform.position, 2f);
			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_5_SOLDADO_2",1));
			MueveCamaraSinNotificar(camino.transform.position, 2f);
			// The line shown over the camino gets duracion 5, the longest in this intro. Each
			// camera pan is issued without waiting, so it runs under the following line.
			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_5_SOLDADO_3",5));
			MueveCamaraSinNotificar(posicionInicialCamara.transform.position, 2f);
			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_5_SOLDADO_4",1));
			UITutorial._instance.OcultarAvatarIzquierda();
			fase1.IniciaElementosFase();
			ActivaTouch();
			GameplayController.GeneraFavorDivino = true;
			UIGeneral._instance.ActivarMenuUnidades();
			yield return null;
		}
	}
}
