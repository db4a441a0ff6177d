/*
 * Shows the detail popup for one technology tier next to the widget it was opened from. Activar
 * stores the building, tier and placement, anchors the container and the selected-tier copy to the
 * given transform, passes the model to MejoraControlador and calls RefrescaAspecto.
 * RefrescaAspecto shows the upgrade button, the in-progress countdown or an explanation of why the
 * tier can't be researched. Construir, Cancelar and Pagar forward to MejoraControlador.
 * Desactivar, reached through the back-button stack or Cerrar, detaches the anchors and reverses
 * the tween, and OnPopupTweenFinished hides the panel once the popup is closed.
 */
using UnityEngine;
using zaltanix.osiris.almacen;
using zaltanix.util;

namespace zaltanix.osiris.gestion
{
public class PopupTecnologia : zaltanix.util.MonoBehaviour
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

    public UIWidget tecnologiaSeleccionada;
    public UISprite iconoTecnologiaSeleccionada;
    public UISprite pergaminoTecnologiaSeleccionada;
    public UISprite marcoTecnologiaSeleccionada;

    private bool estaMostrandose;
    public bool EstaMostrandose
    {
        get
        {
            return estaMostrandose;
        }
    }

    private UIPanel panel;
    private EdificioControlador edificio;
    private WidgetTecnologias tecnologias;

    /// <summary>
    /// Zero-based tier shown by this popup; the title displays it as tier+1 in Roman numerals.
    /// </summary>
    private int tier;
    /// <summary>
    /// Absolute anchor offsets read from the prefab in Start; RefrescaAspecto uses them as they are
    /// or mirrors them, depending on which side of the anchor the popup goes.
    /// </summary>
    private int offsetTopAnchor;
    private int offsetBottomAnchor;
    private bool debajoDeObjetivo;

	// Use this for initialization
	private void Start()
    {
        panel = GetComponent<UIPanel>();
        panel.enabled = false;

        oContenedor.SetActive(false);

        // Must run before the first RefrescaAspecto, so the stored offsets are the authored ones
        // and not values that were already mirrored.
        offsetTopAnchor = contenedor.topAnchor.absolute;
        offsetBottomAnchor = contenedor.bottomAnchor.absolute;
	}

    public void Activar(EdificioControlador edificioControlador, MejoraModelo mejoraModelo, WidgetTecnologias widgets, Transform ancla, int tierMejora, bool ponerDebajo)
    {
        estaMostrandose = true;
        panel.enabled = true;

        // The full-screen close button is anchored to the NGUI root only the first time.
        if (botonCerrar.bottomAnchor.target == null)
        {
            Transform anclaNGUI = GameObject.Find("RootNGUI").transform;
            botonCerrar.bottomAnchor.target = anclaNGUI;
            botonCerrar.topAnchor.target = anclaNGUI;
            botonCerrar.leftAnchor.target = anclaNGUI;
            botonCerrar.rightAnchor.target = anclaNGUI;
        }
        botonCerrar.cachedGameObject.SetActive(true);

        // Registers Desactivar with the back-button stack; Cerrar pops that entry before
        // deactivating.
        GestionBotonAtras.Instance.Apilar(Desactivar);

        edificio = edificioControlador;
        tecnologias = widgets;
        tier = tierMejora;
        debajoDeObjetivo = ponerDebajo;

        // The selected-tier icon and the container follow the transform of the tapped widget.
        tecnologiaSeleccionada.topAnchor.target = ancla;
        tecnologiaSeleccionada.bottomAnchor.target = ancla;
        tecnologiaSeleccionada.leftAnchor.target = ancla;
        tecnologiaSeleccionada.rightAnchor.target = ancla;
        contenedor.topAnchor.target = ancla;
        contenedor.bottomAnchor.target = ancla;
        contenedor.leftAnchor.target = ancla;
        contenedor.rightAnchor.target = ancla;
        tecnologiaSeleccionada.topAnchor.target = ancla;
        tecnologiaSeleccionada.bottomAnchor.target = ancla;
        tecnologiaSeleccionada.leftAnchor.target = ancla;
        tecnologiaSeleccionada.rightAnchor.target = ancla;

        // The model has to be set before RefrescaAspecto, which reads it through mejora.modelo.
        mejora.setModelo(mejoraModelo, edificioControlador);

        tecnologiaSeleccionada.gameObject.SetActive(true);

        oContenedor.SetActive(true);

        RefrescaAspecto();

        tween.PlayForward();
    }

    public void MostrarFlecha(bool usarFlechaArriba)
    {
        oFlechaArriba.SetActive(usarFlechaArriba);
        oFlechaAbajo.SetActive(!usarFlechaArriba);
    }

