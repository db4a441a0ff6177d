/*
 * Shows the current mission's objectives and rewards and lets the player claim them. MostrarMision
 * opens the popup through Activar unless it is already open or the tutorial is running. Activar
 * blocks clicks and camera panning, pushes Desactivar onto the back-button stack, fills the view
 * through RefrescarAspecto and slides it in. Desactivar reverses this, and OnPopupTweenFinished
 * hides the panel once the slide-out ends. Cobrar either grants the rewards or, when they cannot
 * be taken, animates the button and the capped resource counters.
 */
using UnityEngine;

namespace zaltanix.osiris.gestion
{
	public class PopupMision : zaltanix.util.MonoBehaviour
	{
		public GameObject oContenedor;
		public TweenPosition tween;
		public UILabel titulo;
		public UILabel textoDescripcion;
		public UIWidget bloqueoClicks;
		public UILabel[] textosObjetivos;
		public GameObject[] oTicksObjectivos;
		public UILabel[] textosRecompensas;
		public UISprite[] iconosRecompensas;
		public UILabel textoMisionCobrada;
		public TweenAlpha tweenAlphaTextoMisionCobrada;
		public UILabel tituloRecompensa;
		public TweenAlpha tweenAlphaContenedorMision;
		public TweenPosition tweenPositionBotonCobrar;
		public TweenColor tweenColorMarcoBotonCobrar;
		public TweenColor tweenColorTextoBotonCobrar;
		public TweenScale tweenScaleBotonCobrar;
		public UILabel textoBotonCobrar;
		
		private bool estaMostrandose = false;
		private UIPanel panel;
		private zaltanix.util.CamaraMovimiento camaraMovimiento;
		private JugadorControlador jugador;
		
		public bool EstaMostrandose
		{
			get { return estaMostrandose; }
		}
		
		void Start()
		{
			titulo.text = Language.Get("GS_MISSION_POPUP_TITLE", "GESTION");
			textoDescripcion.text = Language.Get("GS_MISSION_POPUP_DESCRIPTION", "GESTION");
			textoMisionCobrada.text = Language.Get("GS_NO_MISSION_CURRENTLY", "GESTION");
			tituloRecompensa.text = Language.Get("GS_REWARD", "GESTION");
			textoBotonCobrar.text = Language.Get("GS_CLAIM", "GESTION");
			
			panel = GetComponent<UIPanel>();
			panel.enabled = false;
			oContenedor.SetActive(false);
			// The claim button starts at its tween's from scale and stays there until
			// RefrescarAspecto plays it for a claimable mission.
			tweenScaleBotonCobrar.cachedTransform.localScale = tweenScaleBotonCobrar.from;
			textoMisionCobrada.alpha =  0;
		}
		
		public void Activar()
		{
			estaMostrandose = true;
			panel.enabled = true;
			if (bloqueoClicks.bottomAnchor.target == null)
			{
				Transform aTransform = GameObject.Find("RootNGUI").transform;
				bloqueoClicks.bottomAnchor.target = aTransform;
				bloqueoClicks.topAnchor.target = aTransform;
				bloqueoClicks.leftAnchor.target = aTransform;
				bloqueoClicks.rightAnchor.target = aTransform;
			}
			bloqueoClicks.cachedGameObject.SetActive(true);
			
			oContenedor.SetActive(true);
			GestionBotonAtras.Instance.Apilar(Desactivar);
			if (jugador == null)
			{
				jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
				camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<zaltanix.util.CamaraMovimiento>();
			}
			jugador.vista.OnPopupMostrado();
			
			camaraMovimiento.SendMessage("OnDisable");
			
			RefrescarAspecto();
			
			tween.PlayForward();
		}
		
