// Stands in for the Kontagent (Upsight) analytics binding: logs each event and sends nothing.
using System.Collections.Generic;
using UnityEngine;

public static class KontagentBinding
{
	public static void startSession(string apiKey, bool testMode) { }
	public static void stopSession() { }
	public static void sendDeviceInformation(Dictionary<string, string> optionalParams) { }

	public static void customEvent(string eventName, Dictionary<string, string> optionalParams)
	{
		Debug.Log("Kontagent event " + eventName);
	}

	public static void revenueTracking(int value, Dictionary<string, string> optionalParams)
	{
		Debug.Log("Kontagent revenue " + value);
	}
}
