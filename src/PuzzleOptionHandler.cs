/*
 * Drives the difficulty popup for one puzzle. When PUZZLE_DIFFICUILTY_SELECT arrives with a
 * PuzzleData, ShowOptions shows every child, loads the thumbnail and lights up to three hearts per
 * difficulty from that puzzle's Ratings bits. A difficulty click stores the puzzle and difficulty
 * in PersistantInfo.g_ptrPuzzleData, sends analytics and calls LoadHack. LoadHack marks the puzzle
 * read, saves the pack list to disk and starts the page-turn transition. A locked Hard first has
 * to be unlocked with 200 charms.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleOptionHandler : MonoBehaviour {
    private Image m_ptrIBg;
    private GameObject m_ptrEasy;
    private GameObject m_ptrMedium;
    private GameObject m_ptrHard;
    private GameObject m_ptrPuzzleBox;
    /// <summary>
    /// Folder prefix; the puzzle's PuzzleTexture name is appended to it to load the thumbnail.
    /// </summary>
    private string m_sPuzzleThumbPath = "SpritesArt/Puzzle Selection/PuzzleThumbNails/";
	/// <summary>
	/// The puzzle last passed to ShowOptions; the click handlers and LoadHack act on it, so
	/// ShowOptions has to run before any of them.
	/// </summary>
	private PuzzleData m_ptrPuzzleData;
    /// <summary>
    /// Indexes 0 to 2 hold the sprites for Heart_1 to Heart_3.
    /// </summary>
    private Sprite[] m_pszOffSprites;
    private Sprite[] m_pszOnSprites;
    /// <summary>
    /// Page-turn instance created by the first LoadHack; while it exists, later calls create
    /// nothing new.
    /// </summary>
    private GameObject loadPanel;
    private Animator anim;
	private AudioSource SoundSource;

	void Start () {
        m_ptrEasy = transform.FindChild("Panel/Easy").gameObject;
        m_ptrMedium = transform.FindChild("Panel/Medium").gameObject;
        m_ptrHard = transform.FindChild("Panel/Hard").gameObject;
        m_ptrPuzzleBox = transform.FindChild("Panel/PuzzleBox").gameObject;
        m_pszOnSprites = new Sprite[3];
        m_pszOffSprites = new Sprite[3];

        // Builds each path with nIter + 1, so index 0 loads Heart_1; the On set is loaded first,
        // then the Off set.
        for (int nIter = 0; nIter < 3; ++nIter){
            m_pszOnSprites[nIter] = Resources.Load<Sprite>("SpritesArt/Puzzle Selection/puzzlereward/Heart_" + (nIter + 1).ToString() + "_On");
        }
        for (int nIter = 0; nIter < 3; ++nIter){
            m_pszOffSprites[nIter] = Resources.Load<Sprite>("SpritesArt/Puzzle Selection/puzzlereward/Heart_" + (nIter + 1).ToString() + "_Off");
        }
        
        EventHandler.AddListener(EEventID.PUZZLE_DIFFICUILTY_SELECT, ShowOptions);
    }

    void OnDestroy(){
        EventHandler.RemoveListener(EEventID.PUZZLE_DIFFICUILTY_SELECT, ShowOptions);
    }

    public void HideOptions(){
		SoundSource=SoundManager.Instance.PlayClip("Sound/Tap",1.0f,false);
        // Hides the popup by deactivating every direct child; ShowOptions reactivates them the
        // same way.
        for (int nIter = 0; nIter < transform.childCount; ++nIter){
            transform.GetChild(nIter).gameObject.SetActive(false);
        }
    }
    public void ShowOptions(object data){
        m_ptrPuzzleData = (PuzzleData)data;
        // The lock icon on Hard follows the puzzle's HardLocked flag.
        if(!m_ptrPuzzleData.HardLocked)
            m_ptrHard.transform.FindChild("HeartLock").gameObject.SetActive(false);
        else
            m_ptrHard.transform.FindChild("HeartLock").gameObject.SetActive(true);

        for (int nIter = 0; nIter < transform.childCount; ++nIter){
            transform.GetChild(nIter).gameObject.SetActive(true);
        }

        m_ptrPuzzleBox.transform.FindChild("Thumbnail").GetComponent<Image>().sprite = Resources.Load<Sprite>(m_sPuzzleThumbPath 
            + m_ptrPuzzleData.PuzzleTexture);

        // Every heart is set to off first, because this handler is reused for each selected puzzle
        // and would otherwise keep hearts lit from the previous one.
        for (int nIter = 1; nIter <= 3; ++nIter)
        {
            m_ptrEasy.transform.FindChild("Heart_" + nIter).GetComponent<Image>().sprite = m_pszOffSprites[nIter - 1];
            m_ptrMedium.transform.FindChild("Heart_" + nIter).GetComponent<Image>().sprite = m_pszOffSprites[nIter - 1];
            m_ptrHard.transform.FindChild("Heart_" + nIter).GetComponent<Image>().sprite = m_pszOffSprites[nIter - 1];
        }

        // Ratings holds bit flags per difficulty, written by PuzzleHUD: 0x01 lights Heart_1 (first
        // completion), 0x02 lights Heart_2 (no hints) and 0x04 lights Heart_3 (new best time). For
        // example, 0x05 lights Heart_1 and Heart_3.
        if((m_ptrPuzzleData.Ratings[(int)EPuzzleDifficuilty.Easy] & 0x01)==0x01)
            m_ptrEasy.transform.FindChild("Heart_1").GetComponent<Image>().sprite = m_pszOnSprites[0];
        if ((m_ptrPuzzleData.Ratings[(int)EPuzzleDifficuilty.Easy] & 0x02) == 0x02)
            m_ptrEasy.transform.FindChild("Heart_2").GetComponent<Image>().sprite = m_pszOnSprites[1];
        if ((m_ptrPuzzleData.Ratings[(int)EPuzzleDifficuilty.Easy] & 0x04) == 0x04)
            m_ptrEasy.transform.FindChild("Heart_3").GetComponent<Image>().sprite = m_pszOnSprites[2];

        if ((m_ptrPuzzleData.Ratings[(int)EPuzzleDifficuilty.Medium] & 0x01) == 0x01)
            m_ptrMedium.transform.FindChild("Heart_1").GetComponent<Image>().sprite = m_pszOnSprites[0];
        if ((m_ptrPuzzleData.Ratings[(int)EPuzzleDifficuilty.Medium] & 0x02) == 0x02)
            m_ptrMedium.transform.FindChild("Heart_2").GetComponent<Image>().sprite = m_pszOnSprites[1];
        if ((m_ptrPuzzleData.Ratings[(int)EPuzzleDifficuilty.Medium] & 0x04) == 0x04)
            m_ptrMedium.transform.FindChild("Heart_3").GetComponent<Image>().sprite = m_pszOnSprites[2];

        if ((m_ptrPuzzleData.Ratings[(int)EPuzzleDifficuilty.Hard] & 0x01) == 0x01)
            m_ptrHard.transform.FindChild("Heart_1").GetComponent<Image>().sprite = m_pszOnSprites[0];
        if ((m_ptrPuzzleData.Ratings[(int)EPuzzleDifficuilty.Hard] & 0x02) == 0x02)
            m_ptrHard.transform.FindChild("Heart_2").GetComponent<Image>().sprite = m_pszOnSprites[1];
        if ((m_ptrPuzzleData.Ratings[(int)EPuzzleDifficuilty.Hard] & 0x04) == 0x04)
            m_ptrHard.transform.FindChild("Heart_3").GetComponent<Image>().sprite = m_pszOnSprites[2];
    }
    public void LoadHack()
    {
        // Adds the read bit to the existing flags, then pushes the changed puzzle into the shared
        // pack list and writes that list to PuzzlePacks.JSON in persistent storage.
        m_ptrPuzzleData.StateFlag |= (int)PState.EStateRead;
        PuzzleGrid.PuzzlePacks.UpdateList(m_ptrPuzzleData);
        PuzzleGrid.PuzzlePacks.SaveToFile(Application.persistentDataPath + "/PuzzlePacks.JSON");

		HotSpots.ActivityType = EActivityType.EPlayPuzzle;
		Debug.Log("set activity type " + HotSpots.ActivityType);
        // Only the first call spawns the reverse page turn and the overlay; the overlay is
        // parented to the root of this object's hierarchy without keeping its world position.
        if (loadPanel == null)
        {
            loadPanel = Instantiate(Resources.Load("Prefabs/PageTurn Reverse")) as GameObject;
            loadPanel.GetComponent<PageLoad>().PlayReverseNew();// play the page turning animation in reverse

            GameObject overlay = Instantiate(Resources.Load("Prefabs/PageOverlay")) as GameObject;
            overlay.transform.SetParent(transform.root, false);
        }
        else
        {
            Debug.Log("load panel exists already. Is this the problem ?");
        }
    }
	
	// click event dispatch from the button
    public void OnClickEasy() {

        Debug.Log("clicked easy");
        MyUpsightPlugin.FireUpsightEvent("easy_mode", Constant.UPSIGHTUSER, "puzzle", string.Empty, 0);
        SoundSource = SoundManager.Instance.PlayClip("Sound/Tap", 1.0f, false);
        // Stores the puzzle paired with Easy; PuzzleHUD reads the key for IDs, ratings and times,
        // and the value for the cooldown and the array index.
        PersistantInfo.g_ptrPuzzleData = new KeyValuePair<PuzzleData, EPuzzleDifficuilty>(m_ptrPuzzleData, EPuzzleDifficuilty.Easy);

        // upsight event
        bool isNew = (PersistantInfo.g_ptrPuzzleData.Key.StateFlag == (int)PState.EWinterPack || PersistantInfo.g_ptrPuzzleData.Key.StateFlag == (int)PState.EStateNew);
        Dictionary<string, object> events = new Dictionary<string, object>();
        events["PuzzleName"] = m_ptrPuzzleData.PuzzleTexture;
        events["isNew"] = isNew;
        Debug.Log("PuzzleName : " + events["PuzzleName"] + " , New : " + events["isNew"]);
        NewUpsightPlugin.FireNewUpsiteEvent("Puzzle_Played", "Puzzles", events);

        LoadHack();
    }
    /// <summary>
    /// Same sequence as OnClickEasy but with Medium, and without the debug log.
    /// </summary>
    public void OnClickMedium() {
        MyUpsightPlugin.FireUpsightEvent("medium_mode", Constant.UPSIGHTUSER, "puzzle", string.Empty, 0);
        SoundSource=SoundManager.Instance.PlayClip("Sound/Tap",1.0f,false);
        PersistantInfo.g_ptrPuzzleData = new KeyValuePair<PuzzleData, EPuzzleDifficuilty>(m_ptrPuzzleData, EPuzzleDifficuilty.Medium);

        // upsight event
        bool isNew = (PersistantInfo.g_ptrPuzzleData.Key.StateFlag == (int)PState.EWinterPack || PersistantInfo.g_ptrPuzzleData.Key.StateFlag == (int)PState.EStateNew);
        Dictionary<string, object> events = new Dictionary<string, object>();
        events["PuzzleName"] = m_ptrPuzzleData.PuzzleTexture;
        events["isNew"] = isNew;
        Debug.Log("PuzzleName : " + events["PuzzleName"] + " , New : " + events["isNew"]);
        NewUpsightPlugin.FireNewUpsiteEvent("Puzzle_Played", "Puzzles", events);

        LoadHack();
    }
    public void OnClickHard() {
        MyUpsightPlugin.FireUpsightEvent("hard_mode", Constant.UPSIGHTUSER, "puzzle", string.Empty, 0);
        // With at least 200 charms, a locked Hard is unlocked: the lock icon is hidden,
        // RemoveCharms is called and the pack list is saved. The puzzle does not start, so a
        // second click is needed. With fewer charms, nothing happens beyond the analytics event.
        if (m_ptrPuzzleData.HardLocked){
            int nCharms = GameEconomyManager.Instance.Charms;
            if (nCharms >= 200){
                m_ptrPuzzleData.HardLocked = false;
                m_ptrHard.transform.FindChild("HeartLock").gameObject.SetActive(false);
                PuzzleGrid.PuzzlePacks.UpdateList(m_ptrPuzzleData);
                GameEconomyManager.Instance.RemoveCharms(-200, Application.loadedLevelName, m_ptrPuzzleData.PuzzleTexture);
                PuzzleGrid.PuzzlePacks.SaveToFile(Application.persistentDataPath + "/PuzzlePacks.JSON");
            }
        }
        else
        {
            SoundSource=SoundManager.Instance.PlayClip("Sound/Tap",1.0f,false);
            // Same start sequence as the other difficulties, reached only once Hard is unlocked.
            PersistantInfo.g_ptrPuzzleData = new KeyValuePair<PuzzleData, EPuzzleDifficuilty>(m_ptrPuzzleData, EPuzzleDifficuilty.Hard);

            // upsight event
            bool isNew = (PersistantInfo.g_ptrPuzzleData.Key.StateFlag == (int)PState.EWinterPack || PersistantInfo.g_ptrPuzzleData.Key.StateFlag == (int)PState.EStateNew);
            Dictionary<string, object> events = new Dictionary<string, object>();
            events["PuzzleName"] = m_ptrPuzzleData.PuzzleTexture;
            events["isNew"] = isNew;
            Debug.Log("PuzzleName : " + events["PuzzleName"] + " , New : " + events["isNew"]);
            NewUpsightPlugin.FireNewUpsiteEvent("Puzzle_Played", "Puzzles", events);

            LoadHack();
        }
    }
}
