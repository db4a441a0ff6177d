using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Each Escape press runs and removes only the most recently pushed callback; with nothing pushed
/// it asks whether to quit.
/// </summary>
public class GestionBotonAtras : MonoBehaviour {

	// Callback que se ejecutará al pulsar el botón atrás
	public delegate void OnBotonAtrasPulsado();

	// El patr√≥n Singleton nos permitir√° acceder a la instancia de este script 
	// desde cualquier otro script.
	private static GestionBotonAtras instance;

	// Esta es la estructura en la que se van a apilar los callbacks
	private Stack<OnBotonAtrasPulsado> pilaCallbacksAtras = new Stack<OnBotonAtrasPulsado>();

	/// <summary>
	/// Instance is only valid while this component is enabled, so callers must check it for null.
	/// </summary>
	private void OnEnable() {
		// En este evento establecemos la instancia de la clase.
		instance = this;
	}
	
	private void OnDisable() {
		// Al descargar el script, borramos la instancia.
		instance = null;
	}

	private void OnDestroy() {
		// En este evento liberamos de memoria los recursos usados.
		if(pilaCallbacksAtras != null) {
			pilaCallbacksAtras.Clear();
			pilaCallbacksAtras = null;
		}
	}
	
	// Getter del patr√≥n Singleton
	public static GestionBotonAtras Instance {
		get {
			return instance;
		}
	}
	
	void Update(){	

		if(Input.GetKeyDown(KeyCode.Escape)){

			// Si el usuario ha pulsado el bot√≥n atr√°s... 

			if(pilaCallbacksAtras.Count > 0){

				// ...si la pila de callbacks tiene elementos, obtenemos el 
				// callback que est√° encima de la pila, y lo ejecutamos.

				OnBotonAtrasPulsado callback = pilaCallbacksAtras.Pop();
				// A null callback may be pushed; it still consumes one press without doing
				// anything.
				if(callback != null) {
					callback();
				}
			}
			else{

				// ...si la pila de callbacks no tiene elementos, mostramos el 
				// alert view para salir de la aplicaci√≥n.

				MostrarAlertaSalir();
			}
		}
	}

	private void MostrarAlertaSalir() {

		string tituloAlerta 		= Language.Get("OT_QUIT_ALERT_TITLE", "OTROS");
		string mensajeAlerta 		= Language.Get("OT_QUIT_ALERT_MESSAGE", "OTROS");
		string botonPositivoAlerta 	= Language.Get("OT_QUIT_ALERT_POSITIVE_BUTTON", "OTROS");
		string botonNegativoAlerta 	= Language.Get("OT_QUIT_ALERT_NEGATIVE_BUTTON", "OTROS");

		// Subscribimos el evento de respuesta del alert View
		EtceteraAndroidManager.alertButtonClickedEvent += OnAlertaSalirPulsada;

		// Mostramos el alert View instanciado
		EtceteraAndroid.showAlert(tituloAlerta, mensajeAlerta, botonPositivoAlerta, botonNegativoAlerta);
	}

	/// <summary>
	/// Unsubscribing after each answer keeps repeated quit prompts from stacking handlers and
	/// running several times.
	/// </summary>
	private void LimpiarCallbackAlerta() {

		// Desubscribimos el evento de respuesta del alert View para evitar problemas
		EtceteraAndroidManager.alertButtonClickedEvent -= OnAlertaSalirPulsada;
	}

	// Callback del evento OnAlertButtonClicked
	private void OnAlertaSalirPulsada(string texto) {

		LimpiarCallbackAlerta();

		// The answer is matched by button text, so it must use the same localization key as the
		// positive button.
		if(texto == Language.Get("OT_QUIT_ALERT_POSITIVE_BUTTON", "OTROS")) {

			// Quit game (salir de la aplicaci√≥n)
			Application.Quit();
		}
	}

	// Apilaci√≥n de callbacks en la estructura
	public void Apilar(OnBotonAtrasPulsado callback) {
		pilaCallbacksAtras.Push(callback);
	}

	// Quitar de la pila
	public void Desapilar() {
		// Popping an empty stack throws, so an extra call here is ignored.
		if(pilaCallbacksAtras.Count == 0) {
			return;
		}
		pilaCallbacksAtras.Pop();
	}
}
