/*
 * Runs a plunder scene in one of three modes, chosen in Init from CondicionesPartida.TipoPartida:
 * editing the local player's own defenses, attacking a rival's base against a countdown, or
 * replaying a recorded raid. In attack and replay modes the available gold and stone are split
 * across three buildings. Pickups then flow through OnOroRecogido and OnPiedraRecogida into the
 * saqueado counters, which ActualizaSaqueoTotal and FinCuentaAtras read to show progress and
 * decide the result. Defense layouts travel as a comma-separated string of tower-slot and tower-id
 * pairs: GenerarTextoDefensas writes it, CargarDefensas reads it back, and the editor saves it to
 * the server with a retry alert on failure. FinCuentaAtras ends an attack or replay and hands the
 * totals to SalirPartida, which records the raid and, in attack mode only, sends it to the server.
 */
using System;
using System.Collections;
using UnityEngine;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gameplay;
using zaltanix.osiris.estadisticas;

namespace zaltanix.osiris.gameplay
{
	public class ScriptSaqueos : ScriptExtraBase
	{
		/// <summary>
		/// PostStart moves the camera to this object's x and y. The tutorial also pans back to it
		/// after showing the buildings.
		/// </summary>
		public GameObject posicionInicialCamara;
		
		public FaraonControlador faraonJugador;
		/// <summary>
		/// In attack and replay modes this building gets 66% of the gold. The stone building gets
		/// 66% of the stone, and the centre building gets the remaining 34% of both.
		/// </summary>
		public EdificioDestruibleRecursosControlador edificioOro;
		public EdificioDestruibleRecursosControlador edificioPiedra;
		public EdificioDestruibleRecursosControlador edificioCentro;

		public GameObject uiEditar;
		public GameObject uiAtacar;
		public GameObject uiReplay;
		public GenericPopUp popupConfirmarEdicion;
		public GenericPopUp popupAyuda;
		/// <summary>
		/// Every barricade is deactivated in the editor, the tutorial and replay modes. Only the
		/// attack mode leaves them as placed.
		/// </summary>
		public EdificioBloqueanteControlador[] barricadas;
		public UILabel labelFavorDivino;
		
		/// <summary>
		/// Snapshot of the saved layout, taken in StartEditorSaqueos. OnBotonCerrar compares the
		/// current layout text against it to decide whether leaving needs confirmation.
		/// </summary>
		private string defensasOriginales = string.Empty;
		
		/// <summary>
		/// Assigned in Init from GameplayController's local player. Every method that touches it
		/// needs Init to have run first.
		/// </summary>
		private JugadorControlador jugador1;
		/// <summary>
		/// Amount that can be plundered. In attack mode it is the rival's stock scaled by
		/// SAQUEO_RECURSOS_DISPONIBLES; in replay mode it is the value passed to DatosSaqueo.
		/// </summary>
		private int recursosOro;
		private int recursosPiedra;
		/// <summary>
		/// Running totals, raised by each pickup handler and never reset inside this class. They
		/// feed the percentage, the labels and the final result.
		/// </summary>
		private int saqueadoOro;
		private int saqueadoPiedra;
		private float recursosSaqueados;
		/// <summary>
		/// Becomes the local player's gold label during an attack. Init reassigns the view's
		/// labelOro to it.
		/// </summary>
		public UILabel j1PoderDivino;
		public UILabel j1Oro;
		public UILabel j1Piedra;
		public UIPlayTween animacionJ1Oro;
		public UIPlayTween animacionJ1Piedra;

		public UILabel j2Nick;
		public UILabel j2Oro;
		public UILabel j2Piedra;
		public UISprite j2Avatar;
		public UILabel uiSaqueoRealizado;
		
		/// <summary>
		/// Taken from realtimeSinceStartup, so the raid duration passed to SalirPartida ignores the
		/// 1.5 time scale used during the attack.
		/// </summary>
		public float tiempoSaqueoInicio;
		
		//Replay
		public UILabel replayOroDisponible;
		/// <summary>
		/// Replay labels that DatosSaqueo initialises and the pickup handlers update whenever the
		/// mode is not the attack.
		/// </summary>
		public UILabel replayPiedraDisponible;
		public UILabel replayOroSaqueado;
		public UILabel replayPiedraSaqueada;
		public UILabel replaySaqueador;
		public UILabel replayPorcentajeSaqueado;
		public UISprite replaySkin;
		public UILabel replayMultiplicador;
		
		/// <summary>
		/// Shows the localized text (table "SAQUEOS") on the right-hand avatar, then yields until
		/// EsperaAccionCompletada finishes. The i coroutine below does the same on the left-hand
		/// avatar and is the one the editor tutorial uses.
		/// </summary>
		private IEnumerator d(string t, int e)
		{
			UITutorial._instance.MostrarAvatarDerecha(Language.Get(t,"SAQUEOS"), e);
			EsperarTouchIzquierda();
			yield return StartCoroutine(EsperaAccionCompletada());
		}
		
		private IEnumerator i(string t, int e)
		{
			UITutorial._instance.MostrarAvatarIzquierda(Language.Get(t,"SAQUEOS"), e);
			EsperarTouch();
			yield return StartCoroutine(EsperaAccionCompletada());
		}
		
