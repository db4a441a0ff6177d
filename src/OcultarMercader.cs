/*
 * Hides its game object in Start when a gameplay controller exists and the match is not a campaign
 * or is campaign 1, level 1; otherwise it stays active.
 */
using UnityEngine;using System.Collections;using System.Collections.Generic;using System.Reflection;using zaltanix.osiris;using zaltanix.osiris.gameplay;using zaltanix.util;
public class OcultarMercader : zaltanix.util.MonoBehaviour {
	void Start () {
		if(GameplayController._instance!=null){
            if (!CondicionesPartida.GetInstance ().TipoPartida.Equals (CondicionesPartida.enumTipoPartida.CAMPAIGN) || (CondicionesPartida.GetInstance ().Campaign == 1 && CondicionesPartida.GetInstance ().CampaignLevel == 1)) {
				gameObject.SetActive (false);
			}
		}
	}
}
