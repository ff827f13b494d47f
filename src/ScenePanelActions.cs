/*
 * Runs a horizontally paged strip of scene pictures and the items a user places on top of them.
 * Awake lays the pictures out 1500 units apart and subscribes to item-click, purchase and tutorial
 * events; each item click instantiates a draggable element under UserContent. Update turns a mouse
 * press and release into a swipe, and MoveLeft or MoveRight either moves at once or first asks for
 * confirmation when placed items would be lost. LeftYes and RightYes change the picture index,
 * announce the new scene, switch the sticker tab, clear the placed items and start a coroutine
 * that slides Content. The static m_bIsMoveCompleted flag, mirrored in ContentButtonAction, gates
 * every move until the slide or the tutorial ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class ScenePanelActions : MonoBehaviour
{

    #region Public Variables
    /// <summary>
    /// Template cloned when no prefab exists for a clicked item; its clones are asked for Image,
    /// LongPressEventTrigger and PlacableObject components.
    /// </summary>
    public GameObject SceneItem;                                    //!<Reference to the scene items
    /// <summary>
    /// Cloned and renamed "Delete" for item prefabs that lack such a child; it must carry a Button.
    /// </summary>
    public GameObject DeleteButton;                                 //!<Reference to the Delete button
    #endregion Public Variables

    #region Private Variables
    private GameObject m_ptrConfirmationPopUp;                      //!<Reference to the confirmation pop up
    /// <summary>
    /// Filled in Content's child order, so a list index equals m_iCurrentPicture.
    /// </summary>
    private List<Transform> m_pszPictures;                          //!<List containing all the pictures in the scene panel
    private Transform m_ptrContent;                                 //!<Reference to the content object in the scene panel
    /// <summary>
    /// Parent of every placed item; RemoveItems empties it on each page change.
    /// </summary>
    private Transform m_ptrUserContent;                             //!<Variable to hold the user content that is arranged in the scene
    private Dictionary<int, Vector3> mTouchInfo = new Dictionary<int, Vector3>();    //!< Pressed location info for touch pinch computation
    /// <summary>
    /// Both the spacing used by ArrangePictures and the distance each slide travels, so picture i
    /// is centred when Content sits at x = -1500 * i.
    /// </summary>
    private int m_iTargetDistance;                                  //!<Target distance for panel movement
    /// <summary>
    /// Zero-based index into m_pszPictures.
    /// </summary>
    private int m_iCurrentPicture;                                  //!<Current picture the user is on
    public static string g_bCurrentSceneName;                       //!<Currently active scene
    public static Vector3 m_fDragStartPos;                          //!<Variable to hold the start pos of mouseocordinate
    public static Vector3 m_fDragEndPos;                            //!<Variable to hold the last mouse position
    /// <summary>
    /// Start x minus end x in viewport units, so it is positive for a leftward swipe; for example,
    /// 0.6 - 0.4 = 0.2.
    /// </summary>
    public static float m_fXDeltaPos;                               //!<Stores the delta position for both mouse and touchscreen
    private float m_fScrollSpeed;                                   //!<Movement speed of the panel
    /// <summary>
    /// Non-null once the store transition has been created, which stops RedirectToStore from
    /// creating a second one.
    /// </summary>
    private GameObject loadPanel;
   
    /// <summary>
    /// Set true once a swipe's move has been handled, so Update does not act on the same delta
    /// again; reset to false on each qualifying release.
    /// </summary>
    private bool m_bIsDragCompleted;
    /// <summary>
    /// Static and shared; false while a slide runs or the tutorial holds the panel, and checked by
    /// MoveLeft, MoveRight, LeftYes and RightYes.
    /// </summary>
    public static bool m_bIsMoveCompleted { get; set; }             //!<Checks if the panel movement is completed or not
    private bool m_bIsSwipeStarted;                                 //!<check if swipe has started
    private GameObject m_ptrLeftArrow;                              //!<Left arrow
    private GameObject m_ptrRightArrow;                             //!<Right Arrow

    /// <summary>
    /// When false, the end of MovePanelLeft swaps the Epic2 overlay for Epic1 and locks movement
    /// again.
    /// </summary>
    private bool isSceneTutorialDone;
    #endregion Private Variables

    #region MonoBehaviour Functions
    /*!***********************************************************************
      \brief
        Load functions of this class
    *************************************************************************/
    void Awake()
    {

        // Must exist before ArrangePictures, which appends to it.
        m_pszPictures = new List<Transform>();
        m_ptrContent = transform.FindChild("PictureMask/Content");
        m_ptrUserContent = transform.FindChild("PictureMask/UserContent");
        m_ptrConfirmationPopUp = transform.parent.FindChild("Confirmation").gameObject;
        // Set before ArrangePictures because that call positions pictures with it.
        m_iTargetDistance = 1500;
        ArrangePictures();
        m_fXDeltaPos = 0;
        m_iCurrentPicture = 0;
        m_fScrollSpeed = 75;
        m_bIsMoveCompleted = true;
        m_bIsDragCompleted = false;
        m_bIsSwipeStarted = false;
        m_ptrLeftArrow = transform.FindChild("LeftArrow").gameObject;
        m_ptrRightArrow = transform.FindChild("RightArrow").gameObject;
        // Starts on picture 0, so only the right arrow is shown.
        m_ptrLeftArrow.SetActive(false);
        m_ptrRightArrow.SetActive(true);
        EventHandler.AddListener(EEventID.EVENT_ITEM_CLICK, OnItemClicked);
        // Runs 0.2 s later through Invoke; until then g_bCurrentSceneName keeps its previous
        // value.
        Invoke("SetFirstScene", 0.2f);
        EventHandler.AddListener(EEventID.EVENT_PURCHASE_SUCCESS, OnPurchaseSuccess);
        EventHandler.AddListener(EEventID.EVENT_MAS_TUTORIAL_COMPLETE, OnTutorialComplete);
        isSceneTutorialDone = true;
        // Checked one second after Awake, after the tutorial listener above is registered.
        Invoke("PlayTutorialInUpgrade", 1f);
    }
    
    void PlayTutorialInUpgrade()
    {
        // GetInt returns 0 for a missing key, so this fires on the first run only; the SetInt
        // below makes it one-shot.
        if (PlayerPrefs.GetInt("MasTutorial") == 0)
        {
            // Null is passed because OnTutorialComplete does not read its argument.
            OnTutorialComplete(null);
            PlayerPrefs.SetInt("MasTutorial", 1);
        }
    }

    /*!***********************************************************************
      \brief
        Unload functions of this class
    *************************************************************************/
    void OnDestroy()
    {
        // Undoes each of the three AddListener calls made in Awake.
        EventHandler.RemoveListener(EEventID.EVENT_ITEM_CLICK, OnItemClicked);
        EventHandler.RemoveListener(EEventID.EVENT_PURCHASE_SUCCESS, OnPurchaseSuccess);
        EventHandler.RemoveListener(EEventID.EVENT_MAS_TUTORIAL_COMPLETE, OnTutorialComplete);
    }
    #endregion MonoBehaviour Functions

    #region Initiate
    void SetFirstScene()
    {
        // The name is fixed here rather than read from m_pszPictures[0].name, so the two must
        // agree for later scene names to line up.
        EventHandler.TriggerEvent(EEventID.EVENT_SCENE_INFO, "EPIC2");
        g_bCurrentSceneName = "EPIC2";
    }

    /*!***********************************************************************
      \brief
         Enables the Tutorial for make a scene.
    *************************************************************************/
    void OnTutorialComplete(object data)
    {
        // Makes the next finished MovePanelLeft advance the tutorial overlay.
        isSceneTutorialDone = false;
        transform.root.FindChild("Epic2").gameObject.SetActive(true);
        transform.root.FindChild("Epic1").gameObject.SetActive(false);
        // Locks both this panel and ContentButtonAction until CloseTutorial releases them.
        m_bIsMoveCompleted = false;
        ContentButtonAction.m_bIsMoveCompleted = false;
    }

    /*!***********************************************************************
      \brief
         Closes the Tutorial for make a scene.
    *************************************************************************/
    public void CloseTutorial(int scene)
    {
        SoundManager.Instance.PlayClip("Sound/Tap", 1.0f, false);
        m_bIsMoveCompleted = true;
        ContentButtonAction.m_bIsMoveCompleted = true;
        transform.root.FindChild("Epic2").gameObject.SetActive(false);
        transform.root.FindChild("Epic1").gameObject.SetActive(false);

        // Passing 1 ends the tutorial; any other value keeps the next left slide's tutorial step
        // pending.
        if (scene == 1)
        {
            isSceneTutorialDone = true;
        }
        else
        {
            isSceneTutorialDone = false;
        }
    }

    private void OnPurchaseSuccess(object data)
    {

        // The payload is cast to string; only "winter" has an effect here.
        if ((string)data == "winter")
        {
            transform.parent.FindChild("Camera").GetComponent<Button>().enabled = true;
            // Cleared first because ArrangePictures appends; without it every picture would be
            // listed twice and the last-index checks would break.
            m_pszPictures.Clear();
            ArrangePictures();
            // Turns the camera button back to interactable.
            CameraActivation(true);
        }
    }
    /*!***********************************************************************
      \brief
         Adds all the scene pictures to the list.
    *************************************************************************/
    void ArrangePictures()
    {
        for (int i = 0; i < m_ptrContent.childCount; i++)
        {

            Vector3 tempPos = m_ptrContent.GetChild(i).localPosition;
            // Lays children out in a row; for example, child 2 is placed at x = 1500 * 2 = 3000,
            // with y forced to 0.
            tempPos.x = m_iTargetDistance * i;
            tempPos.y = 0;
            m_ptrContent.GetChild(i).localPosition = tempPos;
            m_pszPictures.Add(m_ptrContent.GetChild(i));
        }

        // When the bit with value 32 is set in the stored mask, the first child of these three
        // pictures is hidden; otherwise it is shown.
        if ((SecurePlayerPrefs.GetInt("PurchaseMask", Constant.PLAYERPREFPASSWORD) & 32) == 32)
        {
            m_ptrContent.FindChild("SUGAR").GetChild(0).gameObject.SetActive(false);
            m_ptrContent.FindChild("FAIREST").GetChild(0).gameObject.SetActive(false);
            m_ptrContent.FindChild("COOKIE").GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            m_ptrContent.FindChild("SUGAR").GetChild(0).gameObject.SetActive(true);
            m_ptrContent.FindChild("FAIREST").GetChild(0).gameObject.SetActive(true);
            m_ptrContent.FindChild("COOKIE").GetChild(0).gameObject.SetActive(true);
        }
    }
    #endregion Initiate

    #region Locked event click
    /*!***********************************************************************
      \brief
         Function for event click on a locked element.
    *************************************************************************/
    public void OnLockedSceneClick()
    {
        // GameObject.Find returns an active object named "Panel"; the popup becomes its sibling.
        Transform popupParent = GameObject.Find("Panel").transform.parent;
        GameObject generalPopup = (GameObject)Instantiate(Resources.Load("Prefabs/GeneralPopUp"));
        generalPopup.transform.SetParent(popupParent, false);
        generalPopup.transform.localPosition = Vector3.zero;
        // Yes runs RedirectToStore; No has no callback.
        generalPopup.GetComponent<GeneralPopup>().ShowYesNo(LocalizationManager.Instance.GetText("go_store"), RedirectToStore, null);
    }

    /*!***********************************************************************
      \brief
         Redirect to Store Function
    *************************************************************************/
    void RedirectToStore()
    {
        HotSpots.ActivityType = EActivityType.EStore;
        if (loadPanel == null)
        {
            // Static state is set before the page-turn prefab is created and played.
            PersistantInfo.IapType = "WinterPack";
            loadPanel = (GameObject)Instantiate(Resources.Load("Prefabs/PageTurn Reverse"));
            loadPanel.GetComponent<PageLoad>().PlayReverseNew();
            GameObject bgOverlay = (GameObject)Instantiate(Resources.Load("Prefabs/PageOverlay"));
            // worldPositionStays false keeps the overlay's local layout under the root.
            bgOverlay.transform.SetParent(this.transform.root, false);
        }
    }
    #endregion
    #region Event Handlers
    /*!***********************************************************************
      \brief
         Event listener for Item Click
    *************************************************************************/
    void OnItemClicked( object data )
    {

        // The event payload must be a MakeSceneData, or this cast throws.
        MakeSceneData itemData = (MakeSceneData)data;
        // The prefab path is element type / scene / name; if nothing loads there, the generic
        // SceneItem path below is used.
        if (Resources.Load("Prefabs/MakeScene/" + itemData.EElementTypes +"/" + itemData.SceneName +"/"+ itemData.Name) != null)
        {
            GameObject newElement = (GameObject)Instantiate(Resources.Load("Prefabs/MakeScene/" + itemData.EElementTypes + "/" + itemData.SceneName + "/" + itemData.Name));
            // Names follow Scene_Name, so scene "DRAGON" and name "ob_1" give "DRAGON_ob_1", the
            // name HandleAnimations looks for.
            newElement.name = itemData.SceneName + "_" + itemData.Name;
            newElement.transform.SetParent(m_ptrUserContent, false);
            // PlacableObject.Start looks up a child named "Delete" and deactivates it, so one is
            // cloned in when the prefab has none.
            if(newElement.transform.FindChild("Delete") == null)
            {
                GameObject deleteInstance = Instantiate(DeleteButton);
                deleteInstance.name = "Delete";
                deleteInstance.transform.SetParent(newElement.transform, false);
                // Clicking the button calls OnClickDelete, which destroys this element.
                deleteInstance.GetComponent<Button>().onClick.AddListener(newElement.GetComponent<PlacableObject>().OnClickDelete);
            }
            else
            {
                newElement.transform.FindChild("Delete").GetComponent<Button>().onClick.AddListener(newElement.GetComponent<PlacableObject>().OnClickDelete);
            }
            newElement.layer = LayerMask.NameToLayer("UIElement");
            // The lambda captures this element, so each long press shows only its own delete
            // button.
            newElement.GetComponent<LongPressEventTrigger>().OnLongPress.AddListener(()=> {
                newElement.GetComponent<PlacableObject>().EnableDelete();
            });
        }
        else
        {
            GameObject newElement = Instantiate(SceneItem);
            // ElementTypes.IMAGE loads from the Images folder; every other type loads from
            // Characters.
            if (itemData.EElementTypes == ElementTypes.IMAGE)
            {
                newElement.GetComponent<Image>().sprite = Resources.Load<Sprite>("SpritesArt/MakeScene/Big/Images/" + itemData.SceneName + "/" + itemData.Name);
            }
            else
            {
                newElement.GetComponent<Image>().sprite = Resources.Load<Sprite>("SpritesArt/MakeScene/Big/Characters/" + itemData.SceneName + "/" + itemData.Name);
            }
            // Sizing to the sprite must follow the sprite assignment; PlacableObject.Start then
            // copies this size into the BoxCollider.
            newElement.GetComponent<Image>().SetNativeSize();
            newElement.name = itemData.SceneName + "_" + itemData.Name;
            // false keeps the template's local position, rotation and scale relative to
            // UserContent.
            newElement.transform.SetParent(m_ptrUserContent, false);
            newElement.layer = LayerMask.NameToLayer("UIElement");
           
            newElement.GetComponent<LongPressEventTrigger>().OnLongPress.AddListener(() =>
            {
                newElement.GetComponent<PlacableObject>().EnableDelete();
            });
        }
    }

    /*!***********************************************************************
     \brief
        Removes all the items that user has dragged on to the scene.
    *************************************************************************/
    void RemoveItems()
    {
        // Destroy is deferred to the end of the frame, so childCount stays constant and each index
        // visits a different child.
        for(int i = 0; i < m_ptrUserContent.childCount; i++)
        {
            Destroy(m_ptrUserContent.GetChild(i).gameObject);
        }
        // Frees assets that the destroyed items no longer reference.
        Resources.UnloadUnusedAssets();
    }

    /*!***********************************************************************
     \brief
        Handle animation of the objects in the scene as per user.
    *************************************************************************/
    public void HandleAnimations(bool show)
    {
        // Each item takes the first matching case: an Animator on the item, then a ParticleSystem
        // on its first child, then the DRAGON_ob_1 name.
        for (int i = 0; i < m_ptrUserContent.childCount; i++)
        {
            if (m_ptrUserContent.GetChild(i).GetComponent<Animator>())
            {
                if (!show)
                {
                    // Items whose name contains COOKIE are switched by animator triggers rather
                    // than by playback speed.
                    if (m_ptrUserContent.GetChild(i).name.Contains("COOKIE"))
                    {
                        m_ptrUserContent.GetChild(i).GetComponent<Animator>().SetTrigger("Default");
                    }
                    else
                    {
                        // Play(0, 0, 0) restarts the layer-0 state at normalized time 0, and speed
                        // 0 holds that first frame.
                        m_ptrUserContent.GetChild(i).GetComponent<Animator>().Play(0, 0, 0);
                        m_ptrUserContent.GetChild(i).GetComponent<Animator>().speed = 0;
                    }
                }
                else
                {
                    if (m_ptrUserContent.GetChild(i).name.Contains("COOKIE"))
                    {
                        m_ptrUserContent.GetChild(i).GetComponent<Animator>().SetTrigger("Normal");
                    }
                    else
                    {
                        m_ptrUserContent.GetChild(i).GetComponent<Animator>().Play(0, 0, 0);
                        m_ptrUserContent.GetChild(i).GetComponent<Animator>().speed = 1;
                    }
                }
            }
            else if(m_ptrUserContent.GetChild(i).GetChild(0).GetComponent<ParticleSystem>())
            {
                if (!show)
                {
                    // Pause keeps live particles where they are; Play resumes them.
                    m_ptrUserContent.GetChild(i).GetChild(0).GetComponent<ParticleSystem>().Pause();
                }
                else
                {
                    m_ptrUserContent.GetChild(i).GetChild(0).GetComponent<ParticleSystem>().Play();
                }
            }
            else if (m_ptrUserContent.GetChild(i).name == "DRAGON_ob_1")
            {
                if (!show)
                {
                    // DRAGON_ob_1 keeps its animators on each child of "objets", so each of those
                    // is frozen or restarted in turn.
                    for(int j = 0; j < m_ptrUserContent.GetChild(i).FindChild("objets").childCount; j++)
                    {
                        m_ptrUserContent.GetChild(i).FindChild("objets").GetChild(j).GetComponent<Animator>().Play(0, 0, 0);
                        m_ptrUserContent.GetChild(i).FindChild("objets").GetChild(j).GetComponent<Animator>().speed = 0;
                    }
                }
                else
                {
                    for (int j = 0; j < m_ptrUserContent.GetChild(i).FindChild("objets").childCount; j++)
                    {
                        m_ptrUserContent.GetChild(i).FindChild("objets").GetChild(j).GetComponent<Animator>().Play(0, 0, 0);
                        m_ptrUserContent.GetChild(i).FindChild("objets").GetChild(j).GetComponent<Animator>().speed = 1;
                    }
                }
            }
        }
    }
    #endregion Event Handlers


    /*!***********************************************************************
      \brief
         Update function of this class.
    *************************************************************************/
    void Update()
    {
        // Swipes are ignored while the purchase dialogue is open.
        if(!MakeScenePurchaseDialogue.g_bMASPurchaseOpen)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // A press made while an item drag is flagged cancels any swipe; PlacableObject
                // also disables this component for the length of a drag.
                if (!PlacableObject.m_bIsDragged)
                {
                    m_bIsSwipeStarted = true;
                    // Viewport coordinates run from 0 to 1 on both axes, so thresholds are
                    // independent of screen size.
                    m_fDragStartPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
                }
                else
                {
                    m_bIsSwipeStarted = false;
                }
                
            }

            if (Input.GetMouseButtonUp(0))
            {
                if (m_bIsSwipeStarted)
                {

                    m_bIsSwipeStarted = false;
                    m_fDragEndPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);

                    // Presses starting in the bottom 28% of the screen (y <= 0.28) never count as
                    // swipes.
                    if (m_fDragStartPos.y > 0.28f)
                    {
                        // The sign decides direction: start 0.7 and end 0.3 give 0.4, which passes
                        // the threshold below and leads to MoveLeft.
                        m_fXDeltaPos = m_fDragStartPos.x - m_fDragEndPos.x;
                        m_bIsDragCompleted = false;
                    }
                }
            }

            // Checked every frame, so a standing delta keeps requesting the move until it is
            // zeroed or m_bIsDragCompleted is set.
            if (Mathf.Abs(m_fXDeltaPos) >= 0.02f)
            {
                // No page change is requested while an exit popup clone sits under the root.
                if (((m_fDragStartPos.x > m_fDragEndPos.x) && !m_bIsDragCompleted) && transform.root.FindChild("ExitPopUp(Clone)") == null)
                {
                    // A leftward swipe advances to the next, higher-index picture.
                    MoveLeft();
                }
                else if (((m_fDragStartPos.x < m_fDragEndPos.x)) && !m_bIsDragCompleted && transform.root.FindChild("ExitPopUp(Clone)") == null)
                {
                    MoveRight();
                } 
            }
        }
    }

    #region Pinch-Off
    /*!***********************************************************************
        \brief
          Closes the popup.
      *************************************************************************/
    public void ClosePopUp()
    {
        SoundManager.Instance.PlayClip("Sound/Tap", 1.0f, false);
        m_ptrConfirmationPopUp.SetActive(false);
        // Zeroing the delta stops Update from reopening the confirmation on the next frame.
        m_fXDeltaPos = 0;
        // Resumes the particles that ShowConfirmation paused.
        transform.parent.GetComponent<PhotoCapture>().HandleParticles(true);
    }

    /*!***********************************************************************
        \brief
          Shows the confirmation UI to user for moving left and right.
      *************************************************************************/
    void ShowConfirmation(string side)
    {
        transform.parent.GetComponent<PhotoCapture>().HandleParticles(false);
        m_ptrConfirmationPopUp.SetActive(true);
        // Update may call this every frame while the delta stands, so clearing first keeps exactly
        // one Yes handler attached.
        m_ptrConfirmationPopUp.transform.FindChild("Yes").GetComponent<Button>().onClick.RemoveAllListeners();
        if (side == "Left")
        {
            m_ptrConfirmationPopUp.transform.FindChild("Yes").GetComponent<Button>().onClick.AddListener(LeftYes);
        }
        else
        {
            m_ptrConfirmationPopUp.transform.FindChild("Yes").GetComponent<Button>().onClick.AddListener(RightYes);
        }
    }

    /*!***********************************************************************
        \brief
          Shows the left picture. Triggers when users clicks Yes on confirmation
      *************************************************************************/
    void LeftYes()
    {
        SoundManager.Instance.PlayClip("Sound/Tap", 1.0f, false);
        m_ptrConfirmationPopUp.SetActive(false);
        // A Yes click that arrives while a slide is running is ignored.
        if (m_bIsMoveCompleted)
        {
            m_bIsMoveCompleted = false;
            // The camera button stays non-interactable while the panel slides.
            CameraActivation(m_bIsMoveCompleted);
            // Only moves when a higher-index picture exists; with 4 pictures, index 3 takes the
            // else branch.
            if (m_iCurrentPicture < m_pszPictures.Count - 1)
            {
                SoundManager.Instance.PlayClip("Sound/MAS_SFX/swipe background", 1.0f, false);
                m_ptrLeftArrow.SetActive(true);
                m_ptrRightArrow.SetActive(true);
                // The coroutine runs up to its first yield at once and takes its target from
                // Content's current position, so the index change after it does not affect the
                // slide.
                StartCoroutine("MovePanelLeft");
                m_iCurrentPicture++;
                // Sets the arrows for the new index after both were forced active above.
                EnableArrows();
                EventHandler.TriggerEvent(EEventID.EVENT_SCENE_INFO, m_pszPictures[m_iCurrentPicture].name);
                g_bCurrentSceneName = m_pszPictures[m_iCurrentPicture].name;
                // COOKIE and DRAGON open the CHARACTERS sticker tab; every other scene opens
                // ITEMS.
                if (g_bCurrentSceneName == "COOKIE" || g_bCurrentSceneName == "DRAGON")
                {
                    transform.parent.FindChild("StickerScroll").GetComponent<StickerScroll>().OnClickSticker("CHARACTERS");
                }
                else
                {
                    transform.parent.FindChild("StickerScroll").GetComponent<StickerScroll>().OnClickSticker("ITEMS");
                }
                // Placed items belong to one picture and are cleared on every move; the
                // confirmation warned about this when any existed.
                RemoveItems();

            }
            else
            {
                // At the last picture the lock is released and the delta zeroed at once, because
                // no coroutine will do it.
                m_bIsMoveCompleted = true;
                m_fXDeltaPos = 0;
                CameraActivation(m_bIsMoveCompleted);
            }
            // Marks the swipe as handled so Update stops calling MoveLeft for it.
            m_bIsDragCompleted = true;
        }
    }

    /*!***********************************************************************
         \brief
           Shows the right picture. Triggers when users clicks Yes on confirmation
       *************************************************************************/
    void RightYes()
    {
        SoundManager.Instance.PlayClip("Sound/Tap", 1.0f, false);
        m_ptrConfirmationPopUp.SetActive(false);
        if (m_bIsMoveCompleted)
        {
            m_bIsMoveCompleted = false;
            CameraActivation(m_bIsMoveCompleted);

            // Mirrors LeftYes in the other direction, moving only while the index is above 0.
            if (m_iCurrentPicture > 0)
            {
                SoundManager.Instance.PlayClip("Sound/MAS_SFX/swipe background", 1.0f, false);
                m_ptrLeftArrow.SetActive(true);
                m_ptrRightArrow.SetActive(true);
                StartCoroutine("MovePanelRight");
                m_iCurrentPicture--;
                EnableArrows();
                EventHandler.TriggerEvent(EEventID.EVENT_SCENE_INFO, m_pszPictures[m_iCurrentPicture].name);
                g_bCurrentSceneName = m_pszPictures[m_iCurrentPicture].name;
                if (g_bCurrentSceneName == "COOKIE" || g_bCurrentSceneName == "DRAGON")
                {
                    transform.parent.FindChild("StickerScroll").GetComponent<StickerScroll>().OnClickSticker("CHARACTERS");
                }
                else
                {
                    transform.parent.FindChild("StickerScroll").GetComponent<StickerScroll>().OnClickSticker("ITEMS");
                }
                RemoveItems();
            }
            else
            {
                m_bIsMoveCompleted = true;
                m_fXDeltaPos = 0;
                CameraActivation(m_bIsMoveCompleted);
            }
            m_bIsDragCompleted = true;
        }
    }
    #endregion Pinch-Off
    /*!***********************************************************************
        \brief
          Enables the arrows according to the picture the user is in.
      *************************************************************************/
    public void EnableArrows()
    {
        // With a single picture, index 0 is also the last, and this branch shows the right arrow.
        if (m_iCurrentPicture == 0)
        {
            m_ptrLeftArrow.SetActive(false);
            m_ptrRightArrow.SetActive(true);
            // The arrow's Image is turned back on as well as its GameObject.
            m_ptrRightArrow.GetComponent<Image>().enabled = true;
        }
        else if (m_iCurrentPicture == m_pszPictures.Count - 1)
        {
            m_ptrLeftArrow.SetActive(true);
            m_ptrLeftArrow.GetComponent<Image>().enabled = true;
            m_ptrRightArrow.SetActive(false);
        }
        else
        {
            m_ptrLeftArrow.SetActive(true);
            m_ptrRightArrow.SetActive(true);
            m_ptrLeftArrow.GetComponent<Image>().enabled = true;
            m_ptrRightArrow.GetComponent<Image>().enabled = true;
        }
    }

    #region Panel Movements
    public void MoveLeft()
    {
        if (m_bIsMoveCompleted)
        {
            // With no placed items there is nothing to lose, so the move skips the confirmation.
            if (m_ptrUserContent.childCount <= 0)
            {
                LeftYes();
            }
            else
            {
                ShowConfirmation("Left");
            }

        }
    }

    public void MoveRight()
    {
        if (m_bIsMoveCompleted)
        {
            if (m_ptrUserContent.childCount <= 0)
            {
                RightYes();
            }
            else
            {
                ShowConfirmation("Right");
            }
        }
    }

    IEnumerator MovePanelLeft()
    {
        float time = 0.0f;
        float totalTime = 0.25f;
        Vector3 startPos = m_ptrContent.localPosition;
        // Target is one picture spacing to the left; for example, Content at -1500 slides to
        // -3000.
        Vector3 TargetPos = new Vector3(m_ptrContent.localPosition.x - m_iTargetDistance, m_ptrContent.localPosition.y, m_ptrContent.localPosition.z);
        while (time < totalTime)
        {
            time += Time.deltaTime;
            // Vector3.Lerp clamps t to 1, so overshooting 0.25 s on the last frame still lands
            // exactly on the target.
            Vector3 tempPos = Vector3.Lerp(startPos, TargetPos, time / totalTime);
            m_ptrContent.localPosition = tempPos;
            yield return true;
        }
        // Clearing the shared swipe values makes the next Update's 0.02 threshold check fail.
        m_fDragStartPos = Vector3.zero;
        m_fDragEndPos = Vector3.zero;
        m_fXDeltaPos = 0;
        m_bIsMoveCompleted = true;
        CameraActivation(m_bIsMoveCompleted);

        // Only a finished left slide advances the tutorial, swapping the Epic2 overlay for Epic1
        // and relocking both panels.
        if (!isSceneTutorialDone)
        {
            m_bIsMoveCompleted = false;
            ContentButtonAction.m_bIsMoveCompleted = false;
            transform.root.FindChild("Epic2").gameObject.SetActive(false);
            transform.root.FindChild("Epic1").gameObject.SetActive(true);
        }
    }

    IEnumerator MovePanelRight()
    {
        float time = 0.0f;
        float totalTime = 0.25f;
        Vector3 startPos = m_ptrContent.localPosition;
        Vector3 TargetPos = new Vector3(m_ptrContent.localPosition.x + m_iTargetDistance, m_ptrContent.localPosition.y, m_ptrContent.localPosition.z);
        while (time < totalTime)
        {
            time += Time.deltaTime;
            Vector3 tempPos = Vector3.Lerp(startPos, TargetPos, time / totalTime);
            m_ptrContent.localPosition = tempPos;
            yield return true;
        }
        m_fDragStartPos = Vector3.zero;
        m_fDragEndPos = Vector3.zero;
        m_fXDeltaPos = 0;
        m_bIsMoveCompleted = true;
        // Unlike the left slide, this end step has no tutorial check.
        CameraActivation(m_bIsMoveCompleted);
    }

    void CameraActivation(bool state)
    {
        // Toggles interactable, while OnPurchaseSuccess sets the same Button's enabled flag.
        transform.parent.FindChild("Camera").GetComponent<Button>().interactable = state;
    }

    #endregion Panel Movements

}
