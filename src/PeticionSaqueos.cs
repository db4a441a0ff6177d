/*
 * Builds one request to the server's "saqueos_actions.php" endpoint for one of four actions and
 * reads the JSON reply. The constructor fills parametrosDic with the user id, the action number
 * and only the fields that action uses, then queues itself with WebServices. Ejecutar, a
 * coroutine, serializes the parameters, posts them both plain and through Encrypt, and waits up to
 * tiempoMaximoEspera seconds. It then checks the reply's security field and sets resultadoOk,
 * resultadoLogicoOk and msg. For matchmaking it also copies the rival's fields into
 * datosUsuarioMatchmaking, which callers read after the coroutine ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;

public class PeticionSaqueos : Peticion
{
  
    /// <summary>
    /// These numbers are sent as the "action" parameter, so renumbering a member changes what the
    /// server receives.
    /// </summary>
    public enum PETICION_SAQUEOS_ACCION
    {
        SAVE_DEFENSES = 0,
        SAVE_RESULT = 1,
        MATCHMAKING = 2,
        VIDEO_EXTRA_SAQUEOS = 3
    }

    PETICION_SAQUEOS_ACCION accion;
    /// <summary>
    /// Allocated only for MATCHMAKING, with 10 slots filled by Ejecutar; for the other actions it
    /// stays null. A slot whose key is missing from the reply also stays null.
    /// </summary>
    public string[] datosUsuarioMatchmaking { get; set; }
    /// <summary>
    /// Each parameter is read by only some actions: defensas by SAVE_DEFENSES, the rival and loot
    /// fields by SAVE_RESULT, oroSaqueado and piedraSaqueada as the two extra currencies by
    /// VIDEO_EXTRA_SAQUEOS, and rivalIdForzado by MATCHMAKING.
    /// </summary>
    public PeticionSaqueos(PETICION_SAQUEOS_ACCION acc, string defensas = "",string rivalId = "", string rivalNick = "", string rivalNivel = "", string oroSaqueado = "0",string piedraSaqueada ="0",string oroSaqueadorSumar ="" ,string piedraSaqueadorSumar = "",string victoria ="0",string slot ="",string eventos ="",string mensaje ="",string porcentajeSaqueo ="",string segundosSaqueo = "",string skinRival = "1",string rivalIdForzado = "")
    {
        tiempoConsumido = 0;
        tiempoConsumidoFinal = 0;

        accion = acc;

        critica = false;

        url = WebServices.GetUrlServer() + "saqueos_actions.php";
        tipo = PETICION_TIPO.SAQUEOS;
        resultadoOk = false;
        resultadoLogicoOk = true;
		intentos = 0;
		// Ejecutar increments intentos on every run; this limit of 3 is only stored here.
		intentosMAX = 3;

        ejecutandose = false;


		parametrosDic.Add("id_user", GameConfig.GetUsuarioLocalData().GetId());

        // Concatenating with "" turns the enum into its number as text, so MATCHMAKING is sent as
        // "2".
        parametrosDic.Add("action", (int)accion + "");
        switch (acc)
        {          
            case PETICION_SAQUEOS_ACCION.SAVE_DEFENSES:
                {
					parametrosDic.Add("defensas", defensas);
                    break;
                }
            case PETICION_SAQUEOS_ACCION.SAVE_RESULT:
                {				
					parametrosDic.Add("rival_id", rivalId);
					parametrosDic.Add("rival_nick", rivalNick);
					parametrosDic.Add("rival_nivel", rivalNivel);
					parametrosDic.Add("oro", oroSaqueado);
					parametrosDic.Add("piedra", piedraSaqueada);
					parametrosDic.Add("oroSaqueadorSumar", oroSaqueadorSumar);
					parametrosDic.Add("piedraSaqueadorSumar", piedraSaqueadorSumar);
					parametrosDic.Add("victoria", victoria);
					parametrosDic.Add("slot", slot);
					parametrosDic.Add("eventos", eventos);
					parametrosDic.Add("message", mensaje);
					parametrosDic.Add("porcentajeSaqueo", porcentajeSaqueo);
					parametrosDic.Add("segundosSaqueo", segundosSaqueo);
					parametrosDic.Add("skinRival", skinRival);
                    break;
                }
            case PETICION_SAQUEOS_ACCION.VIDEO_EXTRA_SAQUEOS:
                {
					parametrosDic.Add("moneda1_extra", oroSaqueado);
					parametrosDic.Add("moneda2_extra", piedraSaqueada);
                    break;
                }
            // Only MATCHMAKING reaches this branch. A null or empty rivalIdForzado adds no
            // rival_id_forzado key at all.
            default:
                {
					if (rivalIdForzado != null && rivalIdForzado != string.Empty)
					{
						parametrosDic.Add("rival_id_forzado", rivalIdForzado);
					}
                    datosUsuarioMatchmaking = new string[10];
                    break;
                }
           
        }



        // The request is queued inside the constructor, so creating an instance schedules it, and
        // every parameter must already be in parametrosDic by this point.
        WebServices.GetInstance().AddPeticion(this);
    }

    

    public override IEnumerator Ejecutar()
    {
        ejecutandose = true;
        intentos++;
        tiempoConsumido = 0;

        // The same JSON string is sent twice: as "data" unchanged and as "data2", the URL-escaped
        // output of Encrypt.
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

            // The reply must be a JSON object carrying resultado, time, mensaje and security;
            // otherwise it is rejected below.
            System.Collections.IDictionary datos = (System.Collections.IDictionary)Json.Deserialize(respuestaText);

            // Vienen de forma incorrecta, invalidamos la resputa
            if (datos == null || !datos.Contains("resultado") || !datos.Contains("time") || !datos.Contains("mensaje") || !datos.Contains("security"))
            {
                resultadoOk = false;
                yield break;
            }

            // A reply is accepted only when resultado is "1" and Encrypt of resultado, time and
            // mensaje joined in that order equals security.
            if (datos["resultado"].ToString() == "1" && Encrypt(datos["resultado"].ToString() + datos["time"].ToString() + datos["mensaje"].ToString()) == datos["security"].ToString())
            {
                resultadoOk = true;
                // Slot order is 0 rival id, 1 nick, 2 level, 3 gold, 4 stone, 5 defenses, 6 slot,
                // 7 language, 8 skin, 9 raider level.
                if (accion == PETICION_SAQUEOS_ACCION.MATCHMAKING)
                {
                    if (datos.Contains("rival_id"))
                    {
                        datosUsuarioMatchmaking[0] = datos["rival_id"].ToString();
                    }
                    if (datos.Contains("rival_nick"))
                    {
                        datosUsuarioMatchmaking[1] = datos["rival_nick"].ToString();
                    }
                    if (datos.Contains("rival_nivel"))
                    {
                        datosUsuarioMatchmaking[2] = datos["rival_nivel"].ToString();
                    }
                    if (datos.Contains("rival_oro"))
                    {
                        datosUsuarioMatchmaking[3] = datos["rival_oro"].ToString();
                    }
                    if (datos.Contains("rival_piedra"))
                    {
                        datosUsuarioMatchmaking[4] = datos["rival_piedra"].ToString();
                    }
                    if (datos.Contains("defensas"))
                    {
                        datosUsuarioMatchmaking[5] = datos["defensas"].ToString();
                    }
                    if (datos.Contains("slot"))
                    {
                        datosUsuarioMatchmaking[6] = datos["slot"].ToString();
                    }
                    if (datos.Contains("idioma"))
                    {
                        datosUsuarioMatchmaking[7] = datos["idioma"].ToString();
                    }
                    if (datos.Contains("skin"))
                    {
                        datosUsuarioMatchmaking[8] = datos["skin"].ToString();
                    }
                    // Only this key is also tested for a JSON null, because calling ToString on a
                    // null value would throw.
                    if (datos.Contains("rival_nivel_saqueadores") && datos["rival_nivel_saqueadores"] != null)
                    {
                        datosUsuarioMatchmaking[9] = datos["rival_nivel_saqueadores"].ToString();
                    }
                }
                msg = datos["mensaje"].ToString();
            }
            else
            {
                // Si insertar los datos dan este resultado, el juego puede continuar, pero no sumar la partida.. sólo es la comprobacion de los resultados
                if (datos["resultado"].ToString() == "2")
                {
                    // Result "2" is a transport success but a logical failure, so callers must
                    // check both flags.
                    resultadoOk = true;
                    resultadoLogicoOk = false;
                    msg = datos["mensaje"].ToString();
                    yield break;
                }

                // Any other resultado, or a security mismatch on "1", ends here with the server's
                // mensaje kept in msg.
                resultadoOk = false;
                msg = datos["mensaje"].ToString();
            }
        }

        // Reached only after a verified "1" reply or a rejected reply other than "2"; every other
        // path returns earlier with yield break.
        ejecutandose = false;
    }
}
