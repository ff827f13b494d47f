/*
 * Shows the three video-screen tutorials, v_01 to v_03, one at a time after the user has been
 * idle. Init must run first. Execute does nothing once all three are marked shown or while the
 * category is a single page. Otherwise CheckAndTrigger queues the unshown entries,
 * FireTutorialDialogue opens the first one, and OnClickOkay saves the shown flag and calls Execute
 * again to open the next.
 */
using System.Collections.Generic;
using UnityEngine;

public class VideosTutorial : ITutorial
{
    #region Video Tutorial Variables
    float m_fTimeTolarence;
    float m_fAfkTime;

    bool m_bOnDisplay;
    bool m_bStandby;

    TutorialData mData1;
    TutorialData mData2;
    TutorialData mData3;
    TutorialData m_ptrCurrentTutorial;
    List<TutorialData> m_pszTutorialList;

    GameObject m_ptrCategory;
    #endregion End of VideosTutorial Variables

    #region Overriden Implementation
    public void Init()
    {
        m_fAfkTime = 0;
        // Compared with the summed Time.deltaTime, so the user must be idle for one second.
        m_fTimeTolarence = 1;
        m_pszTutorialList = new List<TutorialData>();
        // Find returns null for an ID that is not in the cache, and Execute reads m_bShown on each
        // of the three entries, so all three IDs must be present.
        mData1 = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "v_01");
        mData2 = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "v_02");
        mData3 = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "v_03");
        m_ptrCategory = GameObject.Find("Category");
    }
    
    public void Execute()
    {
        if (!mData1.m_bShown || !mData2.m_bShown || !mData3.m_bShown)
        {
            if (!m_ptrCategory.GetComponent<CategoryHandler>().m_bIsSinglePage)
            {
                CheckAndTrigger();
                FireTutorialDialogue();
            }         
        }
    }

    #endregion End of Overriden Implementation

    #region Video Tutorial Execution  & Handles
    /// <summary>
    /// Checks the and trigger.
    /// </summary>
    void CheckAndTrigger()
    {
        //Idle Time Count
        if (Input.GetMouseButton(0))
        {
            // Holding the left button resets the idle time; it is not counted while a dialogue is
            // open.
            m_fAfkTime = 0f;
        }
        else if (!m_bOnDisplay)
        {
            m_fAfkTime += Time.deltaTime;
        }
        
        //Tranger Dialogue.
        if (m_fAfkTime >= m_fTimeTolarence)
        {
            m_fAfkTime = 0f;

            // A later timeout can add the same entry again; OnClickOkay's RemoveAll clears every
            // copy.
            if (!mData1.m_bShown)
            {
                m_pszTutorialList.Add(mData1);
            }
            
            if (!mData2.m_bShown)
            {
                m_pszTutorialList.Add(mData2);
            }
            
            if (!mData3.m_bShown)
            {
                m_pszTutorialList.Add(mData3);
            }
        }
    }
    /// <summary>
    /// Fires the tutorial dialogue.
    /// </summary>
    public void FireTutorialDialogue()
    {        
        // Only one dialogue is open at a time, and the shown entry stays in the list until it is
        // confirmed.
        if (m_pszTutorialList.Count > 0 && !m_bOnDisplay)
        {
            m_ptrCategory.GetComponent<CategoryHandler>().ScrollLock = true;

            m_bOnDisplay = true;
            
            m_ptrCurrentTutorial = m_pszTutorialList[0];

            DialogueInfo pInfo = new DialogueInfo();
            pInfo.dialogue_header = string.Empty;
            // The tutorial ID is sent as the body with bLocalized set.
            pInfo.dialogue_body = m_ptrCurrentTutorial.m_sID;
            pInfo.bLocalized = true;
            pInfo.eType = EDialogueType.ETUTORIAL;
            pInfo.OkDelegate = OnClickOkay;
            pInfo.DpCharacter = m_ptrCurrentTutorial.m_sDpCharacter;
            pInfo.ePos = m_ptrCurrentTutorial.m_fPosition;

            DialogueController.Instance.ShowPopUp(pInfo);
        }
    }
    /// <summary>
    /// Called when [click okay].
    /// </summary>
    public void OnClickOkay()
    {
        // A second call after the dialogue has closed does nothing.
        if (m_bOnDisplay)
        {
            m_ptrCategory.GetComponent<CategoryHandler>().ScrollLock = false;
            DialogueController.Instance.HidePopUp();
            // The entry is marked shown and saved before it leaves the list, so CheckAndTrigger
            // will not queue it again.
            TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData == m_ptrCurrentTutorial).m_bShown = true;
            TutorialManager.m_ptrCache.Save();
            m_pszTutorialList.RemoveAll(pData => pData == m_ptrCurrentTutorial);
            m_bOnDisplay = false;

            TutorialManager.g_EscHandled = true;
            // Calling Execute at once opens the next queued dialogue without waiting for another
            // idle second. The swipe tutorial appears only when nothing is left in the queue.
            Execute();

            if (m_pszTutorialList.Count <= 0)
            {
                m_ptrCategory.GetComponent<CategoryHandler>().ShowSwipeTutorial();
            }
        }
    }
    #endregion End of Video Tutorial Execution  & Handles
}
