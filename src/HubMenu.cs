/*
 * Runs a hub screen. On start it grants charms for a completed HTML mini game, plays a door
 * animation or a smoke effect, caches panel references and restores the sound and music switches
 * from PlayerPrefs. A logo button opens and closes a sliding menu through two animators, and
 * hotspot buttons, the scroll view, the charms button and a shop object are switched to match.
 * Inside the menu, Settings and Credits act as tabs that exclude each other, and CloseAll returns
 * every tab to its unselected look. Escape closes the menu or the charms view, or asks to quit,
 * and a reset path rewrites saved data and recopies default JSON files from streaming assets in a
 * coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using System.Collections.Generic;

public class HubMenu : MonoBehaviour 
{
	private GameObject m_ptrHubPanel;
	public GameObject m_ptrMenuPanel;
	private GameObject m_ptrLogoAnim;
	private Button charmsButton;
	private Transform m_ptrContent;
	/// <summary>
	/// True while the menu is shut. Start sets it, OpenPanel clears it and ClosePanel sets it
	/// again. Update uses it to choose between offering to quit and closing the menu.
	/// </summary>
	private bool m_bIsClosed;
	private Animator animHub;
    public Animator animMenu;
    public GameObject m_ptrShop;
    public GameObject m_ptrComingSoon;
	private AudioSource SoundSource;
    /// <summary>
    /// Gates OnClickLogo. OpenPanel and ClosePanel clear it, so further taps are ignored until
    /// OnHubMenuOpened or OnHubMenuClosed sets it again. The coming-soon panel also clears it until
    /// HideComingSoon runs.
    /// </summary>
    private bool m_bIsLogoClickable = true;
    private GameObject m_ptrWhitebg;
    private GameObject m_ptrSettings;
    private GameObject m_ptrCredits;
    private GameObject m_ptrRestore;
    private Transform m_ptrSettingsBG;
    private bool m_bIsSettingsOpen;
    private bool m_bIsCreditsOpen;
    private bool m_bIsRestoreOpen;
    /// <summary>
    /// Set by OnClickResetTutorial and ResetGame_Confirmed. OnResetTutorial acts only while it is
    /// set and clears it first, so one event causes at most one tutorial reset.
    /// </summary>
    public bool m_bResetPending;
    public ParentGateInfo pgInfo;
	private Button m_ptrSound;
	private Button m_ptrMusic;
    private bool m_bIsMusicOn;
    private bool m_bIsSoundOn;
	
    /// <summary>
    /// Static, so it is shared by every instance. While it is true, OnClickLogo ignores taps, and
    /// this class only reads it.
    /// </summary>
    public static bool gLoadingInProgress = false;

    /// <summary>
    /// Set while the quit question is on screen so that Escape cannot stack a second popup.
    /// OnExitCancel clears it.
    /// </summary>
    private bool m_bExitPopUp;

	private void Start() 
	{
        m_bExitPopUp = false;
        GameEconomyManager.Instance.DailyBonus(PlayerPrefs.GetString("LastDayPlayed"));

        // The reward is 15 charms for each mini-game level past the last rewarded one, which is
        // stored under MiniGameLevel. For example, completed level 4 with level 1 stored gives (4
        // - 1) * 15 = 45 charms and stores 4. If the completed level is not above the stored one,
        // nothing is granted and the completed level is left as it is.
        if(PersistantInfo.HTMLGameCompletedLevel != 0)
        {
            if(!PlayerPrefs.HasKey("MiniGameLevel"))
            {
                // On first run the stored level starts at 0, so every completed level is paid.
                PlayerPrefs.SetInt("MiniGameLevel", 0);
                int iRewardedLevel = PlayerPrefs.GetInt("MiniGameLevel");
                
                if(PersistantInfo.HTMLGameCompletedLevel - iRewardedLevel != 0 && PersistantInfo.HTMLGameCompletedLevel - iRewardedLevel > 0)
                {
                    GameEconomyManager.Instance.AddCharms((PersistantInfo.HTMLGameCompletedLevel - iRewardedLevel) * 15, "mini_game", "mini_game");
                    PlayerPrefs.SetInt("MiniGameLevel", PersistantInfo.HTMLGameCompletedLevel);
                    
                    // After the payout, zeroing the completed level makes later Starts skip this
                    // block until a new level is set.
                    PersistantInfo.HTMLGameCompletedLevel = 0;                                                         
                }
            }
            else
            {
                int iRewardedLevel = PlayerPrefs.GetInt("MiniGameLevel");
                
                if(PersistantInfo.HTMLGameCompletedLevel - iRewardedLevel != 0 && PersistantInfo.HTMLGameCompletedLevel - iRewardedLevel > 0)
                {
                    GameEconomyManager.Instance.AddCharms((PersistantInfo.HTMLGameCompletedLevel - iRewardedLevel) * 15, "mini_game", "mini_game");
                    PlayerPrefs.SetInt("MiniGameLevel", PersistantInfo.HTMLGameCompletedLevel);
                    
                    PersistantInfo.HTMLGameCompletedLevel = 0;                                                         
                }
            }
        }

        // Once the ArtOpened key exists, the door animator is enabled; before that, only the smoke
        // particles play. Both branches find HubBg_02 by name and dereference the child lookup, so
        // either object being absent throws.
        if(PlayerPrefs.HasKey("ArtOpened"))
        {
            GameObject objHubBG = GameObject.Find("HubBg_02");                  
            
            objHubBG.transform.FindChild("DoorandsmokeVer3").GetComponent<Animator>().enabled = true;
        }
        else
        {           
            GameObject objHubBG = GameObject.Find("HubBg_02");      
            
            objHubBG.transform.FindChild("DoorandsmokeVer3/smoke_2").GetComponent<ParticleSystem>().Play();
        }

		// These lookups must run before CloseAll below, which dereferences the WhiteBg panels and
		// the Bg transform.
		m_ptrHubPanel = transform.FindChild("Hub_Panel").gameObject;
		m_ptrContent = m_ptrHubPanel.transform.FindChild("Content");
		animHub = GetComponent<Animator>();
		m_bIsClosed = true;

		m_ptrWhitebg = m_ptrMenuPanel.transform.FindChild("WhiteBg").gameObject;
		m_ptrSettings =  m_ptrWhitebg.transform.FindChild("Settings").gameObject;
		m_ptrCredits = m_ptrWhitebg.transform.FindChild("Credits").gameObject;
        m_ptrRestore = m_ptrWhitebg.transform.FindChild("Restore").gameObject;
		m_ptrSettingsBG = m_ptrMenuPanel.transform.FindChild("Bg");
        // The charms button is found from the hierarchy root, not under this object.
        charmsButton = m_ptrMenuPanel.transform.root.FindChild("Charms-TopLayer/CharmsText").GetComponent<Button>();
        
        // A missing key counts as on and is written as 1. After this block, the stored flag, the
        // Sound-On/Sound-Off icons and the SoundManager mute state agree.
        if(PlayerPrefs.HasKey("isSoundOn"))
        {
            if(PlayerPrefs.GetInt("isSoundOn") == 0)
            {
                m_bIsSoundOn = false;
                m_ptrSettings.transform.FindChild("Sound-Off").gameObject.SetActive(!m_bIsSoundOn);
                m_ptrSettings.transform.FindChild("Sound-On").gameObject.SetActive(m_bIsSoundOn);
                
                SoundManager.Instance.Mute();
            }
            else
            {
                m_bIsSoundOn = true;
                m_ptrSettings.transform.FindChild("Sound-Off").gameObject.SetActive(!m_bIsSoundOn);
                m_ptrSettings.transform.FindChild("Sound-On").gameObject.SetActive(m_bIsSoundOn);
                
                SoundManager.Instance.UnMute();
            }
        }
        else
        {
            PlayerPrefs.SetInt("isSoundOn", 1);
            m_bIsSoundOn = true;
            m_ptrSettings.transform.FindChild("Sound-Off").gameObject.SetActive(!m_bIsSoundOn);
            m_ptrSettings.transform.FindChild("Sound-On").gameObject.SetActive(m_bIsSoundOn);
            
            SoundManager.Instance.UnMute();
        }

        // Music follows the same rule as sound, using the isMusicOn key, its own icons and the
        // music mute calls.
        if(PlayerPrefs.HasKey("isMusicOn"))
        {
            if(PlayerPrefs.GetInt("isMusicOn") == 0)
            {
                m_bIsMusicOn = false;
                m_ptrSettings.transform.FindChild("Music-Off").gameObject.SetActive(!m_bIsMusicOn);
                m_ptrSettings.transform.FindChild("Music-On").gameObject.SetActive(m_bIsMusicOn);
                
                SoundManager.Instance.MuteMusic();
            }
            else
            {
                m_bIsMusicOn = true;
                m_ptrSettings.transform.FindChild("Music-Off").gameObject.SetActive(!m_bIsMusicOn);
                m_ptrSettings.transform.FindChild("Music-On").gameObject.SetActive(m_bIsMusicOn);
                
                SoundManager.Instance.UnMuteMusic();
            }
        }
        else
        {
            PlayerPrefs.SetInt("isMusicOn", 1);
            m_bIsMusicOn = true;
            m_ptrSettings.transform.FindChild("Music-Off").gameObject.SetActive(!m_bIsMusicOn);
            m_ptrSettings.transform.FindChild("Music-On").gameObject.SetActive(m_bIsMusicOn);

            SoundManager.Instance.UnMuteMusic();
        }

		CloseAll();
		// With the Restore entry hidden, the vertical layout is given a top padding of 450 and a
		// spacing of 50.
		m_ptrSettingsBG.FindChild("Restore").gameObject.SetActive(false);
		m_ptrSettingsBG.GetComponent<VerticalLayoutGroup>().padding.top = 450;
		m_ptrSettingsBG.GetComponent<VerticalLayoutGroup>().spacing = 50;

        // The list must exist before ResetGame_Confirmed clears and fills it.
        FilesToCopy = new List<string>();
	}

    private void Update()
    {
        // Escape is ignored while the tutorial, parent gate or bulletin has already handled it,
        // while the quit popup is up, and while a general popup is showing.
        if (Input.GetKeyDown(KeyCode.Escape) && !TutorialManager.g_EscHandled && !ParentGateController.g_bEscapeHandled && !m_bExitPopUp && !GeneralPopup.InDisplay && !BulletinManager.g_BulletinHandled)
		{
            // With the menu shut, no hotspot clicked and no charms view open, Escape asks to quit,
            // but only after 2.5 seconds in the scene. Otherwise an open menu is closed, or, if
            // the charms view is open, a close event is raised. Any other case does nothing.
            if (m_bIsClosed && !HotSpots.m_bIsHotspotClicked && !CharmsUpdater.isOpen && Time.timeSinceLevelLoad > 2.5f)
			{
                SoundManager.Instance.PlayClip("Sound/Tap", 1.0f, false);

				m_bExitPopUp = true;

				// The popup is parented beside MenuPanel, under MenuPanel's parent, and centered.
				// Passing false to SetParent keeps its prefab layout relative to the new parent.
				Transform trParent = GameObject.Find("MenuPanel").transform.parent;

                GameObject obj = (GameObject) Instantiate(Resources.Load("Prefabs/GeneralPopUp"));
                obj.transform.SetParent(trParent, false);
                obj.transform.localPosition = Vector3.zero;

                obj.GetComponent<GeneralPopup>().ShowYesNo(LocalizationManager.Instance.GetText("exit_hub"), OnExitConfirmed, OnExitCancel);
			}
            else if (!m_bIsClosed)
			{
				ClosePanel();
			}
            else if (CharmsUpdater.isOpen)
            {
                EventHandler.TriggerEvent(EEventID.EVENT_CLOSE_CHARM, null);
            }
		}
    }

    public void OnExitCancel()  
    {
        m_bExitPopUp = false;
    }

    public void OnExitConfirmed()
    {
        SoundManager.Instance.PlayClip("Sound/Tap", 1.0f, false);
        // The half-second delay lets the tap clip start before Application.Quit runs.
        Invoke("QuitApp", 0.5f);
    }

    void QuitApp()
    {
        Application.Quit();
    }

    /// <summary>
    /// Listens for EVENT_RESET_TUTORIAL. It is added in OnEnable and removed in OnDisable, so a
    /// disabled hub never reacts. The reset goes through the TutorialManager on the object named
    /// Loader.
    /// </summary>
    public void OnResetTutorial(object data)
    {
        if (m_bResetPending)
        {
            m_bResetPending = false;
            GameObject.Find("Loader").GetComponent<TutorialManager>().Reset();
        }
    }

    public void OnEnable()
    {
        EventHandler.AddListener(EEventID.EVENT_RESET_TUTORIAL, OnResetTutorial);
    }

    public void OnDisable()
    {
        EventHandler.RemoveListener(EEventID.EVENT_RESET_TUTORIAL, OnResetTutorial);
    }

    /// <summary>
    /// Only marks the reset as pending and shows an OK notice. The tutorial itself is reset when
    /// EVENT_RESET_TUTORIAL arrives.
    /// </summary>
    public void OnClickResetTutorial()
    {
        SoundManager.Instance.PlayClip("Sound/SFX/Tap_4", 1.0f, false);

        m_bResetPending = true;

        Transform trParent = GameObject.Find("MenuPanel").transform.parent;

        GameObject obj = (GameObject) Instantiate(Resources.Load("Prefabs/GeneralPopUp"));
        obj.transform.SetParent(trParent, false);
        obj.transform.localPosition = Vector3.zero;

        obj.GetComponent<GeneralPopup>().ShowOkay(LocalizationManager.Instance.GetText("tutorial_reset"), null);
	}
	
	/// <summary>
	/// TriggerHotspots gets the negated flag before the flag changes, so opening from the closed
	/// state disables the hotspot buttons. Moving the call after the flag update would invert that.
	/// </summary>
	private void OpenPanel()
	{
        charmsButton.enabled = false;

		animHub.SetTrigger("t_Open");
		animMenu.SetTrigger("t_Open");
		m_ptrHubPanel.GetComponent<ScrollRect>().enabled = false;
		TriggerHotspots(!m_bIsClosed);
		m_bIsClosed = false;
        m_bIsLogoClickable = false;
        m_ptrShop.SetActive(false);
	}
	
	/// <summary>
	/// Mirrors OpenPanel: from the open state the hotspots are re-enabled, scrolling, the charms
	/// button and the shop return, and every tab is reset through CloseAll. Update also calls this
	/// on Escape. It leaves the logo unclickable until OnHubMenuOpened or OnHubMenuClosed runs.
	/// </summary>
	public void ClosePanel()
	{
        charmsButton.enabled = true;

		animMenu.SetTrigger("t_Close");
		animHub.SetTrigger("t_Close");
		m_ptrHubPanel.GetComponent<ScrollRect>().enabled = true;
		TriggerHotspots(!m_bIsClosed);
		m_bIsClosed = true;
        m_ptrShop.SetActive(true);
		CloseAll();
        m_bIsLogoClickable = false;

        // Any parent gate clone is destroyed and the shared gate flag is cleared along with it.
        // The same step appears when a tab is selected.
        if (GameObject.Find("ParentGate(Clone)") != null)
        {
            AccessWebView.m_bIsGateOpen = false;
            Destroy(GameObject.Find("ParentGate(Clone)"));
        }
	}
	
	/// <summary>
	/// Plays the tap clip and keeps the returned AudioSource. Opening also fires an event through
	/// each of the two plugins.
	/// </summary>
	public void OnClickLogo()
	{
        if (m_bIsLogoClickable && !gLoadingInProgress)
		{
            SoundSource = SoundManager.Instance.PlayClip("Sound/Tap", 1.0f, false);

			if (m_bIsClosed) 
			{
				MyUpsightPlugin.FireUpsightEvent("eah_button_clicked", Constant.UPSIGHTUSER, "from_main_menu", "", 0);
				MyTreasureDataPlugin.FireTreasureDataEvent("eah_button_clicked", "", "", "");
				OpenPanel();
			}
			else
			{
				ClosePanel();
			}
        }	
	}
	
	/// <summary>
	/// Walks two levels only: each child of Content and that child's children. A grandchild whose
	/// name contains HotSpot must carry a Button, or the assignment throws.
	/// </summary>
	public void TriggerHotspots(bool value)
	{
		for (int i = 0; i < m_ptrContent.childCount; i++)
		{
			for (int j = 0; j < m_ptrContent.GetChild(i).childCount; j++)
			{
				if (m_ptrContent.GetChild(i).GetChild(j).name.Contains("HotSpot")){
					m_ptrContent.GetChild(i).GetChild(j).GetComponent<Button>().enabled = value;
				}
			}
		}
	}

	/// <summary>
	/// Events fire on every tap. Selecting Settings shows its panel, highlights its icon and label
	/// in red (199, 28, 48) and puts Credits back to black. Tapping it again while it is open runs
	/// CloseAll instead.
	/// </summary>
	public void OnClickSettings()
    {
        SoundManager.Instance.PlayClip("Sound/SFX/Tap_4", 1.0f, false);
        
        MyUpsightPlugin.FireUpsightEvent("settings", Constant.UPSIGHTUSER, "from_main_menu", "", 0);
        MyTreasureDataPlugin.FireTreasureDataEvent("opened_settings", "", "", "");

        if(!m_bIsSettingsOpen)
        {
            m_ptrSettingsBG.FindChild("Settings/Icon-Off").gameObject.SetActive(false);
            m_ptrSettingsBG.FindChild("Settings/Icon-On").gameObject.SetActive(true);
            
            m_ptrSettingsBG.FindChild("Settings/Label").GetComponent<Text>().color = new Color32(199,28,48,255);
            
            m_ptrSettingsBG.FindChild("Credits/Icon-Off").gameObject.SetActive(true);
            m_ptrSettingsBG.FindChild("Credits/Icon-On").gameObject.SetActive(false);
            
            m_ptrSettingsBG.FindChild("Credits/Label").GetComponent<Text>().color = new Color32(0,0,0,255);
            
            m_ptrWhitebg.SetActive(true);
            m_ptrSettings.SetActive(true);
            m_ptrCredits.SetActive(false);
            m_ptrRestore.SetActive(false);
            
            m_bIsSettingsOpen = true;
            m_bIsCreditsOpen = false;
            m_bIsRestoreOpen = false;

            if (GameObject.Find("ParentGate(Clone)") != null)
            {
                AccessWebView.m_bIsGateOpen = false;
                Destroy(GameObject.Find("ParentGate(Clone)"));
            }
        }
        else
        {
            CloseAll();
        }
	}

	/// <summary>
	/// Follows the same pattern as OnClickSettings with the two tabs' roles swapped.
	/// </summary>
	public void OnClickCredits()
    {
        MyUpsightPlugin.FireUpsightEvent("credits", Constant.UPSIGHTUSER, "from_main_menu", "", 0);
        MyTreasureDataPlugin.FireTreasureDataEvent("opened_credits", "", "", "");

        SoundManager.Instance.PlayClip("Sound/SFX/Tap_4", 1.0f, false);
        if (!m_bIsCreditsOpen)
        {
            m_ptrSettingsBG.FindChild("Settings/Icon-Off").gameObject.SetActive(true);
            m_ptrSettingsBG.FindChild("Settings/Icon-On").gameObject.SetActive(false);
            
            m_ptrSettingsBG.FindChild("Settings/Label").GetComponent<Text>().color = new Color32(0,0,0,255);
            
            m_ptrSettingsBG.FindChild("Credits/Icon-Off").gameObject.SetActive(false);
            m_ptrSettingsBG.FindChild("Credits/Icon-On").gameObject.SetActive(true);
            
            m_ptrSettingsBG.FindChild("Credits/Label").GetComponent<Text>().color = new Color32(199,28,48,255);
            
            m_ptrWhitebg.SetActive(true);
            m_ptrSettings.SetActive(false);
            m_ptrCredits.SetActive(true);
            m_ptrRestore.SetActive(false);
            
            m_bIsCreditsOpen = true;
            m_bIsSettingsOpen = false;
            m_bIsRestoreOpen = false;

            if (GameObject.Find("ParentGate(Clone)") != null)
            {
                AccessWebView.m_bIsGateOpen = false;
                Destroy(GameObject.Find("ParentGate(Clone)"));
            }
        }
        else
        {
            CloseAll();
        }
    }

	public void OnClickPrivacy()
	{
		CloseAll();
	}

	public void OnClickRestorePurchases()
    {
        SoundManager.Instance.PlayClip("Sound/SFX/Tap_4", 1.0f, false);

        MyUpsightPlugin.FireUpsightEvent("restore_purchase", Constant.UPSIGHTUSER, "from_main_menu", "", 0);
	}
	
	/// <summary>
	/// Hides the white background and all three panels, clears the three open flags and paints
	/// every tab icon and label as unselected, including the hidden Restore entry.
	/// </summary>
	private void CloseAll()
	{
		m_ptrWhitebg.SetActive(false);
		m_ptrSettings.SetActive(false);
		m_ptrCredits.SetActive(false);
		m_ptrRestore.SetActive(false);
		
		m_bIsSettingsOpen = false;
		m_bIsCreditsOpen = false;
		m_bIsRestoreOpen = false;
		
		m_ptrSettingsBG.FindChild("Settings/Icon-Off").gameObject.SetActive(true);
		m_ptrSettingsBG.FindChild("Settings/Icon-On").gameObject.SetActive(false);
		m_ptrSettingsBG.FindChild("Settings/Label").GetComponent<Text>().color = new Color32(0,0,0,255);
		
		m_ptrSettingsBG.FindChild("Credits/Icon-Off").gameObject.SetActive(true);
		m_ptrSettingsBG.FindChild("Credits/Icon-On").gameObject.SetActive(false);
		m_ptrSettingsBG.FindChild("Credits/Label").GetComponent<Text>().color = new Color32(0,0,0,255);
		
		m_ptrSettingsBG.FindChild("Restore/Icon-Off").gameObject.SetActive(true);
		m_ptrSettingsBG.FindChild("Restore/Icon-On").gameObject.SetActive(false);
		m_ptrSettingsBG.FindChild("Restore/Label1").GetComponent<Text>().color = new Color32(0,0,0,255);
		m_ptrSettingsBG.FindChild("Restore/Label2").GetComponent<Text>().color = new Color32(0,0,0,255);
	}

    /// <summary>
    /// The saved flag, the two icons and the SoundManager mute state change together so that they
    /// stay in step. The tap clip plays before the change, so muting still lets that tap be heard.
    /// </summary>
    public void ToggleSound()
    {
        SoundManager.Instance.PlayClip("Sound/SFX/Tap_4", 1.0f, false);

        if(m_bIsSoundOn)
        {
            PlayerPrefs.SetInt("isSoundOn", 0);
            m_bIsSoundOn = false;
            m_ptrSettings.transform.FindChild("Sound-Off").gameObject.SetActive(!m_bIsSoundOn);
            m_ptrSettings.transform.FindChild("Sound-On").gameObject.SetActive(m_bIsSoundOn);
            
            SoundManager.Instance.Mute();
        }
        else
        {
            PlayerPrefs.SetInt("isSoundOn", 1);
            m_bIsSoundOn = true;
            m_ptrSettings.transform.FindChild("Sound-Off").gameObject.SetActive(!m_bIsSoundOn);
            m_ptrSettings.transform.FindChild("Sound-On").gameObject.SetActive(m_bIsSoundOn);

            SoundManager.Instance.UnMute();
        }
    }
	
	/// <summary>
	/// Keeps the isMusicOn flag, the music icons and the music mute state in step, as ToggleSound
	/// does for sound.
	/// </summary>
	public void ToggleMusic()
    {
        SoundManager.Instance.PlayClip("Sound/SFX/Tap_4", 1.0f, false);

        if(m_bIsMusicOn)
        {
            PlayerPrefs.SetInt("isMusicOn", 0);
            m_bIsMusicOn = false;
			m_ptrSettings.transform.FindChild("Music-Off").gameObject.SetActive(!m_bIsMusicOn);
            m_ptrSettings.transform.FindChild("Music-On").gameObject.SetActive(m_bIsMusicOn);
            
            SoundManager.Instance.MuteMusic();
        }
        else
        {
            PlayerPrefs.SetInt("isMusicOn", 1);
            m_bIsMusicOn = true;
			m_ptrSettings.transform.FindChild("Music-Off").gameObject.SetActive(!m_bIsMusicOn);
            m_ptrSettings.transform.FindChild("Music-On").gameObject.SetActive(m_bIsMusicOn);

            SoundManager.Instance.UnMuteMusic();
        }
	}

    /// <summary>
    /// Shows the coming-soon panel and blocks the logo and the shop button until HideComingSoon
    /// restores both.
    /// </summary>
    public void OnClickSingleDoor()
    {
        m_ptrComingSoon.SetActive(true);
        m_bIsLogoClickable = false;
        m_ptrShop.GetComponent<Button>().enabled = false;
    }

    public void HideComingSoon()
    {
        SoundManager.Instance.PlayClip("Sound/SFX/Tap_4", 1.0f, false);

        m_ptrComingSoon.SetActive(false);
        m_bIsLogoClickable = true;
        m_ptrShop.GetComponent<Button>().enabled = true;
    }

    void DummyBringBack()
    {
        GameObject.Find("Audio: Bg Music New").GetComponent<AudioSource>().volume = 1.0f;
    }

    /// <summary>
    /// Lowers the background music to 0.3 while the blink clip plays. DummyBringBack sets it back
    /// to 1.0 after the clip's length in seconds.
    /// </summary>
    public void OnClickVideo()
    {
        SoundManager.Instance.PlayClip("Sound/SFX/lights blink", 1.0f, false);
        GameObject.Find("Audio: Bg Music New").GetComponent<AudioSource>().volume = 0.3f;

        Invoke("DummyBringBack", Resources.Load<AudioClip>("Sound/SFX/lights blink").length);
    }

    /// <summary>
    /// Only asks. ResetGame_Confirmed does the work, and the null cancel callback means declining
    /// changes nothing.
    /// </summary>
    public void ResetGame()
    {
        SoundManager.Instance.PlayClip("Sound/SFX/Tap_4", 1.0f, false);

        Transform trParent = GameObject.Find("MenuPanel").transform.parent;
        
        GameObject obj = (GameObject) Instantiate(Resources.Load("Prefabs/GeneralPopUp"));
        obj.transform.SetParent(trParent, false);
        obj.transform.localPosition = Vector3.zero;
        
        obj.GetComponent<GeneralPopup>().ShowYesNo(LocalizationManager.Instance.GetText("reset_game"), ResetGame_Confirmed, null);
    }

    /// <summary>
    /// Video and puzzle-pack progress are reset through their own classes, sound and music are
    /// forced on, and the queued JSON files are deleted and recopied. Setting m_bResetPending makes
    /// the next EVENT_RESET_TUTORIAL reset the tutorial as well.
    /// </summary>
    public void ResetGame_Confirmed()
    {           	
        if(File.Exists(Application.persistentDataPath + "/VideoData.JSON"))
        {       
            VideoDataCollection VideoList = new VideoDataCollection();
            VideoList.LoadFromFile(Application.persistentDataPath + "/VideoData.JSON");
            VideoList.Reset();
            VideoList.SaveToFile(Application.persistentDataPath + "/VideoData.JSON");
        }
        
        if(File.Exists(Application.persistentDataPath + "/PuzzlePacks_0.JSON"))
        {
            PuzzlePackList PuzzlePacksList = new PuzzlePackList();
            PuzzlePacksList.LoadFromFile(Application.persistentDataPath + "/PuzzlePacks.JSON");
            PuzzlePacksList.Reset();
            PuzzlePacksList.SaveToFile(Application.persistentDataPath + "/PuzzlePacks.JSON");
        }
        
        m_bResetPending = true;

        PlayerPrefs.SetInt("isMusicOn", 1);
        m_bIsMusicOn = true;
        m_ptrSettings.transform.FindChild("Music-Off").gameObject.SetActive(!m_bIsMusicOn);
        m_ptrSettings.transform.FindChild("Music-On").gameObject.SetActive(m_bIsMusicOn);
        
        SoundManager.Instance.UnMuteMusic();

        PlayerPrefs.SetInt("isSoundOn", 1);
        m_bIsSoundOn = true;
        m_ptrSettings.transform.FindChild("Sound-Off").gameObject.SetActive(!m_bIsSoundOn);
        m_ptrSettings.transform.FindChild("Sound-On").gameObject.SetActive(m_bIsSoundOn);
        
        SoundManager.Instance.UnMute();

        // The names of an earlier reset in this visit are dropped, so each file is queued once.
        FilesToCopy.Clear();

        if(File.Exists(Application.persistentDataPath + "/DollDressSavingData.JSON"))
        {
            FilesToCopy.Add("DollDressSavingData.JSON");
        }

        // When the first HOG file exists, all twelve are queued as a group. The other eleven have
        // no check of their own, and File.Delete does nothing for a file that is absent.
        if(File.Exists(Application.persistentDataPath + "/HOG_Cafeteria_E.Json"))
        {
            FilesToCopy.Add("HOG_Cafeteria_E.Json");
            FilesToCopy.Add("HOG_DaringRosabella_E.Json");
            FilesToCopy.Add("HOG_PinkGroup_E.Json");
            FilesToCopy.Add("HOG_Finale_E.Json");
            FilesToCopy.Add("HOG_SnowAngle_E.Json");
            FilesToCopy.Add("HOG_Cindrella_E.Json");

            FilesToCopy.Add("HOG_Cafeteria_M.Json");
            FilesToCopy.Add("HOG_DaringRosabella_M.Json");
            FilesToCopy.Add("HOG_PinkGroup_M.Json");
            FilesToCopy.Add("HOG_Finale_M.Json");
            FilesToCopy.Add("HOG_SnowAngle_M.Json");
            FilesToCopy.Add("HOG_Cindrella_M.Json");
        }

        // Deletion happens at once, but copying runs over later frames, so the files are missing
        // for a while after this returns.
        ResetJsonFiles();

        // Both keys are zeroed through SecurePlayerPrefs with the shared password constant.
        SecurePlayerPrefs.SetInt("FinalBlast", 0, Constant.PLAYERPREFPASSWORD);
        SecurePlayerPrefs.SetInt("CompletionPopUp", 0, Constant.PLAYERPREFPASSWORD);
    }

    /// <summary>
    /// Holds file names relative to both persistentDataPath and streamingAssetsPath.
    /// ResetGame_Confirmed fills it, and ResetJsonFiles and CopyJsonFiles read it.
    /// </summary>
    private List<string> FilesToCopy;
    
    private void ResetJsonFiles()
    {
        for(int i = 0; i < FilesToCopy.Count; i++)
        {
            File.Delete(Application.persistentDataPath + "/" + FilesToCopy[i]);
        }
        
        StartCoroutine(CopyJsonFiles());
    }

    /// <summary>
    /// Copies the files one after another. Each is read from streaming assets through WWW with a
    /// file URI and then written to the same name under persistentDataPath. WWW also reads the
    /// folder on platforms where it is packed inside the app.
    /// </summary>
    private IEnumerator CopyJsonFiles()
    {
        for(int i = 0; i < FilesToCopy.Count; i++)
        {
            WWW wStream = new WWW((new System.Uri(Application.streamingAssetsPath + "/" + FilesToCopy[i])).ToString());
            
            yield return wStream;
            
            while (!wStream.isDone)
            {
                yield return null;
            }

            File.WriteAllBytes(Application.persistentDataPath + "/" + FilesToCopy[i], wStream.bytes);
        }
    }

    /// <summary>
    /// This and OnHubMenuClosed re-enable the logo after a panel transition. Until one of them
    /// runs, the logo stays disabled.
    /// </summary>
    public void OnHubMenuOpened()
    {
        m_bIsLogoClickable = true;
    }

    public void OnHubMenuClosed()
    {
        m_bIsLogoClickable = true;
    }
}
