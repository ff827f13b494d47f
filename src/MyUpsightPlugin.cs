/*
 * Starts an analytics session through KontagentBinding on Start and on every resume, and stops it
 * on pause. It also sends device information and app_opened, and stores in PlayerPrefs and
 * Constant.UPSIGHTUSER whether the user is new or returning.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class MyUpsightPlugin : MonoBehaviour {

	public string iosAppToken ;
	
	public string iosAppSecret ;
	
	public string QAAPIKey = "YOUR_UPSIGHT_QA_API_KEY";
	
	public string ProductionAPIKey = "YOUR_UPSIGHT_PRODUCTION_API_KEY";

	void Start () 
	{
		// Overwrites whatever the Inspector set for both key fields.
		QAAPIKey = "YOUR_UPSIGHT_QA_API_KEY";
		ProductionAPIKey = "YOUR_UPSIGHT_PRODUCTION_API_KEY";

		KontagentBinding.startSession( ProductionAPIKey, false); 
		KontagentBinding.sendDeviceInformation(null);
		FireUpsightEvent("app_opened");
		// On the first launch "new_user" is saved; every later launch overwrites it with
		// "returning_user".
		if(!PlayerPrefs.HasKey("UpsightUser"))
		{
			Constant.UPSIGHTUSER = "new_user";
			PlayerPrefs.SetString("UpsightUser",Constant.UPSIGHTUSER);
		}
		else
		{
			PlayerPrefs.SetString("UpsightUser","returning_user");
			Constant.UPSIGHTUSER = PlayerPrefs.GetString("UpsightUser");
		}
	}
	
	void Update () 
	{
	
	}
	
	public void OnApplicationPause(bool pause)
	{
		if(pause) {
			KontagentBinding.stopSession();
		}
		else{
			KontagentBinding.startSession( ProductionAPIKey, false); 
		}
	}
	/// <summary>
	/// Only non-empty strings and a nonzero v become parameters. FireUpsightEvent("x",
	/// "child_lock") sends {"st1": "child_lock"}.
	/// </summary>
	public static void FireUpsightEvent(string EventName, string st1 = "",string st2 = "",string st3 = "", int v = 0)
	{
		Dictionary<string,string> param = new Dictionary<string, string>();
		if(st1 != string.Empty)
			param.Add("st1",st1);
		if(st2 != string.Empty)
			param.Add("st2",st2);
		if(st3 != string.Empty)
			param.Add("st3",st3);
		if(v != 0)
			param.Add("v",v.ToString());
		KontagentBinding.customEvent(EventName,param);

	}
	
}
