/*
 * Sends gameplay, purchase, tutorial, connectivity and error events from one persistent Unity
 * component to several analytics back ends at once. Most public EventoTrack and Track methods
 * build a string dictionary for TrackEvento, which forwards the event name to Flurry,
 * GameAnalytics and Google Universal Analytics. Most of them also build an object dictionary for
 * TrackFb, which logs to the Facebook Android plugin. The Flurry and Chartboost handles are
 * fetched lazily by Inicializar, which also reports first-launch and next-day conversions using
 * PlayerPrefs. Small helpers turn currency, days and player level into coarse range labels or tier
 * numbers before they are sent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AnalyticsApi : MonoBehaviour {

    /// <summary>
    /// Static, so the value is shared by every instance and survives scene loads;
    /// HabilitarGameAnalytics, including the call from HandleLog, sets it to true.
    /// </summary>
    public static bool GameAnalyticsHabilitado = true;
    /// <summary>
    /// Set at the start of Inicializar and never cleared, so the Chartboost() and Flurry()
    /// accessors run the lazy setup only while it is still false.
    /// </summary>
    private bool inicializado = false;
    /// <summary>
    /// Singleton reference assigned by the first Awake; GetInstance returns null until then.
    /// </summary>
    private static AnalyticsApi _instance;
    /// <summary>
    /// Filled by Inicializar from ChartboostApi.GetInstance, whose first call constructs the
    /// subclass that initializes the Chartboost SDK.
    /// </summary>
    private ChartboostApi chartboost;
	private FlurryApi flurry;
    /// <summary>
    /// Mirrors the persisted enviado_first_launch integer, where any non-zero value means the
    /// first-launch conversion has already been reported.
    /// </summary>
    private bool enviadoFirstLaunch;
    
	protected string funnelName = "-";
    public string FunnelName
    {
		get{return funnelName;}
        set{funnelName = value;}
    }
    
    /// <summary>
    /// Keeps the first instance as the singleton and carries its GameObject across scene loads,
    /// together with any scene object named GA_SystemTracker. A later copy destroys its own
    /// GameObject, but only when that object differs from the singleton's, so a second AnalyticsApi
    /// component on the same GameObject is left in place.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this.gameObject);
            
            // GameObject.Find searches active objects only; when nothing matches, the tracker
            // reference is left unset.
            GameObject tmp = GameObject.Find("GA_SystemTracker");
            if (tmp != null) {
                DontDestroyOnLoad(tmp);
                gameAnalyticsTracker = tmp.GetComponent<GA_SystemTracker>();
            }
        }
        else
        {
            if (_instance.gameObject != this.gameObject) {
               Destroy(this.gameObject);
            }
        }
    }
    
    public void HabilitarGameAnalytics() {
        GameAnalyticsHabilitado = true;
    }
    
	/// <summary>
	/// Set in Awake from the GA_SystemTracker object; HandleLog checks whether that object is still
	/// active in the hierarchy.
	/// </summary>
	private GA_SystemTracker gameAnalyticsTracker;
    /// <summary>
    /// Has the shape of Unity's log callback: message, stack trace and type. Log, Assert and
    /// Warning entries return early, so only Error and Exception entries go on. If the tracker
    /// object is inactive in the hierarchy, the entry is also logged locally and sent as a critical
    /// GameAnalytics error with the GEN1_USUARIO_ACTIVO_INVALIDO prefix, after the static enable
    /// flag is set. Every entry that passes the filter is then handed to
    /// GA.API.Debugging.HandleLog.
    /// </summary>
    public void HandleLog(string logString, string stackTrace, LogType type)
    {
        if (type == LogType.Log || type == LogType.Assert || type == LogType.Warning)
            return;

        // This is a warning, so if log messages are routed back into this handler it is dropped by
        // the type filter above and does not recurse.
        Debug.LogWarning("HandleLog");
        
        if (!gameAnalyticsTracker.gameObject.activeInHierarchy) {
            Debug.Log("GEN1_USUARIO_ACTIVO_INVALIDO ("+logString+"): "+stackTrace);
            HabilitarGameAnalytics();
			GA.API.Error.NewEvent(GA_Error.SeverityType.critical,"GEN1_USUARIO_ACTIVO_INVALIDO ("+logString+"): "+stackTrace);
        }
			
        GA.API.Debugging.HandleLog(logString,stackTrace,type);
    }
        
	private FlurryApi api;
    
    /// <summary>
    /// Fetches the Chartboost and Flurry singletons and runs the launch-conversion bookkeeping.
    /// inicializado is set first, so the EventoTrackSecondDay call at the end, which reaches
    /// Flurry() through TrackEvento, sees setup as done and does not re-enter this method.
    /// </summary>
    public void Inicializar() 
	{
        this.inicializado = true;
        this.chartboost =ChartboostApi.GetInstance();
		this.flurry = FlurryApi.GetInstance();
        this.enviadoFirstLaunch = PlayerPrefs.GetInt("enviado_first_launch", 0) != 0;

        // The first branch runs only while the flag is unset and GameConfig reports no local data.
        // It stores the flag, saves the next calendar day as a short date string and reports the
        // first-launch conversion. When local data already exists, the flag is never written. The
        // empty default read below then never equals today's date, so nothing is reported.
        if (!enviadoFirstLaunch && !GameConfig.GetLocalDataExist()) {
            PlayerPrefs.SetInt("enviado_first_launch", 1);
            PlayerPrefs.SetString("dia_second_launch", DateTime.Now.AddDays(1).ToString("d"));
            zaltanix.util.AnalyticsConversionReport.reportConversionParameters("CONVERSION_ID","CONVERSION_LABEL_FIRST_LAUNCH","1.000");
        } else if (PlayerPrefs.GetString("dia_second_launch", string.Empty) == DateTime.Now.ToString("d")) {
            zaltanix.util.AnalyticsConversionReport.reportConversionParameters("CONVERSION_ID","CONVERSION_LABEL_SECOND_DAY","1.000");
            PlayerPrefs.SetString("dia_second_launch", string.Empty);
            EventoTrackSecondDay();
        }
    }
	
	public static AnalyticsApi GetInstance()
    {
		return _instance;
    }

    /// <summary>
    /// Lazy accessor: the first use runs Inicializar, so event methods work even if nothing called
    /// it explicitly; Flurry() below follows the same rule.
    /// </summary>
    private ChartboostApi Chartboost() {
        if(!inicializado) Inicializar();
        return chartboost;
    }

	private FlurryApi Flurry() {
		if(!inicializado) Inicializar();
		return flurry;
	}
	
	
	
	/// <summary>
	/// Maps a soft-currency amount to a range label by checking upper bounds in ascending order, so
	/// the first bound the amount does not exceed wins. For example, 1000 gives "0-1000", 1001
	/// gives "1001-5000", 1000000 gives "600001-1000000", and any negative amount falls into
	/// "0-1000".
	/// </summary>
	private string ConversorMoneda(int moneda) {
		if (moneda <= 1000)
			return "0-1000";
		if (moneda <= 5000)
			return "1001-5000";
		if (moneda <= 15000)
			return "5001-15000";
		if (moneda <= 25000)
			return "15001-25000";
		if (moneda <= 50000)
			return "25001-50000";
		if (moneda <= 100000)
			return "50001-100000";
		if (moneda <= 150000)
			return "100001-150000";
		if (moneda <= 200000)
			return "150001-200000";
		if (moneda <= 400000)
			return "200001-400000";
		if (moneda <= 600000)
			return "400001-600000";
		if (moneda <= 1000000)
			return "600001-1000000";
		if (moneda >= 1000000)
			return "1000000+";
		
		return "UNDEFINED "+moneda;
	}

	/// <summary>
	/// Zero and negative amounts give "0"; otherwise the same ascending scan applies. So 10 gives
	/// "1-10", 11 gives "11-20", and 500 gives "301-500" rather than "500+".
	/// </summary>
	private string ConversorMonedaPremium(int moneda) {
		if (moneda < 1)
			return "0";
		if (moneda <= 10)
			return "1-10";
		if (moneda <= 20)
			return "11-20";
		if (moneda <= 30)
			return "21-30";
		if (moneda <= 50)
			return "31-50";
		if (moneda <= 75)
			return "51-75";
		if (moneda <= 100)
			return "76-100";
		if (moneda <= 150)
			return "101-150";
		if (moneda <= 200)
			return "151-200";
		if (moneda <= 300)
			return "201-300";
		if (moneda <= 500)
			return "301-500";
		if (moneda >= 500)
			return "500+";
		
		return "UNDEFINED "+moneda;
	}
	
	/// <summary>
	/// Buckets a float day count with no separate zero case, so 0 and 5 both give "1-5" and 5.5
	/// gives "6-10". A NaN fails every comparison and reaches the final UNDEFINED label.
	/// </summary>
	private string ConversorDiasRegistrado(float dias) {
		if (dias <= 5f)
			return "1-5";
		if (dias <= 10f)
			return "6-10";
		if (dias <= 20f)
			return "11-20";
		if (dias <= 30f)
			return "21-30";
		if (dias <= 50f)
			return "31-50";
		if (dias <= 75f)
			return "51-75";
		if (dias <= 100f)
			return "76-100";
		if (dias <= 150f)
			return "101-150";
		if (dias <= 200f)
			return "151-200";
		if (dias <= 300f)
			return "201-300";
		if (dias <= 500f)
			return "301-500";
		if (dias >= 500f)
			return "500+";
		
		return "UNDEFINED "+dias;
	}
	
	
	
	/// <summary>
	/// Both overloads pass straight to the Android Facebook plugin; the second adds a numeric
	/// value, which the purchase, content-view and rating events use.
	/// </summary>
	private void TrackFb(string eventName,Dictionary<string,object> parameters) {
        FacebookAndroid.logEvent(eventName, parameters);
    }
    private void TrackFb(string eventName, double valueToSum, Dictionary<string, object> parameters) {
        FacebookAndroid.logEvent(eventName, valueToSum, parameters);
    }
	
	/// <summary>
	/// The GameAnalytics business amount is an integer in hundredths of the currency unit,
	/// truncated by the cast: a price of 2.5 becomes 250.
	/// </summary>
	private void TrackCompraGA(string eventName, string moneda, float precio) {
		GA.API.Business.NewEvent(eventName,moneda,(int)(precio*100));
	}
	/// <summary>
	/// Fans one event out to three back ends in order. Flurry receives the name with the parameter
	/// dictionary and the timed flag. GameAnalytics gets a design event with the name alone. Google
	/// Universal Analytics gets an event hit in the "general" category with no label and a value of
	/// -1. So only Flurry sees the parameters.
	/// </summary>
	private void TrackEvento(string eventName, Dictionary<string,string> parameters,bool isTimed) {
		Debug.Log("TrackEvento: " + eventName);
		Flurry().logEventWithParameters(eventName, parameters, isTimed);
		GA.API.Design.NewEvent(eventName);
		GoogleUniversalAnalytics.Instance.sendEventHit("general",eventName,null,-1);
	}
	
	/// <summary>
	/// Sends a warning-level GameAnalytics error whose text is the given message followed by the
	/// stack trace captured at this call.
	/// </summary>
	public void RegistrarError(string str){
		Debug.Log("RegistrarError: " + str);
		GA.API.Error.NewEvent(GA_Error.SeverityType.warning,str+" - "+StackTraceUtility.ExtractStackTrace());
	}
	
	
//////////////////////////////////////////////////////////////
////////////////////////../////././EVENTOS REALES ///////////
////////////////////////../////././///////////////////////
	
	public void EventoTrackInApp(string titulo, string idPack, float precio, String currency) {
		// Reports a completed in-app purchase to every channel. The conversion report receives the
		// price as text, and the shared event carries pack, currency, price and player level.
		// GameAnalytics records the amount in hundredths, and Facebook logs the standard purchase
		// event with the price as its summed value.
		Debug.Log("EventoTrackInApp: " + titulo + " idPack "+idPack+ " precio "+precio+" currency "+currency + " lastTicketID "+InAppsApi.lastTickedID);
		string eventName = "GEN1_COMPRA";

		zaltanix.util.AnalyticsConversionReport.reportConversionParameters("CONVERSION_ID","CONVERSION_LABEL_PURCHASE",precio + "");

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Cantidad","1");
        parameters.Add("Tipo",titulo);
        parameters.Add("IdPack",idPack);
        parameters.Add("Divisa", currency);
        parameters.Add("Precio",precio+"");
        parameters.Add("Nivel",""+Usuario.GetInstance().Nivel);
        TrackEvento(eventName,parameters, false);

		TrackCompraGA(eventName,currency,precio);

        // The transaction and the matching item hit both read InAppsApi.lastTickedID at call time,
        // so the purchase flow has to have stored the ticket before this runs.
        GoogleUniversalAnalytics.Instance.sendTransactionHit(InAppsApi.lastTickedID,"Android",(double)precio,0,0,currency);
        GoogleUniversalAnalytics.Instance.sendItemHit(InAppsApi.lastTickedID,idPack,precio,1,idPack,string.Empty,currency);

		Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();            
        parametersFacebook.Add("fb_num_items", 1);
        parametersFacebook.Add("fb_content_type", titulo);
		parametersFacebook.Add("fb_content_id", idPack);
        parametersFacebook.Add("fb_currency", currency);
        TrackFb("fb_mobile_purchase", precio,parametersFacebook);        
    }
	
	/// <summary>
	/// The price arrives as the caller's string and is passed through unparsed to both
	/// dictionaries.
	/// </summary>
	public void EventoTrackInGame(string titulo, string precio) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Titulo",titulo);
        parameters.Add("Precio",precio);
        TrackEvento("GEN1_INGAME",parameters,false);

		Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();            
        parametersFacebook.Add("Titulo", titulo);
        parametersFacebook.Add("Precio", precio);
        
        TrackFb("GEN1_INGAME",parametersFacebook);        
    }
    
    /// <summary>
    /// The offer number goes to Facebook as a string, matching the Flurry parameter; the player
    /// level goes only to the shared event.
    /// </summary>
    public void EventoTrackCompraOferta(int numOferta) {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("NumeroOferta",""+numOferta);
        parameters.Add("Nivel",""+Usuario.GetInstance().Nivel);
        TrackEvento("GEN1_COMPRA_OFERTA",parameters,false);

        Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();            
        parametersFacebook.Add("NumeroOferta", ""+numOferta);
 
        TrackFb("GEN1_COMPRA_OFERTA",parametersFacebook);               
    }

    /// <summary>
    /// The level is sent as a tier from ConvertirNivelATier, not as the raw value: level 45 reports
    /// TierNivel 4.
    /// </summary>
    public void EventoTrackCompraBuffo(int numBuffo, int nivel) {
        var tierNivel = ConvertirNivelATier(nivel);
        
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("NumeroBuffo",""+numBuffo);
        parameters.Add("TierNivel",""+tierNivel);
        TrackEvento("GEN1_COMPRA_BUFFO",parameters,false);
        
        Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();            
        parametersFacebook.Add("NumeroBuffo", "" + numBuffo);
        parametersFacebook.Add("TierNivel", "" + tierNivel);
        
        TrackFb("GEN1_COMPRA_BUFFO", parametersFacebook);    
    }

    /// <summary>
    /// Records the name of Unity's current internet reachability value at the moment of the call,
    /// such as NotReachable, alongside the disconnect.
    /// </summary>
    public void EventoTrackGameplayDisconnect()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("AlcanceInternet", Application.internetReachability.ToString());
        TrackEvento("GameplayDisconnect", parameters, false);

        Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();
        parametersFacebook.Add("AlcanceInternet", Application.internetReachability.ToString());              
        TrackFb("GameplayDisconnect", parametersFacebook);
    }

    /// <summary>
    /// Same reachability snapshot as the disconnect event, sent under the reconnect name.
    /// </summary>
    public void EventoTrackGameplayReconnect() {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("AlcanceInternet", Application.internetReachability.ToString());
        TrackEvento("GameplayReconnect", parameters, false);

        Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();
        parametersFacebook.Add("AlcanceInternet", Application.internetReachability.ToString());              
        TrackFb("GameplayReconnect", parametersFacebook);
    }
    
    /// <summary>
    /// Same reachability snapshot, sent under the name for the Photon connection drop.
    /// </summary>
    public void EventoTrackPhotonDisconnect() {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("AlcanceInternet", Application.internetReachability.ToString());
        TrackEvento("PhotonDisconnect", parameters, false);

        Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();

        parametersFacebook.Add("AlcanceInternet", Application.internetReachability.ToString());
        
        TrackFb("PhotonDisconnect", parametersFacebook);
    }
    
    /// <summary>
    /// Only levels 5 and 10 produce an event, named by appending the level, as in
    /// GEN1_ALCANZO_NIVEL_5; every other level sends nothing, and both dictionaries stay empty.
    /// </summary>
    public void EventoTrackNivel(int nivel) {
        var parameters = new Dictionary<string, string>();
        var parametersFacebook = new Dictionary<string, object>();
        if (nivel == 5 || nivel == 10) {
            TrackEvento("GEN1_ALCANZO_NIVEL_" + nivel, parameters, false);
            TrackFb("GEN1_ALCANZO_NIVEL_" + nivel, parametersFacebook);    
        }
    }
    
    /// <summary>
    /// Victory here, and defeat in the next method, go only through TrackEvento; no Facebook event
    /// is logged for either.
    /// </summary>
    public void EventoTrackRetoCompleted(string reto, int duracion) {
        var parameters = new Dictionary<string, string>();
        parameters.Add("ID", reto);
        parameters.Add ("Duracion", "" + duracion);
        TrackEvento("GEN1_RETO_VICTORIA", parameters, false);

		
    }
    
    public void EventoTrackRetoFailed(string reto, int duracion) {
        var parameters = new Dictionary<string, string>();
        parameters.Add("ID", reto);
        parameters.Add ("Duracion", "" + duracion);
        TrackEvento("GEN1_RETO_DERROTA", parameters, false);
    }

    /// <summary>
    /// Level and duration are sent as composite strings rather than numbers: campaign 2, level 7
    /// and duration 95 give Nivel "2_7" and Duracion "2_7_95". Lives are sent as a separate value.
    /// Facebook gets only the level, through its standard level-achieved event.
    /// </summary>
    public void EventoTrackPassLevelCampaign(int numCampaign, int nivel, int vidas, int duracion) {
        int nivelGlobal = nivel;
        var nivelCampana = numCampaign + "_" + nivelGlobal;
        var tiempoPasado = nivelCampana + "_" + duracion;
        
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Nivel",""+nivelCampana);
        parameters.Add("Vidas", ""+vidas);
        parameters.Add("Duracion",""+tiempoPasado);
        TrackEvento("GEN1_CAMPANA_VICTORIA",parameters,false);
        
        Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();            
        parametersFacebook.Add("fb_level", nivelCampana);
        TrackFb("fb_mobile_level_achieved",parametersFacebook);
    }

    /// <summary>
    /// Uses the same composite keys as the victory event, without lives; Facebook receives the
    /// custom defeat name instead of a standard event.
    /// </summary>
    public void EventoTrackLostLevelCampaign(int numCampaign, int nivel, int duracion) {         
        int nivelGlobal = nivel;
        var nivelCampana = numCampaign + "_" + nivelGlobal;
        var tiempoPasado = nivelCampana + "_" + duracion;      

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Nivel",""+nivelCampana);
        parameters.Add("Duracion",""+tiempoPasado);
        TrackEvento("GEN1_CAMPANA_DERROTA",parameters,false);
        
        Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();            
        parametersFacebook.Add("Nivel", nivelCampana);
        TrackFb("GEN1_CAMPANA_DERROTA",parametersFacebook);
    }
    
    /// <summary>
    /// The checkpoint string is appended to the event name, so each tutorial step becomes a
    /// separate event: "3" gives GEN2_TUTORIAL_PASO_3.
    /// </summary>
    public void EventoTrackTutorial(string numCheckTutorial) {
        
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        TrackEvento("GEN2_TUTORIAL_PASO_"+numCheckTutorial,parameters,false);
        
        Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();            
        TrackFb("GEN2_TUTORIAL_PASO_"+numCheckTutorial,parametersFacebook);
    }
    
    /// <summary>
    /// The duration goes to Flurry as a string and to Facebook as the raw int.
    /// </summary>
    public void EventoTrackTutorial(string numCheckTutorial, int duracion) {

        var parameters = new Dictionary<string, string>();
        parameters.Add("Duracion", duracion.ToString());
        TrackEvento("GEN2_TUTORIAL_PASO_"+numCheckTutorial,parameters,false);
        
        var parametersFacebook = new Dictionary<string, object>();
        parametersFacebook.Add("Duracion", duracion);
        TrackFb("GEN2_TUTORIAL_PASO_"+numCheckTutorial,parametersFacebook);
    }

    /// <summary>
    /// The shared back ends get the custom completion name, while Facebook receives its standard
    /// tutorial-completion event.
    /// </summary>
    public void EventoTrackTutorialCompletado() {
        
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        TrackEvento("GEN2_TUTORIAL_COMPLETADO",parameters,false);
        
        Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();            
        TrackFb("fb_mobile_tutorial_completion",parametersFacebook);
    }
    
    /// <summary>
    /// Same split as tutorial completion: a custom name for the shared back ends and the standard
    /// registration event for Facebook.
    /// </summary>
    public void EventoTrackCompletarRegistro() {      

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		
		TrackEvento("GEN1_REGISTRO_COMPLETADO",parameters,false);
		
		Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();            

		TrackFb("fb_mobile_complete_registration",parametersFacebook);
	}
    
    /// <summary>
    /// Called from Inicializar on the matching next-day launch; Facebook receives a content-view
    /// event with a summed value of 0.
    /// </summary>
    public void EventoTrackSecondDay() {      
        
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        
        TrackEvento("GEN1_SEGUNDO_DIA",parameters,false);
        
        Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();            

        TrackFb("fb_mobile_content_view",0,parametersFacebook);        
    }

	public void EventoTrackRegistroShow() {      

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		
		TrackEvento("GEN1_REGISTRO_MOSTRADO",parameters,false);
		
		Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();            

        TrackFb("GEN1_REGISTRO_MOSTRADO",parametersFacebook);
	}
	
	/// <summary>
	/// Facebook gets a rating of 5 with a maximum of 5 on every call, since the method takes no
	/// score.
	/// </summary>
	public void EventoTrackRatearJuego() {

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		
		TrackEvento("GEN1_RATEO_JUEGO",parameters,false);
		
        Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();       
        parametersFacebook.Add("fb_max_rating_value",5);     
		TrackFb("fb_mobile_rate",5,parametersFacebook);
    }
    
    /// <summary>
    /// The mode string is forwarded unchanged as Tipo to both dictionaries.
    /// </summary>
    public void EventoTrackJugarPartida(string modo) {

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Tipo", modo);
        
        TrackEvento("GEN2_JUEGO_PARTIDA",parameters,false);

        Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();       
        parametersFacebook.Add("Tipo", modo);     
             
        TrackFb("GEN2_JUEGO_PARTIDA",parametersFacebook);
    }
    
    /// <summary>
    /// Mode and duration are both passed through as the caller's strings.
    /// </summary>
    public void EventoTrackAcabarPartida(string modo, string duracion) {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Tipo",modo);
        parameters.Add("Duracion",duracion);
        TrackEvento("GEN1_ACABO_PARTIDA",parameters,false);

        Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();       
        parametersFacebook.Add("Tipo", modo);
        parametersFacebook.Add("Duracion", duracion); 
             
        TrackFb("GEN1_ACABO_PARTIDA",parametersFacebook);
    }
    
    /// <summary>
    /// Carries no parameters; only the event name reaches each back end.
    /// </summary>
    public void EventoTrackConectarFacebook() {

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		
		TrackEvento("GEN1_CONECTO_FACEBOOK",parameters,false);
		
		Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();       
       
		TrackFb("GEN1_CONECTO_FACEBOOK",parametersFacebook);        
    }
    
	public void EventoTrackConectarCenter() {

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		
		TrackEvento("GEN1_CONECTO_CENTER",parameters,false);
		
		Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();       
		
		TrackFb("GEN1_CONECTO_CENTER",parametersFacebook);        
	}
	
	/// <summary>
	/// The platform name is sent as Tipo, so one event name covers every sharing target.
	/// </summary>
	public void EventoTrackCompartirRedesSociales(string plataforma) {

		Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Tipo", plataforma);
		TrackEvento("GEN1_COMPARTIDO_REDES_SOCIALES",parameters,false);
		
		Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();       
        parametersFacebook.Add("Tipo", plataforma);
		
		TrackFb("GEN1_COMPARTIDO_REDES_SOCIALES",parametersFacebook);        
	}
	
	public void EventoTrackInvitarAmigosFacebook() {

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		
		TrackEvento("GEN1_INVITO_AMIGOS",parameters,false);
		
		Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();       
		
		TrackFb("GEN1_INVITO_AMIGOS",parametersFacebook);        
	}
	
	/// <summary>
	/// This method and the next send the same event name and differ only in the Tipo value, Directo
	/// or Boton.
	/// </summary>
	public void EventoTrackEditarAvatarDirecto() {

		Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Tipo", "Directo");
		TrackEvento("GEN1_EDITAR_AVATAR",parameters,false);
		
		Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();       
        parametersFacebook.Add("Tipo", "Directo");
		
		TrackFb("GEN1_EDITAR_AVATAR",parametersFacebook);        
	}
	
	public void EventoTrackEditarAvatarBoton() {

		Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Tipo", "Boton");
		TrackEvento("GEN1_EDITAR_AVATAR",parameters,false);
		
		Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();       
		parametersFacebook.Add("Tipo", "Boton");
		
		TrackFb("GEN1_EDITAR_AVATAR",parametersFacebook);        
	}
	
	/// <summary>
	/// The notification type is forwarded as Tipo to both dictionaries.
	/// </summary>
	public void EventoTrackNotificacionPushPulsada(string tipo) {
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("Tipo", tipo);
		TrackEvento("GEN1_NOTIFICACION_PUSH_PULSADA",parameters,false);
		
		Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();       
		parametersFacebook.Add("Tipo", tipo);
		
		TrackFb("GEN1_NOTIFICACION_PUSH_PULSADA",parametersFacebook);        
	}
	
	/// <summary>
	/// Sends only custom events and adds the player's country from the local user data. Facebook
	/// receives price and level as numbers, while the shared event gets them as text.
	/// </summary>
	public void EventoTrackInAppPrimera(string titulo, string idPack, float precio, string currency) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("Titulo",titulo);
		parameters.Add("IdPack",idPack);
		parameters.Add("Precio", precio+ "");
		parameters.Add("Divisa", currency);
		parameters.Add("Nivel", "" + Usuario.GetInstance().Nivel);
        parameters.Add("Pais", GameConfig.GetUsuarioLocalData().GetPais());
		TrackEvento("GEN1_COMPRA_PRIMERA",parameters,false);
		
		Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();            
		parametersFacebook.Add("Titulo", titulo);
		parametersFacebook.Add("IdPack", idPack);
		parametersFacebook.Add("Precio", precio);
		parametersFacebook.Add("Divisa", currency);
        parametersFacebook.Add("Nivel", Usuario.GetInstance().Nivel);
        parametersFacebook.Add("Pais", GameConfig.GetUsuarioLocalData().GetPais());
		TrackFb("GEN1_COMPRA_PRIMERA",parametersFacebook);      
	}

	/// <summary>
	/// The version string is the only parameter sent with the download-failure event.
	/// </summary>
	public void EventoTrackErrorDescargandoAtlasHD(string version) {
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("Version",version);
		TrackEvento("GEN1_ERROR_DESCARGA_ATLAS_HD",parameters,false);
		
		Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();            
		parametersFacebook.Add("Version", version);
		
		TrackFb("GEN1_ERROR_DESCARGA_ATLAS_HD",parametersFacebook);      
	}
    
    /// <summary>
    /// Campaign and PvP matches share the event name GEN1_PARTIDA_SIN_TORRE_FARMEO, and the Nivel
    /// value tells them apart: campaign 2 level 7 sends "2_7".
    /// </summary>
    public void EventoTrackCampaignSinTorreFarmeo(int numCampaign, int nivel) {
        int nivelGlobal = nivel;
        var nivelCampana = numCampaign + "_" + nivelGlobal;
        
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Nivel",""+nivelCampana);
        TrackEvento("GEN1_PARTIDA_SIN_TORRE_FARMEO",parameters,false);

        Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();
        parametersFacebook.Add("Nivel", nivelCampana);
        TrackFb("GEN1_PARTIDA_SIN_TORRE_FARMEO",parametersFacebook);            
    }

    /// <summary>
    /// The "pvp_" prefix keeps these values apart from campaign ones under the shared event name:
    /// level 12 sends "pvp_12".
    /// </summary>
    public void EventoTrackPvpSinTorreFarmeo(int nivel) {
        var nivelRival = "pvp_" + nivel;
        
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Nivel",nivelRival);
        TrackEvento("GEN1_PARTIDA_SIN_TORRE_FARMEO",parameters,false);
        
        Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();
        parametersFacebook.Add("Nivel", nivelRival);
        TrackFb("GEN1_PARTIDA_SIN_TORRE_FARMEO",parametersFacebook);            
    }
    
    /// <summary>
    /// Levels up to 19 give tier 1, tiers 2 to 4 cover ten levels each up to 49, and tier 5 covers
    /// 50 to 74. From 75 upward the tier starts at 6, and the loop adds one for each 25-level bound
    /// from 99 that the level exceeds. So 80 stays at 6, 100 gives 7, and 130 gives 8, being above
    /// 99 and 124 but not 149. Zero and negative levels fall into tier 1, and every branch replaces
    /// the -1 start value.
    /// </summary>
    private int ConvertirNivelATier(int nivel) {
        int tierNivel = -1;
        if (nivel <= 19) {
            tierNivel = 1;
        } else if (nivel <= 29) {
            tierNivel = 2;
        } else if (nivel <= 39) {
            tierNivel = 3;
        } else if (nivel <= 49) {
            tierNivel = 4;
        } else if (nivel <= 74) {
            tierNivel = 5;
        } else {
            tierNivel = 6;
            for (int rango = 99; nivel > rango; rango+=25) {
                tierNivel++;
            }
        }
        return tierNivel;
    }

    public void EventoTrackSaqueoAcabado(int nivel, float porcentajeExito) {
        
        var tierNivel = ConvertirNivelATier(nivel);
        
        int tierExito = 1;
        // Counts the bounds 9, 19, 29 and so on that the percentage exceeds, starting at 1. So 0
        // to 9 gives 1, 25 gives 3 and 100 gives 11, while a fraction such as 0.8 stays in tier 1.
        for (float exito = 9; porcentajeExito > exito; exito+=10) {
            tierExito++;
        }

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("TierNivel",""+tierNivel);
        parameters.Add("TierExito",""+tierExito);
        TrackEvento("GEN1_SAQUEO_ACABADO",parameters,false);
        
        Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();
        parametersFacebook.Add("TierNivel","" + tierNivel);
        parametersFacebook.Add("TierExito","" + tierExito);
        TrackFb("GEN1_SAQUEO_ACABADO",parametersFacebook);            
    }
    
    public void EventoTrackRetarAmigo(int nivel) {
        
        var tierNivel = ConvertirNivelATier(nivel);
        
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("TierNivel",""+tierNivel);
        TrackEvento("GEN1_RETO_AMIGO",parameters,false);
        
        Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();
        parametersFacebook.Add("TierNivel","" + tierNivel);
        TrackFb("GEN1_RETO_AMIGO",parametersFacebook);            
    }

    /// <summary>
    /// Protected helper that sends one name down both paths. Null dictionaries are replaced with
    /// empty ones, so TrackEvento and TrackFb always receive a dictionary. Dictionaries from the
    /// caller are passed through as given.
    /// </summary>
    protected void TrackEventDirect(string eventName, Dictionary<string,string> parametros = null, Dictionary<string,object> parametrosFacebook = null) {
        if (parametros == null) {
            parametros = new Dictionary<string, string>();
        }
        if (parametrosFacebook == null) {
            parametrosFacebook = new Dictionary<string, object>();
        }
        
        this.TrackEvento(eventName, parametros, false);
        this.TrackFb(eventName, parametrosFacebook);
    }
	
	/// <summary>
	/// The video helpers pass null for both dictionaries, so these events carry no parameters.
	/// </summary>
	public void TrackVideo() {
		TrackEventDirect("GEN3_VIDEO", null, null);
	}
    
    public void TrackVideoPosiblePopUp() {
        TrackEventDirect("GEN3_VIDEO_POSIBLE_POPUP", null, null);
    }   
    
    public void TrackVideoImposibleNoHay() {
        TrackEventDirect("GEN3_VIDEO_IMPOSIBLE_NOHAY", null, null);
    }
    
    public void TrackVideoImposibleMaximo() {
        TrackEventDirect("GEN3_VIDEO_IMPOSIBLE_MAXIMO", null, null);
    }

    /// <summary>
    /// The zone string is the only parameter and goes to both dictionaries under the lowercase key
    /// zona.
    /// </summary>
    public void TrackVideoVisto(string zona) {
        
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("zona", zona);
        TrackEvento("GEN3_VIDEO_VISTO",parameters,false);
        
        Dictionary<string, object> parametersFacebook = new Dictionary<string, object>();
        parametersFacebook.Add("zona", zona);
        TrackFb("GEN3_VIDEO_VISTO",parametersFacebook);            
    }
}
