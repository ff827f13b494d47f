/*
 * Waits on the splash screen until both the static file-IO flag and LoadGame have been set, then
 * loads the Hub. When enabled, it applies the saved music preference.
 */
using UnityEngine;

public class MainSwipeLoad : MonoBehaviour 
{
	public static bool BFileIOComplete = false;
	bool bIsSplashDone = false;

	void Update () 
	{
		if(BFileIOComplete && bIsSplashDone )
		{
			MySceneManager.Instance.LoadLevelNormally("Hub");
		}
	}

	void OnEnable()
	{
		GameEconomyManager.Instance.OnEnableGame ();
		if (PlayerPrefs.HasKey ("isMusicOn")) {
			
			if(PlayerPrefs.GetInt("isMusicOn") == 0)
			{
				SoundManager.Instance.MuteMusic();
			}
			else
			{
				SoundManager.Instance.UnMuteMusic();
				SoundManager.Instance.PlayClip ("Sound/Intro music");
			}
			
		} else {
			// With no saved preference, music is treated as on and 1 is stored, so later checks
			// find the key.
			SoundManager.Instance.UnMuteMusic();
			SoundManager.Instance.PlayClip ("Sound/Intro music");
			PlayerPrefs.SetInt("isMusicOn",1);
		}
		
	}

	public void LoadGame()
	{
		bIsSplashDone=true;
	}
	public void StartSplashParticle()
	{
	}
	
	public void StopSplashParticle()
	{
	}
}
