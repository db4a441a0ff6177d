/*
 * Runs a scripted first tutorial level as a chain of coroutines that move characters, pan the
 * camera, show localized dialogue and release enemy waves. At each step a script waits for a
 * touch, a built tower, a collected resource or an empty field before going on. Init hides parts
 * of the HUD, closes both portals and, through IniciarTutorial1, starts Tutorial1B; Tutorial1 and
 * Tutorial1Tips are alternative scripts built from the same steps. Once a script registers this
 * object as the local player's condiciones and limitadorLocal, the Puede... and get... methods
 * decide which towers, spells and units the player may use and which stat factors apply. The
 * backClick object's objetoClickable name, the touch switches and the static GameplayController
 * flags are shared state that each phase sets and then resets.
 */
using UnityEngine;
using System.Collections;
using zaltanix.osiris.gestion;
using zaltanix.osiris.almacen;
using zaltanix.util;

namespace zaltanix.osiris.gameplay {
	/// <summary>
	/// Level script that also answers the iJugadorCondicional queries. Its public GameObject and
	/// controller fields are scene references the coroutines read directly, so each one must be
	/// assigned before the script step that uses it runs.
	/// </summary>
	public class ScriptTutorial1 : ScriptExtraBase, iJugadorCondicional
	{
		/// <summary>
		/// Sprite names passed to puerta.SetSprite. The door shows open while the player walks in
		/// and, in Tutorial1, closed again once the soldier has arrived.
		/// </summary>
		private string puertaAbierta = "Puerta abierta";
		private string puertaCerrada = "Puerta cerrada";

		public bool versionTips = false;
		public MenuLogin Login;
		public GameObject personajeRisitas;
		public GameObject secuaz1;
		public GameObject secuaz2;
		public GameObject destinoPersonajeRisitas;
		public GameObject destinoSecuaz1;
		public GameObject destinoSecuaz2;
		public GameObject destinoJugadorAlInicio;
		public GameObject posicionInicialCamara;
		public GameObject posicionDestinoCamara;
		public GameObject jugador;
		public GameObject soldado;
		public GameObject destinoSoldado;
		public GameObject destinoJugadorPortal;
		public GameObject destinoSoldadoPortal;
		public OleadasControlador oleadas;
		public GameObject torre1;
		public GameObject torre2;
		public GameObject torre3;
		public GameObject torre4;
		public GameObject torreSegundaArquera;
		public GameObject hechizos;
		public AspectoPortalVista portal1;
		public AspectoPortalVista portal2;
		public GameObject puntoPortal;
		public GameObject puntoPortal2;
		public GameObject puntoFinalRisitas;
		public HorusControlador horus;
		public GameObject puntoHorusDestino;
		public tk2dSprite puerta;
		public MusicController musicaLogin;
		public MusicController musicaTutorial;

		/// <summary>
		/// Decoy units for the opening of Tutorial1B and Tutorial1Tips. Each gets a random model, 1
		/// life and a slow random drift, then becomes the target of one blind projectile.
		/// </summary>
		public UnidadControlador[] UnidadesDummy;

		/// <summary>
		/// Its first path's first point is where SacarOleadaManual walks each scripted wave before
		/// handing the units to EntrarSinAnimacion. oleada0 to oleada6 are those waves, released in
		/// index order by Tutorial1B and Tutorial1Tips.
		/// </summary>
		public PortalControlador portal;
		public UnidadControlador[] oleada0;
		public UnidadControlador[] oleada1;
		public UnidadControlador[] oleada2;
		public UnidadControlador[] oleada3;
		public UnidadControlador[] oleada4;
		public UnidadControlador[] oleada5;
		public UnidadControlador[] oleada6;

		/// <summary>
		/// Tip panels and mini-tip widgets that Tutorial1Tips hands to UITutorial and that
		/// SetMiniTip fills with text and images.
		/// </summary>
		public GameObject[] tips;

		public GameObject  tipMini;
		public UISprite    tipMiniIcono;
		public UILabel     tipMiniLabel;
		public UILabel     miniTipTitulo;
		public UILabel     miniTipDescripcion;
		public UISprite    miniTipImagen;

		/// <summary>
		/// Set by CancelarTip0 or CancelarTip1. Tutorial1Tips then skips tips 1 and 2, but it still
		/// opens tip 4 later.
		/// </summary>
		protected bool     tipsCancelados;
		
		/* BEGIN LEVEL SCRIPT */
		public void Init(){
			// The chat is hidden only when the UI singleton exists.
			if(UIGeneral._instance != null){
				UIGeneral._instance.OcultarChat();
			}
			// Divine favour generation stays off through the intro until a script phase switches
			// it back on for free play.
			GameplayController.GeneraFavorDivino = false;
			UIGeneral._instance.OcultaMarcadorJugadores();
			// Hides the favour icon on the second player's marker.
			GameObject.Find ("MarcadoresJugador2").transform.FindChild("sprFavorDivino").gameObject.SetActive(false);
			// Copying to into from and resetting means any playback of this tween holds the name
			// sprite at its end position instead of sliding it in.
			TweenPosition tp = GameObject.Find ("MarcadoresJugador2").transform.FindChild("sprNombreJugador").GetComponent<TweenPosition>();
			tp.from = tp.to;
			tp.ResetToBeginning();

			// Both portals start closed. Tutorial1 runs their timers up and opens them during the
			// Horus phase.
			portal1.Cerrado();
			portal2.Cerrado();

			IniciarTutorial1();
		}

		public override void PostStart(){
			// Places the camera over posicionInicialCamara in x and y but keeps its own z, so only
			// the framing changes; the base class zoom is applied afterwards.
			camara.transform.position = new Vector3(posicionInicialCamara.transform.position.x, posicionInicialCamara.transform.position.y, camara.transform.position.z);
			SetZoom();
		}

