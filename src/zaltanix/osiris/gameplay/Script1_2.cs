/*
 * Runs the scripted sequences of a campaign stage as coroutines. PostStart places the camera and
 * sends out the pharaoh. IniciaFaseOleada plays an intro and then starts faseOleada.
 * ActivarPortales later picks one of three building-phase sequences, based on difficulty and a
 * saved preference. While dialogue and camera pans run, each sequence (except the tip one, which
 * leaves it alone) keeps touch off and GeneraFavorDivino false, and restores both before starting
 * its FaseNivelModelo. Dialogue steps are awaited through the MuestraDialogo helpers, so lines
 * appear strictly one after another.
 */
using UnityEngine;
using System.Collections;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	public class Script1_2 : ScriptExtraBase {

		public GameObject posicionInicialCamara;
		public GameObject baseEnemiga;
		public GameObject posicionDefensasRivales;
		
		public FaseNivelModelo faseOleada;
		public FaseNivelModelo faseEdificio;
		public AspectoPortalVista[] portales;
		public FaraonControlador faraonJugador;
		public HorusControlador horus;
		public AspectoPortalVista portal1;
		public AspectoPortalVista portal2;
		public GameObject[] tips;
		public TorreControlador torreRezo;

		/// <summary>
		/// Only CancelarTip0 sets this, and only ActivarEdificioTips reads it, to skip the second
		/// tip. Nothing in this class resets it.
		/// </summary>
		protected bool tipsCancelados = false;

		public override void PostStart ()
		{
			if ( camara != null ) {
				// The camera takes x and y from the start marker but keeps its own z. When camara
				// is null, the zoom and the pharaoh's exit are skipped as well.
				camara.transform.position = new Vector3(posicionInicialCamara.transform.position.x, posicionInicialCamara.transform.position.y, camara.transform.position.z);
				SetZoom();
				faraonJugador.Salir( false, string.Empty );
			}

		}
		/// <summary>
		/// Shows a right-side avatar line from the CAMPAIGN language table and arms
		/// EsperarTouchIzquierda. The coroutine finishes only when the nested
		/// EsperaAccionCompletada coroutine ends, so a caller that yields on it resumes only after
		/// that.
		/// </summary>
		IEnumerator MuestraDialogoDerecha( string t, int duracion)
		{
			UITutorial._instance.MostrarAvatarDerecha(Language.Get(t,"CAMPAIGN"), duracion);
			EsperarTouchIzquierda();

			yield return StartCoroutine( EsperaAccionCompletada() );
		}
		
		/// <summary>
		/// Left-side counterpart of MuestraDialogoDerecha, which arms EsperarTouch instead of
		/// EsperarTouchIzquierda.
		/// </summary>
		IEnumerator MuestraDialogoIzquierda( string t, int duracion)
		{
			UITutorial._instance.MostrarAvatarIzquierda(Language.Get(t,"CAMPAIGN"), duracion);
			EsperarTouch();
			
			yield return StartCoroutine( EsperaAccionCompletada() );
		}
		
		public void IniciaFaseOleada()
		{
			StartCoroutine( IntroNivel() );
		}
		
		IEnumerator IntroNivel()
		{
			AnalyticsApi.GetInstance().EventoTrackTutorial("7");
			DesactivaTouch();
			GameplayController.GeneraFavorDivino = false;
			yield return new WaitForSeconds(1);

			// Every portal is put into the Cerrado state here. The building sequences later call
			// Listo and Abrir on them.
			foreach (AspectoPortalVista ap in portales)
			{
				ap.Cerrado();
			}

			UIGeneral._instance.DesactivarMenuUnidades(0.0f);
			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_2_SOLDADO_1",1));
			// MueveCamaraSinNotificar is not yielded on, so the next dialogue opens while the
			// camera is still moving. Only the dialogue waits pace the intro.
			MueveCamaraSinNotificar(baseEnemiga.transform.position, 2f);
			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_2_SOLDADO_2",2));
			MueveCamaraSinNotificar(torreRezo.transform.position, 2f);
			yield return new WaitForSeconds(1);
			// torreRezo is upgraded to tower model 40 one second after the camera starts panning
			// toward it.
			GameplayController._instance.UpgradeTorre(torreRezo, AlmacenTorres._GetModelo(40));
			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_2_SOLDADO_50",1));
			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_2_SOLDADO_51",1));
			MueveCamaraSinNotificar(posicionInicialCamara.transform.position, 2f);
			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_2_SOLDADO_3",1));
			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_2_SOLDADO_5",1));

			UITutorial._instance.OcultarAvatarIzquierda();
			ActivaTouch();
			yield return new WaitForSeconds(1);


			faseOleada.IniciaElementosFase();
			GameplayController.GeneraFavorDivino = true;
		}

		public void ActivarPortales()
		{
			// Any difficulty other than FACIL gets the narrated sequence. On FACIL, the
			// PlayerPrefs key "funnel3_tutorial_tips" decides: 0 (a missing key also reads as 0)
			// gives the guided sequence without tips, and any other value gives the tip sequence.
			if(CondicionesPartida.GetInstance().NivelDificultad != CondicionesPartida.enumNivelDificultad.FACIL)
			{
				StartCoroutine(ActivarEdificioNormal());
			}
			else
			{
				if (PlayerPrefs.GetInt("funnel3_tutorial_tips",0) == 0)
					StartCoroutine(ActivarEdificio());
				else
					StartCoroutine(ActivarEdificioTips());
			}
		}

		IEnumerator ActivarEdificioNormal()
		{
			Debug.Log("1-2 NORMAL");
			DesactivaTouch();
			GameplayController.GeneraFavorDivino = false;
			yield return StartCoroutine(MuestraDialogoDerecha("CP_1_2_HORUS_1",1));
			MueveCamaraSinNotificar(posicionInicialCamara.transform.position, 2f);
			yield return StartCoroutine(MuestraDialogoDerecha("CP_1_2_HORUS_2",2));
			UITutorial._instance.OcultarAvatarDerecha();
			foreach (AspectoPortalVista ap in portales)
			{
				// Each portal is set straight to 100 before Listo and Abrir, instead of stepping
				// through the 20-to-100 loop that ActivarEdificio uses.
				ap.SetTiempo(100.0f);
				ap.Listo();
				ap.Abrir();
			}
			yield return new WaitForSeconds(1);
			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_2_SOLDADO_10",4));
			MueveCamaraSinNotificar(posicionDefensasRivales.transform.position, 2f);
			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_2_SOLDADO_11",1));
			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_2_SOLDADO_12",2));
			MueveCamaraSinNotificar(posicionInicialCamara.transform.position, 2f);
			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_2_SOLDADO_13",1));
			yield return StartCoroutine(MuestraDialogoIzquierda("CP_1_2_SOLDADO_14",2));

			UITutorial._instance.OcultarAvatarIzquierda();
			ActivaTouch();
			yield return new WaitForSeconds(1);
			UIGeneral._instance.ActivarMenuUnidades();
			// The wait lets the menu animation finish, plus 0.1 s, before category 2 is looked up.
			// If the button is not found, the click is skipped and the phase starts anyway.
			yield return new WaitForSeconds(UIGeneral._instance.animacionUnidades.duration+0.1f);
			if ( GameObject.Find("BotonCategoriaUnidad2") != null)
			{
				GameObject.Find("BotonCategoriaUnidad2").SendMessage("OnClick");
			}
			faseEdificio.IniciaElementosFase();
			GameplayController.GeneraFavorDivino = true;
		}

		IEnumerator ActivarEdificio()
		{
			Debug.Log("1-2 FACIL SIN TIPS");
			faseEdificio.edificiosFase[0].modelo.vida = 1;
			DesactivaTouch();
			// backClick is switched off here and is not re-enabled in this method.
			backClick.SetActive(false);
			GameplayController.GeneraFavorDivino = false;
			MueveCamaraSinNotificar(horus.transform.position, 2f);
			yield return new WaitForSeconds(2);
			horus.Mostrar();
			yield return new WaitForSeconds(2);
			yield return StartCoroutine(MuestraDialogoDerecha("CP_1_2B_HORUS_1",1));
			yield return StartCoroutine(MuestraDialogoDerecha("CP_1_2B_HORUS_2",1));
			yield return StartCoroutine(MuestraDialogoDerecha("CP_1_2B_HORUS_3",1));
			UITutorial._instance.OcultarAvatarDerecha();
			horus.Girar();
			yield return new WaitForSeconds(3);
			
			// Steps both portals through 20, 40, 60, 80 and 100, waiting 0.75 − 0.005·i after each
			// step: 0.65, 0.55, 0.45, 0.35 and 0.25 s. The steps therefore speed up, totalling
			// 2.25 s before the extra 0.25 s pause.
			int i = 20;
			while (i <= 100)
			{
				portal1.SetTiempo(i);
				portal2.SetTiempo(i);
				
				yield return new WaitForSeconds(0.75f-(0.005f*i));
				i += 20;
			}
			yield return new WaitForSeconds(0.25f);
			
			portal1.Listo();
			portal1.Abrir();
			horus.AbrirPortal();
			
			yield return new WaitForSeconds(1);	
			portal2.Listo();
			portal2.Abrir();
			
			UIGeneral._instance.ActivarMenuUnidades();
			yield return new WaitForSeconds(1);
			
			yield return StartCoroutine(MuestraDialogoDerecha("CP_1_2B_HORUS_4",1));
			MueveCamaraSinNotificar(portal2.transform.position, 2f);
			yield return StartCoroutine(MuestraDialogoDerecha("CP_1_2B_HORUS_5",1));
			MueveCamaraSinNotificar(posicionInicialCamara.transform.position, 2f);
			UITutorial._instance.OcultarAvatarDerecha();
			
			UIGeneral._instance.ActivarMenuUnidades();
			yield return new WaitForSeconds(0.5f);
			// Only category 2 stays clickable: the arrow points at it, and the colliders of
			// categories 1 and 3 are turned off. The loop then polls every 0.05 s until
			// MenuUnidades reports a selection.
			UITutorial._instance.MostrarFlechaGUI(GameObject.Find("BotonCategoriaUnidad2").transform.position, 270);
			GameObject.Find("BotonCategoriaUnidad1").GetComponent<SphereCollider>().enabled = false;
			GameObject.Find("BotonCategoriaUnidad3").GetComponent<SphereCollider>().enabled = false;
			while ( MenuUnidades._instance.Seleccionado == null)
			{
				yield return new WaitForSeconds(0.05f);
			}
			
			UITutorial._instance.OcultarFlecha();
			// After the choice, category 2's collider is disabled too, so none of the three
			// category buttons can be clicked. 50 gold is granted before the arrow moves to
			// BotonUnidad1, and the next loop polls every 0.1 s until UnidadesVivas returns true.
			GameObject.Find("BotonCategoriaUnidad2").GetComponent<SphereCollider>().enabled = false;
			yield return new WaitForSeconds(0.5f);
			GameplayController._instance.jugadorLocal.SumarOro(50);
			UITutorial._instance.MostrarFlechaGUI(GameObject.Find("BotonUnidad1").transform.position, 225);
			while ( !UnidadesVivas() )
			{
				yield return new WaitForSeconds(0.1f);
			}
			MueveCamaraSinNotificar(posicionDefensasRivales.transform.position, 2f);
			UITutorial._instance.OcultarFlecha();
			GameObject.Find("BotonCategoriaUnidad2").SendMessage("OnClick");
			
			yield return new WaitForSeconds(1);
			UIGeneral._instance.menuUnidades.SetActive(false);
			yield return new WaitForSeconds(UIGeneral._instance.animacionUnidades.duration+0.1f);
			if ( GameObject.Find("BotonCategoriaUnidad2") != null)
			{
				GameObject.Find("BotonCategoriaUnidad2").SendMessage("OnClick");
			}

			// Elapsed time becomes whole minutes by integer division (for example, 150 s gives 2)
			// and is sent with tutorial step "8".
			int minutosTranscurridos = UIGeneral._instance.GetTiempoTranscurrido()/60;
			AnalyticsApi.GetInstance().EventoTrackTutorial("8",minutosTranscurridos);

			// Only this sequence clears faseEdificio.oleada before starting the phase. The other
			// two start it with oleada unchanged.
			faseEdificio.oleada = null;
			faseEdificio.IniciaElementosFase();
			GameplayController.GeneraFavorDivino = true;
		}

		public void CerrarTip0()
		{
			UITutorial._instance.CerrarTip(0);
		}
		
		public void CerrarTip1()
		{
			UITutorial._instance.CerrarTip(1);
		}

		/// <summary>
		/// tipsCancelados is set before tip 0 closes, so ActivarEdificioTips, which is waiting on
		/// tip 0, skips tip 1 when it resumes.
		/// </summary>
		public void CancelarTip0()
		{
			tipsCancelados = true;
			CerrarTip0();
		}

		IEnumerator ActivarEdificioTips()
		{
			Debug.Log("1-2 FACIL CON... TIPS");
			DesactivaTouch();
			faseEdificio.edificiosFase[0].modelo.vida = 1;

			foreach(GameObject tip in tips)
			{
				UITutorial._instance.tips.Add(tip);
			}

			UIGeneral._instance.ActivarMenuUnidades();
			yield return new WaitForSeconds(UIGeneral._instance.animacionUnidades.duration+0.1f);
			if ( GameObject.Find("BotonCategoriaUnidad2") != null)
			{
				GameObject.Find("BotonCategoriaUnidad2").SendMessage("OnClick");
			}

			UITutorial._instance.AbrirTip(0);

			// Both tip waits poll once per frame. Tip 1 opens only after tip 0 is no longer
			// active, and only if CancelarTip0 was not used.
			while (UITutorial._instance.tipActivo(0))
			{
				yield return null;
			}

			if (!tipsCancelados)
			{
				UITutorial._instance.AbrirTip(1);
				
				while (UITutorial._instance.tipActivo(1))
				{
					yield return null;
				}
			}

			// Touch comes back after the tips, then both portals open at once with no timer ramp.
			// This path never changes GeneraFavorDivino.
			ActivaTouch();

			portal1.Listo();
			portal1.Abrir();

			portal2.Listo();
			portal2.Abrir();


			int minutosTranscurridos = UIGeneral._instance.GetTiempoTranscurrido()/60;
			AnalyticsApi.GetInstance().EventoTrackTutorial("8",minutosTranscurridos);
			faseEdificio.IniciaElementosFase();
		}
	}
}
