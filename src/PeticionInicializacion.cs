/*
 * Builds and runs the start-up request to inicializacion.php, then loads the server's answer into
 * the game's shared state. The constructor picks which user id to send and, for a device with no
 * earlier server registration, adds the sign-up fields; it then queues itself with WebServices.
 * Ejecutar posts the JSON parameters together with their Encrypt form and waits frame by frame up
 * to tiempoMaximoEspera. It then checks the reply's signature and, on success, fills GameConfig
 * with user, building, upgrade and server-time data before passing the whole reply to
 * FriendConstructor.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PeticionInicializacion : Peticion
{
    /// <summary>
    /// Server date taken from fecha_ref on a successful reply; it stays default(DateTime) when the
    /// reply has no such key.
    /// </summary>
    private DateTime fechaReferencia;
    /// <summary>
    /// Set only when the server answers resultado 2 with multi equal to "1", and read through
    /// EsMultiCuenta.
    /// </summary>
    bool multiCuenta = false;

    public PeticionInicializacion(string nick="", int numSkin=0, string id="", bool forceId=false)
    {
		tiempoConsumido = 0.0f;
		tiempoConsumidoFinal = 0.0f;
        critica = false;

        url =WebServices.GetUrlServer() + "inicializacion.php"; 
        tipo = PETICION_TIPO.INICIALIZACION;

        resultadoOk = false;
        resultadoLogicoOk = true;

        intentos=0;
        intentosMAX = 3;
        ejecutandose = false;
    
        //Parametros
        parametrosDic.Add("id_user", SystemInfo.deviceUniqueIdentifier);
        parametrosDic.Add("device_actual", SystemInfo.deviceUniqueIdentifier);


        // id_user starts as the device id and is then settled by the first matching case: forceId
        // sends the given id; an unregistered device keeps the device id and adds the sign-up
        // fields; a registered user sends the stored id unless that id is "-1", in which case the
        // device id stays.
        if (forceId)
        {
            parametrosDic["id_user"] = id;
        }
        else if (!GameConfig.CheckRegistroPrevioServidor())
        {
            parametrosDic.Add("nick", nick);
            // The skin number goes as text, so numSkin 3 is sent as "3".
            parametrosDic.Add("skin", string.Empty + numSkin);
            parametrosDic.Add("idioma", Language.CurrentLanguage().ToString());
            parametrosDic.Add("plataforma", Plataforma.GetPlataforma().ToString());

            parametrosDic.Add("pais", GameConfig.GetUsuarioLocalData().GetPais());
            parametrosDic.Add("continente", GameConfig.GetUsuarioLocalData().GetContinente());

           
        }
        else if (!GameConfig.GetUsuarioLocalData().GetId().Equals("-1"))
        {
            parametrosDic["id_user"] = GameConfig.GetUsuarioLocalData().GetId();
        }

        //Aï¿½adimos a las peticiones
        WebServices.GetInstance().AddPeticion(this);
    }

    public override IEnumerator Ejecutar()
    {

        ejecutandose = true;
        // Each run counts as one attempt against intentosMAX and restarts the timeout clock from
        // zero.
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

        // Each pass yields one frame and adds that frame's Time.deltaTime, so at 60 frames per
        // second a tiempoMaximoEspera of 10 gives up after about 600 frames, even if the download
        // is still running.
        while (!www.isDone)
        {
            tiempoConsumido += Time.deltaTime;
            if (tiempoConsumido >= tiempoMaximoEspera)
            {
                break;
            }

            yield return null;
        }

        // A timeout leaves isDone false, so it is reported as a failure in the same way as a
        // transport error.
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
        // A reply that lacks any of the four keys ends as a failure before any of its data is
        // read.
        if (SimpleJson == null || !SimpleJson.Contains("resultado") || !SimpleJson.Contains("time") || !SimpleJson.Contains("mensaje") || !SimpleJson.Contains("security"))
        {
            resultadoOk = false;
            yield break;
        }

        // Success needs resultado "1" and a matching security value, which is Encrypt run over
        // resultado, time and mensaje joined in that order: "1", "500" and "ok" give
        // Encrypt("1500ok"). A "1" with the wrong signature falls into the else branch and, not
        // being "2", ends as a failure.
        if (SimpleJson["resultado"].ToString() == "1" && Encrypt(SimpleJson["resultado"].ToString() + SimpleJson["time"].ToString() + SimpleJson["mensaje"].ToString()) == SimpleJson["security"].ToString())
        {
           
            //resultado="1"
            resultadoOk = true;
            msg = SimpleJson["mensaje"].ToString();



            if(!SimpleJson.Contains("id_user"))
            {
                // Copies in the id that was sent, so UsuarioLocalData receives an id_user whether
                // or not the server echoed it.
                SimpleJson["id_user"] = parametrosDic["id_user"];
            }
            //Cargamos los datos del usuario en la clase estatica GameConfig
            UsuarioLocalData datosUsu = new UsuarioLocalData(SimpleJson, null);
            GameConfig.SetUsuarioLocalData(datosUsu);

            Dictionary<int,EdificioLocalData> datosEdificios = new Dictionary<int,EdificioLocalData>();
            int cont=0;
            // Reads edificio_0, edificio_1 and so on, and stops at the first missing number, so
            // keys 0, 1 and 3 load only two buildings. Each value is split on '_' into its fields,
            // and two entries with the same id make Dictionary.Add throw.
            while(SimpleJson.Contains("edificio_"+cont))
            {
                EdificioLocalData edi = new EdificioLocalData(SimpleJson["edificio_"+cont].ToString().Split('_'));
                datosEdificios.Add(edi.GetId(),edi);
                cont++;
            }

            GameConfig.SetEdificiosLocalData(datosEdificios);

            Dictionary<int,MejoraLocalData> datosMejoras = new Dictionary<int,MejoraLocalData>();
            cont=0;
            // The same scan for mejora_N keys, which also stops at the first gap.
            while(SimpleJson.Contains("mejora_"+cont))
            {
                MejoraLocalData mej = new MejoraLocalData(SimpleJson["mejora_"+cont].ToString().Split('_'));
                datosMejoras.Add(mej.GetId(),mej);
                cont++;
            }
            GameConfig.SetMejorasLocalData(datosMejoras);


            if(SimpleJson.Contains("fecha_ref"))
            {
                // The text must match dd-MM-yyyy H:mm:ss exactly (two-digit day and month,
                // four-digit year, hour without a leading zero), or ParseExact throws. The local
                // realtimeSinceStartup is saved next to it, to record when this server date
                // arrived.
                fechaReferencia = DateTime.ParseExact(SimpleJson["fecha_ref"].ToString(),"dd-MM-yyyy H:mm:ss",null);
                GameConfig.fechaReferenciaServidor = fechaReferencia;
                GameConfig.tiempoRealReferenciaServidor = Time.realtimeSinceStartup;
            }

            // Runs last, once GameConfig already holds the new user, building and upgrade data.
            FriendConstructor.ConstructFriends(SimpleJson, true);

        }
        else
        {

            //resultado="2"
            if (SimpleJson["resultado"].ToString() == "2")
            {
                resultadoOk = true;
                // resultado 2 means the server answered but refused: resultadoOk true marks the
                // exchange as completed, while resultadoLogicoOk false carries the refusal.
                resultadoLogicoOk = false;
                msg = SimpleJson["mensaje"].ToString();
                if(SimpleJson.Contains("multi") && SimpleJson["multi"].ToString()=="1")
                {
                    multiCuenta = true;
                }
                yield break;
            }

            resultadoOk = false;
            msg = SimpleJson["mensaje"].ToString();
        }

        ejecutandose = false;
    }

    /// <summary>
    /// Only meaningful after a resultado 2 reply; in every other case it stays false.
    /// </summary>
    public bool EsMultiCuenta()
    {
        return multiCuenta;
    }
    
}
