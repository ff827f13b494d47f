/*
 * Runs the in-puzzle HUD: the hint cooldown, pause handling, Escape navigation and the award
 * screen shown after a solve. Start and Reset pick the hint cooldown from the difficulty stored in
 * PersistantInfo.g_ptrPuzzleData, and Start registers for the solved and pause events that
 * EventHandler delivers. Hint starts a cooldown that Update counts down each frame while it keeps
 * the Hint button disabled. PuzzleSolved picks the award, writes rating bits and the best time
 * back into the puzzle's data, and sets a flag that the next Update consumes to switch on the
 * matching banners.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzleHUD : MonoBehaviour {
    private GameObject m_ptrCanvas;
    private GameObject m_ptrHourGlass;
    /// <summary>
    /// Prefab instantiated once per accepted hint press and attached under the Hint button.
    /// </summary>
    public GameObject m_ptrHintEffect;
    public float RateScreenIntervel;
    private AudioSource SoundSource;

    // Hint variables
    private bool m_bIsHintClicked;
    /// <summary>
    /// Stays true from the first hint until Reset, and blocks the no-hint award in PuzzleSolved.
    /// </summary>
    private bool m_bHintUsed;
    private float m_fHintTimer;
    /// <summary>
    /// Cooldown length in seconds, chosen per difficulty in Start and Reset.
    /// </summary>
    private float m_fHintInterval;

    // Game state variables
    private bool m_bIsPuzzleSolved;
    private bool m_bGamePaused;
    /// <summary>
    /// Set by PuzzleSolved and cleared by Update after one pass, so the banner objects are switched
    /// only once per solve.
    /// </summary>
    private bool m_bReadyForWinScreen;
    private float m_fPuzzleSolvedAt;
    
    // Initialize variables
	void Start(){
		// The canvas is found by name and the hourglass as a sibling under the same parent;
		// OnPause and the win screen reuse both.
		m_ptrCanvas = GameObject.Find("Canvas");
        m_ptrHourGlass = transform.parent.FindChild("Hourglass").gameObject;
        // Clears the static flag left by an earlier win, so Escape cannot jump to puzzle selection
        // before this puzzle's win transitions finish.
        WinAnimationHandler.TransitionsDone =false;

        // Easy waits 2 seconds between hints, Medium 30 and Hard 60. Any other value leaves the
        // interval at 0, so the cooldown ends on the first frame after a press.
        switch (PersistantInfo.g_ptrPuzzleData.Value)
        {
            case EPuzzleDifficuilty.Easy:
                m_fHintInterval = 2.0f;
                break;
            case EPuzzleDifficuilty.Medium:
                m_fHintInterval = 30.0f;
                break;
            case EPuzzleDifficuilty.Hard:
                m_fHintInterval = 60.0f;
                break;
        }

        // The matching RemoveListener calls are in OnDestroy.
        EventHandler.AddListener(EEventID.PUZZLE_SOLVED, PuzzleSolved);
        EventHandler.AddListener(EEventID.EVENT_GAME_PAUSE, OnPause);
        
        // PuzzleID counts from zero, so adding 1 labels puzzle 0 as "puzzle_1".
        MyUpsightPlugin.FireUpsightEvent("start_puzzle", Constant.UPSIGHTUSER, "puzzle", "puzzle_" + (PersistantInfo.g_ptrPuzzleData.Key.PuzzleID + 1).ToString(), 0);
        MyTreasureDataPlugin.FireTreasureDataEvent("start_puzzle", "puzzle", PersistantInfo.g_ptrPuzzleData.Value.ToString(), PersistantInfo.g_ptrPuzzleData.Key.PuzzleTexture);
	}

    // Pause event handalor
    private void OnPause(object data){
        // The pause event carries a bool: true pauses, false resumes.
        m_bGamePaused = (bool)data;
        if (m_bGamePaused){
            // Pausing shows the pause panel and freezes the hourglass animation; resuming only
            // restarts the animation and leaves the panel as it is.
            m_ptrCanvas.transform.FindChild("PuzzleHUdPanel").gameObject.SetActive(true);
            m_ptrHourGlass.GetComponent<Animator>().enabled = false;
        }
        else{
            m_ptrHourGlass.GetComponent<Animator>().enabled = true;
        }
    }

    // Reset the puzzle for a replay
    public void Reset(){
        // Restores the same cooldown length that Start chose for the current difficulty.
        switch (PersistantInfo.g_ptrPuzzleData.Value) {
            case EPuzzleDifficuilty.Easy:
                m_fHintInterval = 2.0f;
                break;
            case EPuzzleDifficuilty.Medium:
                m_fHintInterval = 30.0f;
                break;
            case EPuzzleDifficuilty.Hard:
                m_fHintInterval = 60.0f;
                break;
        }
        // Clearing m_bHintUsed makes the replay eligible for the no-hint award again.
        m_bHintUsed = false;
        m_bIsHintClicked = false;
        m_bIsPuzzleSolved = false;
        WinAnimationHandler.TransitionsDone =false;
        // Re-enables the Hint button in case a cooldown was still running when the replay began.
        transform.parent.FindChild("Hint").GetComponent<Button>().interactable = true;
        // Sending a resume through the event system runs OnPause, which clears m_bGamePaused and
        // restarts the hourglass animator.
        EventHandler.TriggerEvent(EEventID.EVENT_GAME_PAUSE,false);
        
        MyUpsightPlugin.FireUpsightEvent("start_puzzle_over_again", Constant.UPSIGHTUSER, "puzzle", "puzzle_" + (PersistantInfo.g_ptrPuzzleData.Key.PuzzleID + 1).ToString(), 0);
        MyTreasureDataPlugin.FireTreasureDataEvent("restart_puzzle", "puzzle", PersistantInfo.g_ptrPuzzleData.Value.ToString(), PersistantInfo.g_ptrPuzzleData.Key.PuzzleTexture);
    }

    // Handle keypresses and update hint timer
    void Update(){
        // The timer grows by each frame's time, and the button stays disabled until the timer
        // passes the interval. On Medium, for example, the button becomes clickable once about 30
        // seconds have passed and counting stops. After a solve the timer no longer advances.
        if (!m_bIsPuzzleSolved && m_bIsHintClicked){
            m_fHintTimer += Time.deltaTime;
            if (m_fHintTimer <= m_fHintInterval){
                transform.parent.FindChild("Hint").GetComponent<Button>().interactable = false;
            }
            else{
                m_bIsHintClicked = false;
                transform.parent.FindChild("Hint").GetComponent<Button>().interactable = true;
            }
        }

        // Each branch sets both the GameObject and the Image of the banners for the current award
        // and turns the others off; combined awards such as PERFECT_NOHINTS light two banners. If
        // no branch matches, only the WinRating panel is shown.
        if (m_bReadyForWinScreen){
            m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating").gameObject.SetActive(true);           
            if (PersistantInfo.gLastAchievement == Achievements.PERFECT){
                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/PerfectPuzzle").gameObject.SetActive(true);
                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/NoHints").gameObject.SetActive(false);
                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/FastestTime").gameObject.SetActive(false);

                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/PerfectPuzzle").GetComponent<Image>().enabled = true;
                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/NoHints").GetComponent<Image>().enabled = false;
                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/FastestTime").GetComponent<Image>().enabled = false;
            }
            else if (PersistantInfo.gLastAchievement == Achievements.NOHINTS){
                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/PerfectPuzzle").gameObject.SetActive(false);
                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/NoHints").gameObject.SetActive(true);
                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/FastestTime").gameObject.SetActive(false);

                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/NoHints").GetComponent<Image>().enabled = true;
                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/PerfectPuzzle").GetComponent<Image>().enabled = false;
                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/FastestTime").GetComponent<Image>().enabled = false;
            }
            else if (PersistantInfo.gLastAchievement == Achievements.FASTEST){
                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/PerfectPuzzle").gameObject.SetActive(false);
                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/NoHints").gameObject.SetActive(false);
                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/FastestTime").gameObject.SetActive(true);

                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/FastestTime").GetComponent<Image>().enabled = true;
                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/PerfectPuzzle").GetComponent<Image>().enabled = false;
                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/NoHints").GetComponent<Image>().enabled = false;
            }
            else if (PersistantInfo.gLastAchievement == Achievements.PERFECT_NOHINTS){
                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/PerfectPuzzle").gameObject.SetActive(true);
                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/NoHints").gameObject.SetActive(true);
                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/FastestTime").gameObject.SetActive(false);

                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/PerfectPuzzle").GetComponent<Image>().enabled = true;
                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/NoHints").GetComponent<Image>().enabled = true;
                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/FastestTime").GetComponent<Image>().enabled = false;
            }
            else if (PersistantInfo.gLastAchievement == Achievements.FASTEST_NOHINTS){
                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/PerfectPuzzle").gameObject.SetActive(false);
                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/NoHints").gameObject.SetActive(true);
                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/FastestTime").gameObject.SetActive(true);

                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/PerfectPuzzle").GetComponent<Image>().enabled = false;
                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/NoHints").GetComponent<Image>().enabled = true;
                m_ptrCanvas.transform.FindChild("PuzzleWinScreen/WinRating/BannerSmall/FastestTime").GetComponent<Image>().enabled = true;
            }

            m_bReadyForWinScreen = false;
        }

        // Escape is ignored during the first 2 seconds after the level loads and whenever the
        // tutorial has already handled the key.
        if (Input.GetKeyDown(KeyCode.Escape) && !TutorialManager.g_EscHandled && Time.timeSinceLevelLoad >2.0f){
            BacktoHub Hub = transform.parent.FindChild("Logo").GetComponent<BacktoHub>();

            // While the charm panel is closed and the puzzle is unsolved, Escape switches between
            // the pause screen and the game.
            if (!m_bIsPuzzleSolved&& !CharmsUpdater.isOpen){
                if (!m_bGamePaused)
                    Hub.PauseScreen();
                else
                    Hub.ResumeGame();
            }
            else if (m_bIsPuzzleSolved&& !CharmsUpdater.isOpen){
                // After a solve, Escape returns to puzzle selection only once the win transitions
                // have finished; before that it does nothing.
                if(WinAnimationHandler.TransitionsDone){
                    Hub.BackToPuzzleSelection();
                }
            }
            else if (CharmsUpdater.isOpen){
                EventHandler.TriggerEvent(EEventID.EVENT_CLOSE_CHARM);             
            }
        }
    }

    // Pause the game on application pause
    private void OnApplicationPause(bool isPause){
        // Losing focus only pauses the game; resuming needs a separate resume event.
        if (isPause)
            EventHandler.TriggerEvent(EEventID.EVENT_GAME_PAUSE,true);
    }

    void OnDestroy(){
        // Removes the two listeners added in Start so EventHandler stops calling into this
        // destroyed instance.
        EventHandler.RemoveListener(EEventID.PUZZLE_SOLVED, PuzzleSolved);
        EventHandler.RemoveListener(EEventID.EVENT_GAME_PAUSE,OnPause);
    }

    public void ExitToHub(){
        MySceneManager.Instance.LoadLevelAsynchrounously("Hub");
    }

    public void Hint(){
        // A hint is given only before the puzzle is solved and after the tutorial has been
        // handled; other presses do nothing.
        if (!m_bIsPuzzleSolved && PuzzleTutorial.isHandled){
            SoundSource=SoundManager.Instance.PlayClip("Sound/SFX/Puzzle/hint", 1.0f, false);
            m_bIsHintClicked = true;
            m_bHintUsed = true;
            // Setting the timer to 0 starts a fresh cooldown that Update counts.
            m_fHintTimer = 0.0f;

            GameObject effect = Instantiate(m_ptrHintEffect) as GameObject;
            // Passing false keeps the effect's local position, so it is placed relative to the
            // Hint button.
            effect.transform.SetParent(transform.parent.FindChild("Hint"), false);
            // Broadcasts the hint request through EventHandler to whichever listener handles it.
            EventHandler.TriggerEvent(EEventID.PUZZLE_HINT_REQUEST);

            MyUpsightPlugin.FireUpsightEvent("use_hint", Constant.UPSIGHTUSER, "puzzle", "puzzle_" + (PersistantInfo.g_ptrPuzzleData.Key.PuzzleID + 1).ToString(), 0);
            MyTreasureDataPlugin.FireTreasureDataEvent("used_hint", "puzzle", PersistantInfo.g_ptrPuzzleData.Value.ToString(), PersistantInfo.g_ptrPuzzleData.Key.PuzzleTexture);
        }
    }

    /// <summary>
    /// Formats seconds as MM:SS, rounding up to whole seconds. Example: 125.2 gives 126, so the
    /// result is "02:06". Anything that rounds up to 60 or more has minutes, so 59.5 and 60.0 both
    /// give "01:00".
    /// </summary>
    public string ConvertTimeToText(float TimeInSeconds){
        int Minutes=0;
        int Seconds=0;
        string FinalText=string.Empty;

        if (TimeInSeconds > 59.0f){
            // Ten or more minutes need no padding, so 600.0 gives "10:00".
            Minutes = Mathf.CeilToInt(TimeInSeconds) / 60;
            if (Minutes < 10)
                FinalText = "0";

            FinalText += Minutes.ToString();
            Seconds = Mathf.CeilToInt(TimeInSeconds) - (60* Minutes);
            FinalText += ':';
            if (Seconds < 10)
                FinalText += "0";

            FinalText += Seconds.ToString();
            return FinalText;
        }
        else{
            // This path only ever sees a rounded value up to 59, so the seconds follow "00:"
            // directly; 7.2 rounds up to 8 and gives "00:08".
            FinalText = "00:";
            if (Mathf.CeilToInt(TimeInSeconds) < 10)
                FinalText += "0";
            FinalText += Mathf.CeilToInt(TimeInSeconds).ToString();
        }
        return FinalText;
    }

    public void PuzzleSolved(object data){
        // data carries the elapsed solve time as a float; it is cut down to whole seconds before
        // it is compared or stored.
        SoundSource = SoundManager.Instance.PlayClip("Sound/SFX/Puzzle/puzzle happy 1", 1.0f , false);
        m_bIsPuzzleSolved = true;
        // Starting from None lets the checks below build up the award step by step.
        PersistantInfo.gLastAchievement = Achievements.None;

        MyUpsightPlugin.FireUpsightEvent("puzzle_completed", Constant.UPSIGHTUSER, "puzzle", "puzzle_" + (PersistantInfo.g_ptrPuzzleData.Key.PuzzleID + 1).ToString(), 0);
        MyTreasureDataPlugin.FireTreasureDataEvent("puzzle_completed", "puzzle", PersistantInfo.g_ptrPuzzleData.Value.ToString(), PersistantInfo.g_ptrPuzzleData.Key.PuzzleTexture);

        // Determine what the player has earned
        if (PersistantInfo.g_ptrPuzzleData.Key.FinishTime[(int)PersistantInfo.g_ptrPuzzleData.Value]==0){
            PersistantInfo.gLastAchievement = Achievements.PERFECT;
            PersistantInfo.g_ptrPuzzleData.Key.Ratings[(int)PersistantInfo.g_ptrPuzzleData.Value] |= 0x01;
            PersistantInfo.g_ptrPuzzleData.Key.FinishTime[(int)PersistantInfo.g_ptrPuzzleData.Value] = (int)((float)data);
        }
        else if ((int)((float)data) < PersistantInfo.g_ptrPuzzleData.Key.FinishTime[(int)PersistantInfo.g_ptrPuzzleData.Value]){
            PersistantInfo.gLastAchievement = Achievements.FASTEST;
            PersistantInfo.g_ptrPuzzleData.Key.Ratings[(int)PersistantInfo.g_ptrPuzzleData.Value] |= 0x04;
            PersistantInfo.g_ptrPuzzleData.Key.FinishTime[(int)PersistantInfo.g_ptrPuzzleData.Value] = (int)((float)data);
        }

        // Solving without a hint earns bit 0x02 and upgrades the award to its _NOHINTS form. The
        // stored time is replaced only by a faster one, so a slower run keeps the best time.
        if (!m_bHintUsed){
            if (PersistantInfo.gLastAchievement == Achievements.PERFECT)
                PersistantInfo.gLastAchievement = Achievements.PERFECT_NOHINTS;
            else if (PersistantInfo.gLastAchievement == Achievements.FASTEST)
                PersistantInfo.gLastAchievement = Achievements.FASTEST_NOHINTS;
            else if (PersistantInfo.gLastAchievement == Achievements.None)
                PersistantInfo.gLastAchievement = Achievements.NOHINTS;

            PersistantInfo.g_ptrPuzzleData.Key.Ratings[(int)PersistantInfo.g_ptrPuzzleData.Value] |= 0x02;
            if ((int)((float)data) < PersistantInfo.g_ptrPuzzleData.Key.FinishTime[(int)PersistantInfo.g_ptrPuzzleData.Value])
                PersistantInfo.g_ptrPuzzleData.Key.FinishTime[(int)PersistantInfo.g_ptrPuzzleData.Value] = (int)((float)data);
        }

        // Reached when a hint was used and the run was neither the first nor a faster one; the
        // banner then shows PERFECT without any rating bit being set.
        if (PersistantInfo.gLastAchievement == Achievements.None)
            PersistantInfo.gLastAchievement = Achievements.PERFECT;

        m_fPuzzleSolvedAt = Time.time;
        // The banners are switched on by the next Update rather than here.
        m_bReadyForWinScreen = true;
    }
}
