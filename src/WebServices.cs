using UnityEngine;using System.Collections;using System;using System.Collections.Generic;using System.Threading;
/// <summary>
/// SAQUEOS is pinned to 18, one past BI, so the numbering of later values does not shift if earlier
/// entries change.
/// </summary>
public enum PETICION_TIPO {STATUS,INICIALIZACION,GEOIP,SHOP,EDIFICIO,MEJORA,LINK,FRIENDS,SOCIAL_ACTIONS,INAPPS,PARTIDAS,RANKING,LOGROS,GENERAL,MISIONES,CAMPAIGN,PROMOCODES,BI,SAQUEOS=18,RETOS,CLAN}
/**Clase que gestiona las llamadas a los WebServices*/
public class WebServices : MonoBehaviour {
	private const float DELAY_AFTER_ERROR_CALL = 1f;private const float DELAY_AFTER_CALL = 0.1f;private static WebServices _instance;
	private Peticion target;
	/**lista de peticiones*/
	private Queue<Peticion> peticiones = new Queue<Peticion>();
	/**lista de peticiones criticas*/
	private List<Peticion> peticionesCriticas = new List<Peticion>();
	/// <summary>
	/// Singleton kept across scene loads; a second copy in a later scene destroys itself.
	/// </summary>
	void Awake(){if(_instance==null){DontDestroyOnLoad(gameObject);_instance=this;}else if(_instance.gameObject!=gameObject){Destroy(gameObject);}}
	public void Start(){StartCoroutine(AutoChecking());}
	public static WebServices GetInstance() {return _instance;}
	public void AddPeticion(Peticion pet){peticiones.Enqueue(pet);}
	/// <summary>
	/// Runs one request at a time forever; critical requests at the head of their list take
	/// priority over the normal queue.
	/// </summary>
	IEnumerator AutoChecking() {
		while(true){
			// A critical request is taken from its list and reinserted on failure, so it repeats
			// until it succeeds or exceeds its attempts.
			if(peticionesCriticas.Count>0){target=peticionesCriticas[0];peticionesCriticas.RemoveAt(0);}
			if (target==null && peticiones.Count > 0) {target = peticiones.Dequeue();}
			if (target!=null) {yield return StartCoroutine(target.Ejecutar());}else{yield return 0;}
			if(target!=null){
				if (target.resultadoOk==false) {
					// Failed requests with attempts left are retried: critical ones go to the
					// front, normal ones to the back of the queue.
					if (target.critica && !target.IsIntentosExcedidos ()) {peticionesCriticas.Insert (0, target);} else if (!target.IsIntentosExcedidos ()) {peticiones.Enqueue (target);}
					yield return new WaitForSeconds (DELAY_AFTER_ERROR_CALL);
				} else {yield return new WaitForSeconds (DELAY_AFTER_CALL);}
			}
			target=null;
		}
	}
	/**Devuelve la última pericion*/
	public Peticion GetTarget() {return this.target;}
	private static string _urlServer = "https://gameserver.example/";
	private static string _urlServerDebug = "https://gameserver-dev.example/";
	/// <summary>
	/// Debug builds always use the debug server; the setter changes only the release address.
	/// </summary>
	public static string urlServer{get{return UnityEngine.Debug.isDebugBuild?_urlServerDebug:_urlServer;}set{ _urlServer=value;}}
	public static string GetUrlServer() {return urlServer;}
}
