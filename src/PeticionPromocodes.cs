/*
 * Sends a promo code for the current user to the server and, on a verified success, adds the
 * returned reward to the user's premium coins. Construction builds the parameters and queues the
 * request with WebServices. Ejecutar later posts them as plain JSON plus its Encrypt value. It
 * checks the reply with the same rule: security must equal Encrypt of resultado, time and mensaje
 * joined.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;

public class PeticionPromocodes : Peticion
{
  
    /// <summary>
    /// SEND_PROMO is the only action and is sent as "0".
    /// </summary>
    public enum PETICION_PROMOCODES_ACCION
    {
        SEND_PROMO = 0
    }

    PETICION_PROMOCODES_ACCION accion;
    
    public PeticionPromocodes(PETICION_PROMOCODES_ACCION acc, string idPromo)
    {
        tiempoConsumido = 0;
        tiempoConsumidoFinal = 0;

        accion = acc;

        critica = false;
      
        url = WebServices.GetUrlServer() + "promocode.php";
        tipo = PETICION_TIPO.PROMOCODES;
        resultadoOk = false;
        resultadoLogicoOk = true;
		intentos = 0;
		intentosMAX = 3;

        ejecutandose = false;
		
		parametrosDic.Add("id_user", Usuario.GetInstance().Id);        
        parametrosDic.Add("id_promo", idPromo);       
        parametrosDic.Add("action", (int)accion + "");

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

        // Waits frame by frame until the download ends or the accumulated time reaches
        // tiempoMaximoEspera.
        while (!www.isDone)
        {
            tiempoConsumido += Time.deltaTime;
            if (tiempoConsumido >= tiempoMaximoEspera)
            {
                break;
            }
            yield return null;
        }
        // Reached after a transport error, or when the time limit ends the loop before the
        // download is done.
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

            // A null from Deserialize passes this cast and is rejected by the key check. A reply
            // that is JSON but not an object makes the cast throw.
            System.Collections.IDictionary datos = (System.Collections.IDictionary)Json.Deserialize(respuestaText);

            // Vienen de forma incorrecta, invalidamos la resputa
            if (datos == null || !datos.Contains("resultado") || !datos.Contains("time") || !datos.Contains("mensaje") || !datos.Contains("security"))
            {
                resultadoOk = false;
                yield break;
            }

            if (datos["resultado"].ToString() == "1" && Encrypt(datos["resultado"].ToString() + datos["time"].ToString() + datos["mensaje"].ToString()) == datos["security"].ToString())
            {
                resultadoOk = true;
                msg = datos["mensaje"].ToString();

                // The reward is added, not assigned: 100 premium coins with reward "25" become
                // 125. A reward that is not an integer makes int.Parse throw.
                if (datos.Contains("reward"))
                {
                    Usuario.GetInstance().MonedasPremium = Usuario.GetInstance().MonedasPremium + int.Parse(datos["reward"].ToString());
                }

            }
            else
            {
                // Si insertar los datos dan este resultado, el juego puede continuar, pero no sumar la partida.. sólo es la comprobacion de los resultados
                if (datos["resultado"].ToString() == "2")
                {
                    // Resultado "2" keeps resultadoOk true but sets resultadoLogicoOk false, and
                    // no reward is added.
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
