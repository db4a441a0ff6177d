/*
 * Reports a finished match to the server and applies the world and country PvP ranks it returns to
 * the user. The constructor fills the request state inherited from Peticion, packs the match
 * figures into parametrosDic and queues the object with WebServices; Ejecutar is the coroutine
 * that later sends them. A reply counts only when it carries resultado, time, mensaje and
 * security, and security equals Encrypt of the first three joined. Resultado "2" is the case where
 * the game continues but the match is not added.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;

public class PeticionPartidasActions : Peticion
{
  
    /// <summary>
    /// The numeric value is sent to the server as "action", so ADD_RANKING_WIN goes as "4".
    /// </summary>
    public enum PETICION_PARTIDA_ACCION
    {
        ADD_NORMAL_WIN = 2,
        ADD_NORMAL_LOST = 3,
        ADD_RANKING_WIN = 4,
        ADD_RANKING_LOST = 5,
        ADD_SAQUEO_WIN = 6,
        ADD_SAQUEO_LOST = 7
    }

    PETICION_PARTIDA_ACCION accion;
    
    /// <summary>
    /// Counts become decimal strings by concatenation, so 12 units killed is sent as "12".
    /// idEnemigo and idFriend are sent only when not empty. The request is queued as the
    /// constructor's last step, so any new parameter must be added before AddPeticion.
    /// </summary>
    public PeticionPartidasActions(PETICION_PARTIDA_ACCION acc, string eloRival, int numUnidadesMatadas, int numUnidadesInvocadas, int numTorresCreadas, string idEnemigo, string idFriend = "")
    {
        tiempoConsumido = 0;
        tiempoConsumidoFinal = 0;

        accion = acc;

        critica = false;
      
        url = WebServices.GetUrlServer() + "general_actions.php";
        tipo = PETICION_TIPO.PARTIDAS;
        resultadoOk = false;
        resultadoLogicoOk = true;
		intentos = 0;
		intentosMAX = 3;

        ejecutandose = false;
		

		parametrosDic.Add("id_user", Usuario.GetInstance().Id);
        parametrosDic.Add("elo_rival", eloRival);
        parametrosDic.Add("uni_kill", numUnidadesMatadas + "");
        parametrosDic.Add("uni_invo", numUnidadesInvocadas + "");
        parametrosDic.Add("tow_crea", numTorresCreadas + "");
        if (idEnemigo != string.Empty)
        {
            parametrosDic.Add("id_user_enemy", idEnemigo);
        }
        if (idFriend != string.Empty)
        {
            parametrosDic.Add("id_friend", idFriend);
        }
        parametrosDic.Add("action", (int)accion + "");

        WebServices.GetInstance().AddPeticion(this);

    }

    public override IEnumerator Ejecutar()
    {
        ejecutandose = true;
        // Each run counts one attempt against intentosMAX of 3 and restarts the timer.
        intentos++;
        tiempoConsumido = 0;

        string toSerialice = MiniJSON.Json.Serialize(parametrosDic);
        WWWForm form = new WWWForm();

        form.AddField("data", toSerialice);
        // data carries the plain JSON and data2 its Encrypt result, escaped for the form body.
        form.AddField("data2", WWW.EscapeURL(Encrypt(toSerialice)));
        Debug.Log(url + " PARAMETRO ENVIADO " + toSerialice + " " + WWW.EscapeURL(Encrypt(toSerialice)));

        WWW www = new WWW(url, form);

        // Polls once per frame, adding frame time. With a tiempoMaximoEspera of 10 seconds at 60
        // frames per second, the loop stops after about 600 frames even if the download is still
        // running.
        while (!www.isDone)
        {
            tiempoConsumido += Time.deltaTime;
            if (tiempoConsumido >= tiempoMaximoEspera)
            {
                break;
            }
            yield return null;
        }
        // A timed-out download is still not done here, so a timeout and a transport error both end
        // with resultadoOk false.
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

            // The as cast gives null for a reply that is not a JSON object, and the key check
            // below then rejects it.
            System.Collections.IDictionary datos = Json.Deserialize(respuestaText) as System.Collections.IDictionary;

            // Vienen de forma incorrecta, invalidamos la resputa
            if (datos == null || !datos.Contains("resultado") || !datos.Contains("time") || !datos.Contains("mensaje") || !datos.Contains("security"))
            {
                resultadoOk = false;
                yield break;
            }

            // Both conditions are needed. Resultado "1" with a security value that differs from
            // Encrypt of resultado, time and mensaje falls to the else branch.
            if (datos["resultado"].ToString() == "1" && Encrypt(datos["resultado"].ToString() + datos["time"].ToString() + datos["mensaje"].ToString()) == datos["security"].ToString())
            {
                resultadoOk = true;
                msg = datos["mensaje"].ToString();

                // Guardamos el rank pvp
                if (datos.Contains("rank_world_pvp") && datos["rank_world_pvp"] != null && datos["rank_world_pvp"].ToString() != "null")
                {
                    // A JSON null or the text "null" leaves the stored rank unchanged; any other
                    // value must parse as an integer.
                    Usuario.GetInstance().RankWorldPVP = int.Parse(datos["rank_world_pvp"].ToString());
                }                
                // Guardamos el rank pvp país
                if (datos.Contains("rank_country_pvp") && datos["rank_country_pvp"] != null && datos["rank_country_pvp"].ToString() != "null")
                {
                    Usuario.GetInstance().RankCountryPVP = int.Parse(datos["rank_country_pvp"].ToString());
                }
            }
            else
            {
                // Si insertar los datos dan este resultado, el juego puede continuar, pero no sumar la partida.. sólo es la comprobacion de los resultados
                if (datos["resultado"].ToString() == "2")
                {
                    // resultadoOk stays true so the caller goes on, while resultadoLogicoOk false
                    // marks that the match was not added.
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
