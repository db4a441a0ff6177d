/*
 * Fetches one of four top-100 rankings, world or country, by PvP or by level, and hands the
 * verified reply to Rankings to build. The constructor queues the request with WebServices.
 * Ejecutar posts it as JSON with its Encrypt value and waits with a time limit. It accepts the
 * reply only when security equals Encrypt of resultado, time and mensaje.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;

public class PeticionRakingActions : Peticion
{
  
    /// <summary>
    /// The value goes to the server in "tipo" and also to Rankings.ConstruirTop, so
    /// TOP_100_COUNTRY_LVL is sent as "3".
    /// </summary>
    public enum PETICION_RANKING_ACCION
    {
        TOP_100_WORLD_PVP = 0,
        TOP_100_COUNTRY_PVP = 1,
        TOP_100_WORLD_LVL= 2,
        TOP_100_COUNTRY_LVL = 3
    }

    PETICION_RANKING_ACCION accion;
    
    public PeticionRakingActions(PETICION_RANKING_ACCION acc)
    {
        tiempoConsumido = 0;
        tiempoConsumidoFinal = 0;

        accion = acc;

        critica = false;
        url = WebServices.GetUrlServer() + "rankings.php";
        tipo = PETICION_TIPO.RANKING;
        resultadoOk = false;
        resultadoLogicoOk = true;
		intentos = 0;
		intentosMAX = 3;

        ejecutandose = false;
		

		parametrosDic.Add("id_user", Usuario.GetInstance().Id);        
        // action is fixed at "0"; which list is wanted travels only in tipo.
        parametrosDic.Add("action", "0");        
        parametrosDic.Add("tipo", (int)accion + "");

        WebServices.GetInstance().AddPeticion(this);

    }

    public override IEnumerator Ejecutar()
    {
        ejecutandose = true;
        intentos++;
        tiempoConsumido = 0;

        string toSerialice = MiniJSON.Json.Serialize(parametrosDic);
        WWWForm form = new WWWForm();

        form.AddField("data", toSerialice);
        form.AddField("data2", WWW.EscapeURL(Encrypt(toSerialice)));
        Debug.Log(url + " PARAMETRO ENVIADO " + toSerialice + " " + WWW.EscapeURL(Encrypt(toSerialice)));

        WWW www = new WWW(url, form);

        while (!www.isDone)
        {
            tiempoConsumido += Time.deltaTime;
            if (tiempoConsumido >= tiempoMaximoEspera)
            {
                break;
            }
            yield return null;
        }
        // Reached after a transport error, or when the time limit ends the loop first.
        if (!www.isDone || !string.IsNullOrEmpty(www.error))
        {
            respuestaText = string.Format("Error :! {0}", www.error);
            Debug.LogError("PETICIONWEB (" + tipo + ") FAIL : " + respuestaText);

            tiempoConsumidoFinal = tiempoConsumido;
            resultadoOk = false;
            yield break;
        }
        else
        {

            tiempoConsumidoFinal = tiempoConsumido;

            respuestaText = www.text;

            Debug.Log("PETICIONWEB (" + tipo + ") OK : " + respuestaText);

            // A null from Deserialize passes this cast and is rejected below. A JSON reply that is
            // not an object makes the cast throw.
            System.Collections.IDictionary datos = (System.Collections.IDictionary)Json.Deserialize(respuestaText);

            // Vienen de forma incorrecta, invalidamos la resputa
            if (datos == null || !datos.Contains("resultado") || !datos.Contains("time") || !datos.Contains("mensaje") || !datos.Contains("security"))
            {
                resultadoOk = false;
                yield break;
            }

            if (datos["resultado"].ToString() == "1" && Encrypt(datos["resultado"].ToString() + datos["time"].ToString() + datos["mensaje"].ToString()) == datos["security"].ToString())
            {
                // On a verified success, Rankings.ConstruirTop receives the same action value and
                // the whole reply dictionary, including the check keys.
                resultadoOk = true;
                // Set explicitly so a success reports resultadoLogicoOk true, whatever the object
                // held before.
                resultadoLogicoOk = true;
                msg = datos["mensaje"].ToString();

                // Guardamos el resultado
                Rankings.GetInstance().ConstruirTop(accion,datos);                
            }
            else
            {
                // Si insertar los datos dan este resultado, el juego puede continuar, pero no sumar la partida.. sólo es la comprobacion de los resultados
                if (datos["resultado"].ToString() == "2")
                {
                    // Resultado "2" leaves resultadoOk true with resultadoLogicoOk false, and the
                    // ranking is not rebuilt.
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
