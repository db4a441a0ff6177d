/*
 * Builds clan requests for the game server and interprets the JSON reply. The constructor turns an
 * action and its positional string arguments into named form parameters in parametrosDic, then
 * queues itself with WebServices. Ejecutar runs later as a coroutine. It serializes and posts
 * those parameters, waits frame by frame up to tiempoMaximoEspera, then checks the reply. It
 * reports the outcome through the inherited resultadoOk and resultadoLogicoOk flags and msg, and a
 * successful clan-info lookup leaves a parsed ClanModelo readable through Clan.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System;

public class PeticionClan : Peticion 
{
	public enum PETICION_CLAN_ACCION
	{
		CREATE_CLAN = 0,
		INVITE_USER = 1,
		ADD_USER = 2,
		REMOVE_USER = 3,
		CHANGE_USER_RANK = 4,
		EDIT_CLAN = 5,
		REQUEST_DONATION = 6,
		GIVE_DONATION = 7,
		SEND_CLAN_MESSAGE = 8,
		GET_CLAN_INFO_BY_NAME = 900,
		GET_CLAN_INFO_BY_ID = 901,
		GET_CLAN_MEMBERS = 10,
		GET_TOP_100 = 11,
		REMOVE_MESSAGE = 12,
		REJECT_INVITATION =13,
		DELETE_CLAN = 14,
	}

	PETICION_CLAN_ACCION accion;

	zaltanix.osiris.gestion.ClanModelo clan;

	/// <summary>
	/// The positional arguments mean different things for each action. The sixth slot is the bool
	/// publico rather than a string, so there is no dato6. Arguments an action does not use keep
	/// their empty defaults and are not sent. Dictionary.Add throws on a repeated key, so each case
	/// adds keys distinct from id_user and action.
	/// </summary>
	public PeticionClan(PETICION_CLAN_ACCION acc, string dato1="", string dato2="", string dato3="", string dato4="", string dato5="",bool publico =true, string dato7="",string dato8="",string dato9="" )
	{
		Debug.Log("PETICION CLAN");

		tiempoConsumido = 0;
		tiempoConsumidoFinal = 0;

		accion = acc;
		critica = false;
		url = WebServices.GetUrlServer()+"clanes_actions.php";
		tipo = PETICION_TIPO.CLAN;
		resultadoOk = false;
		resultadoLogicoOk = true;
		intentos = 0;
		intentosMAX = 3;
		ejecutandose = false;
		
		parametrosDic.Add("id_user",Usuario.GetInstance().Id);

		// The two lookups both go out as action "9" and differ only in sending nombre or id_clan.
		// For example, GET_CLAN_INFO_BY_ID (901) sends "9" plus id_clan. The field accion keeps
		// the local value for handling the reply.
		if(accion== PETICION_CLAN_ACCION.GET_CLAN_INFO_BY_NAME || accion == PETICION_CLAN_ACCION.GET_CLAN_INFO_BY_ID)
		{
			parametrosDic.Add("action","9");
		}else{
			parametrosDic.Add("action",((int)accion)+"");
		}

		// Actions with no case here, such as GET_TOP_100, send only id_user and action.
		switch(accion)
		{
		case PETICION_CLAN_ACCION.CREATE_CLAN:
			parametrosDic.Add("nombre",dato1);
			parametrosDic.Add("id_clan",dato2);
			parametrosDic.Add("id_lider",dato3);
			parametrosDic.Add("logo",dato4);
			parametrosDic.Add("descripcion",dato5);
			parametrosDic.Add("publico",(publico)?"1":"0");
			parametrosDic.Add("min_copas",dato7);
			parametrosDic.Add("coste_oro",dato8);
			parametrosDic.Add("tu_elo",dato9);
		break;
		
		case PETICION_CLAN_ACCION.INVITE_USER:
			parametrosDic.Add("id_mensaje",dato1);
			parametrosDic.Add("id_user_receptor",dato2);
			parametrosDic.Add("id_user_emisor",dato3);
			parametrosDic.Add("tipo",dato4);
			parametrosDic.Add("contenido",dato5);
		break;
		
		case PETICION_CLAN_ACCION.ADD_USER:
			parametrosDic.Add("id_clan",dato1);
			parametrosDic.Add("rango",dato2);
			parametrosDic.Add("tu_elo",dato3);
			parametrosDic.Add("elo_clan",dato4);
			parametrosDic.Add("num_miembros",dato5);
		break;
		
		case PETICION_CLAN_ACCION.REMOVE_USER:
			parametrosDic.Add("id_clan",dato1);
			parametrosDic.Add("id_user_objetivo",dato2);
			parametrosDic.Add("elo_user_objetivo",dato3);
			parametrosDic.Add("elo_clan",dato4);
			parametrosDic.Add("num_miembros",dato5);
		break;
		
		case PETICION_CLAN_ACCION.CHANGE_USER_RANK:
			parametrosDic.Add("id_clan",dato1);
			parametrosDic.Add("rango",dato2);
			parametrosDic.Add("id_user_cambio",dato3);
		break;
		
		case PETICION_CLAN_ACCION.EDIT_CLAN:
			parametrosDic.Add("id_clan",dato1);
			parametrosDic.Add("id_lider",dato2);
			parametrosDic.Add("logo",dato3);
			parametrosDic.Add("descripcion",dato4);
			parametrosDic.Add("publico",(publico)?"1":"0");
			parametrosDic.Add("min_copas",dato5);

		break;
		case PETICION_CLAN_ACCION.REQUEST_DONATION:
			parametrosDic.Add("id_clan",dato1);
			parametrosDic.Add("tipo_recurso",dato2);
			parametrosDic.Add("pedido_cantidad",dato3);
		break;

		case PETICION_CLAN_ACCION.GIVE_DONATION:
			parametrosDic.Add("id_clan",dato1);
			parametrosDic.Add("id_user_recibe",dato2);
			parametrosDic.Add("pedido_cantidad_donada",dato3);
		break;

		case PETICION_CLAN_ACCION.SEND_CLAN_MESSAGE:
			parametrosDic.Add("id_clan",dato1);
			parametrosDic.Add("mensaje",dato2);
		break;
			
		case PETICION_CLAN_ACCION.GET_CLAN_INFO_BY_NAME:
			parametrosDic.Add("nombre",dato1);
		break;
			
		case PETICION_CLAN_ACCION.GET_CLAN_INFO_BY_ID:
			parametrosDic.Add("id_clan",dato1);
		break;

		case PETICION_CLAN_ACCION.GET_CLAN_MEMBERS:
			parametrosDic.Add("id_clan",dato1);
		break;

		case PETICION_CLAN_ACCION.REMOVE_MESSAGE:
			parametrosDic.Add("id_user_receptor_rechazado",dato1);
			parametrosDic.Add("id_mensaje_rechazado",dato2);
		break;

		// Repeats the invitation fields and adds the rejected message and receiver from dato7 and
		// dato8, skipping the publico slot.
		case PETICION_CLAN_ACCION.REJECT_INVITATION:
			parametrosDic.Add("id_mensaje",dato1);
			parametrosDic.Add("id_user_receptor",dato2);
			parametrosDic.Add("id_user_emisor",dato3);
			parametrosDic.Add("tipo",dato4);
			parametrosDic.Add("contenido",dato5);
			parametrosDic.Add("id_mensaje_rechazado",dato7);
			parametrosDic.Add("id_user_receptor_rechazado",dato8);

		break;
			
		case PETICION_CLAN_ACCION.DELETE_CLAN:
			parametrosDic.Add("id_clan",dato1);
		break;
		}	
		// Registration comes last, so the queued request already holds its full parameter set.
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
		
		
		// The same JSON is posted twice: plain under data, and run through Encrypt and URL-escaped
		// under data2.
		form.AddField ("data2",WWW.EscapeURL(Encrypt(parametro)));
		Debug.Log(url+" PARAMETRO ENVIADO "+parametro+" "+ WWW.EscapeURL(Encrypt(parametro)));
		
		WWW www = new WWW(url,form);
		// Polls once per frame, adding Time.deltaTime each time. If tiempoMaximoEspera is reached
		// first, the loop exits with the download still unfinished, and the next check treats that
		// as a failure.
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
		
		// The as cast yields null for a reply that is not a JSON object, so the check below
		// rejects it instead of throwing.
		IDictionary datos = Json.Deserialize(respuestaText) as IDictionary;
		
		//PARSING ptrivial
		if( datos == null || !datos.Contains("resultado")  || !datos.Contains("time") || !datos.Contains("mensaje") || !datos.Contains("security") )
		{
			resultadoOk = false;
			yield break;
		}
		
		// Success needs resultado "1" and a security value equal to Encrypt of resultado, time and
		// mensaje joined in that order. A "1" whose security does not match falls through to the
		// final else and counts as a failure.
		if(datos["resultado"].ToString()=="1" &&Encrypt(datos["resultado"].ToString() + datos["time"].ToString() + datos["mensaje"].ToString()) == datos["security"].ToString() )
		{
			resultadoOk = true;
			msg = datos["mensaje"].ToString();

			switch(accion)
			{
			case PETICION_CLAN_ACCION.GET_CLAN_INFO_BY_NAME:
			case PETICION_CLAN_ACCION.GET_CLAN_INFO_BY_ID:
				// Only the two lookups build a ClanModelo. GET_TOP_100 passes the whole reply to
				// Rankings, and other actions keep only msg.
				clan = new zaltanix.osiris.gestion.ClanModelo(datos);
			break;
				
			case PETICION_CLAN_ACCION.GET_TOP_100:
				Rankings.GetInstance().ConstruirTopClanes(datos);
			break;
			}
		}
		else if(datos["resultado"].ToString()=="2"  )
		{
			// Resultado "2" means the exchange worked but the server refused the action.
			// resultadoOk stays true, resultadoLogicoOk becomes false, and msg holds the reason.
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

	/// <summary>
	/// Null unless a clan-info lookup made by this instance succeeded.
	/// </summary>
	public zaltanix.osiris.gestion.ClanModelo Clan
	{
		get{ return clan;}
	}
}
