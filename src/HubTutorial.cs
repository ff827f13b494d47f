/*
 * Queues and shows the hub's tutorial dialogs one at a time. Init looks up ten TutorialData
 * entries by ID in the shared TutorialManager cache and must run before Execute. Execute calls
 * CheckAndTrigger, which adds entries to m_pszTutorialList based on first launch, the hub scroll
 * position and what a camera raycast hits, then FireTutorialDialogue, which shows the first queued
 * entry unless one is already up. OnClickOkay marks that entry shown, saves, removes it from the
 * queue and calls Execute again, so queued dialogs appear in turn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class HubTutorial : ITutorial {
	GameObject m_ptrCamera;
	GameObject m_ptrContent;
	/// <summary>
	/// BgSize times TotalBgParts, 17499, is the content x distance past which the store and
	/// settings dialogs are queued.
	/// </summary>
	int BgSize = 5833;
	int TotalBgParts = 3;
	bool m_bMovie;

	TutorialData m_OneTime;
	TutorialData m_DailyData;
	TutorialData m_movieData;
	TutorialData m_dressupData;
	TutorialData m_biosData;
	TutorialData m_puzzleData;
	TutorialData m_storeData;
	TutorialData m_ArtClubData;
    TutorialData m_settingsData;
	TutorialData m_MakeSceneData;
	float m_fTimeTolarence;
	float m_fAfkTime;

	/// <summary>
	/// Set while a popup is open; keeps FireTutorialDialogue from opening a second one.
	/// </summary>
	bool m_bOnDisplay;
	TutorialData m_ptrCurrentTutorial;

	List<TutorialData> m_pszTutorialList;

	public HubTutorial () {}

	public void Init() {
		m_ptrCamera   = GameObject.Find("Main Camera");
		m_ptrContent  = GameObject.Find("Hub_Panel").transform.FindChild("Content").gameObject;

		m_movieData   = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData=>pData.m_sID == "h_01");
		m_dressupData = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData=>pData.m_sID == "h_02");
		m_biosData    = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData=>pData.m_sID == "h_03");
		m_puzzleData  = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData=>pData.m_sID == "h_04");
		m_DailyData   = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData=>pData.m_sID == "h_08");
		m_storeData   = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData=>pData.m_sID == "h_06");
		m_settingsData = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData=>pData.m_sID == "h_07");
		m_OneTime     = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData=>pData.m_sID == "h_05");
		m_ArtClubData = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData=>pData.m_sID == "h_09");
		m_MakeSceneData = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData=>pData.m_sID == "h_10");

		// Cleared on every Init, so the daily dialog can appear again in each hub session unless
		// the first-launch welcome marks it shown below.
		m_DailyData.m_bShown = false;

		m_pszTutorialList = new List<TutorialData>();
	}

	public void Execute() {
		// Runs while any hub dialog, make-scene's included, is still unseen.
		if(!m_OneTime.m_bShown || !m_storeData.m_bShown || !m_settingsData.m_bShown || !m_DailyData.m_bShown || 
			!m_movieData.m_bShown || !m_biosData.m_bShown || !m_dressupData.m_bShown || !m_puzzleData.m_bShown  || !m_ArtClubData.m_bShown || !m_MakeSceneData.m_bShown) {
			CheckAndTrigger();
			FireTutorialDialogue();
		}
	}

	private void CheckAndTrigger() {
		// On first launch only the welcome is queued; marking daily shown as well keeps both
		// welcome-type dialogs from stacking. Otherwise the daily dialog waits while
		// g_sLevelInLoading is non-null.
		if(!m_OneTime.m_bShown) {
			m_pszTutorialList.Add(m_OneTime);
			m_OneTime.m_bShown = true;
			m_DailyData.m_bShown = true;
			TutorialManager.m_ptrCache.Save();
		} else if(!m_DailyData.m_bShown && PersistantInfo.g_sLevelInLoading == null) {
			m_pszTutorialList.Add(m_DailyData);
			m_DailyData.m_bShown = true;
			TutorialManager.m_ptrCache.Save();
		}
		// Store and settings are queued only while content x is above 17499 or below -17499; they
		// are not marked shown here, only when Okay is clicked.
		if(!m_storeData.m_bShown || !m_settingsData.m_bShown) {
			if(!m_storeData.m_bShown)
				if(m_ptrContent.transform.localPosition.x > BgSize * TotalBgParts) {
					m_pszTutorialList.Add(m_storeData);
				} if(!m_storeData.m_bShown)
			if(m_ptrContent.transform.localPosition.x < BgSize * -1 * TotalBgParts) {
				m_pszTutorialList.Add(m_storeData);
			}
			if(!m_settingsData.m_bShown)
				if(m_ptrContent.transform.localPosition.x > BgSize * TotalBgParts) {
					m_pszTutorialList.Add(m_settingsData);
				}
			if(!m_settingsData.m_bShown)
				if(m_ptrContent.transform.localPosition.x < BgSize * -1 * TotalBgParts) {
					m_pszTutorialList.Add(m_settingsData);
				}
		}
		// Casts 200 units along world forward from the camera, hitting only the UI layer; the hit
		// object's name picks the hotspot tutorial.
		RaycastHit hit;
		if(Physics.Raycast(
			m_ptrCamera.transform.position,
			Vector3.forward,
			out hit,
			200.0f,
			1 << LayerMask.NameToLayer("UI"))) {
			switch(hit.collider.gameObject.name) {
			case "HotSpot_Videos":
				if(!m_movieData.m_bShown) {
					// Each hotspot case marks its entry shown and saves before queuing, so it is
					// queued once even if the ray keeps hitting it.
					TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "h_01").m_bShown = true;
					TutorialManager.m_ptrCache.Save();
					m_pszTutorialList.Add(m_movieData);
				}
				break;
			case "HotSpot_Mirror-Mirror":
				if(!m_dressupData.m_bShown) {
					TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "h_02").m_bShown = true;
					TutorialManager.m_ptrCache.Save();
					m_pszTutorialList.Add(m_dressupData);

				}
				break;
			case "HotSpot_Shelf-WhosWho_Winter":
				if(!m_biosData.m_bShown) {
					TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "h_03").m_bShown = true;
					TutorialManager.m_ptrCache.Save();
					m_pszTutorialList.Add(m_biosData);
				}
				break;
			case "HotSpot_Lockers-Puzzle":
				if(!m_puzzleData.m_bShown) {
					TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "h_04").m_bShown = true;
					TutorialManager.m_ptrCache.Save();
					m_pszTutorialList.Add(m_puzzleData);
				}
				break;
			case "DoorandsmokeVer3":
				if(!m_ArtClubData.m_bShown) {
					TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "h_09").m_bShown = true;
					TutorialManager.m_ptrCache.Save();
					m_pszTutorialList.Add(m_ArtClubData);
				}
				break;
			case "HotSpot_Tree_MakeScene":
				if(!m_MakeSceneData.m_bShown) {
					TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "h_10").m_bShown = true;
					TutorialManager.m_ptrCache.Save();
					m_pszTutorialList.Add(m_MakeSceneData);
				}
				break;
			}
		}
	}
	public void FireTutorialDialogue() {
		if(m_pszTutorialList.Count > 0 && !m_bOnDisplay) {
			m_bOnDisplay = true;
			m_ptrCurrentTutorial = m_pszTutorialList[0];
			DialogueInfo info;
			info = new DialogueInfo();
			// The first-launch and daily entries use the welcome layout; all others the tutorial
			// one.
			if(m_ptrCurrentTutorial.m_sID == "h_05" || m_ptrCurrentTutorial.m_sID == "h_08") {
				info.eType = EDialogueType.EWELCOME;
			} else {
				info.eType = EDialogueType.ETUTORIAL;
			}
			info.OkDelegate = OnClickOkay;
			info.dialogue_body = m_ptrCurrentTutorial.m_sID;
			info.bLocalized = true;
			info.DpCharacter = m_ptrCurrentTutorial.m_sDpCharacter;
			info.ePos = m_ptrCurrentTutorial.m_fPosition;
			DialogueController.Instance.ShowPopUp(info);
		}
	}

	public void OnClickOkay() {
		if(m_bOnDisplay) {
			// Coming from the Swipe level, the Dust object is enabled and the startup bulletin
			// fires once, guarded by the StartUpBulletin preference going from 0 to 1.
			if(MySceneManager.Instance.GetPreviousLevel() == "Swipe") {
				GameObject.Find("Canvas/Hub_Panel/Content/HubBg_02").transform.FindChild("Dust").gameObject.SetActive(true);
				if(PlayerPrefs.GetInt("StartUpBulletin") == 0 && BulletinManager.g_bCanShowBulletin) {
					PlayerPrefs.SetInt("StartUpBulletin", 1);
					EventHandler.TriggerEvent(EEventID.EVENT_SHOW_BULLETIN,true);
				}
			}
			DialogueController.Instance.HidePopUp();
			TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData == m_ptrCurrentTutorial).m_bShown = true;
			TutorialManager.m_ptrCache.Save();
			// RemoveAll drops every copy of the current entry, since the store and settings checks
			// can queue one more than once.
			m_pszTutorialList.RemoveAll(pData => pData == m_ptrCurrentTutorial);
			m_bOnDisplay = false;
			TutorialManager.g_EscHandled = true;
			// Re-running Execute shows the next queued dialog straight away.
			Execute();
		}
	}  
}
