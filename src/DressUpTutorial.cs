/*
 * Shows four dress-up tutorial dialogues once each, when the player is idle. Init must run first
 * to look up entries d_01 to d_04 in the tutorial cache. Each call to Execute then counts idle
 * time, queues whichever entry fits the visible screen and shows the head of the queue.
 * OnClickOkay marks the shown entry in the cache, saves it, unlocks both scrolls and calls Execute
 * again, so a second queued entry follows at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class DressUpTutorial : ITutorial 
{
    private float m_fTimeTolarence;
    private float m_fAfkTime;
    private bool m_bOnDisplay;
    private GameObject m_canvas;
    /// <summary>
    /// Found by ID in Init. Execute reads m_bShown on all four, so an ID missing from the cache
    /// leaves a null that throws there.
    /// </summary>
    private TutorialData mData1, mData2, mData3, mData4;
    private TutorialData m_ptrCurrentTutorial;
    private List<TutorialData> m_pszTutorialList;

    public void Init()
    {
        m_fAfkTime = 0;
        m_fTimeTolarence = 0.5f;
        m_pszTutorialList = new List<TutorialData>();
        m_canvas = GameObject.Find("Canvas");

        mData1 = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "d_01");
        mData2 = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "d_02");
        mData3 = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "d_03");
        mData4 = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == "d_04");
    }

    public void Execute()
    {
        if (!mData1.m_bShown || !mData2.m_bShown || !mData3.m_bShown || !mData4.m_bShown)
        {
            CheckAndTrigger();
            FireTutorialDialogue();
        }
    }

    private void CheckAndTrigger()
    {
        // Idle time grows only while no mouse button is held and no dialogue is up; any press
        // resets it. At 60 frames per second, about 30 idle frames reach the 0.5-second tolerance.
        if (Input.GetMouseButton(0))
        {
            m_fAfkTime = 0;
        }
        else if (!m_bOnDisplay)
        {
            m_fAfkTime += Time.deltaTime;
        }

        if (m_fAfkTime >= m_fTimeTolarence)
        {
            // The timer resets whether or not an entry gets queued, so each check needs another
            // full idle spell.
            m_fAfkTime = 0;

            // The screen picks the entry. A visible MirrorPanel gives d_01. Otherwise a shelf
            // scroll x above -12288 gives d_02. At or below that value, with the curtain scroll at
            // y 0 or lower, d_03 and d_04 are queued together.
            if (m_canvas.transform.FindChild("MirrorPanel").gameObject.activeInHierarchy)
            {
                if (!mData1.m_bShown)
                {
                    m_pszTutorialList.Add(mData1);
                    m_canvas.transform.FindChild("MirrorPanel/Characters").GetComponent<DollManager>().DisableSpine();
                }
            }
            else
            {
                if (m_canvas.transform.FindChild("DressUpPanel/HorizontalScroll").localPosition.x > -12288)
                {
                    if (!mData2.m_bShown)
                    {
                        m_pszTutorialList.Add(mData2);
                        m_canvas.transform.FindChild("DressUpPanel/HorizontalScroll").GetComponent<HorizontalScroll>().ScrollLock = true;

                        // Zero here makes HorizontalScroll skip the swipe tutorial when it reaches
                        // the last shelf; GhostHand sets the value back to 1.
                        PlayerPrefs.SetInt("PhotoTutorialCompleted", 0);

                    }
                    
                }
                else if (m_canvas.transform.FindChild("DressUpPanel/HorizontalScroll").localPosition.x <= -12288)
                {
                    if (m_canvas.transform.FindChild("DressUpPanel/PhotoShoot/Curtains/CurtainScroll").localPosition.y <= 0)
                    {
                        if (!mData3.m_bShown)
                        {
                            m_pszTutorialList.Add(mData3);
                            m_pszTutorialList.Add(mData4);
                            m_canvas.transform.FindChild("DressUpPanel/HorizontalScroll").GetComponent<HorizontalScroll>().ScrollLock = true;
                            m_canvas.transform.FindChild("DressUpPanel/PhotoShoot").GetComponent<PhotoShoot>().ScrollLock = true;
                        }

                    }

                }

            }
        }
    }

    public void FireTutorialDialogue()
    {
        // Only the queue head is shown, and only one at a time. Its ID also serves as the
        // localized body key.
        if (m_pszTutorialList.Count > 0 && !m_bOnDisplay)
        {
            m_bOnDisplay = true;
            m_ptrCurrentTutorial = m_pszTutorialList[0];
            DialogueInfo lInfo = new DialogueInfo();

            lInfo.dialogue_header = string.Empty;
            lInfo.dialogue_body = m_ptrCurrentTutorial.m_sID;
            lInfo.bLocalized = true;
            lInfo.eType = EDialogueType.ETUTORIAL;
            lInfo.OkDelegate = OnClickOkay;
            lInfo.DpCharacter = m_ptrCurrentTutorial.m_sDpCharacter;
            lInfo.ePos = m_ptrCurrentTutorial.m_fPosition;

            DialogueController.Instance.ShowPopUp(lInfo);
        }
    }

	public void OnClickOkay()
	{
        if (m_bOnDisplay)
        {
            m_canvas.transform.FindChild("DressUpPanel/HorizontalScroll").GetComponent<HorizontalScroll>().ScrollLock = false;
            m_canvas.transform.FindChild("DressUpPanel/PhotoShoot").GetComponent<PhotoShoot>().ScrollLock = false;

            DialogueController.Instance.HidePopUp();

            if (m_canvas.transform.FindChild("MirrorPanel").gameObject.activeInHierarchy)
            {
                m_canvas.transform.FindChild("MirrorPanel/Characters").GetComponent<DollManager>().ArrangeDolls();
            }

            // Marks the cached entry, which is the same object as the one held in mData1-4, so
            // Execute sees it as shown; Save then persists it.
            TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData == m_ptrCurrentTutorial).m_bShown = true;

            TutorialManager.m_ptrCache.Save();

            m_pszTutorialList.RemoveAll(pData => pData == m_ptrCurrentTutorial);

            m_bOnDisplay = false;

            // After d_02 the shelf scroll's completion flag is cleared, so drags and category
            // clicks wait until the swipe tutorial sets it again. After d_04 the photo camera
            // resets and both flags are cleared the same way.
            if (m_ptrCurrentTutorial.m_sID == "d_02")
            {
                HorizontalScroll.m_bScrollCompleted = false;
                m_canvas.GetComponent<MirrorButtonAction>().ShowSwipeTutorial(false);
            }
            else if (m_ptrCurrentTutorial.m_sID == "d_04")
            {
                m_canvas.transform.FindChild("DressUpPanel/PhotoShoot").GetComponent<PhotoShoot>().ResetCamera();
                m_canvas.transform.GetComponent<MirrorButtonAction>().ShowSwipeTutorial(true);
                PhotoShoot.m_bScrollCompleted = false;
                HorizontalScroll.m_bScrollCompleted = false;

            }

            TutorialManager.g_EscHandled = true;

            // Shows the next queued entry, such as d_04 right after d_03.
            Execute();
        }
    }
}
