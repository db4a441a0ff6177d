/*
 * Scripts the tutorial for this level. PostStart mutes tower sounds, places the camera and sends
 * the pharaoh out. StartFase1 runs _Fase1, which hides three wizard units and restricts the local
 * player with LimitadorJugador1_10. It then plays Horus's dialogue while the game is paused. Next
 * come four rounds of waves through LanzaOleadas, with extra gold after each of the first three.
 * After the last round the wizards go into their portals. Once UnidadesVivas turns false, the
 * rival player is ended.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using zaltanix.osiris.almacen;


namespace zaltanix.osiris.gameplay
{
	public class Script1_10 : ScriptExtraBase
	{
		public GameObject posicionInicialCamara;
		public FaseNivelModelo fase1;
		
		public FaraonControlador faraonJugador;
		public TorreControlador[] torresFarmeo;
		public OleadasControlador[] oleadasFase1;
		public OleadasControlador[] oleadasFase2;
		public OleadasControlador[] oleadasFase3;
		public OleadasControlador[] oleadasFase4;

		/// <summary>
		/// Read at indexes 0 to 2 for phases one to three, so this array needs at least three
		/// entries.
		/// </summary>
		public int[] favorDivinoExtra;
		public HorusControlador horus;
		/// <summary>
		/// Indexed directly at 0 to 2. The final loop also reads portalesMagos at the same index,
		/// so that array needs at least as many entries as this one.
		/// </summary>
		public UnidadControlador[] magos;
		public PortalControlador[] portalesMagos;

		public override void PostStart ()
		{
			almacen.GeneralConfig.sonidoDeshabilitadoTorres=true;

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
		
		/// <summary>
		/// Shows the localized CAMPAIGN text beside the right avatar, calls EsperarTouchIzquierda,
		/// and yields until EsperaAccionCompletada finishes. di below works the same way with the
		/// left avatar and EsperarTouch.
		/// </summary>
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
		
		/// <summary>
		/// Starts every wave controller, then checks every 0.1 s until all of them report
		/// completada. It then waits until UnidadesVivas is false, and only then adds favorDivino
		/// gold to the local player.
		/// </summary>
		IEnumerator LanzaOleadas(OleadasControlador[] oleadas,int favorDivino,UnidadControlador mago, PortalControlador portalMago)
		{
			
			foreach(OleadasControlador oc in oleadas)
			{
				oc.DoStart();
				oc.Iniciar();
			}
			
			
			// With an empty array, found stays false on the first check, so the loop exits after a
			// single 0.1 s wait.
			while (true)
			{
				yield return new WaitForSeconds (0.1f);
				bool found=false;
				foreach(OleadasControlador oc in oleadas)
				if(!oc.modelo.completada)
				{
					found=true;
				}
				
				if(!found)
					break;
					
			}
			
			while(UnidadesVivas())
			{
				yield return new WaitForSeconds (0.1f);
			}
			
			GameplayController._instance.jugadorLocal.SumarOro(favorDivino);
			
		}
		
		/// <summary>
		/// Loops forever, walking Horus between the two farm towers. Each cycle is a 2 s walk, a 3
		/// s portal pose, another 2 s walk and a random 2 to 6 s rest, so 9 to 13 s in total.
		/// </summary>
		IEnumerator _HorusArreglando()
		{
			while (true)
			{
			
				horus.vista.Andar();
				LeanTween.move(horus.gameObject, torresFarmeo[1].transform.position+new Vector3(3.2f,-2.3f,0f), 2f);
				yield return new WaitForSeconds (2f);
				horus.vista.horus.GetComponent<tk2dSprite>().FlipX=true;
				horus.vista.AbrirPortal();
				yield return new WaitForSeconds (3f);
		
				horus.vista.Andar();
				LeanTween.move(horus.gameObject, torresFarmeo[0].transform.position+new Vector3(3.2f,-3.3f,0f), 2f);
				yield return new WaitForSeconds (2f);
				horus.vista.Reposo();
				horus.vista.horus.GetComponent<tk2dSprite>().FlipX=false;
				
				yield return new WaitForSeconds (UnityEngine.Random.Range(2f,6f));
			
			}
		}
		
		
		IEnumerator _Fase1 ()
		{
			// Each wizard gets a copy of unit model 422 on the rival side and plays its portal
			// exit. A second later all three are hidden until their own phase.
			foreach(UnidadControlador mago in magos)
			{
				mago.setModelo(AlmacenUnidades._GetUnidad(422).Clone());
				mago.vista.SalePortal();
				mago.getModelo().bando = UnidadModelo.BandoUnidad.RIVAL;
				mago.getModelo().jugador = GameplayController._instance.jugadorRival;
			}
			
			yield return new WaitForSeconds (1f);
			foreach(UnidadControlador mago in magos)
			mago.gameObject.SetActive(false);
			
			GameplayController._instance.jugadorRival.modelo.vidas=1000;
			
			yield return new WaitForSeconds (0.1f);
			
			GameplayController._instance.jugadorLocal.condiciones=new LimitadorJugador1_10();
			UIGeneral._instance.DesactivarMenuUnidades (0f);
			GameplayController.GeneraFavorDivino=false;
			
			// The farm towers become model 44, with taps and farming switched off. In phase four
			// they are filled to maximoRecursos and both are switched back on.
			foreach(TorreControlador tf in torresFarmeo)
			{
				tf.setModelo (AlmacenTorres._GetModelo (44).Clone ());
				tf.transform.FindChild("_Sprite").GetComponent<BoxCollider>().enabled=false;
				tf.modelo.generarFarmeo=false;
				
						
			}
			// Touch stays off and the game stays paused through the opening dialogue. Both are
			// restored before the first wizard walks in.
			DesactivaTouch();
			GameplayController.GeneraFavorDivino=false;
			GameplayController.Pausado=true;
			
			
			yield return StartCoroutine(di("CP_1_10_SOLDADO_1",2));
			yield return StartCoroutine(di("CP_1_10_SOLDADO_2",2));
			yield return StartCoroutine(di("CP_1_10_SOLDADO_3",2));
			
			UITutorial._instance.OcultarAvatarIzquierda();
			
			horus.gameObject.SetActive(true);
			horus.vista.Aparecer();
		
			yield return new WaitForSeconds (2f);
			
			MostrarTextoDerecha (horus.vista.bocadilloHorus.position, _("CP_1_10_HORUS_1","CAMPAIGN"));
			yield return new WaitForSeconds (2f);
			OcultarTextoDerecha();
		
			horus.vista.Andar();
			LeanTween.move(horus.gameObject, torresFarmeo[0].transform.position+new Vector3(-1f,-3.5f,0f), 2f);
			yield return new WaitForSeconds (2f);
			horus.vista.horus.GetComponent<tk2dSprite>().FlipX=false;
			horus.vista.Reposo();
		
			MostrarTextoDerecha (horus.vista.bocadilloHorus.position, _("CP_1_10_HORUS_2","CAMPAIGN"));
			yield return new WaitForSeconds (2f);
		
			MostrarTextoDerecha (horus.vista.bocadilloHorus.position, _("CP_1_10_HORUS_3","CAMPAIGN"));
			yield return new WaitForSeconds (2f);
			OcultarTextoDerecha();

			ActivaTouch();
			GameplayController.Pausado=false;
			
			almacen.GeneralConfig.sonidoDeshabilitadoTorres=false;
			
			magos[0].gameObject.SetActive(true);
			magos[0].vista.Andar();
			// Each wizard walks to a scene object found by name, LLegadaMago0 to 2, so those
			// objects must exist. The tween callback switches the wizard to idle when it arrives.
			// Wizard 0 takes 3 s, while the other two are flipped and take 6 s.
			LeanTween.move (magos[0].gameObject, GameObject.Find("LLegadaMago0").transform.position, 3f).setOnComplete(()=>{magos[0].vista.Reposo();});	
			
			yield return StartCoroutine(LanzaOleadas(oleadasFase1,favorDivinoExtra[0],magos[0],portalesMagos[0]));
			
			magos[1].gameObject.SetActive(true);
			magos[1].vista.Andar();
			magos[1].vista.SetFlipped(true);
			LeanTween.move (magos[1].gameObject, GameObject.Find("LLegadaMago1").transform.position, 6f).setOnComplete(()=>{magos[1].vista.Reposo();});
			yield return StartCoroutine(LanzaOleadas(oleadasFase2,favorDivinoExtra[1],magos[1],portalesMagos[1]));

			
			magos[2].gameObject.SetActive(true);
			magos[2].vista.Andar();
			magos[2].vista.SetFlipped(true);
			LeanTween.move (magos[2].gameObject, GameObject.Find("LLegadaMago2").transform.position, 6f).setOnComplete(()=>{magos[2].vista.Reposo();});
			yield return StartCoroutine(LanzaOleadas(oleadasFase3,favorDivinoExtra[2],magos[2],portalesMagos[2]));
			// Halts Horus's patrol and any tween still moving him before the closing lines.
			StopCoroutine("_HorusArreglando");
			LeanTween.cancel (horus.gameObject);
			horus.Reposo();
			
			MostrarTextoDerecha (horus.vista.bocadilloHorus.position, _("CP_1_10_HORUS_4","CAMPAIGN"));
			yield return new WaitForSeconds (2f);
			MostrarTextoDerecha (horus.vista.bocadilloHorus.position, _("CP_1_10_HORUS_5","CAMPAIGN"));
			yield return new WaitForSeconds (2f);
			MostrarTextoDerecha (horus.vista.bocadilloHorus.position, _("CP_1_10_HORUS_6","CAMPAIGN"));
			yield return new WaitForSeconds (2f);
			MostrarTextoDerecha (horus.vista.bocadilloHorus.position, _("CP_1_10_HORUS_7","CAMPAIGN"));
			yield return new WaitForSeconds (2f);
			OcultarTextoDerecha();
			
			horus.Andar();
			horus.vista.horus.GetComponent<tk2dSprite>().FlipX=true;
			// Sends Horus on a slow 20 s walk while phase four runs.
			LeanTween.move(horus.gameObject, new Vector3(-5f,-6f,0f), 20f);
			
			foreach(TorreControlador tf in torresFarmeo)
			{
				tf.setRecursosAcumulados((int)tf.modelo.maximoRecursos);
				tf.vista.RefrescaRecursos((int)tf.modelo.maximoRecursos);
				tf.transform.FindChild("_Sprite").GetComponent<BoxCollider>().enabled=true;
				tf.modelo.generarFarmeo=true;
			}
			// The last round pays no extra gold and passes no wizard or portal.
			yield return StartCoroutine(LanzaOleadas(oleadasFase4,0,null,null));
			
			
			
			// Each wizard is retagged UNIDAD, moved into its matching portal without animation,
			// put on the Gameplay sorting layer and set walking.
			for(int i=0;i<magos.Length;i++)
			{
				UnidadControlador mago=magos[i];
				mago.gameObject.tag="UNIDAD";
				portalesMagos[i].EntrarSinAnimacion(mago);
				mago.vista.sprite.renderer.sortingLayerName="Gameplay";
				mago.vista.Andar();
			}
			
			while(UnidadesVivas())
			{
				yield return new WaitForSeconds (0.1f);
			}
			// The rival is ended by its own player number only after no units are left alive.
			GameplayController._instance.JugadorMuerto(GameplayController._instance.jugadorRival.modelo.numPlayer);
			
			// The coroutine then idles and never returns.
			while (true)
			{
				//Esperando Final de Nivel
				yield return new WaitForSeconds (0.1f);
			}

		}
	}
}
