/*
 * Initialises the Upsight SDK and records app_opened on Start. Each static FireNewUpsiteEvent
 * overload passes null for the parts it lacks and forwards to the five-argument version. That
 * version joins the non-empty category parts and the event name with dots to build the recorded
 * event name. The optional parameter dictionary is passed through unchanged.
 */
using System.Text;
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Wrapper class for unity to new upsite integration
/// </summary>
public class NewUpsightPlugin : MonoBehaviour {

	public string QAAPIKey;

	public string ProductionAPIKey;

	void Start () 
	{
		Upsight.init();
		Upsight.recordCustomEvent("app_opened",null);
	}
	
	public static void FireNewUpsiteEvent(string  EventName, System.Collections.Generic.Dictionary<string, object> param = null)
	{
		FireNewUpsiteEvent(EventName, null, null, null, param);
	}

	public static void FireNewUpsiteEvent(string  EventName, string Category, System.Collections.Generic.Dictionary<string, object> param = null)
	{
		FireNewUpsiteEvent(EventName, Category, null, null, param );
	}
	
	public static void FireNewUpsiteEvent(string  EventName, string Category, string SubCategory, System.Collections.Generic.Dictionary<string, object> param = null)
	{
		FireNewUpsiteEvent(EventName,Category, SubCategory, null, param);
	}
	
	/// <summary>
	/// Fires the new upsite event.
	/// </summary>
	/// <param name="EventName">Event name.</param>
	/// <param name="Category">Category.</param>
	/// <param name="SubCategory">Sub category.</param>
	/// <param name="SubSubCategory">Sub sub category.</param>
	/// <param name="param">Parameter.</param>
	public static void FireNewUpsiteEvent(string  EventName, string Category, string SubCategory, string SubSubCategory, System.Collections.Generic.Dictionary<string, object> param = null)
	{
		// With all three parts the name is "C.S.SS.E". Category and SubCategory without
		// SubSubCategory give "C.S.E", and Category alone gives "C.E". Any other mix, such as no
		// Category, or SubSubCategory set without SubCategory, records the bare event name. So
		// ("play", "hub", "door") yields "hub.door.play".
		if( !string.IsNullOrEmpty(SubSubCategory) && !string.IsNullOrEmpty(SubCategory) && !string.IsNullOrEmpty(Category))
		{
			StringBuilder sbEventName = new StringBuilder();
			sbEventName.AppendFormat("{0}.{1}.{2}.{3}",Category,SubCategory, SubSubCategory,EventName);
			Upsight.recordCustomEvent(sbEventName.ToString(),param);
		}
		else if(string.IsNullOrEmpty(SubSubCategory) && !string.IsNullOrEmpty(SubCategory) && !string.IsNullOrEmpty(Category))
		{
			StringBuilder sbEventName = new StringBuilder();
			sbEventName.AppendFormat("{0}.{1}.{2}",Category,SubCategory, EventName);
			Upsight.recordCustomEvent(sbEventName.ToString(),param);
		}
		else if(string.IsNullOrEmpty(SubSubCategory) && string.IsNullOrEmpty(SubCategory) && !string.IsNullOrEmpty(Category))
		{
			StringBuilder sbEventName = new StringBuilder();
			sbEventName.AppendFormat("{0}.{1}",Category, EventName);
			Upsight.recordCustomEvent(sbEventName.ToString(),param);
		}
		else
		{
			Upsight.recordCustomEvent(EventName,param);
		}
	}
}
