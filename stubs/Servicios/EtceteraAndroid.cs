// Stand-in for Prime31's Etcetera plug-in for Android (EtceteraAndroid, EtceteraAndroidManager) and
// for the game's own three-button dialog bridge (ThreeButtonsAlertDialog); native dialogs are not
// available here. An alert stays shown (BotonesAlerta) until the player presses one of its buttons
// by its text (Pulsar, from the host); the callers hear of it on the next frame, through their
// alertButtonClickedEvent. An e-mail composer is recorded (CorreosAbiertos) and logged.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class EtceteraAndroid
{
	/// <summary>The buttons of the alert shown, in the order the alert takes them; empty when none shows.
	/// A new alert covers the one before.</summary>
	public static string[] BotonesAlerta { get; private set; } = new string[0];

	static Action<string> responder;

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
		Debug.Log("EtceteraAndroid: alert \"" + title + "\" " + message + " [" + string.Join("] [", botones) + "]");
		BotonesAlerta = botones;
		EtceteraAndroid.responder = responder;
	}

	/// <summary>The player presses the button of the alert shown that has this text: the alert closes and its
	/// answer comes on the next frame. False when no alert shown has that button.</summary>
	public static bool Pulsar(string boton)
	{
		if (Array.IndexOf(BotonesAlerta, boton) < 0)
			return false;
		Action<string> respuesta = responder;
		BotonesAlerta = new string[0];
		responder = null;
		Debug.Log("EtceteraAndroid: alert -> " + boton);
		EtceteraAndroidManager.EnOtroFrame(() => respuesta(boton));
		return true;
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