		public void RefrescarAspecto()
		{
			// Mission state is updated before the current mission is read, so the view reflects
			// progress made since the popup last opened.
			zaltanix.osiris.estadisticas.Misiones.ActualizarMisiones();
			zaltanix.osiris.estadisticas.Mision mision = zaltanix.osiris.estadisticas.Misiones.GetInstance().GetMisionActual();
			if (mision != null)
			{
				int totalObjectivos = mision.GetNumeroObjectivos();
				// One row is filled per objective. textosObjetivos and oTicksObjectivos need at
				// least GetNumeroObjectivos entries, or indexing throws.
				for (int i = 0; i < totalObjectivos; i++)
				{
					textosObjetivos[i].text = mision.GetTextoObjetivo(i);
					textosObjetivos[i].cachedGameObject.SetActive(true);
					oTicksObjectivos[i].SetActive(mision.GetObjetivoCompletado(i));
				}
				// Rows past the objective count are hidden, clearing leftovers from a mission that
				// had more objectives.
				for (int i = totalObjectivos; i < textosObjetivos.Length; i++)
				{
					textosObjetivos[i].cachedGameObject.SetActive(false);
					oTicksObjectivos[i].SetActive(false);
				}
				
				// Rewards are packed into the first free slots in the order gold, stone, lives.
				// For example, gold 0, stone 50 and lives 2 put stone in slot 0 and lives in slot
				// 1, and hide slot 2 onward.
				int indiceRecompensa = 0;
				if (mision.RecompensaOro > 0)
				{
					textosRecompensas[indiceRecompensa].text = mision.RecompensaOro.ToString();
					textosRecompensas[indiceRecompensa].cachedGameObject.SetActive(true);
					iconosRecompensas[indiceRecompensa].spriteName = "icono_moneda";
					iconosRecompensas[indiceRecompensa].cachedGameObject.SetActive(true);
					indiceRecompensa++;
				}
				if (mision.RecompensaPiedra > 0)
				{
					textosRecompensas[indiceRecompensa].text = mision.RecompensaPiedra.ToString();
					textosRecompensas[indiceRecompensa].cachedGameObject.SetActive(true);
					iconosRecompensas[indiceRecompensa].spriteName = "icono_piedra";
					iconosRecompensas[indiceRecompensa].cachedGameObject.SetActive(true);
					indiceRecompensa++;
				}
				if (mision.RecompensaVidas > 0)
				{
					textosRecompensas[indiceRecompensa].text = mision.RecompensaVidas.ToString();
					textosRecompensas[indiceRecompensa].cachedGameObject.SetActive(true);
					iconosRecompensas[indiceRecompensa].spriteName = "icono_corazon";
					iconosRecompensas[indiceRecompensa].cachedGameObject.SetActive(true);
					indiceRecompensa++;
				}
				for (int i = indiceRecompensa; i < textosRecompensas.Length; i++)
				{
					textosRecompensas[i].cachedGameObject.SetActive(false);
					iconosRecompensas[i].cachedGameObject.SetActive(false);
				}
			}
			else
			{
				Debug.Log("NO HAY MISION ACTUALMENTE");
			}
			
			if (zaltanix.osiris.estadisticas.Misiones.HayMisionPorCobrar())
			{
				tweenScaleBotonCobrar.ResetToBeginning();
				tweenScaleBotonCobrar.PlayForward();	
			}

			// For a claimed mission, the notice fades in and the mission block is hidden at once.
			// Otherwise the notice is hidden and the block fades in.
			if (zaltanix.osiris.estadisticas.Misiones.MisionCobrada())
			{
				tweenAlphaTextoMisionCobrada.ResetToBeginning();
				tweenAlphaTextoMisionCobrada.PlayForward();
				tweenAlphaContenedorMision.GetComponent<UIWidget>().alpha = 0;
			}
			else
			{
				textoMisionCobrada.alpha = 0;
				tweenAlphaContenedorMision.ResetToBeginning();
				tweenAlphaContenedorMision.PlayForward();
			}
		}
		
		private void Desactivar()
		{
			// The blocker is switched off before the reverse slide. OnPopupTweenFinished relies on
			// that to tell the slide-out from the slide-in.
			bloqueoClicks.cachedGameObject.SetActive(false);
			tween.PlayReverse();
			estaMostrandose = false;
			jugador.vista.OnPopupOcultado();
			if (!jugador.vista.MostrandoPopup)
			{
				camaraMovimiento.SendMessage("OnEnable");
			}
		}
		
		public void MostrarMision()
		{
			Debug.Log("MostrarMision");
			// Nothing happens while the popup is open. During the tutorial it never opens, and the
			// call only advances the tutorial when the missions button is the indicated step.
			if (estaMostrandose) { return; }
			if (TutorialControlador.Instance.EstaMostrandose)
			{
				if (TutorialControlador.Instance.BotonMisionesIndicado)
				{
					TutorialControlador.Instance.Continuar();
				}
				return;	
			}
			Activar();
		}
		
		public void Cobrar()
		{
			Debug.Log("Cobrar");
			// If the mission cannot be claimed, the button shakes and flashes. Each resource whose
			// claim is blocked also plays its maximum-reached cue, and several cues can play
			// together.
			if (!zaltanix.osiris.estadisticas.Misiones.PuedeCobrarMision())
			{
				tweenPositionBotonCobrar.ResetToBeginning();
				tweenPositionBotonCobrar.PlayForward();
				
				tweenColorMarcoBotonCobrar.ResetToBeginning();
				tweenColorMarcoBotonCobrar.PlayForward();
				
				if (!zaltanix.osiris.estadisticas.Misiones.PuedeCobrarOroMision())
				{
					jugador.vista.AnimarMaximoMonedasAlcanzado();
				}
				if (!zaltanix.osiris.estadisticas.Misiones.PuedeCobrarPiedrasMision())
				{
					jugador.vista.AnimarMaximoPiedrasAlcanzado();
				}
				if (!zaltanix.osiris.estadisticas.Misiones.PuedeCobrarVidasMision())
				{
					jugador.vista.AnimarMaximoVidasAlcanzado();
				}
				
				zaltanix.util.AudioCollection._instance.Play("gui_error");
			}
			else
			{
				// On a successful claim the rewards are granted and the resource bar refreshed.
				// The button then shrinks back, and the mission block fades out behind the claimed
				// notice.
				zaltanix.osiris.estadisticas.Misiones.GetInstance().CobrarLogros();
				jugador.vista.RefrescaAspecto();
				
				tweenScaleBotonCobrar.PlayReverse();
				tweenAlphaTextoMisionCobrada.ResetToBeginning();
				tweenAlphaTextoMisionCobrada.PlayForward();
				tweenAlphaContenedorMision.PlayReverse();

				zaltanix.util.AudioCollection._instance.Play("gold_get");
			}
		}
		
		private void Cerrar()
		{
			Debug.Log("Cerrar");
			GestionBotonAtras.Instance.Desapilar();
			Desactivar();
		}
		
		public void OnPopupTweenFinished()
		{
			// Only when the blocker is already inactive, as Desactivar leaves it, are the panel
			// and container hidden.
			if (!this.bloqueoClicks.cachedGameObject.activeSelf) //Cerrándose
			{
				panel.enabled = false;
				oContenedor.SetActive(false);
				
			}
		}

	}
}
