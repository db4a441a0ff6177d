/*
 * Draws a debug menu on each OnGUI pass. One column resets local saved preferences or loads the
 * "Start" or "AssetTest" scenes, a second sends web requests that delete numbered tester accounts,
 * and a third button moves a GeneralConfig date back a week. Each deletion runs as a coroutine
 * that writes progress and then the server's reply into lastOpResult, which the second column
 * shows below its buttons.
 */
using UnityEngine;
using System.Collections;

using zaltanix.osiris.almacen;

public class StartTest : MonoBehaviour {

public GUISkin skin;
	/// <summary>
	/// Every running deletion writes here, so with several in flight the label shows whichever
	/// wrote last.
	/// </summary>
	private string lastOpResult = string.Empty;

	private IEnumerator BorrarUsuario (string nombre) {
		
		WWW web = new WWW("http://devtools.example/DevHerr/del_user.php?pass=YOUR_PASSWORD&nick=" + nombre);
		lastOpResult = "Borrando usuario...";
		// The reply text is read only after the request finishes.
		yield return web;
		
		lastOpResult = web.text;
	}

	void OnGUI () {
		GUI.skin = skin;
		
		// Base row height: on an 800-pixel-tall screen a is 100, so single buttons are 100 pixels
		// high and the scene buttons 200.
		int a = Screen.height/8;
		//Botones
		GUILayout.BeginHorizontal ();
		GUILayout.BeginVertical ();
		if (GUILayout.Button ("RESETEAR DATOS LOCALES", GUILayout.Height(a))) {
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
			
			PlayerPrefsX.DeleteAll ();
			PlayerPrefs.Save();
		}
		if (GUILayout.Button ("EMPEZAR", GUILayout.Height(a*2))) {
			Application.LoadLevel ("Start");
		}
		if (GUILayout.Button ("ASSET TEST", GUILayout.Height(a*2))) {
			Application.LoadLevel ("AssetTest");
		}
		GUILayout.EndVertical ();
		GUILayout.BeginVertical ();
		if (GUILayout.Button ("BORRAR USUARIO TESTER1", GUILayout.Height(a))) {
			StartCoroutine (BorrarUsuario ("tester1"));
		}
		if (GUILayout.Button ("BORRAR USUARIO TESTER2", GUILayout.Height(a))) {
			StartCoroutine (BorrarUsuario ("tester2"));
		}
		if (GUILayout.Button ("BORRAR USUARIO TESTER3", GUILayout.Height(a))) {
			StartCoroutine (BorrarUsuario ("tester3"));
		}
		if (GUILayout.Button ("BORRAR USUARIO TESTER4", GUILayout.Height(a))) {
			StartCoroutine (BorrarUsuario ("tester4"));
		}
		if (GUILayout.Button ("BORRAR USUARIO TESTER5", GUILayout.Height(a))) {
			StartCoroutine (BorrarUsuario ("tester5"));
		}
		if (GUILayout.Button ("BORRAR USUARIO tester6", GUILayout.Height(a))) {
			StartCoroutine (BorrarUsuario ("tester6"));
		}
		if (GUILayout.Button ("BORRAR USUARIO TESTER7", GUILayout.Height(a))) {
			StartCoroutine (BorrarUsuario ("tester7"));
		}
		if (GUILayout.Button ("BORRAR USUARIO TESTER8", GUILayout.Height(a))) {
			StartCoroutine (BorrarUsuario ("tester8"));
		}
		
		GUILayout.Label (lastOpResult);
		// Closing the second column here puts the following button beside it as a third column,
		// still inside the horizontal group.
		GUILayout.EndVertical ();
		
		//FIN Botones
		
		if (GUILayout.Button ("CONFIGURAR MOSTRAR POPUP GEMAS POR VOLVER", GUILayout.Height(a))) {
			ConfigurarCondicionesGemasPorVolver();
		}
		
		GUILayout.EndHorizontal ();
		
	}

	private void ConfigurarCondicionesGemasPorVolver() {
		
		// Moves the last-run date seven days into the past.
		GeneralConfig.FechaUltimaEjecucion = GeneralConfig.FechaUltimaEjecucion.AddDays( -7 );
		
	}


}
