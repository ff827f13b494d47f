/*
 * Collects this object's child buttons, lays them out in two rows, and appends tapped digits to
 * the sibling UserText, up to three characters.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PGButtonController : MonoBehaviour 
{
	List<GameObject> m_pszButtons;
	Text m_UserText;
	int m_iXPos;
	int m_iYPos;
	// Use this for initialization
	void Start () 
	{
		m_UserText = transform.parent.FindChild("UserText").GetComponent<Text>();
		m_UserText.text = string.Empty;
		m_iXPos = -430;
		m_iYPos = -140;

		m_pszButtons = new List<GameObject>();
		for(int i = 0 ; i < transform.childCount ; i++)
		{
			m_pszButtons.Add(transform.GetChild(i).gameObject);
		}

		ArrangeButtons();
	}

	/// <summary>
	/// The first five buttons sit at y = -140 with x = -430, -230 … 370. The rest go at y = -320
	/// starting from x = -330, so index 7 lands at -330 + 2 × 200 = 70.
	/// </summary>
	void ArrangeButtons()
	{
		for(int i = 0 ; i < m_pszButtons.Count ; i++)
		{
			if(i < 5)
			{
				m_pszButtons[i].transform.localPosition = new Vector3(m_iXPos + (i * 200), m_iYPos, 0);
			}
			else
			{
				m_iXPos = -330;
				m_iYPos = -320;
				m_pszButtons[i].transform.localPosition = new Vector3(m_iXPos + ((i-5) * 200), m_iYPos, 0);
			}
		}
	}

	public void OnClickNumber(string num)
	{
		SoundManager.Instance.PlayClip("Sound/Tap", 1f, false);

		// Input stops at three characters; further taps only play the sound.
		if(m_UserText.text.Length <3)
		{
			m_UserText.text = m_UserText.text + num;
		}
	}
}
