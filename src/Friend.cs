/*
 * Builds one friend record from a flat dictionary whose keys end in the friend's index suffix,
 * then serves it through getters and setters. Campaign scores live in a map keyed by
 * "campaign_level", filled here and read back by GetScore and SetScore. PvP wins and losses are
 * taken from the shared "stafr_N" rows whose first field equals this friend's id.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class Friend
{

    private string id;
    private string nick = string.Empty;
	private int skin = 1;
    private int nivelCiudad;
    private int elo;
    private bool conectado;
    private int victoriasPvpNormal;
    private int derrotasPvpNormal;
	private Dictionary<string,int> puntuacionesCampaign = new Dictionary<string,int>();

    public Friend(IDictionary dic, string index)
    {
        id = dic["friend_id_" + index].ToString();
        nick = dic["friend_nick_" + index].ToString();
        nivelCiudad = int.Parse(dic["friend_nivel_" + index].ToString());
        elo = int.Parse(dic["friend_elo_" + index].ToString());
        // Only the exact text "1" counts as connected; any other value reads as offline.
        conectado = dic["friend_con_" + index].ToString() == "1";
		skin = int.Parse(dic["friend_skin_" + index].ToString());

		// Obtenemos la informacion de porcentajes de las campaigns
		if(dic.Contains("friend_campa_" + index))
		{
			string[] campaigns = dic["friend_campa_" + index].ToString().Split(new Char[] {'='});
			foreach(string campaign in campaigns)
			{
				// Each entry is campaign_level_score, so "1_3_80=2_1_45" maps "1_3" to 80 and
				// "2_1" to 45; entries without exactly three parts are skipped, and a repeated key
				// makes Add throw.
				string[] info = campaign.Split(new Char[] {'_'});

				if(info.Length == 3)
				{
					puntuacionesCampaign.Add(info[0]+"_"+info[1], int.Parse(info[2]));
				}
			}
		}

        // Scanning stops at the first missing index, so rows must be numbered from 0 without gaps;
        // if several rows match the id, the last one read wins.
        for (int i = 0; dic.Contains("stafr_" + i); i++)
        {
            string[] fila = dic["stafr_" + i].ToString().Split('_');
            if (fila.Length > 2)
            {
                if (fila[0] == id)
                {
                    victoriasPvpNormal = int.Parse(fila[1]);
                    derrotasPvpNormal = int.Parse(fila[2]);
                }
            }
        }
    }

    public string GetId()
    {
        return id;
    }

    public string GetNick()
    {
        return nick;
    }

    public int GetNivelCiudad()
    {
        return nivelCiudad;
    }

    public int GetElo()
    {
        return elo;
    }

	public int GetSkin()
	{
	    return skin;
	}

    public bool IsConectado()
    {
        return conectado;
    }

    public void SetConectado(bool con)
    {
        conectado = con;
    }

    public void SetNivelCiudad(int _nivelCiudad)
    {
        nivelCiudad = _nivelCiudad;
    }

    public void SetElo(int _elo)
    {
        elo = _elo;
    }

    public void GetSkin(int _skin)
    {
        skin = _skin;
    }

    public int GetVictoriasPvpNormal()
    {
        return victoriasPvpNormal;
    }

    public int GetDerrotasPvpNormal()
    {
        return derrotasPvpNormal;
    }

    public void AddVictoriaPvpNormal()
    {
        victoriasPvpNormal++;
    }

    public void AddDerrotasPvpNormal()
    {
        derrotasPvpNormal++;
    }

	/// <summary>
	/// Returns -1 when the friend has no score for that level; campaign 2, level 1 looks up the key
	/// "2_1".
	/// </summary>
	public int GetScore(int campaign, int nivel)
	{
		if(puntuacionesCampaign.ContainsKey(campaign+"_"+nivel))
		{
			return puntuacionesCampaign[campaign+"_"+nivel];
		}
		return -1;
	}

	public void SetScore(int campaign, int nivel, int score)
	{
		puntuacionesCampaign[campaign+"_"+nivel] = score;
	}
}
