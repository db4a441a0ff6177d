/*
 * Sends general account actions for the current user to the server and records whether each
 * succeeded. These include using up an item, changing a skin and claiming video rewards. One
 * constructor builds a CONSUME_ITEM request from an item id and an amount. The other takes any
 * action plus one optional string, whose key depends on the action. Both queue the request, and
 * Ejecutar later posts it and waits with a per-frame timeout. It then sets resultadoOk,
 * resultadoLogicoOk and msg from the signed reply without loading any other data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System;

public class PeticionGeneral : Peticion 
{
	public enum PETICION_GENERAL_ACCION
	{
		UPDATE_CONNECTED=7,
		VIEW_VIDEO_PREMIUM=10,		
		UPDATE_SKIN=11,
		GET_PROMO_7_DAYS=12,
		CONSUME_ITEM=13,
		VIDEO_RACHA_DIARIA = 14,
		VIDEO_RECUPERA_COPAS = 15
	}

	PETICION_GENERAL_ACCION accion;
	
	
	/// <summary>
	/// Always CONSUME_ITEM. For example, idItem 3 and totalItem 2 send id_item "3" and cantidad
	/// "2".
	/// </summary>
	public PeticionGeneral(int idItem, int totalItem)
	{
		PETICION_GENERAL_ACCION acc = PETICION_GENERAL_ACCION.CONSUME_ITEM;
		tiempoConsumido = 0;
		tiempoConsumidoFinal = 0;
		
		accion = acc;
		critica = false;
		url = WebServices.GetUrlServer()+"general_actions.php";
		tipo = PETICION_TIPO.GENERAL;
		resultadoOk = false;
		resultadoLogicoOk = true;
		intentos = 0;
		intentosMAX = 3;
		ejecutandose = false;
		
		parametrosDic.Add("id_user",Usuario.GetInstance().Id);
		parametrosDic.Add("action",((int)accion)+"");
		parametrosDic.Add("id_item",idItem.ToString());
		parametrosDic.Add("cantidad",totalItem.ToString());

		WebServices.GetInstance().AddPeticion(this);
		
	}


	public PeticionGeneral( PETICION_GENERAL_ACCION acc,  string parametro="")
	{
		tiempoConsumido = 0;
		tiempoConsumidoFinal = 0;
		
		accion = acc;
		critica = false;
		url = WebServices.GetUrlServer()+"general_actions.php";
		tipo = PETICION_TIPO.GENERAL;
		resultadoOk = false;
		resultadoLogicoOk = true;
		intentos = 0;
		intentosMAX = 3;
		ejecutandose = false;
		
		parametrosDic.Add("id_user",Usuario.GetInstance().Id);
		parametrosDic.Add("action",((int)accion)+"");

		// An empty parametro is dropped for VIEW_VIDEO_PREMIUM, VIDEO_RACHA_DIARIA and
		// UPDATE_SKIN, so UPDATE_SKIN with "" sends only id_user and action. UPDATE_CONNECTED,
		// GET_PROMO_7_DAYS and CONSUME_ITEM never send it.
		if(parametro != string.Empty && accion == PETICION_GENERAL_ACCION.VIEW_VIDEO_PREMIUM)
		{
			parametrosDic.Add("monedap",parametro);
		}else if(parametro != string.Empty && accion == PETICION_GENERAL_ACCION.VIDEO_RACHA_DIARIA)
		{
			parametrosDic.Add("premium_extra",parametro);
		}else if(parametro != string.Empty && accion == PETICION_GENERAL_ACCION.UPDATE_SKIN)
		{
			parametrosDic.Add("skin",parametro);
		}
		else if(accion == PETICION_GENERAL_ACCION.VIDEO_RECUPERA_COPAS)
		{
			// Unlike the branches above, new_elo is sent even when parametro is empty.
			parametrosDic.Add("new_elo",parametro);
		}

		WebServices.GetInstance().AddPeticion(this);
		
		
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
		
		// Covers a transport error and also a timeout that left the download unfinished.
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
		
		// The direct cast throws if the reply parses to something other than an object. Only null
		// is caught below.
		IDictionary datos = (IDictionary)Json.Deserialize(respuestaText);
		
		//PARSING ptrivial
		if( datos == null || !datos.Contains("resultado")  || !datos.Contains("time") || !datos.Contains("mensaje") || !datos.Contains("security") )
		{
			resultadoOk = false;
			yield break;
		}
		
		// On success only msg is kept; nothing else is read from the reply.
		if(datos["resultado"].ToString()=="1" && Encrypt(datos["resultado"].ToString() + datos["time"].ToString() + datos["mensaje"].ToString()) == datos["security"].ToString())
		{
			resultadoOk = true;
			msg = datos["mensaje"].ToString();
		}
		else if(datos["resultado"].ToString()=="2"  )
		{
			// A logical refusal: resultadoOk is true because the call completed, but
			// resultadoLogicoOk is false.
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
