/*
 * Runs a three-phase campaign level as scripted cutscenes mixed with battle waves. PostStart
 * places the camera, sends the pharaoh out and sets up four rival units through SetEnemigo.
 * StartFase1, StartFase2 and StartFase3 each launch a coroutine with the same shape. Each one
 * disables touch, plays timed speech bubbles and camera moves, starts its FaseNivelModelo and
 * polls until the wave is completed and no units are alive. It then sends that phase's named unit
 * or units into a portal, waits again, forces completion and sends OnOleadaCompletada. The phase 1
 * intro can be cut short by OnSkip, which jumps straight to _Fase1_game; the soldados list is
 * drained both by the intro and by that gameplay coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using zaltanix.util;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gameplay;

namespace zaltanix.osiris.gameplay
{
	/// <summary>
	/// Relies on ScriptExtraBase for camara, camaraMovimiento, the text and touch helpers and
	/// UnidadesVivas, which every phase coroutine uses.
	/// </summary>
	public class Script1_12 : ScriptExtraBase
	{
		public GameObject posicionInicialCamara;
		
		/// <summary>
		/// Each phase polls its wave model's oleada.modelo.completada and sets forzarCompletada
		/// just before reporting completion.
		/// </summary>
		public FaseNivelModelo fase1;
		public FaseNivelModelo fase2;
		public FaseNivelModelo fase3;

		public FaraonControlador faraonJugador;

		public MusicController musica1;
		public MusicController musica2;

		public Transform introPunto1;
		public Transform introPunto2;
		public UnidadControlador Seth;

		public ExplosionRayo[] introExplosiones;
		public UnidadControlador risitas;
		/// <summary>
		/// tiemposRisitas[0] is the delay before risitas first moves, and each later entry is the
		/// spacing in seconds between the starts of consecutive moves. puntosRisitas needs at least
		/// tiemposRisitas.Length - 1 entries, one target per move.
		/// </summary>
		public GameObject[] puntosRisitas;
		public int[] tiemposRisitas;
		public PortalControlador portalRisitas;

		public UnidadControlador reina;
		public UnidadControlador anubis;
		public PortalControlador portalReina;
		public PortalControlador portalAnubis;

		/// <summary>
		/// Only _Fase1 uses this field, to flip its view; the Seth field above is the one set up as
		/// an enemy and moved through the phase 3 cutscene.
		/// </summary>
		public UnidadControlador seth;
		public PortalControlador portalSeth;
		public GameObject sethFalso;

		/// <summary>
		/// Each entry is removed as soon as its soldier dies, so MataSoldados and _Fase1_game never
		/// kill the same soldier twice.
		/// </summary>
		public List<SoldadoDummyControlador> soldados = new List<SoldadoDummyControlador>();

		public override void PostStart()
		{
			// With no camera, all setup is skipped, including the enemy configuration.
			if (camara!=null)
			{
				// Only x and y come from the start marker; the camera keeps its own z.
				camara.transform.position = new Vector3(posicionInicialCamara.transform.position.x, posicionInicialCamara.transform.position.y, camara.transform.position.z);
				SetZoom();
				faraonJugador.Salir(false,string.Empty);

				SetEnemigo(risitas, 1005);
				SetEnemigo(reina, 1006);
				SetEnemigo(anubis, 1007);
				SetEnemigo(Seth, 1004);
			}
		}

		/// <summary>
		/// Gives the unit a Clone of stored unit id, hands it to the rival player and the RIVAL
		/// side, then plays the portal-exit view, flips it and leaves it idle. The view calls come
		/// after setModelo so they act on the newly configured unit.
		/// </summary>
		protected void SetEnemigo(UnidadControlador uc, int id)
		{
			uc.setModelo(AlmacenUnidades._GetUnidad(id).Clone());
			uc.getModelo().jugador = GameplayController._instance.jugadorRival;
			uc.vista.SalePortal();
			uc.getModelo().bando = UnidadModelo.BandoUnidad.RIVAL;
			uc.SetFlipped(true);
			uc.vista.Reposo();
		}

		public void StartFase1()
		{
			// Started by name so that OnSkip can stop it with StopCoroutine("_Fase1"); the phase 2
			// and 3 coroutines are started by enumerator and can't be stopped by name.
			StartCoroutine("_Fase1");
		}

		public void StartFase2()
		{
			StartCoroutine(_Fase2());
		}

		public void StartFase3()
		{
			StartCoroutine(_Fase3());
		}

		/// <summary>
		/// Shows a localised line on the right avatar, arms the left-side touch wait and yields
		/// until EsperaAccionCompletada finishes.
		/// </summary>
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

		IEnumerator MataSoldados()
		{
			yield return new WaitForSeconds(0.25f);
			while (soldados.Count>0)
			{
				// Random.Range with int arguments excludes the upper bound, so idx is always a
				// valid index while the list is non-empty.
				int idx = UnityEngine.Random.Range(0,soldados.Count);
				soldados[idx].Morir();
				soldados.RemoveAt(idx);
				yield return new WaitForSeconds(0.01f);
			}
		}

		IEnumerator _Fase3()
		{
			yield return new WaitForSeconds(0.5f);

			Seth.vista.Reposo();
			Seth.SetFlipped(true);
			yield return new WaitForSeconds(0.5f);
			// The second set of exit and arrival points must be assigned before Salir so that call
			// uses them.
			faraonJugador.modelo.salida = GameObject.Find("SalidaFaraon2").transform;
			faraonJugador.modelo.llegada = GameObject.Find("LlegadaFaraon2").transform;
			faraonJugador.Salir(false,string.Empty);
			DesactivaTouch();

			// RecalculaLimites has to follow the limit change for the restored limit object to
			// take effect.
			camaraMovimiento.limiteCamara2 = GameObject.Find("LIMITE_CAMARA_2_ORIGINAL").gameObject;
			camaraMovimiento.RecalculaLimites();
			MueveCamaraSinNotificar(GameObject.Find("LlegadaFaraon2").transform.position,2.5f);

			yield return new WaitForSeconds(3f);
			MostrarTextoDerecha(faraonJugador.modelo.posicionBocadillo.transform.position,_("CP_1_12_FARAON_3_1","CAMPAIGN"));
			yield return new WaitForSeconds(2f);
			OcultarTextoDerecha();

			MueveCamaraSinNotificar(Seth.transform.position,2.5f);
			yield return new WaitForSeconds(2f);
			MostrarTextoIzquierda(Seth.transform.FindChild("PosicionBocadillo").transform.position,_("CP_1_12_SETH_1","CAMPAIGN"));
			yield return new WaitForSeconds(2f);
			MostrarTextoIzquierda(Seth.transform.FindChild("PosicionBocadillo").transform.position,_("CP_1_12_SETH_2","CAMPAIGN"));
			yield return new WaitForSeconds(1.5f);
			OcultarTextoIzquierda();

			MueveCamaraSinNotificar(GameObject.Find("LlegadaFaraon2").transform.position,2f);

			yield return new WaitForSeconds(2f);
			MostrarTextoDerecha(faraonJugador.modelo.posicionBocadillo.transform.position,_("CP_1_12_FARAON_3_2","CAMPAIGN"));
			yield return new WaitForSeconds(2f);
			OcultarTextoDerecha();

			fase3.IniciaElementosFase();
			musica1.FadeOut();
			musica2.FadeIn();
			ActivaTouch();

			// Two waits in a row: first until the wave model reports completed, then until no
			// units are alive, each polled every 0.1 s.
			while (!fase3.oleada.modelo.completada)
			{
				yield return new WaitForSeconds(0.1f);
			}
			while (UnidadesVivas())
			{
				yield return new WaitForSeconds(0.1f);
			}
			Debug.Log("METIENDO A SETH EN EL PORTAL");
			// Retagging, walking and EntrarSinAnimacion send the unit into the portal; every phase
			// ends with the same three steps for its named units.
			Seth.tag = "UNIDAD";
			Seth.vista.Andar();
			portalSeth.EntrarSinAnimacion(Seth);

			// Unlike the earlier waits, this one polls every 0.05 s and also stops as soon as Seth
			// is dead or deactivated, even while other units are still alive.
			while (UnidadesVivas())
			{
				yield return new WaitForSeconds(0.05f);
				if (Seth.muerto || !Seth.gameObject.activeSelf)
				{
					break;
				}
			}
			musica2.FadeOut();
			DesactivaTouch();

			// Both camera limits go back to their original objects before the closing shot.
			camaraMovimiento.limiteCamara1 = GameObject.Find("LIMITE_CAMARA_1_ORIGINAL").gameObject;
			camaraMovimiento.limiteCamara2 = GameObject.Find("LIMITE_CAMARA_2_ORIGINAL").gameObject;
			camaraMovimiento.RecalculaLimites();

			Seth.gameObject.SetActive(false);
			sethFalso.SetActive(true);
			sethFalso.transform.position = Seth.transform.position;

			sethFalso.GetComponent<tk2dSprite>().SortingOrder = Seth.vista.sprite.SortingOrder;

			MueveCamaraSinNotificar(sethFalso.transform.position,1.5f);

			// 13 s into the shot the animation stops, the crater sprite appears with a bomb sound,
			// and 6.5 s later the phase completes.
			yield return new WaitForSeconds(13f);
			sethFalso.GetComponent<tk2dSpriteAnimator>().Stop();
			sethFalso.GetComponent<tk2dSprite>().SetSprite("Crater Seth");
			AudioCollection._instance.Play("bomb_hit");
			yield return new WaitForSeconds(6.5f);

			fase3.forzarCompletada = true;
			// RequireReceiver makes Unity log an error if no component on this object handles
			// OnOleadaCompletada.
			base.SendMessage("OnOleadaCompletada",fase3.oleada,SendMessageOptions.RequireReceiver);
 		}
		
		IEnumerator _Fase2()
		{
			yield return new WaitForSeconds(0.1f);
			DesactivaTouch();
			yield return new WaitForSeconds(0.5f);
			faraonJugador.modelo.salida = GameObject.Find("SalidaFaraon1").transform;
			faraonJugador.modelo.llegada = GameObject.Find("LlegadaFaraon1").transform;
			faraonJugador.Salir(false,string.Empty);

			reina.vista.Reposo();
			reina.SetFlipped(true);
			anubis.vista.Reposo();
			anubis.SetFlipped(true);

			// Only the second camera limit is restored here; phase 3 restores both at its end.
			camaraMovimiento.limiteCamara2 = GameObject.Find("LIMITE_CAMARA_2_ORIGINAL").gameObject;
			camaraMovimiento.RecalculaLimites();
			DesactivaTouch();
			MueveCamaraSinNotificar(GameObject.Find("LlegadaFaraon1").transform.position,2.5f);

			yield return new WaitForSeconds(3f);
			MostrarTextoDerecha(faraonJugador.modelo.posicionBocadillo.transform.position,_("CP_1_12_FARAON_2_1","CAMPAIGN"));
			yield return new WaitForSeconds(2f);
			OcultarTextoDerecha();

			MueveCamaraSinNotificar(reina.transform.position,2.5f);
			yield return new WaitForSeconds(2f);
			MostrarTextoIzquierda(reina.transform.FindChild("PosicionBocadillo").transform.position,_("CP_1_12_REINA_1","CAMPAIGN"));
			yield return new WaitForSeconds(2f);
			OcultarTextoIzquierda();
			
			// The camera move and the first Anubis line start together, with no wait between them.
			MueveCamaraSinNotificar(anubis.transform.position,1.5f);
			MostrarTextoIzquierda(anubis.transform.FindChild("PosicionBocadillo").transform.position,_("CP_1_12_ANUBIS_1","CAMPAIGN"));
			yield return new WaitForSeconds(2f);
			MostrarTextoIzquierda(anubis.transform.FindChild("PosicionBocadillo").transform.position,_("CP_1_12_ANUBIS_2","CAMPAIGN"));
			yield return new WaitForSeconds(1.5f);
			OcultarTextoIzquierda();

			MueveCamaraSinNotificar(GameObject.Find("LlegadaFaraon1").transform.position,2f);

			yield return new WaitForSeconds(1.5f);
			MostrarTextoDerecha(faraonJugador.modelo.posicionBocadillo.transform.position,_("CP_1_12_FARAON_2_2","CAMPAIGN"));
			yield return new WaitForSeconds(1.5f);
			OcultarTextoDerecha();		
			ActivaTouch();

			fase2.IniciaElementosFase();

			while (!fase2.oleada.modelo.completada)
			{
				yield return new WaitForSeconds(0.1f);
			}
			while (UnidadesVivas())
			{
				yield return new WaitForSeconds(0.1f);
			}

			// Both units enter their own portals in the same frame, and the phase then waits until
			// no units are alive.
			reina.tag = "UNIDAD";
			reina.vista.Andar();
			portalReina.EntrarSinAnimacion(reina);
			anubis.tag = "UNIDAD";
			anubis.vista.Andar();
			portalAnubis.EntrarSinAnimacion(anubis);

			while (UnidadesVivas())
			{
				yield return new WaitForSeconds(0.1f);
			}
			
			fase2.forzarCompletada = true;
			base.SendMessage("OnOleadaCompletada",fase2.oleada,SendMessageOptions.RequireReceiver);
		}

		IEnumerator _Fase1()
		{
			risitas.vista.animacion.Play("jackie_reposo");
			// Gameplay is paused and divine favour generation is switched off for the intro;
			// _Fase1_game turns both back on.
			GameplayController._instance.jugadorRival.modelo.vidas = 1000;
			yield return new WaitForSeconds(0.1f);
			UIGeneral._instance.DesactivarMenuUnidades(0f);
			UIGeneral._instance.OcultarBotonesMagias();
			DesactivaTouch();
			GameplayController.GeneraFavorDivino = false;
			GameplayController.Pausado = true;
			// Skip stays available until _Fase1_game calls DisableSkip.
			UIGeneral._instance.EnableSkip();
			yield return new WaitForSeconds(3f);

			seth.vista.SetFlipped(true);
			risitas.vista.SetFlipped(true);
			reina.vista.SetFlipped(true);
			anubis.vista.SetFlipped(true);
			
			MostrarTextoDerecha(faraonJugador.modelo.posicionBocadillo.transform.position,_("CP_1_12_FARAON_0_1","CAMPAIGN"));
			yield return new WaitForSeconds(2f);
		
			// The waits of 1 s and 20 s that follow cover this 20 s camera path before Seth
			// speaks.
			MueveCamaraSinNotificarPath("Alejandria1",20f);
			yield return new WaitForSeconds(1f);
			OcultarTextoDerecha();

			yield return new WaitForSeconds(20f);
			MostrarTextoIzquierda(Seth.transform.FindChild("PosicionBocadillo").transform.position,_("CP_1_12_SETH_0_1","CAMPAIGN"));
			yield return new WaitForSeconds(2f);
			MostrarTextoIzquierda(Seth.transform.FindChild("PosicionBocadillo").transform.position,_("CP_1_12_SETH_0_2","CAMPAIGN"));
			yield return new WaitForSeconds(2f);
			MostrarTextoIzquierda(Seth.transform.FindChild("PosicionBocadillo").transform.position,_("CP_1_12_SETH_0_3","CAMPAIGN"));
			yield return new WaitForSeconds(2f);

			AudioCollection._instance.Play("magiclvl1");
			Seth.vista.animacion.Play("seth_atacar_nivel_1");
			yield return new WaitForSeconds(0.5f);
			MueveCamaraSinNotificar(introPunto1.position,3f);
			OcultarTextoIzquierda();

			
			yield return new WaitForSeconds(3f);
			// MataSoldados runs alongside the explosion loop, which shows one explosion every 0.1
			// s, each with its own bomb sound.
			StartCoroutine(MataSoldados());
			foreach (ExplosionRayo exp in introExplosiones)
			{
				exp.Aparecer();
				AudioCollection._instance.Play("bomb_hit");
				yield return new WaitForSeconds(0.1f);	
			}
			yield return new WaitForSeconds(3f);

			MostrarTextoDerecha(faraonJugador.modelo.posicionBocadillo.transform.position,_("CP_1_12_FARAON_0_2","CAMPAIGN"));
			yield return new WaitForSeconds(2f);
			MostrarTextoDerecha(faraonJugador.modelo.posicionBocadillo.transform.position,_("CP_1_12_FARAON_0_3","CAMPAIGN"));
			yield return new WaitForSeconds(2f);
			OcultarTextoDerecha();

			
			MueveCamaraSinNotificar(risitas.transform.position,1f);
			MostrarTextoIzquierda(risitas.transform.FindChild("PosicionBocadillo").position,_("CP_1_12_RISITAS_1","CAMPAIGN"));
			yield return new WaitForSeconds(2f);
			MostrarTextoIzquierda(risitas.transform.FindChild("PosicionBocadillo").position,_("CP_1_12_RISITAS_2","CAMPAIGN"));
			yield return new WaitForSeconds(2f);
			MostrarTextoIzquierda(risitas.transform.FindChild("PosicionBocadillo").position,_("CP_1_12_RISITAS_3","CAMPAIGN"));
			yield return new WaitForSeconds(2f);
			OcultarTextoIzquierda();


			MueveCamaraSinNotificar(introPunto1.position,3f);

			MostrarTextoDerecha(faraonJugador.modelo.posicionBocadillo.transform.position,_("CP_1_12_FARAON_1_1","CAMPAIGN"));
			yield return new WaitForSeconds(2f);
			OcultarTextoDerecha();

			// Started by name, like _Fase1; OnSkip starts the same coroutine when the intro is cut
			// short.
			StartCoroutine("_Fase1_game");
		}


		/// <summary>
		/// Hides the base OnSkip with new. StopCoroutine by name works here only because _Fase1 was
		/// started by name.
		/// </summary>
		public new void OnSkip()
		{
			StopCoroutine("_Fase1");
			StartCoroutine("_Fase1_game");
		}

		/// <summary>
		/// Clears speech and any leftover soldiers at once, turns input, favour and gameplay back
		/// on, and starts wave 1. It then widens the camera limit, walks risitas along its route
		/// and ends the phase like the others.
		/// </summary>
		IEnumerator _Fase1_game()
		{
			OcultarTextoDerecha();
			OcultarTextoIzquierda();
			MueveCamaraSinNotificar(introPunto1.position,0.5f);

			// Kills all remaining soldiers in a single frame with no yields, so an intro skipped
			// part-way leaves none standing.
			while (soldados.Count>0)
			{
				soldados[0].Morir();
				soldados.RemoveAt(0);
			}
			UIGeneral._instance.DisableSkip();

			ActivaTouch();

			while (soldados.Count>0)
			{
				int idx = UnityEngine.Random.Range(0,soldados.Count);
				soldados[idx].Morir();
				soldados.RemoveAt(idx);
				yield return new WaitForSeconds(0.01f);
			}

			GameplayController.GeneraFavorDivino = true;
			GameplayController.Pausado = false;
			fase1.IniciaElementosFase();
			UIGeneral._instance.MostrarBotonesMagias();
			// Swaps the second camera limit for LIMITE_CAMARA_2REAL during play; RecalculaLimites
			// applies it.
			camaraMovimiento.limiteCamara2 = GameObject.Find("LIMITE_CAMARA_2REAL").gameObject;
			camaraMovimiento.RecalculaLimites();
			risitas.SetFlipped(true);

			Debug.Log("RISITAS TIEMPO " + tiemposRisitas[0]);
			yield return new WaitForSeconds(tiemposRisitas[0]);

			// Example with tiemposRisitas = {10, 20, 15}: wait 10 s; i=0 runs to puntosRisitas[0]
			// for 5 s, then waits 20 - 5 = 15 s; i=1 runs to puntosRisitas[1] for 5 s, then waits
			// 10 s. The loop runs Length - 1 = 2 times.
			for (int i=0;i<tiemposRisitas.Length-1;i++)
			{
				// Flips risitas to face the target before running there, then flips back to true
				// once idle.
				if (puntosRisitas[i].transform.position.x > risitas.transform.position.x)
				{
					risitas.SetFlipped(false);
				}else{
					risitas.SetFlipped(true);
				}
				risitas.vista.animacion.Play("jackie_correr");
				// The tween lasts 5 s and the coroutine waits the same 5 s, which is why 5 is
				// subtracted from the next delay.
				LeanTween.move(risitas.gameObject,puntosRisitas[i].transform.position,5);
				yield return new WaitForSeconds(5);
				risitas.vista.animacion.Play("jackie_reposo");
				risitas.SetFlipped(true);
				Debug.Log("RISITAS TIEMPO " + tiemposRisitas[i+1]);
				yield return new WaitForSeconds(tiemposRisitas[i+1]-5);
			}

			// A single loop stands in for the two separate waits of phases 2 and 3; it continues
			// while the wave isn't completed or any unit is alive.
			while (!fase1.oleada.modelo.completada || UnidadesVivas())
			{
				yield return new WaitForSeconds(0.1f);
			}

			//meter a risitas en portal
			risitas.tag = "UNIDAD";
			risitas.vista.Andar();
			
			portalRisitas.EntrarSinAnimacion(risitas);


			while (UnidadesVivas())
			{
				yield return new WaitForSeconds(0.1f);
			}

			fase1.forzarCompletada = true;
			base.SendMessage("OnOleadaCompletada",fase1.oleada,SendMessageOptions.RequireReceiver);
			yield return null;
		}
	}

}
