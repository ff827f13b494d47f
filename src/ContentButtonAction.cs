/*
 * Builds sticker strips for two categories from data loaded at wake-up, shows only the items whose
 * names contain the current scene name, and pages a strip five items at a time through arrow taps
 * or horizontal swipes. Awake sorts the loaded records by element type and clones one item per
 * record under each category's Mask/Content. Start and both event handlers reset the strip to its
 * first page and recount the visible items. m_iCurrentElement marks the end of the visible page
 * and decides arrow visibility and whether another page exists, while a static flag blocks new
 * slides until the 0.25 second animation coroutine ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class ContentButtonAction : MonoBehaviour 
{
    public GameObject ContentItem;
    public Transform m_ptrItems;
    public Transform m_ptrCharacters;

    private Transform m_ptrCurrentCategory;

    /// <summary>
    /// Horizontal spacing per item; one page slide moves five of these, which is 1250 units.
    /// </summary>
    private int m_iTargetDistance;
    /// <summary>
    /// Count of items up to the end of the current page: 5 on the first page, 10 on the second, and
    /// so on.
    /// </summary>
    private int m_iCurrentElement;
    /// <summary>
    /// Number of active children in the current category's content, recomputed by DisableContent.
    /// </summary>
    private int m_iChildCount;

    private Vector3 m_fDragStartPos;
    private Vector3 m_fDragEndPos;
    /// <summary>
    /// Viewport-space x distance of the last qualifying swipe; it stays set until a slide coroutine
    /// zeroes it, so Update sees it on every frame in between.
    /// </summary>
    private float m_fXDeltaPos;
    private float m_fScrollSpeed;

    /// <summary>
    /// Static, so its value is shared by every instance; false while a slide animation runs.
    /// </summary>
    public static bool m_bIsMoveCompleted;
    public static bool g_bIsPurchaseDone;
    /// <summary>
    /// Set once a swipe has been acted on or refused, so the lingering delta can't trigger another
    /// page each frame; cleared on the next qualifying release.
    /// </summary>
    private bool m_bIsDragCompleted;
    /// <summary>
    /// True between press and release, so the start position is recorded only once per press.
    /// </summary>
    private bool m_bIsSwiping;

    private Image m_ptrLeftArrow;
    private Image m_ptrRightArrow;

    private MakeSceneDataCollection m_Collection;
    private List<MakeSceneData> m_pszImageData;
    private List<MakeSceneData> m_pszCharacterData;
    private List<MakeSceneData> m_pszSFXData;
    private string m_sCurrentScene;

    void Awake()
    {
        m_Collection = new MakeSceneDataCollection();
        m_Collection.LoadFromFile(Application.persistentDataPath + "/MakeSceneData.JSON");

        m_pszImageData = new List<MakeSceneData>();
        m_pszCharacterData = new List<MakeSceneData>();
        m_pszSFXData = new List<MakeSceneData>();

        // Records of any other element type go into neither list and get no clone.
        for (int i = 0; i < MakeSceneDataCollection.m_pszData.Count; i++)
        {
            if (MakeSceneDataCollection.m_pszData[i].EElementTypes == ElementTypes.IMAGE)
                m_pszImageData.Add(MakeSceneDataCollection.m_pszData[i]);
            else if (MakeSceneDataCollection.m_pszData[i].EElementTypes == ElementTypes.CHARACTER)
                m_pszCharacterData.Add(MakeSceneDataCollection.m_pszData[i]);
        }

        // The first child's name under the picture content gives the starting scene; scene-info
        // events replace it later.
        m_sCurrentScene = this.transform.parent.FindChild("PicturePanel/PictureMask/Content").GetChild(0).name;

        m_iTargetDistance = 250;

        // Clones are created here in Awake, so they exist before Start filters them by scene.
        CreateContent();

    }

    void Start ()
    {
        SoundManager.Instance.PlayMusic("Sound/Make a Scene - Background Music", .7f, true);
        
        // Initialise state
        m_ptrCurrentCategory = m_ptrItems;
        // First page: five items in view with the content at x = -600.
        m_iCurrentElement = 5;
        m_ptrCurrentCategory.FindChild("Mask/Content").localPosition = new Vector3(-600, 0, 0);
        // DisableContent must run before EnableArrows because the arrow state depends on the
        // m_iChildCount it recomputes.
        DisableContent();
        EnableArrows();

        m_fScrollSpeed = 50.0f;
        m_bIsMoveCompleted = true;
        m_bIsDragCompleted = false;
        m_bIsSwiping = false;

        EventHandler.AddListener(EEventID.EVENT_STICKER_CLICK, CurrentStickerInfo);
        EventHandler.AddListener(EEventID.EVENT_SCENE_INFO, CurrentSceneInfo);
    }

    void OnDestroy()
    {
        EventHandler.RemoveListener(EEventID.EVENT_STICKER_CLICK, CurrentStickerInfo);
        EventHandler.RemoveListener(EEventID.EVENT_SCENE_INFO, CurrentSceneInfo);
    }

    private void CreateContent()
    {
        for (int h = 0; h < m_pszImageData.Count; h++)
        {
            GameObject clone = GameObject.Instantiate(ContentItem);
            clone.GetComponent<ElementItem>().Data = m_pszImageData[h];
            // DisableContent relies on this SceneName_Name form containing the scene name to
            // decide visibility.
            clone.name = m_pszImageData[h].SceneName + "_" + m_pszImageData[h].Name;
            clone.transform.SetParent(m_ptrItems.FindChild("Mask/Content"), false);
        }

        for (int i = 0; i < m_pszCharacterData.Count; i++)
        {
            GameObject clone = GameObject.Instantiate(ContentItem);
            clone.GetComponent<ElementItem>().Data = m_pszCharacterData[i];
            clone.name = m_pszCharacterData[i].SceneName + "_" + m_pszCharacterData[i].Name;
            clone.transform.SetParent(m_ptrCharacters.FindChild("Mask/Content"), false);
        }
    }

    /// <summary>
    /// Handle scene info signal
    /// </summary>
    /// <param name="data">Scene name as a string</param>
    private void CurrentSceneInfo(object data)
    {
        string sceneName = data as string;
        m_sCurrentScene = sceneName;

        // Reset position to center
        m_iCurrentElement = 5;
        m_ptrCurrentCategory.FindChild("Mask/Content").localPosition = new Vector3(-600, 0, 0);

        // Update
        DisableContent();
        EnableArrows();

        // In these scenes the camera needs the upgrade purchase
        Button cameraButton = transform.parent.FindChild("Camera").GetComponent<Button>();
        // For these three scenes the camera button works only when bit 32 of the stored purchase
        // mask is set.
        if (sceneName == "SUGAR" || sceneName == "COOKIE" || sceneName == "FAIREST")
        {
            cameraButton.enabled = (SecurePlayerPrefs.GetInt("PurchaseMask", Constant.PLAYERPREFPASSWORD) & 32) == 32;
        }
        else
        {
            cameraButton.enabled = true;
        }
    }

    /// <summary>
    /// Handle current category event call
    /// </summary>
    /// <param name="data">Category name as a string</param>
    private void CurrentStickerInfo(object data)
    {
        string category = data as string;
        
        // Any other value, including null from non-string data, keeps the current category but
        // still resets its page.
        switch (category)
        {
            case "ITEMS":
                m_ptrCurrentCategory = m_ptrItems;
                break;
            case "CHARACTERS":
                m_ptrCurrentCategory = m_ptrCharacters;
                break;
        }

        // Reset position to center
        m_iCurrentElement = 5;
        m_ptrCurrentCategory.FindChild("Mask/Content").localPosition = new Vector3(-600, 0, 0);

        DisableContent();
        EnableArrows();

    }

    void DisableContent()
    {
        Transform t = m_ptrCurrentCategory.FindChild("Mask/Content");
        for (int i = 0; i < t.childCount; i++)
        {
            string objName = t.GetChild(i).name;

            // Contains matches the scene name anywhere in the child's name.
            if (objName.Contains(m_sCurrentScene))
            {
                t.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                t.GetChild(i).gameObject.SetActive(false);
            }
        }
        // Set number of child to count arrow touch
            m_iChildCount = 0;
        // activeInHierarchy also needs every parent active, so the count is zero if the category
        // panel is hidden.
        for (int i = 0; i < t.childCount; i++)
        {
            if (t.GetChild(i).gameObject.activeInHierarchy == true)
            {
                m_iChildCount++;
            }
        }
    }

    void EnableArrows()
    {
        m_ptrLeftArrow = m_ptrCurrentCategory.FindChild("Arrow-BottomLeft").GetComponent<Image>();
        m_ptrRightArrow = m_ptrCurrentCategory.FindChild("Arrow-BottomRight").GetComponent<Image>();
        // Example with 12 active items: at 5 only the right arrow shows, at 10 both show, at 15
        // only the left shows; with 5 or fewer items neither shows.
        if (m_iChildCount>5)
        {
            if (m_iCurrentElement == 5)
            {
                m_ptrLeftArrow.enabled = false;
                m_ptrRightArrow.enabled = true;
            }
            else if (m_iCurrentElement >= m_iChildCount)
            {
                m_ptrLeftArrow.enabled = true;
                m_ptrRightArrow.enabled = false;
            }
            else
            {
                m_ptrLeftArrow.enabled = true;
                m_ptrRightArrow.enabled = true;
            }
        }
        else if (m_iChildCount <= 5)
        {
            m_ptrLeftArrow.enabled = false;
            m_ptrRightArrow.enabled = false;
        }
    }

    void Update()
    {
        // Swipes are ignored while the purchase dialogue is open or the Confirmation panel is
        // active.
        if (MakeScenePurchaseDialogue.g_bMASPurchaseOpen == false && transform.parent.FindChild("Confirmation").gameObject.activeInHierarchy == false)
        {
            if (Input.GetMouseButton(0) && m_bIsSwiping == false)
            {
                m_bIsSwiping = true;
                m_fDragStartPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
            }

            if (Input.GetMouseButtonUp(0) && m_bIsSwiping == true)
            {
                m_bIsSwiping = false;
                m_fDragEndPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);

                // Only presses that start in the bottom 24% of the viewport produce a swipe; other
                // releases leave the previous delta unchanged.
                if (m_fDragStartPos.y < 0.24f)
                {
                    m_fXDeltaPos = m_fDragStartPos.x - m_fDragEndPos.x;
                    m_bIsDragCompleted = false;
                }
            }

            // The threshold is 2% of viewport width; a finger moving left (start x greater)
            // advances to the next page.
            if (Mathf.Abs(m_fXDeltaPos) >= 0.02f)
            {
                if (m_fDragStartPos.x > m_fDragEndPos.x && !m_bIsDragCompleted
                    && transform.root.FindChild("ExitPopUp(Clone)") == null)
                {
                    OnClickRightArrow();
                }

                else if (m_fDragStartPos.x < m_fDragEndPos.x && !m_bIsDragCompleted
                    && transform.root.FindChild("ExitPopUp(Clone)") == null)
                {
                    OnClickLeftArrow();
                }
            }
        }
    }

    public void OnClickRightArrow()
    {
        // Input is ignored entirely while another slide is running.
        if (m_bIsMoveCompleted)
        {
            m_bIsMoveCompleted = false;
            // Advances only when items remain past the current page end; with 12 items, 5 and 10
            // pass and 15 does not.
            if (m_iCurrentElement <= (m_iChildCount - 1))
            {
                SoundManager.Instance.PlayClip("Sound/MAS_SFX/swipe objects", 1f, false);

                m_ptrLeftArrow.enabled = true;
                m_ptrRightArrow.enabled = true;
                // The coroutine's target comes from the content's current position, so
                // incrementing the counter afterwards doesn't affect it.
                StartCoroutine(RightArrowClick(m_ptrCurrentCategory.FindChild("Mask/Content")));
                m_iCurrentElement += 5;
                EnableArrows();
            }
            else
            {
                // When nothing moves, the flag is restored at once so later input isn't blocked.
                m_bIsMoveCompleted = true;
            }
            m_bIsDragCompleted = true;
        }
    }

    public void OnClickLeftArrow()
    {
        if (m_bIsMoveCompleted)
        {
            m_bIsMoveCompleted = false;
            // The first page (5) can't move further left.
            if (m_iCurrentElement > 5)
            {
                SoundManager.Instance.PlayClip("Sound/MAS_SFX/swipe objects", 1f, false);

                m_ptrLeftArrow.enabled = true;
                m_ptrRightArrow.enabled = true;
                StartCoroutine(LeftArrowClick(m_ptrCurrentCategory.FindChild("Mask/Content")));
                m_iCurrentElement -= 5;
                EnableArrows();
            }
            else
            {
                m_bIsMoveCompleted = true;
            }
            m_bIsDragCompleted = true;
        }
    }

    private IEnumerator RightArrowClick(Transform content)
    {
        float time = 0f;
        float totalTime = 0.25f;
        Vector3 startPos = content.localPosition;
        // Target lies 1250 units left of the start, e.g. from -600 to -1850.
        Vector3 targetPos = new Vector3(content.localPosition.x - (m_iTargetDistance * 5), content.localPosition.y, content.localPosition.z);

        while (time < totalTime)
        {
            time += Time.deltaTime;
            // Lerp clamps its fraction at 1, so the final frame lands exactly on the target even
            // when time passes 0.25.
            Vector3 tempPos = Vector3.Lerp(startPos, targetPos, time / totalTime);
            content.localPosition = tempPos;
            yield return true;
        }
        // Clearing the delta ends the swipe, so Update stops asking for further pages.
        m_fXDeltaPos = 0f;

        m_bIsMoveCompleted = true;
    }

    private IEnumerator LeftArrowClick(Transform _object)
    {
        float time = 0.0f;
        float totalTime = 0.25f;
        Vector3 startPos = _object.localPosition;
        // Mirrors the right slide: 1250 units to the right of the start.
        Vector3 targetPos = new Vector3(_object.localPosition.x + (m_iTargetDistance * 5), _object.localPosition.y, _object.localPosition.z);

        while (time < totalTime)
        {
            time += Time.deltaTime;
            Vector3 tempPos = Vector3.Lerp(startPos, targetPos, time / totalTime);
            _object.localPosition = tempPos;
            yield return true;
        }
        m_fXDeltaPos = 0f;

        m_bIsMoveCompleted = true;
    }
}
