/*
 * Builds and runs a swipeable bulletin board with one card and one page dot per BulletinInfo
 * entry. OnEnable reads the entries from a per-language JSON file, or from a bundled resource when
 * that file is missing. Start instantiates the cards and dots, spaces them by an aspect-ratio
 * width, marks the first dot and hands each card its entry. Show, close, navigate and coming-soon
 * requests arrive as EventHandler events registered in Start and removed in OnDestroy. While the
 * board is shown, Update turns swipes into one-card scrolls animated by a coroutine, and
 * m_bIsScrollingCompleted allows only one scroll at a time.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;


public class BulletinManager : MonoBehaviour
{
    private List<BulletinInfo> m_pszBulletinInfoList;
    private List<GameObject> m_pszBoardList;
    private List<GameObject> m_pszDotList;

    public Transform m_ptrContent;
    public Button m_ptrShop;

    private GameObject m_ptrBoardPanel;
    private GameObject m_ptrDotPanel;
    
    /// <summary>
    /// True while the board or the coming-soon panel is open; Update handles input only then.
    /// </summary>
    private bool m_bIsBulletinShown;
    /// <summary>
    /// Cleared when a scroll starts and set again when MoveToDestination arrives, so swipes and dot
    /// taps cannot start a second scroll.
    /// </summary>
    private bool m_bIsScrollingCompleted;

    private Vector3 m_fDragStartPos;
    private Vector3 m_fDragEndPos;
    private float m_fSwipeDistance;

    private float m_fScrollSpeed;

    /// <summary>
    /// 1-based index of the card in view; its dot is at index one less.
    /// </summary>
    private int m_iCurrentBoard;
    private int m_iBoardDistance;

    public Sprite ONSprite;
    public Sprite OFFSprite;

	public Button m_ptrCharmButton;

    public static string g_sSceneSound;

    public static bool g_bCanShowBulletin;


    //set while the bulletin is shown and no popup is in display
    public static bool g_BulletinHandled;
    

    // Use this for initialization
    void OnEnable()
    {
        // The list is reloaded every time the object is enabled, but cards are built from it only
        // once, in Start.
        m_pszBulletinInfoList = new List<BulletinInfo>();
        m_pszBulletinInfoList.Clear();
        ReadfromJSON(); // read bulletin info from JSON

        m_bIsBulletinShown = false;
        m_bIsScrollingCompleted = true;
        m_iCurrentBoard = 1;

        m_fDragStartPos = Vector3.zero;
        m_fDragEndPos = Vector3.zero;
        m_fSwipeDistance = 0;

        
    }

    void Start()
    {
        m_ptrBoardPanel = transform.FindChild("Panel/BoardPanel").gameObject;
        m_ptrDotPanel = transform.FindChild("Panel/DotPanel").gameObject;

        EventHandler.AddListener(EEventID.EVENT_SHOW_BULLETIN, ShowBulletin);
        EventHandler.AddListener(EEventID.EVENT_CLOSE_BULLETIN, CloseBulletin);
        EventHandler.AddListener(EEventID.EVENT_NAVIAGTE_FROM_BULLETIN, SceneNavigationFromBulletin);
        EventHandler.AddListener(EEventID.EVENT_SHOW_BULLETIN_COMING_SOON, ShowComingSoon);

        GetBoardsAndDots();
        ArrangeBoardsAndDots();
        SetCurrentDot(m_iCurrentBoard);
        AssignJSONValues();

    }

    // Update is called once per frame
    void Update()
    {
        // The static flag tells other scripts that the bulletin owns input this frame. It drops
        // while any GeneralPopup shows, and Escape closes both panels unless the tutorial has
        // already taken it.
        if (m_bIsBulletinShown && !GeneralPopup.InDisplay)
        {
            BulletinManager.g_BulletinHandled = true;
            if (Input.GetKeyDown(KeyCode.Escape) && !GeneralPopup.InDisplay && !TutorialManager.g_EscHandled)
            {
                CloseBulletin(null);
                CloseComingSoon();
            }

            // Positions are in viewport units (0 to 1 across the screen), so the 0.2 threshold is
            // a fifth of the screen width at any resolution. For example, a press at x 0.7 and a
            // release at 0.4 gives -0.3; start is greater than end, so MoveLeft shows the next
            // card.
            if (Input.GetMouseButtonDown(0))
            {
                m_fDragStartPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
            }

            if (Input.GetMouseButtonUp(0))
            {
                m_fDragEndPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
                m_fSwipeDistance = m_fDragEndPos.x - m_fDragStartPos.x;
            }

            // m_fSwipeDistance is reset only when a move starts. A swipe made during a scroll
            // therefore stays pending and is retried each frame until the scroll ends.
            if (Mathf.Abs(m_fSwipeDistance) >= 0.2f)
            {
                if (m_fDragStartPos.x > m_fDragEndPos.x)
                {
                    MoveLeft();
                }
                else
                {
                    MoveRight();
                }
            }
        }
        else
        {
            BulletinManager.g_BulletinHandled = false;
        }
    }

    void OnDestroy()
    {
        EventHandler.RemoveListener(EEventID.EVENT_SHOW_BULLETIN, ShowBulletin);
        EventHandler.RemoveListener(EEventID.EVENT_CLOSE_BULLETIN, CloseBulletin);
        EventHandler.RemoveListener(EEventID.EVENT_NAVIAGTE_FROM_BULLETIN, SceneNavigationFromBulletin);
        EventHandler.RemoveListener(EEventID.EVENT_SHOW_BULLETIN_COMING_SOON, ShowComingSoon);
    }

    /// <summary>
    /// Advances to the next card. At the last card nothing moves: with 3 cards and m_iCurrentBoard
    /// at 3, the else branch keeps it at 3 and reopens scrolling.
    /// </summary>
    public void MoveLeft()
    {
        if (m_bIsScrollingCompleted)
        {
            m_fSwipeDistance = 0;
            m_bIsScrollingCompleted = false;
            if ((m_iCurrentBoard < m_pszBoardList.Count) && (m_iCurrentBoard >= 1))
            {
                m_iCurrentBoard++;
                StartCoroutine(MoveToDestination(m_iCurrentBoard));
                SetCurrentDot(m_iCurrentBoard);
            }
            else
            {
                m_iCurrentBoard = m_pszBoardList.Count;
                m_bIsScrollingCompleted = true;
            }
        }
    }

    public void MoveRight()
    {
        if (m_bIsScrollingCompleted)
        {
            m_fSwipeDistance = 0;
            m_bIsScrollingCompleted = false;
            if ((m_iCurrentBoard > 1) && (m_iCurrentBoard <= m_pszBoardList.Count))
            {
                m_iCurrentBoard--;
                StartCoroutine(MoveToDestination(m_iCurrentBoard));
                SetCurrentDot(m_iCurrentBoard);
            }
            else
            {
                m_iCurrentBoard = 1;
                m_bIsScrollingCompleted = true;
            }
        }
    }

    /// <summary>
    /// Turns every dot off and then turns on the dot for the 1-based boardNumber; a number outside
    /// 1 to the dot count throws.
    /// </summary>
    private void SetCurrentDot(int boardNumber)
    {
        for (int i = 0; i < m_pszDotList.Count; i++)
        {
            m_pszDotList[i].GetComponent<Image>().sprite = OFFSprite;
        }
        m_pszDotList[boardNumber - 1].GetComponent<Image>().sprite = ONSprite;
    }

    /// <summary>
    /// Jumps straight to card num, but only when no scroll is running. Any open ShowCharmPopUp
    /// clone under the root is destroyed either way.
    /// </summary>
    public void OnClickDot(int num)
    {
        if (m_bIsScrollingCompleted)
        {
            m_bIsScrollingCompleted = false;
            SetCurrentDot(num);
            m_iCurrentBoard = num;
            StartCoroutine(MoveToDestination(num));
        }

        if (transform.root.FindChild("ShowCharmPopUp(Clone)") != null)
        {
            Destroy(transform.root.FindChild("ShowCharmPopUp(Clone)").gameObject);
        }
    }

    /// <summary>
    /// Moves the panel one fixed step per frame until its x reaches -(num-1) times the spacing,
    /// which puts card num at the origin. With the IPad spacing of 2048 and a step of 128, going
    /// from card 1 to card 3 targets -4096 and takes 32 frames.
    /// </summary>
    private IEnumerator MoveToDestination(int num)
    {
        Vector3 destPos = new Vector3(-1 * (num - 1) * m_iBoardDistance,
                                        m_ptrBoardPanel.transform.localPosition.y,
                                        m_ptrBoardPanel.transform.localPosition.z);

        while (m_ptrBoardPanel.transform.localPosition.x < destPos.x)
        {
            Vector3 temp = m_ptrBoardPanel.transform.localPosition;
            temp.x += m_fScrollSpeed;
            m_ptrBoardPanel.transform.localPosition = temp;
            yield return true;
        }
        while (m_ptrBoardPanel.transform.localPosition.x > destPos.x)
        {
            Vector3 temp = m_ptrBoardPanel.transform.localPosition;
            temp.x -= m_fScrollSpeed;
            m_ptrBoardPanel.transform.localPosition = temp;
            yield return true;
        }
        if (m_ptrBoardPanel.transform.localPosition.x == destPos.x)
        {
            m_bIsScrollingCompleted = true;
        }

        Debug.Log("Num : " + num);
        // Arriving at the last card sends the viewed-all analytics event.
        if (m_pszBoardList.Count == num)
        {
            NewUpsightPlugin.FireNewUpsiteEvent("Viewed_All_Boards", "Bulletin_Board", null);
            MyTreasureDataPlugin.FireTreasureDataEvent("Viewed_All_Boards", "Bulletin_Board");
        }
    }

    //Scene Navigation From the Bulletin Board
    private void SceneNavigationFromBulletin(object data)
    {
        // data must box an EActivityType. The HotSpots component on this object then runs its
        // normal click path for that activity.
        GetComponent<HotSpots>().OpenScene = (EActivityType)data;
        GetComponent<HotSpots>().HotSpotClick();
    }

    private void GetBoardsAndDots()
    {
        m_pszBoardList = new List<GameObject>();
        m_pszDotList = new List<GameObject>();

        for (int i = 0; i < m_pszBulletinInfoList.Count; i++)
        {
            // The part of m_sLayout after the first '_' picks the prefab: "layout_2" loads
            // Prefabs/Bulletins/Board2.
            string[] layoutParts = m_pszBulletinInfoList[i].m_sLayout.Split('_');

            GameObject Board = Instantiate(Resources.Load("Prefabs/Bulletins/Board" + layoutParts[1])) as GameObject;
            Board.transform.SetParent(m_ptrBoardPanel.transform, false);
            m_pszBoardList.Add(Board);

            GameObject Dot = Instantiate(Resources.Load("Prefabs/Bulletins/Dot")) as GameObject;
            Dot.transform.SetParent(m_ptrDotPanel.transform, false);
            Dot.name = "Dot" + m_pszBulletinInfoList[i].m_sID;

            // The parsed entry id becomes the board number its dot opens, so ids are expected to
            // run 1..n in list order. The loop-local copy gives each lambda its own value.
            int dotNum = int.Parse(m_pszBulletinInfoList[i].m_sID);
            Dot.GetComponent<Button>().onClick.AddListener(()=> { OnClickDot(dotNum); });
            m_pszDotList.Add(Dot);
        }
    }

    private void ArrangeBoardsAndDots()
    {
        if (Helper.FindTheAspectRatio() == EAspectRatio.IPad)
        {
            m_iBoardDistance = 2048;
        }
        else if (Helper.FindTheAspectRatio() == EAspectRatio.IPhoneRetina ||
                    Helper.FindTheAspectRatio() == EAspectRatio.Android)
        {
            m_iBoardDistance = 2368;
        }
        else if (Helper.FindTheAspectRatio() == EAspectRatio.IPhone4)
        {
            m_iBoardDistance = 2112;
        }
        // Integer division gives an exact step, for example 2368/16 = 148, so scrolls land exactly
        // on card positions.
        m_fScrollSpeed = m_iBoardDistance / 16;

        for (int i = 0; i < m_pszBoardList.Count; i++)
        {
            // Cards sit side by side at x = i times the spacing and 25 units up.
            m_pszBoardList[i].transform.localPosition = new Vector3(i * m_iBoardDistance, 25f, 0f);
        }
    }

    private void ReadfromJSON()
    {
        if (File.Exists(Application.persistentDataPath + "/" + "BulletinInfo" + LocalizationManager.Instance.GetCurrentLanguage() + ".JSON"))
        {
            string json = File.ReadAllText(Application.persistentDataPath + "/" + "BulletinInfo" + LocalizationManager.Instance.GetCurrentLanguage() + ".JSON");
            m_pszBulletinInfoList = BulletinInfo.GetAllBulletinInfoFromServer(json);
        }
        else
        {
            string jsonPath = "Data/Bulletin";
            m_pszBulletinInfoList = BulletinInfo.GetAllBulletinInfoFromLocal(jsonPath);
        }
    }

    private void AssignJSONValues()
    {
        // Cards and entries share indexes. Each card's Start runs after this, so its Info is
        // already set when it fills its labels.
        for (int i = 0; i < m_pszBoardList.Count; i++)
        {
            m_pszBoardList[i].GetComponent<BulletinItem>().Info = m_pszBulletinInfoList[i];
        }
    }

    #region EVENTHANDLERS

    private void DelayBulletin()
    {
        m_bIsBulletinShown = true;
        transform.GetChild(0).gameObject.SetActive(true);
    }

    /// <summary>
    /// data is a boxed bool. True means an automatic popup, shown after a 0.2 s delay and recorded
    /// as "auto"; false means a user open, shown at once as "manual". The charm button stays
    /// disabled until CloseBulletin.
    /// </summary>
    public void ShowBulletin(object data)
	{
		m_ptrCharmButton.enabled = false;
        if ((bool)data)
        {
            Invoke("DelayBulletin", 0.2f);
            PlayerPrefs.SetString("Bulletin_type", "auto"); 

            MyUpsightPlugin.FireUpsightEvent("bulletin_auto_popup",Constant.UPSIGHTUSER,"from_main_menu", "bulletin",0);
            MyTreasureDataPlugin.FireTreasureDataEvent("bulletin_auto_popup", string.Empty,string.Empty,string.Empty);
			
		
        }
        else
        {
            transform.GetChild(0).gameObject.SetActive(true);
            m_bIsBulletinShown = true;
			PlayerPrefs.SetString("Bulletin_type", "manual"); 

			MyUpsightPlugin.FireUpsightEvent("bulletin_user_open",Constant.UPSIGHTUSER,"from_main_menu", "bulletin",0);
            MyTreasureDataPlugin.FireTreasureDataEvent("bulletin_user_open", string.Empty,string.Empty,string.Empty);
        }
    }

    public void ShowComingSoon(object data)
    {
        // Child 1 is the coming-soon panel and child 0 is the board. Setting the shown flag lets
        // Escape close this panel too.
        transform.GetChild(1).gameObject.SetActive(true);
        m_bIsBulletinShown = true;
    }

    public void CloseBulletin(object data)
	{
		m_ptrCharmButton.enabled = true;
        SoundManager.Instance.PlayClip("Sound/Tap", 1f, false);
        transform.GetChild(0).gameObject.SetActive(false);
        m_bIsBulletinShown = false;

        // Closing always rewinds to the first card so the next open starts there; a scroll still
        // running is stopped first, so it cannot move the panel back.
        StopAllCoroutines();
        m_bIsScrollingCompleted = true;
        m_ptrBoardPanel.transform.localPosition = Vector3.zero;

        m_iCurrentBoard = 1;

        m_fDragStartPos = Vector3.zero;
        m_fDragEndPos = Vector3.zero;
        m_fSwipeDistance = 0;

        SetCurrentDot(m_iCurrentBoard);
    }

    public void CloseComingSoon()
    {
        transform.GetChild(1).gameObject.SetActive(false);
        m_bIsBulletinShown = false;
    }
    #endregion
}
