/*
 * Sends the player from a hub button to the chosen activity's scene and handles Chartboost
 * interstitials on the hub. ButtonClick waits 1.5 seconds, then LoadActivity picks the scene from
 * HotSpots.ActivityType. SetChartBoost either shows an interstitial chosen by the previous scene
 * or only caches ads. Its handlers mute music while a video plays and unmute it after a close,
 * failure or click when the saved music setting is 1. A click on an ad in the hub goes through a
 * parent gate before the SDK is told the age gate passed.
 */
using UnityEngine;
using ChartboostSDK;

public class LoadingPanelAnimation : MonoBehaviour
{
	public void ButtonClick()
	{

		Invoke ("LoadActivity",1.5f);

	}

	public void SetChartBoost()
	{
		// An ad is shown only when the current scene is the hub and the player did not arrive from
		// the Swipe scene; in every other case ads are only cached.
		if (Application.loadedLevelName == "Hub" && MySceneManager.Instance.GetPreviousLevel () != "Swipe" && Application.loadedLevelName != "Store") 
		{
			Chartboost.didFailToLoadInterstitial+=HandledidFailToLoadInterstitial;
			Chartboost.didClickInterstitial+=HandledidClickInterstitial;
			Chartboost.setShouldPauseClickForConfirmation(true);
			Chartboost.didCloseInterstitial+=HandleDismissInterstitial;
			Chartboost.willDisplayVideo+=HandleVideoDisplay;
			// The same location is cached and then shown, so the interstitial matches the activity
			// the player just left.
			Chartboost.cacheInterstitial(GetNamedLocationForCurrentAd());
			Chartboost.showInterstitial(GetNamedLocationForCurrentAd());

		}
		else
		{
			CacheAdsAtAllLocations();
		}
	}

	/// <summary>
	/// Removes the same four handlers that SetChartBoost adds, so the static SDK events stop
	/// calling into this destroyed component.
	/// </summary>
	void OnDestroy()
	{
		Chartboost.didFailToLoadInterstitial-=HandledidFailToLoadInterstitial;
		Chartboost.didClickInterstitial-=HandledidClickInterstitial;
		Chartboost.didCloseInterstitial-=HandleDismissInterstitial;
		Chartboost.willDisplayVideo-=HandleVideoDisplay;
	}

	void HandleVideoDisplay (CBLocation obj)
	{
		if (PlayerPrefs.GetInt ("isMusicOn") == 1)
		{
			SoundManager.Instance.MuteMusic();
		}
	}

	void HandleDismissInterstitial (CBLocation arg1)
	{
		CacheAdsAtAllLocations();
		if (PlayerPrefs.GetInt ("isMusicOn") == 1)
		{
			SoundManager.Instance.UnMuteMusic();
		}
	}

	void HandledidFailToLoadInterstitial (CBLocation arg1, CBImpressionError arg2)
	{
		if (PlayerPrefs.GetInt ("isMusicOn") == 1)
		{
			SoundManager.Instance.UnMuteMusic();
		}
	}
	
	void HandledidClickInterstitial (CBLocation obj)
	{
		if (PlayerPrefs.GetInt ("isMusicOn") == 1)
		{
			SoundManager.Instance.UnMuteMusic();
		}
		// Only in the hub is an ad click held behind a parent gate; PGYes is passed as the success
		// callback for that gate.
		if(Application.loadedLevelName == "Hub")
		{
			ParentGateInfo args;
			args = new ParentGateInfo();
			args.SuccessDelegate = PGYes;
			args.FailureDelegate = PGNo;
			EventHandler.TriggerEvent( EEventID.EVENT_SHOW_PARENT_GATE, args );
		}
	}

	public void PGYes()
	{
		// Records the external navigation in both analytics plugins and reports the passed age
		// gate to the SDK.
		NewUpsightPlugin.FireNewUpsiteEvent("ChartBoost_Ads","External_Navigation",null);
		Chartboost.didPassAgeGate(true);
		MyTreasureDataPlugin.FireTreasureDataEvent("ChartBoost_Ads","External_Navigation");

	}
	public void PGNo()
	{
	}

