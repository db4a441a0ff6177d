using UnityEngine;

public class InterfazIngame : MonoBehaviour {

	public GameObject menuIngame;
	public GameObject menuDesconectado;
	public tk2dTextMesh txtDesconexion;
	
	/// <summary>
	/// All three vertical positions are world-space y values used only by the window animations
	/// below.
	/// </summary>
	public float posicionInicialWindow = 4.0f; 			//Posición VERTICAL en la que se crea la window prefab para animarse a posicionCentradaWindow. Deberia ser un número positivo
	public float posicionCentradaWindow = 0.75f; 	//Posición VERTICAL en la que se pone centrada una window prefab. Suele estar cerca del 0.
	public float posicionSalidaWindow = -1.5f; 		//Posición VERTICAL en la que se saca la window prefab. Deberia ser un número negativo	
	public float tiempoAnimacionesWindow = 0.75f;		//Tiempo en segundos de las animaciones de entrada y salida de la window prefab
	
	protected void windowOpen(GameObject wnd, float retardo=0){
		Debug.Log("Click");
		Vector3 posAux = wnd.transform.position;
		wnd.SetActive(true);
		// The window is reset to the start height before the tween, so every opening animates from
		// the same place whatever state it was left in.
		wnd.transform.position = new Vector3(posAux.x, posicionInicialWindow, posAux.z);
		iTween.MoveTo(wnd, iTween.Hash("y", posicionCentradaWindow,"time", tiempoAnimacionesWindow, "easetype", iTween.EaseType.easeInOutBack, "delay", retardo));
		
	}
	
	protected void windowClose(GameObject wnd, float retardo=0){
		// Stops any running open tween first, so a close right after an open does not fight it.
		iTween.Stop(wnd);
		iTween.MoveTo(wnd, iTween.Hash("y", posicionSalidaWindow,"time", tiempoAnimacionesWindow, "easetype", iTween.EaseType.easeInOutBack, "delay", retardo));
		
	}
	
	void Start () {
		// Both menus begin hidden, and windowOpen activates them when needed.
		menuIngame.SetActive(false);
		menuDesconectado.SetActive(false);
	}
	
	public void SacarMenuInGame(){
		windowOpen(menuIngame);
	}
	
	public void OcultarMenuInGame(){
		windowClose(menuIngame);
	}
	
	public void OnDesconectar(){
		// The match is ended locally before the peer is told, so no more units or spells can be
		// used.
		GameManager.GetInstance().AcabarPartida();
		NetworkManager.GetInstance().Action (0, 0, 0, 0, "NetRivalDesconectado");
		windowClose(menuIngame);
		MostrarDesconexion();
	}
	
	public void MostrarDesconexion(){
		MostrarDesconexionMensaje("Te has desconectado");
	}
	public void MostrarDesconexionMensaje(string msg){
		txtDesconexion.text = msg;
		windowOpen(menuDesconectado, 0.3f);
	}
	
	public void IrAlMenu(){
		// Sets the "no_sacar_password" flag so the Start scene can read it after this player
		// leaves.
		PlayerPrefs.SetInt("no_sacar_password", 1);
		PhotonNetwork.LeaveRoom();
		Application.LoadLevel("Start");
	}
}
