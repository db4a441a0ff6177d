/*
 * Asks general_actions.php to pay out a mission reward for the current user. The constructor sends
 * the user id, the two currencies, the premium currency and lives as decimal strings, plus the
 * action code, then queues itself with WebServices. Ejecutar posts the JSON together with its
 * Encrypt form and waits up to tiempoMaximoEspera. It then judges the reply by its resultado and a
 * security value recomputed with Encrypt.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PeticionMisiones : Peticion
{
    public enum PETICION_MISIONES_ACCION
    {
        /// <summary>
        /// Sent as the number, so general_actions.php receives "8" in the action field.
        /// </summary>
        REWARD_MISION = 8,
    }

    PETICION_MISIONES_ACCION accion;

    public PeticionMisiones(PETICION_MISIONES_ACCION acc, int moneda1, int moneda2, int monedaPremium, int vidas)
    {
		tiempoConsumido = 0.0f;
		tiempoConsumidoFinal = 0.0f;

        accion = acc;

        critica = false;

        url = WebServices.GetUrlServer() + "general_actions.php";

        tipo = PETICION_TIPO.MISIONES;

        resultadoOk = false;
        resultadoLogicoOk = true;
        intentos=0;
        intentosMAX = 3;
        ejecutandose = false;

        parametrosDic.Add("id_user", Usuario.GetInstance().Id);
        // Amounts go as decimal text: vidas 5 is sent as "5".
        parametrosDic.Add("moneda1", moneda1 + string.Empty);
        parametrosDic.Add("moneda2", moneda2 + string.Empty);
        parametrosDic.Add("monedap", monedaPremium + string.Empty);
        parametrosDic.Add("vidas", vidas + string.Empty);
        parametrosDic.Add("action", ((int)accion)+string.Empty);

        WebServices.GetInstance().AddPeticion(this);
    }

    public override System.Collections.IEnumerator Ejecutar()
    {
        ejecutandose = true;
        // Each run counts as one attempt against intentosMAX and resets the timeout clock.
        intentos++;
        tiempoConsumido = 0;


        //Serializacion de los parametros
        string parametro = MiniJSON.Json.Serialize(parametrosDic);
        
        //Construimos en el formulario para la peticion web
        WWWForm form = new WWWForm();
        form.AddField("data", parametro);
        form.AddField("data2", WWW.EscapeURL(Encrypt(parametro)));

        Debug.Log(url + " PARAMETRO ENVIADO " + parametro + " " + WWW.EscapeURL(Encrypt(parametro)));

        WWW www = new WWW(url, form);

        // Yields a frame per pass and adds deltaTime, stopping at tiempoMaximoEspera even if the
        // download has not finished.
        while (!www.isDone)
        {
            tiempoConsumido+=Time.deltaTime;
            if(tiempoConsumido>=tiempoMaximoEspera)
            {
                break;
            }

            yield return null;
        }

        // Both a timeout and a network error end here with resultadoOk false.
        if (!www.isDone || !string.IsNullOrEmpty(www.error))
        {
            respuestaText = string.Format("Error :! {0}", www.error);
            Debug.LogError("PETICIONWEB (" + tipo + ") FAIL : " + respuestaText);
            tiempoConsumidoFinal = tiempoConsumido;
            resultadoOk = false;
            yield break;
        }

        tiempoConsumidoFinal = tiempoConsumido;
        respuestaText = www.text;
        Debug.Log("PETICIONWEB (" + tipo + ") OK : " + respuestaText);

           
        //Recogemos los datos
        IDictionary SimpleJson = MiniJSON.Json.Deserialize(respuestaText) as IDictionary;
        // A reply that is not a JSON object, or that lacks any of the four keys, is treated as a
        // failure.
        if (SimpleJson == null || !SimpleJson.Contains("resultado") || !SimpleJson.Contains("time") || !SimpleJson.Contains("mensaje") || !SimpleJson.Contains("security"))
        {
            resultadoOk = false;
            yield break;
        }

        // Accepted only with resultado "1" and security equal to Encrypt of resultado, time and
        // mensaje concatenated.
        if (SimpleJson["resultado"].ToString() == "1" && Encrypt(SimpleJson["resultado"].ToString() + SimpleJson["time"].ToString() + SimpleJson["mensaje"].ToString()) == SimpleJson["security"].ToString())
        {
          
            //resultado="1"
            resultadoOk = true;
            msg = SimpleJson["mensaje"].ToString();

        }
        else
        {

            //resultado="2"
            if (SimpleJson["resultado"].ToString() == "2")
            {
                // resultado 2: the server answered but refused the reward, shown by
                // resultadoLogicoOk false.
                resultadoOk = true;
                resultadoLogicoOk = false;
                msg = SimpleJson["mensaje"].ToString();
                yield break;
            }

            resultadoOk = false;
            msg = SimpleJson["mensaje"].ToString();
        }

        ejecutandose = false;
    }
}
