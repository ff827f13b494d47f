/*
 * Runs the six Make-a-Scene tutorial dialogues, m_01 to m_06, in order. Init looks them up in the
 * tutorial cache and must run before Execute, because Execute dereferences them. Each Execute call
 * advances an idle timer. After one second without the mouse held and no dialogue on screen, every
 * unshown tutorial is queued, and the first one in the queue is displayed. Confirming it marks it
 * shown, saves the cache and chains straight into the next queued one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MakeSceneTutorial: ITutorial {

	private float m_fTimeTolarence;
	private float m_fAfkTime;
	private bool m_bOnDisplay = false;
	private GameObject m_canvas;
	private TutorialData mData1;
	private TutorialData mData2;
	private TutorialData mData3;
	private TutorialData mData4;
	private TutorialData mData5;
	private TutorialData mData6;

	private TutorialData m_ptrCurrentTutorial;


	List<TutorialData> m_pszTutorialList;

	public void Init () {
		m_fAfkTime = 0.0f;
		m_fTimeTolarence = 1.0f;
		m_pszTutorialList = new List<TutorialData> ();
		m_canvas = GameObject.Find("Canvas");

		mData1 = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "m_01");
		mData2 = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "m_02");
		mData3 = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "m_03");
		mData4 = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "m_04");
		mData5 = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "m_05");
		mData6 = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "m_06");
	}

	public void Execute () {
		// Once all six tutorials are marked shown, Execute does nothing.
		if(mData1.m_bShown == false || mData2.m_bShown == false || mData3.m_bShown == false || mData4.m_bShown == false || mData5.m_bShown == false || mData6.m_bShown == false)
		{
			CheckAndTrigger ();
			FireTutorialDialogue ();
		}
	}

	private void CheckAndTrigger()
	{
		// This preference is written to 1 on every Execute call while any tutorial is unshown.
		PlayerPrefs.SetInt ("MasTutorial", 1);
		if (Input.GetMouseButton (0)) {
			m_fAfkTime = 0;
		} else if (!m_bOnDisplay) {
			m_fAfkTime += Time.deltaTime;
		}

		// Example: if m_01 and m_02 are already shown, one idle second queues m_03 to m_06. Only
		// when m_01 is pending are the move-completed flags of ScenePanelActions and
		// ContentButtonAction cleared.
		if (m_fAfkTime >= m_fTimeTolarence) {
			m_fAfkTime = 0.0f;
			if(!mData1.m_bShown)
			{
				ScenePanelActions.m_bIsMoveCompleted = false;
				ContentButtonAction.m_bIsMoveCompleted = false;
				m_pszTutorialList.Add(mData1);
			}
			if(!mData2.m_bShown)
			{
				m_pszTutorialList.Add(mData2);
			}
			if(!mData3.m_bShown)
			{
				m_pszTutorialList.Add(mData3);
			}
			if(!mData4.m_bShown)
			{
				m_pszTutorialList.Add(mData4);
			}
			if(!mData5.m_bShown)
			{
				m_pszTutorialList.Add(mData5);
			}

			if(!mData6.m_bShown)
			{
				m_pszTutorialList.Add(mData6);
			}
		}

	}

	public void FireTutorialDialogue()
	{
		// Only one dialogue is shown at a time. m_bOnDisplay blocks new displays and pauses the
		// idle timer until OnClickOkay clears it.
		if (m_pszTutorialList.Count > 0 && !m_bOnDisplay) {
			m_bOnDisplay = true;
			m_ptrCurrentTutorial = m_pszTutorialList[0];

			DialogueInfo info = new DialogueInfo ();
			info.dialogue_header = string.Empty;
			// The tutorial's id is passed as the dialogue body with bLocalized set.
			info.dialogue_body = m_ptrCurrentTutorial.m_sID;
			info.bLocalized = true;
			info.eType = EDialogueType.ETUTORIAL;
			info.OkDelegate = OnClickOkay;
			info.DpCharacter = m_ptrCurrentTutorial.m_sDpCharacter;
			info.ePos = m_ptrCurrentTutorial.m_fPosition;
			DialogueController.Instance.ShowPopUp (info);
		}
	}
	
	public void OnClickOkay()
	{
		if (m_bOnDisplay) {
			DialogueController.Instance.HidePopUp ();
			// This lookup compares references, so it finds the same object as m_ptrCurrentTutorial
			// and marks it shown before the cache is saved.
			TutorialManager.m_ptrCache.m_pszTutorials.Find (pData => pData == m_ptrCurrentTutorial).m_bShown = true;
			TutorialManager.m_ptrCache.Save ();
			m_pszTutorialList.RemoveAll (pData => pData == m_ptrCurrentTutorial);
			m_bOnDisplay = false;
			if(m_ptrCurrentTutorial.m_sID == "m_06"){
				EventHandler.TriggerEvent(EEventID.EVENT_MAS_TUTORIAL_COMPLETE,null);
			}
			TutorialManager.g_EscHandled = true;
			// Calling Execute again right away shows the next queued tutorial without waiting for
			// another idle second.
			Execute();
		}
	}
}