	private CBLocation GetNamedLocationForCurrentAd()
	{
		// Falls back to the puzzle exit location when the previous scene matches none of the names
		// below, for example when arriving from Poll.
		CBLocation location = CBLocation.locationFromName("eah_exit_puzzle");

		if (MySceneManager.Instance.GetPreviousLevel() == "PuzzleSelection")
			location = CBLocation.locationFromName ("eah_exit_puzzle");
		else if (MySceneManager.Instance.GetPreviousLevel() == "MakeAScene")
			location = CBLocation.locationFromName ("eah_exit_makeScene");
		else if (MySceneManager.Instance.GetPreviousLevel() == "CharacterBios")
			location = CBLocation.locationFromName ("eah_exit_bios");
		else if (MySceneManager.Instance.GetPreviousLevel() == "WatchVideo")
			location = CBLocation.locationFromName ("eah_exit_videos");
		else if (MySceneManager.Instance.GetPreviousLevel() == "DressUp")
			location = CBLocation.locationFromName ("eah_exit_mirrorMirror");
		else if (MySceneManager.Instance.GetPreviousLevel () == "WaterColor")
			location = CBLocation.locationFromName ("eah_exit_artClub");
		else if (MySceneManager.Instance.GetPreviousLevel () == "HiddenObjectGame")
			location = CBLocation.locationFromName ("eah_exit_hiddenObject");
		else if (MySceneManager.Instance.GetPreviousLevel () == "Store")
			location = CBLocation.locationFromName ("eah_exit_store");
		return location;
	}

	/**
	 * This function will cache ads at all the locations listed above.
	 */
	private void CacheAdsAtAllLocations() {
		// Requests the same eight location names that GetNamedLocationForCurrentAd can return, so
		// whichever one is shown next has been cached in advance.
		Chartboost.cacheInterstitial(CBLocation.locationFromName ("eah_exit_puzzle"));
		Chartboost.cacheInterstitial(CBLocation.locationFromName ("eah_exit_makeScene"));
		Chartboost.cacheInterstitial(CBLocation.locationFromName ("eah_exit_bios"));
		Chartboost.cacheInterstitial(CBLocation.locationFromName ("eah_exit_videos"));
		Chartboost.cacheInterstitial(CBLocation.locationFromName ("eah_exit_mirrorMirror"));
		Chartboost.cacheInterstitial(CBLocation.locationFromName ("eah_exit_artClub"));
		Chartboost.cacheInterstitial(CBLocation.locationFromName ("eah_exit_hiddenObject"));
		Chartboost.cacheInterstitial(CBLocation.locationFromName ("eah_exit_store"));
	}

	public void LoadActivity()
	{
		Debug.Log (HotSpots.ActivityType);
		// EJigsaw and ESelectPuzzle both open PuzzleSelection. ESpring is the only case loaded
		// without the async path, EPrevious returns to the prior scene, and any other value falls
		// back to the Hub.
		switch(HotSpots.ActivityType)
		{
		case EActivityType.EJigsaw:
			MySceneManager.Instance.LoadLevelAsynchrounously("PuzzleSelection");break;
		case EActivityType.EBios:
			MySceneManager.Instance.LoadLevelAsynchrounously("CharacterBios");break;
		case EActivityType.EWatchVideos:
			MySceneManager.Instance.LoadLevelAsynchrounously("WatchVideo");break;
		case EActivityType.EDressUP:
			MySceneManager.Instance.LoadLevelAsynchrounously("DressUp");break;
		case EActivityType.EPlayPuzzle:
			MySceneManager.Instance.LoadLevelAsynchrounously("Puzzle");break;
		case EActivityType.ESelectPuzzle:
			MySceneManager.Instance.LoadLevelAsynchrounously("PuzzleSelection");break;
		case EActivityType.EStore:
			MySceneManager.Instance.LoadLevelAsynchrounously("Store");break;
		case EActivityType.ESpring:
			MySceneManager.Instance.LoadLevelNormally("Spring");break;
		case EActivityType.EPrevious:
			MySceneManager.Instance.LoadPreviousLevel();break;
		case EActivityType.EMakeScene:
			MySceneManager.Instance.LoadLevelAsynchrounously("MakeAScene");break;
		case EActivityType.EWaterColor:
			MySceneManager.Instance.LoadLevelAsynchrounously("WaterColor");break;
		case EActivityType.EPoll:
			MySceneManager.Instance.LoadLevelAsynchrounously("Poll");break;
		case EActivityType.EHiddenObject:
			MySceneManager.Instance.LoadLevelAsynchrounously("HiddenObjectGame");break;
		default:
			MySceneManager.Instance.LoadLevelAsynchrounously("Hub");break;
		}
		// Clears the shared popup flag once a scene load has been requested.
		GeneralPopup.InDisplay = false;
	}
}
