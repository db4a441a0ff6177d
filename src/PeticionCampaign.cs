/*
 * Reports a score for one campaign level to the server, using the same signed JSON form post and
 * signed reply handling as the tracking request. The constructor builds the parameters and queues
 * itself with WebServices. Ejecutar counts one attempt per call, and IsIntentosExcedidos turns
 * true after three attempts. The outcome is left in resultadoOk, resultadoLogicoOk and msg.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PeticionCampaign : Peticion {

    private PETICION_CAMPAIGN_ACCION accion;
    public enum PETICION_CAMPAIGN_ACCION { 
        ADD_LEVEL = 9
    };

    public PeticionCampaign(PETICION_CAMPAIGN_ACCION acc , string numCampaign , string nunLevel , int score)
	{
        Peticion.tiempoConsumido = 0;
        Peticion.tiempoConsumidoFinal = 0;
        accion = acc;
        critica = false;

        url = WebServices.GetUrlServer() + "general_actions.php";
        tipo = PETICION_TIPO.CAMPAIGN;

        resultadoOk = false;
        resultadoLogicoOk = true;
        intentos = 0;
        intentosMAX = 3;

		ejecutandose = false;

		parametrosDic.Add("id_user" , Usuario.GetInstance().Id);
		// The campaign and level are joined with an underscore into one key, so campaign 2, level
		// 7 is sent as "2_7".
		parametrosDic.Add("id_campaign_level" , numCampaign + "_" + nunLevel);
		parametrosDic.Add("score" , score+string.Empty);
		parametrosDic.Add("action", ((int) accion) + string.Empty);

        WebServices.GetInstance().AddPeticion(this);
	}

    public bool registradoPreviamente { get; set; }

	public override System.Collections.IEnumerator Ejecutar()
	{
		ejecutandose = true;
        intentos++;
        
        string parametro = MiniJSON.Json.Serialize(parametrosDic);
        
        WWWForm form = new WWWForm();
        
        form.AddField("data", parametro);
        form.AddField("data2", WWW.EscapeURL(Peticion.Encrypt(parametro)));
        
        Debug.Log(url + " PARAMETRO ENVIADO " + parametro + " " + WWW.EscapeURL(Peticion.Encrypt(parametro)));
        
        WWW www = new WWW(url, form);
        
        // The timeout uses a local counter, so each attempt gets its own six seconds. Meanwhile
        // the shared static tiempoConsumido keeps adding across attempts until another request
        // resets it.
        float tiempoEspera = 0f;
        while (!www.isDone)
        {
            tiempoEspera += Time.deltaTime;
            Peticion.tiempoConsumido += Time.deltaTime;
            if (tiempoEspera >= Peticion.tiempoMaximoEspera)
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
        // A reply that is not a JSON object, or that lacks any of the four signed fields, is a
        // failure. The attempt counter has already advanced by this point.
        if (datos == null || !datos.Contains("resultado") ||  !datos.Contains("time") || !datos.Contains("mensaje") || !datos.Contains("security"))
        {
            resultadoOk = false;
            yield break;
        }
        else
        {
            // Success needs resultado "1" and a matching signature. Resultado "2" below still ends
            // the request as completed but logically refused, and anything else leaves resultadoOk
            // false.
            if ((datos["resultado"].ToString() == "1") && Peticion.Encrypt(datos["resultado"].ToString() + datos["time"].ToString() + datos["mensaje"].ToString()) == datos["security"].ToString())
            {
                resultadoOk = true;
                msg = datos["mensaje"].ToString();
            }
            else 
            {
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
