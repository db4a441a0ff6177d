/*
 * Runs a step-by-step tutorial for the base-management scene and saves the current step in
 * PlayerPrefs, so a restart resumes where the player left off. Iniciar first works out a resume
 * step from which buildings already exist. It then either plays the main sequence or, once that is
 * finished, offers a separate plunder-defense sequence. AvanzarTutorial increments the saved step
 * and starts a coroutine whose switch on that step sets up the avatars, the arrow, the camera, and
 * which popup buttons may be pressed. Popups read those permissions through the properties, and
 * other scripts move the sequence with Continuar or Retroceder. Steps that wait on a timer or a
 * condition set avanzarTutorialOtraVez, so the coroutine advances by itself when the wait ends.
 */
using UnityEngine;
using System.Collections;
using zaltanix.util;
using zaltanix.osiris.gestion;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
  /// <summary>
  /// Instance points to the component that was enabled most recently and is cleared when it is
  /// disabled. RetomarTutorial reads Instance.camara, so the component must be enabled before
  /// Iniciar runs.
  /// </summary>
  public class TutorialControlador : zaltanix.util.MonoBehaviour
  {
    //----STATIC----

    private const string KEY_PASO_TUTORIAL = "Gestion_PasoTutorial";
    private const string KEY_TUTORIAL_ACABADO = "Gestion_TutorialAcabado";
    /// <summary>
    /// Seconds to wait after a tap opens a popup. The arrow is only placed after this wait, because
    /// its target is looked up in the popup's child hierarchy.
    /// </summary>
    private const float DURACION_ANIMACION_POPUP = 0.25f;

    private static TutorialControlador instance = null;
    public static TutorialControlador Instance { get { return instance; } }

    /// <summary>
    /// These flags are static, so they outlive this component and a scene reload. Coming back from
    /// the Gameplay scene therefore does not take the starting resources a second time.
    /// </summary>
    private static bool monedasRestadas = false;
    private static bool monedasPremiumRestadas = false;
    /// <summary>
    /// True only during the first AvanzarTutorial called from Iniciar. It makes the avatar helpers
    /// do a full Mostrar call instead of a text swap.
    /// </summary>
    private static bool primerPasoTutorial = false;
    /// <summary>
    /// Set just before the Gameplay scene is loaded. When the player returns, RetomarTutorial uses
    /// it to resume near the end of the sequence instead of finishing it outright.
    /// </summary>
    private static bool completarTutorialGameplay = false;

    //----OBJETOS----

    public GameObject oBloqueoClicks;
    public GameObject oBloqueoClicksConContinuar;
    public JugadorControlador jugador;
    public CamaraMovimiento camara;

    //----PRIVADAS----

    private bool estaMostrandose = false;
    /// <summary>
    /// Id of the building the player must tap next, or -1 for none. While it is 0 or more,
    /// OnBotonContinuarClick ignores the continue button, so only tapping that building moves the
    /// sequence on.
    /// </summary>
    private int idEdificioTutorial = -1;
    /// <summary>
    /// Id of the unit the player must pick in the barracks popup. Steps 46 to 48 set it to 9 and
    /// then clear it.
    /// </summary>
    private int idUnidadTutorial = -1;
    /// <summary>
    /// These three flags tell the building and unit popups which of their buttons currently
    /// respond. A step that shows a popup sets them, and the next step clears them, so at most the
    /// intended buttons work at any moment.
    /// </summary>
    private bool botonCerrarHabilitado = false;
    private bool botonMejorarHabilitado = false;
    private bool botonPagarHabilitado = false;
    /// <summary>
    /// "Indicado" flags mark which main-menu button the arrow is pointing at during the tour from
    /// step 54 to step 56. Each step clears the previous flag before setting the next one.
    /// </summary>
    private bool botonArenaIndicado = false;
    private bool botonCampanyaIndicado = false;
    private bool botonMisionesIndicado = false;
    private bool botonChatIndicado = false;
    /// <summary>
    /// True between step 37, which points at the gold mine's collect bubble, and step 38, which
    /// simulates the collection. It has a public setter so other code can change it.
    /// </summary>
    private bool recogerOroPendiente = false;
    /// <summary>
    /// Set by Retroceder so the step shown again does not tween the camera a second time.
    /// AvanzarTutorial clears it right after starting the step's coroutine.
    /// </summary>
    private bool retrocedido = false;
    /// <summary>
    /// Steps that finish on their own set this flag. It is checked after the switch, so the next
    /// step starts only once the current step's waits have finished.
    /// </summary>
    private bool avanzarTutorialOtraVez = false;
    /// <summary>
    /// Counters for the gem-gift animation. totalIconos is the number of flying icons,
    /// iconosAcabados counts the icons that have landed, and recursosRegaladosTotales is split
    /// evenly across the icons.
    /// </summary>
    private int totalIconos = 0;
    private int iconosAcabados = 0;
    private int recursosRegaladosTotales = 0;
    /// <summary>
    /// Instance made by CargarEnemigos. It stays null if that method is never called or the
    /// tutorial was already finished, and step 16 then skips the enemy movement.
    /// </summary>
    private GameObject enemigos;
    /// <summary>
    /// Remembers whether OcultarFlecha hid an arrow that was visible, so MostrarFlecha only brings
    /// back an arrow that it hid itself.
    /// </summary>
    private bool flechaOcultada = false;

    //----GETTERS Y SETTERS----

    public bool EstaMostrandose
    {
      get { return estaMostrandose; }
    }

    public int IdEdificioTutorial
    {
      get { return idEdificioTutorial; }
    }

    public int IdUnidadTutorial
    {
      get { return idUnidadTutorial; }
    }

    public bool BotonCerrarHabilitado
    {
      get { return botonCerrarHabilitado; }
    }

    public bool BotonMejorarHabilitado
    {
      get { return botonMejorarHabilitado; }
    }

    public bool BotonPagarHabilitado
    {
      get { return botonPagarHabilitado; }
      set { botonPagarHabilitado = value; }
    }

    public bool BotonArenaIndicado
    {
      get { return botonArenaIndicado; }
    }

    public bool BotonCampanyaIndicado
    {
      get { return botonCampanyaIndicado; }
    }

    public bool BotonMisionesIndicado
    {
      get { return botonMisionesIndicado; }
    }

    public bool BotonChatIndicado
    {
      get { return botonChatIndicado; }
    }

    public bool RecogerOroPendiente
    {
      get { return recogerOroPendiente; }
      set { recogerOroPendiente = value; }
    }

    /// <summary>
    /// Every get and set goes straight to PlayerPrefs. PasoTutorial++ is therefore a read followed
    /// by a write of the stored value.
    /// </summary>
    public static int PasoTutorial
    {
      get { return PlayerPrefs.GetInt(KEY_PASO_TUTORIAL, -1); }
      set { PlayerPrefs.SetInt(KEY_PASO_TUTORIAL, value); }
    }

    /// <summary>
    /// Saved flag for the main sequence. Once true, AvanzarTutorial sends each advance to the
    /// defense sequence instead of the main one.
    /// </summary>
    public static bool TutorialAcabado
    {
      get { return PlayerPrefsX.GetBool(KEY_TUTORIAL_ACABADO, false); }
      set { PlayerPrefsX.SetBool(KEY_TUTORIAL_ACABADO, value); }
    }

    public static bool CompletarTutorialGameplay
    {
      get { return completarTutorialGameplay; }
    }

    //----FUNCIONES UNITY----

    public void CargarEnemigos()
    {
      if (!TutorialAcabado)
      {
        GameObject prefab = Resources.Load<GameObject>("EnemigosGestion");
        enemigos = Instantiate(prefab) as GameObject;
      }
    }

    /// <summary>
    /// True once any step of 0 or more has been saved. It is read from storage as is, without the
    /// recalculation done in RetomarTutorial.
    /// </summary>
    public static bool TutorialIniciadoPreviamente()
    {
      return PasoTutorial >= 0;
    }

    private void OnEnable()
    {
      instance = this;
    }

    private void OnDisable()
    {
      instance = null;
    }

    //----FUNCIONES PUBLICAS----

    public void Iniciar()
    {
      RetomarTutorial();

      if (TutorialAcabado)
      {
        ComprobarTutorialDefensaSaqueo();
      }
      else
      {
        // Takes the starting resources before the first step is shown. Steps 38 and 57 give them
        // back.
        RestarRecursosTutorial();

        // Enables the tk2d UI manager so the tutorial's world and UI taps are processed.
        GameObject.Find("tk2dUIManager").GetComponent<tk2dUIManager>().enabled = true;
        estaMostrandose = true;
        // Lets the first step do a full avatar show; AvanzarTutorial clears the flag straight
        // after that step starts.
        primerPasoTutorial = true;
        
        AvanzarTutorial();
      }
    }

    /// <summary>
    /// Starts the plunder-defense sequence only when no tutorial is showing, building 20 is neither
    /// built nor in development, and the player's level meets that building's first-tier
    /// requirement. The end of the main sequence also calls it, after clearing estaMostrandose, so
    /// the defense sequence can follow the main one directly.
    /// </summary>
    public void ComprobarTutorialDefensaSaqueo()
    {
      EdificioModelo edificio = AlmacenEdificios._GetEdificio(20);
      if (!estaMostrandose && edificio.tier < 1 && !edificio.EnDesarrollo && Usuario.GetInstance().Nivel >= edificio.RequisitoNivelCiudad[0])
      {
        estaMostrandose = true;
        // Step -1 with TutorialAcabado already true makes AvanzarTutorial run step 0 of
        // RealizarTutorialDefensa.
        PasoTutorial = -1;
        // Swaps the right avatar to the soldier sprites; RetomarTutorial puts the defaults back on
        // the next Iniciar.
        UISprite animacionAvatar = UITutorial._instance.animacionAvatarDerecha.GetComponent<UISprite>();
        animacionAvatar.spriteName = "soldado_tutorial_base";
        animacionAvatar.MakePixelPerfect();
        UITutorial._instance.BaseExpresionDerecha = "soldado_tutorial_expresion_";
        UITutorial._instance.expresionAvatarDerecha.spriteName = "soldado_tutorial_expresion_1";
        UITutorial._instance.expresionAvatarDerecha.MakePixelPerfect();
        AvanzarTutorial();
      }
    }

    //----FUNCIONES PRIVADAS----

    private IEnumerator RealizarTutorialDefensa()
    {
      GameObject objetoEdificio = null;

      switch (PasoTutorial)
      {
        default:
          estaMostrandose = false;
          idEdificioTutorial = -1;
          oBloqueoClicksConContinuar.SetActive(false);
          oBloqueoClicks.SetActive(false);
          UITutorial._instance.OcultarFlecha();
          UITutorial._instance.OcultarAvatarIzquierda();
          UITutorial._instance.OcultarAvatarDerecha();
          UITutorial._instance.pulsaAquiIzquierda.SetActive(false);
          UITutorial._instance.pulsaAquiDerecha.SetActive(false);
          GameObject.Find("tk2dUIManager").GetComponent<tk2dUIManager>().enabled = true;
          jugador.vista.oBrilloBotonTienda.SetActive(true);
          break;

        case 0:
          // Step 0 calls UITutorial directly for a full avatar show. primerPasoTutorial is false
          // on this path, so the wrapper would only swap text.
          UITutorial._instance.MostrarAvatarDerecha(Language.Get("GS_TUTORIAL_PLUNDER_DEFENSE_TEXT_" + PasoTutorial, "GESTION"), 1);
          UITutorial._instance.pulsaAquiIzquierda.SetActive(true);
          break;

        case 1:
          botonMejorarHabilitado = false;
          botonPagarHabilitado = false;
          botonCerrarHabilitado = false;
          MostrarAvatarDerecha(Language.Get("GS_TUTORIAL_PLUNDER_DEFENSE_TEXT_" + PasoTutorial, "GESTION"), 5);
          UITutorial._instance.pulsaAquiIzquierda.SetActive(false);
          // Enabling the tk2d UI camera lets taps reach world objects such as the building.
          // Together with idEdificioTutorial, this means only that building tap moves the sequence
          // on.
          GameObject tk2dCamera = GameObject.Find("tk2dCamera");
          tk2dCamera.GetComponent<tk2dUICamera>().enabled = true;
          idEdificioTutorial = 20;
          objetoEdificio = GameObject.Find("_EdificioSaqueos");
          // Retroceder sets retrocedido, and then the camera stays where it is instead of tweening
          // to the building again.
          if (!retrocedido) { MueveCamara(camara.gameObject, objetoEdificio.transform.position, 2.0f); }
          UITutorial._instance.MostrarFlecha(objetoEdificio.transform.position, 270);
          break;

        case 2:
          UITutorial._instance.OcultarAvatarDerecha();
          UITutorial._instance.OcultarFlechaInmediato();
          // Once the popup opens, world taps are switched off again and only the popup's upgrade
          // button is enabled.
          GameObject.Find("tk2dCamera").GetComponent<tk2dUICamera>().enabled = false;
          botonMejorarHabilitado = true;
          // Waits for the popup animation, because the button position is read from the popup
          // hierarchy.
          yield return new WaitForSeconds(DURACION_ANIMACION_POPUP);
          UITutorial._instance.MostrarFlechaGUI(GameObject.Find("PopupEdificioSimple").transform.FindChild("ContenedorPopupMovil").FindChild("5Mejorar").FindChild("BotonMejorar").position, 270);
          break;

        case 3:
          botonMejorarHabilitado = false;
          // Pay and close are enabled together, so the player can finish the upgrade and dismiss
          // the popup.
          botonPagarHabilitado = true;
          botonCerrarHabilitado = true;
          UITutorial._instance.MostrarAvatarDerecha(Language.Get("GS_TUTORIAL_PLUNDER_DEFENSE_TEXT_" + PasoTutorial, "GESTION"), 5);
          UITutorial._instance.MostrarFlechaGUI(GameObject.Find("PopupEdificioSimple").transform.FindChild("ContenedorPopupMovil").FindChild("4EnConstruccion").FindChild("BotonTerminar").position, 270);
          break;

        case 4:
          botonMejorarHabilitado = false;
          botonPagarHabilitado = false;
          botonCerrarHabilitado = false;
          MostrarAvatarDerecha(Language.Get("GS_TUTORIAL_PLUNDER_DEFENSE_TEXT_" + PasoTutorial, "GESTION"), 1);
          UITutorial._instance.MostrarFlechaGUI(GameObject.Find("BotonSaquear").transform.position, 270);
          GameObject.Find("tk2dCamera").GetComponent<tk2dUICamera>().enabled = true;
          idEdificioTutorial = 20;
          break;

        case 5:
          MostrarAvatarDerecha(Language.Get("GS_TUTORIAL_PLUNDER_DEFENSE_TEXT_" + PasoTutorial, "GESTION"), 1);
          UITutorial._instance.OcultarFlechaInmediato();
          GameObject.Find("tk2dCamera").GetComponent<tk2dUICamera>().enabled = false;
          yield return new WaitForSeconds(DURACION_ANIMACION_POPUP);
          UITutorial._instance.pulsaAquiIzquierda.SetActive(true);
          break;

        case 6:
          MostrarAvatarDerecha(Language.Get("GS_TUTORIAL_PLUNDER_DEFENSE_TEXT_" + PasoTutorial, "GESTION"), 1);
          UITutorial._instance.pulsaAquiIzquierda.SetActive(true);
          break;
      }

      // The flag is shared with RealizarTutorial; only steps of RealizarTutorial set it.
      if (avanzarTutorialOtraVez)
      {
        avanzarTutorialOtraVez = false;
        AvanzarTutorial();
      }
    }

    /// <summary>
    /// Takes 5 premium coins and 250 coins. Step 57 gives back exactly 5 gems and step 38 adds
    /// exactly 250 coins, so a player who completes the sequence ends up with the same balance.
    /// </summary>
    private void RestarRecursosTutorial()
    {
      if (!monedasPremiumRestadas)
      {
        // Each flag is set before its deduction, so each deduction runs at most once while the
        // statics stay loaded.
        monedasPremiumRestadas = true;
        jugador.SumarMonedasPremium(-5);
      }

      // The coins are only taken while step 38, which returns them, is still ahead.
      if (!monedasRestadas && PasoTutorial < 38)
      {
        monedasRestadas = true;
        jugador.SumarMonedas(-250);
      }
    }

    /// <summary>
    /// Puts the default avatar sprites back, undoing the swap in ComprobarTutorialDefensaSaqueo. It
    /// then picks the resume step from the first building in a fixed order that is neither built
    /// nor in development.
    /// </summary>
    private void RetomarTutorial()
    {
      Debug.LogWarning("RetomarTutorial");
      UISprite animacionIzquierda = UITutorial._instance.animacionAvatarIzquierda.GetComponent<UISprite>();
      animacionIzquierda.spriteName = "soldado_tutorial_base";
      animacionIzquierda.MakePixelPerfect();

      UISprite animacionDerecha = UITutorial._instance.animacionAvatarDerecha.GetComponent<UISprite>();
      animacionDerecha.spriteName = "horus_tutorial_base";
      animacionDerecha.MakePixelPerfect();

      UITutorial._instance.BaseExpresionIzquierda = "soldado_tutorial_expresion_";
      UITutorial._instance.expresionAvatarIzquierda.spriteName = "soldado_tutorial_expresion_1";
      UITutorial._instance.expresionAvatarIzquierda.MakePixelPerfect();

      UITutorial._instance.BaseExpresionDerecha = "horus_tutorial_expresion_";
      UITutorial._instance.expresionAvatarDerecha.spriteName = "horus_tutorial_expresion_1";
      UITutorial._instance.expresionAvatarDerecha.MakePixelPerfect();

      // Each value saved below is one less than the step that will be shown, because
      // AvanzarTutorial increments first. For example, a built archer tower with no magic tower
      // saves 6, which shows step 7 pointing at _TorreMagia.
      MejoraModelo escarabajo = AlmacenMejoras._GetMejora(9);
      EdificioModelo torreArquera = AlmacenEdificios._GetEdificio(11);
      // tier below 1 together with EnDesarrollo false means the building is neither built nor
      // under construction; a building under construction counts as done here.
      if (torreArquera.tier < 1 && !torreArquera.EnDesarrollo)
      {
        PasoTutorial = -1;
      }
      else
      {
        EdificioModelo torreMagica = AlmacenEdificios._GetEdificio(12);
        if (torreMagica.tier < 1 && !torreMagica.EnDesarrollo)
        {
          PasoTutorial = 6;
        }
        else
        {
          EdificioModelo torreCuartel = AlmacenEdificios._GetEdificio(15);
          if (torreCuartel.tier < 1 && !torreCuartel.EnDesarrollo)
          {
            PasoTutorial = 9;
          }
          else
          {
            EdificioModelo minaOro = AlmacenEdificios._GetEdificio(3);
            // If the first gameplay tutorial is unfinished, saving 12 resumes at step 13. That
            // step waits for the three towers and then runs steps 14 to 17, which load the
            // Gameplay scene. Otherwise 17 resumes at step 18.
            if (!GeneralConfig.TutorialGameplay0Acabado && minaOro.tier < 1 && !minaOro.EnDesarrollo)
            {
              PasoTutorial = 12;
            }
            else if (minaOro.tier < 1 && !minaOro.EnDesarrollo)
            {
              PasoTutorial = 17;
            }
            else
            {
              EdificioModelo almacenOro = AlmacenEdificios._GetEdificio(6);
              if (almacenOro.tier < 1 && !almacenOro.EnDesarrollo)
              {
                PasoTutorial = 24;
              }
              else
              {
                EdificioModelo minaPiedra = AlmacenEdificios._GetEdificio(16);
                if (minaPiedra.tier < 1 && !minaPiedra.EnDesarrollo)
                {
                  PasoTutorial = 28;
                }
                else
                {
                  EdificioModelo almacenPiedra = AlmacenEdificios._GetEdificio(18);
                  if (almacenPiedra.tier < 1 && !almacenPiedra.EnDesarrollo)
                  {
                    PasoTutorial = 32;
                  }
                  else
                  {
                    EdificioModelo cuartel = AlmacenEdificios._GetEdificio(8);
                    if (cuartel.tier < 1 && !cuartel.EnDesarrollo)
                    {
                      // Saving 40 resumes at step 41, the text shown just before step 42 points at
                      // _Cuartel.
                      PasoTutorial = 40;
                    }
                    else if (escarabajo.tier < 1 && !escarabajo.EnDesarrollo)
                    {
                      // Upgrade 9 is the escarabajo upgrade. Saving 44 resumes at step 45, which
                      // sends the player back to the barracks to upgrade unit 9.
                      PasoTutorial = 44;
                    }
                    else if (!GeneralConfig.TutorialGameplay1Acabado)
                    {
                      PasoTutorial = 50;
                    }
                    else if (completarTutorialGameplay)
                    {
                      // A player back from the Gameplay scene resumes at 55, the campaign-button
                      // step, after 54 plus one.
                      PasoTutorial = 54;
                    }
                    else
                    {
                      // Nothing is left to build, so the main sequence is marked finished and
                      // Iniciar goes to the defense check instead.
                      TutorialAcabado = true;
                    }
                  }
                }
              }
            }
          }
        }
      }

      // When resuming past the start, the camera jumps straight to its final position. At -1, step
      // 0 tweens it there over 5 seconds instead.
      if (PasoTutorial > 0 || TutorialAcabado)
      {
        Debug.LogWarning("MOVER CAMARA");
        Vector3 posicionFinalCamara = GeneralConfig.posicionFinalCamaraGestion;
        // Keeps the camera's current z, so only x and y come from the configured position.
        posicionFinalCamara.z = Instance.camara.transform.position.z;
        Instance.camara.transform.position = posicionFinalCamara;
      }
    }

    /// <summary>
    /// StartCoroutine runs the step's code synchronously up to its first yield. Each step reads
    /// retrocedido and primerPasoTutorial before any yield, so clearing them after this call still
    /// lets the step see them.
    /// </summary>
    private void AvanzarTutorial()
    {
      jugador.vista.oBrilloBotonTienda.SetActive(false);

      // The step is saved before it is shown, so quitting during a step resumes no earlier than
      // that step, subject to RetomarTutorial's recalculation.
      PasoTutorial++;

      Debug.Log("PasoTutorial: " + PasoTutorial);

      if (!TutorialAcabado)
      {
        StartCoroutine(RealizarTutorial());
      }
      else
      {
        StartCoroutine(RealizarTutorialDefensa());
      }

      retrocedido = false;
      primerPasoTutorial = false;
    }

    /// <summary>
    /// Main sequence with steps 0 to 58; any higher value goes to default, which marks the tutorial
    /// finished.
    /// </summary>
    private IEnumerator RealizarTutorial()
    {
      GameObject objetoEdificio = null;

      switch (PasoTutorial)
      {
        case 0:
          AnalyticsApi.GetInstance().EventoTrackTutorial("1");
          MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 1);
          UITutorial._instance.pulsaAquiDerecha.SetActive(true);
          // Starts the 5-second pan to the configured base view; later resumes snap there directly
          // in RetomarTutorial.
          MueveCamara(camara.gameObject, GeneralConfig.posicionFinalCamaraGestion, 5.0f);
          break;

        case 1:
          MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 5);
          UITutorial._instance.pulsaAquiDerecha.SetActive(true);
          break;

        case 2:
          MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 1);
          UITutorial._instance.pulsaAquiDerecha.SetActive(true);
          break;

        case 3:
          MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 5);
          UITutorial._instance.pulsaAquiDerecha.SetActive(true);
          break;

        // Building pattern, first stage, repeated at steps 7, 10, 22, 26, 30, 33 and 42. The popup
        // buttons are locked, world taps are enabled, and idEdificioTutorial is set. This blocks
        // the continue button until the target building is tapped.
        case 4:
          botonMejorarHabilitado = false;
          botonPagarHabilitado = false;
          botonCerrarHabilitado = false;
          MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 1);
          UITutorial._instance.pulsaAquiDerecha.SetActive(false);
          GameObject tk2dCamera = GameObject.Find("tk2dCamera");
          tk2dCamera.GetComponent<tk2dUICamera>().enabled = true;
          idEdificioTutorial = 11;
          objetoEdificio = GameObject.Find("_TorreArquera");
          if (!retrocedido) { MueveCamara(camara.gameObject, objetoEdificio.transform.position, 2.0f); }
          UITutorial._instance.MostrarFlecha(objetoEdificio.transform.position, 270);
          break;

        // Building pattern, second stage. World taps are disabled, only the upgrade button works,
        // and the arrow moves to that button after the popup animation.
        case 5:
          UITutorial._instance.OcultarAvatarIzquierda();
          UITutorial._instance.OcultarFlechaInmediato();
          GameObject.Find("tk2dCamera").GetComponent<tk2dUICamera>().enabled = false;
          botonMejorarHabilitado = true;
          yield return new WaitForSeconds(DURACION_ANIMACION_POPUP);
          UITutorial._instance.MostrarFlechaGUI(GameObject.Find("PopupEdificio").transform.FindChild("ContenedorPopupMovil").FindChild("5Mejorar").FindChild("BotonMejorar").position, 270);
          break;

        // Building pattern, third stage. Pay and close are enabled, and the arrow points at the
        // finish-now button of the construction panel.
        case 6:
          botonMejorarHabilitado = false;
          botonPagarHabilitado = true;
          botonCerrarHabilitado = true;
          UITutorial._instance.MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 1);
          UITutorial._instance.MostrarFlechaGUI(GameObject.Find("PopupEdificio").transform.FindChild("ContenedorPopupMovil").FindChild("4EnConstruccion").FindChild("BotonTerminar").position, 270);
          break;

        case 7:
          botonMejorarHabilitado = false;
          botonPagarHabilitado = false;
          botonCerrarHabilitado = false;
          MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 5);
          UITutorial._instance.pulsaAquiDerecha.SetActive(false);
          idEdificioTutorial = 12;
          tk2dCamera = GameObject.Find("tk2dCamera");
          tk2dCamera.GetComponent<tk2dUICamera>().enabled = true;
          objetoEdificio = GameObject.Find("_TorreMagia");
          if (!retrocedido) { MueveCamara(camara.gameObject, objetoEdificio.transform.position, 2.0f); }
          UITutorial._instance.MostrarFlecha(objetoEdificio.transform.position, 270);
          break;

        case 8:
          UITutorial._instance.OcultarAvatarIzquierda();
          UITutorial._instance.OcultarFlechaInmediato();
          GameObject.Find("tk2dCamera").GetComponent<tk2dUICamera>().enabled = false;
          botonMejorarHabilitado = true;
          yield return new WaitForSeconds(DURACION_ANIMACION_POPUP);
          UITutorial._instance.MostrarFlechaGUI(GameObject.Find("PopupEdificio").transform.FindChild("ContenedorPopupMovil").FindChild("5Mejorar").FindChild("BotonMejorar").position, 270);
          break;

        case 9:
          botonMejorarHabilitado = false;
          botonPagarHabilitado = true;
          botonCerrarHabilitado = true;
          UITutorial._instance.MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 1);
          UITutorial._instance.MostrarFlechaGUI(GameObject.Find("PopupEdificio").transform.FindChild("ContenedorPopupMovil").FindChild("4EnConstruccion").FindChild("BotonTerminar").position, 270);
          break;

        case 10:
          botonMejorarHabilitado = false;
          botonPagarHabilitado = false;
          botonCerrarHabilitado = false;
          MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 5);
          UITutorial._instance.pulsaAquiDerecha.SetActive(false);
          idEdificioTutorial = 15;
          tk2dCamera = GameObject.Find("tk2dCamera");
          tk2dCamera.GetComponent<tk2dUICamera>().enabled = true;
          objetoEdificio = GameObject.Find("_TorreCuartel");
          if (!retrocedido) { MueveCamara(camara.gameObject, objetoEdificio.transform.position, 2.0f); }
          UITutorial._instance.MostrarFlecha(objetoEdificio.transform.position, 270);
          break;

        case 11:
          UITutorial._instance.OcultarAvatarIzquierda();
          UITutorial._instance.OcultarFlechaInmediato();
          GameObject.Find("tk2dCamera").GetComponent<tk2dUICamera>().enabled = false;
          botonMejorarHabilitado = true;
          yield return new WaitForSeconds(DURACION_ANIMACION_POPUP);
          UITutorial._instance.MostrarFlechaGUI(GameObject.Find("PopupEdificio").transform.FindChild("ContenedorPopupMovil").FindChild("5Mejorar").FindChild("BotonMejorar").position, 270);
          break;

        case 12:
          botonMejorarHabilitado = false;
          botonPagarHabilitado = true;
          botonCerrarHabilitado = true;
          UITutorial._instance.MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 1);
          UITutorial._instance.MostrarFlechaGUI(GameObject.Find("PopupEdificio").transform.FindChild("ContenedorPopupMovil").FindChild("4EnConstruccion").FindChild("BotonTerminar").position, 270);
          break;

        // Polls once a frame until all three towers reach tier 1. Only tier is checked, so a tower
        // still under construction keeps the wait going. The text is shown only if there is
        // something to wait for; either way the step advances by itself.
        case 13:
          botonMejorarHabilitado = false;
          botonPagarHabilitado = false;
          botonCerrarHabilitado = false;
          UITutorial._instance.OcultarFlecha();
          idEdificioTutorial = -1;
          EdificioModelo torreArquera = AlmacenEdificios._GetEdificio(11);
          EdificioModelo torreMagica = AlmacenEdificios._GetEdificio(12);
          EdificioModelo torreCuartel = AlmacenEdificios._GetEdificio(15);
          if (torreArquera.tier < 1 || torreMagica.tier < 1 || torreCuartel.tier < 1)
          {
            MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 1);
            UITutorial._instance.pulsaAquiDerecha.SetActive(false);
            while (torreArquera.tier < 1 || torreMagica.tier < 1 || torreCuartel.tier < 1)
            {
              yield return null;
            }
          }
          Debug.Log("avanzarTutorialOtraVez");
          avanzarTutorialOtraVez = true;
          break;

        case 14:
          MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 5);
          UITutorial._instance.pulsaAquiDerecha.SetActive(false);

          // SendMessage with RequireReceiver logs an error if _Musica has no FadeOut receiver. The
          // null check only covers the case where the object is missing.
          if (GeneralConfig.MusicaHabilitada)
          {
            GameObject _musica = GameObject.Find("_Musica");
            if (_musica != null)
            {
              _musica.SendMessage("FadeOut", SendMessageOptions.RequireReceiver);
            }
          }

          // Gives the fade and the text 3 seconds before the step advances by itself.
          yield return new WaitForSeconds(3.0f);

          avanzarTutorialOtraVez = true;
          break;

        case 15:
          MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 2);
          UITutorial._instance.pulsaAquiDerecha.SetActive(false);
          // Waits 1 second plus the left avatar animation's duration, so the text stays readable
          // before the avatar is hidden.
          yield return new WaitForSeconds(1.0f + UITutorial._instance.animacionAvatarIzquierda.duration);
          UITutorial._instance.OcultarAvatarIzquierda();
          avanzarTutorialOtraVez = true;
          break;

        case 16:
          AudioCollection._instance.Play("OTD_LOSE");
          // Blocks all clicks and disables world taps while the camera pans to a fixed point and
          // each child of the enemy prefab drifts away. After 5 seconds the step advances to 17.
          oBloqueoClicks.SetActive(true);
          GameObject.Find("tk2dCamera").GetComponent<tk2dUICamera>().enabled = false;
          MueveCamara(camara.gameObject, new Vector3(47f, 20f, 0f), 2.0f);
          if (enemigos != null)
          {
            foreach (Transform enemigo in enemigos.transform)
            {
              MoverEnemigo(enemigo.gameObject);
            }
          }
          UITutorial._instance.OcultarAvatarIzquierda();
          UITutorial._instance.pulsaAquiDerecha.SetActive(false);
          yield return new WaitForSeconds(5.0f);
          avanzarTutorialOtraVez = true;
          break;

        case 17:
          AnalyticsApi.GetInstance().EventoTrackTutorial("2");
          // Leaves for the Gameplay scene with the step saved as 17. On return, RetomarTutorial
          // sees the first gameplay tutorial finished and resumes at 18.
          IniciarTutorialCampanya0();
          break;

        case 18:
          AnalyticsApi.GetInstance().EventoTrackTutorial("5");
          UITutorial._instance.MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 4);
          UITutorial._instance.pulsaAquiDerecha.SetActive(true);
          break;

        case 19:
          MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 5);
          UITutorial._instance.pulsaAquiDerecha.SetActive(true);
          break;

        case 20:
          MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 1);
          UITutorial._instance.pulsaAquiDerecha.SetActive(true);
          break;

        case 21:
          MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 5);
          UITutorial._instance.pulsaAquiDerecha.SetActive(true);
          break;

        case 22:
          MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 1);
          UITutorial._instance.pulsaAquiDerecha.SetActive(false);
          botonMejorarHabilitado = false;
          botonPagarHabilitado = false;
          botonCerrarHabilitado = false;
          GameObject.Find("tk2dCamera").GetComponent<tk2dUICamera>().enabled = true;
          idEdificioTutorial = 3;
          objetoEdificio = GameObject.Find("_MinaOro1");
          if (!retrocedido) { MueveCamara(camara.gameObject, objetoEdificio.transform.position, 2.0f); }
          UITutorial._instance.MostrarFlecha(objetoEdificio.transform.position, 270);
          break;

        case 23:
          UITutorial._instance.OcultarAvatarIzquierda();
          UITutorial._instance.OcultarFlechaInmediato();
          GameObject.Find("tk2dCamera").GetComponent<tk2dUICamera>().enabled = false;
          botonMejorarHabilitado = true;
          yield return new WaitForSeconds(DURACION_ANIMACION_POPUP);
          UITutorial._instance.MostrarFlechaGUI(GameObject.Find("PopupEdificio").transform.FindChild("ContenedorPopupMovil").FindChild("5Mejorar").FindChild("BotonMejorar").position, 270);
          break;

        case 24:
          botonMejorarHabilitado = false;
          botonPagarHabilitado = true;
          botonCerrarHabilitado = true;
          UITutorial._instance.MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 1);
          UITutorial._instance.MostrarFlechaGUI(GameObject.Find("PopupEdificio").transform.FindChild("ContenedorPopupMovil").FindChild("4EnConstruccion").FindChild("BotonTerminar").position, 270);
          break;

        case 25:
          botonMejorarHabilitado = false;
          botonPagarHabilitado = false;
          botonCerrarHabilitado = false;
          MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 5);
          UITutorial._instance.pulsaAquiDerecha.SetActive(true);
          idEdificioTutorial = -1;
          UITutorial._instance.OcultarFlecha();
          break;

        case 26:
          botonMejorarHabilitado = false;
          botonPagarHabilitado = false;
          botonCerrarHabilitado = false;
          MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 1);
          UITutorial._instance.pulsaAquiDerecha.SetActive(false);
          idEdificioTutorial = 6;
          tk2dCamera = GameObject.Find("tk2dCamera");
          tk2dCamera.GetComponent<tk2dUICamera>().enabled = true;
          objetoEdificio = GameObject.Find("_AlmacenOro1");
          if (!retrocedido) { MueveCamara(camara.gameObject, objetoEdificio.transform.position, 2.0f); }
          UITutorial._instance.MostrarFlecha(objetoEdificio.transform.position, 270);
          break;

        case 27:
          UITutorial._instance.OcultarAvatarIzquierda();
          UITutorial._instance.OcultarFlechaInmediato();
          GameObject.Find("tk2dCamera").GetComponent<tk2dUICamera>().enabled = false;
          botonMejorarHabilitado = true;
          yield return new WaitForSeconds(DURACION_ANIMACION_POPUP);
          UITutorial._instance.MostrarFlechaGUI(GameObject.Find("PopupEdificio").transform.FindChild("ContenedorPopupMovil").FindChild("5Mejorar").FindChild("BotonMejorar").position, 270);
          break;

        case 28:
          botonMejorarHabilitado = false;
          botonPagarHabilitado = true;
          botonCerrarHabilitado = true;
          UITutorial._instance.MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 1);
          UITutorial._instance.MostrarFlechaGUI(GameObject.Find("PopupEdificio").transform.FindChild("ContenedorPopupMovil").FindChild("4EnConstruccion").FindChild("BotonTerminar").position, 270);
          break;

        case 29:
          MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 1);
          UITutorial._instance.pulsaAquiDerecha.SetActive(true);
          botonMejorarHabilitado = false;
          botonPagarHabilitado = false;
          botonCerrarHabilitado = false;
          UITutorial._instance.OcultarFlecha();
          break;

        case 30:
          botonMejorarHabilitado = false;
          botonPagarHabilitado = false;
          botonCerrarHabilitado = false;
          MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 5);
          UITutorial._instance.pulsaAquiDerecha.SetActive(false);
          GameObject.Find("tk2dCamera").GetComponent<tk2dUICamera>().enabled = true;
          idEdificioTutorial = 16;
          objetoEdificio = GameObject.Find("_MinaPiedra1");
          if (!retrocedido) { MueveCamara(camara.gameObject, objetoEdificio.transform.position, 2.0f); }
          UITutorial._instance.MostrarFlecha(objetoEdificio.transform.position, 270);
          break;

        case 31:
          UITutorial._instance.OcultarAvatarIzquierda();
          UITutorial._instance.OcultarFlechaInmediato();
          GameObject.Find("tk2dCamera").GetComponent<tk2dUICamera>().enabled = false;
          botonMejorarHabilitado = true;
          yield return new WaitForSeconds(DURACION_ANIMACION_POPUP);
          UITutorial._instance.MostrarFlechaGUI(GameObject.Find("PopupEdificio").transform.FindChild("ContenedorPopupMovil").FindChild("5Mejorar").FindChild("BotonMejorar").position, 270);
          break;

        case 32:
          botonMejorarHabilitado = false;
          botonPagarHabilitado = true;
          botonCerrarHabilitado = true;
          UITutorial._instance.MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 1);
          UITutorial._instance.MostrarFlechaGUI(GameObject.Find("PopupEdificio").transform.FindChild("ContenedorPopupMovil").FindChild("4EnConstruccion").FindChild("BotonTerminar").position, 270);
          break;

        case 33:
          MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 5);
          UITutorial._instance.pulsaAquiDerecha.SetActive(false);
          botonMejorarHabilitado = false;
          botonPagarHabilitado = false;
          botonCerrarHabilitado = false;
          GameObject.Find("tk2dCamera").GetComponent<tk2dUICamera>().enabled = true;
          idEdificioTutorial = 18;
          objetoEdificio = GameObject.Find("_AlmacenPiedra1");
          if (!retrocedido) { MueveCamara(camara.gameObject, objetoEdificio.transform.position, 2.0f); }
          UITutorial._instance.MostrarFlecha(objetoEdificio.transform.position, 270);
          break;

        case 34:
          UITutorial._instance.OcultarAvatarIzquierda();
          UITutorial._instance.OcultarFlechaInmediato();
          GameObject.Find("tk2dCamera").GetComponent<tk2dUICamera>().enabled = false;
          botonMejorarHabilitado = true;
          yield return new WaitForSeconds(DURACION_ANIMACION_POPUP);
          UITutorial._instance.MostrarFlechaGUI(GameObject.Find("PopupEdificio").transform.FindChild("ContenedorPopupMovil").FindChild("5Mejorar").FindChild("BotonMejorar").position, 270);
          break;

        case 35:
          botonMejorarHabilitado = false;
          botonPagarHabilitado = true;
          botonCerrarHabilitado = true;
          UITutorial._instance.MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 1);
          UITutorial._instance.MostrarFlechaGUI(GameObject.Find("PopupEdificio").transform.FindChild("ContenedorPopupMovil").FindChild("4EnConstruccion").FindChild("BotonTerminar").position, 270);
          break;

        // Same wait as step 13, here for the gold mine and gold storage. Again only tier is
        // polled, not EnDesarrollo.
        case 36:
          botonMejorarHabilitado = false;
          botonPagarHabilitado = false;
          botonCerrarHabilitado = false;
          idEdificioTutorial = -1;
          GameObject.Find("tk2dCamera").GetComponent<tk2dUICamera>().enabled = true;
          EdificioModelo minaOro = AlmacenEdificios._GetEdificio(3);
          EdificioModelo almacenOro = AlmacenEdificios._GetEdificio(6);
          if (minaOro.tier < 1 || almacenOro.tier < 1)
          {
            UITutorial._instance.OcultarFlecha();
            UITutorial._instance.MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 1);
            UITutorial._instance.pulsaAquiDerecha.SetActive(false);
            while (minaOro.tier < 1 || almacenOro.tier < 1)
            {
              yield return null;
            }
          }
          Debug.Log("avanzarTutorialOtraVez");
          avanzarTutorialOtraVez = true;
          break;

        case 37:
          MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 5);
          UITutorial._instance.pulsaAquiDerecha.SetActive(false);
          botonMejorarHabilitado = false;
          botonPagarHabilitado = false;
          botonCerrarHabilitado = false;
          idEdificioTutorial = -1;
          GameObject.Find("tk2dCamera").GetComponent<tk2dUICamera>().enabled = true;
          // Marks the gold collection as pending and points the arrow, at angle 0, at _MinaOro1's
          // collect sprite. The camera moves to _MinaOro2. Edificios[3] is the controller for
          // building id 3, whose bubble is forced to show.
          recogerOroPendiente = true;
          objetoEdificio = GameObject.Find("_MinaOro2");
          UITutorial._instance.MostrarFlecha(GameObject.Find("_MinaOro1").transform.FindChild("RecoleccionRecursos").FindChild("_SpriteRecoger").position, 0);
          EdificioControlador controladorMinaOro = EdificioControlador.Edificios[3];
          controladorMinaOro.recoleccion.MostrarBocadillo();
          if (!retrocedido) { MueveCamara(camara.gameObject, objetoEdificio.transform.position, 2.0f); }
          break;

        case 38:
          MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 1);
          UITutorial._instance.pulsaAquiDerecha.SetActive(true);

          controladorMinaOro = EdificioControlador.Edificios[3];
          // The collection is simulated with a fixed 250 coins instead of a real timed harvest.
          // The coins added match the 250 taken in RestarRecursosTutorial.
          controladorMinaOro.recoleccion.SimularRecogerRecursos(EdificioModelo.Mina.MONEDAS, 250);
          controladorMinaOro.vista.OnRecursosRecogidos(250);
          recogerOroPendiente = false;

          // The coins are added without a refresh call; RegalarGemas later calls RefrescaAspecto
          // after its last icon.
          jugador.SumarMonedasSinRefresco(250);
          botonMejorarHabilitado = false;
          botonPagarHabilitado = false;
          botonCerrarHabilitado = false;
          UITutorial._instance.OcultarFlecha();
          break;
          
        case 39:
          MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 5);
          UITutorial._instance.pulsaAquiDerecha.SetActive(true);
          break;

        case 40:
          MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 1);
          UITutorial._instance.pulsaAquiDerecha.SetActive(true);
          break;

        case 41:
          MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 5);
          UITutorial._instance.pulsaAquiDerecha.SetActive(true);
          break;

        case 42:
          botonMejorarHabilitado = false;
          botonPagarHabilitado = false;
          botonCerrarHabilitado = false;
          MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 1);
          UITutorial._instance.pulsaAquiDerecha.SetActive(false);
          idEdificioTutorial = 8;
          tk2dCamera = GameObject.Find("tk2dCamera");
          tk2dCamera.GetComponent<tk2dUICamera>().enabled = true;
          objetoEdificio = GameObject.Find("_Cuartel");
          if (!retrocedido) { MueveCamara(camara.gameObject, objetoEdificio.transform.position, 2.0f); }
          UITutorial._instance.MostrarFlecha(objetoEdificio.transform.position, 270);
          break;

        case 43:
          UITutorial._instance.OcultarAvatarIzquierda();
          UITutorial._instance.OcultarFlechaInmediato();
          GameObject.Find("tk2dCamera").GetComponent<tk2dUICamera>().enabled = false;
          botonMejorarHabilitado = true;
          yield return new WaitForSeconds(DURACION_ANIMACION_POPUP);
          UITutorial._instance.MostrarFlechaGUI(GameObject.Find("PopupEdificioSimple").transform.FindChild("ContenedorPopupMovil").FindChild("5Mejorar").FindChild("BotonMejorar").position, 270);
          break;

        case 44:
          botonMejorarHabilitado = false;
          botonPagarHabilitado = true;
          botonCerrarHabilitado = true;
          UITutorial._instance.MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 1);
          UITutorial._instance.MostrarFlechaGUI(GameObject.Find("PopupEdificioSimple").transform.FindChild("ContenedorPopupMovil").FindChild("4EnConstruccion").FindChild("BotonTerminar").position, 270);
          break;

        case 45:
          MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 5);
          UITutorial._instance.pulsaAquiDerecha.SetActive(false);
          GameObject.Find("tk2dCamera").GetComponent<tk2dUICamera>().enabled = true;
          botonMejorarHabilitado = false;
          botonPagarHabilitado = false;
          botonCerrarHabilitado = false;
          idEdificioTutorial = 8;
          objetoEdificio = GameObject.Find("_Cuartel");
          if (!retrocedido) { MueveCamara(camara.gameObject, objetoEdificio.transform.position, 2.0f); }
          UITutorial._instance.MostrarFlecha(objetoEdificio.transform.position, 270);
          break;

        case 46:
          UITutorial._instance.OcultarAvatarIzquierda();
          UITutorial._instance.OcultarFlechaInmediato();
          // The target id is cleared during the popup wait and set back to 8 afterwards.
          // idUnidadTutorial 9 restricts the barracks popup to the first unit widget, where the
          // arrow points.
          GameObject.Find("tk2dCamera").GetComponent<tk2dUICamera>().enabled = false;
          botonMejorarHabilitado = false;
          idEdificioTutorial = -1;
          yield return new WaitForSeconds(DURACION_ANIMACION_POPUP);
          idEdificioTutorial = 8;
          idUnidadTutorial = 9;
          UITutorial._instance.MostrarFlechaGUI(GameObject.Find("PopupCuartel").transform.FindChild("ContenedorPopupMovil").FindChild("5Unidades").FindChild("GridUnidades").FindChild("1WidgetUnidad").position, 270);
          break;

        case 47:
          UITutorial._instance.OcultarFlechaInmediato();
          // The upgrade button is enabled only after the unit popup has had time to open.
          yield return new WaitForSeconds(DURACION_ANIMACION_POPUP);
          botonMejorarHabilitado = true;
          UITutorial._instance.MostrarFlechaGUI(GameObject.Find("PopupUnidad").transform.FindChild("ContenedorPopupMovil").FindChild("5Mejorar").FindChild("BotonMejorar").position, 270);
          break;

        case 48:
          botonMejorarHabilitado = false;
          botonCerrarHabilitado = true;
          idUnidadTutorial = -1;
          break;

        case 49:
          botonMejorarHabilitado = false;
          botonCerrarHabilitado = true;
          idUnidadTutorial = -1;
          // Closes the unit popup through its tutorial path and, with close enabled, points the
          // arrow at the barracks popup's close button, rotated 90.
          GameObject.Find("PopupUnidad").GetComponent<PopupUnidad>().CerrarEnTutorial();
          UITutorial._instance.MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 1);
          UITutorial._instance.MostrarFlechaGUI(GameObject.Find("PopupCuartel").transform.FindChild("ContenedorPopupMovil").FindChild("WidgetDatosGenerales").FindChild("BotonCerrar").position, 90);
          break;

        case 50:
          botonMejorarHabilitado = false;
          botonPagarHabilitado = false;
          botonCerrarHabilitado = false;
          idEdificioTutorial = -1;
          UITutorial._instance.MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 5);
          UITutorial._instance.pulsaAquiDerecha.SetActive(true);
          UITutorial._instance.OcultarFlecha();
          break;

        case 51:
          // Waits once a frame until upgrade 9 reaches tier 1, showing the text only if it is
          // still missing.
          MejoraModelo escarabajo = AlmacenMejoras._GetMejora(9);
          if (escarabajo.tier < 1)
          {
            MostrarAvatarIzquierda(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 1);
            UITutorial._instance.pulsaAquiDerecha.SetActive(false);
            while (escarabajo.tier < 1)
            {
              yield return null;
            }
          }
          avanzarTutorialOtraVez = true;
          break;

        // From here the speaker changes to the right avatar, so the continue hint moves to the
        // left side.
        case 52:
          UITutorial._instance.OcultarAvatarIzquierda();
          UITutorial._instance.pulsaAquiDerecha.SetActive(false);
          UITutorial._instance.MostrarAvatarDerecha(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 3);
          UITutorial._instance.pulsaAquiIzquierda.SetActive(true);
          break;

        case 53:
          UITutorial._instance.MostrarAvatarDerecha(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 1);
          UITutorial._instance.pulsaAquiIzquierda.SetActive(true);
          break;

        case 54:
          // Reveals the arena and campaign buttons and raises the blocker with its continue
          // option. Steps 54, 55 and 56 then move the arrow through arena, campaign and chat,
          // setting one Indicado flag at a time.
          jugador.vista.MostrarBotonArena();
          jugador.vista.MostrarBotonCampanya();
          oBloqueoClicksConContinuar.SetActive(true);
          botonArenaIndicado = true;
          MostrarAvatarDerecha(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 3);
          UITutorial._instance.MostrarFlechaGUI(GameObject.Find("BotonArena").transform.position, 270);
          UITutorial._instance.pulsaAquiIzquierda.SetActive(false);
          break;

        case 55:
          botonArenaIndicado = false;
          botonCampanyaIndicado = true;
          MostrarAvatarDerecha(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 1);
          UITutorial._instance.MostrarFlechaGUI(GameObject.Find("BotonCampanya").transform.position, 270);
          break;

        case 56:
          jugador.vista.MostrarBotonChat();
          jugador.vista.MostrarBotonRanking();
          botonCampanyaIndicado = false;
          botonChatIndicado = true;
          MostrarAvatarDerecha(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 3);
          UITutorial._instance.MostrarFlechaGUI(GameObject.Find("BotonChat").transform.position, 0);
          break;

        case 57:
          botonChatIndicado = false;
          oBloqueoClicksConContinuar.SetActive(false);
          MostrarAvatarDerecha(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 3);
          UITutorial._instance.pulsaAquiIzquierda.SetActive(true);
          UITutorial._instance.OcultarFlecha();
          // Gives back the 5 premium coins taken in RestarRecursosTutorial as a flying-gem
          // animation.
          RegalarGemas(5);
          break;

        case 58:
          MostrarAvatarDerecha(Language.Get("GS_TUTORIAL_A_TEXT_" + PasoTutorial, "GESTION"), 1);
          UITutorial._instance.pulsaAquiIzquierda.SetActive(true);
          break;

        default:
          // Clearing estaMostrandose first lets the ComprobarTutorialDefensaSaqueo call below pass
          // its guard. Setting TutorialAcabado sends any later advance to the defense sequence.
          estaMostrandose = false;
          TutorialAcabado = true;
          jugador.vista.MostrarBotonLogros();
          jugador.vista.MostrarBotonRetos();
          jugador.vista.MostrarBotonMisiones();
          jugador.vista.MostrarBotonTienda();
          jugador.vista.MostrarBotonVideo();
          jugador.vista.MostrarBotonSaquear();
          jugador.vista.MostrarBotonRegistroDefensa();
          jugador.vista.MostrarBotonAltar();
          AnalyticsApi.GetInstance().EventoTrackTutorial("6");
          AnalyticsApi.GetInstance().EventoTrackTutorialCompletado();
          oBloqueoClicksConContinuar.SetActive(false);
          oBloqueoClicks.SetActive(false);
          UITutorial._instance.OcultarFlecha();
          UITutorial._instance.OcultarAvatarIzquierda();
          UITutorial._instance.OcultarAvatarDerecha();
          UITutorial._instance.pulsaAquiIzquierda.SetActive(false);
          UITutorial._instance.pulsaAquiDerecha.SetActive(false);
          GameObject.Find("tk2dUIManager").GetComponent<tk2dUIManager>().enabled = true;
          jugador.vista.oBrilloBotonTienda.SetActive(true);
          // The special-offer button is only activated after more than one session in total.
          if (NotificacionRatearJuego.SesionesTotales > 1)
          {
            InicializacionGestion.GetInstance().botonOfertaEspecial.Activar();
          }
          // The defense tutorial is offered only when the offer popup is not open, so the two do
          // not show at the same time.
          if (!InicializacionGestion.GetInstance().botonOfertaEspecial.popupOfertaEspecial.EstaMostrandose)
          {
            ComprobarTutorialDefensaSaqueo();
          }
          break;
      }

      // Checked after the switch, so steps that yield or poll advance only when their wait has
      // ended.
      if (avanzarTutorialOtraVez)
      {
        avanzarTutorialOtraVez = false;
        AvanzarTutorial();
      }
    }

    /// <summary>
    /// On the first step from Iniciar, the full MostrarAvatarIzquierda is used. Later steps use
    /// TextoIzquierda to change the text and expression instead.
    /// </summary>
    private void MostrarAvatarIzquierda(string texto, int expresion)
    {
      if (primerPasoTutorial)
      {
        UITutorial._instance.MostrarAvatarIzquierda(texto, expresion);
      }
      else
      {
        UITutorial._instance.TextoIzquierda(texto, expresion);
      }
    }

    private void MostrarAvatarDerecha(string texto, int expresion)
    {
      if (primerPasoTutorial)
      {
        UITutorial._instance.MostrarAvatarDerecha(texto, expresion);
      }
      else
      {
        UITutorial._instance.TextoDerecha(texto, expresion);
      }
    }

    //----FUNCIONES DE EVENTOS----

    public void OnBotonContinuarClick()
    {
      Debug.Log("OnBotonContinuarClick");

      if (idEdificioTutorial >= 0 || botonCerrarHabilitado || botonMejorarHabilitado || botonPagarHabilitado)
      {
        Debug.Log("BLOQUEADO");
        return;
      }

      Continuar();
    }

    //----FUNCIONES PUBLICAS----

    public void Continuar()
    {
      Debug.Log("Continuar");
      AvanzarTutorial();
    }

    /// <summary>
    /// Takes 2 off and lets AvanzarTutorial add 1 back, so the previous step is shown. For example,
    /// from step 6 the step becomes 4 and then 5.
    /// </summary>
    public void Retroceder()
    {
      Debug.Log("Retroceder");
      PasoTutorial -= 2;
      retrocedido = true;
      AvanzarTutorial();
    }

    /// <summary>
    /// Keeps the camera's own z, so only x and y tween to the target over the given number of
    /// seconds.
    /// </summary>
    public void MueveCamara(GameObject obj, Vector3 pos, float tiempo)
    {
      pos.z = obj.transform.position.z;
      obj.GetComponent<CamaraMovimiento>().MoveTween(pos, tiempo);
    }

    /// <summary>
    /// Sets the static flag before the scene changes, so RetomarTutorial can still read it after
    /// the return.
    /// </summary>
    private void IniciarTutorialCampanya0()
    {
      completarTutorialGameplay = true;
      CondicionesPartida.GetInstance().PreparaEscenarioTutorialGameplay0();
      WidgetCargando.GetInstance().CargarEscenaNombre("Gameplay", true);
    }

    private void IniciarTutorialCampanya1()
    {
      completarTutorialGameplay = true;
      CondicionesPartida.GetInstance().PreparaEscenarioTutorialGameplay1();
      WidgetCargando.GetInstance().CargarEscenaNombre("Gameplay", true);
    }

    /// <summary>
    /// Sets up one icon per unit of the gift and starts spawning them from the NGUI camera position
    /// toward the premium-coin counter. Each landing icon calls OnAnimacionRegaloRecursosAcabada.
    /// </summary>
    private void RegalarGemas(int cantidad)
    {
      totalIconos = cantidad;
      iconosAcabados = 0;
      recursosRegaladosTotales = cantidad;
      Debug.Log("RegalarGemas: " + cantidad);
      StartCoroutine(DoCrearIconosVoladores(GameObject.Find("CamaraGestionNGUI").transform.position, jugador.vista.iconoMonedaPremium.transform.position, "icono_gema", new IconoVolador.OnEndEvent(OnAnimacionRegaloRecursosAcabada)));
    }

    private IEnumerator DoCrearIconosVoladores(Vector3 origen, Vector3 destino, string spriteName, IconoVolador.OnEndEvent evento)
    {
      for (int i = 0; i < totalIconos; i++)
      {
        AudioCollection._instance.Play("gui_click");
        // Each icon starts up to 0.1 away from the origin on x and y, and icons are spawned 0.15
        // seconds apart.
        CreaIconoVolador(origen + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), 0f), destino, spriteName, evento);
        yield return new WaitForSeconds(0.15f);
      }
    }

    private void CreaIconoVolador(Vector3 origen, Vector3 destino, string spriteName, IconoVolador.OnEndEvent evento)
    {
      // Clones the view's template icon and parents it under RootNGUI so it is drawn in the NGUI
      // hierarchy.
      IconoVolador iconoVolador = ((GameObject)Instantiate(jugador.vista.iconoVolador.gameObject)).GetComponent<IconoVolador>();
      iconoVolador.transform.parent = GameObject.Find("RootNGUI").transform;
      iconoVolador.transform.position = origen;
      iconoVolador.Play(spriteName, destino, evento);
    }

    private void OnAnimacionRegaloRecursosAcabada()
    {
      iconosAcabados++;
      AudioCollection._instance.Play("gems_get");
      
      // The total is split evenly by integer division; with 5 gems over 5 icons, each landing adds
      // 1.
      int cantidad = recursosRegaladosTotales / totalIconos;
      jugador.SumarMonedasPremium(cantidad);

      // The view is refreshed once, when the last icon lands.
      if (iconosAcabados >= totalIconos)
      {
        jugador.vista.RefrescaAspecto();
      }
    }

    public void OcultarFlecha()
    {
      // Records whether the arrow was visible before hiding it, so MostrarFlecha restores it only
      // in that case.
      flechaOcultada = UITutorial._instance.flechaIndicadora.activeSelf;
      UITutorial._instance.flechaIndicadora.SetActive(false);
    }

    public void MostrarFlecha()
    {
      if (flechaOcultada)
      {
        flechaOcultada = false;
        UITutorial._instance.flechaIndicadora.SetActive(true);
      }
    }

    public void MoverEnemigo(GameObject enemigo)
    {
      // Each enemy moves to a random point 3 units either side on x and 6 to 12 units up, over 7
      // to 13 seconds at constant speed.
      LeanTween.move(enemigo, enemigo.transform.position + new Vector3(Random.Range(-3f, 3f), Random.Range(6f, 12f), 0f), Random.Range(7f, 13f)).setEase(LeanTweenType.linear);
    }
  }
}
