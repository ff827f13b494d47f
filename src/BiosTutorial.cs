/*
 * Drives two one-time hints with the IDs "b_01" and "b_02". Each call to Execute counts idle time
 * while the left mouse button is up and no popup is open. After one idle second, it queues the
 * hint that matches the active panel. FireTutorialDialogue shows the head of the queue as a
 * tutorial popup. OnClickOkay then marks that hint shown, saves the cache, removes it from the
 * queue and runs Execute again. Init must run first, because it sets the threshold and looks up
 * both entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class BiosTutorial : ITutorial
{
    private float             m_fTimeTolarence = 0;
    private float             m_fAfkTime;
    private bool              m_bOnDisplay;
    private TutorialData      m_ptrCurrentTutorial;
    private List <TutorialData> m_pszTutorialList;
    private TutorialData        mData1, mData2;

    public BiosTutorial() { }
    public void Init()
    {
        m_fAfkTime          = 0;
        m_fTimeTolarence    = 1f;
        m_pszTutorialList   = new List<TutorialData>();
        mData1 = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "b_01");
        mData2 = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "b_02");
    }
    public void   Execute()
    {
        // Once both hints are shown, nothing here runs, so idle time stops building up.
        if(!mData1.m_bShown || !mData2.m_bShown)
        {
            CheckAndTrigger();
            FireTutorialDialogue();
        }
    }
    private void            CheckAndTrigger()
    {
        // Holding the button resets the timer, but an open popup only freezes it. For example, at
        // 60 fps about 60 idle frames reach the 1-second threshold.
        if ( Input.GetMouseButton(0))
            m_fAfkTime = 0;
        else if (!m_bOnDisplay)
            m_fAfkTime += Time.deltaTime;

        if (m_fAfkTime >= m_fTimeTolarence)
        {
            m_fAfkTime = 0;
            // CommonPanel is checked first, so the ScrapMain hint is queued only when CommonPanel
            // is inactive or b_01 is already shown. Repeated idle seconds can queue the same hint
            // more than once.
            if(GameObject.Find("Canvas").transform.FindChild("CommonPanel").gameObject.activeInHierarchy && !mData1.m_bShown)
                m_pszTutorialList.Add(mData1);
            else if(GameObject.Find("Canvas").transform.FindChild("ScrapMain").gameObject.activeInHierarchy && !mData2.m_bShown)
                m_pszTutorialList.Add(mData2);
        }
    }
    public void            FireTutorialDialogue()
    {
        // Only one popup shows at a time, and m_bOnDisplay blocks new ones until OnClickOkay
        // clears it.
        if (m_pszTutorialList.Count > 0 && !m_bOnDisplay)
        {
            m_bOnDisplay = true;
            m_ptrCurrentTutorial = m_pszTutorialList[0];
            DialogueInfo ptrInfo = new DialogueInfo();
            ptrInfo.dialogue_header     = string.Empty;
            ptrInfo.dialogue_body       = m_ptrCurrentTutorial.m_sID;
            ptrInfo.bLocalized          = true;
            ptrInfo.eType               = EDialogueType.ETUTORIAL;
            ptrInfo.OkDelegate          = OnClickOkay;
            ptrInfo.DpCharacter         = m_ptrCurrentTutorial.m_sDpCharacter;
            ptrInfo.ePos                = m_ptrCurrentTutorial.m_fPosition;
            DialogueController.Instance.ShowPopUp(ptrInfo);
        }
    }
    public void            OnClickOkay()
    {
        if (m_bOnDisplay)
        {
            DialogueController.Instance.HidePopUp();
            TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData == m_ptrCurrentTutorial).m_bShown = true;
            TutorialManager.m_ptrCache.Save();
            // RemoveAll clears every queued copy of the hint that was just shown.
            m_pszTutorialList.RemoveAll(pData => pData == m_ptrCurrentTutorial);
            m_bOnDisplay = false;
            TutorialManager.g_EscHandled = true;
            // Running Execute again lets the next queued hint appear straight after the click.
            Execute();
        }
    }
}
