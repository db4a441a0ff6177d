/*
 * Runs a campaign stage in two parts. StartFase1 turns risitas into a rival unit from unit 1001
 * and plays an intro that starts fase1. It then waits for the wave to end and the field to clear
 * before sending risitas through portalRisitas. StartFase2 plays a short intro, starts fase2 and
 * re-routes the pharaoh. Both sequences keep touch off and GeneraFavorDivino false during
 * dialogue. The dialogue helpers block until EsperaAccionCompletada ends, so lines appear in
 * strict order.
 */
using UnityEngine;
using System.Collections;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	public class Script1_3 : ScriptExtraBase {

		public GameObject posicionInicialCamara;
		public UnidadControlador risitas;
		public GameObject posicionBocadilloRisitas;
		public PortalControlador portalRisitas;
		public GameObject posicionRisitas;
		public FaseNivelModelo fase1;
		public FaseNivelModelo fase2;
		public FaraonControlador faraonJugador;
		public GameObject puntoIntermedioFaraon;
		
		public override void PostStart ()
		{
			
			
			if ( camara != null ) {
				camara.transform.position = new Vector3(posicionInicialCamara.transform.position.x, posicionInicialCamara.transform.position.y, camara.transform.position.z);
				SetZoom();
				faraonJugador.Salir( false, string.Empty );
			}
			
		}

		public void StartFase1()
		{
			// risitas gets model 1001, the rival player and the RIVAL side here, before _Fase1
			// starts.
			risitas.setModelo(AlmacenUnidades._GetUnidad(1001).Clone());
			risitas.getModelo().jugador = GameplayController._instance.jugadorRival;
			risitas.vista.SalePortal();
			risitas.getModelo().bando = UnidadModelo.BandoUnidad.RIVAL;
			StartCoroutine(_Fase1());
		}

		public void StartFase2()
		{
			StartCoroutine(_Fase2());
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
			// The idle clip is started before anything else, so it is running while the intro
			// plays.
			risitas.vista.animacion.Play("jackie_reposo");

			DesactivaTouch();
			GameplayController.GeneraFavorDivino = false;
			yield return new WaitForSeconds(1);

			UIGeneral._instance.DesactivarMenuUnidades(0.0f);
			yield return StartCoroutine(MuestraDialogoDerecha("CP_1_3_HORUS_1",1));
			UITutorial._instance.OcultarAvatarDerecha();
			
			MueveCamaraSinNotificar(posicionRisitas.transform.position, 2);
			
			// The speech bubble stays up through the soldier's first line and is hidden only one
			// second after that line's avatar is hidden.
			UIGeneral._instance.MostrarBocadilloDerecha(posicionBocadilloRisitas.transform.position, Language.Get("CP_1_3_RISITAS_1","CAMPAIGN"));
			yield return new WaitForSeconds(1);
			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_3_SOLDADO_1",1));
			UITutorial._instance.OcultarAvatarIzquierda();
			yield return new WaitForSeconds(1);
			UIGeneral._instance.OcultarBocadilloDerecha();
			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_3_SOLDADO_2",2));
			MueveCamaraSinNotificar(posicionInicialCamara.transform.position, 1);
			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_3_SOLDADO_3",1));
			UITutorial._instance.OcultarAvatarIzquierda();
			fase1.IniciaElementosFase();
			ActivaTouch();
			GameplayController.GeneraFavorDivino = true;
			// First polls every 0.5 s until fase1's wave reports completada, then until exactly
			// one object tagged UNIDAD remains. Zero or several such objects keep the second loop
			// polling.
			while (!fase1.oleada.modelo.completada)
			{
				yield return new WaitForSeconds(0.5f);
			}
			while(true)
			{
				GameObject[] rivales = GameObject.FindGameObjectsWithTag("UNIDAD");
				if (rivales.Length == 1)
					break;
				
				yield return new WaitForSeconds(0.5f);
			}
			
			DesactivaTouch();
			
			MueveCamaraSinNotificar(risitas.transform.position, 1);
			UIGeneral._instance.MostrarBocadilloDerecha(posicionBocadilloRisitas.transform.position, Language.Get("CP_1_3_RISITAS_2","CAMPAIGN"));
			yield return new WaitForSeconds(2);
			UIGeneral._instance.OcultarBocadilloDerecha();
			
			// risitas enters portalRisitas and the walking clip starts. Touch is restored right
			// after these calls, without waiting for the walk to finish.
			portalRisitas.EntrarSinAnimacion(risitas);
			risitas.vista.animacion.Play("jackie_andar_nivel_1");
			
			ActivaTouch();
			
		}

		IEnumerator _Fase2()
		{
			MueveCamaraSinNotificar(posicionInicialCamara.transform.position, 1);
			yield return new WaitForSeconds(1);
			DesactivaTouch();
			GameplayController.GeneraFavorDivino = false;
			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_3_SOLDADO2_1",1));
			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_3_SOLDADO2_2",2));
			UITutorial._instance.OcultarAvatarIzquierda();
			// fase2 starts four seconds before the pharaoh leaves again, this time from
			// SalidaFaraon1 to LlegadaFaraon1, both found by name in the scene.
			fase2.IniciaElementosFase();
			
			yield return new WaitForSeconds(4);


			faraonJugador.modelo.salida = GameObject.Find("SalidaFaraon1").transform;
			faraonJugador.modelo.llegada = GameObject.Find("LlegadaFaraon1").transform;
			faraonJugador.Salir( false, string.Empty );
			UIGeneral._instance.ActivarMenuUnidades();
			// Waits for the menu animation plus 0.1 s before selecting category 2. If the button
			// is not found, the click is skipped.
			yield return new WaitForSeconds(UIGeneral._instance.animacionUnidades.duration+0.1f);
			if ( GameObject.Find("BotonCategoriaUnidad2") != null)
			{
				GameObject.Find("BotonCategoriaUnidad2").SendMessage("OnClick");
			}
			
			ActivaTouch();
			GameplayController.GeneraFavorDivino = true;
		}
	}
}
