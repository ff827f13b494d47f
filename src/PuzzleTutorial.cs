/*
 * Queues the in-puzzle tutorials p_01 and p_02, plus p_03 on Medium or Hard difficulty, after a
 * short idle period, and freezes the jigsaw while they show. The queue, display and dismiss flow
 * matches the puzzle-selection tutorial: CheckAndTrigger fills the queue, FireTutorialDialogue
 * shows the head, and OnClickOkay marks and saves it before calling Execute for the next one. The
 * static isHandled flag is cleared while an entry is pending and set once p_01 and p_02 have both
 * been shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzleTutorial : ITutorial {

    float m_fTimeTolarence;
    float m_fAfkTime;
    bool m_bOnDisplay;

    TutorialData m_pData1;
    TutorialData m_pData2;
    TutorialData m_pData3;

    TutorialData m_ptrCurrentTutorial;
    List<TutorialData> m_pszTutorialList;

    GameObject m_ptrPuzzle;

    public static bool isHandled = false;

    public void Init()
    {
        m_fAfkTime = 0;
        // At 30 fps deltaTime is about 0.033, so three idle frames pass this 0.1 s tolerance.
        m_fTimeTolarence = 0.1f;

        m_pszTutorialList = new List<TutorialData>();
        m_pData1 = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "p_01");
        m_pData2 = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "p_02");
        m_pData3 = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "p_03");
        m_ptrPuzzle = GameObject.Find("EAH PUzzle");
    }

    public void Execute()
    {
        if (!m_pData1.m_bShown || !m_pData2.m_bShown || !m_pData3.m_bShown)
        {
            isHandled = false;
            CheckAndTrigger();
            FireTutorialDialogue();
        }
        // This runs after the dialogue step and checks only p_01 and p_02. Once both are shown,
        // isHandled ends each Execute as true, even while p_03 is pending.
        if ((m_pData1.m_bShown && m_pData2.m_bShown))
        {
            isHandled = true;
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

        // Each entry is checked on its own, so the queue order is always p_01, p_02, then p_03.
        if (m_fAfkTime >= m_fTimeTolarence)
        {
            m_fAfkTime = 0;

            if (!m_pData1.m_bShown)
            {
                m_pszTutorialList.Add(m_pData1);
            }

            if (!m_pData2.m_bShown)
            {
                m_pszTutorialList.Add(m_pData2);
            }

            if (PersistantInfo.g_ptrPuzzleData.Value == EPuzzleDifficuilty.Hard || PersistantInfo.g_ptrPuzzleData.Value == EPuzzleDifficuilty.Medium)
            {
                if (!m_pData3.m_bShown)
                {
                    // The position of p_03 is forced to TOP_FRONT every time it is queued,
                    // whatever value the cache holds.
                    m_pData3.m_fPosition = EPosition.TOP_FRONT;
                    m_pszTutorialList.Add(m_pData3);
                }
            }
        }

    }

    public void FireTutorialDialogue()
    {
        if (m_pszTutorialList.Count > 0 && !m_bOnDisplay)
        {
            // The puzzle freezes before the dialogue appears and is unfrozen only when OnClickOkay
            // empties the queue.
            m_ptrPuzzle.GetComponent<DemoJigsawPuzzle>().freeze = true;
            m_bOnDisplay = true;
            m_ptrCurrentTutorial = m_pszTutorialList[0];
            DialogueInfo info = new DialogueInfo();
            info.dialogue_header = string.Empty;
            info.dialogue_body = m_ptrCurrentTutorial.m_sID;
            info.bLocalized = true;
            info.eType = EDialogueType.ETUTORIAL;
            info.OkDelegate = OnClickOkay;
            info.DpCharacter = m_ptrCurrentTutorial.m_sDpCharacter;
            info.ePos = m_ptrCurrentTutorial.m_fPosition;
            isHandled = false;
            DialogueController.Instance.ShowPopUp(info);
        }
    }

    public void OnClickOkay()
    {
        if (m_bOnDisplay)
        {
            // The shown flag is saved before the popup hides, so the progress persists even if
            // later steps fail.
            TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData == m_ptrCurrentTutorial).m_bShown = true;
            TutorialManager.m_ptrCache.Save();
            DialogueController.Instance.HidePopUp();

            m_pszTutorialList.RemoveAll(pData => pData == m_ptrCurrentTutorial);

            m_bOnDisplay = false;

            // While more entries wait, the puzzle stays frozen and the Execute call below shows
            // the next one.
            if (m_pszTutorialList.Count == 0)
            {
                m_ptrPuzzle.GetComponent<DemoJigsawPuzzle>().freeze = false;
            }

            // The entries are fetched again from the cache, so Execute tests the cache's current
            // objects.
            m_pData1 = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "p_01");
            m_pData2 = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "p_02");
            m_pData3 = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "p_03");

            TutorialManager.g_EscHandled = true;
            isHandled = true;
            Execute();
        }
    }

}