		public override void PostStart()
		{
			if (base.camara != null) {
				GameObject p = base.camara;
				// Keeps the camera's own z so that only its position in the plane changes.
				Vector3 p2 = new Vector3(this.posicionInicialCamara.transform.position.x, this.posicionInicialCamara.transform.position.y, base.camara.transform.position.z);
				p.transform.position = p2;
				this.SetZoom();
				this.faraonJugador.Salir(false, string.Empty);
			}
		}
		/// <summary>
		/// Splits recursosOro and recursosPiedra across the three buildings with truncating casts.
		/// For example, 1001 gold gives 660 to the gold building and 340 to the centre, so the two
		/// shares can total one less than the input.
		/// </summary>
		private void DistribuyeEnEdificios()
		{
			((EdificioDestruibleRecursosModelo)this.edificioOro.modelo).InicializaOro((int)((float)this.recursosOro * 0.66f));
			((EdificioDestruibleRecursosModelo)this.edificioPiedra.modelo).InicializaPiedra((int)((float)this.recursosPiedra * 0.66f));
			((EdificioDestruibleRecursosModelo)this.edificioCentro.modelo).InicializaOro((int)((float)this.recursosOro * 0.34f));
			((EdificioDestruibleRecursosModelo)this.edificioCentro.modelo).InicializaPiedra((int)((float)this.recursosPiedra * 0.34f));
			// The views are refreshed after the amounts are set, so their sprites match the new
			// contents.
			this.edificioOro.GetComponent<EdificioDestruibleRecursosVista>().ActualizaSprite();
			this.edificioPiedra.GetComponent<EdificioDestruibleRecursosVista>().ActualizaSprite();
			this.edificioCentro.GetComponent<EdificioDestruibleRecursosVista>().ActualizaSprite();
		}
		protected void DistribuyeRecursos()
		{
			// For example, a rival holding 5000 gold with a fraction of 0.2 exposes 1000 gold. The
			// cast truncates any fractional part.
			this.recursosOro = (int)(CondicionesPartida.GetInstance().JugadorRival.Oro * GeneralConfig.SAQUEO_RECURSOS_DISPONIBLES);
			this.recursosPiedra = (int)(CondicionesPartida.GetInstance().JugadorRival.Piedra * GeneralConfig.SAQUEO_RECURSOS_DISPONIBLES);
			this.DistribuyeEnEdificios();
		}
		/// <summary>
		/// Prepares a replay from recorded raid data. The available amounts must be stored before
		/// DistribuyeEnEdificios runs, because that method reads them. ActualizaSaqueoTotal then
		/// shows the percentage from the current counters.
		/// </summary>
		public void DatosSaqueo(string atacante, int skin, int oroDisponible, int piedraDisponible)
		{
			this.recursosOro = oroDisponible;
			this.recursosPiedra = piedraDisponible;
			this.replayOroDisponible.text = oroDisponible.ToString();
			this.replayPiedraDisponible.text = piedraDisponible.ToString();
			this.replayOroSaqueado.text = "0";
			this.replayPiedraSaqueada.text = "0";
			CondicionesPartida.GetInstance().JugadorRival.Skin = skin;
			this.replaySaqueador.text = atacante;
			this.replaySkin.spriteName = Usuario.CalcularSkin(skin);
			this.DistribuyeEnEdificios();
			this.ActualizaSaqueoTotal();
			// Points each building's destinoRecursos at a replay widget: the gold building at the
			// plundered-gold label, the stone building at the plundered-stone label, and the
			// centre building at the attacker's skin sprite.
			this.edificioOro.modeloRecursos.destinoRecursos = this.replayOroSaqueado.gameObject;
			this.edificioPiedra.modeloRecursos.destinoRecursos = this.replayPiedraSaqueada.gameObject;
			this.edificioCentro.modeloRecursos.destinoRecursos = this.replaySkin.gameObject;
		}
		/// <summary>
		/// The editor fills the buildings with fixed amounts that do not depend on any player's
		/// stock.
		/// </summary>
		protected void InicializaEdificiosLlenos()
		{
			((EdificioDestruibleRecursosModelo)this.edificioOro.modelo).InicializaOro(100);
			((EdificioDestruibleRecursosModelo)this.edificioPiedra.modelo).InicializaPiedra(100);
			((EdificioDestruibleRecursosModelo)this.edificioCentro.modelo).InicializaOro(50);
			((EdificioDestruibleRecursosModelo)this.edificioCentro.modelo).InicializaPiedra(50);
			this.edificioOro.GetComponent<EdificioDestruibleRecursosVista>().ActualizaSprite();
			this.edificioPiedra.GetComponent<EdificioDestruibleRecursosVista>().ActualizaSprite();
			this.edificioCentro.GetComponent<EdificioDestruibleRecursosVista>().ActualizaSprite();
		}
		protected void DesactivarBarricadas()
		{
			EdificioBloqueanteControlador[] array = this.barricadas;
			for (int i = 0; i < array.Length; i++) {
				EdificioBloqueanteControlador a = array[i];
				a.Desactivar();
			}
		}
		/// <summary>
		/// Opens the defense editor. It sets the budget, swaps the gold label to labelFavorDivino
		/// and snapshots the saved layout. Finally RevertirCambios reloads that layout and charges
		/// its cost against the budget, which replaces the gold set on the first line.
		/// </summary>
		protected void StartEditorSaqueos()
		{
			this.jugador1.setOro(CondicionesPartida.GetInstance().PresupuestoDefensa);
			this.uiEditar.SetActive(true);
			this.uiEditar.GetComponent<UIPlayTween>().Play(true);
			this.DesactivarBarricadas();
			this.jugador1.vista.labelOro = this.labelFavorDivino;
			this.jugador1.vista.RefrescaAspecto();
			// Must be read before RevertirCambios, so that it holds the stored string that later
			// saves also write through GenerarTextoDefensas.
			this.defensasOriginales = Usuario.GetInstance().Defensas;
			UIGeneral._instance.tweenTiempo.gameObject.SetActive(false);
			UIGeneral._instance.DesactivarMenuUnidades(0f);
			UIGeneral._instance.OcultarHechizosTotalmente();
			this.RevertirCambios();
		}
		/// <summary>
		/// First-run walkthrough of the editor. It hides the same UI as StartEditorSaqueos, steps
		/// through eight texts while panning to the gold and stone buildings, then stores the
		/// PlayerPrefs flag and starts the real editor.
		/// </summary>
		private IEnumerator TutorialEditorSaqueos()
		{
			this.DesactivarBarricadas();
			UIGeneral._instance.tweenTiempo.gameObject.SetActive(false);
			UIGeneral._instance.DesactivarMenuUnidades(0f);
			UIGeneral._instance.OcultarHechizosTotalmente();
			this.RevertirCambios();
			yield return new WaitForSeconds(0.1f);
			this.DesactivaTouch();
			yield return StartCoroutine(this.i("SQ_EDITAR_TUTORIAL_1",1));
			yield return StartCoroutine(this.i("SQ_EDITAR_TUTORIAL_2",1));
			yield return StartCoroutine(this.i("SQ_EDITAR_TUTORIAL_3",2));
			yield return StartCoroutine(this.i("SQ_EDITAR_TUTORIAL_4",2));
			this.MueveCamaraSinNotificar(this.edificioOro.transform.position, 3f);
			yield return StartCoroutine(this.i("SQ_EDITAR_TUTORIAL_5",1));
			yield return StartCoroutine(this.i("SQ_EDITAR_TUTORIAL_6",2));
			this.MueveCamaraSinNotificar(this.edificioPiedra.transform.position, 3f);
			yield return StartCoroutine(this.i("SQ_EDITAR_TUTORIAL_7",1));
			yield return StartCoroutine(this.i("SQ_EDITAR_TUTORIAL_8",1));
			this.MueveCamaraSinNotificar(this.posicionInicialCamara.transform.position, 1f);
			UITutorial._instance.OcultarAvatarIzquierda();
			yield return new WaitForSeconds(1f);
			this.ActivaTouch();
			// The flag is written only after every step has finished, so leaving the scene
			// mid-tutorial shows the tutorial again next time.
			PlayerPrefs.SetInt("tutorial_editor_saqueos", 1);
			this.StartEditorSaqueos();
			yield break;
		}
		/// <summary>
		/// Sets up the scene and must run before any other method that uses jugador1. Both players
		/// get 1000 lives, divine-favor generation and the pause button are turned off, and the
		/// local player's limits become LimitadorJugadorLocalSaqueos. Then one of the three modes
		/// is set up.
		/// </summary>
		public void Init()
		{
			base.camaraMovimiento.zoomMinimo = 0.1f;
			Debug.Log("en init");
			// Moves the unit info panel's tween so that both ends sit at x = 120 and the shown
			// position uses y = 65.
			TweenPosition component=UIGeneral._instance.infoUnidad.animacionPanel.GetComponent<TweenPosition>();
			component.from=new Vector3(120,component.from.y,component.from.z);
			component.to=new Vector3(120,65,component.to.z);
			GameplayController._instance.jugadorRival.modelo.caminoEspejado = false;
			GameplayController._instance.jugadorRival.modelo.vidas = 1000;
			GameplayController._instance.jugadorLocal.modelo.vidas = 1000;
			GameplayController.GeneraFavorDivino = false;
			UIGeneral._instance.OcultarBotonPausaDefinitivamente();
			this.jugador1 = GameplayController._instance.jugadorLocal;
			this.jugador1.vista.animacionQuitaVidaTemblor.gameObject.SetActive(false);
			// These are the limits that GetCosteTorre receives in RevertirCambios and
			// OnTorreVendida, so tower costs in this scene follow them.
			jugador1.condiciones=new LimitadorJugadorLocalSaqueos();
			// Find only returns active objects, and both results are dereferenced just below. Both
			// markers must therefore exist and be active when Init runs.
			GameObject marcadoresJugador1=GameObject.Find("MarcadoresJugador1");
			GameObject marcadoresJugador2=GameObject.Find("MarcadoresJugador2");
			
			marcadoresJugador1.SetActive(false);
			marcadoresJugador2.SetActive(false);
			// Tower sounds stay muted while defenses are loaded and towers upgraded, and are
			// switched back on at the end of Init.
			GeneralConfig.sonidoDeshabilitadoTorres = true;
			
			switch (CondicionesPartida.GetInstance().TipoPartida)
			{
			case CondicionesPartida.enumTipoPartida.EDITOR_SAQUEO:
				this.uiReplay.SetActive(false);
				
				this.InicializaEdificiosLlenos();
				// The tutorial runs until its PlayerPrefs flag is set, and after that goes
				// straight to the editor.
				if (PlayerPrefs.GetInt("tutorial_editor_saqueos", 0) == 0)
				{
					StartCoroutine(this.TutorialEditorSaqueos());
				}
				else
				{
					this.StartEditorSaqueos();
				}
				break;
			case CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO:	
				this.uiReplay.SetActive(false);
				this.jugador1.setOro(CondicionesPartida.GetInstance().PresupuestoAtaque);
				// CambiaVelocidadReplay treats 1.5 as its base speed.
				Time.timeScale = 1.5f;
				this.uiAtacar.SetActive(true);
				this.uiAtacar.GetComponent<UIPlayTween>().Play(true);
				UIGeneral._instance.ActivarCuentaAtras(120f);
				this.DistribuyeRecursos();
				this.jugador1.vista.labelOro = this.j1PoderDivino;
				this.jugador1.vista.RefrescaAspecto();
				Debug.Log("INIT!!!");
				this.j1Oro.text = "0";
				this.j1Piedra.text = "0";
				this.j2Nick.text = CondicionesPartida.GetInstance().JugadorRival.Nick;
				this.j2Oro.text = this.recursosOro.ToString();
				this.j2Piedra.text = this.recursosPiedra.ToString();
				this.j2Avatar.spriteName = Usuario.CalcularSkin(CondicionesPartida.GetInstance().JugadorRival.Skin);
				this.uiSaqueoRealizado.text = "0%";
				string text = CondicionesPartida.GetInstance().JugadorRival.Defensas;
				// A null, empty or one-character layout falls back to the default layout for the
				// local player's TierEdificioSaqueo. This includes the single space that
				// GenerarTextoDefensas produces for an empty layout.
				if (string.IsNullOrEmpty(text) || text.Length <= 1)
				{
					Debug.Log("Estableciendo defensas por defecto para el nivel " + CondicionesPartida.GetInstance().JugadorLocal.TierEdificioSaqueo);
					text = GeneralConfig.GetDefensasDefecto(CondicionesPartida.GetInstance().JugadorLocal.TierEdificioSaqueo);
				}
				this.CargarDefensas(text);
				GameplayController._instance.jugadorRival.modelo.nick = CondicionesPartida.GetInstance().JugadorRival.Nick;
				GameplayController._instance.jugadorRival.vista.RefrescaAspecto();
				GameplayInfo component2 = GameObject.Find("_Escenario").GetComponent<GameplayInfo>();
				// Every slot tower is handed to the rival. Towers with id 1, the model
				// CargarDefensas gives to slots not in the string, are hidden.
				TorreControlador[] torresJugador = component2.torresJugador1;
				for (int i = 0; i < torresJugador.Length; i++)
				{
					TorreControlador a = torresJugador[i];
					a.owner = GameplayController._instance.jugadorRival;
					if (a.modelo.id == 1)
					{
						a.gameObject.SetActive(false);
					}
				}
				// The recorder is initialised and then given the defense string and the attacker's
				// nick, skin and available amounts before play starts.
				SaqueoRecorder.Init();
				SaqueoRecorder.PonerDefensas(text);
				SaqueoRecorder.DatosSaqueo(Usuario.GetInstance().Nick, Usuario.GetInstance().Skin, this.recursosOro, this.recursosPiedra);
				WidgetVs.GetInstance().MostrarPartida();
				this.tiempoSaqueoInicio = Time.realtimeSinceStartup;
				// Simulates a click on the unit category button. With RequireReceiver, a missing
				// OnClick receiver logs an error.
				GameObject.Find("BotonCategoriaUnidad2").SendMessage("OnClick", SendMessageOptions.RequireReceiver);
				break;
			// Every other match type falls here and plays the stored replay with barricades off
			// and the unit, spell and timer UI hidden.
			default:
				Time.timeScale = 1.5f;
				this.DesactivarBarricadas();
				this.uiReplay.SetActive(true);
				this.uiReplay.GetComponent<UIPlayTween>().Play(true);
				this.replayMultiplicador.text = "1x";
				UIGeneral._instance.DesactivarMenuUnidades(0f);
				UIGeneral._instance.OcultarHechizosTotalmente();
				UIGeneral._instance.OcultarContadorTiempo();
				GameObject.Find("BackClick").SetActive(false);
				this.CargarReplay(CondicionesPartida.GetInstance().ReplaySaqueo);
				WidgetVs.GetInstance().MostrarPartida();
				StartCoroutine(EsperarFinRepeticion());
				break;
			}
			// Re-enables the tower sounds that were muted for setup.
			GeneralConfig.sonidoDeshabilitadoTorres = false;
		}
		private void CargarReplay(string replay)
		{
			SaqueoPlayer._instance.LoadAndExecute(replay);
		}
		/// <summary>
		/// Cycles the replay speed 1.5 → 3 → 6 → 1.5, labelled 1x, 2x and 4x relative to the 1.5
		/// base. Any other current scale resets to 1.5. The exact float comparisons hold because
		/// only these literals are ever assigned here.
		/// </summary>
		public void CambiaVelocidadReplay()
		{
			if (Time.timeScale == 1.5f)
			{
				Time.timeScale = 3f;
				this.replayMultiplicador.text = "2x";
			}
			else if (Time.timeScale == 3f)
			{
				Time.timeScale = 6f;
				this.replayMultiplicador.text = "4x";
			}
			else
			{
				Time.timeScale = 1.5f;
				this.replayMultiplicador.text = "1x";
			}
			Debug.Log("TimeScale = " + Time.timeScale);
			// Each unit recomputes its waypoint after the scale change. Every object tagged UNIDAD
			// must carry a UnidadControlador.
			GameObject[] array = GameObject.FindGameObjectsWithTag("UNIDAD");
			for (int j = 0; j < array.Length; j++)
			{
				GameObject gameObject = array[j];
				UnidadControlador component = gameObject.GetComponent<UnidadControlador>();
				component.RefreshWaypoint();
			}
		}
		/// <summary>
		/// Polls every 0.1 scaled seconds, first until SaqueoPlayer reports finished and then until
		/// no units are alive. It then ends the replay through FinCuentaAtras.
		/// </summary>
		private IEnumerator EsperarFinRepeticion()
		{
			while (!SaqueoPlayer.finalizado)
			{
				yield return new WaitForSeconds(0.1f);
			}
			Debug.Log("Esperando unidades vivas");
			while (this.UnidadesVivas())
			{
				yield return new WaitForSeconds(0.1f);
			}
			Debug.Log(string.Concat(new object[]
                {
                    "Repetici??n terminada ",
                    UIGeneral._instance.saqueoOro,
                    ",",
                    UIGeneral._instance.saqueoPiedra,
                    ",",
                    UIGeneral._instance.saqueoPocentaje,
                    "%"
                }));
			Time.timeScale = 1.5f;
			// WaitForSeconds uses scaled time, so 1.5 seconds at a scale of 1.5 is one real
			// second.
			yield return new WaitForSeconds(1.5f);
			this.uiReplay.GetComponent<UIPlayTween>().Play(false);
			this.FinCuentaAtras();
			yield break;
		}
		public void OnEdificioDestruido(EdificioDestruibleControlador edificio)
		{
		}
		/// <summary>
		/// Serialises the slot towers that are not id 1 as "slot,id" pairs. For example, Torre3
		/// holding id 12 and Torre5 holding id 4 give "3,12,5,4".
		/// </summary>
		private string GenerarTextoDefensas()
		{
			GameplayInfo component = GameObject.Find("_Escenario").GetComponent<GameplayInfo>();
			string text = string.Empty;
			for (int i = 0; i < component.torresJugador1.Length; i++)
			{
				TorreControlador torreControlador = component.torresJugador1[i];
				if (torreControlador.modelo.id != 1)
				{
					// The tower name must be "Torre" followed by an integer, otherwise int.Parse
					// throws.
					int num = int.Parse(torreControlador.name.Substring("Torre".Length));
					string text2 = text;
					text = string.Concat(new object[]
					{
						text2, 
						num, 
						",", 
						torreControlador.modelo.id
					});
					// Type-5 towers append their ultimoDestino with commas turned into slashes and
					// parentheses removed. For example, (1.5, 2.0, 0.0) becomes "/1.5/ 2.0/ 0.0",
					// which keeps the pair count intact after a comma split.
					if (torreControlador.modelo.tipoTorre == 5)
					{
						text = text + "/" + torreControlador.modelo.ultimoDestino.ToString().Replace(",", "/").Replace("(", string.Empty).Replace(")", string.Empty);
					}
					text += ",";
				}
			}
			if (text.Length > 0)
			{
				// Drops the trailing comma left after the last entry.
				text = text.Remove(text.Length - 1);
			}
			Debug.Log(text);
			if (text == string.Empty)
			{
				// An empty layout becomes a single space, and CargarDefensas treats that as no
				// defenses because its length is 1.
				text = " ";
			}
			return text;
		}
		/// <summary>
		/// Sells every slot tower, then sets gold to the defense budget. The final gold is the
		/// budget no matter what refunds happened while selling.
		/// </summary>
		public void EliminarDefensas()
		{
			TorreUIManager._instance.OcultarMenuTorre();
			GameplayInfo component = GameObject.Find("_Escenario").GetComponent<GameplayInfo>();
			TorreModelo modelo = AlmacenTorres._GetModelo(1);
			TorreControlador[] torresJugador = component.torresJugador1;
			for (int i = 0; i < torresJugador.Length; i++)
			{
				TorreControlador torreControlador = torresJugador[i];
				GameplayController._instance.VenderTorre(torreControlador);
			}
			this.jugador1.setOro(CondicionesPartida.GetInstance().PresupuestoDefensa);
		}
		/// <summary>
		/// Rebuilds the layout from the string that GenerarTextoDefensas writes. Each slot tower is
		/// matched by name against every pair. A matched slot is upgraded to its model, and an
		/// unmatched slot gets model 1.
		/// </summary>
		public void CargarDefensas(string defensas)
		{
			if (string.IsNullOrEmpty(defensas) || defensas.Length <= 1)
			{
				this.EliminarDefensas();
				return;
			}
			GameplayInfo component = GameObject.Find("_Escenario").GetComponent<GameplayInfo>();
			// Splitting on commas yields slot and id strings alternately. An odd count makes
			// array[j + 1] go out of range.
			string[] array = defensas.Split(new char[]
			{
				','
			});
			Transform parent = component.torresJugador1[0].transform.parent;
			TorreModelo modelo = AlmacenTorres._GetModelo(1);
			TorreControlador[] torresJugador = component.torresJugador1;
			for (int i = 0; i < torresJugador.Length; i++)
			{
				TorreControlador torreControlador = torresJugador[i];
				bool flag = false;
				for (int j = 0; j < array.Length; j += 2)
				{
					int num;
					// Stays at the zero vector when the id has no "/" part, so a type-5 tower
					// listed without a destination moves its defenders to the origin.
					Vector3 p = Vector3.zero;
					int num2 = int.Parse(array[j]);
					string text = array[j + 1];
					if (text.IndexOf("/") == -1)
					{
						num = int.Parse(text);
					}
					else
					{
						string[] array2 = text.Split(new char[]
                            {
                                '/'
                            });
						num = int.Parse(array2[0]);
						// For "12/1.5/ 2.0/ 0.0" the id is 12 and the target is (1.5, 2.0, 0.0).
						// float.Parse accepts the leading spaces.
						p = new Vector3(float.Parse(array2[1]), float.Parse(array2[2]), float.Parse(array2[3]));
					}
					if (torreControlador.gameObject.name == "Torre" + num2)
					{
						// Matched slots get a Clone of the stored model. Unmatched slots are given
						// the object fetched before the loop directly.
						TorreModelo torreModelo = AlmacenTorres._GetModelo(num).Clone();
						GameplayController._instance.UpgradeTorre(torreControlador, torreModelo);
						if (torreModelo.tipoTorre == 5)
						{
							Debug.Log("Colocando defensores en " + p);
							GameplayController._instance.MoverDefensoresTorre(torreControlador, p);
						}
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					GameplayController._instance.UpgradeTorre(torreControlador, modelo);
				}
			}
		}
		/// <summary>
		/// Restores the saved layout and recharges its cost. For example, a 1000 budget with towers
		/// costing 300 and 200 leaves 500. The budget is set before loading because the
		/// empty-layout path resets gold too.
		/// </summary>
		public void RevertirCambios()
		{
			Debug.Log("RevertirCambios");
			Debug.Log(Usuario.GetInstance().Defensas);
			
			jugador1.setOro(CondicionesPartida.GetInstance().PresupuestoDefensa);
			
			CargarDefensas(Usuario.GetInstance().Defensas);
			
			for(int i=0;i<jugador1.modelo.torres.Length;i++){
				jugador1.QuitarOro(AlmacenTorres.GetCosteTorre(jugador1.modelo.torres[i].modelo.id, GameplayController._instance.jugadorLocal.condiciones));
			}
			
			jugador1.vista.RefrescaAspecto();
		}
		/// <summary>
		/// Closes the loading widget and sends the layout. The scene changes only once the server
		/// call succeeds.
		/// </summary>
		public void SalirEditor()
		{
			Debug.Log("SalirEditor");
			WidgetCargando.GetInstance().Cerrar();
			this.EnviarDefensas();
		}
		public void SalirSinGuardar()
		{
			WidgetCargando.GetInstance().CargarEscenaNombre("Management", "GS_RETURNING_TO_THE_CITY");
		}
		/// <summary>
		/// An unchanged layout exits directly, and any change opens the confirmation popup.
		/// </summary>
		public void OnBotonCerrar()
		{
			string a = this.GenerarTextoDefensas();
			if (a == this.defensasOriginales)
			{
				this.SalirSinGuardar();
			}
			else
			{
				this.popupConfirmarEdicion.Open();
			}
		}
		public void OnBotonAyuda()
		{
			popupAyuda.Open();
		}
		private void EnviarDefensas()
		{
			string text = this.GenerarTextoDefensas();
			// GenerarTextoDefensas returns at least one character, so for an empty layout the
			// single space is what gets sent.
			text = ((text.Length <= 0) ? "0" : text);
			GestionPeticionesSaqueos.Instancia.GuardarDefensas(new GestionPeticionesSaqueos.OnExito(this.OnGuardarDefensasExito), new GestionPeticionesSaqueos.OnError(this.OnGuardarDefensasError), new GestionPeticionesSaqueos.OnErrorLogico(this.OnGuardarDefensasErrorLogico), text);
		}
		private void OnGuardarDefensasExito()
		{
			Debug.Log("OnGuardarDefensasExito");
			// Stores the saved layout locally, so the next editor session and OnBotonCerrar
			// compare against what the server accepted.
			Usuario.GetInstance().Defensas = this.GenerarTextoDefensas();
			WidgetCargando.GetInstance().CargarEscenaNombre("Management", "GS_RETURNING_TO_THE_CITY");
		}
		/// <summary>
		/// Both failure kinds show the same retry alert. Pressing its button resends the layout,
		/// which repeats until a save succeeds.
		/// </summary>
		private void OnGuardarDefensasError()
		{
			Debug.Log("OnGuardarDefensasError");
			this.AgregarCallbackAlerta();
			this.MostrarAlertaDesconexion();
		}
		private void OnGuardarDefensasErrorLogico()
		{
			Debug.Log("OnGuardarDefensasErrorLogico");
			this.AgregarCallbackAlerta();
			this.MostrarAlertaDesconexion();
		}
		private void AgregarCallbackAlerta()
		{
			// Each failure subscribes one handler, and the alert press removes one before
			// resending, so only one handler is attached per attempt.
			EtceteraAndroidManager.alertButtonClickedEvent += new Action<string>(this.OnAlertaDesconexionPulsada);
		}
		private void MostrarAlertaDesconexion()
		{
			string title = Language.Get("OT_DESCONNECTION_ALERT_TITLE", "OTROS");
			string message = Language.Get("OT_DESCONNECTION_ALERT_MESSAGE", "OTROS");
			string button = Language.Get("OT_DESCONNECTION_ALERT_RETRY_BUTTON", "OTROS");
			EtceteraAndroid.showAlert(title, message, button);
		}
		private void LimpiarCallbackAlerta()
		{
			EtceteraAndroidManager.alertButtonClickedEvent -= new Action<string>(this.OnAlertaDesconexionPulsada);
		}
		private void OnAlertaDesconexionPulsada(string texto)
		{
			this.LimpiarCallbackAlerta();
			this.EnviarDefensas();
		}
		/// <summary>
		/// Closes the raid. It kills every remaining unit, reads the recording, and in attack mode
		/// adds statistics and sends the result. Analytics are tracked in every mode.
		/// </summary>
		private void SalirPartida(int oroSaqueado, int piedraSaqueada, float porcentajeRobado, float segundosSaqueo, bool victoria)
		{
			Debug.Log("SalirPartida");
			string id = CondicionesPartida.GetInstance().JugadorRival.Id;
			string nick = CondicionesPartida.GetInstance().JugadorRival.Nick;
			int nivelCiudad = CondicionesPartida.GetInstance().JugadorRival.NivelCiudad;
			// Gold that fits under the player's cap. For example, a cap of 5000 with 4800 held and
			// 500 plundered gives 200; a player already at or over the cap gives 0.
			int num = Mathf.Max(Mathf.Min(Usuario.GetInstance().MaximoMonedas - Usuario.GetInstance().Monedas, oroSaqueado), 0);
			int num2 = Mathf.Max(Mathf.Min(Usuario.GetInstance().MaximoPiedras - Usuario.GetInstance().Piedras, piedraSaqueada), 0);
			// The notification key ends with the rival's Idioma value, and the attacker's nick is
			// inserted in upper case.
			string msg = string.Format(Language.Get("OT_PLUNDER_RECEIVED_NOTIFICACION_TITLE_" + CondicionesPartida.GetInstance().JugadorRival.Idioma, "OTROS"), Usuario.GetInstance().Nick.ToUpper());
			string slot = CondicionesPartida.GetInstance().JugadorRival.Slot;
			int skin = Usuario.GetInstance().Skin;
			GameObject[] array = GameObject.FindGameObjectsWithTag("UNIDAD");
			for (int i = 0; i < array.Length; i++)
			{
				GameObject gameObject = array[i];
				UnidadControlador component = gameObject.GetComponent<UnidadControlador>();
				component.Golpeado(ProyectilModelo.enumTipoDano.FISICO, 500000f, -1);
				// The id is the third underscore-separated part of the unit name, so a name like
				// A_B_17 gives 17. A name with fewer parts throws.
				int idEnCombate = int.Parse(component.name.Split(new char[]
				{
					'_'
				})[2]);
				SaqueoRecorder.MatarUnidad(idEnCombate);
			}
			// Read after the loop so the recording includes the kill events just added.
			string replay = SaqueoRecorder.Eventos;
			Debug.Log("SaqueoRecorder.Eventos: " + replay);
			if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO)
			{
				Estadisticas.AddOroSaqueado(oroSaqueado);
				Estadisticas.AddPiedraSaqueada(piedraSaqueada);
				GestionPeticionesSaqueos.Instancia.GuardarResultado(new GestionPeticionesSaqueos.OnExito(this.OnGuardarResultadoExito), new GestionPeticionesSaqueos.OnError(this.OnGuardarResultadoError), new GestionPeticionesSaqueos.OnErrorLogico(this.OnGuardarResultadoErrorLogico), id, nick, nivelCiudad, oroSaqueado, piedraSaqueada, num, num2, victoria, slot, replay, msg, porcentajeRobado.ToString(), segundosSaqueo.ToString("0"), skin);
			}
			AnalyticsApi.GetInstance().EventoTrackSaqueoAcabado(Usuario.GetInstance().Nivel, porcentajeRobado);
		}
		private void OnGuardarResultadoExito()
		{
			Debug.Log("OnGuardarResultadoExito");
		}
		private void OnGuardarResultadoError()
		{
			Debug.Log("OnGuardarResultadoError");
		}
		private void OnGuardarResultadoErrorLogico()
		{
			Debug.Log("OnGuardarResultadoErrorLogico");
		}
		public void SalirReplay()
		{
			Debug.Log("SalirReplay");
			// Time.timeScale is global and survives the scene load, so it is reset to 1 before
			// leaving.
			Time.timeScale = 1f;
			WidgetCargando.GetInstance().CargarEscenaNombre("Management", "GS_RETURNING_TO_THE_CITY");
		}
		public void OnTorreVendida(TorreControlador torre)
		{
			// Refunds a sold tower's full cost under the local player's limits.
			this.jugador1.SumarOro(AlmacenTorres.GetCosteTorre(torre.modelo.id, jugador1.condiciones));
		}
		protected void ActualizaSaqueoTotal()
		{
			if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO)
			{
				// Rounds the plundered share up. For example, 300 gold plus 200 stone out of 1000
				// plus 1000 gives 25%, and 1 unit out of 2000 gives 1%.
				this.uiSaqueoRealizado.text = Mathf.Ceil((float)(this.saqueadoOro + this.saqueadoPiedra) / (float)(this.recursosOro + this.recursosPiedra) * 100f).ToString() + "%";
			}
			else
			{
				this.replayPorcentajeSaqueado.text = Mathf.Ceil((float)(this.saqueadoOro + this.saqueadoPiedra) / (float)(this.recursosOro + this.recursosPiedra) * 100f).ToString() + "%";
			}
		}
		public void OnOroRecogido(int cantidad)
		{
			// In attack mode, once held coins plus plunder reach the cap, the label plays its
			// animation and shows only the room left. For example, 4800 held, a cap of 5000 and
			// 300 plundered shows 200. The rival's label shows what remains to be taken.
			this.saqueadoOro += cantidad;
			if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO)
			{
				bool flag = false;
				if (Usuario.GetInstance().Monedas + this.saqueadoOro >= Usuario.GetInstance().MaximoMonedas)
				{
					flag = true;
					this.animacionJ1Oro.Play(true);
				}
				this.j1Oro.text = ((!flag) ? this.saqueadoOro.ToString() : (Usuario.GetInstance().MaximoMonedas - Usuario.GetInstance().Monedas).ToString());
				this.j2Oro.text = (this.recursosOro - this.saqueadoOro).ToString();
			}
			else
			{
				this.replayOroDisponible.text = (this.recursosOro - this.saqueadoOro).ToString();
				this.replayOroSaqueado.text = this.saqueadoOro.ToString();
			}
			this.ActualizaSaqueoTotal();
		}
		public void OnPiedraRecogida(int cantidad)
		{
			// Stone mirrors the gold handler: the cap check uses Piedras against MaximoPiedras,
			// and replay mode updates the replay stone labels instead.
			this.saqueadoPiedra += cantidad;
			if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO)
			{
				bool flag = false;
				if (Usuario.GetInstance().Piedras + this.saqueadoPiedra >= Usuario.GetInstance().MaximoPiedras)
				{
					flag = true;
					this.animacionJ1Piedra.Play(true);
				}
				this.j1Piedra.text = ((!flag) ? this.saqueadoPiedra.ToString() : (Usuario.GetInstance().MaximoPiedras - Usuario.GetInstance().Piedras).ToString());
				this.j2Piedra.text = (this.recursosPiedra - this.saqueadoPiedra).ToString();
			}
			else
			{
				this.replayPiedraDisponible.text = (this.recursosPiedra - this.saqueadoPiedra).ToString();
				this.replayPiedraSaqueada.text = this.saqueadoPiedra.ToString();
			}
			this.ActualizaSaqueoTotal();
		}
		public void FinCuentaAtras()
		{
			Debug.Log(string.Concat(new object[]
                {
                    "FinCuentaAtras(): Repetici??n terminada ",
                    UIGeneral._instance.saqueoOro,
                    ",",
                    UIGeneral._instance.saqueoPiedra,
                    ",",
                    UIGeneral._instance.saqueoPocentaje,
                    "%"
                }));
			if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO)
			{
				this.uiAtacar.GetComponent<UIPlayTween>().Play(false);
			}
			Time.timeScale = 1f;
			// Rounded-up percentage plundered. For example, 1000 of 2000 gives 50.
			int num = Mathf.CeilToInt((float)(this.saqueadoOro + this.saqueadoPiedra) / (float)(this.recursosOro + this.recursosPiedra) * 100f);
			if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.REPLAY_SAQUEO)
			{
				// A replay shows the stored results from CondicionesPartida instead of recomputing
				// them. Other modes cap the plundered amounts at the room left under the player's
				// limits.
				UIGeneral._instance.saqueoOro = CondicionesPartida.GetInstance().ReplayOroSaqueado;
				UIGeneral._instance.saqueoPiedra = CondicionesPartida.GetInstance().ReplayPiedraSaqueada;
				UIGeneral._instance.saqueoPocentaje = CondicionesPartida.GetInstance().ReplayPorcentajeSaqueado;
			}
			else
			{
				UIGeneral._instance.saqueoOro = Mathf.Max(Mathf.Min(Usuario.GetInstance().MaximoMonedas - Usuario.GetInstance().Monedas, this.saqueadoOro), 0);
				UIGeneral._instance.saqueoPiedra = Mathf.Max(Mathf.Min(Usuario.GetInstance().MaximoPiedras - Usuario.GetInstance().Piedras, this.saqueadoPiedra), 0);
				UIGeneral._instance.saqueoPocentaje = num;
			}
			Debug.Log(string.Concat(new object[]
                {
                    "FinCuentaAtras(): 2-> Repetici??n terminada ",
                    UIGeneral._instance.saqueoOro,
                    ",",
                    UIGeneral._instance.saqueoPiedra,
                    ",",
                    UIGeneral._instance.saqueoPocentaje,
                    "%"
                }));
			// A percentage of 50 or more sets the flag. A replay inverts it, so the same
			// percentage picks the opposite result value passed to JugadorMuerto and to
			// SalirPartida.
			bool flag = num >= 50;
			if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.REPLAY_SAQUEO)
			{
				flag = !flag;
			}
			if (flag)
			{
				GameplayController._instance.JugadorMuerto((int)CondicionesPartida.enumResultadoPartida.PERDEDOR);
			}
			else
			{
				GameplayController._instance.JugadorMuerto((int)CondicionesPartida.enumResultadoPartida.GANADOR);
			}
			
			// The last argument passes the same flag, and the duration is in real seconds since
			// the attack started.
			this.SalirPartida(this.saqueadoOro, this.saqueadoPiedra, (float)num, Time.realtimeSinceStartup - this.tiempoSaqueoInicio, flag);
		}

		/// <summary>
		/// The back key closes the editor through the confirmation flow, ends an attack at once,
		/// and leaves a replay. It does nothing for other match types.
		/// </summary>
		public void OnBackKey()
		{
			switch (CondicionesPartida.GetInstance().TipoPartida)
			{
			case CondicionesPartida.enumTipoPartida.EDITOR_SAQUEO:
				this.OnBotonCerrar();
				return;
			case CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO:
				this.FinCuentaAtras();
				return;
			case CondicionesPartida.enumTipoPartida.REPLAY_SAQUEO:
				this.SalirReplay();
				return;
			default:
				return;
			}
		}
	}
}
