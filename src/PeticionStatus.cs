/*
 * Builds a status request that queues itself in WebServices on construction; the WebServices loop
 * later runs Ejecutar as a coroutine. Ejecutar posts the JSON parameters with an encrypted copy,
 * waits up to tiempoMaximoEspera, validates the reply's fields and security value, then copies
 * server values into GameConfig. resultadoOk tells the queue whether to retry, and
 * resultadoLogicoOk reports whether the client version is accepted.
 */
using UnityEngine;using System;using System.Collections;using System.Collections.Generic;using System.Reflection;using zaltanix.osiris;using MiniJSON;using System.Text;
/**PeticionStatus*/
public class PeticionStatus : Peticion {
	public bool registradoPreviamente{get; set;}
    /// <summary>
    /// critica is false, so WebServices re-enqueues a failed request in the normal queue until
    /// IsIntentosExcedidos reports the attempts are used up.
    /// </summary>
    public PeticionStatus() {tiempoConsumido=0f;tiempoConsumidoFinal=0f;critica=false;
        this.url = WebServices.GetUrlServer() + "status.php";
        Debug.Log("PeticionStatus url = " + this.url);
        this.tipo = PETICION_TIPO.STATUS;
        resultadoOk = false;//FALSE para enviar de entrada la peticion
        resultadoLogicoOk = true;intentos = 0;intentosMAX = 3;
        ejecutandose = false;
        // The device id is added first so the indexer below overwrites it with the stored user id
        // rather than adding a duplicate key.
        parametrosDic.Add("id_user",SystemInfo.deviceUniqueIdentifier);
        if (GameConfig.GetLocalDataExist()){parametrosDic["id_user"] = GameConfig.GetUsuarioLocalData().GetId();}
        // Registration must come last, because the url and parameters have to be set before the
        // queue can run this request.
        WebServices.GetInstance().AddPeticion(this);
    }
    
