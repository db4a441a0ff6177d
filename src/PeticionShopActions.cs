/*
 * Sends shop operations for the current user: in-app purchases, in-game purchases and in-app
 * receipt checks. The constructor chooses general_actions.php or verify_inapp.php and builds the
 * fields each action needs from a shared set of arguments. The meaning of id, titulo, moneda1 and
 * moneda2 depends on the action and item type. The request then queues itself with WebServices.
 * Ejecutar posts the JSON with its Encrypt form, logs long payloads in chunks, waits up to
 * tiempoMaximoEspera, and judges the reply by resultado and its security value.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PeticionShopActions : Peticion
{
    public enum PETICION_SHOP_ACCION
    {
        SHOP_INAPP = 0,
        SHOP_INGAME = 1,
        SEGURIDAD_INAPP = 2,
    }

    /// <summary>
    /// Item kinds sent as id_ingame; UNDEFINED (-1) means none was given.
    /// </summary>
    public enum PETICION_SHOP_TIPO_INGAME
    {
        UNDEFINED = -1,
        VIDAS_GESTION = 0,
        VIDAS_GAMEPLAY = 1,
        CAMPAIGN2 = 2,
        CAMPAIGN3 = 3,
        ORO = 4,
        PIEDRA = 5,
        OFERTA1 = 6,
        OFERTA2 = 7,
        BUFFO1 = 8,
        BUFFO2 = 9,
        BUFFO3 = 10,
        ITEMS = 11
    }

    private PETICION_SHOP_ACCION accion;

    public PeticionShopActions(PETICION_SHOP_ACCION acc, string id, string titulo, string precio, PETICION_SHOP_TIPO_INGAME idIngame = PETICION_SHOP_TIPO_INGAME.UNDEFINED, int monedaExtra = 0, int monedaPremiumExtra = 0, int moneda1=0, int moneda2=0)
    {
        tiempoConsumido = 0.0f;
        tiempoConsumidoFinal = 0.0f;
        accion = acc;
        critica = false;

        url = WebServices.GetUrlServer() + "general_actions.php";

        tipo = PETICION_TIPO.SHOP;

        resultadoOk = false;
        resultadoLogicoOk = true;

        intentos = 0;
        intentosMAX = 3;
        ejecutandose = false;

        // Receipt checks replace the default general_actions.php endpoint; the other actions keep
        // it.
        if(acc==PETICION_SHOP_ACCION.SEGURIDAD_INAPP)
        {
            url = WebServices.GetUrlServer() + "verify_inapp.php";
        }
    
        parametrosDic.Add("id_user", Usuario.GetInstance().Id);
        if(acc == PETICION_SHOP_ACCION.SHOP_INAPP)
        {
            parametrosDic.Add("id_inapp", id);

            // For in-app purchases id_ingame is optional and is left out when UNDEFINED.
            if (idIngame != PETICION_SHOP_TIPO_INGAME.UNDEFINED)
            {
                parametrosDic.Add("id_ingame", ((int)idIngame)+string.Empty);
            }

            // Gold and stone packs carry the extra regular and premium currency amounts.
            if (idIngame == PETICION_SHOP_TIPO_INGAME.ORO || idIngame == PETICION_SHOP_TIPO_INGAME.PIEDRA)
            {
                parametrosDic.Add("moneda", monedaExtra + string.Empty);
                parametrosDic.Add("moneda_premium", monedaPremiumExtra + string.Empty);
            }

            if (idIngame == PETICION_SHOP_TIPO_INGAME.OFERTA1 || idIngame == PETICION_SHOP_TIPO_INGAME.OFERTA2)
            {
                parametrosDic.Add("moneda1", moneda1 + string.Empty);
                parametrosDic.Add("moneda2", moneda2 + string.Empty);
            }

            // For ITEMS, moneda1 and moneda2 are reused as the item id and the quantity: moneda1
            // 12 with moneda2 3 sends id_item "12" and cantidad "3".
            if(idIngame == PETICION_SHOP_TIPO_INGAME.ITEMS)
            {
                parametrosDic.Add("id_item", moneda1.ToString());
                parametrosDic.Add("cantidad", moneda2.ToString());
            }
        }
        else if (acc == PETICION_SHOP_ACCION.SHOP_INGAME)
        {
            // For in-game purchases id_ingame is always sent, so an UNDEFINED type goes as "-1".
            // For example, ORO with monedaExtra 100 sends id_ingame "4", moneda "100",
            // moneda_premium "0" and action "1".
            parametrosDic.Add("id_ingame", ((int)idIngame) + string.Empty);

            if (idIngame == PETICION_SHOP_TIPO_INGAME.ORO || idIngame == PETICION_SHOP_TIPO_INGAME.PIEDRA)
            {
                parametrosDic.Add("moneda", monedaExtra + string.Empty);
                parametrosDic.Add("moneda_premium", monedaPremiumExtra + string.Empty);
            }

            if (idIngame == PETICION_SHOP_TIPO_INGAME.ITEMS)
            {
                parametrosDic.Add("id_item", moneda1.ToString());
                parametrosDic.Add("cantidad", moneda2.ToString());
            }
        }
        else if(acc == PETICION_SHOP_ACCION.SEGURIDAD_INAPP)
        {
            // For receipt checks, id carries the receipt JSON and titulo carries the key; titulo
            // is also sent again below under its own name.
            parametrosDic.Add("json", id);
            parametrosDic.Add("plataforma", Plataforma.GetPlataforma().ToString());
            parametrosDic.Add("key", titulo);
        }

        // Added for every action, along with precio and the numeric action code.
        parametrosDic.Add("titulo", titulo);
        parametrosDic.Add("precio", precio);
        parametrosDic.Add("action", ((int)accion)+string.Empty);
    
        WebServices.GetInstance().AddPeticion(this);
    }

    /// <summary>
    /// Ejecuta la peticion
    /// </summary>
    public override IEnumerator Ejecutar()
    {
        ejecutandose = true;
        intentos++;
        tiempoConsumido = 0;

        //Serializacion de los parametros
        string parametro = MiniJSON.Json.Serialize(parametrosDic);

        //Construimos en el formulario para la peticion web
        WWWForm form = new WWWForm();
        form.AddField("data", parametro);
        form.AddField("data2", WWW.EscapeURL(Encrypt(parametro)));

        //-----Comprobacion para que me salga entero en el log de unity----
        if (parametro.Length > 200)
        {
            Debug.Log(url + " PARAMETRO SPLIT:");
            // The log is split into 200-character pieces: a 450-character payload prints 0–199,
            // 200–399, then 400–449 through Substring(i). A payload of exactly 200 characters
            // takes the single-line branch. The chunked path logs only the JSON, not its encrypted
            // form.
            for (int i = 0; i < parametro.Length; i += 200)
            {
                if ((i + 200) < parametro.Length)
                    Debug.Log(parametro.Substring(i, 200));
                else
                    Debug.Log(parametro.Substring(i));
            }
        }
        else
            Debug.Log(url + " PARAMETRO ENVIADO " + parametro + " " + WWW.EscapeURL(Encrypt(parametro)));


        WWW www = new WWW(url, form);

        // Waits frame by frame, adding deltaTime, and stops at tiempoMaximoEspera.
        while (!www.isDone)
        {
            tiempoConsumido += Time.deltaTime;
            if (tiempoConsumido >= tiempoMaximoEspera)
            {
                break;
            }

            yield return null;
        }

        // A timeout leaves isDone false, so it fails just like a network error.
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
        IDictionary SimpleJson = (IDictionary)MiniJSON.Json.Deserialize(respuestaText);
        // A reply missing any of the four required keys is a failure.
        if (SimpleJson == null || !SimpleJson.Contains("resultado") || !SimpleJson.Contains("time") || !SimpleJson.Contains("mensaje") || !SimpleJson.Contains("security"))
        {
            resultadoOk = false;
            yield break;
        }

        // resultado "1" counts only when Encrypt of resultado, time and mensaje joined in order
        // equals security; a mismatch goes to the else branch and fails unless resultado is "2".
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
                // resultado 2: the server handled the purchase request but refused it, reported
                // through resultadoLogicoOk false.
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
