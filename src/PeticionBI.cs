/*
 * Sends one tracking event to the server as a signed form post and reads back a signed JSON reply.
 * The constructor fills the inherited parameter dictionary and queues the request with
 * WebServices, and Ejecutar then performs one attempt per call. The outcome is left in
 * resultadoOk, resultadoLogicoOk and msg for callers waiting on WaitEjecucion. The timing fields
 * and the last reply text are static fields of Peticion, so every request shares them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PeticionBI : Peticion {

    private PETICION_BI_ACCION accion;
    public enum PETICION_BI_ACCION { 
        TRACK_INI_HARDWARE = 1,
		TRACK = 0
    };

    public PeticionBI(PETICION_BI_ACCION acc , string trackEvent)
	{
		// Peticion de BI en un contexto en el que no hay user_id => se anula la petición

		if (GameConfig.GetUsuarioLocalData().GetId().Length < 5) {

			Debug.Log ("PeticionBI sin user_id, forzando resultado true y anulando la petición");
				
			resultadoOk = true;
			
			return;
		}

        Peticion.tiempoConsumido = 0;
        Peticion.tiempoConsumidoFinal = 0;
        accion = acc;
        critica = false;

        url = WebServices.GetUrlServer() + "bi_actions.php";
        tipo = PETICION_TIPO.BI;

        resultadoOk = false;
        resultadoLogicoOk = true;
        intentos = 0;
        intentosMAX = 3;

		ejecutandose = false;

		parametrosDic.Add("id_user" , GameConfig.GetUsuarioLocalData().GetId());
		parametrosDic.Add("track" , trackEvent);
		parametrosDic.Add("action", ((int) accion) + string.Empty);

        // The hardware event sends the device identifier instead of the user id, overwriting the
        // entry added above. It also sends the device's hardware description, with every value as
        // a string.
        if (accion == PETICION_BI_ACCION.TRACK_INI_HARDWARE)
        {
            parametrosDic["id_user"] = SystemInfo.deviceUniqueIdentifier;
            parametrosDic.Add("deviceModel", SystemInfo.deviceModel + string.Empty);
            parametrosDic.Add("graphicsDevice", SystemInfo.graphicsDeviceName + string.Empty);
            parametrosDic.Add("graphicsDeviceVendor", SystemInfo.graphicsDeviceVendor + string.Empty);
            parametrosDic.Add("graphicsMemorySize", SystemInfo.graphicsMemorySize + string.Empty);
            parametrosDic.Add("graphicsPixelFillrate", SystemInfo.graphicsPixelFillrate + string.Empty);
            parametrosDic.Add("operatingSystem", SystemInfo.operatingSystem + string.Empty);
            parametrosDic.Add("processorCount", SystemInfo.processorCount + string.Empty);
            parametrosDic.Add("processorType", SystemInfo.processorType + string.Empty);
            parametrosDic.Add("systemMemorySize", SystemInfo.systemMemorySize + string.Empty);
        }
        WebServices.GetInstance().AddPeticion(this);
	}

	public override System.Collections.IEnumerator Ejecutar()
	{
		ejecutandose = true;
        intentos++;
        // The shared timer is reset on each attempt, so the six-second limit applies to each try
        // rather than to all three together.
        Peticion.tiempoConsumido = 0;
        
        string parametro = MiniJSON.Json.Serialize(parametrosDic);
        
        WWWForm form = new WWWForm();
        
        form.AddField("data", parametro);
        // data2 is the 32-character hex MD5 of the JSON with the class key appended, then
        // URL-escaped, so the server can compare it against data.
        form.AddField("data2", WWW.EscapeURL(Peticion.Encrypt(parametro)));
        
        Debug.Log(url + " PARAMETRO ENVIADO " + parametro + " " + WWW.EscapeURL(Peticion.Encrypt(parametro)));
        
        WWW www = new WWW(url, form);
        
        while (!www.isDone)
        {
            Peticion.tiempoConsumido += Time.deltaTime;
            if (Peticion.tiempoConsumido >= Peticion.tiempoMaximoEspera)
            {
                break;
            }
            yield return null;
        }

        if (!www.isDone || !string.IsNullOrEmpty(www.error))
        {
			Peticion.respuestaText = string.Format("Error :! {0}", www.error);
			Debug.LogError("PETICIONWEB (" + tipo.ToString() + ") FAIL : " + Peticion.respuestaText);

			Peticion.tiempoConsumidoFinal = Peticion.tiempoConsumido;

            resultadoOk = false;
            yield break;
        }
		Peticion.tiempoConsumidoFinal = Peticion.tiempoConsumido;
		Peticion.respuestaText = www.text;   
        
        Debug.Log("PETICIONWEB (" + tipo.ToString() + ") OK : " + Peticion.respuestaText);

        IDictionary datos = (IDictionary)MiniJSON.Json.Deserialize(Peticion.respuestaText);
        if (datos == null || !datos.Contains("resultado") ||  !datos.Contains("time") || !datos.Contains("mensaje") || !datos.Contains("security"))
        {
            resultadoOk = false;
            yield break;
        }
        else
        {
            // Only resultado "1" counts as success, and only when security equals
            // Encrypt(resultado + time + mensaje). A "1" with a mismatched signature falls through
            // to the failure branch below.
            if ((datos["resultado"].ToString() == "1") && Peticion.Encrypt(datos["resultado"].ToString() + datos["time"].ToString() + datos["mensaje"].ToString()) == datos["security"].ToString())
            {
                resultadoOk = true;
                msg = datos["mensaje"].ToString();
            }
            else 
            {
                // Resultado "2" is accepted without a signature check. The request is complete, so
                // resultadoOk is true, but resultadoLogicoOk is false to mark the server's logical
                // refusal.
                if (datos["resultado"].ToString() == "2")
                {
                    resultadoOk = true;
                    resultadoLogicoOk = false;

                    msg = datos["mensaje"].ToString();
                    yield break;
                 }

                resultadoOk = false;
                msg = datos["mensaje"].ToString();
            }
        }
        ejecutandose = false;
	}
}
