/*
 * Looks up the device's country and continent from a public geolocation service and stores them in
 * the local user data. The constructor shortens the timeout to three seconds and queues itself.
 * Ejecutar then sends a plain request with no form, and unlike the game-server requests it does no
 * security check on the reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System;

public class PeticionGeoIP : Peticion 
{
	protected string _countryGEO=string.Empty;
	protected string _continentGEO=string.Empty;
	
	
	public PeticionGeoIP()
	{
		tiempoConsumido = 0;
		tiempoConsumidoFinal = 0;
		critica = false;
		url = "http://www.geoplugin.net/json.gp";

		tipo = PETICION_TIPO.GEOIP;
		resultadoOk = false;
		resultadoLogicoOk = true;
		intentos = 0;
		intentosMAX = 3;
		ejecutandose = false;
		
		
		tiempoMaximoEspera = 3.0f;
		WebServices.GetInstance().AddPeticion(this);
	}


	public string CountryGeo
	{
		get{return _countryGEO;}
	}

	public string ContinentGEO
	{
		get{return _continentGEO;}
	}

	
	public override IEnumerator Ejecutar()
	{
		ejecutandose = true;
		intentos++;
		tiempoConsumido = 0;
		
		string parametro =  Json.Serialize(parametrosDic);
		
		
		
		// Built with only a URL, WWW sends a GET, so no parameters go out.
		WWW www = new WWW(url);
		while  (!www.isDone)
		{
			tiempoConsumido+=Time.deltaTime;
			
			if(tiempoConsumido>=tiempoMaximoEspera)
			{
				break;
			}
			yield return null;
		}
		
		if(!www.isDone || !string.IsNullOrEmpty(www.error))
		{
			//ERROR
			respuestaText = string.Format("Error :! {0}",www.error);
			Debug.LogError("PETICIONWEB ("+tipo+") FAIL : "+respuestaText);
			tiempoConsumidoFinal = tiempoConsumido;
			resultadoOk = false;
			yield break;
		}
		
		tiempoConsumidoFinal = tiempoConsumido;
		respuestaText = www.text;
		
		Debug.Log ("PETICIONWEB ("+tipo+") OK : "+respuestaText);
		


		IDictionary datos = (IDictionary)Json.Deserialize(www.text);


		// The location is stored only when both codes are present. resultadoOk is still set true
		// below when they are missing, so such a reply counts as completed.
		if(datos!= null && datos.Contains("geoplugin_continentCode") && datos.Contains("geoplugin_countryCode"))
		{
			GameConfig.GetUsuarioLocalData().SetLocalizacion(datos["geoplugin_countryCode"].ToString(),datos["geoplugin_continentCode"].ToString());
		}
		
		resultadoOk = true;
		ejecutandose = false;
	}
}
