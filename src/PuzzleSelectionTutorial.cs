/*
 * Queues the puzzle-selection tutorials ps_01 to ps_03 and shows them one at a time after the
 * player stops pressing for a moment. Init looks the three entries up in the tutorial cache.
 * Execute runs the idle check and then shows the head of the queue, but only while any of the
 * three is still unshown. OnClickOkay marks the current entry shown, saves the cache, removes it
 * from the queue and calls Execute again, so the next queued entry appears at once.
 */
using UnityEngine;
using System.Collections.Generic;


public class PuzzleSelectionTutorial : ITutorial
{

    float m_fTimeTolarence;
    float m_fAfkTime;
    bool m_bOnDisplay;
    GameObject m_OptionPanel;

    TutorialData mData1;
    TutorialData mData2;
    TutorialData mData3;
    

    TutorialData m_ptrCurrentTutorial;
    List<TutorialData> m_pszTutorialList;

    public void Init()
    {
        m_fAfkTime = 0;
        // Idle time counts only while the left mouse button is up and no dialogue is showing.
        m_fTimeTolarence = 0.2f;
        // GameObject.Find returns null when OptionPanelNew is absent, so Init would throw here.
        m_OptionPanel = GameObject.Find("OptionPanelNew").transform.FindChild("Panel").gameObject;
        m_pszTutorialList = new List<TutorialData>();

        mData1 = TutorialManager.m_ptrCache.m_pszTutorials.Find (pData => pData.m_sID == "ps_01");
        mData2 = TutorialManager.m_ptrCache.m_pszTutorials.Find (pData => pData.m_sID == "ps_02");
        mData3 = TutorialManager.m_ptrCache.m_pszTutorials.Find (pData => pData.m_sID == "ps_03");
    }

    public void Execute()
    {
        if (!mData1.m_bShown || !mData2.m_bShown || !mData3.m_bShown)
        {
            CheckAndTrigger();
            FireTutorialDialogue();
        }
    }

    void CheckAndTrigger()
    {
        //Check if there's AFK


        //Logic/Algorithm
        if (Input.GetMouseButton(0))
        {
            m_fAfkTime = 0;
        }
        else
        {
            if (!m_bOnDisplay)
            {
				
				m_fAfkTime += Time.deltaTime;
            }
        }

        // At 60 fps deltaTime is about 0.0167, so about 12 idle frames pass the 0.2 s tolerance.
        // With the options panel open only ps_02 is queued. Otherwise ps_01 and ps_03 are queued
        // together, so ps_03 follows ps_01 and depends only on ps_01 being unshown.
        if (m_fAfkTime >= m_fTimeTolarence)
        {
                        m_fAfkTime = 0;
            if (m_OptionPanel.activeInHierarchy)
            {
                if (!mData2.m_bShown)
                {
                    m_pszTutorialList.Add(mData2);
                }
            }
            else
            {
                if (!mData1.m_bShown)
                {
                    m_pszTutorialList.Add(mData1);
                    m_pszTutorialList.Add(mData3);
                }
            }
        }
    }

    public void FireTutorialDialogue()
    {
        if (m_pszTutorialList.Count > 0 && !m_bOnDisplay)
        {
            m_bOnDisplay = true;
            // The head of the queue is shown and stays current until OnClickOkay removes it.
            m_ptrCurrentTutorial = m_pszTutorialList[0];
            DialogueInfo info = new DialogueInfo();
            info.dialogue_header = string.Empty;
            info.dialogue_body = m_ptrCurrentTutorial.m_sID;
            info.bLocalized = true;
            info.eType = EDialogueType.ETUTORIAL;
            info.OkDelegate = OnClickOkay;
            info.DpCharacter = m_ptrCurrentTutorial.m_sDpCharacter;
            info.ePos = m_ptrCurrentTutorial.m_fPosition;
            DialogueController.Instance.ShowPopUp(info);
        }
    }

    public void OnClickOkay()
    {
        //After displaying the first tutorial
        if (m_bOnDisplay)
        {
        DialogueController.Instance.HidePopUp();

        TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData == m_ptrCurrentTutorial).m_bShown = true;
            TutorialManager.m_ptrCache.Save();

            // RemoveAll drops every copy, so an entry queued more than once is not shown again.
            m_pszTutorialList.RemoveAll(pData => pData == m_ptrCurrentTutorial);
            m_bOnDisplay = false;
            TutorialManager.g_EscHandled = true;
            Execute();
        }
    }
}