		/// <summary>
		/// Allows only the tower the current step asks for, keyed on the name backClick currently
		/// permits. Id 30 is always refused. With torre3 clickable only 40 passes, torre2 only 20
		/// and torre4 only 50. With no name set, 10, 20, 40 and 50 pass, and any other name
		/// (torre1, torreSegundaArquera or _SpriteRecoger) allows only 10. Example: objetoClickable
		/// is torre2.name and id is 40, so the torre2 branch is taken, 40 is not 20, and the method
		/// returns false.
		/// </summary>
		public bool PuedeConstruirTorre(int id){
			if (id == 30)
				return false;
			if (backClick.GetComponent<zaltanix.util.BackClick>().objetoClickable == torre3.name){
				if (id == 40)
					return true;
			}else if(backClick.GetComponent<zaltanix.util.BackClick>().objetoClickable == torre2.name){
				if(id == 20)
					return true;
			}else if(backClick.GetComponent<zaltanix.util.BackClick>().objetoClickable == torre4.name){
				if(id == 50)
					return true;
			}else if(backClick.GetComponent<zaltanix.util.BackClick>().objetoClickable == string.Empty){
				if(id == 10 || id ==20 || id == 40 || id == 50)
					return true;
			}
			else{
				if(id == 10)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Only spell 4 is castable. The spell phases point at BotonHechizoDefensa4 and enable
		/// LanzarMeteoritos through FullClick with argument 4.
		/// </summary>
		public bool PuedeLanzarMagia(int magiaId){
			if(magiaId == 4)
				return true;
			return false;
		}

		//Indica el ID de BBDD del hechizo a aplicar en funcion del tipo de hechizo
		public int getHechizoId(int tipoHechizo){
			// Spell type and database id coincide here, so the type is returned unchanged.
			return tipoHechizo;
		}

		/// <summary>
		/// Only unit 0 can be summoned; any other id returns false.
		/// </summary>
		public bool PuedeInvocarUnidad(int unidadId){
			/* Este tutorial solo tiene la unidad 0 desbloqueada */
			if(unidadId == 0)
				return true;
			else
				return false;
		}

		/// <summary>
		/// This getter and the following stat getters each return 1.0, so costs, armour, life,
		/// speed, tower attack, range, fire rate and tower cost all get the same factor.
		/// </summary>
		public float getCosteUnidades(){
			return 1.0f;
		}

		public float getArmaduraUnidades(){
			return 1.0f;
		}

		public float getVidaUnidades(){
			return 1.0f;
		}

		public float getVelocidadUnidades(){
			return 1.0f;
		}

		public float getAtaqueTorres(){
			return 1.0f;
		}

		public float getAlcanceTorres(){
			return 1.0f;
		}

		public float getVelocidadDisparo(){
			return 1.0f;
		}

		public float getCosteTorres(){
			return 1.0f;
		}

		private IEnumerator TextoRisitas(string[] txt){
			// Shows each line in Risitas's speech bubble for 2 seconds, in order, then hides the
			// bubble, so three lines take 6 seconds. Callers start it without yielding so that it
			// runs alongside another wait.
			for(int i = 0;i<txt.Length;i++){
				MostrarTextoIzquierda(personajeRisitas.transform.FindChild("PosicionBocadillo").transform.position,txt[i]);
				yield return new WaitForSeconds(2f);
			}
			OcultarTextoIzquierda();
		}

		public void IniciarTutorial1(){
			// Reports tutorial step 3 to analytics before the Tutorial1B script starts. The end of
			// each script reports step 4 with the elapsed minutes.
			AnalyticsApi.GetInstance().EventoTrackTutorial("3");
			StartCoroutine(Tutorial1B());
		}

		protected string GetBotonTorre(int modelo){
			// Finds which build button offers a tower model by searching the evolution list of
			// tower model 1: a match at index i gives the name Boton(i+1). Example: if evoluciones
			// were {10, 20, 40}, model 40 would yield Boton3. A model that is not listed gives
			// sin_boton, which GameObject.Find in EsperarTorre will not find unless such an object
			// exists, so the arrow then stays on the tower.
			TorreModelo torre = AlmacenTorres._GetModelo(1);
			for(int i = 0;i<torre.evoluciones.Length;i++){
				if(torre.evoluciones[i] == modelo){
					return "Boton"+(i+1).ToString();
				}
			}
			return "sin_boton";
		}

		private IEnumerator DialogoDerecha(string clave, int gesto){
			// Shows a right-side avatar line and yields until EsperaAccionCompletada finishes. The
			// right avatar is paired with EsperarTouchIzquierda, while DialogoIzquierda pairs the
			// left avatar with EsperarTouch.
			UITutorial._instance.MostrarAvatarDerecha(Language.Get(clave, Language.CAMPAIGN),gesto);
			EsperarTouchIzquierda();
			yield return StartCoroutine(EsperaAccionCompletada());
		}

		private IEnumerator DialogoIzquierda(string clave, int gesto){
			// Left-side counterpart used for the soldier's lines in Tutorial1B and Tutorial1Tips.
			UITutorial._instance.MostrarAvatarIzquierda(Language.Get(clave, Language.CAMPAIGN),gesto);
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());
		}

		private IEnumerator EsperarTorre(GameObject torre, int modelo, float rotacion){
			// Polls every 0.1 s until the tower's model id equals the requested one, moving the
			// tutorial arrow between the tower and its build button. flechaEnTorre starts true
			// because every caller has already shown an arrow on the tower. When the button
			// appears, the arrow jumps to it with the given rotation and then follows it. If the
			// button disappears without a build, the arrow returns to the tower at 270 degrees.
			string botonTorre = GetBotonTorre(modelo);
			bool flechaEnTorre = true;
			while(torre.GetComponent<TorreControlador>().modelo.id != modelo){
				yield return new WaitForSeconds(0.1f);
				if(GameObject.Find (botonTorre) == null){
					if(!flechaEnTorre){
						flechaEnTorre = true;
						UITutorial._instance.OcultarFlechaInmediato ();
						UITutorial._instance.MostrarFlecha(torre.transform.position,270f);
					}
				}else{
					if(flechaEnTorre){
						flechaEnTorre = false;
						UITutorial._instance.OcultarFlechaInmediato ();
						UITutorial._instance.MostrarFlechaGUI(GameObject.Find (botonTorre).transform.position,rotacion);
					}else{
						// The button is already marked, so only its position is updated on each
						// poll; the arrow tracks the button without being hidden and shown again.
						UITutorial._instance.FelchaGUIPosicion(GameObject.Find (botonTorre).transform.position);
					}
				}
			}
			yield return null;
		}


		private IEnumerator Tutorial1()
		{
			// The default id is replaced by the one derived from the user's skin. It forms the
			// pharaoh animation names, so an id of 01 gives faraon_01_andar and faraon_01_reposo.
			string idFaraon = "01";
			idFaraon = Usuario.CalcularFaraon (Usuario.GetInstance().Skin);
			DesactivaTouch();
			GameplayController.GeneraFavorDivino = false;
			oleadas.DoStart();
			// Volume is forced to 0 before the fade so that the track ramps from silence up to 1.
			musicaTutorial.VolumenActual = 0f;
			musicaTutorial.FadeIn();
			musicaTutorial.CambiaVolumen(0f,1f);
			yield return new WaitForSeconds(2f);

			// From here the gameplay controller asks this object which towers, spells and units
			// are allowed and which stat factors apply. The user's nick is written to both the
			// label and the player model.
			GameplayController._instance.jugadorLocal.condiciones = this;
			GameplayController._instance.limitadorLocal = this;
			GameplayController._instance.jugadorLocal.vista.labelNick.text = Usuario.GetInstance().Nick;
			GameplayController._instance.jugadorLocal.modelo.nick = Usuario.GetInstance().Nick;
			
			UIGeneral._instance.MuestraMarcadorJugadores();
			
			yield return new WaitForSeconds(1f);
			UIGeneral._instance.OcultarNombreJugador();
			// Both spell menus are reset, and the hechizos field is reassigned from a scene lookup
			// and hidden. The spell lesson later reactivates this same object.
			GameObject.Find("BotonHechizosAtaque").GetComponent<BotonHechizos>().RestablecerBotones(null);
			GameObject.Find("BotonHechizosDefensa").GetComponent<BotonHechizos>().RestablecerBotones(null);
			hechizos = GameObject.Find("Hechizos");
			hechizos.SetActive(false);
			GameplayController.Comenzado = true;
			yield return new WaitForSeconds(1f);
			// A 5-second pan to posicionDestinoCamara frames Risitas and the sidekicks walking in;
			// their moves take 3, 3 and 2.5 seconds.
			MueveCamara(posicionDestinoCamara.transform.position,5f);
			yield return new WaitForSeconds(1f);

			personajeRisitas.GetComponent<tk2dSpriteAnimator>().Play("jackie_andar");
			MueveObjeto(personajeRisitas,destinoPersonajeRisitas.transform.position,3f);
			yield return new WaitForSeconds(1f);
			secuaz1.GetComponent<tk2dSpriteAnimator>().Play("momia_andar_nivel_1");
			MueveObjeto(secuaz1,destinoSecuaz1.transform.position,3f);
			secuaz2.GetComponent<tk2dSpriteAnimator>().Play("momia_andar_nivel_1");
			MueveObjeto(secuaz2,destinoSecuaz2.transform.position,2.5f);
			yield return new WaitForSeconds(2f);
			personajeRisitas.GetComponent<tk2dSpriteAnimator>().Play("jackie_reposo");
			yield return new WaitForSeconds(1f);
			// FlipX is cleared and set again 0.4 s later, a quick turn before Risitas speaks.
			personajeRisitas.GetComponent<tk2dSprite>().FlipX = false;
			secuaz1.GetComponent<tk2dSpriteAnimator>().Stop();
			secuaz2.GetComponent<tk2dSpriteAnimator>().Stop();
			yield return new WaitForSeconds(0.4f);
			personajeRisitas.GetComponent<tk2dSprite>().FlipX = true;
			yield return new WaitForSeconds(0.3f);
			for(int i = 1; i <= 5; i++){
				if(i == 3)
				{
					personajeRisitas.GetComponent<tk2dSpriteAnimator>().Play("jackie_reir");
				}
				if(i == 4)
				{
					personajeRisitas.GetComponent<tk2dSpriteAnimator>().Play("jackie_reposo");
				}
				MostrarTextoIzquierda(personajeRisitas.transform.FindChild("PosicionBocadillo").transform.position,
				                      Language.Get("CP_1_1_RISITAS_"+i.ToString(), Language.CAMPAIGN));
				EsperarTouch();
				yield return StartCoroutine(EsperaAccionCompletada());
			}
			OcultarTextoIzquierda();
			MueveCamara(posicionInicialCamara.transform.position,3f);
			yield return new WaitForSeconds(2f);
			// The door opens before the pharaoh walks in and closes after the soldier arrives.
			puerta.SetSprite(puertaAbierta);
			jugador.GetComponent<tk2dSpriteAnimator>().Play("faraon_"+idFaraon+"_andar");
			MueveObjeto(jugador,destinoJugadorAlInicio.transform.position,3f);
			yield return new WaitForSeconds(3f);
			jugador.GetComponent<tk2dSpriteAnimator>().Play("faraon_"+idFaraon+"_reposo");
			yield return new WaitForSeconds(0.3f);

			yield return StartCoroutine(EsperaAccionCompletada());

			// Two player lines, CP_1_1_JUGADOR_1 and _2, shown on the player's bubble, each
			// waiting on the touch action.
			for(int i = 1; i <= 2; i++){
				MostrarTextoDerecha(jugador.transform.FindChild("PosicionBocadillo").transform.position,
				                    Language.Get("CP_1_1_JUGADOR_"+i.ToString(), Language.CAMPAIGN));
				EsperarTouch();
				yield return StartCoroutine(EsperaAccionCompletada());
			}
			OcultarTextoDerecha();
			soldado.GetComponent<tk2dSpriteAnimator>().Play("soldadoBase_andar_nivel_1");
			MueveObjeto(soldado,destinoSoldado.transform.position,3f);
			yield return new WaitForSeconds(3f);
			puerta.SetSprite(puertaCerrada);
			soldado.GetComponent<tk2dSpriteAnimator>().Play("soldadoBase_reposo_nivel_1");
			yield return new WaitForSeconds(0.3f);
			/*************************TORRES************/
			UITutorial._instance.MostrarAvatarIzquierda(Language.Get("CP_1_1_SOLDADO_1", Language.CAMPAIGN),1);
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());
			jugador.GetComponent<tk2dSpriteAnimator>().Play("faraon_"+idFaraon+"_andar");
			// The player reaches the portal in 3 s and the soldier in 4 s, while the camera pans
			// to torre1 after 1 second.
			MueveObjeto(jugador,destinoJugadorPortal.transform.position,3f);
			soldado.GetComponent<tk2dSpriteAnimator>().Play("soldadoBase_andar_nivel_1");
			MueveObjeto(soldado,destinoSoldadoPortal.transform.position,4f);
			yield return new WaitForSeconds(1f);
			MueveCamara(torre1.transform.position,1f);
			UITutorial._instance.TextoIzquierda(Language.Get("CP_1_1_SOLDADO_2", Language.CAMPAIGN),1);
			// backClick limits clicks to torre1 by name. Its name falls into the last branch of
			// PuedeConstruirTorre, which allows only model 10, the model EsperarTorre waits for.
			backClick.SetActive(true);
			backClick.GetComponent<zaltanix.util.BackClick>().objetoClickable = torre1.name;
			UITutorial._instance.MostrarFlecha(torre1.transform.position,270f);
			yield return StartCoroutine(EsperarTorre(torre1,10,225f));
			UITutorial._instance.OcultarFlecha();

			/***************OLEADAS************/
			oleadas.gameObject.SetActive(true);
			// Wave 0 is released. backClick is disabled and its name cleared, so
			// PuedeConstruirTorre falls back to its empty-name list.
			personajeRisitas.GetComponent<tk2dSpriteAnimator>().Play("jackie_mandar_loop");
			oleadas.LanzarOleada(0);
			backClick.SetActive(false);
			backClick.GetComponent<zaltanix.util.BackClick>().objetoClickable = string.Empty;
			jugador.GetComponent<tk2dSpriteAnimator>().Play("faraon_"+idFaraon+"_reposo");
			soldado.GetComponent<tk2dSpriteAnimator>().Play("soldadoBase_reposo_nivel_1");
			UITutorial._instance.TextoIzquierda(Language.Get("CP_1_1_SOLDADO_2_1", Language.CAMPAIGN),5);
			yield return new WaitForSeconds(1f);
			personajeRisitas.GetComponent<tk2dSpriteAnimator>().Play("jackie_reposo");
			UITutorial._instance.OcultarAvatarIzquierda();
			// Polls every 0.1 s until UnidadesVivas returns false, so the dialogue resumes only
			// after the wave is gone.
			while(UnidadesVivas())
				yield return new WaitForSeconds(0.1f);
			UITutorial._instance.MostrarAvatarIzquierda(Language.Get("CP_1_1_SOLDADO_OLEADA1", Language.CAMPAIGN),3);
			UITutorial._instance.MostrarBufido();
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());

