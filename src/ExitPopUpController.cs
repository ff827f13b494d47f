/*
 * Shows a Yes/No exit dialog when EVENT_EXIT_POP_UP fires, with a string payload naming the screen
 * that asked. While the dialog is open it clears four static completion flags on other components
 * and pauses screen-specific behaviour. Yes sets the flags back, plays a reverse page turn with an
 * overlay, closes the dialog, unloads unused assets and sends two analytics events. No sets the
 * flags back and undoes the per-screen pause for the screen stored in m_sExitingLevel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ExitPopUpController:MonoBehaviour
{

    GameObject loadPanel;
    GameObject m_ptrPopUp;
    /// <summary>
    /// Static copy of m_bIsOpen that other code can read. It is set true when the dialog opens,
    /// false when either button closes it, and reset to false in Start.
    /// </summary>
    public static bool open = false;
    private bool m_bIsOpen;
    /// <summary>
    /// Stores the screen name from the event payload so OnClickNo can restore the state of that
    /// screen.
    /// </summary>
    string m_sExitingLevel;
    /// <summary>
    /// Records whether the DressUp camera Animator was running when it was paused, so No turns it
    /// back on only in that case.
    /// </summary>
    bool isInAnimation;
    public bool isOpen
    {
        set
        {
            m_bIsOpen = value;
        }
        get
        {
            return m_bIsOpen;
        }
    }
    void Start()
    {
        isInAnimation = false;
        open = false;
        // Paired with the RemoveListener in OnDestroy so a destroyed controller gets no more
        // events.
        EventHandler.AddListener(EEventID.EVENT_EXIT_POP_UP, ShowPopUp);        
    }


    void OnDestroy()
    {
        EventHandler.RemoveListener(EEventID.EVENT_EXIT_POP_UP, ShowPopUp);
    }
    void ShowPopUp(object data)
    {
        // Repeated events are ignored while the dialog is open, so at most one dialog instance
        // exists per controller.
        if(m_bIsOpen == false)
        {
            SoundManager.Instance.PlayClip("Sound/Tap",1,false);
            // A payload that is not a string makes this cast throw. A null payload matches none of
            // the screen names below.
            m_sExitingLevel=(string)data;
            m_bIsOpen = true;
            open = true;
            m_ptrPopUp = Instantiate(Resources.Load("Prefabs/ExitPopUp")) as GameObject;
            // Passing false keeps the prefab's local layout values relative to the Canvas instead
            // of its world position.
            m_ptrPopUp.transform.SetParent (GameObject.Find ("Canvas").transform, false);
            m_ptrPopUp.transform.localScale = new Vector3(1f,1f,1f);
            // Cleared while the dialog is up. Both OnClickYes and OnClickNo set these back to
            // true.
            ContentButtonAction.m_bIsMoveCompleted = false;
            ScenePanelActions.m_bIsMoveCompleted= false;
            HorizontalScroll.m_bScrollCompleted = false;
            PhotoShoot.m_bScrollCompleted = false;
            if(((string)data)=="DressUp")
            {
                // Once the dialog is parented, transform.root is the Canvas's root, so these paths
                // are searched from the top of the scene hierarchy.
                m_ptrPopUp.transform.root.FindChild("MirrorPanel/Characters").GetComponent<DollManager>().DisableSpine();
                if(m_ptrPopUp.transform.root.FindChild("DressUpPanel/PhotoShoot/Camera").GetComponent<Animator>().enabled)
                {
                    isInAnimation = true;
                    m_ptrPopUp.transform.root.FindChild("DressUpPanel/PhotoShoot/Camera").GetComponent<Animator>().enabled = false;
                }
                else
                {
                    isInAnimation = false;
                }

            }
            if(((string)data)=="WatchVideo")
            {
                m_ptrPopUp.transform.root.FindChild("PanelMain/Category").GetComponent<CategoryHandler>().ScrollLock = true;
            }
            // Listeners are added to the new instance each time, so they do not pile up across
            // openings.
            m_ptrPopUp.transform.FindChild("Yes").GetComponent<Button>().onClick.AddListener(OnClickYes);
            m_ptrPopUp.transform.FindChild("No").GetComponent<Button>().onClick.AddListener(OnClickNo);
        }
    }
    public void OnClickYes()
    {
        SoundManager.Instance.PlayClip("Sound/Tap",1,false);
        HotSpots.ActivityType = EActivityType.None;
        ContentButtonAction.m_bIsMoveCompleted = true;
        ScenePanelActions.m_bIsMoveCompleted = true;
        HorizontalScroll.m_bScrollCompleted = true;
        PhotoShoot.m_bScrollCompleted = true;
        // The page turn and overlay are created only once per controller, however many times Yes
        // is pressed.
        if(loadPanel == null)
        {
            loadPanel= Instantiate(Resources.Load("Prefabs/PageTurn Reverse")) as GameObject;
            loadPanel.GetComponent<PageLoad>().PlayReverseNew();
            GameObject overLayPanel=Instantiate(Resources.Load ("Prefabs/PageOverlay")) as GameObject;            
            overLayPanel.transform.SetParent(transform.root,false);
        }
        Destroy(m_ptrPopUp);
        m_bIsOpen = false;
        open = false;
        Resources.UnloadUnusedAssets();
        var eventParams = new System.Collections.Generic.Dictionary<string, System.Object>() {{"location",Application.loadedLevelName.ToLower()}};
        NewUpsightPlugin.FireNewUpsiteEvent("exit", "navigation", eventParams);
        MyTreasureDataPlugin.FireTreasureDataEvent("exit", "navigation", Application.loadedLevelName.ToLower());
    }

    public void OnClickNo()
    {
        SoundManager.Instance.PlayClip("Sound/SFX/Tap_4",1,false);
        ContentButtonAction.m_bIsMoveCompleted = true;
        ScenePanelActions.m_bIsMoveCompleted= true;
        HorizontalScroll.m_bScrollCompleted = true;
        PhotoShoot.m_bScrollCompleted = true;
        // Each branch undoes the pause that ShowPopUp applied for the same screen name.
        if(m_sExitingLevel=="DressUp")
        {
            m_ptrPopUp.transform.root.FindChild("MirrorPanel/Characters").GetComponent<DollManager>().ArrangeDolls();
            if(isInAnimation)
            {
                m_ptrPopUp.transform.root.FindChild("DressUpPanel/PhotoShoot/Camera").GetComponent<Animator>().enabled = true;
            }
        }
        if(m_sExitingLevel =="WatchVideo")
        {
           m_ptrPopUp.transform.root.FindChild("PanelMain/Category").GetComponent<CategoryHandler>().ScrollLock = false;
        }
        if(m_sExitingLevel== "WaterColor")
        {
            m_ptrPopUp.transform.root.FindChild("WaterColorPanel").GetComponent<WaterColorManager>().ShowGUI(true);
        }
        if(m_sExitingLevel == "MakeAScene")
        {
            // The dialog's parent is the Canvas it was attached to in ShowPopUp.
            m_ptrPopUp.transform.parent.GetComponent<PhotoCapture>().HandleParticles(true);
        }
        Destroy(m_ptrPopUp);
        m_bIsOpen = false;
        open = false;
    }
}
