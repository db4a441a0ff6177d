// Stand-in for Prime31's Etcetera plug-in for Android (EtceteraAndroid, EtceteraAndroidManager) and
// for the game's own three-button dialog bridge (ThreeButtonsAlertDialog); native dialogs are not
// available here. An alert is answered on the next frame with the button that
// EtceteraAndroid.BotonElegido names, through the callers' alertButtonClickedEvent; an e-mail
// composer is recorded (CorreosAbiertos) and logged.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class EtceteraAndroid
{
	/// <summary>
	/// The button pressed on every alert: its index in the order the alert takes them
	/// (0, the default: the first, positive one); past the last, the last one.
	/// </summary>
	public static int BotonElegido = 0;

	public static void showAlert(string title, string message, string positiveButton)
	{
		Mostrar(title, message, EtceteraAndroidManager.Pulsar, positiveButton);
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		Mostrar(title, message, EtceteraAndroidManager.Pulsar, positiveButton, negativeButton);
	}

	/// <summary>The addresses that the e-mail composer was opened for.</summary>
	public static readonly List<string> CorreosAbiertos = new List<string>();

	public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		CorreosAbiertos.Add(toAddress);
		Debug.Log("EtceteraAndroid: e-mail to " + toAddress + " \"" + subject + "\" (no composer here)");
	}

	internal static void Mostrar(string title, string message, Action<string> responder, params string[] botones)
	{
		string boton = botones[Math.Clamp(BotonElegido, 0, botones.Length - 1)];
		Debug.Log("EtceteraAndroid: alert \"" + title + "\" " + message + " -> " + boton);
		EtceteraAndroidManager.EnOtroFrame(() => responder(boton));
	}
}

public class EtceteraAndroidManager : MonoBehaviour
{
	public static event Action<string> alertButtonClickedEvent;

	static EtceteraAndroidManager instancia;

	internal static void Pulsar(string boton)
	{
		alertButtonClickedEvent?.Invoke(boton);
	}

	/// <summary>Runs the answer on the next frame, from a kept object as the plug-in's own.</summary>
	internal static void EnOtroFrame(Action respuesta)
	{
		if (instancia == null)
		{
			GameObject go = new GameObject("EtceteraAndroidManager");
			DontDestroyOnLoad(go);
			instancia = go.AddComponent<EtceteraAndroidManager>();
		}
		instancia.StartCoroutine(Responder(respuesta));
	}

	static IEnumerator Responder(Action respuesta)
	{
		yield return null;
		respuesta();
	}
}

/// <summary>The game's bridge to a native dialog with positive, negative and neutral buttons.</summary>
public class ThreeButtonsAlertDialog
{
	public static readonly ThreeButtonsAlertDialog instancia = new ThreeButtonsAlertDialog();

	public event Action<string> alertButtonClickedEvent;

	public void ShowAlert(string title, string message, string positiveButton, string negativeButton, string neutralButton)
	{
		EtceteraAndroid.Mostrar(title, message, boton => alertButtonClickedEvent?.Invoke(boton), positiveButton, negativeButton, neutralButton);
	}
}