			UITutorial._instance.MostrarAvatarIzquierda(Language.Get("CP_1_1_SOLDADO_TIPOS_DEFENSA", Language.CAMPAIGN),3);
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());

			UITutorial._instance.TextoIzquierda(Language.Get("CP_1_1_SOLDADO_PREOLEADA2", Language.CAMPAIGN),2);

			/***********TORRE2****************/
			UITutorial._instance.MostrarFlecha(torre2.transform.position,270f);
			// torre2 must become model 20, the only id allowed while its name is clickable.
			backClick.SetActive(true);
			backClick.GetComponent<zaltanix.util.BackClick>().objetoClickable = torre2.name;
			MueveCamara(torre2.transform.position,1.5f);
			yield return StartCoroutine(EsperarTorre(torre2,20,270f));
			backClick.SetActive(false);
			backClick.GetComponent<zaltanix.util.BackClick>().objetoClickable = string.Empty;
			UITutorial._instance.OcultarFlecha();
			personajeRisitas.GetComponent<tk2dSpriteAnimator>().Play("jackie_mandar_loop");
			oleadas.LanzarOleada(1);
			// Frames the midpoint between torre1 and torre2; for example, x 10 and x 30 give x 20.
			MueveCamara((torre1.transform.position+torre2.transform.position)/2,1.5f);
			UITutorial._instance.MostrarAvatarIzquierda(Language.Get("CP_1_1_SOLDADO_2_1", Language.CAMPAIGN),5);
			yield return new WaitForSeconds(0.3f);

			yield return new WaitForSeconds(1.5f);
			personajeRisitas.GetComponent<tk2dSpriteAnimator>().Play("jackie_reposo");
			MostrarTextoIzquierda(personajeRisitas.transform.FindChild("PosicionBocadillo").transform.position,
			                      Language.Get("CP_1_1_RISTIAS_DESPUES_OLEADA1", Language.CAMPAIGN));
			UITutorial._instance.OcultarAvatarIzquierda();
			yield return new WaitForSeconds(2.5f);
			OcultarTextoIzquierda();

