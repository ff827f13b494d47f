// Stands in for the Upsight analytics SDK: logs each event and sends nothing.
using System.Collections.Generic;
using UnityEngine;

public static class Upsight
{
	public static void init() { }

	public static void recordCustomEvent(string eventName, Dictionary<string, object> properties)
	{
		Debug.Log("Upsight event " + eventName);
	}
}
