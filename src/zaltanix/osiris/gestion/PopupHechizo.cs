using zaltanix.osiris.almacen;
using zaltanix.util;
using UnityEngine;


namespace zaltanix.osiris.gestion
{
    /// <summary>
    /// Shows a floating detail popup for one spell upgrade, anchored to a target Transform in the
    /// UI. Activar anchors the popup, registers Desactivar on the back-button stack, binds the
    /// MejoraControlador and calls RefrescaAspecto. RefrescaAspecto picks exactly one of three
    /// widgets: upgrade button, in-progress countdown, or requirement explanation. It also places
    /// the box above or below the target. Desactivar plays the scale tween in reverse, and
    /// OnPopupTweenFinished finally disables the panel once the reverse ends. Cancelar, Pagar and
    /// Construir forward actions from those widgets to the MejoraControlador.
    /// </summary>
    public class PopupHechizo : zaltanix.util.MonoBehaviour
    {
        public GameObject oContenedor;
        public TweenScale tween;
        public UILabel titulo;
        public UILabel textoDescripcion;
        public WidgetMejorar mejorar;
        public WidgetEnConstruccion enConstruccion;
        public PopupConfirmacion confirmacion;
        public MejoraControlador mejora;
        public GameObject oFlechaArriba;
        public GameObject oFlechaAbajo;
        public UIWidget contenedor;
        public UIWidget botonCerrar;
        public WidgetExplicacionRequisitoMejorar explicacionRequisitoMejorar;
        public UIWidget hechizoSeleccionado;
        public UISprite iconoHechizoSeleccionado;
        public UISprite marcoHechizoSeleccionado;
        public GameObject oIndicadorBloqueado;

        private bool estaMostrandose;
        private UIPanel panel;
        private EdificioControlador edificio;
        /// <summary>
        /// Anchor offsets read once in Start from the layout as authored for the "below target"
        /// placement. RefrescaAspecto mirrors them to place the box above.
        /// </summary>
        private int offsetTopAnchor;
        private int offsetBottomAnchor;
        private bool debajoDeObjetivo;
        
        public bool EstaMostrandose { get { return estaMostrandose; } }
        
        private void Start ()
        {
            this.panel = GetComponent<UIPanel>();
            this.panel.enabled = false;
            oContenedor.SetActive(false);
            this.offsetTopAnchor = contenedor.topAnchor.absolute;
            this.offsetBottomAnchor = contenedor.bottomAnchor.absolute;
        }

        /// <summary>
        /// The close button is anchored to RootNGUI on first use only. Later calls reuse that
        /// target because bottomAnchor.target is no longer null.
        /// </summary>
        public void Activar (EdificioControlador edificioControlador, MejoraModelo mejoraModelo, Transform ancla, bool ponerDebajo)
        {
            estaMostrandose = true;
            panel.enabled = true;
            if (botonCerrar.bottomAnchor.target == null)
            {
                Transform rootNGUI = GameObject.Find("RootNGUI").transform;
                botonCerrar.bottomAnchor.target = rootNGUI;
                botonCerrar.topAnchor.target = rootNGUI;
                botonCerrar.leftAnchor.target = rootNGUI;
                botonCerrar.rightAnchor.target = rootNGUI;
            }
            botonCerrar.cachedGameObject.SetActive(true);
            // Pairs with Cerrar, which pops this entry before hiding the popup.
            GestionBotonAtras.Instance.Apilar(Desactivar);
            
            edificio = edificioControlador;
            debajoDeObjetivo = ponerDebajo;
            
            hechizoSeleccionado.topAnchor.target = ancla;
            hechizoSeleccionado.bottomAnchor.target = ancla;
            hechizoSeleccionado.leftAnchor.target = ancla;
            hechizoSeleccionado.rightAnchor.target = ancla;
            contenedor.topAnchor.target = ancla;
            contenedor.bottomAnchor.target = ancla;
            contenedor.leftAnchor.target = ancla;
            contenedor.rightAnchor.target = ancla;
            
            hechizoSeleccionado.topAnchor.target = ancla;
            hechizoSeleccionado.bottomAnchor.target = ancla;
            hechizoSeleccionado.leftAnchor.target = ancla;
            hechizoSeleccionado.rightAnchor.target = ancla;
            
            this.mejora.setModelo(mejoraModelo, edificioControlador);
			hechizoSeleccionado.gameObject.SetActive(true);
			oContenedor.SetActive(true);
			
			RefrescaAspecto();
			
			tween.PlayForward();
        }
        
