/*
 * Sends a social-account link request for the current user and records the outcome. The
 * constructor chooses link_check.php for CHECK or link_add.php for ADD, fills id_user, id_link and
 * the platform name, then queues itself with WebServices. Ejecutar posts the parameters with their
 * Encrypt form and waits up to tiempoMaximoEspera. It accepts a reply only when resultado is "1"
 * with a matching security value; a resultado of "2" may also name another account already tied to
 * the link.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PeticionLink : Peticion
{
    public enum LINKS_TIPO
    {
        CHECK = 0,
        ADD = 1,
    }

    /// <summary>
    /// Used only to choose the endpoint; it is never sent as a parameter.
    /// </summary>
    LINKS_TIPO linkTipo;
    Plataforma.PLATAFORMA_SOCIAL plataformSocial;

    public PeticionLink(LINKS_TIPO lt, string idLink, Plataforma.PLATAFORMA_SOCIAL plataform)
    {
		tiempoConsumido = 0.0f;
		tiempoConsumidoFinal = 0.0f;
        linkTipo = lt;
        plataformSocial = plataform;
        critica = false;

        if(linkTipo==LINKS_TIPO.CHECK)
            url =WebServices.GetUrlServer() + "link_check.php";
        else
            url = WebServices.GetUrlServer() + "link_add.php";

        tipo = PETICION_TIPO.LINK;

        resultadoOk = false;
        resultadoLogicoOk = true;

        intentos=0;
        intentosMAX = 3;
        ejecutandose = false;

        parametrosDic.Add("id_user", Usuario.GetInstance().Id);
        parametrosDic.Add("id_link", idLink);
        // The platform goes as the enum member's name, not its number.
        parametrosDic.Add("plataforma", plataformSocial.ToString());
        
        WebServices.GetInstance().AddPeticion(this);
    }

    public override System.Collections.IEnumerator Ejecutar()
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

        Debug.Log(url + " PARAMETRO ENVIADO " + parametro + " " + WWW.EscapeURL(Encrypt(parametro)));

        WWW www = new WWW(url, form);

        // Frame-by-frame wait: each frame's deltaTime is added, and the loop stops once the total
        // reaches tiempoMaximoEspera.
        while (!www.isDone)
        {
            tiempoConsumido+=Time.deltaTime;
            if(tiempoConsumido>=tiempoMaximoEspera)
            {
                break;
            }

            yield return null;
        }

        // A download cut short by the timeout still has isDone false, so it counts as a failed
        // request.
        if (!www.isDone || !string.IsNullOrEmpty(www.error))
        {
            respuestaText=string.Format("Error :! {0}", www.error);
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
        if (SimpleJson == null || !SimpleJson.Contains("resultado") || !SimpleJson.Contains("time") || !SimpleJson.Contains("mensaje") || !SimpleJson.Contains("security"))
        {
            resultadoOk = false;
            yield break;
        }

        // resultado "1" counts only when Encrypt of resultado, time and mensaje joined in order
        // equals security; otherwise the else branch decides.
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
                // The server answered but refused the link: the exchange is marked complete while
                // resultadoLogicoOk reports the refusal.
                resultadoOk = true;
                resultadoLogicoOk = false;
                msg = SimpleJson["mensaje"].ToString();

                // Both keys are optional and a JSON null is skipped, so idUserLinked and
                // nickUserLinked are filled only from a resultado 2 reply that carries them.
                if (SimpleJson.Contains("nick_other_account") && SimpleJson["nick_other_account"]!=null)
                {
                    nickUserLinked = SimpleJson["nick_other_account"].ToString();
                }
                if (SimpleJson.Contains("id_other") && SimpleJson["id_other"]!=null)
                {
                    idUserLinked = SimpleJson["id_other"].ToString();
                }
                yield break;
            }

            resultadoOk = false;
            msg = SimpleJson["mensaje"].ToString();
        }

        ejecutandose = false;

    }


    /// <summary>
    /// Id of the other account holding this link, taken from id_other.
    /// </summary>
    public string idUserLinked { get; set; }

    public string nickUserLinked { get; set; }
}
