// Stand-in for the analytics services the game reports to (outside services, not reachable here):
// GameAnalytics (GA, GA_Error, GA_SystemTracker), Google Universal Analytics, Facebook app events
// (Prime31's FacebookAndroid.logEvent) and Google's conversion tracking (AnalyticsConversionReport).
// Nothing is sent: each event is recorded in EventosAnalitica.Registrados and written to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>Every analytics event the game sent in this run, in order, for tests to read.</summary>
public static class EventosAnalitica
{
	public static readonly List<(string Servicio, string Evento, string Datos)> Registrados = new List<(string, string, string)>();

	public static void Registrar(string servicio, string evento, string datos = "")
	{
		lock (Registrados) Registrados.Add((servicio, evento, datos ?? ""));
		Debug.Log("[" + servicio + "] " + evento + (string.IsNullOrEmpty(datos) ? "" : " " + datos));
	}

	public static string Texto<T>(Dictionary<string, T> parametros)
	{
		return parametros == null ? "" : "{" + string.Join(", ", parametros.Select(p => p.Key + "=" + p.Value)) + "}";
	}
}

/// <summary>GameAnalytics' entry point: GA.API.Design/Business/Error/Debugging.</summary>
public static class GA
{
	public static readonly Api API = new Api();

	public sealed class Api
	{
		public readonly DesignApi Design = new DesignApi();
		public readonly BusinessApi Business = new BusinessApi();
		public readonly GA_Error Error = new GA_Error();
		public readonly DebugApi Debugging = new DebugApi();
	}

	public sealed class DesignApi
	{
		public void NewEvent(string eventName) { EventosAnalitica.Registrar("GameAnalytics", eventName); }
	}

	public sealed class BusinessApi
	{
		public void NewEvent(string eventName, string currency, int amount)
		{
			EventosAnalitica.Registrar("GameAnalytics", eventName, amount + " " + currency);
		}
	}

	/// <summary>Sends the errors and exceptions that reach the log as error events.</summary>
	public sealed class DebugApi
	{
		public void HandleLog(string logString, string stackTrace, LogType type)
		{
			EventosAnalitica.Registrar("GameAnalytics", "log " + type, logString + "\n" + stackTrace);
		}
	}
}

public sealed class GA_Error
{
	public enum SeverityType { critical, warning }

	public void NewEvent(SeverityType severity, string message)
	{
		EventosAnalitica.Registrar("GameAnalytics", "error " + severity, message);
	}
}

/// <summary>GameAnalytics' tracker object that a scene may hold ("GA_SystemTracker").</summary>
public class GA_SystemTracker : MonoBehaviour { }

public sealed class GoogleUniversalAnalytics
{
	public static readonly GoogleUniversalAnalytics Instance = new GoogleUniversalAnalytics();

	public void sendEventHit(string eventCategory, string eventAction, string eventLabel, int eventValue)
	{
		EventosAnalitica.Registrar("GoogleUniversalAnalytics", eventAction, eventCategory + (eventLabel != null ? " " + eventLabel : "") + (eventValue >= 0 ? " " + eventValue : ""));
	}

	public void sendTransactionHit(string transactionID, string affiliation, double revenue, double shipping, double tax, string currencyCode)
	{
		EventosAnalitica.Registrar("GoogleUniversalAnalytics", "transaction", transactionID + " " + affiliation + " " + revenue + " " + currencyCode + " shipping " + shipping + " tax " + tax);
	}

	public void sendItemHit(string transactionID, string itemName, double price, int quantity, string itemCode, string itemCategory, string currencyCode)
	{
		EventosAnalitica.Registrar("GoogleUniversalAnalytics", "item", transactionID + " " + itemName + " " + price + " " + currencyCode + " x" + quantity + " " + itemCode + " " + itemCategory);
	}
}

/// <summary>Prime31's Facebook plug-in for Android: only its app events are used.</summary>
public static class FacebookAndroid
{
	public static void logEvent(string eventName, Dictionary<string, object> parameters)
	{
		EventosAnalitica.Registrar("Facebook", eventName, EventosAnalitica.Texto(parameters));
	}

	public static void logEvent(string eventName, double valueToSum, Dictionary<string, object> parameters)
	{
		EventosAnalitica.Registrar("Facebook", eventName, valueToSum + " " + EventosAnalitica.Texto(parameters));
	}
}

namespace zaltanix.util
{
	/// <summary>Google's app conversion tracking (the game's bridge to it).</summary>
	public static class AnalyticsConversionReport
	{
		public static void reportConversionParameters(string conversionId, string label, string value)
		{
			EventosAnalitica.Registrar("Conversion", label, conversionId + " " + value);
		}
	}
}
