/*
 * Popup for a unit or spell upgrade in a building: Activar stores the building, gives the upgrade
 * model to the MejoraControlador and calls RefrescaAspecto. RefrescaAspecto shows the general data
 * and portrait, then, from the upgrade's tier, price table and the research state, enables one of
 * these: the upgrade button, the in-progress countdown, the pay-only widget, or an explanation of
 * why the upgrade is blocked. The action methods pass the player's choice to the
 * MejoraControlador, with a confirmation step before a cancel. Closing plays the tween in reverse,
 * and OnPopupTweenFinished clears the shown state once the click blocker is inactive.
 */
using UnityEngine;
using System;
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
	public class PopupUnidad : zaltanix.util.MonoBehaviour {
		#region atributos
		
		public GameObject oContenedor;
		public TweenPosition tween;
		public WidgetDatosGenerales datosGenerales;
		public UISprite edificioActual;
		public WidgetCaracteristicas caracteristicas;
		public WidgetMejorar mejorar;
		public WidgetEnConstruccion enConstruccion;
		public WidgetMejorarPagando mejorarPagando;
		public WidgetExplicacionRequisitoMejorar explicacionRequisitoMejorar;
		public PopupConfirmacion confirmacion;
		public UIWidget bloqueoClicks;
		public UILabel tituloMejorar;
		
		private EdificioControlador edificio;
		public EdificioControlador Edificio
		{
			get
			{
				return edificio;
			}
		}
		
		public MejoraControlador mejora;
		
		private bool estaMostrandose = false;
		public bool EstaMostrandose
		{
			get
			{
				return estaMostrandose;
			}
		}
		
		private UIPanel panel;
		#endregion
		
		#region monobehaviour
		// Use this for initialization
		void Start () {
			tituloMejorar.text = Language.Get("GS_TRAINING", "GESTION");
			
			panel = GetComponent<UIPanel>();
			panel.enabled = false;
			oContenedor.SetActive(false);
		}
		
		/// <summary>
		/// The caller must pass a building with a model; RefrescaAspecto reads it.
		/// </summary>
		public void Activar(EdificioControlador edificioControlador, MejoraModelo mejoraModelo)
		{
			estaMostrandose = true;
			panel.enabled = true;
			
			if(bloqueoClicks.bottomAnchor.target == null )
			{
				Transform valor = GameObject.Find("RootNGUI").transform;
				
				bloqueoClicks.bottomAnchor.target = valor;
				bloqueoClicks.topAnchor.target = valor;
				bloqueoClicks.leftAnchor.target = valor;
				bloqueoClicks.rightAnchor.target = valor;
			}
			
			bloqueoClicks.cachedGameObject.SetActive(true);
			oContenedor.SetActive(true);
			
			GestionBotonAtras.Instance.Apilar(Desactivar);
			
			edificio = edificioControlador;
			
			// The model must be set on mejora before RefrescaAspecto, which reads mejora.modelo.
			mejora.setModelo(mejoraModelo, edificioControlador);
			
			tween.PlayForward();
			
			RefrescaAspecto();
		}
		
		public void RefrescaAspecto()
		{
			if(edificio == null)
			{
				return;
			}

			MejoraModelo modeloMejora = mejora.modelo;

			// Building Id 8 routes to ActivarUnidad and Id 10 to ActivarHechizo; any other Id
			// fails an assertion.
			switch(edificio.modelo.Id)
			{
			case 8:
				datosGenerales.ActivarUnidad(modeloMejora);
				break;
			case 10:
				datosGenerales.ActivarHechizo(modeloMejora);
				break;
			default:
				DebugExtra.ASSERT(false, "PopupUnidad no está configurado para las mejoras de ese edificio");
				break;
			}


			// The tier is raised to at least 1, so name "X" at tier 0 gives "portrait_x_nivel_1".
			edificioActual.spriteName = "portrait_" + modeloMejora.Nombre.ToLower() + "_nivel_"  + Mathf.Max(modeloMejora.tier, 1);
			
			PETICION_MEJORA_TIPO tipoMejora = (PETICION_MEJORA_TIPO)AlmacenEdificios._GetPeticionMejoraTipo(edificio.modelo.Id);
			MejoraModelo modeloMejoraEmEjecucionParaTipo = AlmacenMejoras._GetMejoraEnProceso(tipoMejora);
			
			// Price of the next tier, or -1 when the tier is past the table, e.g. a table of 3
			// entries at tier 3 gives -1.
			int costeMejoraEnMonedasPremium = modeloMejora.MonedasSubirTier.Length > modeloMejora.tier ? modeloMejora.MonedasSubirTier[modeloMejora.tier] : -1;

			string spriteName = "icono_moneda";
			// Three cases: tier at or past the table end shows the maximum-tier text; a price of
			// zero or more goes through the research checks; a negative price shows only the pay
			// widget.
			if(modeloMejora.tier >=  modeloMejora.MonedasSubirTier.Length)
			{
				mejorar.Desactivar();
				enConstruccion.Desactivar();
				mejorarPagando.Desactivar();

				string explicacion = Language.Get("GS_MAXIMUM_TIER_EXPLANATION", "GESTION");
				explicacionRequisitoMejorar.Activar(explicacion, costeMejoraEnMonedasPremium, spriteName);
			}
			else if(modeloMejora.MonedasSubirTier[modeloMejora.tier] >= 0)
			{
				if(modeloMejora.EnDesarrollo)
				{
					enConstruccion.ActivarMejora(modeloMejora, Cancelar, Pagar, Desactivar, true);
					mejorar.Desactivar();
					explicacionRequisitoMejorar.Desactivar();
				}
				else
				{
					// The checks run in order and only the first failing one shows its text:
					// building tier too low, building under construction, another research of the
					// same request type running, or 3 or more researches in development.
					// RequisitoTierEdificio needs an entry at the current tier.
					if(edificio.modelo.tier < mejora.modelo.RequisitoTierEdificio[mejora.modelo.tier])
					{
						string explicacion = string.Format(Language.Get("GS_BUILDING_REQUISITE_EXPLANATION", "GESTION"), mejora.modelo.RequisitoTierEdificio[mejora.modelo.tier]);

						explicacionRequisitoMejorar.Activar(explicacion, costeMejoraEnMonedasPremium, spriteName);

						mejorar.Desactivar();
					}
					else if(edificio.modelo.EnDesarrollo)
					{
						string explicacion = Language.Get("GS_BUILDING_IN_CONSTRUCTION_EXPLANATION", "GESTION");

						explicacionRequisitoMejorar.Activar(explicacion, costeMejoraEnMonedasPremium, spriteName);

						mejorar.Desactivar();
					}
					else if(modeloMejoraEmEjecucionParaTipo != null && modeloMejoraEmEjecucionParaTipo != mejora.modelo)
					{
						string explicacion = Language.Get("GS_ONGOING_RESEARCH_EXPLANATION", "GESTION");

						explicacionRequisitoMejorar.Activar(explicacion, costeMejoraEnMonedasPremium, spriteName);
						
						mejorar.Desactivar();
					}
					else if(AlmacenMejoras._GetNumeroMejorasEnDesarrollo() >= 3)
					{
						string explicacion = string.Format(Language.Get("GS_MAXIMUM_RESEARCHES_IN_PROGRESS_EXPLANATION", "GESTION"), 3);

						explicacionRequisitoMejorar.Activar(explicacion, costeMejoraEnMonedasPremium, spriteName);
						
						mejorar.Desactivar();
					}
					else
					{
						explicacionRequisitoMejorar.Desactivar();

						mejorar.ActivarMejora(modeloMejora, Construir);
					}

					// Only an upgrade already in development keeps the countdown widget.
					enConstruccion.Desactivar();
				}
				
				mejorarPagando.Desactivar();
				
				
			}
			else
			{
				mejorar.Desactivar();
				enConstruccion.Desactivar();
				mejorarPagando.ActivarMejora(modeloMejora, Pagar);
				
				explicacionRequisitoMejorar.Desactivar();
			}
			
			caracteristicas.ActivarMejora(modeloMejora);
		}
		
		private void Desactivar()
		{
			// When the tutorial is on this upgrade, closing moves it on if its close button is
			// enabled, or steps it back if its upgrade button is enabled.
			if(TutorialControlador.Instance.EstaMostrandose == true &&
			   TutorialControlador.Instance.IdUnidadTutorial == mejora.modelo.Id)
			{
				if(TutorialControlador.Instance.BotonCerrarHabilitado)
				{
					TutorialControlador.Instance.Continuar();
				}
				else if(TutorialControlador.Instance.BotonMejorarHabilitado)
				{
					TutorialControlador.Instance.Retroceder();
				}
			}
			
			enConstruccion.PararCuentaAtras();
			mejorar.PararAnimacion();
			// Hiding the blocker lets OnPopupTweenFinished turn off the panel once the reverse
			// tween ends.
			bloqueoClicks.cachedGameObject.SetActive(false);
			tween.PlayReverse();
		}
		
		#region Acciones
		
		public void Construir()
		{
			mejora.IniciarSubidaTier();
		}
		
		public void Cancelar()
		{
			string tituloPopup = Language.Get("GS_CANCEL_UPGRADE_CONFIRMATION_TITLE", "GESTION");
			// The building title fills the first slot while a literal {0} is left in the text for
			// the confirmation popup, which also gets the start date and the duration of the
			// current tier.
			string desripPopup = string.Format(Language.Get("GS_CANCEL_UPGRADE_CONFIRMATION_EXPLANATION", "GESTION"), datosGenerales.titulo.text, "{0}");
			float duracionMejora = mejora.modelo.TiempoSubirTier[mejora.modelo.tier];
			confirmacion.Activar(tituloPopup, desripPopup, DoCancelar, null, mejora.modelo.fechaInicioDesarrollo, duracionMejora);
		}
		
		
		private void DoCancelar()
		{
			mejora.CancelarSubidaTier();
		}
		
		public void Pagar()
		{
			mejora.Pagar(true);
		}
		
		
		private void Cerrar()
		{
			Debug.Log("Cerrar");
			
			// Removes the back-button entry pushed by Activar before closing.
			GestionBotonAtras.Instance.Desapilar();
			
			Desactivar();
		}
		
		#endregion

		/// <summary>
		/// Closes without touching the back-button stack.
		/// </summary>
		public void CerrarEnTutorial()
		{
			Desactivar();
		}
		
		public void OnPopupTweenFinished()
		{
			if(!bloqueoClicks.cachedGameObject.activeSelf)
			{
				// Unlike the shop popup, the shown state is cleared here, only after the closing
				// tween, not in Desactivar.
				estaMostrandose = false;
				panel.enabled = false;
				oContenedor.SetActive(false);
			}
		}

		#endregion
	}
}