    public override IEnumerator Ejecutar() {
        this.ejecutandose = true;
        // The attempt is counted before sending, so timeouts and errors also count toward
        // intentosMAX.
        this.intentos++;
        tiempoConsumido=0f;
        string parametro = Json.Serialize(this.parametrosDic);
        WWWForm form = new WWWForm();
        form.AddField("data",parametro);
        form.AddField("data2",WWW.EscapeURL(Peticion.Encrypt(parametro)));
        WWW www = new WWW(this.url, form);
        // Polls once per frame, adding deltaTime; a break on timeout leaves www unfinished, which
        // the check below treats as an error.
        while(!www.isDone){
            tiempoConsumido+=Time.deltaTime;
            if(tiempoConsumido>=tiempoMaximoEspera)
                break;
            yield return null;
        }
        if (!www.isDone || !String.IsNullOrEmpty(www.error)){
            respuestaText = String.Format("Error :! {0}", www.error);
            Debug.LogError("PETICIONWEB (" + this.tipo + ") FAIL : " + respuestaText);
            tiempoConsumidoFinal=tiempoConsumido;
            resultadoOk = false;
            yield break;
        }
        tiempoConsumidoFinal=tiempoConsumido;
        respuestaText = www.text;
        Debug.Log("PETICIONWEB (" + this.tipo + ") OK : " + respuestaText);
        IDictionary datos = (IDictionary)Json.Deserialize(respuestaText);
        // Unparseable JSON or any missing key leaves resultadoOk false, so the queue retries.
        if (datos == null || !datos.Contains ("resultado") || !datos.Contains ("time") || !datos.Contains ("mensaje") || !datos.Contains ("security")){
            resultadoOk = false;
            yield break;
        }
        // Accepted only when resultado is "1" and Encrypt of resultado, time and mensaje
        // concatenated equals security; e.g. "1", "T", "ok" must match Encrypt("1Tok"). A mismatch
        // falls through to the final else and is retried.
        if (datos["resultado"].ToString() == "1" && Peticion.Encrypt(datos["resultado"].ToString() + datos["time"].ToString() + datos["mensaje"].ToString()) == datos["security"].ToString()) {
            resultadoOk = true;msg = datos["mensaje"].ToString();
            if (datos.Contains ("reg")){
                this.registradoPreviamente = false;
                if (datos["reg"].ToString() == "1") {this.registradoPreviamente = true;}
            }
            // The version checks below decide resultadoLogicoOk; without a version key it stays
            // false.
            resultadoLogicoOk = false;
            msg="UPDATE_VERSION";
            if (datos.Contains ("force_server_photon")) GameConfig.forceServerPhoton=datos["force_server_photon"].ToString();
            if (datos.Contains ("fecha_ref")){
                //dd-MM-yyyy H:mm:ss
                GameConfig.fechaReferenciaServidor = DateTime.ParseExact(datos["fecha_ref"].ToString(),"dd-MM-yyyy H:mm:ss",null);
                GameConfig.tiempoRealReferenciaServidor=Time.realtimeSinceStartup;
            }
            if (datos.Contains("version")){
                // InvariantCulture makes "3.1" parse with a dot on any device locale. Version 3.0
                // gives true and 3.2 gives false.
                GameConfig.SetVersionMasReciente(float.Parse((string)datos["version"], System.Globalization.CultureInfo.InvariantCulture));
                if(3.1f>=GameConfig.GetVersionMasReciente()) resultadoLogicoOk = true;
            }
            // On Android, version_android overrides the result above, e.g. version 3.0 but
            // version_android 3.5 ends false.
            if(Plataforma.GetPlataforma() == Plataforma.PLATAFORMA.ANDROID) 
				if (datos.Contains("version_android")){
                GameConfig.SetVersionMasReciente(float.Parse((string)datos["version_android"], System.Globalization.CultureInfo.InvariantCulture));
                if(3.1f>=GameConfig.GetVersionMasReciente()) resultadoLogicoOk = true;
				else resultadoLogicoOk = false;
			}
            if (datos.Contains ("reto_id"))
                GameConfig.idReto = datos["reto_id"].ToString();
            if (datos.Contains ("reto_inicio")){
                GameConfig.fechaInicioReto = DateTime.ParseExact(datos["reto_inicio"].ToString(),"dd-MM-yyyy",null);
            }

            int i = 1;
            List<string> nicksGanadoresReto = new List<string>();
            // Collects reto_ganador1_nick, 2 and so on, stopping at the first missing index, so
            // keys 1, 2, 4 yield only two nicks.
            while (datos.Contains ("reto_ganador"+i+"_nick")){
                nicksGanadoresReto.Add(datos["reto_ganador"+i+"_nick"].ToString());
                i++;
            }
            GameConfig.nicksGanadoresReto = nicksGanadoresReto.ToArray();
            i = 1;
            List<int> skinsGanadoresReto = new List<int> ();
            // Skins are counted separately, so their array length may differ from the nicks'.
            while (datos.Contains ("reto_ganador" + i + "_skin")) {
                skinsGanadoresReto.Add (int.Parse (datos ["reto_ganador" + i + "_skin"].ToString ()));
                i++;
            }
            GameConfig.skinsGanadoresReto = skinsGanadoresReto.ToArray ();
            if (datos.Contains ("news") && zaltanix.util.SplashInfo._instance != null)
                zaltanix.util.SplashInfo._instance.Download ((string)datos ["news"],(show) =>{
                    Debug.LogWarning ("Splash downloaded. Status = " + zaltanix.util.SplashInfo._instance.status.ToString());
                });
        }else if(datos["resultado"].ToString() == "2"){
            resultadoOk = true;
            resultadoLogicoOk = false;
            msg = datos["mensaje"].ToString();
            yield break;
        }else{
            resultadoOk = false;
            msg = datos["mensaje"].ToString();
        }
        this.ejecutandose = false;
    }
}
