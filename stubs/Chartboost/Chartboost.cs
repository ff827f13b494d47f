// Stands in for the Chartboost ads SDK: no ad is ever shown; a request to show one reports that none loaded.
using System;
using UnityEngine;

namespace ChartboostSDK
{
	public enum CBImpressionError { NoAdFound }

	public class CBLocation
	{
		readonly string name;
		CBLocation(string name) { this.name = name; }
		public static CBLocation locationFromName(string name) { return new CBLocation(name); }
		public override string ToString() { return name; }
	}

	public static class Chartboost
	{
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation> didClickInterstitial, didCloseInterstitial, willDisplayVideo;

		public static void setShouldPauseClickForConfirmation(bool pause) { }
		public static void cacheInterstitial(CBLocation location) { }
		public static void didPassAgeGate(bool pass) { }

		public static void showInterstitial(CBLocation location)
		{
			Debug.Log("Chartboost: no ad at " + location);
			didFailToLoadInterstitial?.Invoke(location, CBImpressionError.NoAdFound);
		}
	}
}
