/*
 * Shows the weekly challenge popup. Start sets the localized labels once; Mostrar or Activar then
 * opens the popup, freezes camera movement, registers Desactivar with the back-button stack and
 * fills rules, reward, saved score and last winners from RetosController and GameConfig. The
 * ranking list comes either from the Rankings cache or from a new request run in a coroutine, and
 * a second coroutine hides the play button when the challenge week ends. Closing reverses the
 * tween, and OnPopupTweenFinished hides the panel only once the click blocker is already off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gameplay;
using zaltanix.util;

namespace zaltanix.osiris.gestion
{
public class PopupReto : zaltanix.util.MonoBehaviour 
{
    public GameObject oContenedor;
    public TweenPosition tween;

    public UIWidget bloqueoClicks;
    public DietScroller scroller;
    public UIScrollView scrollView;
    public GameObject fondoScrollObject;
    public UILabel titulo;
    public UILabel textoDescripcion;
    public UILabel tituloReglas;
    public UILabel tituloRanking;
    public UILabel tituloUltimosGanadores;
    public UILabel tituloBotonJugar;
    public GameObject botonJugarObject;
    public UILabel textoRetoFinalizado;
    public UILabel textoCargando;
    public GameObject iconoCargandoObject;

    public UILabel tituloRecompensa;
    public UISprite iconoRecompensa;
    public UILabel textoRecompensa;

    public UILabel tituloPuntuacion;
    public UILabel textoPuntuacion;

    public UILabel textoTiempoPartida;

    public UILabel tituloPosicion;
    public UILabel textoPosicion;

    public UILabel tituloNivel;
    public UILabel textoNivel;

    public UILabel tituloVidas;
    public UILabel textoVidas;
    public GameObject lineaVidasObject;

    public UILabel tituloLvlTorres;
    public UILabel[] textosLvlTorres;
    public UILabel[] textosBloqueadoTorres;
    public GameObject lineaLvlTorresObject;

    public UILabel tituloNumeroTorres;
    public UILabel textoNumeroTorres;
    public GameObject lineaNumeroTorresObject;

    public UILabel tituloMagias;
    public UISprite[] iconosMagias;
    public GameObject lineaMagiasObject;

    public WidgetUltimoGanador[] widgetsUltimoGanador;

    public UITable tablaReglas;

    /// <summary>
    /// Set in Activar and cleared in Desactivar; Mostrar checks it to ignore repeated openings.
    /// </summary>
    private bool estaMostrandose;
    public bool EstaMostrandose
    {
        get
        {
            return estaMostrandose;
        }
    }

    private UIPanel panel;
    private UIPanel scrollViewPanel;

    /// <summary>
    /// These three references are found by scene object name the first time Activar runs and are
    /// reused afterwards.
    /// </summary>
    private CamaraMovimiento camaraMovimiento;
    private JugadorControlador jugador;
    private RetosController retosController;

	// Use this for initialization
	private void Start()
    {
        titulo.text = Language.Get("GS_POPUP_RETO_TITLE", "GESTION");
        textoDescripcion.text = Language.Get("GS_POPUP_RETO_DESC1", "GESTION") + " " + Language.Get("GS_POPUP_RETO_DESC2", "GESTION");
        tituloReglas.text = Language.Get("GS_POPUP_RETO_REGLAS", "GESTION");
        tituloRanking.text = Language.Get("GS_POPUP_RETO_RANKING", "GESTION");
        tituloUltimosGanadores.text = Language.Get("GS_POPUP_RETO_ULTIMOS_GANADORES", "GESTION");
        tituloBotonJugar.text = Language.Get("GS_POPUP_RETO_BOTON", "GESTION");
        textoRetoFinalizado.text = Language.Get("GS_POPUP_RETO_FINALIZADO", "GESTION");
        textoCargando.text = Language.Get("GS_LOADING", "GESTION");
        tituloNivel.text = Language.Get("GS_POPUP_RETO_NIVEL", "GESTION") + ":";
        tituloVidas.text = Language.Get("GS_POPUP_RETO_VIDAS_INICIALES", "GESTION") + ":";
        tituloLvlTorres.text = Language.Get("GS_POPUP_RETO_NIVELMAX_TORRES", "GESTION") + ":";
        tituloNumeroTorres.text = Language.Get("GS_POPUP_RETO_MAX_TORRES", "GESTION") + ":";
        tituloMagias.text = Language.Get("GS_POPUP_RETO_MAGIAS", "GESTION") + ":";
        tituloRecompensa.text = Language.Get("GS_POPUP_RETO_RECOMPENSA", "GESTION") + ":";
        tituloPuntuacion.text = Language.Get("GS_POPUP_RETO_SCORE", "GESTION") + ":";
        tituloPosicion.text = Language.Get("GS_POPUP_RETO_POSICION", "GESTION") + ":";

        // The panel, the container and the scroll panel start disabled; Activar enables them.
        panel = GetComponent<UIPanel>();
        panel.enabled = false;
        oContenedor.SetActive(false);

        scrollViewPanel = scrollView.GetComponent<UIPanel>();
        scrollViewPanel.enabled = false;

        // Narrow screens get a smaller popup: a 4:3 display has an aspect of about 1.33, which is
        // below 1.7, so the scale becomes 0.9.
        var aspecto = Camera.main.aspect;
        if (aspecto >= 1.7) //16:9
        {
            Debug.Log("16:9");
        }
        else //4:3
        {
            transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        }
	}

    public void Activar()
    {
        estaMostrandose = true;
        panel.enabled = true;

        // The full-screen click blocker is anchored to the NGUI root only once; a null bottom
        // target means this has not been done yet.
        if (bloqueoClicks.bottomAnchor.target == null)
        {
            Transform anclaNGUI = GameObject.Find("RootNGUI").transform;
            bloqueoClicks.bottomAnchor.target = anclaNGUI;
            bloqueoClicks.topAnchor.target = anclaNGUI;
            bloqueoClicks.leftAnchor.target = anclaNGUI;
            bloqueoClicks.rightAnchor.target = anclaNGUI;
        }
        bloqueoClicks.cachedGameObject.SetActive(true);
        oContenedor.SetActive(true);

        //Para recalcular las dimensiones
        scrollViewPanel.enabled = true;

        // Pushing Desactivar lets the back button close the popup; Cerrar pops the entry before
        // calling Desactivar itself, so the stack stays in step.
        GestionBotonAtras.Instance.Apilar(Desactivar);

        if (jugador == null)
        {
            jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
            camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<CamaraMovimiento>();
        }

        // Tells the player view that one more popup is open and disables camera movement;
        // Desactivar undoes both.
        jugador.vista.OnPopupMostrado();
        camaraMovimiento.SendMessage("OnDisable");

        if (retosController == null)
        {
            retosController = GameObject.Find("RetosController").GetComponent<RetosController>();
        }

        // The challenge lasts seven days from fechaInicioReto. Up to and including that end
        // instant, the play button is shown and a timer hides it later; after it, the finished
        // text replaces the button straight away.
        var finReto = GameConfig.fechaInicioReto.AddDays(7);

        if (GameConfig.GetFechaActual() <= finReto)
        {
            // Started by name so that StopCoroutine with the same string in Desactivar can stop
            // it.
            StartCoroutine("RefrescarTiempoRestante");
        }
        else
        {
            botonJugarObject.SetActive(false);
            textoRetoFinalizado.cachedGameObject.SetActive(true);
        }
        // Opening the popup clears the new-challenge flag and hides the speech bubble on the
        // challenge button.
        retosController.EsNuevo = false;

        InicializacionGestion.GetInstance().botonReto.OcultarBocadilloNuevoReto();

        Refrescar();

        tween.PlayForward();
    }

    /// <summary>
    /// Waits out the rest of the week and then swaps the play button for the finished text; for
    /// example, 90 minutes left gives a 5400-second wait.
    /// </summary>
    private IEnumerator RefrescarTiempoRestante()
    {
        botonJugarObject.SetActive(true);
        textoRetoFinalizado.cachedGameObject.SetActive(false);

        var fechaFinReto = GameConfig.fechaInicioReto.AddDays(7);

        var segundosEspera = (float)fechaFinReto.Subtract(GameConfig.GetFechaActual()).TotalSeconds;

        yield return new WaitForSeconds(segundosEspera);

        botonJugarObject.SetActive(false);
        textoRetoFinalizado.cachedGameObject.SetActive(true);
    }

    /// <summary>
    /// Fills every section from the last loaded challenge, so retosController must already have
    /// been found by Activar.
    /// </summary>
    private void Refrescar()
    {
        // Winner slot i gets the i-th nick and skin and the 1-based position i+1. Empty nicks hide
        // their slot, and the next loop hides the slots beyond the nick array.
        for(var i=0; i<GameConfig.nicksGanadoresReto.Length; i++)
        {
            var nick = GameConfig.nicksGanadoresReto[i];

            if (!string.IsNullOrEmpty(nick))
            {
                var skin = GameConfig.skinsGanadoresReto[i];
                var skinStr = Usuario.CalcularSkin(skin);

                var posicion = i+1;

                widgetsUltimoGanador[i].Activar(skinStr, posicion, nick);
            }
            else
            {
                widgetsUltimoGanador[i].Desactivar();
            }
        }
        for (var i = GameConfig.nicksGanadoresReto.Length; i < widgetsUltimoGanador.Length; i++)
        {
            widgetsUltimoGanador[i].Desactivar();
        }
        // The winners title is hidden only when the array is empty, not when every nick in it is
        // empty.
        if (GameConfig.nicksGanadoresReto.Length == 0)
        {
            tituloUltimosGanadores.cachedGameObject.SetActive(false);
        }
        else
        {
            tituloUltimosGanadores.cachedGameObject.SetActive(true);
        }

        var reto = retosController.UltimoRetoCargado;
        textoNivel.text = Language.Get(reto.Titulo, "CAMPAIGN");

        // A starting life count of exactly 20 hides the lives line; any other value is shown.
        if (reto.Vidas == 20)
        {
            lineaVidasObject.SetActive(false);
        }
        else
        {
            textoVidas.text = reto.Vidas.ToString();
            lineaVidasObject.SetActive(true);
        }

        // Tower rows follow a fixed mapping to label indexes 0 to 4: TORRE_FLECHAS, TORRE_BOMBAS,
        // TORRE_MAGICA, TORRE_FARMEO, TORRE_SOLDADOS.
        var nivelTorre = reto.torres[AlmacenTorres.TIPO_TORRE.TORRE_FLECHAS];
        InicializarLvlTorre(0, nivelTorre);
        nivelTorre = reto.torres[AlmacenTorres.TIPO_TORRE.TORRE_BOMBAS];
        InicializarLvlTorre(1, nivelTorre);
        nivelTorre = reto.torres[AlmacenTorres.TIPO_TORRE.TORRE_MAGICA];
        InicializarLvlTorre(2, nivelTorre);
        nivelTorre = reto.torres[AlmacenTorres.TIPO_TORRE.TORRE_FARMEO];
        InicializarLvlTorre(3, nivelTorre);
        nivelTorre = reto.torres[AlmacenTorres.TIPO_TORRE.TORRE_SOLDADOS];
        InicializarLvlTorre(4, nivelTorre);
        lineaLvlTorresObject.SetActive(true);

        // The maximum-tower-count line is always hidden here.
        lineaNumeroTorresObject.SetActive(false);

        // Icons are packed from slot 0. Each spell with a positive count takes the next free slot,
        // in the order VELOCIDAD, METEOROS, CONGELAR, ARMADURA_OSIRIS, REGATEO, and the loop below
        // hides the remaining slots; for example, only CONGELAR and REGATEO fill slots 0 and 1.
        var indicadorIcon = 0;
        var numMagias = reto.hechizos[AlmacenHechizos.VELOCIDAD];
        if (numMagias > 0)
        {
            var widget = iconosMagias[indicadorIcon];
            widget.spriteName = "icono_velocidad_retos";
            widget.cachedGameObject.SetActive(true);
            indicadorIcon++;
        }
        numMagias = reto.hechizos[AlmacenHechizos.METEOROS];
        if (numMagias > 0)
        {
            var widget = iconosMagias[indicadorIcon];
            widget.spriteName = "icono_meteoritos_retos";
            widget.cachedGameObject.SetActive(true);
            indicadorIcon++;
        }
        numMagias = reto.hechizos[AlmacenHechizos.CONGELAR];
        if (numMagias > 0)
        {
            var widget = iconosMagias[indicadorIcon];
            widget.spriteName = "icono_congelar_retos";
            widget.cachedGameObject.SetActive(true);
            indicadorIcon++;
        }
        numMagias = reto.hechizos[AlmacenHechizos.ARMADURA_OSIRIS];
        if (numMagias > 0)
        {
            var widget = iconosMagias[indicadorIcon];
            widget.spriteName = "icono_armadura_retos";
            widget.cachedGameObject.SetActive(true);
            indicadorIcon++;
        }
        numMagias = reto.hechizos[AlmacenHechizos.REGATEO];
        if (numMagias > 0)
        {
            var widget = iconosMagias[indicadorIcon];
            widget.spriteName = "icono_regateo_retos";
            widget.cachedGameObject.SetActive(true);
            indicadorIcon++;
        }
        for (var i=indicadorIcon; i<iconosMagias.Length; i++)
        {
            iconosMagias[i].cachedGameObject.SetActive(false);
        }
        lineaMagiasObject.SetActive(true);

        // Re-lays out the rules table after lines were shown or hidden, so the visible lines close
        // up.
        tablaReglas.Reposition();

        //Recompensa
        if (reto.RecompensaGemas > 0)
        {
            // The reward shown is gems first, then gold, then stone; stone is shown whenever the
            // other two are zero or less, even if its own amount is zero.
            iconoRecompensa.spriteName = "icono_gema";
            textoRecompensa.text = reto.RecompensaGemas.CalcularPrecioConPuntos();
        }
        else if (reto.RecompensaOro > 0)
        {
            iconoRecompensa.spriteName = "icono_moneda";
            textoRecompensa.text = reto.RecompensaOro.CalcularPrecioConPuntos();
        }
        else
        {
            iconoRecompensa.spriteName = "icono_piedra";
            textoRecompensa.text = reto.RecompensaPiedra.CalcularPrecioConPuntos();
        }

        // The position stays "-" until ranking data sets it.
        textoPosicion.text = "-";
        var puntuacionGuardada = GameConfig.GetUsuarioLocalData().GetPuntuacionReto();
        // A saved score counts only when it belongs to the current challenge id; otherwise
        // placeholders are shown.
        if(string.IsNullOrEmpty(puntuacionGuardada) || GameConfig.GetUsuarioLocalData().GetIdPuntuacionReto() != GameConfig.idReto)
        {
            textoPuntuacion.text = "--";
            textoTiempoPartida.text = "--:--";
        }
        else
        {
            // The saved string holds a three-character score, then two digits whose value
            // subtracted from 99 gives the minutes, then two digits whose value subtracted from 60
            // gives the seconds. For example, "1204530" shows the score "120" and the time 54:30.
            textoPuntuacion.text = puntuacionGuardada.Substring(0, 3);
            var minutosGuardado = int.Parse(puntuacionGuardada.Substring(3, 2));
            var minutos = 99 - minutosGuardado;
            var segundosGuardado = int.Parse(puntuacionGuardada.Substring(5, 2));
            var segundos = 60 - segundosGuardado;
            textoTiempoPartida.text = minutos.ToString("00") + ":" + segundos.ToString("00"); 
        }
            

        // The ranking is requested again when none has been fetched yet (time 0) or the last fetch
        // is 60 s or more old. For example, a fetch at 100 s and a reopening at 130 s use the
        // cached list. While the request runs, the list is emptied and the loading indicators are
        // shown.
        var accionRanking = PeticionRetos.PETICION_RETOS_ACCION.TOP_RETO;
        var ultimaPeticionRanking = Rankings.GetInstance().GetUltimoTiempoRefrescoTopRetos(accionRanking);
        if (ultimaPeticionRanking == 0 || Time.time - ultimaPeticionRanking >= 60f)
        {
            RefrescarLista(0);
            textoCargando.cachedGameObject.SetActive(true);
            iconoCargandoObject.SetActive(true);

            StartCoroutine(PedirRanking(accionRanking));
        }
        else
        {
            RefrescarListaRanking(accionRanking);
        }
        

        
    }

    /// <summary>
    /// A level of 0 shows the locked label for that tower instead of a number.
    /// </summary>
    private void InicializarLvlTorre(int indiceTorre, int nivelTorre)
    {
        if (nivelTorre == 0)
        {
            textosBloqueadoTorres[indiceTorre].cachedGameObject.SetActive(true);
            textosLvlTorres[indiceTorre].cachedGameObject.SetActive(false);
        }
        else
        {
            textosBloqueadoTorres[indiceTorre].cachedGameObject.SetActive(false);
            var widget = textosLvlTorres[indiceTorre];
            widget.cachedGameObject.SetActive(true);
            widget.text = nivelTorre.ToString();
        }   
    }

    /// <summary>
    /// Hides the click blocker before reversing the tween, so OnPopupTweenFinished can tell that
    /// the popup is closing.
    /// </summary>
    private void Desactivar()
    {
        scroller.Disable();

        bloqueoClicks.cachedGameObject.SetActive(false);
        tween.PlayReverse();

        estaMostrandose = false;

        jugador.vista.OnPopupOcultado();
        // Camera movement comes back only when the view reports that no other popup is still
        // showing.
        if (!jugador.vista.MostrandoPopup)
        {
            camaraMovimiento.SendMessage("OnEnable");
        }

        StopCoroutine("RefrescarTiempoRestante");
    }

    private void Cerrar()
	{
        Debug.Log("Cerrar");

        GestionBotonAtras.Instance.Desapilar();
        Desactivar();
	}

    /// <summary>
    /// Runs after both the opening and the closing tween, but acts only when the blocker is off,
    /// which happens only after Desactivar.
    /// </summary>
    public void OnPopupTweenFinished()
    {
        if (!bloqueoClicks.cachedGameObject.activeSelf)
        {
            panel.enabled = false;
            oContenedor.SetActive(false);

            //Para hacer culling
            scrollViewPanel.enabled = false;
        }
    }

    /// <summary>
    /// On a transport or logical failure it only logs, leaving the loading indicators on; on
    /// success it fills the list from the Rankings cache.
    /// </summary>
    private IEnumerator PedirRanking(PeticionRetos.PETICION_RETOS_ACCION accionRanking)
    {
        var peticion = new PeticionRetos(accionRanking, 0, 0, 0, 0);
        yield return StartCoroutine(peticion.WaitEjecucion());
        if (!peticion.resultadoOk)
        {
            Debug.Log("NO FUE BIEN, NI REEINTENTANDOLO");
            yield break;
        }
        if (!peticion.resultadoLogicoOk)
        {
            Debug.Log("REPORT " + peticion.msg);
            yield break;
        }

        RefrescarListaRanking(accionRanking);
    }

    /// <summary>
    /// A negative rank shows "-". The list size is the number of top entries currently held by
    /// Rankings.
    /// </summary>
    private void RefrescarListaRanking(PeticionRetos.PETICION_RETOS_ACCION accionRanking)
    {
        var misDatos = Rankings.GetInstance().GetTopRetos();
        var mi = Usuario.GetInstance().RankRetos;
        if (mi < 0)
        {
            textoPosicion.text = "-";
        }
        else
        {
            textoPosicion.text = Usuario.GetInstance().RankRetos.CalcularPrecioConPuntos();
        }

        var count = misDatos.Count;

        RefrescarLista(count);
    }

    /// <summary>
    /// Hides the loading indicators and re-enables the scroller only if it is active in the
    /// hierarchy. More than six rows turns on the scroll background, and the view is scrolled back
    /// to its start.
    /// </summary>
    private void RefrescarLista(int numElementos)
    {
        textoCargando.cachedGameObject.SetActive(false);
        iconoCargandoObject.SetActive(false);

        if (scroller.gameObject.activeInHierarchy)
        {
            scroller.Enable(numElementos);
        }

        if (numElementos > 6)
        {
            fondoScrollObject.SetActive(true);
        }
        else
        {
            fondoScrollObject.SetActive(false);
        }

        scrollView.ResetPosition();
    }

    public void Jugar()
    {
        Debug.Log("PopupReto::Jugar");

        retosController.EjecutaReto();
    }

    /// <summary>
    /// Opening is skipped while the popup is already showing or the tutorial is on screen.
    /// </summary>
    public void Mostrar()
    {
        if (estaMostrandose)
        {
            return;
        }

        //Ignorando popup de reto
        if (TutorialControlador.Instance.EstaMostrandose)
        {
            return;
        }

        Activar();
    }
}
}
