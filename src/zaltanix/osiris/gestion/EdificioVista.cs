/*
 * Draws one building and the player's resource HUD, and animates resources moving from a building
 * to the HUD counters. EdificioVista picks the building sprite by tier and shows or hides
 * decorations. It also shows resource overlays that reflect full storage or pending mine output,
 * and plays sounds and particles on building events. When resources are collected it spawns flying
 * icons toward the matching HUD counter and adds a share of the amount as each icon ends.
 * JugadorVista fills labels and bars from the Usuario singleton, reports whether any popup is
 * open, and adds to shown counters by parsing their label text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace zaltanix.osiris.gestion
{
	public class EdificioVista : zaltanix.util.MonoBehaviour
	{

		public tk2dSprite sprite;
		public EdificioModelo modelo;
		public tk2dUIItem boton;
		public ParticleSystem particulasAparecer;
		public TweenScale tweenSeleccion;
		public zaltanix.util.SpriteTweenScale tweenScaleBotonPagar;
		/// <summary>
		/// Found by name in Start and null until then, so OnRecursosRecogidos and the icon
		/// callbacks rely on Start having run first.
		/// </summary>
		private JugadorVista jugador;

		/// <summary>
		/// A scene object that is active only while the building's tier lies in [tier, tierMaximo];
		/// a tierMaximo below zero removes the upper bound. For example, tier 1 with tierMaximo 2
		/// is shown at tiers 1 and 2 only, while tier 2 with tierMaximo -1 is shown from tier 2
		/// upward.
		/// </summary>
		[System.Serializable]
		public class AdornoEdificio
		{
			public GameObject oAdorno;
			public int tier;
			public int tierMaximo = -1;
		}

		/// <summary>
		/// Decorations are toggled on every RefrescaAspecto by tier range alone.
		/// </summary>
		public AdornoEdificio[] adornos;
		/// <summary>
		/// Same tier rule as adornos, but each object also has its tk2dSprite switched to the
		/// full-storage or full-mine sprite.
		/// </summary>
		public AdornoEdificio[] spritesRecursos;
		/// <summary>
		/// Shown exactly when the resource overlays are shown, and hidden in every branch that
		/// hides them.
		/// </summary>
		public GameObject brilloRecursos;
		public tk2dSprite spriteSinConstruir;

		/// <summary>
		/// Bounds for the number of flying icons. The count computed in OnRecursosRecogidos grows
		/// with the collected fraction and is then capped at the maximum.
		/// </summary>
		const int MAXIMO_ICONOS_VOLADORES_RECOGER_RECURSOS = 10;
		const int MINIMO_ICONOS_VOLADORES_RECOGER_RECURSOS = 3;
		/// <summary>
		/// These three fields are shared between OnRecursosRecogidos, which sets them, and
		/// OnAnimacionRecogidaRecursosAcabada, which reads them as each icon ends; each new
		/// collection resets them.
		/// </summary>
		private int recursosRecogidosTotales;
		private int totalIconos;
		private int iconosAcabados;

		void Start()
		{
			// GameObject.Find returns null when no active object has that name, and this line
			// would then throw.
			jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorVista>();
		}

		/// <summary>
		/// Does nothing without a model. Tier 0 means unbuilt: the main renderer is hidden and
		/// spriteSinConstruir shown. Any higher tier shows the tier's sprite and hides the unbuilt
		/// sprite.
		/// </summary>
		public void RefrescaAspecto()
		{
			if (modelo == null) {
				return;
			}

			if (modelo.tier > 0) {
				// spriteTier is indexed directly by tier, so it needs an entry for every tier the
				// model can reach.
				string spriteName = modelo.spriteTier[modelo.tier];
				sprite.SetSprite(spriteName);

				// Both calls are needed because the tier-0 branch only disables the renderer and
				// leaves the GameObject as it was.
				sprite.gameObject.SetActive(true);
				sprite.renderer.enabled = true;
				if (spriteSinConstruir != null) {
					spriteSinConstruir.gameObject.SetActive(false);
				}
			} else {
				sprite.renderer.enabled = false;
				if (spriteSinConstruir != null) {
					spriteSinConstruir.gameObject.SetActive(true);
				}
			}

			// Resource overlays apply only to buildings that have a coin or stone maximum table.
			// They stay hidden at tier 0 and when the store returns a null or empty sprite name
			// for this building.
			if (modelo.MaximoMonedaTier != null || modelo.MaximoPiedrasTier != null) {
				if (modelo.tier == 0) {
					if (spritesRecursos != null && spritesRecursos.Length > 0) {
						foreach (AdornoEdificio adorno in spritesRecursos) {
							adorno.oAdorno.SetActive(false);
						}
					}
					if (brilloRecursos != null) {
						brilloRecursos.SetActive(false);
					}
				} else {
					string spriteName = zaltanix.osiris.almacen.AlmacenEdificios._GetSpriteAlmacenLleno(modelo.Id);
					if (string.IsNullOrEmpty(spriteName)) {
						if (spritesRecursos != null && spritesRecursos.Length > 0) {
							foreach (AdornoEdificio adorno in spritesRecursos) {
								adorno.oAdorno.SetActive(false);
							}
						}
						if (brilloRecursos != null) {
							brilloRecursos.SetActive(false);
						}
					} else {
						if (spritesRecursos != null && spritesRecursos.Length > 0) {
							foreach (AdornoEdificio adorno in spritesRecursos) {
								// Overlays outside the decoration's tier range are hidden even
								// when a full sprite exists.
								if (modelo.tier >= adorno.tier && (adorno.tierMaximo < 0 || modelo.tier <= adorno.tierMaximo)) {
									tk2dSprite spriteRecursos = adorno.oAdorno.GetComponent<tk2dSprite>();
									// The sprite name is resolved in the overlay's own sprite
									// collection before the object is activated.
									spriteRecursos.spriteId = spriteRecursos.GetSpriteIdByName(spriteName);
									adorno.oAdorno.SetActive(true);
								} else {
									adorno.oAdorno.SetActive(false);
								}
							}
						}
						if (brilloRecursos != null) {
							brilloRecursos.SetActive(true);
						}
					}
				}
			}

			// Runs after the overlay logic regardless of which resource branch was taken.
			foreach (AdornoEdificio adorno in adornos) {
				adorno.oAdorno.SetActive(modelo.tier >= adorno.tier && (adorno.tierMaximo < 0 || modelo.tier <= adorno.tierMaximo));
			}
		}

		/// <summary>
		/// Mine counterpart of the overlay logic in RefrescaAspecto, for coin and stone mines only.
		/// The sprite is chosen from the pending amount. Both methods write the same overlays and
		/// glow, so the most recent call decides what is shown.
		/// </summary>
		public void OnRecursosPorRecogerCambiado(int recursosPorRecoger)
		{
			// Only models with a per-tick production table are handled.
			if (modelo.RecursosPorTickTier != null) {
				if (modelo.TipoMina == EdificioModelo.Mina.MONEDAS || modelo.TipoMina == EdificioModelo.Mina.PIEDRAS) {
					if (modelo.tier == 0) {
						if (spritesRecursos != null && spritesRecursos.Length > 0) {
							foreach (AdornoEdificio adorno in spritesRecursos) {
								adorno.oAdorno.SetActive(false);
							}
						}
						if (brilloRecursos != null) {
							brilloRecursos.SetActive(false);
						}
					} else {
						string spriteName = zaltanix.osiris.almacen.AlmacenEdificios._GetSpriteMinaLleno(modelo.Id, recursosPorRecoger);
						if (string.IsNullOrEmpty(spriteName)) {
							if (spritesRecursos != null && spritesRecursos.Length > 0) {
								foreach (AdornoEdificio adorno in spritesRecursos) {
									adorno.oAdorno.SetActive(false);
								}
							}
							if (brilloRecursos != null) {
								brilloRecursos.SetActive(false);
							}
						} else {
							if (spritesRecursos != null && spritesRecursos.Length > 0) {
								foreach (AdornoEdificio adorno in spritesRecursos) {
									if (modelo.tier >= adorno.tier && (adorno.tierMaximo < 0 || modelo.tier <= adorno.tierMaximo)) {
										tk2dSprite spriteRecursos = adorno.oAdorno.GetComponent<tk2dSprite>();
										spriteRecursos.spriteId = spriteRecursos.GetSpriteIdByName(spriteName);
										adorno.oAdorno.SetActive(true);
									} else {
										adorno.oAdorno.SetActive(false);
									}
								}
							}
							if (brilloRecursos != null) {
								brilloRecursos.SetActive(true);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Plays only the construction sound. OnEdificioCambiado plays the same sound and adds the
		/// appear particles.
		/// </summary>
		public void OnMejoraEdificioIniciada()
		{
			string soundName = zaltanix.osiris.almacen.AlmacenEdificios._GetSonidoConstruccion(modelo.Id);
			if (!string.IsNullOrEmpty(soundName)) {
				zaltanix.util.AudioCollection._instance.Play(soundName);
			}
		}

		public void OnEdificioCambiado()
		{
			Debug.Log("OnEdificioCambiado");
			string soundName = zaltanix.osiris.almacen.AlmacenEdificios._GetSonidoConstruccion(modelo.Id);
			if (!string.IsNullOrEmpty(soundName)) {
				zaltanix.util.AudioCollection._instance.Play(soundName);
			}
			// Passing true also plays the particle systems on child objects.
			particulasAparecer.Play(true);
		}

		public void OnEdificioSeleccionado()
		{
			// Resetting first makes each selection replay the tween from its start, even if an
			// earlier one is still running or finished.
			tweenSeleccion.ResetToBeginning();
			tweenSeleccion.PlayForward();
			string soundName = zaltanix.osiris.almacen.AlmacenEdificios._GetSonidoPulsado(modelo.Id);
			if (!string.IsNullOrEmpty(soundName)) {
				zaltanix.util.AudioCollection._instance.Play(soundName);
			}
		}

		/// <summary>
		/// Assigns the model and immediately redraws so the view never shows a stale tier.
		/// </summary>
		public void setModelo(EdificioModelo nuevoModelo)
		{
			modelo = nuevoModelo;
			RefrescaAspecto();
		}

		/// <summary>
		/// Validates the model and HUD targets, picks the icon sprite and HUD target for the mine
		/// type, sizes the icon burst and launches it. Each failed check logs an error through
		/// AnalyticsApi and returns before any icon is made, so the HUD counters are not increased
		/// by this call.
		/// </summary>
		public void OnRecursosRecogidos(int recursosRecogidos)
		{
			string spriteName = string.Empty;
			Vector3 posFinal = Vector3.zero;

			if (modelo == null) {
				AnalyticsApi.GetInstance().RegistrarError("NullReferenceException en modelo en la función OnRecursosRecogidos en EdificioVista");
				return;
			}

			// Returns only when both tables are null. The table actually indexed below depends on
			// the mine type.
			if (modelo.MaximoRecursosPorObtenerTier == null && modelo.MaximoVidasTier == null) {
				AnalyticsApi.GetInstance().RegistrarError("NullReferenceException en modelo.MaximoRecursosPorObtenerTier en la función OnRecursosRecogidos en EdificioVista");
				return;
			}

			switch (modelo.TipoMina) {
				case EdificioModelo.Mina.MONEDAS:
					spriteName = "icono_moneda";
					if (jugador.iconoMoneda == null) {
						AnalyticsApi.GetInstance().RegistrarError("NullReferenceException en jugador.iconoMoneda en la función OnRecursosRecogidos en EdificioVista");
						return;
					}
					posFinal = jugador.iconoMoneda.cachedTransform.position;
					break;
				case EdificioModelo.Mina.PIEDRAS:
					spriteName = "icono_piedra";
					if (jugador.iconoPiedra == null) {
						AnalyticsApi.GetInstance().RegistrarError("NullReferenceException en jugador.iconoPiedra en la función OnRecursosRecogidos en EdificioVista");
						return;
					}
					posFinal = jugador.iconoPiedra.cachedTransform.position;
					break;
				case EdificioModelo.Mina.VIDAS:
					spriteName = "icono_vidas";
					if (jugador.iconoVida == null) {
						AnalyticsApi.GetInstance().RegistrarError("NullReferenceException en jugador.iconoVida en la función OnRecursosRecogidos en EdificioVista");
						return;
					}
					posFinal = jugador.iconoVida.cachedTransform.position;
					break;
				default:
					zaltanix.util.DebugExtra.ASSERT(false, "OnRecursosRecogidos en EdificioVista no esta configurado para el tipo de mina " + modelo.TipoMina);
					break;
			}

			// Lives mines use the lives maximum and the other types use the obtainable-resources
			// maximum, both indexed by the current tier.
			int resourceMax = modelo.TipoMina == EdificioModelo.Mina.VIDAS ? modelo.MaximoVidasTier[modelo.tier] : modelo.MaximoRecursosPorObtenerTier[modelo.tier];
			float temp = (float)recursosRecogidos / resourceMax;
			// Scales the icon count by the collected fraction. With 250 of 1000 collected, 0.25 ×
			// 10 = 2.5 floors to 2, plus 3 gives 5 icons; collecting 0 gives 3. From 70% of the
			// maximum upward, the count reaches 10, and the next line caps anything higher at 10.
			totalIconos = Mathf.FloorToInt(temp * MAXIMO_ICONOS_VOLADORES_RECOGER_RECURSOS) + MINIMO_ICONOS_VOLADORES_RECOGER_RECURSOS;
			totalIconos = (totalIconos < MAXIMO_ICONOS_VOLADORES_RECOGER_RECURSOS) ? totalIconos : MAXIMO_ICONOS_VOLADORES_RECOGER_RECURSOS;
			iconosAcabados = 0;
			// Kept for the end callback, which splits this total across the icons.
			recursosRecogidosTotales = recursosRecogidos;

			GameObject oCameraTk2d = GameObject.Find("tk2dCamera");
			if (oCameraTk2d == null) {
				AnalyticsApi.GetInstance().RegistrarError("NullReferenceException en objectCamaraTk2d en la función OnRecursosRecogidos en EdificioVista");
				return;
			}
			GameObject oCameraNGUI = GameObject.Find("CamaraGestionNGUI");
			if (oCameraNGUI == null) {
				AnalyticsApi.GetInstance().RegistrarError("NullReferenceException en objectCamaraNGUI en la función OnRecursosRecogidos en EdificioVista");
				return;
			}
			// Converts the building's position as seen by the tk2d camera into the NGUI camera's
			// space, because the icons are parented under the NGUI root.
			Vector3 posEmpiezo = zaltanix.util.MathExtra._CameraPos2Camera(oCameraTk2d.GetComponent<Camera>(), this.transform.position, oCameraNGUI.GetComponent<Camera>());
			// The end event is given to every icon. The share arithmetic in
			// OnAnimacionRecogidaRecursosAcabada counts one call per icon up to totalIconos.
			StartCoroutine(DoCrearIconosVoladores(posEmpiezo, posFinal, spriteName, new IconoVolador.OnEndEvent(OnAnimacionRecogidaRecursosAcabada)));
		}

		/// <summary>
		/// Spawns totalIconos icons 0.15 seconds apart, each with a click sound and a random offset
		/// of up to 0.05 on x and y so they do not overlap exactly.
		/// </summary>
		IEnumerator DoCrearIconosVoladores(Vector3 origen, Vector3 destino, string spriteName, IconoVolador.OnEndEvent evento)
		{
			for (int i = 0; i < totalIconos; ++i) {
				zaltanix.util.AudioCollection._instance.Play("gui_click");
				CreaIconoVolador(origen + new Vector3(UnityEngine.Random.Range(-0.05f, 0.05f), UnityEngine.Random.Range(-0.05f, 0.05f), 0.0f), destino, spriteName, evento);
				yield return new WaitForSeconds(0.15f);
			}
		}

		void CreaIconoVolador(Vector3 origen, Vector3 destino, string spriteName, IconoVolador.OnEndEvent evento)
		{
			// Each icon is a new copy of the HUD's template icon, parented under the object named
			// RootNGUI.
			IconoVolador iconoVolador = (GameObject.Instantiate(jugador.iconoVolador.gameObject) as GameObject).GetComponent<IconoVolador>();
			iconoVolador.transform.parent = GameObject.Find("RootNGUI").transform;
			iconoVolador.transform.position = origen;
			iconoVolador.Play(spriteName, destino, evento);
		}

		/// <summary>
		/// Called as each icon ends. It plays the pickup sound for the mine type, then adds an
		/// integer share of the collected total to the HUD. The icon whose end makes iconosAcabados
		/// equal totalIconos also adds the remainder. For example, 253 coins over 5 icons gives 50
		/// per icon, and the last one adds 53, so 253 arrive in total.
		/// </summary>
		void OnAnimacionRecogidaRecursosAcabada()
		{
			++iconosAcabados;

			switch (modelo.TipoMina) {
			case EdificioModelo.Mina.MONEDAS:
				zaltanix.util.AudioCollection._instance.Play("gold_get");
				break;
			case EdificioModelo.Mina.PIEDRAS:
				zaltanix.util.AudioCollection._instance.Play("rock_get");
				break;
			case EdificioModelo.Mina.VIDAS:
				zaltanix.util.AudioCollection._instance.Play("live_up");
				break;
			default:
				zaltanix.util.DebugExtra.ASSERT(false, "OnAnimacionRecogidaRecursosAcabada en EdificioVista no esta configurado para el tipo de mina " + modelo.TipoMina);
				break;
			}

			int recursosAAumentar = recursosRecogidosTotales / totalIconos;
			// Equality holds for a single call per burst, so the remainder is added once.
			if (iconosAcabados == totalIconos) {
				recursosAAumentar += recursosRecogidosTotales % totalIconos;
			}

			switch (modelo.TipoMina) {
			case EdificioModelo.Mina.MONEDAS:
				// These calls change only the displayed counters; the stored user values are read
				// again on the next JugadorVista.RefrescaAspecto.
				jugador.SumarMonedas(recursosAAumentar);
				break;
			case EdificioModelo.Mina.PIEDRAS:
				jugador.SumarPiedras(recursosAAumentar);
				break;
			case EdificioModelo.Mina.VIDAS:
				jugador.SumarVidas(recursosAAumentar);
				break;
			default:
				zaltanix.util.DebugExtra.ASSERT(false, "OnAnimacionRecogidaRecursosAcabada en EdificioVista no esta configurado para el tipo de mina " + modelo.TipoMina);
				break;
			}
		}
	}

	/// <summary>
	/// Resource HUD and main menu. It holds labels, progress bars, button tweens and references to
	/// the popups it checks for visibility.
	/// </summary>
	public class JugadorVista : zaltanix.util.MonoBehaviour
	{
		public WidgetDatosJugador datosJugador;

		public PopupAviso popupAviso;
		public PopupActualizacionRequerida popupActualizacionRequerida;
		public PopupRachaDiaria popupRachaDiaria;
		public MenuLogin menuLoginSimple;
		public MenuLogin menuLoginSoloAvatar;
		public PopupOfertaEspecial popupOfertaEspecial;
		public PopupConectarFacebook popupConectarFacebook;
		public PopupInvitarAmigosFacebook popupInvitarAmigosFacebook;
		public PopupValorarJuego popupValorarJuego;
		public PopupEnviarFeedback popupEnviarFeedback;
		public PopupGemasGratis popupGemasGratis;
		public BarraLateralChat barraChat;
		public EfectoSubirNivel efectoSubirNivel;

		public TweenScale tween;

		public UILabel textoMonedas;
		public UISlider barraProgresoMaximoMonedas;
		public UILabel textoMaximoMonedas;
		public UILabel textoPiedras;
		public UISlider barraProgresoMaximoPiedras;
		public UILabel textoMaximoPiedras;
		public UILabel textoMonedasPremium;
		public UILabel textoVidas;

		public TweenScale tweenBotonAjustes;
		public TweenScale tweenBotonChat;
		public TweenScale tweenBotonRanking;
		public TweenScale tweenBotonRegistroDefensa;
		public TweenScale tweenBotonMisiones;
		public GameObject oIconoNotificacionMision;
		public TweenScale tweenBotonLogros;
		public TweenScale tweenBotonRetos;
		public GameObject oIconoNotificacionesLogros;
		public UILabel textoNotificacionesLogros;
		public TweenScale tweenBotonArena;
		public UILabel textoBotonArena;
		public TweenScale tweenBotonCampanya;
		public UILabel textoBotonCampanya;
		public TweenScale tweenBotonSaquear;
		public UILabel textoBotonSaquear;
		public TweenScale tweenBotonSurvival;
		public UILabel textoBotonSurvival;
		public TweenScale tweenBotonTienda;
		public UILabel textoBotonTienda;
		public GameObject oBrilloBotonTienda;
		public TweenScale tweenBotonVideo;
		public TweenScale tweenBotonAltar;
		public UILabel textoBotonAltar;
		public UILabel textoRequerimientoNivelBotonSaquear;
		
		public UIWidget widgetBotonSaquear;
		
		public UIWidget botonesMenus;
		public UIWidget botonesModosJuego;

		public UIPlayTween playTweenTextoMaximoMonedas;
		public UIPlayTween playTweenTextoMaximoPiedras;
		public UIPlayTween playTweenTextoMaximoVidas;

		/// <summary>
		/// Template copied for every flying icon. The sprites below are the positions the icons fly
		/// to.
		/// </summary>
		public IconoVolador iconoVolador;
		public UISprite iconoMoneda;
		public UISprite iconoPiedra;
		public UISprite iconoMonedaPremium;
		public UISprite iconoVida;

		/// <summary>
		/// Scene popups found lazily in MostrandoPopup instead of assigned in the inspector.
		/// </summary>
		private PopupEdificio popupEdificio;
		private PopupEdificio popupEdificio2Especializaciones;
		private PopupEdificio popupEdificio3Especializaciones;
		private PopupCuartel popupCuartel;
		private PopupTemplo popupTemplo;
		private PopupUnidad popupUnidad;
		private PopupLaboratorio popupLaboratorio;
		private PopupArena popupArena;
		private PopupEdificioSimple popupEdificioSimple;
		private PopupLogros popupLogros;
		private PopupMision popupMision;
		private PopupRanking popupRanking;
		private PopupTiendaGeneral popupTiendaGeneral;
		private PopupTiendaGemas popupTiendaGemas;
		private PopupTiendaOro popupTiendaOro;
		private PopupTiendaPiedra popupTiendaPiedra;
		private PopupTiendaVidas popupTiendaVidas;
		private PopupEdificio popupCentroUrbano;
		private PopupOpciones popupOpciones;
		private PopupPagarGemas popupPagarGemas;
		private PopupEdificioSaqueos popupEdificioSaqueos;
		private PopupRegistroDefensa popupRegistroDefensa;
		private PopupAyudaEscudoSaqueos popupAyudaEscudoSaqueos;
		private PopupAltar popupAltar;

		/// <summary>
		/// On first access where an object named PopupEdificio exists, every scene popup is looked
		/// up by name and cached. The other names are looked up without checks. If PopupEdificio is
		/// absent, the scene popups count as closed and the lookup is tried again on the next
		/// access.
		/// </summary>
		public bool MostrandoPopup {
			get {
				if (popupEdificio == null) {
					GameObject objectPopupEdificio = GameObject.Find("PopupEdificio");
					if (objectPopupEdificio != null) {
						popupEdificio = objectPopupEdificio.GetComponent<PopupEdificio>();
						popupCuartel = GameObject.Find("PopupCuartel").GetComponent<PopupCuartel>();
						popupTemplo = GameObject.Find("PopupTemplo").GetComponent<PopupTemplo>();
						popupUnidad = GameObject.Find("PopupUnidad").GetComponent<PopupUnidad>();
						popupLaboratorio = GameObject.Find("PopupLaboratorio").GetComponent<PopupLaboratorio>();
						popupArena = GameObject.Find("PopupArena").GetComponent<PopupArena>();
						popupEdificioSimple = GameObject.Find("PopupEdificioSimple").GetComponent<PopupEdificioSimple>();
						popupLogros = GameObject.Find("PopupLogros").GetComponent<PopupLogros>();
						popupMision = GameObject.Find("PopupMision").GetComponent<PopupMision>();
						popupTiendaGeneral = GameObject.Find("PopupTiendaGeneral").GetComponent<PopupTiendaGeneral>();
						popupTiendaGemas = GameObject.Find("PopupTiendaGemas").GetComponent<PopupTiendaGemas>();
						popupTiendaOro = GameObject.Find("PopupTiendaOro").GetComponent<PopupTiendaOro>();
						popupTiendaPiedra = GameObject.Find("PopupTiendaPiedra").GetComponent<PopupTiendaPiedra>();
						popupTiendaVidas = GameObject.Find("PopupTiendaVidas").GetComponent<PopupTiendaVidas>();
						popupRanking = GameObject.Find("PopupRanking").GetComponent<PopupRanking>();
						popupCentroUrbano = GameObject.Find("PopupCentroUrbano").GetComponent<PopupEdificio>();
						popupEdificio2Especializaciones = GameObject.Find("PopupEdificio2Especializaciones").GetComponent<PopupEdificio>();
						popupEdificio3Especializaciones = GameObject.Find("PopupEdificio3Especializaciones").GetComponent<PopupEdificio>();
						popupOpciones = GameObject.Find("PopupOpciones").GetComponent<PopupOpciones>();
						popupPagarGemas = GameObject.Find("PopupPagarGemas").GetComponent<PopupPagarGemas>();
						popupEdificioSaqueos = GameObject.Find("PopupEdificioSaqueos").GetComponent<PopupEdificioSaqueos>();
						popupRegistroDefensa = GameObject.Find("PopupRegistroDefensa").GetComponent<PopupRegistroDefensa>();
						popupAyudaEscudoSaqueos = GameObject.Find("PopupAyudaEscudoSaqueos").GetComponent<PopupAyudaEscudoSaqueos>();
						popupAltar = GameObject.Find("PopupAltar").GetComponent<PopupAltar>();
					}
				}
				
				// Scene popups are included only once the cache is filled.
				bool hayAlgunPopup = false;
				if (popupEdificio != null) {
					hayAlgunPopup = popupEdificio.EstaMostrandose || popupCuartel.EstaMostrandose || popupTemplo.EstaMostrandose || popupUnidad.EstaMostrandose || popupLaboratorio.EstaMostrandose || popupArena.EstaMostrandose || popupEdificioSimple.EstaMostrandose ||
						popupLogros.EstaMostrandose || popupMision.EstaMostrandose || popupTiendaGeneral.EstaMostrandose || popupTiendaGemas.EstaMostrandose || popupTiendaOro.EstaMostrandose || popupTiendaPiedra.EstaMostrandose || popupTiendaVidas.EstaMostrandose || popupRanking.EstaMostrandose ||
						popupCentroUrbano.EstaMostrandose || popupEdificio2Especializaciones.EstaMostrandose || popupEdificio3Especializaciones.EstaMostrandose || popupOpciones.EstaMostrandose || popupPagarGemas.EstaMostrandose || popupEdificioSaqueos.EstaMostrandose ||
						popupRegistroDefensa.EstaMostrandose || popupAyudaEscudoSaqueos.EstaMostrandose || popupAltar.EstaMostrandose;
				}
				
				// A loading screen in any state other than ABIERTO counts as an open popup.
				return hayAlgunPopup || popupAviso.EstaMostrandose || barraChat.EstaMostrandose || popupActualizacionRequerida.EstaMostrandose || WidgetCargando.GetInstance().EstadoActual != WidgetCargando.Estado.ABIERTO || popupRachaDiaria.EstaMostrandose || 
						menuLoginSoloAvatar.EstaMostrandose || menuLoginSimple.EstaMostrandose || popupOfertaEspecial.EstaMostrandose || popupConectarFacebook.EstaMostrandose || popupInvitarAmigosFacebook.EstaMostrandose || popupValorarJuego.EstaMostrandose ||
					popupEnviarFeedback.EstaMostrandose || popupGemasGratis.EstaMostrandose;
			}
		}

		/// <summary>
		/// Stores the designed scale as the tween target, then shrinks to the tween's start so
		/// MostrarRecursos can grow the panel in. Every button starts at its tween's from scale.
		/// Only Tienda and Altar take their target scale from the current one, while the rest keep
		/// their configured target.
		/// </summary>
		void Start()
		{
			tween.to = this.transform.localScale;
			this.transform.localScale = tween.from;

			// Moves both anchors by the same amount, which shifts the widget without changing its
			// width. Width 400 at scale 0.8 gives 200 × 0.2 = 40, moving it 40 pixels left. The
			// int cast truncates fractions, and a scale above 1 gives a negative offset that moves
			// it right.
			int xOffset = (int) ((botonesModosJuego.width / 2) * (1 - botonesModosJuego.transform.localScale.x));
			botonesModosJuego.rightAnchor.absolute = botonesModosJuego.rightAnchor.absolute - xOffset;
			botonesModosJuego.leftAnchor.absolute = botonesModosJuego.leftAnchor.absolute - xOffset;
			
			tweenBotonAjustes.cachedTransform.localScale = tweenBotonAjustes.from;
			tweenBotonChat.cachedTransform.localScale = tweenBotonChat.from;
			tweenBotonRanking.cachedTransform.localScale = tweenBotonRanking.from;
			tweenBotonRegistroDefensa.cachedTransform.localScale = tweenBotonRegistroDefensa.from;
			tweenBotonMisiones.cachedTransform.localScale = tweenBotonMisiones.from;
			tweenBotonLogros.cachedTransform.localScale = tweenBotonLogros.from;
			tweenBotonRetos.cachedTransform.localScale = tweenBotonRetos.from;
			tweenBotonArena.cachedTransform.localScale = tweenBotonArena.from;
			tweenBotonCampanya.cachedTransform.localScale = tweenBotonCampanya.from;
			tweenBotonSaquear.cachedTransform.localScale = tweenBotonSaquear.from;
			tweenBotonSurvival.cachedTransform.localScale = tweenBotonSurvival.from;
			tweenBotonTienda.to = tweenBotonTienda.cachedTransform.localScale;
			tweenBotonTienda.cachedTransform.localScale = tweenBotonTienda.from;
			tweenBotonAltar.to = tweenBotonAltar.cachedTransform.localScale;
			tweenBotonAltar.cachedTransform.localScale = tweenBotonAltar.from;
			tweenBotonVideo.cachedTransform.localScale = tweenBotonVideo.from;
			textoBotonArena.text = Language.Get("GS_ARENA_BUTTON", "GESTION");
			textoBotonCampanya.text = Language.Get("GS_CAMPAIGN_BUTTON", "GESTION");
			textoBotonSaquear.text = Language.Get("GS_PLUNDER_BUTTON", "GESTION");
			textoBotonSurvival.text = Language.Get("GS_SURVIVAL_BUTTON", "GESTION");
			textoBotonTienda.text = Language.Get("GS_STORE_BUTTON", "GESTION");
			textoBotonAltar.text = Language.Get("GS_ALTAR_BUTTON", "GESTION");
			// The first city-level requirement of store entry 20 is formatted into the label. The
			// same value decides in RefrescaAspecto whether the plunder button is dimmed.
			textoRequerimientoNivelBotonSaquear.text = string.Format(Language.Get("GS_REQUIRES_LEVEL", "GESTION"), zaltanix.osiris.almacen.AlmacenEdificios._GetEdificio(20).RequisitoNivelCiudad[0]);
		}

		/// <summary>
		/// Refreshes before tweening so the panel grows in with current values.
		/// </summary>
		public void MostrarRecursos()
		{
			RefrescaAspecto();
			tween.PlayForward();
			datosJugador.Activar();
		}

		public void MostrarBotonAjustes()
		{
			tweenBotonAjustes.PlayForward();
		}

		public void MostrarBotonChat()
		{
			tweenBotonChat.PlayForward();
		}
		
		public void MostrarBotonRanking()
		{
			tweenBotonRanking.PlayForward();
		}

		public void MostrarBotonRegistroDefensa()
		{
			tweenBotonRegistroDefensa.PlayForward();
		}
		
		public void MostrarBotonMisiones()
		{
			tweenBotonMisiones.PlayForward();
		}
		
		public void MostrarBotonLogros()
		{
			tweenBotonLogros.PlayForward();
		}
		
		public void MostrarBotonRetos()
		{
			tweenBotonRetos.PlayForward();
		}

		public void MostrarBotonArena()
		{
			tweenBotonArena.PlayForward();
		}

		public void MostrarBotonCampanya()
		{
			tweenBotonCampanya.PlayForward();
		}

		public void MostrarBotonSaquear()
		{
			tweenBotonSaquear.PlayForward();
		}

		/// <summary>
		/// The store glow is turned on only when no popup and no tutorial is showing.
		/// OnPopupMostrado turns it off, and OnPopupOcultado checks again.
		/// </summary>
		public void MostrarBotonTienda()
		{
			tweenBotonTienda.PlayForward();
			if (!MostrandoPopup && !TutorialControlador.Instance.EstaMostrandose) {
				oBrilloBotonTienda.SetActive(true);
			}
		}

		public void MostrarBotonAltar()
		{
			tweenBotonAltar.PlayForward();
		}

		public void MostrarBotonVideo()
		{
			tweenBotonVideo.PlayForward();
		}

		public void OcultarRecursos()
		{
			tween.PlayReverse();
			datosJugador.Desactivar();
		}

		/// <summary>
		/// Returns a format string whose {0} is filled with the maximum amount in RefrescaAspecto.
		/// </summary>
		public string GetTextoMax()
		{
			return Language.Get("GS_MAX_AMOUNT", "GESTION");
		}

		/// <summary>
		/// A maximum of zero or less gives a full bar. Otherwise it is a plain ratio, for example
		/// 300 of 1000 gives 0.3, and amounts above the maximum give values over 1.
		/// </summary>
		public float CalcularPorcentajeMaximo(int cantidad, int maximo)
		{
			return maximo > 0 ? (float)cantidad / maximo : 1.0f;
		}

		/// <summary>
		/// Rewrites every counter, maximum label and bar from Usuario and updates the mission and
		/// achievement notifications and the player card. It then redraws storage buildings so
		/// their full overlays match, and dims the plunder button below the required level.
		/// </summary>
		public void RefrescaAspecto()
		{
			string textoMax = GetTextoMax();

			int monedas = Usuario.GetInstance().Monedas;
			textoMonedas.text = monedas.ToString();
			int maximoMonedas = Usuario.GetInstance().MaximoMonedas;
			textoMaximoMonedas.text = string.Format(textoMax, maximoMonedas.ToString());
			barraProgresoMaximoMonedas.value = CalcularPorcentajeMaximo(monedas, maximoMonedas);

			int piedras = Usuario.GetInstance().Piedras;
			textoPiedras.text = piedras.ToString();
			int maximoPiedras = Usuario.GetInstance().MaximoPiedras;
			textoMaximoPiedras.text = string.Format(textoMax, maximoPiedras.ToString());
			barraProgresoMaximoPiedras.value = CalcularPorcentajeMaximo(piedras, maximoPiedras);

			textoMonedasPremium.text = Usuario.GetInstance().MonedasPremium.ToString();
			textoVidas.text = Usuario.GetInstance().Vidas.ToString();

			// The mission badge is shown while any mission is ready to be claimed.
			oIconoNotificacionMision.SetActive(zaltanix.osiris.estadisticas.Misiones.HayMisionPorCobrar());

			int logrosPorCobrar = zaltanix.osiris.estadisticas.Logros.GetInstance().CalcularLogrosPorCobrar();
			// The badge count is written only when it is positive. At zero the badge is hidden and
			// its old text left unchanged.
			if (logrosPorCobrar > 0) {
				textoNotificacionesLogros.text = logrosPorCobrar.ToString();
				oIconoNotificacionesLogros.SetActive(true);
			} else {
				oIconoNotificacionesLogros.SetActive(false);
			}

			datosJugador.SetAvatar(Usuario.GetInstance().Skin);
			datosJugador.SetNombre(Usuario.GetInstance().Nick);
			datosJugador.SetNivelCiudad(Usuario.GetInstance().Nivel);
			datosJugador.SetElo(Usuario.GetInstance().Elo);
			
			// Selects the same buildings that EdificioVista.RefrescaAspecto treats as storage, so
			// only those views are redrawn.
			foreach (EdificioControlador edificio in EdificioControlador.Edificios) {
				if (edificio != null && edificio.modelo != null) {
					if (edificio.modelo.MaximoMonedaTier != null || edificio.modelo.MaximoPiedrasTier != null) {
						edificio.vista.RefrescaAspecto();
					}
				}
			}

			if (Usuario.GetInstance().Nivel >= zaltanix.osiris.almacen.AlmacenEdificios._GetEdificio(20).RequisitoNivelCiudad[0]) {
				widgetBotonSaquear.alpha = 1;
				textoRequerimientoNivelBotonSaquear.cachedGameObject.SetActive(false);
			} else {
				// Below the required level the button is drawn at 60% opacity and the requirement
				// label appears.
				widgetBotonSaquear.alpha = 0.6f;
				textoRequerimientoNivelBotonSaquear.cachedGameObject.SetActive(true);
			}
		}

		public void AnimarMaximoMonedasAlcanzado()
		{
			playTweenTextoMaximoMonedas.Play(true);
		}

		public void AnimarMaximoPiedrasAlcanzado()
		{
			playTweenTextoMaximoPiedras.Play(true);
		}

		public void AnimarMaximoVidasAlcanzado()
		{
			playTweenTextoMaximoVidas.Play(true);
		}

		/// <summary>
		/// Any popup hides the store glow. OnPopupOcultado restores it only when nothing else is
		/// still showing.
		/// </summary>
		public void OnPopupMostrado()
		{
			oBrilloBotonTienda.SetActive(false);
		}

		public void OnPopupOcultado()
		{
			if (!MostrandoPopup && !TutorialControlador.Instance.EstaMostrandose) {
				oBrilloBotonTienda.SetActive(true);
			}
		}

		public void AnimarSubidaNivelCiudad()
		{
			efectoSubirNivel.Activar(Usuario.GetInstance().Nivel);
		}

		/// <summary>
		/// Adds to the number currently shown, so the label must hold a plain integer, as
		/// RefrescaAspecto writes it; int.Parse throws otherwise. The bar is recomputed against the
		/// user's coin maximum.
		/// </summary>
		public void SumarMonedas(int monedas)
		{
			int monedasTotales = int.Parse(textoMonedas.text) + monedas;
			textoMonedas.text = monedasTotales.ToString();
			barraProgresoMaximoMonedas.value = CalcularPorcentajeMaximo(monedasTotales, Usuario.GetInstance().MaximoMonedas);
		}

		/// <summary>
		/// Same as SumarMonedas but for stones and their bar.
		/// </summary>
		public void SumarPiedras(int piedras)
		{
			int piedrasTotales = int.Parse(textoPiedras.text) + piedras;
			textoPiedras.text = piedrasTotales.ToString();
			barraProgresoMaximoPiedras.value = CalcularPorcentajeMaximo(piedrasTotales, Usuario.GetInstance().MaximoPiedras);
		}

		/// <summary>
		/// Premium currency and lives have no bar, so only the label is updated.
		/// </summary>
		public void SumarMonedasPremium(int monedasPremium)
		{
			int monedasPremiumTotales = int.Parse(textoMonedasPremium.text) + monedasPremium;
			textoMonedasPremium.text = monedasPremiumTotales.ToString();
		}

		public void SumarVidas(int vidas)
		{
			int vidasTotales = int.Parse(textoVidas.text) + vidas;
			textoVidas.text = vidasTotales.ToString();
		}
	}
}
