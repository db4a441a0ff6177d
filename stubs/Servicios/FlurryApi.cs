// Stand-in for the game's bridge to Flurry (its own class FlurryApi, missing here; an outside
// service): analytics events are recorded in EventosAnalitica, and its video ads never have a video,
// so a fetch or a display ends with the failure event.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FlurryApi
{
	public enum FlurryApiAdSize { Fullscreen }

	static FlurryApi instancia;

	public event Action<string> spaceDidReceiveAdEvent;
	public event Action<string> spaceDidFailToReceiveAdEvent;
	public event Action<string> videoDidFinishEvent;
	public event Action<string> spaceDidDismissEvent;
	public event Action<string> spaceDidFailToRenderEvent;

	public static FlurryApi GetInstance()
	{
		if (instancia == null) instancia = new FlurryApi();
		return instancia;
	}

	public void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		EventosAnalitica.Registrar("Flurry", eventName, EventosAnalitica.Texto(parameters) + (isTimed ? " timed" : ""));
	}

	public void fetchAdForSpace(string space, FlurryApiAdSize size)
	{
		Debug.Log("FlurryApi: no ad for " + space);
		spaceDidFailToReceiveAdEvent?.Invoke(space);
	}

	public void displayAdForSpace(string space, FlurryApiAdSize size)
	{
		Debug.Log("FlurryApi: no ad to show for " + space);
		spaceDidFailToRenderEvent?.Invoke(space);
	}
}
