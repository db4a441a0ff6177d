// Stand-in for the game's bridges to Facebook (FacebookApi) and to the platform's social service,
// Google Play Games / Game Center (SocialApi): outside services, not reachable here. Sign-in never
// signs in: a login ends at once without a session, so there is no id, no friend and no link to
// check, and what needs a session (invitations, sharing, scores, achievements) is only logged.
using System.Collections;
using UnityEngine;

public class FacebookApi
{
	static FacebookApi instancia;

	public static FacebookApi GetInstance()
	{
		if (instancia == null) instancia = new FacebookApi();
		return instancia;
	}

	public void IniciarFacebookSocial() { Debug.Log("FacebookApi: started, no session"); }

	public void LoginFacebookInicial() { Debug.Log("FacebookApi: login failed (no service)"); }

	public IEnumerator WaitIniciarFace() { yield break; }

	public bool GetIniciadoFacebook() { return false; }

	public bool IsLogueado() { return false; }

	public string GetIdFacebook() { return string.Empty; }

	/// <summary>Asks whether this session's id belongs to another account: with no session, none.</summary>
	public IEnumerator LinkCheckNative() { yield break; }

	public bool GetLinkadoOtraCuenta() { return false; }

	public string GetNickOtraCuentaLinkada() { return string.Empty; }

	public string GetIdOtraCuentaLinkada() { return string.Empty; }

	public IEnumerator CargarAmigosFacebook() { yield break; }

	public int GetNumeroAmigos() { return 0; }

	public string GetIdAmigo(int indice) { return string.Empty; }

	public string GetNombreAmigo(int indice) { return string.Empty; }

	public string GetUrlFoto(string idFacebook) { return "https://graph.facebook.com/" + idFacebook + "/picture"; }

	public void SendInvitationFriends() { Debug.Log("FacebookApi: no invitation sent (no session)"); }

	public void SendInvitationFriends(string[] idsAmigos) { Debug.Log("FacebookApi: no invitation sent to " + idsAmigos.Length + " friends (no session)"); }

	public void ShareFacebook(string texto) { Debug.Log("FacebookApi: not shared on Facebook (no session): " + texto); }

	public void ShareTwitter(string texto) { Debug.Log("FacebookApi: not shared on Twitter (no service): " + texto); }

	public void LikeFacebook() { Debug.Log("FacebookApi: like Facebook page (no service)"); }

	public void LikeTwitter() { Debug.Log("FacebookApi: follow on Twitter (no service)"); }
}

public class SocialApi
{
	public enum RANKINGS { WORLD_PVP }

	static SocialApi instancia;

	public static SocialApi GetInstance()
	{
		if (instancia == null) instancia = new SocialApi();
		return instancia;
	}

	public void IniciarSocialNative() { Debug.Log("SocialApi: sign-in failed (no service)"); }

	public IEnumerator WaitIniciarNative() { yield break; }

	public bool GetIniciadoNativo() { return false; }

	public string GetIdSocialNative() { return string.Empty; }

	public IEnumerator LinkCheckNative() { yield break; }

	public bool GetLinkadoOtraCuenta() { return false; }

	public string GetNickOtraCuentaLinkada() { return string.Empty; }

	public string GetIdOtraCuentaLinkada() { return string.Empty; }

	public IEnumerator CargarAmigosNativos() { yield break; }

	public void ReportProgreso(int idLogro, float progreso)
	{
		Debug.Log("SocialApi: achievement " + idLogro + " at " + progreso + " not reported (no session)");
	}

	public void ReportScore(RANKINGS ranking, int puntuacion)
	{
		Debug.Log("SocialApi: score " + puntuacion + " on " + ranking + " not reported (no session)");
	}
}
