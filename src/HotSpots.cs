/*
 * Turns a tap on a hub hotspot into leaving the hub for an activity. Start caches the shop button
 * and hub content and hides the Disappear child. HotSpotClick (BulletinManager calls it after
 * setting OpenScene) blocks repeat taps with a static flag and may refuse the spring activity with
 * a popup. It then saves the hub's scroll state into PersistantInfo.g_hubPositions and starts a
 * reverse page-turn transition with music silenced. Finally it records the activity in the static
 * ActivityType, plays its selection sound and reports it to analytics.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class HotSpots : MonoBehaviour
{
    private Animator LoadingAnimator;
    /// <summary>
    /// The activity this hotspot opens; it is public so it can be set per object or at run time, as
    /// BulletinManager does.
    /// </summary>
    public EActivityType OpenScene;
	/// <summary>
	/// Shared by all hotspots: the activity chosen by the last accepted click.
	/// </summary>
	public static EActivityType ActivityType;
    private AudioSource SoundSource;
    private GameObject loadPanel;

    private Transform m_ptrContent;
    private Button m_ptrShop;
    
    /// <summary>
    /// Static, so one accepted click blocks every hotspot; each Start resets it to false.
    /// </summary>
    public static bool m_bIsHotspotClicked;

    void Start()
    {
        m_bIsHotspotClicked = false;
        m_ptrShop = GameObject.Find("Canvas/Shop").GetComponent<Button>();
        // Hotspots named Shop, Bulletin or Poll have no Disappear child; every other hotspot must
        // have one.
        if (this.name != "Shop" && this.name != "Bulletin" && this.name != "Poll")
        {
            transform.FindChild("Disappear").gameObject.SetActive(false);
        }
        m_ptrContent = GameObject.Find("Canvas/Hub_Panel/Content").transform;
    }

    public void HotSpotClick()
    {
        if (!m_bIsHotspotClicked)
        {
            m_bIsHotspotClicked = true;
            m_ptrShop.enabled = false;
            // Spring is refused only when ANDROID_VERSION_5 exists and is not 1; a missing key
            // lets it through. The refusal resets the click flag and re-enables the shop, so
            // another hotspot can be tapped.
            if (OpenScene == EActivityType.ESpring && PlayerPrefs.HasKey("ANDROID_VERSION_5") && PlayerPrefs.GetInt("ANDROID_VERSION_5") != 1)
            {
                m_bIsHotspotClicked = false;
                Transform parentTransform = GameObject.Find("MenuPanel").transform.parent;
                GameObject PopObj = Instantiate(Resources.Load("Prefabs/GeneralPopUp")) as GameObject;
                PopObj.transform.SetParent(parentTransform, false);
                PopObj.transform.localPosition = Vector3.zero;
                PopObj.GetComponent<GeneralPopup>().ShowOkay(LocalizationManager.Instance.GetText("version_5"), null);
                m_ptrShop.enabled = true;
                return;
            }

            if (this.name != "Shop" && this.name != "Bulletin" && this.name != "Poll")
            {
                transform.FindChild("Disappear").gameObject.SetActive(true);
            }

            #region ADD HUB_POSITION_VALUES..................
            // Snapshots the content offset, the image number, three background positions and the
            // background order into one Hashtable. The order is stored as listPos0, listPos1 and
            // so on, each holding an object name.
            Hashtable hubPosition = new Hashtable();
            hubPosition["contentPos"] = m_ptrContent.localPosition;
            hubPosition["imageNumber"] = m_ptrContent.GetComponent<HubManagement>().m_iImageNumber;
            hubPosition["bgOne"] = m_ptrContent.FindChild("HubBg_01").localPosition;
            hubPosition["bgTwo"] = m_ptrContent.FindChild("HubBg_02").localPosition;
            hubPosition["bgThree"] = m_ptrContent.FindChild("HubBg_03").localPosition;
            hubPosition["changePos"] = HubManagement.m_ChangePos;

            for (int i = 0; i < HubManagement.m_pszHubBg.Count; i++)
            {
                hubPosition["listPos" + i] = HubManagement.m_pszHubBg[i].name;
            }

            PersistantInfo.g_hubPositions = hubPosition;
            #endregion

            // The transition is created once per hotspot object. The page overlay is skipped for
            // dress-up, and hub music is set to volume 0.
            if (loadPanel == null)
            {
                loadPanel = Instantiate(Resources.Load("Prefabs/PageTurn Reverse")) as GameObject;
                loadPanel.transform.GetComponent<PageLoad>().PlayReverseNew();
                if (OpenScene != EActivityType.EDressUP)
                {
                    GameObject panelOverlay = Instantiate(Resources.Load("Prefabs/PageOverlay")) as GameObject;
                    panelOverlay.transform.SetParent(this.transform.root, false);
                }
                m_ptrContent.GetComponent<HubManagement>().SetMusicVolume(0f);
            }

            // Each case plays a selection sound and most also send an analytics event; EWaterColor
            // additionally sets ArtOpened to 1. An activity without a case, such as None (what the
            // bulletin gives for "hub"), still starts the transition but plays no sound.
            ActivityType = OpenScene;
            switch (ActivityType)
            {
                case EActivityType.EJigsaw:
                    #region Upsight
                    MyUpsightPlugin.FireUpsightEvent("puzzle", Constant.UPSIGHTUSER, "from_main_menu", string.Empty, 0);
                    #endregion
                    // SoundSource keeps the source returned for the last clip played.
                    SoundSource = SoundManager.Instance.PlayClip("Sound/Puzzle Select_2", 1f, false);
                    break;
                case EActivityType.EBios:
                    #region Upsight
                    MyUpsightPlugin.FireUpsightEvent("bios", Constant.UPSIGHTUSER, "from_main_menu", string.Empty, 0);
                    #endregion
                    SoundSource = SoundManager.Instance.PlayClip("Sound/Who's who Select", 1f, false);
                    break;
                case EActivityType.EWatchVideos:
                    #region Upsight
                    MyUpsightPlugin.FireUpsightEvent("videos", Constant.UPSIGHTUSER, "from_main_menu", string.Empty, 0);
                    #endregion
                    SoundSource = SoundManager.Instance.PlayClip("Sound/Watch Videos Select", 1f, false);
                    break;
                case EActivityType.EDressUP:
                    #region Upsight
                    MyUpsightPlugin.FireUpsightEvent("dress_up", Constant.UPSIGHTUSER, "from_main_menu", string.Empty, 0);
                    #endregion
                    SoundSource = SoundManager.Instance.PlayClip("Sound/Watch Videos Select", 1f, false);
                    break;
                case EActivityType.EPlayPuzzle:
                    SoundSource = SoundManager.Instance.PlayClip("Sound/Tap", 1f, false);
                    break;
                case EActivityType.ESelectPuzzle:
                    #region Upsight
                    MyUpsightPlugin.FireUpsightEvent("puzzle", Constant.UPSIGHTUSER, "from_main_menu", string.Empty, 0);
                    #endregion
                    SoundSource = SoundManager.Instance.PlayClip("Sound/Puzzle Select_2", 1f, false);
                    break;
                case EActivityType.EStore:
                    SoundSource = SoundManager.Instance.PlayClip("Sound/Tap", 1f, false);

                    NewUpsightPlugin.FireNewUpsiteEvent("AccessCount_Shop_From_Hub", "Shop", null);
                    MyTreasureDataPlugin.FireTreasureDataEvent("AccessCount_Shop_From_Hub", "Shop");
                    break;
                case EActivityType.ESpring:
                    #region Upsight
                    MyUpsightPlugin.FireUpsightEvent("spring_unsprung", Constant.UPSIGHTUSER, "from_main_menu", string.Empty, 0);
                    #endregion
                    SoundSource = SoundManager.Instance.PlayClip("Sound/Tap", 1f, false);
                    break;
                case EActivityType.EPrevious:
                    SoundSource = SoundManager.Instance.PlayClip("Sound/Tap", 1f, false);
                    break;
                case EActivityType.EMakeScene:
                    #region Upsight
                    MyUpsightPlugin.FireUpsightEvent("make_a_scene", Constant.UPSIGHTUSER, "from_main_menu", string.Empty, 0);
                    #endregion
                    SoundSource = SoundManager.Instance.PlayClip("Sound/MAS feature select", 1f, false);
                    break;
                case EActivityType.EWaterColor:
                    #region Upsight
                    MyUpsightPlugin.FireUpsightEvent("water_color", Constant.UPSIGHTUSER, "from_main_menu", string.Empty, 0);
                    #endregion
                    SoundSource = SoundManager.Instance.PlayClip("Sound/Art feature select", 1f, false);
                    PlayerPrefs.SetInt("ArtOpened", 1);
                    break;
                case EActivityType.EHiddenObject:
                    #region Upsight
                    MyUpsightPlugin.FireUpsightEvent("hidden_object_game", Constant.UPSIGHTUSER, "from_main_menu", string.Empty, 0);
                    #endregion
                    SoundSource = SoundManager.Instance.PlayClip("Sound/Art feature select", 1f, false);
                    break;
                default:
                    break;
            }
        }
    }
}
