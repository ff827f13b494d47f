/*
 * Shows the charm count from GameEconomyManager in a UI Text and refreshes it on charm-change
 * events. It also opens and closes a charm pop-up prefab. While the pop-up is open, ShowCharmPopUp
 * pauses scene-specific interaction according to the loaded level name, and ClosePopUp restores it
 * the same way. A static flag shared by all instances allows only one pop-up at a time. The close
 * button and the close-charm event both end in ClosePopUp.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CharmsUpdater : MonoBehaviour
{
    Text m_ptrCharmsText;
    public Animator CharmsOverlayAnimator;
    /// <summary>
    /// Static, so one open pop-up blocks ShowCharmPopUp on every instance. OnDestroy resets it so a
    /// destroyed scene cannot leave it stuck at true.
    /// </summary>
    public static bool isOpen = false;
    private GameObject m_DialoguePanel, Puzzle, PuzzlePieces, PuzzleContainer, CharmParticle;
	// Use this for initialization
	void Start ()
    {
        // Called before Charms is read for the initial text.
        GameEconomyManager.Instance.OnEnableGame();
        m_ptrCharmsText = GetComponent<Text>();
        m_ptrCharmsText.text = GameEconomyManager.Instance.Charms.ToString();

        // Only the "Puzzle" scene caches this object. ShowCharmPopUp and ClosePopUp toggle it in
        // that scene.
        if (Application.loadedLevelName == "Puzzle")
            Puzzle = GameObject.Find("EAH PUzzle");
	}

    /// <summary>
    /// The count is re-read because charm changes raised while disabled are not received. The
    /// listeners are removed again in OnDisable.
    /// </summary>
    void OnEnable()
    {
        m_ptrCharmsText = GetComponent<Text>();
        m_ptrCharmsText.text = GameEconomyManager.Instance.Charms.ToString();
        EventHandler.AddListener(EEventID.EVENT_CHANGE_CHARMS, ChangeCharms);
        EventHandler.AddListener(EEventID.EVENT_CLOSE_CHARM, CloseCharmPopUp);
    }

    void OnDisable()
    {
        EventHandler.RemoveListener(EEventID.EVENT_CHANGE_CHARMS, ChangeCharms);
        EventHandler.RemoveListener(EEventID.EVENT_CLOSE_CHARM, CloseCharmPopUp);
    }

    void OnDestroy()
    {
        isOpen = false;
        EventHandler.RemoveListener(EEventID.EVENT_CHANGE_CHARMS, ChangeCharms);
    }

    void ChangeCharms(object data)
    {
        SoundManager.Instance.PlayClip("Sound/sparkle");
        CharmsOverlayAnimator.SetTrigger("m_bCharmsChange");
        // data must be a boxed int. A value of 1 also spawns the add-charm particle, destroyed
        // after 2 seconds; any other value only updates the text and plays the sound and
        // animation.
        if ((int)data == 1)
        {
            CharmParticle = Instantiate(Resources.Load("ParticleEffects/CharmAdd"), transform.position, transform.rotation) as GameObject;
            Destroy(CharmParticle, 2);
        }
        m_ptrCharmsText.text = GameEconomyManager.Instance.Charms.ToString();
    }
    
    void DestroyCharm()
    {
        Destroy(CharmParticle.gameObject);
    }
	
	public void ShowCharmPopUp()
    {
        if (!isOpen)
        {
            SoundManager.Instance.PlayClip("Sound/Tap");
            isOpen = true;
            m_DialoguePanel = Instantiate(Resources.Load("Prefabs/ShowCharmPopUp")) as GameObject;
            m_DialoguePanel.transform.SetParent(GameObject.Find("Canvas").transform, false);
            // The pop-up's "Close" child button is wired to ClosePopUp, which clears isOpen.
            m_DialoguePanel.transform.FindChild("Close").GetComponent<Button>().onClick.AddListener(() => ClosePopUp());
            if (Application.loadedLevelName.Contains("DressUp")) {
                // In DressUp scenes, the doll's spine is disabled if the mirror panel is active;
                // otherwise both scroll flags are cleared. ClosePopUp reverses whichever branch
                // applies.
                if (transform.root.FindChild("MirrorPanel").gameObject.activeInHierarchy) {
                    transform.root.FindChild("MirrorPanel/Characters").GetComponent<DollManager>().DisableSpine();
                } else {
                    HorizontalScroll.m_bScrollCompleted = false;
                    PhotoShoot.m_bScrollCompleted = false;
                }
            }
            else if (Application.loadedLevelName == "Puzzle")
            {
                Puzzle.SetActive(false);
                // The puzzle piece and container objects are looked up on the first show and
                // cached. ClosePopUp re-enables them.
                if (PuzzlePieces == null)
                {
                    PuzzlePieces = GameObject.Find("piecesContainer");
                    PuzzleContainer = GameObject.Find("puzzleContainer");
                }
                PuzzlePieces.SetActive(false);
                PuzzleContainer.SetActive(false);
            }
            else if (Application.loadedLevelName == "MakeAScene")
            {
                ScenePanelActions.m_bIsMoveCompleted = false;
                ContentButtonAction.m_bIsMoveCompleted = false;
                transform.root.GetComponent<PhotoCapture>().HandleParticles(false);
            }
            else if (Application.loadedLevelName == "WaterColor")
                transform.root.FindChild("WaterColorPanel").GetComponent<WaterColorManager>().ShowGUI(false);
            else if (Application.loadedLevelName == "WatchVideo")
            {
                // Locks category scrolling; ClosePopUp unlocks it.
                transform.root.FindChild("PanelMain/Category").GetComponent<CategoryHandler>().ScrollLock = true;
            }   
        }
    }

    public void ClosePopUp()
    {
        SoundManager.Instance.PlayClip("Sound/Tap");
        isOpen = false;
        Destroy(m_DialoguePanel);
        if (Application.loadedLevelName.Contains("DressUp"))
        {
            if (transform.root.FindChild("MirrorPanel").gameObject.activeInHierarchy)
            {
                transform.root.FindChild("MirrorPanel/Characters").GetComponent<DollManager>().ArrangeDolls();    
            }
            else
            {
                HorizontalScroll.m_bScrollCompleted = true;
                PhotoShoot.m_bScrollCompleted = true;
            }
        }
        else if (Application.loadedLevelName == "Puzzle")
        {
            Puzzle.SetActive(true);
            PuzzlePieces.SetActive(true);
            PuzzleContainer.SetActive(true);
        }
        else if (Application.loadedLevelName == "MakeAScene")
        {
            ScenePanelActions.m_bIsMoveCompleted = true;
            ContentButtonAction.m_bIsMoveCompleted = true;
            transform.root.GetComponent<PhotoCapture>().HandleParticles(true);
        }
        else if (Application.loadedLevelName == "WaterColor")
        {
            // The GUI is brought back only when the drawing pad is not open.
            if (transform.root.FindChild("WaterColorPanel").GetComponent<WaterColorManager>().IsDrawingPadOpen)
                transform.root.FindChild("WaterColorPanel").GetComponent<WaterColorManager>().ShowGUI(false);
            else
                transform.root.FindChild("WaterColorPanel").GetComponent<WaterColorManager>().ShowGUI(true);
        }
        else if (Application.loadedLevelName == "WatchVideo")
        {
            transform.root.FindChild("PanelMain/Category").GetComponent<CategoryHandler>().ScrollLock = false;
        }
    }

    /// <summary>
    /// Adapts ClosePopUp to the event listener signature; data is ignored.
    /// </summary>
    void CloseCharmPopUp(object data)
    {
        ClosePopUp();
    }
}
