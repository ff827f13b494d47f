/*
 * Pages the dress-up shelves sideways. Start spaces the children a fixed step apart, with the step
 * chosen by aspect ratio, and keeps the PhotoShoot sibling on the last shelf's spot. A release
 * that swipes at least 0.2 of the viewport width moves one shelf through a 0.4-second coroutine.
 * That coroutine slides the shelves and the photo area together, updates the selection glow, and
 * slides the button panel down on the last shelf or back up elsewhere. The static 1-based
 * m_iCurrentShelf and m_bScrollCompleted are shared with the tutorial and ghost-hand code. A false
 * m_bScrollCompleted blocks new moves, and ScrollLock, set from outside, stops swipes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

public class HorizontalScroll : MonoBehaviour 
{
    private List<GameObject> m_pszShelves;
    private Transform m_ptrPhotoShoot;
    public Transform ButtonSelectionPanel;
    public Transform RightSelectionScroll;
    public Transform LeftSelectionScroll;

    /// <summary>
    /// Viewport coordinates, 0 to 1 across the screen, taken from the main camera on press and
    /// release.
    /// </summary>
    private Vector3 m_DragStartPos;
    private Vector3 m_DragEndPos;

    private Vector3 ButtonSelectionStartPos = new Vector3();

    private float m_fScrollSpeed;
    private float m_fxDeltaPos;

    public static int m_iCurrentShelf;
    public static int m_iTotalShelves;

    public bool ScrollLock
    {
        get;
        set;
    }

    /// <summary>
    /// False from a release until DragLeft or DragRight uses it, so one release moves at most one
    /// shelf.
    /// </summary>
    private bool m_bDragCompleted;
    public static bool m_bScrollCompleted;

    [HideInInspector]
    public bool isSelectionHidden = false;

    int m_iTargetDistance;
	EAspectRatio m_eAspectRatio; 

    void Start () 
	{
		m_eAspectRatio = Helper.FindTheAspectRatio ();
		if (m_eAspectRatio == EAspectRatio.IPad)
			m_iTargetDistance = 2048;
		else if (m_eAspectRatio == EAspectRatio.IPhone5 || m_eAspectRatio == EAspectRatio.Android)
			m_iTargetDistance = 2368;
		else if (m_eAspectRatio == EAspectRatio.IPhone4)
			m_iTargetDistance = 2112;
		

		// The photo area and this object must share a parent. ArrangeShelves needs m_ptrPhotoShoot
		// and m_iTargetDistance, so both are set before it runs.
		m_ptrPhotoShoot = transform.parent.FindChild ("PhotoShoot");

        ButtonSelectionPanel = transform.parent.FindChild("ButtonSelection");
        ButtonSelectionStartPos = ButtonSelectionPanel.localPosition;

        m_pszShelves = new List<GameObject> ();
        ArrangeShelves ();

        m_iTotalShelves = m_pszShelves.Count;

        m_bDragCompleted = true;
        m_bScrollCompleted = true;

        isSelectionHidden = false;


        transform.localPosition = Vector3.zero;
        m_DragEndPos = Vector3.zero;
        m_DragStartPos = Vector3.zero;
        m_fxDeltaPos = 0f;
        m_iCurrentShelf = 1;
        m_fScrollSpeed = 64;

        HandleSelectionGlow(m_iCurrentShelf);

		EventHandler.AddListener (EEventID.EVENT_CHARACTER_CHANGED, ArrangeSelection);
    }

	void OnDestroy()
	{
		EventHandler.RemoveListener (EEventID.EVENT_CHARACTER_CHANGED, ArrangeSelection);
	}

	void Update () 
	{
        if (Input.GetMouseButtonDown(0))
        {
            m_DragStartPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
        }

        if (Input.GetMouseButtonUp(0))
        {
            m_DragEndPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
            m_fxDeltaPos = m_DragStartPos.x - m_DragEndPos.x;
            m_bDragCompleted = false;
        }

        // Checked every frame, not only on release. A release made while locked or mid-scroll
        // stays pending in m_fxDeltaPos and m_bDragCompleted, and the move runs once the lock and
        // the scroll clear. Example: start 0.7 and end 0.4 give 0.3, a leftward swipe, so DragLeft
        // shows the next shelf.
        if ((Mathf.Abs(m_fxDeltaPos) >= 0.2f) && !ScrollLock)
        {
            if (m_DragStartPos.x > m_DragEndPos.x)
            {
                DragLeft();
            }
            else if (m_DragStartPos.x < m_DragEndPos.x)
            {
                DragRight();
            }
        }
    }

    /// <summary>
    /// Places child i at x = m_iTargetDistance × i with y 0; on iPad, shelf 3 (index 2) sits at
    /// 4096. Shelves are appended without clearing the list, and at least one child must exist for
    /// the photo area placement.
    /// </summary>
    public void ArrangeShelves()
    {
        transform.localPosition = Vector3.zero;

		for (int i = 0; (i < transform.childCount); i++) 
		{
			//Add Shelf 
			Vector3 temp = transform.GetChild(i).localPosition;
            temp.x = (m_iTargetDistance * i);
			temp.y = 0f;
			transform.GetChild(i).localPosition = temp;
            m_pszShelves.Add(transform.GetChild(i).gameObject);
        }

        m_ptrPhotoShoot.localPosition = m_pszShelves[m_pszShelves.Count - 1].transform.localPosition;
    }

    /// <summary>
    /// Goes back one shelf when past the first. On shelf 1 it releases the flag and stays there.
    /// </summary>
    private void DragRight()
    {
        if (!m_bDragCompleted && m_bScrollCompleted)
        {
            m_bScrollCompleted = false;
            if (m_iCurrentShelf > 1 && m_iCurrentShelf <= m_pszShelves.Count)
            {
                SoundManager.Instance.PlayClip("Sound/SFX/Mirror Mirror/horizontal scroll", 1.0f);

                m_iCurrentShelf--;
                StartCoroutine(MoveToDestination(m_iCurrentShelf));
            }
            else
            {
                m_bScrollCompleted = true;
                m_iCurrentShelf = 1;
            }
            
            m_bDragCompleted = true;

        }
    }

    /// <summary>
    /// Goes forward one shelf. On the last shelf it clamps m_iCurrentShelf to the shelf count and
    /// releases the flag.
    /// </summary>
    private void DragLeft()
    {
        if (!m_bDragCompleted && m_bScrollCompleted)
        {
            m_bScrollCompleted = false;
            if (m_iCurrentShelf >= 1 && m_iCurrentShelf < m_pszShelves.Count)
            {
                SoundManager.Instance.PlayClip("Sound/SFX/Mirror Mirror/horizontal scroll", 1.0f);

                m_iCurrentShelf++;
                StartCoroutine(MoveToDestination(m_iCurrentShelf));
            }
            else
            {
                m_bScrollCompleted = true;
                m_iCurrentShelf = m_pszShelves.Count;
            }

            m_bDragCompleted = true;
        }
    }
    /// <summary>
    /// isSelectionHidden changes at once, so a toggle during the slide reverses its target. When
    /// pushed down, the target y is picked by aspect ratio, with -930 kept for any other ratio, and
    /// both buttons grow from 100 to 150 high. Vector3.Lerp clamps its factor, so the last frame
    /// lands exactly on the target.
    /// </summary>
    IEnumerator HideSelectionPanel(bool pushDown)
    {
        isSelectionHidden = pushDown;

        Vector3 startPos = ButtonSelectionPanel.localPosition;
        Vector3 destPos = new Vector3(startPos.x, -930, 0);
        if (pushDown)
        {
			if (Helper.FindTheAspectRatio () == EAspectRatio.IPad)
				destPos = new Vector3(startPos.x, -930, 0);
			else if (Helper.FindTheAspectRatio () == EAspectRatio.IPhone5)
				destPos = new Vector3(startPos.x, -830, 0);
			else if (Helper.FindTheAspectRatio () == EAspectRatio.Android)
				destPos = new Vector3(startPos.x, -885, 0);
         
            ButtonSelectionPanel.FindChild("RightButton").GetComponent<RectTransform>().sizeDelta = new Vector2(780, 150);
            ButtonSelectionPanel.FindChild("LeftButton").GetComponent<RectTransform>().sizeDelta = new Vector2(780, 150);
        }
        else
        {
            destPos = ButtonSelectionStartPos;
            ButtonSelectionPanel.FindChild("RightButton").GetComponent<RectTransform>().sizeDelta = new Vector2(780, 100);
            ButtonSelectionPanel.FindChild("LeftButton").GetComponent<RectTransform>().sizeDelta = new Vector2(780, 100);
        }

        
        float time = 0f, totalTime = 0.2f;

        while (time < totalTime)
        {
            time += Time.deltaTime;

            Vector3 tempPos = Vector3.Lerp(startPos, destPos, time / totalTime);

            ButtonSelectionPanel.localPosition = tempPos;

            yield return true;

        }
    }

    /// <summary>
    /// Shows shelf num (1-based) at the origin by moving this object to x = -(num-1)×step, while
    /// the photo area moves to -(num-count)×step. Example: with 4 shelves on iPad and num 3, the
    /// shelves go to -4096 and the photo area to 2048; num 4 brings the photo area to 0. The
    /// curtains reset when leaving for any shelf but the last.
    /// </summary>
    IEnumerator MoveToDestination(int num)
    {
        Vector3 startPos = transform.localPosition;
        Vector3 destPos = new Vector3((-1 * (num - 1) * m_iTargetDistance), transform.localPosition.y, transform.localPosition.z);

        Vector3 photoStartPos = m_ptrPhotoShoot.localPosition;
        Vector3 photoDestPos = new Vector3((-1 * (num - m_pszShelves.Count) * m_iTargetDistance), transform.localPosition.y, transform.localPosition.z);

        if (num != m_pszShelves.Count)
        {
            m_ptrPhotoShoot.GetComponent<PhotoShoot>().ResetCurtains();
        }

        float time = 0f, totalTime = 0.4f;

        while (time < totalTime)
        {
            time += Time.deltaTime;

            Vector3 tempPos = Vector3.Lerp(startPos, new Vector3(destPos.x, startPos.y, startPos.z), time / totalTime);

            transform.localPosition = tempPos;

            Vector3 photoTempPos = Vector3.Lerp(photoStartPos, photoDestPos, time / totalTime);
            m_ptrPhotoShoot.localPosition = photoTempPos;

            yield return true;

        }

        HandleSelectionGlow(num);

        if (num == m_pszShelves.Count)
        {
            StartCoroutine(HideSelectionPanel(true));
        }
        else
        {
            StartCoroutine(HideSelectionPanel(false));
        }

        // On the last shelf the swipe tutorial shows if PhotoTutorialCompleted is missing (the key
        // is then stored as 1) or is 1; a value of 0 skips it. Neither scroll flag is released
        // here, so it stays false until other code, such as GhostHand.SideSwipeEnd, sets it.
        if (num == m_pszShelves.Count)
        {
            if (PlayerPrefs.HasKey("PhotoTutorialCompleted"))
            {
                if (PlayerPrefs.GetInt("PhotoTutorialCompleted") == 1)
                {
                    m_ptrPhotoShoot.GetComponent<PhotoShoot>().ResetCamera();
                    transform.root.GetComponent<MirrorButtonAction>().ShowSwipeTutorial(true);
                }
            }
            else
            {
                PlayerPrefs.SetInt("PhotoTutorialCompleted", 1);
                m_ptrPhotoShoot.GetComponent<PhotoShoot>().ResetCamera();
                transform.root.GetComponent<MirrorButtonAction>().ShowSwipeTutorial(true);
            }
        }
        else
        {
            m_bScrollCompleted = true;
            PhotoShoot.m_bScrollCompleted = true;
        }
        
    }

    /// <summary>
    /// Jumps straight to shelf num if no move is running. m_iCurrentShelf and the glow update at
    /// once, before the slide ends.
    /// </summary>
    public void OnClickCategory(int num)
    {
        if (m_bScrollCompleted)
        {
            m_bScrollCompleted = false;
            SoundManager.Instance.PlayClip("Sound/SFX/Mirror Mirror/horizontal scroll", 1.0f);
			StartCoroutine (MoveToDestination (num));
			m_iCurrentShelf = num;
			HandleSelectionGlow (num);
        }
    }

    public void OnClickShowSelection()
    {
        StartCoroutine(HideSelectionPanel(!isSelectionHidden));
    }

    /// <summary>
    /// Returns to shelf 1 without animation when the character changes. It puts the photo area back
    /// on the last shelf's spot and releases the scroll flag.
    /// </summary>
    public void ArrangeSelection(object data)
    {
        transform.localPosition = Vector3.zero;
        m_ptrPhotoShoot.localPosition = m_pszShelves[m_pszShelves.Count - 1].transform.localPosition;
        m_iCurrentShelf = 1;
        m_bScrollCompleted = true;

        // Set at once, not through HideSelectionPanel: the dressing room may be hidden right
        // after, which would stop that coroutine.
        if (isSelectionHidden)
        {
            isSelectionHidden = false;
            ButtonSelectionPanel.localPosition = ButtonSelectionStartPos;
            ButtonSelectionPanel.FindChild("RightButton").GetComponent<RectTransform>().sizeDelta = new Vector2(780, 100);
            ButtonSelectionPanel.FindChild("LeftButton").GetComponent<RectTransform>().sizeDelta = new Vector2(780, 100);
        }

        HandleSelectionGlow(m_iCurrentShelf);
    }

    /// <summary>
    /// Matches the children of both selection scrolls by name against the shelf number, such as a
    /// child named "3" for shelf 3. The match gets Glow and On, and all others get Off. Each child
    /// needs Glow, On and Off children.
    /// </summary>
    void HandleSelectionGlow(int num)
    {
        for (int i = 0; i < RightSelectionScroll.childCount; i++)
        {
            if (RightSelectionScroll.GetChild(i).name != num.ToString())
            {
                RightSelectionScroll.GetChild(i).FindChild("Glow").gameObject.SetActive(false);
                RightSelectionScroll.GetChild(i).FindChild("On").gameObject.SetActive(false);
                RightSelectionScroll.GetChild(i).FindChild("Off").gameObject.SetActive(true);
            }
            else
            {
                RightSelectionScroll.GetChild(i).FindChild("Glow").gameObject.SetActive(true);
                RightSelectionScroll.GetChild(i).FindChild("On").gameObject.SetActive(true);
                RightSelectionScroll.GetChild(i).FindChild("Off").gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < LeftSelectionScroll.childCount; i++)
        {
            if (LeftSelectionScroll.GetChild(i).name != num.ToString())
            {
                LeftSelectionScroll.GetChild(i).FindChild("Glow").gameObject.SetActive(false);
                LeftSelectionScroll.GetChild(i).FindChild("On").gameObject.SetActive(false);
                LeftSelectionScroll.GetChild(i).FindChild("Off").gameObject.SetActive(true);
            }
            else
            {
                LeftSelectionScroll.GetChild(i).FindChild("Glow").gameObject.SetActive(true);
                LeftSelectionScroll.GetChild(i).FindChild("On").gameObject.SetActive(true);
                LeftSelectionScroll.GetChild(i).FindChild("Off").gameObject.SetActive(false);
            }
        }
    }
}