			/****************BARRERA**************/
			while(UnidadesVivas())
				yield return new WaitForSeconds(0.1f);
			// Points a 90-degree arrow at the parent of the FavorDivino1 widget, shifted 0.2 to
			// the right, while the favour resource is explained.
			UITutorial._instance.MostrarFlechaGUI(GameObject.Find ("FavorDivino1").transform.parent.transform.position + new Vector3(0.2f,0f,0f),90f);
			UITutorial._instance.MostrarAvatarIzquierda(Language.Get("CP_1_1_SOLDADO_3", Language.CAMPAIGN),5);
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());
			UITutorial._instance.OcultarFlechaInmediato ();
			UITutorial._instance.TextoIzquierda(Language.Get("CP_1_1_SOLDADO_4", Language.CAMPAIGN),5);
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());
			UITutorial._instance.TextoIzquierda(Language.Get("CP_1_1_SOLDADO_5", Language.CAMPAIGN),2);

			/****************3era TORRE****************/
			UITutorial._instance.MostrarFlecha(torre3.transform.position,270f);
			backClick.SetActive(true);
			backClick.GetComponent<zaltanix.util.BackClick>().objetoClickable = torre3.name;
			MueveCamara(torre3.transform.position,1.5f);
			Debug.Log("Mostrando flecha en "+torre3.transform.position);
			yield return new WaitForSeconds(1.5f);
			// Runs alongside EsperarTorre. Risitas's single line shows for 2 seconds while the
			// player builds model 40 on torre3.
			StartCoroutine(TextoRisitas(new string[1]{Language.Get("CP_1_1_RISTIAS_DESPUES_TORRE_FARMEO", Language.CAMPAIGN)}));
			yield return StartCoroutine(EsperarTorre(torre3,40,10f));
			backClick.SetActive(false);
			backClick.GetComponent<zaltanix.util.BackClick>().objetoClickable = string.Empty;
			UITutorial._instance.OcultarFlecha();
			UITutorial._instance.TextoIzquierda(Language.Get("CP_1_1_SOLDADO_ESPERANDO_REZO", Language.CAMPAIGN),4);
			yield return new WaitForSeconds(2f);
			// Gives torre3 20 accumulated resources and refreshes its view, so there is something
			// to collect.
			torre3.GetComponent<TorreControlador>().setRecursosAcumulados(20);
			torre3.GetComponent<TorreControlador>().vista.RefrescaRecursos(20);
			
			UITutorial._instance.TextoIzquierda(Language.Get("CP_1_1_SOLDADO_6", Language.CAMPAIGN),5);
			backClick.SetActive(true);
			// Only the _SpriteRecoger child is clickable. The arrow sits above it at 1.6 times its
			// half-height, rotated 180 degrees; for example, extents.y 0.5 puts it 0.8 higher.
			backClick.GetComponent<zaltanix.util.BackClick>().objetoClickable = "_SpriteRecoger";
			UITutorial._instance.MostrarFlecha(torre3.transform.FindChild("_SpriteRecoger").transform.position+new Vector3(0f,torre3.transform.FindChild("_SpriteRecoger").GetComponent<tk2dSprite>().GetBounds().extents.y*1.6f,0f),180f);
			// Continues only once the stored resources read exactly 0, which requires collecting
			// all 20.
			while(torre3.GetComponent<TorreControlador>().getRecursosAcumulados () != 0)
				yield return new WaitForSeconds(0.1f);
			UITutorial._instance.OcultarFlecha();

			UITutorial._instance.TextoIzquierda(Language.Get("CP_1_1_SOLDADO_7", Language.CAMPAIGN),5);
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());

			UITutorial._instance.TextoIzquierda(Language.Get("CP_1_1_SOLDADO_8", Language.CAMPAIGN),1);
			MueveCamara(torre4.transform.position,1f);
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());

			backClick.SetActive(true);
			backClick.GetComponent<zaltanix.util.BackClick>().objetoClickable = torre4.name;
			UITutorial._instance.MostrarFlecha(torre4.transform.position,270f);
			// torre4 must become model 50, the only id its branch in PuedeConstruirTorre allows.
			yield return StartCoroutine(EsperarTorre(torre4,50,170f));
			backClick.SetActive(false);
			backClick.GetComponent<zaltanix.util.BackClick>().objetoClickable = string.Empty;
			UITutorial._instance.OcultarFlecha();

			// SendMessage calls OnEnable on every component of camaraMovimiento that defines it.
			camaraMovimiento.SendMessage ("OnEnable");

			UITutorial._instance.TextoIzquierda(Language.Get("CP_1_1_SOLDADO_9", Language.CAMPAIGN),1);
			MueveCamaraSinNotificar((torre1.transform.position+torre2.transform.position)/2,1f);
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());

			/*************BARRERAS ENCADENADAS************/
			UITutorial._instance.OcultarAvatarIzquierda();
			// Wave 2 is the first one launched with no build step before it. Risitas plays the
			// command loop for 1 second.
			personajeRisitas.GetComponent<tk2dSpriteAnimator>().Play("jackie_mandar_loop");
			oleadas.LanzarOleada(2);
			yield return new WaitForSeconds(1f);
			personajeRisitas.GetComponent<tk2dSpriteAnimator>().Play("jackie_reposo");

			while(UnidadesVivas())
				yield return new WaitForSeconds(0.1f);
			UITutorial._instance.MostrarAvatarIzquierda(Language.Get("CP_1_1_SOLDADO_10", Language.CAMPAIGN),5);
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());
			UITutorial._instance.OcultarAvatarIzquierda();
			// Touch and favour generation are switched on for the timed waves.
			ActivaTouch();
			GameplayController.GeneraFavorDivino = true;
			// Launches waves 3 to 6, one every 18 seconds: 3 s of Risitas commanding, then a
			// 15-second pause. Random.Range(1,5) with integers picks 1 to 4, so the taunt key is
			// CP_1_1_RISITAS_RANDOM1 to RANDOM4.
			for(int i = 3;i < 7;i++){
				MostrarTextoIzquierda(personajeRisitas.transform.FindChild("PosicionBocadillo").transform.position, Language.Get("CP_1_1_RISITAS_RANDOM"+Random.Range(1,5).ToString(), Language.CAMPAIGN));
				oleadas.LanzarOleada(i);
				personajeRisitas.GetComponent<tk2dSpriteAnimator>().Play("jackie_mandar_loop");
				yield return new WaitForSeconds(3f);
				personajeRisitas.GetComponent<tk2dSpriteAnimator>().Play("jackie_reposo");
				OcultarTextoIzquierda();
				yield return new WaitForSeconds(15f);
			}
			// After the last timed wave the script still waits for the field to clear before wave
			// 7 and the spell lesson start, with touch blocked.
			while(UnidadesVivas())
				yield return new WaitForSeconds(0.1f);
			
			DesactivaTouch();
			oleadas.LanzarOleada(7);
			UITutorial._instance.MostrarAvatarIzquierda(Language.Get("CP_1_1_SOLDADO_MAGIA1", Language.CAMPAIGN),4);
			yield return new WaitForSeconds(3f);
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());
			UITutorial._instance.TextoIzquierda(Language.Get("CP_1_1_SOLDADO_MAGIA2", Language.CAMPAIGN),4);
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());
			UITutorial._instance.OcultarAvatarIzquierda();
			// Spell lesson: the menu is revealed, the arrow points at the defence spell button,
			// and the script waits for that panel's mostrado flag.
			hechizos.SetActive(true);
			UIGeneral._instance.MostrarBotonesMagias();
			yield return new WaitForSeconds(1f);
			UITutorial._instance.MostrarFlechaGUI(GameObject.Find("BotonHechizosDefensa").transform.position,270);
			while(!GameObject.Find("BotonHechizosDefensa").GetComponent<BotonHechizos>().mostrado)
				yield return new WaitForSeconds(0.1f);
			// With the panel open, both spell buttons lose their colliders so the panel cannot be
			// toggled. The arrow then moves to BotonHechizoDefensa4 and the script waits for
			// mostrado to turn false.
			GameObject.Find("BotonHechizosDefensa").GetComponent<BoxCollider>().enabled = false;
			GameObject.Find("BotonHechizosAtaque").GetComponent<BoxCollider>().enabled = false;
			UITutorial._instance.MostrarFlechaGUI(GameObject.Find("BotonHechizoDefensa4").transform.position,225);
			while(GameObject.Find("BotonHechizosDefensa").GetComponent<BotonHechizos>().mostrado)
				yield return new WaitForSeconds(0.1f);
			UITutorial._instance.OcultarFlecha();
			// FullClick is set up for LanzarMeteoritos with 4, the only id PuedeLanzarMagia
			// allows. The script waits until the defence button reports bloqueado before talking
			// again.
			FullClick._instance.Enable(GameObject.Find("BotonHechizosDefensa").gameObject,"LanzarMeteoritos",4);
			ActivaTouch();
			while(!GameObject.Find("BotonHechizosDefensa").GetComponent<BotonHechizos>().bloqueado)
				yield return new WaitForSeconds(0.1f);
			DesactivaTouch();
			UITutorial._instance.MostrarAvatarIzquierda(Language.Get("CP_1_1_SOLDADO_MAGIA4", Language.CAMPAIGN),5);
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());
			UITutorial._instance.MostrarAvatarIzquierda(Language.Get("CP_1_1_SOLDADO_MAGIA5", Language.CAMPAIGN),5);
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());
			UITutorial._instance.OcultarAvatarIzquierda();
			ActivaTouch();
			// Colliders come back only after the two follow-up lines, restoring normal use of both
			// spell menus.
			GameObject.Find("BotonHechizosDefensa").GetComponent<BoxCollider>().enabled = true;
			GameObject.Find("BotonHechizosAtaque").GetComponent<BoxCollider>().enabled = true;

			while(UnidadesVivas())
				yield return new WaitForSeconds(0.1f);
			
			DesactivaTouch();
			DesactivaTouch();
			DesactivaTouch();
			DesactivaTouch();
			// Touch stays off for the whole Horus scene. The camera pans to portal1 and Horus
			// appears 4 seconds later.
			MueveCamara(portal1.transform.position,2f);
			yield return new WaitForSeconds(4f);
			horus.Mostrar();
			yield return new WaitForSeconds(5f);
			UITutorial._instance.MostrarAvatarDerecha(Language.Get("CP_1_1_HORUS_0", Language.CAMPAIGN),2);
			EsperarTouchIzquierda();
			yield return StartCoroutine(EsperaAccionCompletada());
			UITutorial._instance.TextoDerecha(Language.Get("CP_1_1_HORUS_1", Language.CAMPAIGN),2);
			EsperarTouchIzquierda();
			yield return StartCoroutine(EsperaAccionCompletada());
			UITutorial._instance.TextoDerecha(Language.Get("CP_1_1_HORUS_2", Language.CAMPAIGN),2);
			EsperarTouchIzquierda();
			yield return StartCoroutine(EsperaAccionCompletada());
			UITutorial._instance.OcultarAvatarDerecha();
			horus.Girar();
			MueveCamara(puntoPortal.transform.position,2.5f);
			yield return new WaitForSeconds(3f);
			/*************PORTALES************/
			for(int i = 20;i <= 100;i+=20){
				// Fills both portal timers in five steps of 20 up to 100. The pause shrinks as i
				// grows: 0.65, 0.55, 0.45, 0.35 and 0.25 s, 2.25 s in all. Both portals then open
				// one second apart.
				portal1.SetTiempo(i);
				portal2.SetTiempo(i);
				yield return new WaitForSeconds(0.75f-(0.005f*i));
			}
			yield return new WaitForSeconds(0.25f);
			portal1.Listo();
			portal1.Abrir();
			horus.AbrirPortal();
			yield return new WaitForSeconds(1f);
			portal2.Listo();
			portal2.Abrir();
			yield return new WaitForSeconds(1f);
			UITutorial._instance.MostrarAvatarDerecha(Language.Get("CP_1_1_HORUS_2_1", Language.CAMPAIGN),2);
			EsperarTouchIzquierda();
			yield return StartCoroutine(EsperaAccionCompletada());

			UITutorial._instance.TextoDerecha(Language.Get("CP_1_1_HORUS_4", Language.CAMPAIGN),2);
			EsperarTouchIzquierda();
			yield return StartCoroutine(EsperaAccionCompletada());

			// The camera visits puntoPortal2 and returns to puntoPortal, waiting 1.5 s for each
			// pan before the matching line.
			MueveCamaraSinNotificar(puntoPortal2.transform.position,1.5f);
			yield return new WaitForSeconds(1.5f);
			UITutorial._instance.TextoDerecha(Language.Get("CP_1_1_HORUS_5", Language.CAMPAIGN),1);
			EsperarTouchIzquierda();
			yield return StartCoroutine(EsperaAccionCompletada());
			
			MueveCamaraSinNotificar(puntoPortal.transform.position,1.5f);
			yield return new WaitForSeconds(1.5f);
			UITutorial._instance.MostrarAvatarDerecha(Language.Get("CP_1_1_HORUS_EXPLICACION_TROPAS", Language.CAMPAIGN),2);
			EsperarTouchIzquierda();
			yield return StartCoroutine(EsperaAccionCompletada());

			UITutorial._instance.MostrarAvatarDerecha(Language.Get("CP_1_1_HORUS_EXPLICACION_TROPAS2", Language.CAMPAIGN),2);
			EsperarTouchIzquierda();
			yield return StartCoroutine(EsperaAccionCompletada());


			UITutorial._instance.TextoDerecha(Language.Get("CP_1_1_HORUS_3", Language.CAMPAIGN),3);
			EsperarTouchIzquierda();
			yield return StartCoroutine(EsperaAccionCompletada());
			
			UITutorial._instance.OcultarAvatarDerecha();
			horus.Girar();
			horus.Andar();
			// Horus turns, walks to puntoHorusDestino over 3 seconds, and faces back before
			// speaking.
			MueveObjeto(horus.gameObject,puntoHorusDestino.transform.position,3f);
			yield return new WaitForSeconds(3f);
			horus.Reposo();
			
			yield return new WaitForSeconds(0.1f);
			horus.Girar();
			horus.Hablar(Language.Get("CP_1_1_HORUS_8", Language.CAMPAIGN));
			// The unit menu opens with categories 1 and 3 disabled, so category 2 is the only
			// choice. The loop polls every 0.05 s until MenuUnidades has a selection.
			UIGeneral._instance.ActivarMenuUnidades();
			yield return new WaitForSeconds(0.5f);
			UITutorial._instance.MostrarFlechaGUI(GameObject.Find ("BotonCategoriaUnidad2").transform.position,270f);
			GameObject.Find ("BotonCategoriaUnidad1").GetComponent<SphereCollider>().enabled = false;
			GameObject.Find ("BotonCategoriaUnidad3").GetComponent<SphereCollider>().enabled = false;
			while(MenuUnidades._instance.Seleccionado == null)
				yield return new WaitForSeconds(0.05f);
			UITutorial._instance.OcultarFlecha();
			// Category 2 is locked too, so it cannot be toggled. The script then waits until
			// UnidadesVivas turns true, that is, until a unit is on the field.
			GameObject.Find ("BotonCategoriaUnidad2").GetComponent<SphereCollider>().enabled = false;

			yield return new WaitForSeconds(0.5f);
			UITutorial._instance.MostrarFlechaGUI(GameObject.Find ("BotonUnidad1").transform.position,225f);
			while(!UnidadesVivas()){
				yield return new WaitForSeconds(0.1f);
			}
			UITutorial._instance.OcultarFlecha();
			// SendMessage calls OnClick on category 2 as if it were tapped, and the unit menu is
			// hidden one second later.
			GameObject.Find ("BotonCategoriaUnidad2").SendMessage("OnClick");

			yield return new WaitForSeconds (1f);
			UIGeneral._instance.menuUnidades.SetActive (false);
			
			/*****RISITAS SE VA************/
			MueveCamara(puntoPortal2.transform.position,2f);
			
			// Yielded, so the closing Horus lines wait for Risitas's exit lines and the start of
			// his run.
			yield return StartCoroutine(HuyeRisitas());
			yield return new WaitForSeconds(1f);
			
			UITutorial._instance.MostrarAvatarDerecha(Language.Get("CP_1_1_HORUS_6", Language.CAMPAIGN),1);
			EsperarTouchIzquierda();
			yield return StartCoroutine(EsperaAccionCompletada());
			UITutorial._instance.MostrarAvatarDerecha(Language.Get("CP_1_1_HORUS_7", Language.CAMPAIGN),2);
			EsperarTouchIzquierda();
			yield return StartCoroutine(EsperaAccionCompletada());
			UITutorial._instance.OcultarAvatarDerecha();
			
			musicaTutorial.FadeOut();
			// Ends the level through the controller with argument 1.
			GameplayController._instance.JugadorMuerto(1);
			// Integer division gives whole minutes; for example, 185 becomes 3.
			int minutosTranscurridos = UIGeneral._instance.GetTiempoTranscurrido () / 60;
			AnalyticsApi.GetInstance().EventoTrackTutorial("4",minutosTranscurridos);
			Debug.Log("TERMINADO!");
		}

		private IEnumerator HuyeRisitas(){
			// Plays Risitas's two exit lines for 2 seconds each with a 0.5-second gap, then sets
			// him running to puntoFinalRisitas over 5 seconds. The sidekicks follow one second
			// later, taking 6 and 6.5 seconds. The coroutine returns right after starting the last
			// move, so the caller's following waits overlap the run.
			yield return new WaitForSeconds(2f);
			MostrarTextoIzquierda(personajeRisitas.transform.FindChild("PosicionBocadillo").transform.position,
			                      Language.Get("CP_1_1_RISITAS_IRSE", Language.CAMPAIGN));
			yield return new WaitForSeconds(2f);
			OcultarTextoIzquierda();
			yield return new WaitForSeconds(0.5f);

			MostrarTextoIzquierda(personajeRisitas.transform.FindChild("PosicionBocadillo").transform.position,
			                      Language.Get("CP_1_1_RISITAS_IRSE_2", Language.CAMPAIGN));
			yield return new WaitForSeconds(2f);
			OcultarTextoIzquierda();

			/*****RISITAS CORRE************/
			personajeRisitas.GetComponent<tk2dSprite>().FlipX = false;
			personajeRisitas.GetComponent<tk2dSpriteAnimator>().Play("jackie_correr");
			MueveObjetoSinNotificar(personajeRisitas,puntoFinalRisitas.transform.position,5f);
			// Moves the camera a third of the way from its current position toward the end point;
			// for example, camera x 0 and end x 30 give x 10.
			MueveCamaraSinNotificar((camara.transform.position*2+puntoFinalRisitas.transform.position)/3,4f);
			yield return new WaitForSeconds(1f);
			
			secuaz1.GetComponent<tk2dSprite>().FlipX = false;
			secuaz1.GetComponent<tk2dSpriteAnimator>().Play("esqueleto_andar_nivel_2");
			MueveObjetoSinNotificar(secuaz1,puntoFinalRisitas.transform.position,6f);
			
			secuaz2.GetComponent<tk2dSprite>().FlipX = false;
			secuaz2.GetComponent<tk2dSpriteAnimator>().Play("esqueleto_andar_nivel_2");
			MueveObjetoSinNotificar(secuaz2,puntoFinalRisitas.transform.position,6.5f);
		}

		private void SacarOleadaManual(UnidadControlador[] oleada,float viaje, float inc){
			// Walks each unit to the start of the portal's first path and hands it to the portal
			// on arrival. Travel time grows by inc per index, so viaje 2.5 and inc 1.2 give 2.5,
			// 3.7 and 4.9 s for three units, and they arrive staggered. An empty array releases
			// nothing.
			int i = 0;
			foreach(UnidadControlador unidadOleada in oleada){
				// The UNIDAD tag is what the freeze and unfreeze loops in Tutorial1B search for.
				unidadOleada.gameObject.tag = "UNIDAD";
				Vector3 pos = portal.modelo.caminos[0].getPoint(0);
				pos.z = 0;
				unidadOleada.vista.Andar();
				// The unit is passed as the completion parameter, so the callback shows its life
				// bar and then enters the portal without the portal's entry animation.
				LeanTween.move(unidadOleada.gameObject,pos,viaje+(i*inc)).setOnComplete( (object unidad)=>{
					((UnidadControlador)unidad).gameObject.SendMessage("MostrarVida");
					portal.EntrarSinAnimacion((UnidadControlador)unidad);
				}).setOnCompleteParam(unidadOleada);
				i++;
			}
		}

		private IEnumerator SacarOleadaRisitas(UnidadControlador[] oleada,float viaje,float inc){
			// One timed wave step: it enables touch and favour, shows a random taunt, releases the
			// wave with a fixed 3 s base and 1 s step, and holds 18 seconds in total. Three
			// chained calls therefore cover 54 seconds.
			ActivaTouch();
			GameplayController.GeneraFavorDivino = true;
			MostrarTextoIzquierda(personajeRisitas.transform.FindChild("PosicionBocadillo").transform.position, Language.Get("CP_1_1_RISITAS_RANDOM"+Random.Range(1,5).ToString(), Language.CAMPAIGN));
			SacarOleadaManual(oleada,3f,1f);
			personajeRisitas.GetComponent<tk2dSpriteAnimator>().Play("jackie_mandar_loop");
			yield return new WaitForSeconds(3f);
			personajeRisitas.GetComponent<tk2dSpriteAnimator>().Play("jackie_reposo");
			OcultarTextoIzquierda();
			yield return new WaitForSeconds(15f);
		}



		/// <summary>
		/// Script started by IniciarTutorial1. It opens with a volley on decoy units and a quicker
		/// introduction, then runs guided builds on torre1 to torre4 plus a second archer tower,
		/// the scripted waves oleada0 to oleada6 released through SacarOleadaManual, the spell
		/// lesson and Risitas's escape.
		/// </summary>
		private IEnumerator Tutorial1B()
		{
			string idFaraon = "01";
			//posicionamos aleatoriamente las unidades
			for(int i = 0;i<UnidadesDummy.Length;i++){
				// Each decoy gets a clone of random unit model 100, 101 or 102, 1 life, a hidden
				// full-life bar and the local player as owner. It then drifts linearly up to 15
				// units left and 3 up or down over 10 to 20 seconds.
				UnidadesDummy[i].setModelo(AlmacenUnidades._GetUnidad(Random.Range(100,103)).Clone());
				UnidadesDummy[i].getModelo().vida = 1f;
				UnidadesDummy[i].vista.FuerzaVisible();
				UnidadesDummy[i].vista.UpdateSortingOrder();
				UnidadesDummy[i].vista.FlipHorizontal(true);
				UnidadesDummy[i].transform.FindChild("BarraLlena").gameObject.SetActive(false);
				UnidadesDummy[i].getModelo().jugador = GameplayController._instance.jugadorLocal;
				LeanTween.move(UnidadesDummy[i].gameObject,UnidadesDummy[i].transform.position+new Vector3(Random.Range(-15f,0),Random.Range(-3f,3f),0),Random.Range(10f,20f)).setEase(LeanTweenType.linear);
			}
			idFaraon = Usuario.CalcularFaraon (Usuario.GetInstance().Skin);
			DesactivaTouch();
			GameplayController.GeneraFavorDivino = false;
			oleadas.DoStart();
			musicaTutorial.VolumenActual = 0f;
			musicaTutorial.FadeIn();
			musicaTutorial.CambiaVolumen(0f,1f);

			GameplayController._instance.jugadorLocal.condiciones = this;
			GameplayController._instance.limitadorLocal = this;
			GameplayController._instance.jugadorLocal.vista.labelNick.text = Usuario.GetInstance().Nick;
			GameplayController._instance.jugadorLocal.modelo.nick = Usuario.GetInstance().Nick;
			
			UIGeneral._instance.MuestraMarcadorJugadores();
			UIGeneral._instance.OcultarNombreJugador();
			GameObject.Find("BotonHechizosAtaque").GetComponent<BotonHechizos>().RestablecerBotones(null);
			GameObject.Find("BotonHechizosDefensa").GetComponent<BotonHechizos>().RestablecerBotones(null);
			hechizos = GameObject.Find("Hechizos");
			hechizos.SetActive(false);
			GameplayController.Comenzado = true;

			MueveCamara(posicionInicialCamara.transform.position,2f);
			yield return new WaitForSeconds(1f);
			puerta.SetSprite(puertaAbierta);
			jugador.GetComponent<tk2dSpriteAnimator>().Play("faraon_"+idFaraon+"_andar");
			MueveObjeto(jugador,destinoJugadorAlInicio.transform.position,1.3f);
			yield return new WaitForSeconds(1.3f);
			soldado.GetComponent<tk2dSpriteAnimator>().Play("soldadoBase_andar_nivel_1");
			MueveObjetoSinNotificar(soldado,destinoSoldado.transform.position,1f);
			jugador.GetComponent<tk2dSpriteAnimator>().Play("faraon_"+idFaraon+"_reposo");
			MostrarTextoDerecha(jugador.transform.FindChild("PosicionBocadillo").transform.position,
			                      Language.Get("CP_1_1B_FARAON_1",Language.CAMPAIGN));
			yield return new WaitForSeconds(2f);
			soldado.GetComponent<tk2dSpriteAnimator>().Play("soldadoBase_reposo_nivel_1");
			OcultarTextoDerecha();
			MueveCamaraSinNotificar(posicionDestinoCamara.transform.position,6f);
			yield return new WaitForSeconds(1f);

			/*********** PROYECTILES*/
			for(int i = 0;i<UnidadesDummy.Length;i++){
				// One pooled projectile per decoy, fired blind from 25 to the right of and 50
				// above the decoy toward its position offset by Random.Range(-1,1), which for
				// integers gives -1 or 0 per axis. Shots are 0.1 s apart, so 10 decoys take 1
				// second.
				GameObject g = GameObjectPool._instance.getObject(0);
				ProyectilControlador p = g.GetComponent<ProyectilControlador>();
				// Uses projectile 100 with this object as the conditions and the local player's
				// tower attack modifier as damage factor.
				p.setModelo(AlmacenProyectiles._GetProyectilGameplay(100,GameplayController._instance.jugadorLocal.condiciones).Clone());
				p.modificadorDamage = GameplayController._instance.jugadorLocal.modelo.modificadorAtaqueTorres;
				Vector3 clickPos = new Vector3(camara.transform.position.x,camara.transform.position.y,0)+new Vector3(Random.Range(-20f,20f),Random.Range (-20f,20f),0);
				clickPos = UnidadesDummy[i].transform.position;
				p.LanzarCiego(clickPos+new Vector3(25f,50f,0),clickPos + new Vector3(Random.Range(-1,1),Random.Range (-1,1),0));
				g.GetComponent<SpriteTweenAlpha>().PlayForward();
				yield return new WaitForSeconds(0.1f);
			}
			yield return new WaitForSeconds(1f);

			/************ RISITAS*/
			personajeRisitas.GetComponent<tk2dSpriteAnimator>().Play("jackie_andar");
			MueveObjeto(personajeRisitas,destinoPersonajeRisitas.transform.position,2f);
			secuaz1.GetComponent<tk2dSpriteAnimator>().Play("esqueleto_andar_nivel_2");
			MueveObjeto(secuaz1,destinoSecuaz1.transform.position,3f);
			secuaz2.GetComponent<tk2dSpriteAnimator>().Play("esqueleto_andar_nivel_2");
			MueveObjeto(secuaz2,destinoSecuaz2.transform.position,3f);
			yield return new WaitForSeconds(2f);
			personajeRisitas.GetComponent<tk2dSpriteAnimator>().Play("jackie_reposo");
			yield return new WaitForSeconds(1f);
			secuaz1.GetComponent<tk2dSpriteAnimator>().Play("esqueleto_reposo_nivel_2");
			secuaz2.GetComponent<tk2dSpriteAnimator>().Play("esqueleto_reposo_nivel_2");
			MostrarTextoIzquierda(personajeRisitas.transform.FindChild("PosicionBocadillo").transform.position,
			                      Language.Get("CP_1_1_RISTIAS_DESPUES_OLEADA1", Language.CAMPAIGN));
			yield return new WaitForSeconds(1.5f);
			MostrarTextoIzquierda(personajeRisitas.transform.FindChild("PosicionBocadillo").transform.position,
			                      Language.Get("CP_1_1B_RISITAS_2", Language.CAMPAIGN));
			UITutorial._instance.MostrarBufido();
			
			// The left dialogues run back to back. Risitas's bubble shown above is hidden only
			// after the first soldier line finishes.
			yield return StartCoroutine(DialogoIzquierda("CP_1_1B_SOLDADO_1",3));
			OcultarTextoIzquierda();
			yield return StartCoroutine(DialogoIzquierda("CP_1_1B_SOLDADO_2",2));
			yield return StartCoroutine(DialogoIzquierda("CP_1_1B_SOLDADO_3",1));
			UITutorial._instance.OcultarAvatarIzquierda();

			jugador.GetComponent<tk2dSpriteAnimator>().Play("faraon_"+idFaraon+"_andar");
			MueveObjeto(jugador,destinoJugadorPortal.transform.position,3f);
			soldado.GetComponent<tk2dSpriteAnimator>().Play("soldadoBase_andar_nivel_1");
			MueveObjeto(soldado,destinoSoldadoPortal.transform.position,4f);
			
			/*************************TORRES************/
			MueveCamara(torre1.transform.position,1f);
			
			UITutorial._instance.MostrarAvatarIzquierda(Language.Get("CP_1_1_SOLDADO_2", Language.CAMPAIGN),1);
			backClick.SetActive(true);
			backClick.GetComponent<zaltanix.util.BackClick>().objetoClickable = torre1.name;
			UITutorial._instance.MostrarFlecha(torre1.transform.position,270f);
			yield return StartCoroutine(EsperarTorre(torre1,10,225f));
			UITutorial._instance.OcultarFlecha();
			
			/***************OLEADAS************/
			oleadas.gameObject.SetActive(true);
			personajeRisitas.GetComponent<tk2dSpriteAnimator>().Play("jackie_mandar_loop");
			MostrarTextoIzquierda(personajeRisitas.transform.FindChild("PosicionBocadillo").transform.position,
			                      Language.Get("CP_1_1B_RISITAS_3",Language.CAMPAIGN));
			yield return new WaitForSeconds(1.5f);
			OcultarTextoIzquierda();
			// oleada0 walks out with a 2.5-second base and 1.2 s per unit, while build clicks are
			// closed again.
			SacarOleadaManual(oleada0,2.5f,1.2f);
			backClick.SetActive(false);
			backClick.GetComponent<zaltanix.util.BackClick>().objetoClickable = string.Empty;
			jugador.GetComponent<tk2dSpriteAnimator>().Play("faraon_"+idFaraon+"_reposo");
			soldado.GetComponent<tk2dSpriteAnimator>().Play("soldadoBase_reposo_nivel_1");
			UITutorial._instance.TextoIzquierda(Language.Get("CP_1_1_SOLDADO_2_1", Language.CAMPAIGN),5);
			yield return new WaitForSeconds(1f);
			personajeRisitas.GetComponent<tk2dSpriteAnimator>().Play("jackie_reposo");
			UITutorial._instance.OcultarAvatarIzquierda();
			while(UnidadesVivas())
				yield return new WaitForSeconds(0.1f);
			
			yield return StartCoroutine(DialogoIzquierda("CP_1_1B_SOLDADO_4",2));
			
			yield return StartCoroutine(DialogoIzquierda("CP_1_1B_SOLDADO_5",1));
			yield return StartCoroutine(DialogoIzquierda("CP_1_1B_SOLDADO_6",2));
			
			/***********TORRE2****************/
			UITutorial._instance.MostrarFlecha(torre2.transform.position,270f);
			backClick.SetActive(true);
			backClick.GetComponent<zaltanix.util.BackClick>().objetoClickable = torre2.name;
			MueveCamara(torre2.transform.position,1.5f);
			yield return StartCoroutine(EsperarTorre(torre2,20,270f));
			backClick.SetActive(false);
			backClick.GetComponent<zaltanix.util.BackClick>().objetoClickable = string.Empty;
			UITutorial._instance.OcultarFlecha();
			personajeRisitas.GetComponent<tk2dSpriteAnimator>().Play("jackie_mandar_loop");
			// oleada1 uses the same timing as oleada0, so its first unit arrives 2.5 s after the
			// torre2 build.
			SacarOleadaManual(oleada1,2.5f,1.2f);
			MueveCamara((torre1.transform.position+torre2.transform.position)/2,1.5f);
			UITutorial._instance.MostrarAvatarIzquierda(Language.Get("CP_1_1_SOLDADO_2_1", Language.CAMPAIGN),5);
			yield return new WaitForSeconds(0.3f);
			
			yield return new WaitForSeconds(1.5f);
			personajeRisitas.GetComponent<tk2dSpriteAnimator>().Play("jackie_reposo");
			MostrarTextoIzquierda(personajeRisitas.transform.FindChild("PosicionBocadillo").transform.position,
			                      Language.Get("CP_1_1_RISTIAS_DESPUES_OLEADA1", Language.CAMPAIGN));
			UITutorial._instance.OcultarAvatarIzquierda();
			yield return new WaitForSeconds(2.5f);
			OcultarTextoIzquierda();
			
			/****************BARRERA**************/
			while(UnidadesVivas())
				yield return new WaitForSeconds(0.1f);
			UITutorial._instance.MostrarFlechaGUI(GameObject.Find ("FavorDivino1").transform.parent.transform.position + new Vector3(0.2f,0f,0f),90f);
			UITutorial._instance.MostrarAvatarIzquierda(Language.Get("CP_1_1_SOLDADO_3", Language.CAMPAIGN),5);
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());
			UITutorial._instance.OcultarFlechaInmediato ();
			UITutorial._instance.TextoIzquierda(Language.Get("CP_1_1_SOLDADO_4", Language.CAMPAIGN),5);
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());
			UITutorial._instance.TextoIzquierda(Language.Get("CP_1_1_SOLDADO_5", Language.CAMPAIGN),2);
			
			/****************3era TORRE****************/
			UITutorial._instance.MostrarFlecha(torre3.transform.position,270f);
			backClick.SetActive(true);
			backClick.GetComponent<zaltanix.util.BackClick>().objetoClickable = torre3.name;
			MueveCamara(torre3.transform.position,1.5f);
			Debug.Log("Mostrando flecha en "+torre3.transform.position);
			yield return new WaitForSeconds(1.5f);
			StartCoroutine(TextoRisitas(new string[1]{Language.Get("CP_1_1_RISTIAS_DESPUES_TORRE_FARMEO", Language.CAMPAIGN)}));
			// Same torre3 step as in Tutorial1: build model 40, receive 20 resources, then collect
			// them to zero.
			yield return StartCoroutine(EsperarTorre(torre3,40,10f));
			backClick.SetActive(false);
			backClick.GetComponent<zaltanix.util.BackClick>().objetoClickable = string.Empty;
			UITutorial._instance.OcultarFlecha();
			UITutorial._instance.TextoIzquierda(Language.Get("CP_1_1_SOLDADO_ESPERANDO_REZO", Language.CAMPAIGN),4);
			yield return new WaitForSeconds(2f);
			torre3.GetComponent<TorreControlador>().setRecursosAcumulados(20);
			torre3.GetComponent<TorreControlador>().vista.RefrescaRecursos(20);
			
			UITutorial._instance.TextoIzquierda(Language.Get("CP_1_1_SOLDADO_6", Language.CAMPAIGN),5);
			backClick.SetActive(true);
			backClick.GetComponent<zaltanix.util.BackClick>().objetoClickable = "_SpriteRecoger";
			UITutorial._instance.MostrarFlecha(torre3.transform.FindChild("_SpriteRecoger").transform.position+new Vector3(0f,torre3.transform.FindChild("_SpriteRecoger").GetComponent<tk2dSprite>().GetBounds().extents.y*1.6f,0f),180f);
			while(torre3.GetComponent<TorreControlador>().getRecursosAcumulados () != 0)
				yield return new WaitForSeconds(0.1f);
			UITutorial._instance.OcultarFlecha();

			/**** BARRERA 3 *******/
			UITutorial._instance.TextoIzquierda(Language.Get("CP_1_1_SOLDADO_7", Language.CAMPAIGN),5);
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());

			UITutorial._instance.OcultarAvatarIzquierda();
			ActivaTouch();

			// oleada2 is released with a 3.25-second base and 0.75 s per unit. After 20 seconds,
			// every object tagged UNIDAD is frozen and its waypoint refreshed while the player
			// builds the second archer.
			MueveCamaraSinNotificar(torre1.transform.position,1f);
			SacarOleadaManual(oleada2,3.25f,0.75f);
			Debug.Log(Time.realtimeSinceStartup);
			yield return new WaitForSeconds(20f);
			foreach(GameObject ud in GameObject.FindGameObjectsWithTag("UNIDAD")){
				UnidadControlador uc = ud.GetComponent<UnidadControlador>();
				uc.getModelo().congelado = true;
				uc.RefreshWaypoint();
			}
			DesactivaTouch();

			/********* TORRERO NUEVO *************/
			UITutorial._instance.MostrarAvatarIzquierda(Language.Get("CP_1_1B_SOLDADO_SUF",Language.CAMPAIGN),1);
			// torreSegundaArquera must reach model 10. Its name falls into the last branch of
			// PuedeConstruirTorre, which allows only 10.
			MueveCamara(torreSegundaArquera.transform.position,1f);
			UITutorial._instance.MostrarFlecha(torreSegundaArquera.transform.position,270f);
			backClick.SetActive(true);
			backClick.GetComponent<zaltanix.util.BackClick>().objetoClickable = torreSegundaArquera.name;
			yield return StartCoroutine(EsperarTorre(torreSegundaArquera,10,170f));
			UITutorial._instance.OcultarAvatarIzquierda();
			backClick.SetActive(false);
			backClick.GetComponent<zaltanix.util.BackClick>().objetoClickable = string.Empty;
			UITutorial._instance.OcultarFlecha();

			// Clears the freeze on every tagged unit and refreshes its waypoint, so they resume
			// their paths.
			foreach(GameObject ud in GameObject.FindGameObjectsWithTag("UNIDAD")){
				UnidadControlador uc = ud.GetComponent<UnidadControlador>();
				uc.getModelo().congelado = false;
				uc.RefreshWaypoint();
			}

			ActivaTouch();
			backClick.SetActive(false);
			// Free play until the field is clear, polled every 0.25 s.
			while(UnidadesVivas()){
				yield return new WaitForSeconds(0.25f);
			}

			DesactivaTouch();
			UITutorial._instance.MostrarAvatarIzquierda(Language.Get("CP_1_1_SOLDADO_8", Language.CAMPAIGN),1);
			MueveCamara(torre4.transform.position,1f);
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());
			
			backClick.SetActive(true);
			backClick.GetComponent<zaltanix.util.BackClick>().objetoClickable = torre4.name;
			UITutorial._instance.MostrarFlecha(torre4.transform.position,270f);
			yield return StartCoroutine(EsperarTorre(torre4,50,170f));
			backClick.SetActive(false);
			backClick.GetComponent<zaltanix.util.BackClick>().objetoClickable = string.Empty;
			UITutorial._instance.OcultarFlecha();

			camaraMovimiento.SendMessage ("OnEnable");

			UITutorial._instance.TextoIzquierda(Language.Get("CP_1_1_SOLDADO_9", Language.CAMPAIGN),1);
			MueveCamaraSinNotificar((torre1.transform.position+torre2.transform.position)/2,1f);
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());
			
			/*************BARRERAS ENCADENADAS************/
			UITutorial._instance.OcultarAvatarIzquierda();
			personajeRisitas.GetComponent<tk2dSpriteAnimator>().Play("jackie_mandar_loop");
			UITutorial._instance.MostrarAvatarIzquierda(Language.Get("CP_1_1_SOLDADO_10", Language.CAMPAIGN),5);
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());
			UITutorial._instance.OcultarAvatarIzquierda();
			// Three chained wave steps of 18 seconds each. Afterwards the script waits for the
			// field to clear before the spell lesson.
			yield return StartCoroutine(this.SacarOleadaRisitas(oleada3,3f,1f));
			yield return StartCoroutine(this.SacarOleadaRisitas(oleada4,3f,1f));
			yield return StartCoroutine(this.SacarOleadaRisitas(oleada5,3f,1f));
			while(UnidadesVivas())
				yield return new WaitForSeconds(0.1f);
			
			DesactivaTouch();
			// oleada6 uses a 4-second base and 0.5 s per unit and arrives while the spell lesson
			// dialogue runs.
			SacarOleadaManual(oleada6,4f,0.5f);
			UITutorial._instance.MostrarAvatarIzquierda(Language.Get("CP_1_1_SOLDADO_MAGIA1", Language.CAMPAIGN),4);
			yield return new WaitForSeconds(3f);
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());
			UITutorial._instance.TextoIzquierda(Language.Get("CP_1_1_SOLDADO_MAGIA2", Language.CAMPAIGN),4);
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());
			UITutorial._instance.OcultarAvatarIzquierda();
			hechizos.SetActive(true);
			UIGeneral._instance.MostrarBotonesMagias();
			yield return new WaitForSeconds(1f);
			UITutorial._instance.MostrarFlechaGUI(GameObject.Find("BotonHechizosDefensa").transform.position,270);
			while(!GameObject.Find("BotonHechizosDefensa").GetComponent<BotonHechizos>().mostrado)
				yield return new WaitForSeconds(0.1f);
			GameObject.Find("BotonHechizosDefensa").GetComponent<BoxCollider>().enabled = false;
			GameObject.Find("BotonHechizosAtaque").GetComponent<BoxCollider>().enabled = false;
			UITutorial._instance.MostrarFlechaGUI(GameObject.Find("BotonHechizoDefensa4").transform.position,225);
			while(GameObject.Find("BotonHechizosDefensa").GetComponent<BotonHechizos>().mostrado)
				yield return new WaitForSeconds(0.1f);
			UITutorial._instance.OcultarFlecha();
			FullClick._instance.Enable(GameObject.Find("BotonHechizosDefensa").gameObject,"LanzarMeteoritos",4);
			ActivaTouch();
			while(!GameObject.Find("BotonHechizosDefensa").GetComponent<BotonHechizos>().bloqueado)
				yield return new WaitForSeconds(0.1f);
			DesactivaTouch();
			UITutorial._instance.MostrarAvatarIzquierda(Language.Get("CP_1_1_SOLDADO_MAGIA4", Language.CAMPAIGN),5);
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());
			UITutorial._instance.MostrarAvatarIzquierda(Language.Get("CP_1_1_SOLDADO_MAGIA5", Language.CAMPAIGN),5);
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());
			UITutorial._instance.OcultarAvatarIzquierda();
			ActivaTouch();
			GameObject.Find("BotonHechizosDefensa").GetComponent<BoxCollider>().enabled = true;
			GameObject.Find("BotonHechizosAtaque").GetComponent<BoxCollider>().enabled = true;
			
			while(UnidadesVivas())
				yield return new WaitForSeconds(0.1f);
			
			/*****RISITAS SE VA************/
			MueveCamaraSinNotificar(puntoPortal2.transform.position,2f);
			
			yield return StartCoroutine(HuyeRisitas());
			yield return new WaitForSeconds(1f);
			
			// The soldier's two closing lines replace the Horus dialogue of Tutorial1 before the
			// level is ended and step 4 is reported.
			yield return StartCoroutine(DialogoIzquierda("CP_1_1B_SOLDADO_7",2));
			yield return StartCoroutine(DialogoIzquierda("CP_1_1B_SOLDADO_8",1));
			UITutorial._instance.OcultarAvatarIzquierda();
			
			musicaTutorial.FadeOut();
			GameplayController._instance.JugadorMuerto(1);
			int minutosTranscurridos = UIGeneral._instance.GetTiempoTranscurrido () / 60;
			AnalyticsApi.GetInstance().EventoTrackTutorial("4",minutosTranscurridos);
			Debug.Log("TERMINADO!");
		}

		public void CerrarTip0(){
			// Each of these handlers closes the UITutorial tip with its own number.
			UITutorial._instance.CerrarTip(0);
		}

		public void CerrarTip1(){
			UITutorial._instance.CerrarTip(1);
		}

		public void CerrarTip2(){
			UITutorial._instance.CerrarTip(2);
		}

		public void CerrarTip3(){
			UITutorial._instance.CerrarTip(3);
		}
		
		public void CerrarTip4(){
			UITutorial._instance.CerrarTip(4);
		}

		public void CancelarTip0(){
			// Cancelling closes the tip and sets tipsCancelados, which stops Tutorial1Tips from
			// opening tips 1 and 2.
			tipsCancelados = true;
			CerrarTip0();
		}

		public void CancelarTip1(){
			tipsCancelados = true;
			CerrarTip1();
		}

		public void OnClickMiniTip(){
			UITutorial._instance.ClickOnMiniTip();
		}

		public void OnFinAnimacionTip(){
			// Animation-end callback for the mini tip. It clears the animating flag and flips
			// miniTipAbierto, so each finished animation toggles between open and closed;
			// MostrarMiniTip waits on that flag.
			Debug.Log("FinAnimacion "+UITutorial._instance.miniTipAnimandose);
			UITutorial._instance.miniTipAnimandose = false;
			if(UITutorial._instance.miniTipAbierto){
				UITutorial._instance.miniTipAbierto = false;
			}else{
				UITutorial._instance.miniTipAbierto = true;
			}
		}

		protected void SetMiniTip(string nombre, string sprite, string spriteFace){
			// Fills the mini tip from the enemy name through the keys
			// CP_MINI_TIP_ENEMY_<name>_TITLE and _DESCRIPTION; WARLOCK gives
			// CP_MINI_TIP_ENEMY_WARLOCK_TITLE. After its name changes, the image is resized to the
			// atlas sprite's own width and height.
			Debug.Log ("Cambiando textos...");
			miniTipTitulo.text = Language.Get ("CP_MINI_TIP_ENEMY_"+nombre+"_TITLE", Language.CAMPAIGN);
			miniTipTitulo.UpdateNGUIText ();
			miniTipDescripcion.text =  Language.Get ("CP_MINI_TIP_ENEMY_"+nombre+"_DESCRIPTION", Language.CAMPAIGN);
			miniTipDescripcion.UpdateNGUIText ();
			miniTipImagen.spriteName = sprite;
			tipMiniIcono.spriteName = spriteFace;
			miniTipImagen.SetDimensions (miniTipImagen.GetAtlasSprite().width,miniTipImagen.GetAtlasSprite().height);
		}

		private IEnumerator MostrarMiniTip(string nombre, string sprite, string spriteFace, int tipParaAbrir, string tip){
			// If a mini tip is open, it is hidden first and the coroutine polls every 0.1 s until
			// miniTipAbierto turns false in OnFinAnimacionTip. Only then are the texts replaced
			// and the tip shown with argument 3 and the localized tip text.
			if(UITutorial._instance.miniTipAbierto){
				UITutorial._instance.OcultarMiniTip();
				while(UITutorial._instance.miniTipAbierto){
					yield return new WaitForSeconds(0.1f);
				}
			}
			SetMiniTip(nombre,sprite,spriteFace);
			UITutorial._instance.MostrarMiniTip(3,Language.Get (tip,Language.CAMPAIGN));
			yield return null;
		}

		private IEnumerator Tutorial1Tips()
		{
			// Variant that teaches through tip panels instead of guided steps. It registers the
			// tips, pre-upgrades torre3, runs the same opening, and shows tips 0 to 2 unless they
			// are cancelled. The player then plays through oleada0 to oleada6, with mini tips
			// announcing new enemies.
			string idFaraon = "01";
			foreach(GameObject tip in tips){
				UITutorial._instance.tips.Add(tip);
			}
			UITutorial._instance.miniTip = tipMini;
			UITutorial._instance.miniTipTitulo = tipMiniLabel;
			// torre3 is upgraded to model 40 at the start, so this script never waits for that
			// build.
			GameplayController._instance.UpgradeTorre(torre3.GetComponent<TorreControlador>(),AlmacenTorres._GetModelo(40));

			//posicionamos aleatoriamente las unidades
			for(int i = 0;i<UnidadesDummy.Length;i++){
				UnidadesDummy[i].setModelo(AlmacenUnidades._GetUnidad(Random.Range(100,103)).Clone());
				UnidadesDummy[i].getModelo().vida = 1f;
				UnidadesDummy[i].vista.FuerzaVisible();
				UnidadesDummy[i].vista.UpdateSortingOrder();
				UnidadesDummy[i].vista.FlipHorizontal(true);
				UnidadesDummy[i].transform.FindChild("BarraLlena").gameObject.SetActive(false);
				UnidadesDummy[i].getModelo().jugador = GameplayController._instance.jugadorLocal;
				LeanTween.move(UnidadesDummy[i].gameObject,UnidadesDummy[i].transform.position+new Vector3(Random.Range(-15f,0),Random.Range(-3f,3f),0),Random.Range(10f,20f)).setEase(LeanTweenType.linear);
			}
			idFaraon = Usuario.CalcularFaraon (Usuario.GetInstance().Skin);
			DesactivaTouch();
			GameplayController.GeneraFavorDivino = false;
			oleadas.DoStart();
			musicaTutorial.VolumenActual = 0f;
			musicaTutorial.FadeIn();
			musicaTutorial.CambiaVolumen(0f,1f);
			
			GameplayController._instance.jugadorLocal.condiciones = this;
			GameplayController._instance.limitadorLocal = this;
			GameplayController._instance.jugadorLocal.vista.labelNick.text = Usuario.GetInstance().Nick;
			GameplayController._instance.jugadorLocal.modelo.nick = Usuario.GetInstance().Nick;
			
			UIGeneral._instance.MuestraMarcadorJugadores();
			UIGeneral._instance.OcultarNombreJugador();
			GameObject.Find("BotonHechizosAtaque").GetComponent<BotonHechizos>().RestablecerBotones(null);
			GameObject.Find("BotonHechizosDefensa").GetComponent<BotonHechizos>().RestablecerBotones(null);
			hechizos = GameObject.Find("Hechizos");
			hechizos.SetActive(false);
			GameplayController.Comenzado = true;
			
			MueveCamara(posicionInicialCamara.transform.position,2f);
			yield return new WaitForSeconds(1f);
			puerta.SetSprite(puertaAbierta);
			jugador.GetComponent<tk2dSpriteAnimator>().Play("faraon_"+idFaraon+"_andar");
			MueveObjeto(jugador,destinoJugadorAlInicio.transform.position,1.3f);
			yield return new WaitForSeconds(1.3f);
			soldado.GetComponent<tk2dSpriteAnimator>().Play("soldadoBase_andar_nivel_1");
			MueveObjetoSinNotificar(soldado,destinoSoldado.transform.position,1f);
			jugador.GetComponent<tk2dSpriteAnimator>().Play("faraon_"+idFaraon+"_reposo");
			MostrarTextoDerecha(jugador.transform.FindChild("PosicionBocadillo").transform.position,
			                    Language.Get("CP_1_1B_FARAON_1",Language.CAMPAIGN));
			yield return new WaitForSeconds(2f);
			soldado.GetComponent<tk2dSpriteAnimator>().Play("soldadoBase_reposo_nivel_1");
			OcultarTextoDerecha();
			MueveCamaraSinNotificar(posicionDestinoCamara.transform.position,6f);
			yield return new WaitForSeconds(1f);
			
			/*********** PROYECTILES*/
			for(int i = 0;i<UnidadesDummy.Length;i++){
				GameObject g = GameObjectPool._instance.getObject(0);
				ProyectilControlador p = g.GetComponent<ProyectilControlador>();
				p.setModelo(AlmacenProyectiles._GetProyectilGameplay(100,GameplayController._instance.jugadorLocal.condiciones).Clone());
				p.modificadorDamage = GameplayController._instance.jugadorLocal.modelo.modificadorAtaqueTorres;
				Vector3 clickPos = new Vector3(camara.transform.position.x,camara.transform.position.y,0)+new Vector3(Random.Range(-20f,20f),Random.Range (-20f,20f),0);
				clickPos = UnidadesDummy[i].transform.position;
				p.LanzarCiego(clickPos+new Vector3(25f,50f,0),clickPos + new Vector3(Random.Range(-1,1),Random.Range (-1,1),0));
				g.GetComponent<SpriteTweenAlpha>().PlayForward();
				yield return new WaitForSeconds(0.1f);
			}
			yield return new WaitForSeconds(1f);
			
			/************ RISITAS*/
			personajeRisitas.GetComponent<tk2dSpriteAnimator>().Play("jackie_andar");
			MueveObjeto(personajeRisitas,destinoPersonajeRisitas.transform.position,2f);
			secuaz1.GetComponent<tk2dSpriteAnimator>().Play("esqueleto_andar_nivel_2");
			MueveObjeto(secuaz1,destinoSecuaz1.transform.position,3f);
			secuaz2.GetComponent<tk2dSpriteAnimator>().Play("esqueleto_andar_nivel_2");
			MueveObjeto(secuaz2,destinoSecuaz2.transform.position,3f);
			yield return new WaitForSeconds(2f);
			personajeRisitas.GetComponent<tk2dSpriteAnimator>().Play("jackie_reposo");
			yield return new WaitForSeconds(1f);
			secuaz1.GetComponent<tk2dSpriteAnimator>().Play("esqueleto_reposo_nivel_2");
			secuaz2.GetComponent<tk2dSpriteAnimator>().Play("esqueleto_reposo_nivel_2");
			MostrarTextoIzquierda(personajeRisitas.transform.FindChild("PosicionBocadillo").transform.position,
			                      Language.Get("CP_1_1_RISTIAS_DESPUES_OLEADA1", Language.CAMPAIGN));
			yield return new WaitForSeconds(1.5f);
			MostrarTextoIzquierda(personajeRisitas.transform.FindChild("PosicionBocadillo").transform.position,
			                      Language.Get("CP_1_1B_RISITAS_2", Language.CAMPAIGN));
			OcultarTextoIzquierda();
			
			jugador.GetComponent<tk2dSpriteAnimator>().Play("faraon_"+idFaraon+"_andar");
			MueveObjeto(jugador,destinoJugadorPortal.transform.position,3f);
			soldado.GetComponent<tk2dSpriteAnimator>().Play("soldadoBase_andar_nivel_1");
			MueveObjeto(soldado,destinoSoldadoPortal.transform.position,4f);

			// Each tip blocks the script until tipActivo reports it closed, checked every frame.
			// After a cancel, the remaining tips 1 and 2 are skipped.
			UITutorial._instance.AbrirTip(0);
			while (UITutorial._instance.tipActivo(0)) {
				yield return null;
			}
			if(!tipsCancelados){
				UITutorial._instance.AbrirTip(1);
				while (UITutorial._instance.tipActivo(1)) {
					yield return null;
				}
			}
			if(!tipsCancelados){
				UITutorial._instance.AbrirTip(2);
				while (UITutorial._instance.tipActivo(2)) {
					yield return null;
				}
			}
			jugador.GetComponent<tk2dSpriteAnimator>().Play("faraon_"+idFaraon+"_reposo");
			soldado.GetComponent<tk2dSpriteAnimator>().Play("soldadoBase_reposo_nivel_1");
			// From here the player acts freely. Each wave waits 3 seconds after its mini tip or
			// the previous clear, and the script waits for the field to clear between waves.
			ActivaTouch();
			yield return StartCoroutine(MostrarMiniTip("WARLOCK","sacerdote","cuadro_info_sacerdote_1",3,"CP_MINI_TIP_NEW_ENEMY"));
			yield return new WaitForSeconds(3f);
			SacarOleadaManual(oleada0,2.5f,1f);
			while(UnidadesVivas()){
				yield return new WaitForSeconds(0.1f);
			}
			yield return StartCoroutine(MostrarMiniTip("SKELWARRIOR","esqueleto_2","cuadro_info_esqueleto_2",3,"CP_MINI_TIP_NEW_ENEMY"));
			yield return new WaitForSeconds(3f);
			SacarOleadaManual(oleada1,2.5f,1f);
			while(UnidadesVivas()){
				yield return new WaitForSeconds(0.1f);
			}
			yield return new WaitForSeconds(3f);
			SacarOleadaManual(oleada2,2.5f,1f);
			while(UnidadesVivas()){
				yield return new WaitForSeconds(0.1f);
			}
			yield return new WaitForSeconds(3f);
			SacarOleadaManual(oleada3,2.5f,1f);
			while(UnidadesVivas()){
				yield return new WaitForSeconds(0.1f);
			}
			yield return new WaitForSeconds(3f);
			SacarOleadaManual(oleada4,2.5f,1f);
			while(UnidadesVivas()){
				yield return new WaitForSeconds(0.1f);
			}
			yield return new WaitForSeconds(3f);
			SacarOleadaManual(oleada5,2.5f,1f);
			// oleada5 is not waited out. After 20 seconds the spell menu and tip 4 appear whether
			// or not its units remain.
			yield return new WaitForSeconds(20f);
			hechizos.SetActive(true);
			UIGeneral._instance.MostrarBotonesMagias();
			UITutorial._instance.AbrirTip(4);
			while (UITutorial._instance.tipActivo(4)) {
				yield return null;
			}
			yield return StartCoroutine(MostrarMiniTip("SKELETON","esqueleto","cuadro_info_esqueleto_1",3,"CP_MINI_TIP_NEW_ENEMY"));
			yield return new WaitForSeconds(3f);
			SacarOleadaManual(oleada6,2.5f,1f);
			while(UnidadesVivas()){
				yield return new WaitForSeconds(0.1f);
			}
			DesactivaTouch();
			
			/*****RISITAS SE VA************/
			MueveCamaraSinNotificar(puntoPortal2.transform.position,2f);
			
			yield return StartCoroutine(HuyeRisitas());
			yield return new WaitForSeconds(1f);
			
			yield return StartCoroutine(DialogoIzquierda("CP_1_1B_SOLDADO_7",2));
			yield return StartCoroutine(DialogoIzquierda("CP_1_1B_SOLDADO_8",1));
			UITutorial._instance.OcultarAvatarIzquierda();
			
			musicaTutorial.FadeOut();
			GameplayController._instance.JugadorMuerto(1);
			int minutosTranscurridos = UIGeneral._instance.GetTiempoTranscurrido () / 60;
			AnalyticsApi.GetInstance().EventoTrackTutorial("4",minutosTranscurridos);
			// The mini tip opened for the last new enemy is hidden after step 4 is reported.
			UITutorial._instance.OcultarMiniTip();
			Debug.Log("TERMINADO!");
		}
	}

}
