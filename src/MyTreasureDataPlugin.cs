/*
 * Sends analytics events through a static TreasureData client. Start creates the client and opens
 * a session, sends New_Install once on a first run and App_opened on every start. Queued events
 * are uploaded again when the app returns to the foreground, and the session ends in OnDestroy.
 * The static FireTreasureDataEvent overloads fill missing fields with empty strings and pass them
 * to FireEventMain. That method uses the static client, so Start must have run first.
 */
using UnityEngine;
using System.Collections.Generic;



public class MyTreasureDataPlugin : MonoBehaviour 
{
	static TreasureData treasureData;
	static string PRODUCTION_KEY;
	static string DATA_BASE;
	static string DATA_TABLE;
	
	void Start()
	{
		GetKeyAndInitialize();
		
		// The first-run flag is cleared before the event fires, so later launches send only
		// App_opened.
		if(treasureData.IsFirstRun())
		{
			treasureData.ClearFirstRun();
			FireTreasureDataEvent("New_Install", string.Empty);
		}
		
		
		FireTreasureDataEvent("App_opened", string.Empty);

	}
	
	
	void GetKeyAndInitialize()
	{
		PRODUCTION_KEY = "YOUR_TREASURE_DATA_API_KEY"; 
		DATA_BASE = "eah_live";
		DATA_TABLE = "all_events_live";
		
		TreasureData.InitializeApiEndpoint("https://in.treasuredata.com");
		treasureData = new TreasureData(PRODUCTION_KEY);		
		TreasureData.StartSession();
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		// Runs only on resume; pausing uploads nothing here.
		if(!pauseStatus)// came back to foreground from background run on background
		{
			treasureData.UploadEvents(
				delegate() {
					Debug.LogWarning("UploadEvents Success!!! ");
				},
				delegate(string errorCode, string errorMsg) {
					Debug.LogWarning("UploadEvents Error!!! errorCode = " + errorCode + ", errorMsg = " + errorMsg);
				}
			);
		}
	}
	
	public static void FireTreasureDataEvent(string eventName, string param)
	{
		FireEventMain(eventName, string.Empty, string.Empty, param);
	}
	
	public static void FireTreasureDataEvent(string eventName, string category, string param)
	{
		FireEventMain(eventName, category, string.Empty, param);
	}
	
	public static void FireTreasureDataEvent(string eventName, string category, string subCategory, string param)
	{
		FireEventMain(eventName, category, subCategory, param);
	}
	
	/// <summary>
	/// Each call re-enables the auto-append options, lowercases every field and the database and
	/// table names, adds the event and uploads at once. "App_opened" is stored as "app_opened".
	/// Every argument must be non-null for ToLower.
	/// </summary>
	static void FireEventMain(string eventName, string category, string subCategory, string param)
	{
		treasureData.EnableAutoAppendUniqId();
		treasureData.EnableAutoAppendModelInformation();
		treasureData.EnableAutoAppendLocaleInformation();
		treasureData.EnableAutoAppendAppInformation();
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic["eventName"] = eventName.ToLower();
		dic["category"] = category.ToLower();
		dic["subCategory"] = subCategory.ToLower();
		dic["param"] = param.ToLower();
				
		treasureData.AddEvent(DATA_BASE.ToLower(), DATA_TABLE.ToLower(), dic);
		treasureData.UploadEvents();
		Debug.Log("*************** EVENT FIRED *************** "+dic["eventName"]);
	}
	
	void OnDestroy()
	{
		TreasureData.EndSession();
	}
}
