// Stand-in for the game's bridge to App42 (App42Api; ShepHertz's push and storage service,
// outside, not reachable here): every call ends with the error of an unreachable server, logged.
using UnityEngine;

public class App42Api
{
	static App42Api instancia;

	string apiKey;

	public static App42Api GetInstance()
	{
		if (instancia == null) instancia = new App42Api();
		return instancia;
	}

	public void IniciarApi(string apiKey, string secretKey)
	{
		this.apiKey = apiKey;
		Debug.Log("App42Api: started with " + apiKey);
	}

	public void RegistrarDispositivo(string idUsuario)
	{
		Error("device of " + idUsuario + " not registered");
	}

	public void SendPush(string idUsuario, string mensaje)
	{
		Error("push to " + idUsuario + " not sent: " + mensaje);
	}

	void Error(string que)
	{
		Debug.LogWarning("App42Api: " + que + " (" + (apiKey == null ? "not started" : "server not reachable") + ")");
	}
}
