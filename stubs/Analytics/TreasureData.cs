// Stands in for the Treasure Data analytics SDK (client and its upload callbacks): logs each event and sends nothing.
using System.Collections.Generic;
using UnityEngine;

public delegate void OnSuccess();
public delegate void OnError(string errorCode, string errorMessage);

public class TreasureData
{
	static bool firstRun = true;

	public TreasureData(string apiKey) { }

	public static void InitializeApiEndpoint(string endpoint) { }
	public static void StartSession() { }
	public static void EndSession() { }

	public bool IsFirstRun() { return firstRun; }
	public void ClearFirstRun() { firstRun = false; }
	public void EnableAutoAppendUniqId() { }
	public void EnableAutoAppendModelInformation() { }
	public void EnableAutoAppendLocaleInformation() { }
	public void EnableAutoAppendAppInformation() { }

	public void AddEvent(string database, string table, Dictionary<string, object> record)
	{
		Debug.Log("TreasureData event " + database + "." + table + ": " + string.Join(", ", record));
	}

	// Nothing is queued, so an upload always succeeds at once.
	public void UploadEvents(OnSuccess onSuccess = null, OnError onError = null)
	{
		if (onSuccess != null) onSuccess();
	}
}
