/*
 * Runs a screen with two panels: a mirror panel for picking a doll and a dress-up panel for
 * dressing it. Start registers for doll clicks, shows the mirror panel, initialises the avatar,
 * caches the effect and button objects, loads the dress-up JSON and then fills every shelf through
 * ItemArrangement. A doll click locks the other dolls and either slides the animated doll to the
 * centre or plays the disappear effect. Both paths end in OnAnimationEnd, which dresses the avatar
 * and opens the dress-up panel. DollInTransition links the click flow to Update's Escape handling.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;


public class MirrorButtonAction : MonoBehaviour {
    /// <summary>
    /// Static, so it is shared by every instance. It is replaced with a new, freshly loaded
    /// collection each time Start runs.
    /// </summary>
    public static DressUpDataCollection collection;
    #region Public Variables
    public GameObject m_ptrMirrorPanel;
    public GameObject m_ptrDressupPanel;

    /// <summary>
    /// Each transform holds two shelf categories. PopulateShelves reaches the categories by path
    /// strings under these roots.
    /// </summary>
    public Transform m_ptrDressMed_Leggin;
    public Transform m_ptrDressLong_DressShort;
    public Transform m_ptrHair_Hats;
    public Transform m_ptrJewel_Capes;
    public Transform m_ptrShoe_Bag;
    public Transform m_ptrTops_Skirts;

    #endregion

    #region Private Variables
    /// <summary>
    /// Assigned in Start. ShowSwipeTutorial or CloseSwipeTutorial called before Start would
    /// dereference null.
    /// </summary>
    private GameObject m_SwipeTutorial = null;
    /// <summary>
    /// Start sets this to false just before it is checked, so PopulateShelves runs on every Start.
    /// </summary>
    private bool m_bIsPopulated = false;
    private Animator m_RippleAnimator;
    private GameObject m_ptrDisappearAnim;
    private Button m_ptrLogo = null;
    private Button charmsButton = null;
    /// <summary>
    /// True from a doll click until OnAnimationEnd. While it is true, Update ignores Escape.
    /// </summary>
    private bool DollInTransition = false;

    // To track character selected
    private GameObject m_TheDoll = null;
    private string m_sDollName;
    private Animator m_DollAnimator;
    private Avatar m_ptrAvatar;

    #endregion

    // Movement speed of selected character to center stage
    private float m_fDollMoveSpeed = 7f;

    // Use this for initialization
    void Start()
    {
        // Paired with RemoveListener in OnDestroy so a destroyed instance no longer receives doll
        // clicks.
        EventHandler.AddListener(EEventID.EVENT_DOLL_CLICKED, DollClickInfo);
        m_bIsPopulated = false;

        OpenSelectionScreen(true);
        m_SwipeTutorial = transform.FindChild("SwipeTutorial").gameObject;
        DollInTransition = false;

        // Initialise Avatar
        m_ptrAvatar = m_ptrDressupPanel.transform.FindChild("Avatar").GetComponent<Avatar>();
        m_ptrAvatar.InitialiseAvatarItems();

        // Music related initializations
        SoundManager.Instance.PlayMusic("Sound/background music", 1.0f, true);

        // Rippling effect upon transition of character
        m_RippleAnimator = transform.FindChild("MirrorPanel/Ripple").GetComponent<Animator>();
        m_ptrDisappearAnim = transform.FindChild("MirrorPanel/Disappear").gameObject;
        // The ripple stays hidden until an animated doll is clicked. OnAnimationEnd hides it
        // again.
        m_RippleAnimator.gameObject.SetActive(false);

        m_ptrLogo = transform.FindChild("MirrorPanel/Logo").GetComponent<Button>();
        // The logo and charms buttons are turned off during a doll transition and turned back on
        // in OnAnimationEnd.
        m_ptrLogo.enabled = true;

        charmsButton = transform.FindChild("MirrorPanel/Charms-TopLayer/CharmsText").GetComponent<Button>();
        charmsButton.enabled = true;

        collection = new DressUpDataCollection();
        // Reads DressUpData.JSON from the platform's persistent data folder. This load runs before
        // PopulateShelves.
        collection.LoadFromFile(Application.persistentDataPath + "/DressUpData.JSON");

        if (m_bIsPopulated == false)
        {
            PopulateShelves();

            m_bIsPopulated = true;
        }
    }

    /// <summary>
    /// Escape is ignored while a tutorial, parent gate, purchase dialog or general popup has
    /// claimed it, while a doll is moving, or while an ExitPopUp clone exists under the root.
    /// </summary>
    void Update()
    {
        // Back To Hub
        if (Input.GetKeyDown(KeyCode.Escape) && !TutorialManager.g_EscHandled && !ParentGateController.g_bEscapeHandled && !DressUpPurchaseDialogue.g_bPurchaseDialogOpen && !GeneralPopup.InDisplay
            && !DollInTransition && transform.root.FindChild("ExitPopUp(Clone)") == null)
        {
            // An open charm panel takes priority. It is closed, and nothing else happens on that
            // press.
            if (CharmsUpdater.isOpen)
            {
                EventHandler.TriggerEvent(EEventID.EVENT_CLOSE_CHARM, null);
            }
            else
            {
                // On the dress-up panel an enabled Frame image means the photo preview is showing,
                // so Escape only closes the preview. Otherwise Escape returns to the hub, but only
                // when no Confirmation clone is present and the scroll has finished. The return
                // keeps the mirror-panel branch from running.
                if (m_ptrDressupPanel.activeInHierarchy)               // If user is purely in DressUpPanel
                {
                    if (m_ptrDressupPanel.transform.FindChild("Frame").GetComponent<Image>().enabled)
                    {
                        m_ptrDressupPanel.transform.FindChild("PhotoShoot").GetComponent<PhotoShoot>().DisablePreview();
                    }
                    else if (!m_ptrDressupPanel.transform.FindChild("Frame").GetComponent<Image>().enabled)
                    {
                        if (transform.FindChild("Confirmation(Clone)") == null)
                        {
                            // ShowSwipeTutorial clears this flag and OnAnimationEnd sets it, so
                            // Escape is held off while the swipe tutorial is up.
                            if (HorizontalScroll.m_bScrollCompleted)
                            {
                                m_ptrMirrorPanel.transform.FindChild("Logo").GetComponent<BacktoHub>().BackToHub();
                            }
                        }
                    }
                    return;
                }
                else if (DressUpPurchaseDialogue.g_bPurchaseDialogOpen == false && Time.timeSinceLevelLoad > 2.5f)
                {
                    // On the mirror panel, leaving needs 2.5 s since the level loaded. The doll
                    // spine animations are disabled before going back to the hub.
                    m_ptrMirrorPanel.transform.FindChild("Characters").GetComponent<DollManager>().DisableSpine();
                    m_ptrMirrorPanel.transform.FindChild("Logo").GetComponent<BacktoHub>().BackToHub();
                }

            }
        }
    }

    void OnDestroy()
    {
        EventHandler.RemoveListener(EEventID.EVENT_DOLL_CLICKED, DollClickInfo);
    }

    /// <summary>
    /// The photo variant hides the horizontal hint, sets the vertical image's alpha to 0 and fires
    /// "Photo". The mirror variant shows the horizontal hint and fires "Mirror". Both variants
    /// clear both scroll-completed flags.
    /// </summary>
    public void ShowSwipeTutorial(bool isPhoto)
    {
        m_SwipeTutorial.SetActive(true);

        if (isPhoto == true)
        {
            m_SwipeTutorial.transform.FindChild("Horizontal").gameObject.SetActive(false);
            m_SwipeTutorial.transform.FindChild("Vertical").GetComponent<Image>().color = new Color(1, 1, 1, 0);
            m_SwipeTutorial.GetComponent<Animator>().SetTrigger("Photo");
            HorizontalScroll.m_bScrollCompleted = false;
            PhotoShoot.m_bScrollCompleted = false;
        }
        else
        {
            m_SwipeTutorial.transform.FindChild("Horizontal").gameObject.SetActive(true);
            m_SwipeTutorial.GetComponent<Animator>().SetTrigger("Mirror");
            HorizontalScroll.m_bScrollCompleted = false;
            PhotoShoot.m_bScrollCompleted = false;
        }
    }

    public void CloseSwipeTutorial()
    {
        m_SwipeTutorial.SetActive(false);
    }

    /// <summary>
    /// The event data must be the clicked doll GameObject, or the cast throws. Only dolls named
    /// APPLE or RAVEN get an Animator, taken from their first child. Every other doll leaves it
    /// null and takes the disappear path.
    /// </summary>
    private void DollClickInfo(System.Object data)
    {
        DollInTransition = true;
        GameObject sender = (GameObject)data;

        m_TheDoll = sender;
        m_sDollName = sender.name;

        // To determine animation
        if (sender.name == "APPLE" || sender.name == "RAVEN")
        {
            m_DollAnimator = sender.transform.GetChild(0).GetComponent<Animator>();
        }
        else
        {
            m_DollAnimator = null;
        }

        m_ptrLogo.enabled = false;
        charmsButton.enabled = false;
        SoundManager.Instance.PlayClip("Sound/SFX/Mirror Mirror/character select", 1.0f, false);
        Transform DollParent = m_TheDoll.transform.parent;

        // Every sibling, the clicked doll included, becomes non-interactable. Other dolls also get
        // their Lock button disabled. APPLE and RAVEN siblings swap their animated first child for
        // the static "Image" child.
        for (int i = 0; i < DollParent.childCount; ++i)
        {
            if (DollParent.GetChild(i).gameObject != m_TheDoll)
            {

                //disable spine if other spine are ON
                if (DollParent.GetChild(i).name == "APPLE" || DollParent.GetChild(i).name == "RAVEN")
                {
                    DollParent.GetChild(i).GetChild(0).gameObject.SetActive(false);
                    DollParent.GetChild(i).FindChild("Image").gameObject.SetActive(true);
                }

                DollParent.GetChild(i).FindChild("Lock").GetComponent<Button>().enabled = false;
            }

            DollParent.GetChild(i).GetComponent<Button>().interactable = false;
        }

        if (m_DollAnimator != null)
        {
            m_DollAnimator.ResetTrigger("t_Idle");
            m_DollAnimator.SetTrigger("t_Move");

            m_RippleAnimator.gameObject.SetActive(true);

            // The sign of local x picks the direction. At exactly x = 0 MoveDollRight runs, its
            // loop is skipped and the doll fades at once.
            if (m_TheDoll.transform.localPosition.x > 0)
            {
                StartCoroutine(MoveDollLeft(m_DollAnimator, m_TheDoll));
            }
            else
            {
                StartCoroutine(MoveDollRight(m_DollAnimator, m_TheDoll));
            }
        }
        else
        {
            // Dolls without an animator skip the slide. The disappear effect plays, and
            // OnAnimationEnd follows after 0.5 s.
            m_ptrDisappearAnim.SetActive(true);
            Invoke("OnAnimationEnd", 0.5f);
        }
    }

    /// <summary>
    /// Moves the doll m_fDollMoveSpeed (7) units per frame until x is no longer positive. For
    /// example, x = 20 goes to 13, then 6, then -1, and the small overshoot is left as it is. Once
    /// the loop ends, the if always holds, so the doll fades and OnAnimationEnd is scheduled.
    /// </summary>
    IEnumerator MoveDollLeft(Animator anim, GameObject doll)
    {
        while (doll.transform.localPosition.x > 0)
        {
            Vector3 tempPos = doll.transform.localPosition;
            tempPos.x -= m_fDollMoveSpeed;
            doll.transform.localPosition = tempPos;

            yield return true;
        }

        if (doll.transform.localPosition.x <= 0)
        {
            anim.SetTrigger("t_Fade");
            m_ptrDisappearAnim.SetActive(true);

            Invoke("OnAnimationEnd", 0.5f);

            yield return true;
        }
    }
    /// <summary>
    /// Mirror image of MoveDollLeft. Starting from x = -10, the doll moves to -3, then 4, and then
    /// fades.
    /// </summary>
    IEnumerator MoveDollRight(Animator anim, GameObject doll)
    {
        while (doll.transform.localPosition.x < 0)
        {
            Vector3 tempPos = doll.transform.localPosition;
            tempPos.x += m_fDollMoveSpeed;
            doll.transform.localPosition = tempPos;

            yield return true;
        }

        if (doll.transform.localPosition.x >= 0)
        {
            anim.SetTrigger("t_Fade");
            m_ptrDisappearAnim.SetActive(true);

            Invoke("OnAnimationEnd", 0.5f);

            yield return true;
        }
    }

    /// <summary>
    /// The two panels are always in opposite states: showing one hides the other.
    /// </summary>
    public void OpenSelectionScreen(bool show)
    {
        m_ptrMirrorPanel.SetActive(show);
        m_ptrDressupPanel.SetActive(!show);
    }

    /// <summary>
    /// Invoke calls this by its string name, so renaming the method silently breaks both transition
    /// paths. It moves PhotoShoot to local x = 2360 and dresses the avatar by the stored doll name.
    /// It then switches panels and unlocks Escape and the buttons.
    /// </summary>
    public void OnAnimationEnd()
    {
        m_RippleAnimator.gameObject.SetActive(false);
        m_ptrDisappearAnim.SetActive(false);
        m_ptrDressupPanel.transform.FindChild("PhotoShoot").localPosition = new Vector3(2360, 0, 0);
        m_ptrAvatar.CustomiseDoll(m_sDollName);

        OpenSelectionScreen(false);
        DollInTransition = false;
        m_ptrLogo.enabled = true;
        charmsButton.enabled = true;

        // Positioning Of Dress Up Items
        Transform CurrentScrollWindow = m_ptrDressupPanel.transform.FindChild("HorizontalScroll");
        // The scroll window is reset to its origin, shelf 1 is selected and the scroll is marked
        // complete, so Escape from the dress-up panel can reach the hub.
        CurrentScrollWindow.localPosition = Vector3.zero;

        // Turn the page to 1
        HorizontalScroll.m_iCurrentShelf = 1;
        HorizontalScroll.m_bScrollCompleted = true;

        CurrentScrollWindow.FindChild("One").gameObject.SetActive(true);
    }

    /// <summary>
    /// Every path must match the hierarchy, or FindChild or GetComponent returns null and the call
    /// throws. ArrangeTwoLayerItems gives each grandchild of Content the data whose Id equals its
    /// name. ArrangeSingleLayerItems targets a different object per type. A name that is not
    /// numeric makes int.Parse throw, and an Id with no match leaves Data null.
    /// </summary>
    private void PopulateShelves()
    {
        // Populates Main Shelves
        Transform child;

        // Model 1 Main Shelves
        child = m_ptrDressMed_Leggin.FindChild("Dresses-New/Shelf/Scroll/Content");
        child.GetComponent<ItemArrangement>().ArrangeTwoLayerItems("DressUp_Dress");

        child = m_ptrDressLong_DressShort.FindChild("Dresses-Long/Shelf/Scroll/Content");
        child.GetComponent<ItemArrangement>().ArrangeTwoLayerItems("DressUp_Dress");

        child = m_ptrDressLong_DressShort.FindChild("Dresses-Short/Shelf/Scroll/Content");
        child.GetComponent<ItemArrangement>().ArrangeTwoLayerItems("DressUp_Dress");

        child = m_ptrShoe_Bag.FindChild("Bags/Scroll/Content");
        child.GetComponent<ItemArrangement>().ArrangeSingleLayerItems(CharacterDressType.BAGS);

        child = m_ptrTops_Skirts.FindChild("Tops/Shelf/Scroll/Content");
        child.GetComponent<ItemArrangement>().ArrangeTwoLayerItems("DressUp_Tops");

        child = m_ptrTops_Skirts.FindChild("Skirts/Shelf/Scroll/Content");
        child.GetComponent<ItemArrangement>().ArrangeSingleLayerItems(CharacterDressType.SKIRTS);

        child = m_ptrDressMed_Leggin.FindChild("Leggins/Scroll/Content");
        child.GetComponent<ItemArrangement>().ArrangeSingleLayerItems(CharacterDressType.LEGGINS);

        child = m_ptrHair_Hats.FindChild("Hats/Scroll/Content");
        child.GetComponent<ItemArrangement>().ArrangeSingleLayerItems(CharacterDressType.HATS);

        child = m_ptrJewel_Capes.FindChild("Jewelry/Scroll/Content");
        child.GetComponent<ItemArrangement>().ArrangeSingleLayerItems(CharacterDressType.JEWELS);

        // Model 2 Main Shelves __ HAT IS RECYCLED
        child = m_ptrHair_Hats.FindChild("Hair/Scroll/Content");
        child.GetComponent<ItemArrangement>().ArrangeTwoLayerItems("DressUp_Hair");

        child = m_ptrJewel_Capes.FindChild("Capes/Scroll/Content");
        child.GetComponent<ItemArrangement>().ArrangeTwoLayerItems("DressUp_Cape");

        // Model 3 Main Shelves
        child = m_ptrShoe_Bag.FindChild("Shoes/Scroll/Content");
        // Shoes also fill three fixed cushion items (Ids 71, 156 and 158), found two levels above
        // Content. On the racks, only children of nodes whose name contains "Rack" are filled.
        child.GetComponent<ItemArrangement>().ArrangeSingleLayerItems(CharacterDressType.SHOES);
    }
}
