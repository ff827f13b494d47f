/*
 * Resets a ScrollRect to its top end (vertical) or left end (horizontal) on every enable, and
 * repeats that reset one frame after Start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectCorrection: MonoBehaviour
{
	bool m_bReady = false;
	ScrollRect m_rect;

	// Use this for initialization
	void Start ()
	{
		m_rect = GetComponent<ScrollRect>();

		// Unity calls OnEnable before Start, so the flag is already set here.
		if(m_bReady)
		{
			StartCoroutine(Correct());
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void OnEnable()
	{
		m_bReady = true;
		m_rect = GetComponent<ScrollRect>();

		// Vertical wins when both axes scroll.
		if(m_rect.vertical)
		{
			m_rect.verticalNormalizedPosition = 1.0f;
		}
		else if(m_rect.horizontal)
		{
			m_rect.horizontalNormalizedPosition = 0.0f;
		}
	}

	IEnumerator Correct()
	{
		yield return null;

		if(m_rect.vertical)
		{
			m_rect.verticalNormalizedPosition = 1.0f;
		}
		else if(m_rect.horizontal)
		{
			m_rect.horizontalNormalizedPosition = 0.0f;
		}
	}
}
