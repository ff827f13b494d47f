/*
 * Drives a dress-up photo screen. The player swipes vertically to roll a stack of curtain
 * backdrops, taps the camera to take a screenshot, and then chooses to continue, change the doll
 * or go back. Update reads a swipe only while HorizontalScroll is on its last shelf. DragDown and
 * Dragup start MoveToDestination, which lerps the curtain strip for 0.4 s and then hides the old
 * curtain. This class's static m_bScrollCompleted and the shared
 * HorizontalScroll.m_bScrollCompleted are cleared together to block swipes, camera taps and the
 * other scroller while a scroll, photo or popup is underway, and the handlers that end one set
 * them back. OnClickCamera, TakeScreenShot, CanClosePreview and DisablePreview run in that order
 * through timed Invoke calls, and DisablePreview opens the reset popup whose buttons lead to the
 * later handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PhotoShoot : MonoBehaviour
{
    /// <summary>
    /// Curtain children of the scroll strip in child order. Curtain n, counted from 1, is at index
    /// n - 1.
    /// </summary>
    private List<GameObject> m_pszCurtainsList;
    public Transform m_ptrDressUpPanel;
    private Avatar mAvatar;

    // Main
    private GameObject ResetPopUp;
    private GameObject m_ptrLogo;
    private GameObject m_ptrCharmsTop;
    private GameObject m_ptrFade; // Camera Flash FX
    private GameObject m_ptrAvatar;
    private GameObject m_ptrScrollingCurtain;
    private GameObject m_ptrFrame;
    private GameObject m_ptrBlackBg;
    private GameObject m_ptrDummyScroll;
    private GameObject ButtonSelection;
    private GameObject loadPanel;  //Global loading panel

    private Image m_ptrFrameLogo;
    private Image m_ptrMirror;
    private Image m_ptrStage;
    private Image m_ptrBgCurtain;

    private Sprite CameraOriginal;

    /// <summary>
    /// These are 1-based indices into m_pszCurtainsList. The previous curtain is hidden when a
    /// scroll ends.
    /// </summary>
    private int m_iCurrentCurtain;
    private int m_iPreviousCurtain;
    private int m_iPhotoID;

    private Transform m_ptrCamera;

    private Vector3 m_DragStartPos;
    private Vector3 m_DragEndPos;
    private float m_fScrollSpeed;
    /// <summary>
    /// Vertical swipe length in viewport units, where 1 is the full screen height. Update acts only
    /// when its size is 0.2 or more.
    /// </summary>
    private float m_fyDeltaPos;
    /// <summary>
    /// Vertical spacing between curtains in local units. Curtain a sits at y = -a * this value, and
    /// the strip moves up by the same amount to show it.
    /// </summary>
    private int m_iTargetDistance;

    private bool m_bCanClosePreview;
    /// <summary>
    /// False from a mouse release until DragDown or Dragup uses the swipe, so one release starts at
    /// most one scroll.
    /// </summary>
    private bool m_bDragCompleted;
    /// <summary>
    /// Static, so every PhotoShoot shares it and other classes can read it. True means no scroll,
    /// photo or popup is blocking input.
    /// </summary>
    public static bool m_bScrollCompleted;
    public static bool IsTutorialCompleted;

    [HideInInspector]
    public bool m_bPhotoCompleted;


    /// <summary>
    /// Changes after each finished curtain scroll. DisablePreview compares it and Avatar.hashInt
    /// with the values stored at the last reward to decide whether a new photo earns charms.
    /// </summary>
    private int curtainHash = 0;
    private long prevCurtainHash = 0;
    private long prevHash = 0;

    private bool isSelectedDollUnlocked;
    private string selectedDollName;

    private string packType;

    public bool ScrollLock { get; set; }

    // Use this for initialization
    void Start()
    {


        // Unity runs OnEnable before Start, so m_ptrScrollingCurtain is already found when the
        // curtain list is built from its children.
        mAvatar = transform.parent.FindChild("Avatar").GetComponent<Avatar>();
        ResetPopUp = transform.root.FindChild("ResetPopUp").gameObject;
        // Seeds the last-rewarded values so that a photo with the starting outfit and curtain
        // earns nothing.
        prevHash = Avatar.hashInt;
        prevCurtainHash = curtainHash;

        m_ptrDummyScroll = m_ptrDressUpPanel.FindChild("HorizontalScroll/Seven-Dummy").gameObject;
        m_pszCurtainsList = new List<GameObject>();
        for (int a = 0; a < m_ptrScrollingCurtain.transform.childCount; a++)
        {
            m_pszCurtainsList.Add(m_ptrScrollingCurtain.transform.GetChild(a).gameObject);
        }
        m_bCanClosePreview = false;

        m_ptrLogo = m_ptrDressUpPanel.FindChild("Logo").gameObject;
        m_ptrCharmsTop = m_ptrDressUpPanel.FindChild("Charms-TopLayer").gameObject;
        m_ptrFade = m_ptrDressUpPanel.FindChild("Fade").gameObject;
        m_ptrAvatar = m_ptrDressUpPanel.FindChild("Avatar").gameObject;
        m_ptrFrame = m_ptrDressUpPanel.FindChild("Frame").gameObject;
        m_ptrBlackBg = transform.FindChild("BlackBg").gameObject;
        ButtonSelection = transform.parent.FindChild("ButtonSelection").gameObject;

        m_ptrFrameLogo = m_ptrDressUpPanel.FindChild("FrameLogo").GetComponent<Image>();
        m_ptrMirror = m_ptrDressUpPanel.FindChild("Mirror").GetComponent<Image>();
        m_ptrStage = m_ptrDressUpPanel.FindChild("Stage").GetComponent<Image>();
        m_ptrBgCurtain = m_ptrDressUpPanel.FindChild("Curtain").GetComponent<Image>();

        m_ptrCamera = transform.FindChild("Camera");
        CameraOriginal = m_ptrCamera.GetComponent<Image>().sprite;

        m_bDragCompleted = true;
        m_bScrollCompleted = true;
        m_DragEndPos = Vector3.zero;
        m_DragStartPos = Vector3.zero;
        m_fyDeltaPos = 0;
        // Scroll speed does not affect motion; MoveToDestination drives the scroll by a fixed
        // 0.4 s lerp.
        m_fScrollSpeed = 105.04f;
        m_iTargetDistance = 2626;

        ResetCurtains();
        // Removed again in OnDestroy. OnPurchaseSuccess reopens the chosen doll after a character
        // pack is bought.
        EventHandler.AddListener(EEventID.EVENT_PURCHASE_SUCCESS, OnPurchaseSuccess);
    }

    void OnDestroy()
    {
        EventHandler.RemoveListener(EEventID.EVENT_PURCHASE_SUCCESS, OnPurchaseSuccess);
    }

    void OnEnable()
    {
        m_ptrScrollingCurtain = transform.FindChild("Curtains/CurtainScroll").gameObject;
        m_ptrScrollingCurtain.transform.localPosition = Vector3.zero;
        m_iCurrentCurtain = 1;
        m_iPreviousCurtain = 1;
        // The curtain list is built in Start. On a later show, curtain 1 is the one shown again,
        // and a scroll that the hide cut short no longer holds the scroll flags and the camera.
        if (m_pszCurtainsList != null)
        {
            ResetCurtains();
            m_bScrollCompleted = true;
            HorizontalScroll.m_bScrollCompleted = true;
            ActivateCamera(m_bScrollCompleted);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Swipes count only while the horizontal scroller shows its last shelf.
        if (HorizontalScroll.m_iCurrentShelf == HorizontalScroll.m_iTotalShelves)
        {
            if (Input.GetMouseButtonDown(0))
            {
                m_DragStartPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
            }

            if (Input.GetMouseButtonUp(0))
            {
                m_DragEndPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
                // Viewport y grows upward, so the result is positive when the finger moves down
                // the screen, which leads to DragDown.
                m_fyDeltaPos = m_DragStartPos.y - m_DragEndPos.y;
                m_bDragCompleted = false;
            }

            // m_fyDeltaPos keeps its value after a scroll, but m_bDragCompleted is then true,
            // which stops DragDown and Dragup from acting again until the next release.
            if (Mathf.Abs(m_fyDeltaPos) >= 0.2f && !ScrollLock)
            {
                if (transform.root.FindChild("ExitPopUp(Clone)") != null) return;

                if (m_DragStartPos.y > m_DragEndPos.y)
                {
                    DragDown();
                }
                else if (m_DragStartPos.y < m_DragEndPos.y)
                {
                    Dragup();
                }
            }
        }
    }

    private void DragDown()
    {       
        if (!m_bDragCompleted && m_bScrollCompleted)
        {
            m_bScrollCompleted = false;
            HorizontalScroll.m_bScrollCompleted = false;
            ActivateCamera(m_bScrollCompleted);
            // Moving down goes back one curtain. At curtain 1 the else branch lifts the lock at
            // once and keeps the index at 1.
            if (m_iCurrentCurtain > 1 && m_iCurrentCurtain <= m_pszCurtainsList.Count)
            {
                m_iPreviousCurtain = m_iCurrentCurtain;
                m_iCurrentCurtain--;
                m_pszCurtainsList[m_iCurrentCurtain - 1].SetActive(true);
                StartCoroutine(MoveToDestination(m_iCurrentCurtain));
            }
            else
            {
                m_bScrollCompleted = true;
                HorizontalScroll.m_bScrollCompleted = true;
                ActivateCamera(m_bScrollCompleted);
                m_iCurrentCurtain = 1;
            }
            m_bDragCompleted = true;
        }
    }

    private void Dragup()
    {       
        if (!m_bDragCompleted && m_bScrollCompleted)
        {
            m_bScrollCompleted = false;
            HorizontalScroll.m_bScrollCompleted = false;
            ActivateCamera(m_bScrollCompleted);
            // With four curtains, starting from curtain 2: current becomes 3, curtain 3 is shown,
            // and the strip scrolls to y = 2 * m_iTargetDistance. At curtain 4 nothing moves.
            if (m_iCurrentCurtain >= 1 && m_iCurrentCurtain < m_pszCurtainsList.Count)
            {
                m_iPreviousCurtain = m_iCurrentCurtain;
                m_iCurrentCurtain++;
                m_pszCurtainsList[m_iCurrentCurtain - 1].SetActive(true);
                StartCoroutine(MoveToDestination(m_iCurrentCurtain));
            }
            else
            {
                m_bScrollCompleted = true;
                HorizontalScroll.m_bScrollCompleted = true;
                ActivateCamera(m_bScrollCompleted);
                m_iCurrentCurtain = m_pszCurtainsList.Count;
            }
            m_bDragCompleted = true;
        }   
    }

    private IEnumerator MoveToDestination(int num)
    {
        // The target y is (num - 1) * m_iTargetDistance, the opposite of the offset ResetCurtains
        // gives that curtain, so the curtain lands at the strip's origin.
        Vector3 destPos = new Vector3(m_ptrScrollingCurtain.transform.localPosition.x, (num - 1) * m_iTargetDistance, m_ptrScrollingCurtain.transform.localPosition.z);
        Vector3 startPos = m_ptrScrollingCurtain.transform.localPosition;

        float time = 0.0f;
        float totalTime = 0.4f;

        while (time < totalTime)
        {
            time += Time.deltaTime;
            // On the last frame, time can pass totalTime and push the factor above 1. Vector3.Lerp
            // clamps it, so the strip ends exactly on destPos.
            Vector3 tempPos = Vector3.Lerp(startPos, new Vector3(startPos.x, destPos.y, startPos.z), time / totalTime);
            m_ptrScrollingCurtain.transform.localPosition = tempPos;
            yield return true;
        }
        // The old curtain is hidden only after arrival, so both curtains are visible during the
        // move.
        m_pszCurtainsList[m_iPreviousCurtain - 1].SetActive(false);
        m_bScrollCompleted = true;
        HorizontalScroll.m_bScrollCompleted = true;
        ActivateCamera(m_bScrollCompleted);
 
        // Seeding with the curtain index means the amount added depends only on which curtain was
        // reached.
        System.Random rnd = new System.Random(m_iCurrentCurtain);
        curtainHash += rnd.Next();
    }

    public void ResetCurtains()
    {
        // Puts the strip back at curtain 1 and restacks the curtains downward, hiding all but the
        // first. It needs the list that Start builds.
        m_ptrScrollingCurtain.transform.localPosition = Vector3.zero;
        m_iCurrentCurtain = 1;
        for (int a = 0; a < m_pszCurtainsList.Count; a++)
        {
            m_pszCurtainsList[a].transform.localPosition = new Vector3(0, a * -1 * m_iTargetDistance, 0);
            m_pszCurtainsList[a].SetActive(false);
        }
        m_pszCurtainsList[m_iCurrentCurtain - 1].SetActive(true);
    }

    /// <summary>
    /// true shows the dress-up scene. false switches to the photo-frame look with the frame, frame
    /// logo and black background, and hides the stage, mirror, camera, logo, charms, curtain and
    /// selection buttons. The flash object is turned off in both cases.
    /// </summary>
    private void ViewObjects(bool isVisible)
    {
        m_ptrStage.enabled = isVisible;
        m_ptrMirror.enabled = isVisible;
        m_ptrCamera.GetComponent<Image>().enabled = isVisible;

        m_ptrFrame.GetComponent<Image>().enabled = !isVisible;
        m_ptrFrameLogo.enabled = !isVisible;

        m_ptrLogo.SetActive(isVisible);
        m_ptrCharmsTop.SetActive(isVisible);
        m_ptrBgCurtain.enabled = isVisible;
        m_ptrBlackBg.GetComponent<Image>().enabled = !isVisible;
        m_ptrFade.SetActive(false);

        ButtonSelection.SetActive(isVisible);
    }

    private void ActivateCamera(bool state)
    {            
        m_ptrCamera.GetComponent<Button>().interactable = state;
    }

    public void ResetCamera()
    {
        // Acts only while the camera's animator is running, as after RollingTutorial, and returns
        // the scale, sprite and first child to their idle state.
        if (m_ptrCamera.GetComponent<Animator>().isActiveAndEnabled)
        {
            m_ptrCamera.GetComponent<Animator>().enabled = false;
            m_ptrCamera.localScale = Vector3.one;
            m_ptrCamera.GetComponent<Image>().sprite = CameraOriginal;
            m_ptrCamera.GetChild(0).gameObject.SetActive(false);
        }
    }

    public void OnClickCamera()
    {
        // The shared flag also stops a second tap while a scroll, the preview or a popup is up.
        if (m_bScrollCompleted)
        {
            m_bScrollCompleted = false;
            if (!m_bPhotoCompleted)
            {
                ResetCamera();

                MyUpsightPlugin.FireUpsightEvent("take_picture", Constant.UPSIGHTUSER, "dress_up", string.Empty, 0);
                NewUpsightPlugin.FireNewUpsiteEvent("Photos_Taken", "mirror_mirror", null);
                MyTreasureDataPlugin.FireTreasureDataEvent("Photos_Taken", "mirror_mirror");

                // Shrinks the avatar and curtains and shifts them 25 units left for the photo
                // frame. DisablePreview undoes each of these changes.
                m_ptrAvatar.transform.localScale = new Vector3(0.87f, 0.87f, 0.87f);
                m_ptrScrollingCurtain.transform.parent.localScale = new Vector3(0.99f, 0.98f, 0.97f);
                m_ptrScrollingCurtain.transform.localPosition = new Vector3(-25, m_ptrScrollingCurtain.transform.localPosition.y, 0);
                transform.FindChild("GameObject").localPosition = new Vector3(-25, 0, 0);

                ViewObjects(false);
                HorizontalScroll.m_bScrollCompleted = false;
                m_bScrollCompleted = false;
                m_ptrFade.SetActive(true);
                SoundManager.Instance.PlayClip("Sound/SFX/Mirror Mirror/camera flash", 1, false);
                // The screenshot waits 0.65 s for the flash. The preview can be closed only from
                // 1.1 s on, after the capture has started.
                Invoke("TakeScreenShot", 0.65f);
                Invoke("CanClosePreview", 1.1f);
            }
        }
    }

    private void CanClosePreview()
    {
        m_bCanClosePreview = true;
    }

    public void DisablePreview()
    {
        if (m_bCanClosePreview)
        {
            m_ptrCamera.GetComponent<Button>().interactable = true;
            m_bCanClosePreview = false;
            m_ptrAvatar.transform.localScale = Vector3.one;
            m_ptrScrollingCurtain.transform.parent.localScale = Vector3.one;
            m_ptrScrollingCurtain.transform.localPosition = new Vector3(0, m_ptrScrollingCurtain.transform.localPosition.y, 0);
            transform.FindChild("GameObject").localPosition = Vector3.zero;

            ViewObjects(true);

            // Charms are granted only if the outfit hash or the curtain hash changed since the
            // last rewarded photo, so repeating the same shot earns nothing.
            if (Avatar.hashInt != prevHash || curtainHash != prevCurtainHash)
            {
                GameEconomyManager.Instance.AddCharms(3, Application.loadedLevelName, Application.loadedLevelName + "_photo_capture");
                prevHash = Avatar.hashInt;
                prevCurtainHash = curtainHash;
            }
            ShowResetPopUp();

        }
    }

    private void TakeScreenShot()
    {
        // PhotoID counts saved photos across sessions. Each capture writes ScreenShot<n>.png under
        // persistentDataPath with the next n, for example ScreenShot1.png when no count is stored
        // yet.
        if (!PlayerPrefs.HasKey("PhotoID"))
        {
            PlayerPrefs.SetInt("PhotoID", 0);
            PlayerPrefs.Save();
        }
        m_iPhotoID = PlayerPrefs.GetInt("PhotoID", 0);
        m_iPhotoID++;
        GetComponent<ScreenCapture>().SaveScreenshot(CaptureMethod.ReadPixels_Asynch, Application.persistentDataPath + "/ScreenShot" + m_iPhotoID + ".png", "Mirror");
        PlayerPrefs.SetInt("PhotoID", m_iPhotoID);
        PlayerPrefs.Save();
    }

    public void ShowResetPopUp()
    {
        ResetPopUp.SetActive(true);
        InitCharacters();
        // Input stays locked while the popup is open. OnClickContinue and
        // OpenCharacterSelectionYes set both flags back.
        HorizontalScroll.m_bScrollCompleted = false;
        m_bScrollCompleted = false;
        m_bPhotoCompleted = true;
    }
    
    public void OnClickCharacterSelection()
    {
        GameObject generalPopup = Instantiate(Resources.Load("Prefabs/GeneralPopUp")) as GameObject;
        generalPopup.transform.SetParent(transform.root, false);
        generalPopup.GetComponent<GeneralPopup>().ShowYesNo("Do you want to change the character?", OpenCharacterSelectionYes, OpenCharacterSelectionNo);
        // Locks input until the yes or no handler runs.
        HorizontalScroll.m_bScrollCompleted = false;
        m_bScrollCompleted = false;
    }
    
    public void OpenCharacterSelectionYes()
    {
        HorizontalScroll.m_bScrollCompleted = true;
        m_bScrollCompleted = true;
        m_bPhotoCompleted = false;
        ResetPopUp.SetActive(false);
        // Saves the current outfit before the curtains reset and the selection screen opens.
        transform.parent.FindChild("Avatar").GetComponent<Avatar>().SaveAvatarFashion();
        ResetCurtains();
        EventHandler.TriggerEvent(EEventID.EVENT_CHARACTER_CHANGED, null);
        transform.root.GetComponent<MirrorButtonAction>().OpenSelectionScreen(true);
        EventHandler.TriggerEvent(EEventID.EVENT_RESET_DOLLS, null);
    }
    
    public void OpenCharacterSelectionNo()
    {
        HorizontalScroll.m_bScrollCompleted = true;
        m_bScrollCompleted = true;
    }
    
    public void RollingTutorial()
    {
        // Tutorial scroll: resets to curtain 1, scrolls to curtain 2 and starts the camera
        // animation, which ResetCamera later stops.
        ResetCurtains();
        m_iCurrentCurtain = 1;
        m_iPreviousCurtain = m_iCurrentCurtain;
        m_iCurrentCurtain++;
        m_pszCurtainsList[m_iCurrentCurtain - 1].SetActive(true);
        StartCoroutine(MoveToDestination(m_iCurrentCurtain));
        m_ptrCamera.GetComponent<Animator>().enabled = true;
    }

    public void OnClickContinue()
    {
        SoundManager.Instance.PlayClip("Sound/Tap", 1);
        HorizontalScroll.m_bScrollCompleted = true;
        m_bScrollCompleted = true;
        m_bPhotoCompleted = false;
        ResetPopUp.SetActive(false);
    }

    public void OnClickB2S()
    {
        SoundManager.Instance.PlayClip("Sound/Tap", 1);
        mAvatar.SaveAvatarFashion();
        HotSpots.ActivityType = EActivityType.None;
        HorizontalScroll.m_bScrollCompleted = true;
        m_bScrollCompleted = true;


        // loadPanel stays set once it is created, so repeated taps spawn only one page-turn
        // transition.
        if (loadPanel == null)
        {
            loadPanel = Instantiate(Resources.Load("Prefabs/PageTurn Reverse")) as GameObject;
            loadPanel.GetComponent<PageLoad>().PlayReverseNew();

            GameObject pageOverlay = Instantiate(Resources.Load("Prefabs/PageOverlay")) as GameObject;
            pageOverlay.transform.SetParent(transform.root, false);
        }
    }

    private void InitCharacters()
    {
        Transform dollNameList = ResetPopUp.transform.FindChild("Bg/LockedCharacters");
        // Each child of LockedCharacters is named after a doll, and its Lock child is shown while
        // that doll is locked.
        for (int a = 0; a < dollNameList.childCount; a++)
        {
            if (IsDollUnlocked(dollNameList.GetChild(a).name))
            {
                dollNameList.GetChild(a).FindChild("Lock").gameObject.SetActive(false);
            }
            else
            {
                dollNameList.GetChild(a).FindChild("Lock").gameObject.SetActive(true);
            }
        }
    }

    public void OnClickCharacter(string DollName)
    {
        SoundManager.Instance.PlayClip("Sound/Tap", 1);
        selectedDollName = DollName;
        if (IsDollUnlocked(DollName))
        {
            ResetPopUp.SetActive(false);
            transform.localPosition = new Vector3(2360, 0, 0);
            m_bScrollCompleted = true;
            m_bPhotoCompleted = false;
            // The outgoing doll's outfit is saved only when switching to a different doll.
            if (mAvatar.m_sCurrentCharacter != DollName)
            {
                mAvatar.SaveAvatarFashion();
            }
            mAvatar.ResetCharacter(DollName);
            mAvatar.CustomiseDoll(DollName);
            mAvatar.EnableDefaultDress(DollName);
            mAvatar.EnableDefaultHair(DollName);
            MyTreasureDataPlugin.FireTreasureDataEvent("clicked_doll", "mirror_mirror", DollName);
            ResetCurtains();
           
            transform.parent.FindChild("HorizontalScroll").GetComponent<HorizontalScroll>().OnClickShowSelection();
            EventHandler.TriggerEvent(EEventID.EVENT_CHARACTER_CHANGED, null);
        }
        else
        {
            GameObject generalPopup = Instantiate(Resources.Load("Prefabs/GeneralPopUp")) as GameObject;
            generalPopup.transform.SetParent(transform.root, false);
            generalPopup.transform.localPosition = Vector3.zero;
            // packType picks the store pack for the locked doll. ReDirectToStore passes it on
            // through PersistantInfo.IapType.
            if (DollName == "CEDAR" || DollName == "MADDIE" || DollName == "BRIAR")
            {
                packType = "Characters";
            }
            else if (DollName == "CERSIE" || DollName == "BLONDIE" || DollName == "CUPID")
            {
                packType = "MoreCharacter";
            }
            generalPopup.GetComponent<GeneralPopup>().ShowYesNo(LocalizationManager.Instance.GetText("go_store"), ReDirectToStore, null);
        }
    }

    void ReDirectToStore()
    {
        mAvatar.SaveAvatarFashion();
        HotSpots.ActivityType = EActivityType.EStore;

        if (loadPanel == null)
        {
            PersistantInfo.IapType = packType;

            loadPanel = Instantiate(Resources.Load("Prefabs/PageTurn Reverse")) as GameObject;
            loadPanel.GetComponent<PageLoad>().PlayReverseNew();

            GameObject pageOverlay = Instantiate(Resources.Load("Prefabs/PageOverlay")) as GameObject;
            pageOverlay.transform.SetParent(transform.root, false);
        }
    }

    bool IsDollUnlocked(string dollName)
    {
        // Scans the whole list, and the last entry with a matching name decides the result. The
        // answer is also kept in isSelectedDollUnlocked.
        for (int i = 0; i < DollDataCollection.m_pszData.Count; i++)
        {
            if (DollDataCollection.m_pszData[i].DollName == dollName)
            {
                if (DollDataCollection.m_pszData[i].IsLocked)
                {
                    isSelectedDollUnlocked = false;
                }
                else
                {
                    isSelectedDollUnlocked = true;
                }
            }
        }
        return isSelectedDollUnlocked;
    }

    public void OnPurchaseSuccess(object data)
    {
        // A purchase of either character pack retries the doll chosen before the store visit,
        // since that doll may now be unlocked.
        if ((string)data == "character" || (string)data == "character2")
        {
            ResetPopUp.SetActive(false);
            OnClickCharacter(selectedDollName);

        }
        ResetCurtains();
    }
}
