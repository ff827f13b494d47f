/*
 * Keeps one persistent object that receives string messages. AndroidVersionCheck stores True or
 * False as 1 or 0 under ANDROID_VERSION_5, which JsonContentWriter reads before copying the
 * archive. Callback handles the end of a video, using the VideoInfo passed to SaveVideo
 * beforehand, and always clears it afterwards.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using ChartboostSDK;
using SimpleJSON;
using System;
using UnityEngine.UI;

public class LoaderScript : MonoBehaviour {
	VideoInfo recent;		// Hide it from the editor, it isn't even in there.

	public void Start() {
		DontDestroyOnLoad(this);      //Persist between scenes
		// Both flags are reset to 0 on every launch.
		PlayerPrefs.SetInt("StartUpBulletin", 0);
		PlayerPrefs.SetInt("VideoFetch",0);
		if(!SecurePlayerPrefs.HasKey("PurchaseMask"))
			SecurePlayerPrefs.SetInt("PurchaseMask", 0, Constant.PLAYERPREFPASSWORD);
	}

	public void AndroidVersionCheck(string msg)
	{
		switch(msg)
		{
		case "True":
			Debug.Log ("Is LollyPop !");
			PlayerPrefs.SetInt("ANDROID_VERSION_5", 1);
			break;
		// Any other message leaves the stored value unchanged.
		case "False":
			Debug.Log ("Not LollyPop !");
			PlayerPrefs.SetInt("ANDROID_VERSION_5", 0);
			break;
		}
	}

	//This method called from the android plugin
	public void Callback(string msg)
	{
		if(PlayerPrefs.GetInt("isMusicOn") == 1) {
			SoundManager.Instance.UnMuteMusic();
		}
		// Only a normal finish awards 7 charms; any other message just restores the music and the
		// UI state.
		if(msg.Equals("NormallyEnded")) {
			Debug.Log("normal end");
			if(recent != null) {
				GameEconomyManager.Instance.AddCharms(7, "Video", recent.m_sVideoID.ToString());
				MyUpsightPlugin.FireUpsightEvent("video_completed", Constant.UPSIGHTUSER, "videos", "video_" + recent.m_iID, 0);
				MyTreasureDataPlugin.FireTreasureDataEvent("video_completed", "videos", recent.m_sVideoID.ToString());
			}
		}
		else if(msg.Equals("UserEnded")) {
			Debug.Log("user end");
			if(recent != null) {
				MyUpsightPlugin.FireUpsightEvent("video_quit", Constant.UPSIGHTUSER, "videos", "video_" + recent.m_iID, 0);
				MyTreasureDataPlugin.FireTreasureDataEvent("video_quit", "videos", recent.m_sVideoID.ToString());
			}
		}
		recent = null;
		if(Application.loadedLevelName == "WatchVideo") {
			GameObject.Find("Canvas/Bar/Logo").GetComponent<Button>().enabled = true;
			VideoItem.m_bTimeLeft = false;
		}
	}

	public void SaveVideo(VideoInfo info)
	{
		recent = info;
	}
}
