/*
 * Drives the pre-game menu: a password window leads to a paged tutorial, and once Photon reports a
 * connection a room window lists rooms to join or create. WaitNetworkOk starts in Start and loops
 * for the object's life, updating the connecting label each frame and calling
 * NetworkManager.Conectar again while connectFailed is set. The room list is a coroutine started
 * and stopped by name, guarded by refrescandoSalas so only one copy runs. Joining and creating go
 * through NetworkManager, and Photon's OnJoinedRoom or OnCreatedRoom callbacks then save the
 * money-visibility choice and load the gameplay scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Random = UnityEngine.Random;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class MenuGamesNetwork : MonoBehaviour
{
	/// <summary>
	/// Set only by OnFailedToConnectToPhoton and not cleared in this class, so after one failure
	/// WaitNetworkOk calls Conectar on every frame that Photon is not connected.
	/// </summary>
	private bool connectFailed = false;
	public GameObject Background;
	
	public GameObject windowEntrar;
	public GameObject windowTutorial;
	public GameObject windowConexion;
	public GameObject windowConectando;
	
	public tk2dTextMesh labelEntrarError;	
	public tk2dTextMesh labelConectando;
	public tk2dTextMesh labelSalaError;
	
	public tk2dUITextInput edtPassword;
	public tk2dUITextInput edtRoomName;

	public tk2dSprite spriteTutorial;
	
	public tk2dUIDropDownMenu menuSalas;
	
	public GameObject relojConexion;
	
	private string sceneNameGame = "Gameplay";
	private string sceneNameMenu = "Start";
	
	/// <summary>
	/// True while DoRefrescaSalas runs, so the coroutine is neither started twice nor stopped when
	/// absent.
	/// </summary>
	private bool refrescandoSalas;
	
	// The name of the room we want to create/join
	private string roomName = "myRoom";
	
	// Scroll position of our room listing
	private Vector2 scrollPos = Vector2.zero;
	
	/// <summary>
	/// Loaded from PlayerPrefs "NoVerDinero" in Start and written back as 1 or 0 in StartGame,
	/// which carries the choice into the gameplay scene.
	/// </summary>
	protected bool lNoVerDinero = true;
	
	
	// Window animation settings
	public float posicionInicialWindow = 4f;
	/// <summary>
	/// These are world y values: a window starts at posicionInicialWindow, slides to
	/// posicionCentradaWindow and leaves to posicionSalidaWindow, and each move takes
	/// tiempoAnimacionesWindow seconds.
	/// </summary>
	public float posicionCentradaWindow = 0.75f;
	public float posicionSalidaWindow = -1.5f;
	public float tiempoAnimacionesWindow = 0.75f;
	
	// Tutorial
	protected int tutorialSprite = 1;
	/// <summary>
	/// Sprites are named "pantalla_1" to "pantalla_" + tutorialMaxSprite. With 6, five continue
	/// presses show pages 2 to 6, and the sixth press closes the tutorial.
	/// </summary>
	protected int tutorialMaxSprite = 6;
	
	void Start()
	{
		iTween.MoveTo(Background, iTween.Hash("x", 50f, "time", 75f, "easetype", "linear", "looptype", iTween.LoopType.pingPong));
		
		// A missing key reads as 0, so the flag is false unless a positive value was stored.
		lNoVerDinero = PlayerPrefs.GetInt("NoVerDinero", 0) > 0 ? true : false;
		
		tutorialSprite = 1;
		spriteTutorial.SetSprite("pantalla_" + tutorialSprite);
		
		labelEntrarError.text = string.Empty;
		
		// All three windows start hidden, and windowOpen reactivates the one chosen below.
		windowEntrar.SetActive(false);
		windowTutorial.SetActive(false);
		windowConexion.SetActive(false);
		
		// De donde vienes?
		if(PlayerPrefs.GetInt("no_sacar_password", 0) == 1)
		{
			// Clearing the flag first makes the skip one-shot: a later load of this scene shows
			// the password window again unless the flag is set anew.
			PlayerPrefs.SetInt("no_sacar_password", 0);
			windowOpen(windowTutorial);
		}
		else
		windowOpen(windowEntrar);
		
		// The connecting banner slides in to y -0.54, and WaitNetworkOk moves it out to -1.54 once
		// connected.
		iTween.MoveTo(windowConectando, iTween.Hash("y", -0.54, "time", tiempoAnimacionesWindow, "easetype", iTween.EaseType.easeInOutBack));
		
		StartCoroutine(WaitNetworkOk());
		
		iTween.RotateBy(relojConexion, iTween.Hash("z", 1f, "time", 5f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop));
	}
	
	/// <summary>
	/// Activates the window and snaps it to posicionInicialWindow, keeping x and z, then tweens y
	/// to the centre after retardo seconds.
	/// </summary>
	protected void windowOpen(GameObject wnd, float retardo = 0f)
	{
		var v3 = wnd.transform.position;
		wnd.SetActive(true);
		wnd.transform.position = new Vector3(v3.x, posicionInicialWindow, v3.z);
		iTween.MoveTo(wnd, iTween.Hash("y", posicionCentradaWindow, "time", tiempoAnimacionesWindow, "easetype", iTween.EaseType.easeInOutBack, "delay", retardo));
	}
	
	protected void windowClose(GameObject wnd, float retardo = 0f)
	{
		// Stopping first cancels a tween still running on the window, such as an opening move,
		// before the exit move starts. The window stays active after it slides off.
		iTween.Stop(wnd);
		iTween.MoveTo(wnd, iTween.Hash("y", posicionSalidaWindow, "time", tiempoAnimacionesWindow, "easetype", iTween.EaseType.easeInOutBack, "delay", retardo));
	}
	
	void OnEntrar()
	{
		Debug.Log("PASSSWORD");
		// Only an exact match succeeds. The tutorial then opens after half the animation time, for
		// example 0.375 s with the default 0.75, so it overlaps the closing window.
		if(edtPassword.Text == "1234")
		{
			windowClose(windowEntrar);
			windowOpen(windowTutorial, tiempoAnimacionesWindow / 2f);
		}
		else
		{
			iTween.ShakePosition(windowEntrar, new Vector3(0.1f, 0.1f, 0f), 0.25f);
			labelEntrarError.text = "PASSWORD NO VALIDO";
		}
	}
	
	void OnContinuarTutorial()
	{
		if(tutorialSprite < tutorialMaxSprite)
		{
			tutorialSprite++;
			spriteTutorial.SetSprite("pantalla_" + tutorialSprite);
		}
		else
			OnOmitirTutorial();
	}
	
	void OnOmitirTutorial()
	{
		windowClose(windowTutorial);
		
		// The room window waits for PhotonNetwork.connected, polling every 0.1 s.
		StartCoroutine(WaitUntilConnected());
	}
	
	
	IEnumerator WaitUntilConnected()
	{
		while(!PhotonNetwork.connected) 
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		windowOpen(windowConexion, tiempoAnimacionesWindow / 2f);
		labelSalaError.text = string.Empty;
		// RefrescaSalas returns early if a refresh loop is already running, so reaching this a
		// second time does not start another.
		RefrescaSalas();
	}
	
	IEnumerator WaitNetworkOk()
	{
		// There is a one-second pause before the label starts reflecting the connection state.
		yield return new WaitForSeconds(1.0f);
		
		while(true)
		{
			if(!PhotonNetwork.connected)
			{
				if(PhotonNetwork.connectionState == ConnectionState.Connecting)
				{
					labelConectando.text = "Conectando " + PhotonNetwork.ServerAddress;
				}
				else
				{
					labelConectando.text = PhotonNetwork.connectionState.ToString();
				}
				if (connectFailed)
				{
					// This overwrites the state text set just above. With connectFailed set, the
					// retry repeats on every frame while disconnected.
					labelConectando.text = "Reintentando";
					// Reintentamos la conexion
					NetworkManager.GetInstance().Conectar();
				}
			}
			else
			{
				labelConectando.text = "Conectado";
				
				// While connected, this move is issued again on every frame, because yield return
				// 0 only waits one frame.
				iTween.MoveTo(windowConectando, iTween.Hash("y", -1.54, "time", tiempoAnimacionesWindow, "easetype", iTween.EaseType.easeInOutBack));
			}
			
			yield return 0;
		}
	}
	
	
	public void ToggleRefrescaSalas()
	{
		if(refrescandoSalas)
		{
			StopRefrescaSalas();
		}
		else RefrescaSalas();
	}
	public void RefrescaSalas()
	{		
		if(!PhotonNetwork.connected || refrescandoSalas)
		{
			return;	
		}
		
		refrescandoSalas = true;
		// Refrescamos cada X segundos
		StartCoroutine("DoRefrescaSalas");
	}
	
	public void StopRefrescaSalas()
	{
		if(!refrescandoSalas)
		{
			return;	
		}
		

		// Stopping by string only affects coroutines started with the string overload, which is
		// why RefrescaSalas starts it by name.
		StopCoroutine("DoRefrescaSalas");
		refrescandoSalas = false;

	}
	
	IEnumerator DoRefrescaSalas()
	{
		while(true)
		{
			Debug.Log("Refresca Salas");
			bool primera = true;
			
			bool existeSeleccion = false;
			
			// Every 2 s the drop-down is rebuilt from GetRoomList as "players/max name", for
			// example "1/2 arena". The previous selection is kept only if identical text
			// reappears, so a change in player count loses it and index 0 is selected.
			string itemSeleccionado = menuSalas.SelectedItem;
			// Recorremos la lista de salas
			menuSalas.ItemList.Clear();
			
			int contador = 0;
			
			RoomInfo[] rooms = PhotonNetwork.GetRoomList();
			foreach(RoomInfo game in rooms)
			{
				if(primera)
				{
					primera = false;
				}
				string nombreSala = game.playerCount + "/" + game.maxPlayers + " " + game.name;
				
				menuSalas.ItemList.Add(nombreSala);
				
				if(nombreSala == itemSeleccionado) 
				{
					existeSeleccion = true;
					menuSalas.Index = contador;
				}
				
				contador++;
			}
			
			
			// primera stays true only for an empty list, which gets a placeholder entry that
			// Unirse recognises and ignores.
			if(primera)
			{
				menuSalas.ItemList.Add("No hay salas creadas");
			}
			
			menuSalas.UpdateList();
			
			if(!existeSeleccion) menuSalas.Index = 0;
			
			menuSalas.SetSelectedItem();
			
			yield return new WaitForSeconds(2);
		}
	}
	
	public void Unirse()
	{
		// Everything up to the first space, the count prefix, is cut: "1/2 arena" becomes "arena".
		if(menuSalas.SelectedItem.IndexOf("No hay salas") == -1)
		{
			((NetworkManager)NetworkManager.GetInstance()).EntrarRoom(menuSalas.SelectedItem.Substring(menuSalas.SelectedItem.IndexOf(" ") +1));
		}
	}
	
	public void CrearYUnirse()
	{
		// An empty name shows an error and shakes the window. Otherwise the room is created, and
		// OnCreatedRoom takes over.
		if(edtRoomName.Text != string.Empty)
			((NetworkManager)NetworkManager.GetInstance()).CrearRoom(edtRoomName.Text);
		else
		{
			labelSalaError.text = "FALTA NOMBRE DE LA SALA";
			iTween.ShakePosition(windowConexion, new Vector3(0.1f, 0.1f, 0f), 0.25f);
		}
	}
	
	public void xOnGUI()
	{
		GUI.skin.box.fontStyle = FontStyle.Bold;
		// The box is 400x300 at ((width-400)/2, (height-350)/2); on a 1024x768 screen that is
		// (312, 209).
		GUI.Box(new Rect((Screen.width - 400) / 2, (Screen.height - 350) / 2, 400, 300), "Join or Create a Room");
		GUILayout.BeginArea(new Rect((Screen.width - 400) / 2, (Screen.height - 350) / 2, 400, 300));
		
		GUILayout.Space(25);
		
		// Player name
		GUILayout.BeginHorizontal();
		GUILayout.Label("Player name:", GUILayout.Width(100));
		PhotonNetwork.playerName = GUILayout.TextField(PhotonNetwork.playerName);
		GUILayout.Space(105);
		if (GUI.changed)
		{
			// Save name
			PlayerPrefs.SetString("playerName", PhotonNetwork.playerName);
		}
		GUILayout.EndHorizontal();
		
		GUILayout.Space(15);
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Roomname:", GUILayout.Width(100));
		roomName = GUILayout.TextField(roomName);
		
		// Create room button
		if (GUILayout.Button("Create Room", GUILayout.Width(100)))
		{
			((NetworkManager)NetworkManager.GetInstance()).CrearRoom(roomName);
		}
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		// Join room button
		if (GUILayout.Button("Join Room", GUILayout.Width(100)))
		{
			((NetworkManager)NetworkManager.GetInstance()).EntrarRoom(roomName);
		}
		GUILayout.EndHorizontal();
		
		GUILayout.Space(15);
		
		
		GUILayout.BeginHorizontal();
			
		GUILayout.Label(PhotonNetwork.countOfPlayers + " users are online in " + PhotonNetwork.countOfRooms + " rooms.");
		GUILayout.FlexibleSpace();
		
		if (GUILayout.Button("Join Random", GUILayout.Width(100)))
		{
			// Join random room
			((NetworkManager)NetworkManager.GetInstance()).EntrarRandomRoom();
		}
		GUILayout.EndHorizontal();
		
		GUILayout.Space(15);
		
		// The toggle only updates the field, which is persisted when a game starts.
		lNoVerDinero = GUILayout.Toggle(lNoVerDinero, "No ver dinero rival" , GUILayout.Width(200));
		
		
		if(PhotonNetwork.GetRoomList().Length == 0)
		{
			GUILayout.Label("Currently no games are available.");
			GUILayout.Label("Rooms will be listed here, when they become available.");
		}
		else
		{
			GUILayout.Label(PhotonNetwork.GetRoomList().Length + " currently available. Join either:");
			
			// Room listing: simply call GetRoomList: no need to fetch/poll whatever!
			scrollPos = GUILayout.BeginScrollView(scrollPos);
			foreach (RoomInfo game in PhotonNetwork.GetRoomList())
			{
				GUILayout.BeginHorizontal();
				GUILayout.Label(game.name + " " + game.playerCount + "/" + game.maxPlayers);
				if (GUILayout.Button("Join"))
				{
					// Join room
					((NetworkManager)NetworkManager.GetInstance()).EntrarRoom(game.name);
				}
				GUILayout.EndHorizontal();
			}
			GUILayout.EndScrollView();
		}
		
		GUILayout.EndArea();
	}
	
	public void OnJoinedRoom()
	{
		Debug.Log("OnJoinedRoom");
		StartGame();
	}
	
	public void OnCreatedRoom()
	{
		Debug.Log("OnCreatedRoom");
		StartGame();
	}
	
	/// <summary>
	/// The refresh coroutine is stopped before the scene change. With automaticallySyncScene
	/// enabled by NetworkManager, Photon's LoadLevel is the call other clients can follow.
	/// </summary>
	protected void StartGame()
	{
		StopRefrescaSalas();
		PlayerPrefs.SetInt("NoVerDinero", lNoVerDinero ? 1 : 0);
		PhotonNetwork.LoadLevel(sceneNameGame);
	}
	
	public void OnDisconnectedFromPhoton()
	{
		Debug.Log("Disconnected from Photon.");
	}
	
	public void OnFailedToConnectToPhoton(object parameters)
	{
		// This sets the flag WaitNetworkOk reads to begin retrying the connection.
		connectFailed = true;
		Debug.Log("OnFailedToConnectToPhoton. StatusCode: " + parameters);
	}
}