    public void RefrescaAspecto()
    {
        // Does nothing until Activar has assigned a building.
        if (edificio == null)
        {
            return;
        }
        // If the popup's tier is beyond the requirements array, the building requirement
        // counts as met.
        var cumpleRequisitoTierEdificio = tier < mejora.modelo.RequisitoTierEdificio.Length ? edificio.modelo.tier >= mejora.modelo.RequisitoTierEdificio[tier] : true; 

        // The frame, scroll and icon sprites depend on how this tier compares with the researched
        // tier and on the building requirement. For example, requirements {1, 3} at tier 1 need a
        // building of tier 3 or higher.
        marcoTecnologiaSeleccionada.spriteName = WidgetTecnologia.GetSpriteMarco(tier, mejora.modelo.tier, cumpleRequisitoTierEdificio);
        pergaminoTecnologiaSeleccionada.spriteName = WidgetTecnologia.GetSpritePergamino(tier, mejora.modelo.tier, cumpleRequisitoTierEdificio);
        iconoTecnologiaSeleccionada.spriteName = WidgetTecnologia.GetSpriteIcono(tier, mejora.modelo.tier, cumpleRequisitoTierEdificio, mejora.modelo.Id);

        tween.transform.localScale = Vector3.one;

        titulo.cachedGameObject.SetActive(false);
        // The name is followed by the one-based tier in Roman numerals, so tier 1 shows "II".
        titulo.text = AlmacenMejoras._GetNombreMejora(mejora.modelo.Id) + " " + (tier + 1).CalcularNumerosRomanos();
        titulo.cachedGameObject.SetActive(true);

        // The key uses one-based category and in-category ids, so category 0 with id 2 reads
        // GS_TECHNOLOGY_1_3_DESCRIPTION.
        textoDescripcion.text = Language.Get("GS_TECHNOLOGY_" + (mejora.modelo.Categoria + 1) + "_" + (mejora.modelo.IdDentroDeCategoria + 1) + "_DESCRIPTION", "GESTION");
        textoDescripcion.MarkAsChanged();

        // The technology now being researched, if any; the check below compares it by reference
        // with this model.
        var enDesarrolloMejora = AlmacenMejoras._GetMejoraEnProceso(PETICION_MEJORA_TIPO.TECNOLOGIA);

        //Número de monedas
        var precioMonedas = mejora.modelo.MonedasSubirTier.Length > tier ? mejora.modelo.MonedasSubirTier[tier] : -1;
        // precioMonedas, set just above, is -1 when the tier has no price entry; the price and
        // this icon go to every explanation panel.
        var icono = "icono_moneda";

        //Si el tier ya ha sido investigado
        if (tier < mejora.modelo.tier)
        {
            // The checks run in priority order and the first match decides the panel: tier already
            // researched, earlier tiers missing, building tier too low, building in development,
            // another technology in progress, and finally the researchable case.
            mejorar.Desactivar();
            enConstruccion.Desactivar();

            //"El tier ya ha sido investigado"
            explicacionRequisitoMejorar.Activar(Language.Get("GS_TECHNOLOGY_TIER_RESEARCHED", "GESTION"), precioMonedas, icono);
        }
        //Si hay que investigar tiers anteriores
        else if (tier > mejora.modelo.tier)
        {
            mejorar.Desactivar();
            enConstruccion.Desactivar();

            //"Hay que investigar los tiers anteriores"
            explicacionRequisitoMejorar.Activar(Language.Get("GS_TECHNOLOGY_PREVIOUS_TIERS_NOT_RESEARCHED", "GESTION"), precioMonedas, icono);
        }
        //Si no cumple el requisito
        else if (!cumpleRequisitoTierEdificio)
        {
            //Imposible mejorar por requisito de edificio
            mejorar.Desactivar();
            enConstruccion.Desactivar();

            // The requirement message is filled with the required building tier, the price and the
            // icon name.
            var explicacion = string.Format(Language.Get("GS_BUILDING_REQUISITE_EXPLANATION", "GESTION"), mejora.modelo.RequisitoTierEdificio[tier], precioMonedas, icono);
            explicacionRequisitoMejorar.Activar(explicacion, precioMonedas, icono);
        }
        //Si el edificio está en construcción
        else if (edificio.modelo.EnDesarrollo)
        {
            mejorar.Desactivar();
            enConstruccion.Desactivar();

            //"Imposible mejorar por estar en construcción el lab"
            var explicacion = Language.Get("GS_BUILDING_IN_CONSTRUCTION_EXPLANATION", "GESTION");
            explicacionRequisitoMejorar.Activar(explicacion, precioMonedas, icono);
        }
        //Si ya hay alguna tecnología en progreso
        else if (enDesarrolloMejora != null && enDesarrolloMejora != mejora.modelo)
        {
            mejorar.Desactivar();
            enConstruccion.Desactivar();

            var explicacion = Language.Get("GS_ONGOING_RESEARCH_EXPLANATION", "GESTION");
            explicacionRequisitoMejorar.Activar(explicacion, precioMonedas, icono);
        }
        //Si es un tier disponible, se puede mejorar
        else if (mejora.modelo.MonedasSubirTier[tier] >= 0)
        {
            //Si esta en desarrollo
            if (mejora.modelo.EnDesarrollo)
            {
                // This tier is being researched now, so the countdown panel gets Cancelar, Pagar
                // and Desactivar as callbacks.
                enConstruccion.ActivarMejora(mejora.modelo, Cancelar, Pagar, Desactivar, false);
                mejorar.Desactivar();
                explicacionRequisitoMejorar.Desactivar();
            }
            else if (AlmacenMejoras._GetNumeroMejorasEnDesarrollo() >= 3)
            {
                // At most three researches may run at once; with three already in development, the
                // limit message is shown with 3 filled in.
                var explicacion = string.Format(Language.Get("GS_MAXIMUM_RESEARCHES_IN_PROGRESS_EXPLANATION", "GESTION"), 3);
                explicacionRequisitoMejorar.Activar(explicacion, precioMonedas, icono);
                mejorar.Desactivar();
                enConstruccion.Desactivar();
            }
            else
            {
                // Otherwise the upgrade button starts research through Construir.
                mejorar.ActivarMejora(mejora.modelo, Construir);
                enConstruccion.Desactivar();
                explicacionRequisitoMejorar.Desactivar();
            }
        }
        //En caso imposible
        else
        {
            mejorar.Desactivar();
            enConstruccion.Desactivar();
            explicacionRequisitoMejorar.Desactivar();
            Debug.Log("NO ESTA PENSADO PARA ESTO");
        }

        // Below the target, the stored offsets are used as they are; above it, they are negated
        // and swapped. For example, top 200 and bottom 50 become top -50 and bottom -200, which
        // mirrors the box across the anchor.
        MostrarFlecha(debajoDeObjetivo);
        contenedor.topAnchor.absolute = debajoDeObjetivo ? offsetTopAnchor : -offsetBottomAnchor;
        contenedor.bottomAnchor.absolute = debajoDeObjetivo ? offsetBottomAnchor : -offsetTopAnchor;

        //Este es a nivel de todas las mejoras, lo quitamos al pasar de laboratorio a cualquier tecnología
        if (!oContenedor.activeSelf)
        {
            // Turning the object off and on again makes Unity run OnDisable and OnEnable on its
            // active components once more.
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }
    }

