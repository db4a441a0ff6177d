/*
 * Sends one building action for the current user to the server and reads back the result. The
 * constructor fixes four parameters: the user, the building id, the numeric action and an instant
 * flag sent as "1" or "0". It then queues itself, and Ejecutar later posts these parameters and
 * checks the signed reply. On success the reply may also supply a debug string and the user's new
 * currency total.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System;

public class PeticionEdificio : Peticion 
{
	public string debugServer = string.Empty;
	
	PETICION_EDIFICIO_ACCION petAccion;
	bool instantaneo;

	/// <summary>
	/// -1 means the reply carried no total_mon, and the value also stays -1 on any failure.
	/// </summary>
	int nuevaMoneda = -1;

	public int NuevaMoneda
	{
		get{return nuevaMoneda;}
		set{nuevaMoneda = value;}
	}
	public PeticionEdificio(PETICION_EDIFICIO_ACCION pet, int idEdificio, bool instant = false)
	{
		tiempoConsumido = 0;
		tiempoConsumidoFinal = 0;
		
		petAccion = pet;
		instantaneo = instant;
		critica = false;
		url = WebServices.GetUrlServer()+"edificio_actions.php";
		tipo = PETICION_TIPO.EDIFICIO;
		resultadoOk = false;
		resultadoLogicoOk = true;
		intentos = 0;
		intentosMAX = 3;
		ejecutandose = false;
		
		parametrosDic.Add("id_user",Usuario.GetInstance().Id);
		parametrosDic.Add("id_edificio", ""+idEdificio);
		parametrosDic.Add("action",""+((int)pet));
		parametrosDic.Add("instant",instant?"1":"0");

		WebServices.GetInstance().AddPeticion(this);
		nuevaMoneda = -1;
	}
	
	public override IEnumerator Ejecutar()
	{
		ejecutandose = true;
		intentos++;
		tiempoConsumido = 0;
		
		string parametro =  Json.Serialize(parametrosDic);

		WWWForm form = new WWWForm();
		form.AddField("data", parametro);
		
		
		form.AddField ("data2",WWW.EscapeURL(Encrypt(parametro)));
		Debug.Log(url+" PARAMETRO ENVIADO "+parametro+" "+ WWW.EscapeURL(Encrypt(parametro)));
		
		WWW www = new WWW(url,form);
		while  (!www.isDone)
		{			
			tiempoConsumido+=Time.deltaTime;
			
			if(tiempoConsumido>=tiempoMaximoEspera)
			{
				break;
			}
			yield return null;
		}
		
		// Reached on a transport error, or when the loop above gave up at tiempoMaximoEspera with
		// the download unfinished.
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
		
		// A direct cast throws InvalidCastException if the reply parses to a list or a string
		// instead of an object. Only a null result reaches the check below.
		IDictionary datos = (IDictionary)Json.Deserialize(respuestaText);
		
		//PARSING ptrivial
		if( datos == null || !datos.Contains("resultado")  || !datos.Contains("time") || !datos.Contains("mensaje") || !datos.Contains("security") )
		{
			resultadoOk = false;
			yield break;
		}
		
		if(datos["resultado"].ToString()=="1" && Encrypt(datos["resultado"].ToString() + datos["time"].ToString() + datos["mensaje"].ToString()) == datos["security"].ToString())
		{
			resultadoOk = true;
			msg = datos["mensaje"].ToString();

			if(datos.Contains("debug_serv"))
			{
				debugServer = datos["debug_serv"].ToString();
			}
			if(datos.Contains("total_mon"))
			{
				// int.Parse throws FormatException on a value that is not an integer, such as
				// "12.5".
				nuevaMoneda = int.Parse(datos["total_mon"].ToString());
			}
		}
		else if(datos["resultado"].ToString()=="2"  )
		{
			// Resultado "2" is a logical refusal: the call went through, but resultadoLogicoOk is
			// set false.
			resultadoOk = true;
			resultadoLogicoOk = false;
			
			msg = datos["mensaje"].ToString();
			yield break;
			
		}
		else
		{
			resultadoOk = false;
			msg = datos["mensaje"].ToString();
		}

		ejecutandose = false;
	}
	
}
