/*
 * Runs a campaign stage built around risitas. StartFase1 refits towers Torre10 to Torre27 and the
 * farming towers, sets up risitas from unit 1002, and plays an intro that starts fase1. StartFase2
 * removes fase1's wave and the units on the field. It then starts fase2, re-routes the pharaoh,
 * shows risitas's lines, and sends her through portalRisitas once fase2's wave is done and the
 * field has cleared. GeneralConfig.sonidoDeshabilitadoTorres stays set from PostStart until the
 * end of the first intro, covering the tower refits.
 */
using System.Collections;
using UnityEngine;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	public class Script1_6 : ScriptExtraBase {
		public GameObject posicionInicialCamara;
		public UnidadControlador risitas;
		public GameObject posicionBocadilloRisitas;
		public PortalControlador portalRisitas;
		public GameObject posicionRisitas;
		public FaseNivelModelo fase1;
		public FaseNivelModelo fase2;
		public FaraonControlador faraonJugador;
		public GameObject puntoIntermedioFaraon;
		/// <summary>
		/// These towers are upgraded to model 40 in StartFase1. Their generarFarmeo is held off
		/// during the first intro, and their generaRecursos is zeroed when phase 2 begins.
		/// </summary>
		public TorreControlador[] torresFarmeras;
		
		public override void PostStart ()
		{
			
			zaltanix.osiris.almacen.GeneralConfig.sonidoDeshabilitadoTorres = true;
			
			if ( camara != null ) {
				camara.transform.position = new Vector3(posicionInicialCamara.transform.position.x, posicionInicialCamara.transform.position.y, camara.transform.position.z);
				SetZoom();
				faraonJugador.Salir( false, string.Empty );
			}
			
		}
		
		public void StartFase1()
		{
			zaltanix.osiris.almacen.GeneralConfig.sonidoDeshabilitadoTorres = true;
			
			// Covers i from 10 through 27 inclusive: 18 objects named Torre10 to Torre27, each
			// given a clone of tower model 2 and a refreshed look. Every one of these names must
			// exist in the scene.
			for (int i = 10; i<=27; i++)
			{
				TorreControlador tc = GameObject.Find("Torre"+i.ToString()).GetComponent<TorreControlador>();
				tc.setModelo(AlmacenTorres._GetModelo(2).Clone());
				tc.vista.RefrescaAspecto();
			}
			
			risitas.setModelo(AlmacenUnidades._GetUnidad(1002).Clone());
			risitas.getModelo().jugador = GameplayController._instance.jugadorRival;
			risitas.vista.SalePortal();
			risitas.getModelo().bando = UnidadModelo.BandoUnidad.RIVAL;
			foreach (TorreControlador t in torresFarmeras)
			{
				GameplayController._instance.UpgradeTorre(t, AlmacenTorres._GetModelo(40).Clone());
			}

			StartCoroutine(_Fase1());
		}
		
		public void StartFase2()
		{
			// Phase 1's wave is halted and its view dismissed first. Then every UNIDAD-tagged
			// object except the one named Reina_Escorpion loses 1000 vida, and the unit queue is
			// cleared.
			fase1.oleada.StopAllCoroutines();
			fase1.oleada.vista.Desaparecer();

			GameObject[] soldados = GameObject.FindGameObjectsWithTag("UNIDAD");
			foreach (GameObject soldado in soldados)
			{
				if (soldado.name != "Reina_Escorpion")
					soldado.GetComponent<UnidadControlador>().QuitarVida(1000);
			}

			GameplayController._instance.colaUnidades.ClearAll();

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
			GameplayController._instance.jugadorRival.modelo.vidas = 1000;

			risitas.vista.animacion.Play("reinaEscorpion_reposo_nivel_1");
			
			DesactivaTouch();
			yield return new WaitForSeconds(0.1f);

			GameplayController.GeneraFavorDivino = false;
			// generarFarmeo is held false only for the intro. It is set back to true together with
			// GeneraFavorDivino once fase1 has started.
			foreach(TorreControlador tc in torresFarmeras)
			{
				tc.modelo.generarFarmeo = false;
			}

			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_6_SOLDADO_1",2));		

			MueveCamaraSinNotificar(GameObject.Find("EdificioDestruible").transform.position, 2.5f);

			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_6_SOLDADO_2",1));
			MueveCamaraSinNotificar(posicionInicialCamara.transform.position, 2.5f);
			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_6_SOLDADO_3",1));

			UITutorial._instance.OcultarAvatarIzquierda();
			fase1.IniciaElementosFase();
			ActivaTouch();
			GameplayController.GeneraFavorDivino = true;
			foreach(TorreControlador tc in torresFarmeras)
			{
				tc.modelo.generarFarmeo = true;
			}

			// This is the only place the sound flag is cleared. Until now, both PostStart and
			// StartFase1 have kept it set.
			zaltanix.osiris.almacen.GeneralConfig.sonidoDeshabilitadoTorres = false;
			yield return null;
			
		}
		
		IEnumerator _Fase2()
		{
			UIGeneral._instance.DesactivarMenuUnidades(0.0f);	
			MueveCamaraSinNotificar(posicionInicialCamara.transform.position, 1);
			// risitas's sprite is flipped, and the farming towers stop producing: generaRecursos
			// goes to 0 and the displayed amount is refreshed to 0.
			risitas.vista.sprite.FlipX = true;

			yield return new WaitForSeconds(1);
			foreach(TorreControlador tc in torresFarmeras)
			{
				tc.modelo.generaRecursos = 0;
				tc.vista.RefrescaRecursos(0);
			}

			Debug.Log("prefase 2");
			fase2.IniciaElementosFase();
			Debug.Log("moviendo faraon 1");
			yield return new WaitForSeconds(4);
			
			faraonJugador.modelo.salida = GameObject.Find("SalidaFaraon1").transform;
			faraonJugador.modelo.llegada = GameObject.Find("LlegadaFaraon1").transform;
			faraonJugador.Salir( false, string.Empty );

			yield return new WaitForSeconds(5);

			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_6_SOLDADO2_1",2));
			// The camera position is saved before panning to risitas and restored after her two
			// lines. Each line shows for 2 s at her PosicionBocadillo child, with a 0.5 s gap
			// between them.
			Vector3 pos = camara.transform.position;
			MueveCamaraSinNotificar(risitas.transform.position, 2);
			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_6_SOLDADO2_2",2));
			UITutorial._instance.OcultarAvatarIzquierda();
			MostrarTextoIzquierda(risitas.transform.FindChild("PosicionBocadillo").transform.position, Language.Get("CP_1_6_QUEEN_1","CAMPAIGN") );
			yield return new WaitForSeconds(2);
			OcultarTextoIzquierda();
			yield return new WaitForSeconds(0.5f);
			MostrarTextoIzquierda(risitas.transform.FindChild("PosicionBocadillo").transform.position, Language.Get("CP_1_6_QUEEN_2","CAMPAIGN") );
			yield return new WaitForSeconds(2);
			OcultarTextoIzquierda();
			MueveCamaraSinNotificar(pos, 1);

			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_6_SOLDADO2_3",2));
			UITutorial._instance.OcultarAvatarIzquierda();

			// Polls every 0.5 s until fase2's wave is completada, then until exactly one
			// UNIDAD-tagged object remains.
			while (!fase2.oleada.modelo.completada)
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
			
			MueveCamaraSinNotificar(risitas.transform.position, 2);
			yield return new WaitForSeconds(2);
			MostrarTextoIzquierda(risitas.transform.FindChild("PosicionBocadillo").transform.position, Language.Get("CP_1_6_QUEEN_3","CAMPAIGN") );
			yield return new WaitForSeconds(2);
			OcultarTextoIzquierda();
			yield return new WaitForSeconds(0.3f);
			MostrarTextoIzquierda(risitas.transform.FindChild("PosicionBocadillo").transform.position, Language.Get("CP_1_6_QUEEN_4","CAMPAIGN") );
			yield return new WaitForSeconds(2);
			OcultarTextoIzquierda();
			
			// After her last two lines, risitas enters portalRisitas with the walking clip. Touch
			// comes back without waiting for her to leave.
			portalRisitas.EntrarSinAnimacion(risitas);
			risitas.vista.animacion.Play("reinaEscorpion_andar_nivel_1");
			
			ActivaTouch();
			yield return null;
		}
	}
}