        public void MostrarFlecha (bool usarFlechaArriba)
        {
            oFlechaArriba.SetActive(usarFlechaArriba);
		    oFlechaAbajo.SetActive(!usarFlechaArriba);
        }
        
        /// <summary>
        /// Returns early until Activar has supplied a building. Otherwise it rebuilds icon, texts
        /// and action widget from the current model, so it can be called again after a state
        /// change.
        /// </summary>
        public void RefrescaAspecto ()
        {
            if (edificio == null) return;
            
            // Tiers beyond the requirements array count as ready. For example, with requirements
            // [1, 3], a spell at tier 1 needs the building at tier 3 or higher.
            bool desarrolloListo = mejora.modelo.tier < mejora.modelo.RequisitoTierEdificio.Length ? edificio.modelo.tier >= mejora.modelo.RequisitoTierEdificio[mejora.modelo.tier] : true;
            marcoHechizoSeleccionado.spriteName = WidgetUnidad.GetSpriteMarco(mejora.modelo.tier);
            
            //El prefijo es el mismo para magia y secretos
            string prefijo = WidgetUnidades.GetPrefijoIconoUnidad(PETICION_MEJORA_TIPO.MAGIA);
            iconoHechizoSeleccionado.spriteName = WidgetUnidad.GetSpriteIcono(mejora.modelo.tier, prefijo, mejora.modelo.Nombre);
            iconoHechizoSeleccionado.MakePixelPerfect();
            // The lock overlay appears only for a spell still at tier 0 whose building tier is too
            // low. Higher tiers with an unmet requirement show no lock.
            if (mejora.modelo.tier < mejora.modelo.RequisitoTierEdificio.Length && edificio.modelo.tier < mejora.modelo.RequisitoTierEdificio[mejora.modelo.tier])
            {
                if (mejora.modelo.tier == 0)
                    oIndicadorBloqueado.SetActive(true);
                else
                    oIndicadorBloqueado.SetActive(false);
            }
            else
                oIndicadorBloqueado.SetActive(false);

			// The numeral uses tier + 1, so tier 0 is shown as the first one.
			titulo.text = AlmacenMejoras._GetNombreMejora(mejora.modelo.Id) + " " + MiscExtra.CalcularNumerosRomanos(mejora.modelo.tier + 1);
			// Description keys are 1-based. Id 0 reads GS_SPELL_1_DESCRIPTION.
			textoDescripcion.text = Language.Get("GS_SPELL_" + (mejora.modelo.Id + 1) + "_DESCRIPTION", "GESTION");
			textoDescripcion.MarkAsChanged();
			

            MejoraModelo modeloMejoraEnProceso = AlmacenMejoras._GetMejoraEnProceso(PETICION_MEJORA_TIPO.MAGIA);

            // The cost is −1 when the spell is already past the last tier with a price.
            int coste = mejora.modelo.MonedasSubirTier.Length > mejora.modelo.tier ? mejora.modelo.MonedasSubirTier[mejora.modelo.tier] : -1;

            string iconoMoneda = "icono_moneda";
            // Branch order sets priority: maximum tier, then building requirement, then building
            // under construction, then another magic research running, then the spell's own state.
            // Only the first matching reason is shown.
            if (mejora.modelo.tier >= mejora.modelo.MonedasSubirTier.Length)
            {
                mejorar.Desactivar();
                enConstruccion.Desactivar();
                string mensaje = Language.Get("GS_MAXIMUM_TIER_EXPLANATION", "GESTION");
                explicacionRequisitoMejorar.Activar(mensaje, coste, iconoMoneda);
            }
            else if (!desarrolloListo)
            {
                mejorar.Desactivar();
                enConstruccion.Desactivar();
                string mensaje = string.Format(Language.Get("GS_BUILDING_REQUISITE_EXPLANATION", "GESTION"), mejora.modelo.RequisitoTierEdificio[mejora.modelo.tier], coste, iconoMoneda);// reemplazos[0] Tier del edificio necesario reemplazos[1] Coste.
                explicacionRequisitoMejorar.Activar(mensaje, coste, iconoMoneda);
            }
            else if (edificio.modelo.EnDesarrollo)
            {
                mejorar.Desactivar();
                enConstruccion.Desactivar();
                string mensaje = Language.Get("GS_BUILDING_IN_CONSTRUCTION_EXPLANATION", "GESTION");
                explicacionRequisitoMejorar.Activar(mensaje, coste, iconoMoneda);
            }
            else if (modeloMejoraEnProceso != null && modeloMejoraEnProceso != mejora.modelo)
            {
                mejorar.Desactivar();
                enConstruccion.Desactivar();
                string mensaje = Language.Get("GS_ONGOING_RESEARCH_EXPLANATION", "GESTION");
                explicacionRequisitoMejorar.Activar(mensaje, coste, iconoMoneda);
            }
            else if (mejora.modelo.MonedasSubirTier[mejora.modelo.tier] >= 0)
            {
                if (mejora.modelo.EnDesarrollo)
                {
                    enConstruccion.ActivarMejora(mejora.modelo, Cancelar, Pagar, Desactivar, false);
                    mejorar.Desactivar();
                    explicacionRequisitoMejorar.Desactivar();
                }
                else if (AlmacenMejoras._GetNumeroMejorasEnDesarrollo() >= 3)
                {
                    string mensaje = string.Format(Language.Get("GS_MAXIMUM_RESEARCHES_IN_PROGRESS_EXPLANATION", "GESTION"), 3);
                    explicacionRequisitoMejorar.Activar(mensaje, coste, iconoMoneda);
                    enConstruccion.Desactivar();
                    mejorar.Desactivar();
                }
                else
                {
                    mejorar.ActivarMejora(mejora.modelo, Construir);
                    enConstruccion.Desactivar();
                    explicacionRequisitoMejorar.Desactivar();
                }
            }
            else
            {
                mejorar.Desactivar();
                enConstruccion.Desactivar();
                explicacionRequisitoMejorar.Desactivar();
                Debug.Log("NO ESTA PENSADO PARA ESTO");
            }
            
            MostrarFlecha(debajoDeObjetivo);
            
            // The placement flips by swapping and negating the offsets. For example, top 100 and
            // bottom 20 below the target become top −20 and bottom −100 above it.
            if(debajoDeObjetivo)
            {
                contenedor.topAnchor.absolute = this.offsetTopAnchor;
                contenedor.bottomAnchor.absolute = this.offsetBottomAnchor;
            }
            else
            {
                contenedor.topAnchor.absolute = -this.offsetBottomAnchor;
                contenedor.bottomAnchor.absolute = -this.offsetTopAnchor;
            }
            
            // When contenedor is inactive, this object is switched off and on again, which fires
            // OnDisable and OnEnable on it and its active children.
            if (!contenedor.cachedGameObject.activeSelf)
            {
                gameObject.SetActive(false);
                gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Anchors are detached so the box stops following the old target while it shrinks. The
        /// panel itself stays enabled until OnPopupTweenFinished.
        /// </summary>
        private void Desactivar ()
        {
			estaMostrandose = false;
            contenedor.bottomAnchor.target = null;
            contenedor.topAnchor.target = null;
            contenedor.leftAnchor.target = null;
            contenedor.rightAnchor.target = null;
			tween.PlayReverse();
            botonCerrar.cachedGameObject.SetActive(false);
			hechizoSeleccionado.gameObject.SetActive(false);
            
			enConstruccion.PararCuentaAtras();
            mejorar.PararAnimacion();
        }

        public void Construir ()
        {
            mejora.IniciarSubidaTier();
        }

        public void Cancelar ()
        {
            string titulo = Language.Get("GS_CANCEL_UPGRADE_CONFIRMATION_TITLE", "GESTION");
            // Only the first slot is filled, with the spell title. A literal "{0}" is passed for
            // the second so the resulting text still carries a placeholder.
            string explicacion = string.Format(Language.Get("GS_CANCEL_UPGRADE_CONFIRMATION_EXPLANATION", "GESTION"), this.titulo.text, "{0}");
            // Passes the tier's full upgrade time together with its start date to the confirmation
            // popup.
            float tiempoTranscurrido = mejora.modelo.TiempoSubirTier[mejora.modelo.tier];
            confirmacion.Activar(titulo, explicacion, DoCancelar, null, mejora.modelo.fechaInicioDesarrollo, tiempoTranscurrido);
        }

        private void DoCancelar ()
        {
            mejora.CancelarSubidaTier();
        }

        public void Pagar ()
        {
            mejora.Pagar(true);
        }

        private void Cerrar ()
        {
            Debug.Log("Cerrar");
            GestionBotonAtras.Instance.Desapilar();
            Desactivar();
        }
        
        /// <summary>
        /// Fires on tween completion in both directions. It hides the popup only after the reverse
        /// play started by Desactivar.
        /// </summary>
        public void OnPopupTweenFinished ()
        {
            if (!estaMostrandose)
            {
				panel.enabled = false;
				oContenedor.SetActive(false);
            }
        }
    }
}
