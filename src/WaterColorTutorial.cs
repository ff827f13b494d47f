/*
 * Idles the player for a second before showing an Art Club tutorial, and queues tutorials when
 * that second passes. Init must run first: it caches the four records from TutorialManager's cache
 * and finds the WaterColorManager. Execute builds up idle time, queues unshown records, and shows
 * the first queued one. OnClickOkay marks that record shown, saves the cache and calls Execute
 * again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the Art Club tutorials "a_01".."a_04" one at a time, after a second without pressing,
/// while the drawing pad is closed.
/// </summary>
public class WaterColorTutorial : ITutorial
{
	private float m_fTimeTolarence;
	private float m_fAfkTime;
	private bool m_bOnDisplay;
	private TutorialData m_ptrCurrentTutorial;
	private List<TutorialData> m_pszTutorialList;
	private TutorialData[] m_pszData;
	private WaterColorManager m_ptrManager;

	public void Init()
	{
		m_fAfkTime = 0;
		m_fTimeTolarence = 1f;
		m_pszTutorialList = new List<TutorialData>();
		m_pszData = new TutorialData[4];
		for (int i = 0; i < m_pszData.Length; i++)
		{
			string id = "a_0" + (i + 1);
			m_pszData[i] = TutorialManager.m_ptrCache.m_pszTutorials.Find(pData => pData.m_sID == id);
		}
		m_ptrManager = GameObject.Find("WaterColorPanel").GetComponent<WaterColorManager>();
	}

	public void Execute()
	{
		// Once all four records are shown, Execute does nothing, so idle time stops building up.
		if (System.Array.Exists(m_pszData, pData => !pData.m_bShown))
		{
			CheckAndTrigger();
			FireTutorialDialogue();
		}
	}

	private void CheckAndTrigger()
	{
		if (Input.GetMouseButton(0))
			m_fAfkTime = 0;
		else if (!m_bOnDisplay)
			m_fAfkTime += Time.deltaTime;

		if (m_fAfkTime >= m_fTimeTolarence)
		{
			// The timer resets even when the pad or charms block queueing, so the next try waits
			// another full second.
			m_fAfkTime = 0;
			// Each trigger queues every unshown record again, so the list can hold duplicates.
			if (!m_ptrManager.IsDrawingPadOpen && !CharmsUpdater.isOpen)
				foreach (TutorialData pData in m_pszData)
					if (!pData.m_bShown)
						m_pszTutorialList.Add(pData);
		}
	}

	public void FireTutorialDialogue()
	{
		if (m_pszTutorialList.Count > 0 && !m_bOnDisplay)
		{
			m_bOnDisplay = true;
			// The list keeps m_pszData order, so a_01 comes before a_04.
			m_ptrCurrentTutorial = m_pszTutorialList[0];
			DialogueInfo ptrInfo = new DialogueInfo();
			ptrInfo.dialogue_header = string.Empty;
			ptrInfo.dialogue_body = m_ptrCurrentTutorial.m_sID;
			ptrInfo.bLocalized = true;
			ptrInfo.eType = EDialogueType.ETUTORIAL;
			ptrInfo.OkDelegate = OnClickOkay;
			ptrInfo.DpCharacter = m_ptrCurrentTutorial.m_sDpCharacter;
			ptrInfo.ePos = m_ptrCurrentTutorial.m_fPosition;
			DialogueController.Instance.ShowPopUp(ptrInfo);
		}
	}

	public void OnClickOkay()
	{
		if (m_bOnDisplay)
		{
			DialogueController.Instance.HidePopUp();
			m_ptrCurrentTutorial.m_bShown = true;
			TutorialManager.m_ptrCache.Save();
			// RemoveAll clears every duplicate copy of the record just shown.
			m_pszTutorialList.RemoveAll(pData => pData == m_ptrCurrentTutorial);
			m_bOnDisplay = false;
			TutorialManager.g_EscHandled = true;
			// Shows the next queued popup at once.
			Execute();
		}
	}
}
