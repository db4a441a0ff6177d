/*
 * Runs a one-phase level as a cutscene, a battle wave and a final portal exit. PostStart places
 * the camera and sends the pharaoh out. StartFase1 sets risitas up as a rival unit and runs
 * _Fase1. _Fase1 plays an avatar line and speech bubbles with touch off, starts the wave and waits
 * until it is completed with no units alive. It then sends risitas into portalMago, waits again
 * until no units are alive, and ends the level through GameplayController.JugadorMuerto(1).
 */
using System.Collections;
using UnityEngine;
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	public class Script1_15 : ScriptExtraBase
	{

		public GameObject posicionInicialCamara;
		public GameObject posicionFinalCamara;
		public UnidadControlador risitas;
		public GameObject bocadilloRisitas;
		public FaseNivelModelo fase1;
		public FaraonControlador faraonJugador;
		public PortalControlador portalMago;

		public override void PostStart()
		{
			if (camara!=null)
			{
				camara.transform.position = new Vector3(posicionInicialCamara.transform.position.x, posicionInicialCamara.transform.position.y, camara.transform.position.z);
				SetZoom();
				faraonJugador.Salir(false,string.Empty);
			}
		}

		public void StartFase1()
		{
			// Risitas is set up when the phase starts rather than in PostStart; consumeVidas is
			// set on the clone before the unit is handed to the rival player.
			risitas.setModelo(zaltanix.osiris.almacen.AlmacenUnidades._GetUnidad(422).Clone());
			risitas.getModelo().consumeVidas = 30;
			risitas.getModelo().jugador = GameplayController._instance.jugadorRival;
			risitas.vista.SalePortal();
			risitas.getModelo().bando = UnidadModelo.BandoUnidad.RIVAL;
			StartCoroutine(_Fase1());
		}

		IEnumerator EsperaHablarDerecha(string _t, int avatarID)
		{
			UITutorial._instance.MostrarAvatarDerecha(Language.Get(_t,"CAMPAIGN"),avatarID);
			EsperarTouchIzquierda();
			yield return StartCoroutine(EsperaAccionCompletada());
		}
		
		IEnumerator EsperaHablarIzquierda(string _t, int avatarID)
		{
			UITutorial._instance.MostrarAvatarIzquierda(Language.Get(_t,"CAMPAIGN"),avatarID);
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());
		}

		IEnumerator _Fase1()
		{
			yield return new WaitForSeconds(1f);
			// Favour generation stays off during the intro speech and comes back on just before
			// the wave starts.
			GameplayController._instance.jugadorRival.modelo.vidas = 1000;
			risitas.vista.Reposo();
			DesactivaTouch();
			yield return new WaitForSeconds(0.1f);
			GameplayController.GeneraFavorDivino = false;
			// Blocks until the touch-driven wait completes, and only then hides the left avatar
			// and moves the camera.
			yield return StartCoroutine(EsperaHablarIzquierda("", 2));
			UITutorial._instance.OcultarAvatarIzquierda();
			
			MueveCamaraSinNotificar(posicionFinalCamara.transform.position,3f);
			yield return new WaitForSeconds(2.5f);
			MostrarTextoDerecha(bocadilloRisitas.transform.position,_("CP_1_15_MAGO_1","CAMPAIGN"));
			yield return new WaitForSeconds(1.5f);
			MostrarTextoDerecha(bocadilloRisitas.transform.position,_("CP_1_15_MAGO_2","CAMPAIGN"));
			yield return new WaitForSeconds(1.5f);
			OcultarTextoDerecha();

			GameplayController.GeneraFavorDivino = true;
			ActivaTouch();
			fase1.IniciaElementosFase();
			// Continues while any unit is alive or the wave isn't yet completed, polling every 0.1
			// s.
			while (UnidadesVivas() || !fase1.oleada.modelo.completada)
			{
				yield return new WaitForSeconds(0.1f);
			}
			DesactivaTouch();

			MueveCamaraSinNotificar(posicionFinalCamara.transform.position,1f);
			MostrarTextoDerecha(bocadilloRisitas.transform.position,_("CP_1_15_MAGO_3","CAMPAIGN"));
			yield return new WaitForSeconds(2.5f);
			MostrarTextoDerecha(bocadilloRisitas.transform.position,_("CP_1_15_MAGO_4","CAMPAIGN"));
			yield return new WaitForSeconds(2f);
			OcultarTextoDerecha();
			ActivaTouch();
			// Retagging, EntrarSinAnimacion and Andar send risitas into portalMago once the wave
			// is cleared.
			risitas.tag = "UNIDAD";
			portalMago.EntrarSinAnimacion(risitas);
			risitas.vista.Andar();
			ActivaTouch();
			while (UnidadesVivas())
			{
				yield return new WaitForSeconds(0.1f);
			}
			// Ends the level with JugadorMuerto(1) instead of the OnOleadaCompletada message used
			// by the other level script.
			GameplayController._instance.JugadorMuerto(1);
			yield return null;
		}

	}
		

}
