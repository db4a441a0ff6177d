/*
 * Sends friend-list actions for the current user to the server and, after a verified success,
 * passes the reply to FriendConstructor to update local friend data. The constructor puts its
 * single idNick argument under id_friend or nick_friend, depending on the action, then queues
 * itself. Ejecutar later posts the parameters and waits with a per-frame timeout. It then sorts
 * the reply into success, logical refusal or failure.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System;

public class PeticionFriends : Peticion 
{
	public enum PETICION_FRIENDS_ACCION
	{
		ADD_FRIEND_BY_ID = 0,
		ADD_FRIEND_BY_NICK = 1,
		DELETE_FRIEND = 2,
		GET_FRIENDS=3,
		ADD_MASS_FRIENDS=4,
		GET_FRIENDS_UPDATE_CONNECTED=5
	}

	PETICION_FRIENDS_ACCION accion;

	/// <summary>
	/// idNick is an id for ADD_FRIEND_BY_ID, DELETE_FRIEND and ADD_MASS_FRIENDS, and a nickname for
	/// ADD_FRIEND_BY_NICK. GET_FRIENDS and GET_FRIENDS_UPDATE_CONNECTED ignore it and send only
	/// id_user and action.
	/// </summary>
	public PeticionFriends(PETICION_FRIENDS_ACCION acc, string idNick = "")
	{
		tiempoConsumido = 0;
		tiempoConsumidoFinal = 0;

		accion = acc;
		critica = false;
		url = WebServices.GetUrlServer()+"friends_zone.php";
		tipo = PETICION_TIPO.FRIENDS;
		resultadoOk = false;
		resultadoLogicoOk = true;
		intentos = 0;
		intentosMAX = 3;
		ejecutandose = false;
		
		parametrosDic.Add("id_user",Usuario.GetInstance().Id);
		
		parametrosDic.Add("action",((int)accion)+"");
		
		switch(accion)
		{
		case PETICION_FRIENDS_ACCION.ADD_FRIEND_BY_ID:
			parametrosDic.Add("id_friend",idNick);
			break;

		case PETICION_FRIENDS_ACCION.ADD_FRIEND_BY_NICK:
			parametrosDic.Add("nick_friend",idNick);
			break;

		case PETICION_FRIENDS_ACCION.DELETE_FRIEND:
			parametrosDic.Add("id_friend",idNick);
			break;

		case PETICION_FRIENDS_ACCION.GET_FRIENDS:
		break;

		case PETICION_FRIENDS_ACCION.ADD_MASS_FRIENDS:
			parametrosDic.Add("id_friend",idNick);
			break;

		case PETICION_FRIENDS_ACCION.GET_FRIENDS_UPDATE_CONNECTED:
		break;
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
		
		// Also reached on a timeout, when the polling loop exits with the download unfinished.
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
		
		// The as cast turns a reply that is not a JSON object into null, which the next check
		// rejects.
		IDictionary datos = Json.Deserialize(respuestaText) as IDictionary;
		
		//PARSING ptrivial
		if( datos == null || !datos.Contains("resultado")  || !datos.Contains("time") || !datos.Contains("mensaje") || !datos.Contains("security") )
		{
			resultadoOk = false;
			yield break;
		}
		
		// Requires resultado "1" and a security value matching Encrypt of resultado, time and
		// mensaje; friend data changes only on this path.
		if(datos["resultado"].ToString()=="1" && Encrypt(datos["resultado"].ToString() + datos["time"].ToString() + datos["mensaje"].ToString()) == datos["security"].ToString())
		{
			resultadoOk = true;
			msg = datos["mensaje"].ToString();
			
			//CARGAR ETC
			switch(accion)
			{
			// Adding by id or by nick passes the reply to ConstructFriends with true. The two
			// listing actions pass it to UpdateFriends. DELETE_FRIEND and ADD_MASS_FRIENDS change
			// nothing locally.
			case PETICION_FRIENDS_ACCION.ADD_FRIEND_BY_ID:
			FriendConstructor.ConstructFriends(datos,true);
			break;
				
			case PETICION_FRIENDS_ACCION.ADD_FRIEND_BY_NICK:
				FriendConstructor.ConstructFriends(datos,true);
				break;
					
			case PETICION_FRIENDS_ACCION.DELETE_FRIEND:
			break;
				
			case PETICION_FRIENDS_ACCION.GET_FRIENDS:
			FriendConstructor.UpdateFriends(datos);		
			break;
				
			case PETICION_FRIENDS_ACCION.GET_FRIENDS_UPDATE_CONNECTED:
				FriendConstructor.UpdateFriends(datos);
				break;
			}
		}
		else if(datos["resultado"].ToString()=="2"  )
		{
			// Transport succeeded, so resultadoOk stays true, while resultadoLogicoOk records that
			// the server refused the action.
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