    private void Desactivar()
    {
        estaMostrandose = false;

        // Clears the container's anchor targets so it stops following the widget until the next
        // Activar sets them again.
        contenedor.bottomAnchor.target = null;
        contenedor.topAnchor.target = null;
        contenedor.leftAnchor.target = null;
        contenedor.rightAnchor.target = null;

        tween.PlayReverse();

        botonCerrar.cachedGameObject.SetActive(false);
        tecnologiaSeleccionada.gameObject.SetActive(false);

        // Stops any countdown or animation still running in the panels.
        enConstruccion.PararCuentaAtras();
        mejorar.PararAnimacion();
    }

    public void Construir()
    {
        mejora.IniciarSubidaTier();
    }

    public void Cancelar()
    {
        var titu = Language.Get("GS_CANCEL_UPGRADE_CONFIRMATION_TITLE", "GESTION");
        // Only the title is put in now. A literal {0} stays in the text passed to the confirmation
        // popup, together with the research start date and the time of the current tier.
        var msg = string.Format(Language.Get("GS_CANCEL_UPGRADE_CONFIRMATION_EXPLANATION", "GESTION"), titulo.text, "{0}");
        var tiempoTier = mejora.modelo.TiempoSubirTier[mejora.modelo.tier];
        // DoCancelar is the confirm callback and the other callback is null.
        confirmacion.Activar(titu, msg, DoCancelar, null, mejora.modelo.fechaInicioDesarrollo, tiempoTier);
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

        GestionBotonAtras.Instance.Desapilar();
        Desactivar();
	}

    public void OnPopupTweenFinished()
    {
        // Hides the panel and container only when the tween ends after a close.
        if (!estaMostrandose)
        {
            panel.enabled = false;
            oContenedor.SetActive(false);
        }
    }
}
}
