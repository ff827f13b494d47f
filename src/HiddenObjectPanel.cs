/*
 * Runs one hidden-object level inside a UI panel. Start finds the child panels, loads the item
 * prefabs and subscribes PopulateLevel to EVENT_OPEN_LEVEL. PopulateLevel turns the received
 * SceneModel into hidden items and tray thumbnails, and ItemSelected removes each found item until
 * none remain. OnLevelComplete then scores the time, grants charms and writes the model back as
 * JSON. The static HintCliked and the hint button's fill are shared by OnClickHint, its fill
 * coroutine and ResetHintButton, which Start, each level start, each reset and each completion
 * call. BackToSelection hands a completed model to MapFactory, and Update maps the Escape key onto
 * the pop-ups and the pause panel.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using System.IO;








public class HiddenObjectPanel : MonoBehaviour 
{
	/// <summary>
	/// Items still to be found in the current level; the hint always points at the first entry, and
	/// ItemSelected ends the level when the list becomes empty.
	/// </summary>
	[HideInInspector]
	public List<HiddenItem> AvailableItems;

	List<HiddenItem> FoundItems;
	/// <summary>
	/// Tray entries keyed by the hidden item's model Id, so ItemSelected can mark the matching
	/// thumbnail.
	/// </summary>
	Dictionary<int,TrayItem> TrayItemsList;

	GameObject Splash;
	GameObject Tutorial;
	Transform SelectionPanel;
	Transform GamePanel;
	Transform PausePanel;
	Transform TrayItems;
	Transform HiddenItems;
	Transform ScrollPanel;
	Transform FinishPanel;

	HiddenObjTimer GameTimer;

	Object HiddenItemPrefab;
	Object TrayItemPrefab;
	Object HiddenItemMask;

	/// <summary>
	/// Static, so it is shared by every instance; once true it blocks further hints until
	/// ResetHintButton clears it.
	/// </summary>
	public static bool HintCliked = false;

	SceneModel CurrentModel;
	string CurrentLoadingPath;

	public static Level_Difficulty ECurrentLevelDifficulty;

	EAspectRatio aspectRatio;

	Button HintButton;
	Text LevelTime;
	Text BestTime;

	Image HintImage;
	bool LevelCompleted=false;

	public int TapCount;

	Button TimerClose;

	void Start ()
	{
		LevelCompleted=false;

		// These paths must match the prefab's hierarchy; FindChild returns null for a missing
		// child, and the next gameObject or GetComponent access then throws.
		Splash = transform.FindChild("Splash").gameObject;
		Tutorial = transform.FindChild("Tutorial").gameObject;
			
		SelectionPanel = transform.FindChild("SelectionPanel");
		GamePanel = transform.FindChild("GamePanel");
		PausePanel = transform.FindChild("PausePanel");
		TrayItems = GamePanel.FindChild("ItemTray/Content");

		HiddenItems = GamePanel.FindChild("Scroll/PlayArea");
		ScrollPanel = GamePanel.FindChild("Scroll");

		HintImage = GamePanel.FindChild("Hint").GetComponent<Image>();
		FinishPanel = transform.FindChild("FinishPanel");

		HiddenItemPrefab = Resources.Load("Prefabs/HiddenObjectGame/HiddenItem");
		HiddenItemMask = Resources.Load("Prefabs/HiddenObjectGame/HiddenItemMask");
		TrayItemPrefab = Resources.Load("Prefabs/HiddenObjectGame/TrayItem");

		GameTimer = GamePanel.FindChild("Timer").GetComponent<HiddenObjTimer>();

		HintButton = GamePanel.FindChild("Hint").GetComponent<Button>();

		LevelTime = FinishPanel.FindChild("Time/CurrentTime").GetComponent<Text>();
		BestTime = FinishPanel.FindChild("Time/BestTime").GetComponent<Text>();


		SelectionPanel.FindChild("CompletionPopUp").gameObject.SetActive(false);
		SelectionPanel.FindChild("EasyCompleted").gameObject.SetActive(false);

		GamePanel.FindChild("HintPopUp").gameObject.SetActive(false);


		EventHandler.AddListener(EEventID.EVENT_OPEN_LEVEL, PopulateLevel);
		aspectRatio = Helper.FindTheAspectRatio();

		// The splash stays for three seconds before ShowTutorial swaps it for the tutorial.
		Splash.SetActive(true);
		Invoke("ShowTutorial",3);
		// Must run after HintButton is assigned above, since it writes to that button.
		ResetHintButton();
		SoundManager.Instance.PlayMusic("Sound/HOG_BgMusic",0.5f, true);


	}
	public void CloseEasyLevelPopUp()
	{
		SoundManager.Instance.PlayClip("Sound/HOG/hint tap",1,false);
		SelectionPanel.FindChild("EasylevelCompletion").gameObject.SetActive(false);
	}
	public void closeCompletionPopUp()
	{
		SoundManager.Instance.PlayClip("Sound/HOG/hint tap",1,false);
		Transform content=SelectionPanel.FindChild("LevelsNew/Content");
		SelectionPanel.FindChild("CompletionPopUp").gameObject.SetActive(false);
		for (int i = 0; i < content.childCount; i++) {
			content.GetChild(i).FindChild("IceBlast").gameObject.SetActive(false);
			content.GetChild(i).FindChild("Glow").gameObject.SetActive(false);
		}
	
	}
	public void CloseEasyCompletionPopUp()
	{
		SoundManager.Instance.PlayClip("Sound/HOG/hint tap",1,false);
		SelectionPanel.FindChild("EasyCompleted").gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Counting from 0, the fifth call shows the hint pop-up; the counter then ends at 1 rather
	/// than 0, unless ClosePopUp resets it.
	/// </summary>
	public void TapCounter()
	{
		Debug.Log("Tap Count : " +TapCount);
		if(TapCount == 4)
		{
			GamePanel.FindChild("HintPopUp").gameObject.SetActive(true);
			TapCount=0;
		}
		TapCount++;
	}
	public void ClosePopUp()
	{
		SoundManager.Instance.PlayClip("Sound/HOG/hint tap",1,false);
		GamePanel.FindChild("HintPopUp").gameObject.SetActive(false);
		TapCount = 0;
	}

	void ShowTutorial()
	{
		Splash.SetActive(false);
		Tutorial.SetActive(true);
	}

	public void HideTutorial()
	{
		SoundManager.Instance.PlayClip("Sound/HOG/hint tap",1,false);
		Tutorial.SetActive(false);
	}

	void OnDestroy()
	{
		EventHandler.RemoveListener(EEventID.EVENT_OPEN_LEVEL, PopulateLevel);
	}

	/// <summary>
	/// Called through EVENT_OPEN_LEVEL and again by ResetLevel; the cast throws if data is not a
	/// SceneModel. Resources for SceneName "A" sit under the root "HiddenObject_Levels/A/".
	/// </summary>
	void PopulateLevel(object data)
	{
		
		LevelCompleted=false;
		ResetHintButton();

		ClosePopUp();
		CurrentModel = (SceneModel)data;
		CurrentLoadingPath = "HiddenObject_Levels/" + CurrentModel.SceneName + "/";

		GamePanel.gameObject.SetActive(true);

		TapCount = 0;
		
		// A width of 0 keeps the scroll area as wide as its anchors, so only the height changes
		// per screen shape; any other aspect value keeps the previous size.
		if(aspectRatio == EAspectRatio.Android)
		{
			ScrollPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(0,1111);
		}
		else if(aspectRatio == EAspectRatio.Default)
		{
			ScrollPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(0,1050);
		}
		else if(aspectRatio == EAspectRatio.IPhone4)
		{
			ScrollPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(0,1150);
		}
		else if(aspectRatio == EAspectRatio.IPad)
		{
			ScrollPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(0,1250);
		}

		// Fresh collections each time, so a reset or a new level never keeps found items or tray
		// keys from the previous one.
		AvailableItems=  new List<HiddenItem>();
		FoundItems = new List<HiddenItem>();
		TrayItemsList = new Dictionary<int, TrayItem>();

		HiddenItems.GetComponent<Image>().sprite = Resources.Load<Sprite>(CurrentLoadingPath + CurrentModel.MainBg);

		for(int i=0;i<CurrentModel.ObjectCount;i++)
		{
			GameObject item = null;

			// Mask items read their images from the Mask folder and get the difficulty folder as
			// MaskPath; plain items read straight from the difficulty folder, e.g. Difficulty
			// "Easy" gives "HiddenObject_Levels/A/Easy/".
			if(CurrentModel.HiddenItemList[i].isMask){
				item = Instantiate(HiddenItemMask) as GameObject;
				item.GetComponent<HiddenItem>().Model = CurrentModel.HiddenItemList[i];
				item.GetComponent<HiddenItem>().FolderPath = CurrentLoadingPath + "Mask" + '/';
				item.GetComponent<HiddenItem>().MaskPath = CurrentLoadingPath + CurrentModel.Difficulty + '/';
			} else {
				item = Instantiate(HiddenItemPrefab) as GameObject;
				item.GetComponent<HiddenItem>().Model = CurrentModel.HiddenItemList[i];
				item.GetComponent<HiddenItem>().FolderPath = CurrentLoadingPath + CurrentModel.Difficulty + '/';
			}
			item.GetComponent<HiddenItem>().SetGlowImage(CurrentLoadingPath + "Glow/");
			item.transform.SetParent(HiddenItems,false);
		}

		// One tray entry for each item in AvailableItems at this point, named after that item's
		// thumbnail sprite; Dictionary.Add throws if two items share a model Id.
		for(int i=0;i<AvailableItems.Count;i++)
		{
			GameObject ItemTray = Instantiate(TrayItemPrefab) as GameObject;
			ItemTray.transform.SetParent(TrayItems,false);

			ItemTray.GetComponent<TrayItem>().SetThumbImage(CurrentLoadingPath + "Thumbs/" + AvailableItems[i].ThumbSprite.name);
			TrayItemsList.Add(AvailableItems[i].Model.Id,ItemTray.GetComponent<TrayItem>());
		}
	}

	/// <summary>
	/// Easy levels only use up the hint; Medium levels also lock the button while FillHintImage
	/// refills its image over five seconds.
	/// </summary>
	public void OnClickHint()
	{
		if (!HintCliked)
		{
			SoundManager.Instance.PlayClip("Sound/HOG/use hint",1,false);
			HintCliked = true;
			
			if(AvailableItems.Count > 0)
			{
				AvailableItems[0].ActivateHintAnimation();
			}
			if (ECurrentLevelDifficulty == Level_Difficulty.Medium)
			{
				HintButton.interactable = false;
				StartCoroutine(FillHintImage());
			}
		}
		
	}

	/// <summary>
	/// fillAmount is elapsed time divided by 5, so after 2.5 seconds of summed frame times the
	/// image is half full; once the sum reaches 5 the button becomes clickable again.
	/// </summary>
	IEnumerator FillHintImage()
	{
		float endTime = 0f;
		float WaitTime = 5f;
		while (endTime < WaitTime)
		{
			endTime += Time.deltaTime;
			yield return new WaitForSeconds(Time.deltaTime);
			HintImage.fillAmount = (1f / WaitTime) * endTime;
		}
		HintButton.interactable = true;
		
		yield return null;
	}

	/// <summary>
	/// Stopping the coroutines first keeps a running fill from writing to the image after it is
	/// shown full and clickable here.
	/// </summary>
	void ResetHintButton()
	{
		HintCliked = false;
		StopAllCoroutines();

		HintButton.interactable = true;
		HintButton.GetComponent<Image>().fillAmount=1f;

	}

	/// <summary>
	/// Matches by model Id; if nothing matches, Find returns null and Remove does nothing, but the
	/// tray lookup still throws unless the Id is a key. OnLevelComplete runs 0.2 seconds after the
	/// last item is found.
	/// </summary>
	public void ItemSelected(HiddenItem selectedItem)
	{
		AvailableItems.Remove(AvailableItems.Find(pData => pData.Model.Id == selectedItem.Model.Id));
		FoundItems.Add(selectedItem);
		TrayItemsList[selectedItem.Model.Id].MarkAsFound();
		if(AvailableItems.Count == 0)
		{
			Invoke("OnLevelComplete",0.2f);
		}
	}

	/// <summary>
	/// Reads "mm:ss" as seconds, e.g. "02:05" gives 2*60+5 = 125. A string without ':' throws
	/// IndexOutOfRangeException, and a non-numeric part throws FormatException.
	/// </summary>
	int ConvertTimeFormat(string totalTime)
	{		
		string[] timings = totalTime.Split(':');
		
		if(timings[0].StartsWith("0"))
		{
			timings[0].TrimStart('0');
		}
		if(timings[1].StartsWith("0"))
		{
			timings[1].TrimStart('0');
		}

		int min = int.Parse(timings[0]) * 60;
		int sec = int.Parse(timings[1]);
		return (min+sec);
	}

	/// <summary>
	/// Finishes the level at once, with the same scoring, reward and save as finding every item.
	/// </summary>
	public void SkipLevel()
	{
		OnLevelComplete();
	}

	void OnLevelComplete()
	{
		ResetHintButton ();

		FinishPanel.gameObject.SetActive(true);

		SoundManager.Instance.PlayClip("Sound/HOG/level complete",1,false);

		CurrentModel.isCompleted = true;

		int currentTime = ConvertTimeFormat(GameTimer.GetCurrentTime());
		
		int bestTime = ConvertTimeFormat(CurrentModel.bestTime);
		// Cutting each label at its first ':' drops a time appended on an earlier completion, so
		// times never stack up.
		BestTime.text = BestTime.text.Split(':')[0].TrimEnd();
		LevelTime.text = LevelTime.text.Split(':')[0].TrimEnd();

		// Example: best "01:30" (90) and current "01:10" (70) make the current time the new best.
		// A slower time keeps the stored best; an equal time or a best of 0 falls to the last
		// branch and takes the current time.
		if(currentTime < bestTime)
		{
			// The time is appended to the label text before its first ':', the prefab's prefix.
			BestTime.text += " : " + GameTimer.GetCurrentTime();
			LevelTime.text += " : " + GameTimer.GetCurrentTime();
			CurrentModel.bestTime = GameTimer.GetCurrentTime();
		}
		else if(currentTime > bestTime && bestTime != 0)
		{
			BestTime.text += " : " + CurrentModel.bestTime;
			LevelTime.text += " : " + GameTimer.GetCurrentTime();
			CurrentModel.bestTime = CurrentModel.bestTime;
		}
		else
		{
			BestTime.text += " : " + GameTimer.GetCurrentTime();
			LevelTime.text += " : " + GameTimer.GetCurrentTime();
			CurrentModel.bestTime = GameTimer.GetCurrentTime();
		}

		// Easy grants 5 charms and Medium 10; other difficulties grant none.
		if(ECurrentLevelDifficulty == Level_Difficulty.Easy)
			GameEconomyManager.Instance.AddCharms(5,"HiddenObjectGame","HOG_Easy_Win");
		else if(ECurrentLevelDifficulty == Level_Difficulty.Medium)
			GameEconomyManager.Instance.AddCharms(10,"HiddenObjectGame","HOG_Medium_Win");

		WyrmTale.JSON data = (WyrmTale.JSON) CurrentModel;

		string outPath=string.Empty;

		// Any difficulty other than Easy saves under the _M name. MapFactory reads
		// persistentDataPath + '/' + each AllScenes entry + ".Json", so the entry must be
		// HOG_<SceneName>_E or _M for this save to be loaded there.
		if(ECurrentLevelDifficulty == Level_Difficulty.Easy)
		{
			outPath = "/HOG_" + CurrentModel.SceneName + "_E.Json";
		}
		else
		{
			outPath = "/HOG_" + CurrentModel.SceneName + "_M.Json";
		}

		File.WriteAllText(Application.persistentDataPath + outPath, data.serialized);


		// BackToSelection checks this to decide whether the map needs refreshing.
		LevelCompleted = true;

		

		Dictionary<string,object> EventList = new Dictionary<string, object>();
		// The level number comes from the map entry named SceneName + Difficulty, the name
		// MapFactory gives each level child.
		EventList["levelNumber"] = SelectionPanel.FindChild("LevelsNew/Content/" + CurrentModel.SceneName + CurrentModel.Difficulty + "/Number/White").GetComponent<Text> ().text;
		NewUpsightPlugin.FireNewUpsiteEvent("Completed_HOG_Level",EventList);
		MyTreasureDataPlugin.FireTreasureDataEvent("Completed_HOG_Level",SelectionPanel.FindChild("LevelsNew/Content/" + CurrentModel.SceneName + CurrentModel.Difficulty + "/Number/White").GetComponent<Text> ().text);


	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so PopulateLevel builds the new items while the
	/// old ones remain children until then.
	/// </summary>
	public void ResetLevel()
	{
		TapCount = 0;
		ResetHintButton();

		GameTimer.ResetTimer();
		ClearItems();
		PausePanel.gameObject.SetActive(false);
		PopulateLevel(CurrentModel);
	}

	public void BackToSelection()
	{		
		SoundManager.Instance.PlayClip("Sound/HOG/hint tap",1,false);
		// Only a completed level refreshes the map's completion pop-ups, unlock and scroll.
		if (LevelCompleted)
		{

			SelectionPanel.GetComponent<MapFactory>().CheckLevelCompletion();
			SelectionPanel.GetComponent<MapFactory>().ReInitialiseLevelData(CurrentModel,ECurrentLevelDifficulty);
		}
		ClearItems();
		GameTimer.ResetTimer();
		GamePanel.gameObject.SetActive(false);
		PausePanel.gameObject.SetActive(false);
		SelectionPanel.gameObject.SetActive(true);
		// The blocker covers the map for one second, until CloseBlocker hides it.
		SelectionPanel.FindChild("Blocker").gameObject.SetActive(true);
		Invoke("CloseBlocker",1f);
		FinishPanel.gameObject.SetActive(false);
		TapCount = 0;
	}

	void CloseBlocker()
	{
		SelectionPanel.FindChild("Blocker").gameObject.SetActive(false);
	}

	/// <summary>
	/// Indexing up to childCount works because Destroy removes objects only at the end of the
	/// frame, so the child list doesn't shift during these loops.
	/// </summary>
	void ClearItems()
	{
		for (int i = 0; i < TrayItems.childCount; i++) {
			Destroy (TrayItems.GetChild (i).gameObject);
		}

		for (int i = 0; i < HiddenItems.childCount; i++) {
			Destroy (HiddenItems.GetChild (i).gameObject);
		}
	}

	public void PauseGame()
	{
		SoundManager.Instance.PlayClip("Sound/HOG/hint tap",1,false);
		GameTimer.PauseTimer();
		PausePanel.gameObject.SetActive(true);
	}

	public void ResumeGame()
	{
		SoundManager.Instance.PlayClip("Sound/HOG/hint tap",1,false);
		GameTimer.ResumeTimer();
		PausePanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Backgrounding the app pauses the timer and shows the pause panel; returning resumes and
	/// hides it, whether or not the player had paused first.
	/// </summary>
	void OnApplicationPause(bool isPause)
	{
		if(isPause)
			PauseGame();
		else
			ResumeGame();
	}

	/// <summary>
	/// Shows the final blast and locks the selection button for 3.5 seconds, until CloseBlast
	/// reverses both.
	/// </summary>
	public void PlayBlast()
	{
		SoundManager.Instance.PlayClip("Sound/HOG/crystal map complete",1,false);
		SelectionPanel.FindChild("FinalBlast").gameObject.SetActive(true);
		SelectionPanel.FindChild("Button").GetComponent<Button>().interactable = false;
		Invoke("CloseBlast",3.5f);
	}

	void CloseBlast()
	{
		SelectionPanel.transform.FindChild("FinalBlast").gameObject.SetActive(false);
		SelectionPanel.FindChild("Button").GetComponent<Button>().interactable = true;
	}
	
	void Update () 
	{
		// Escape closes the charms view first if it is open. On the selection screen with no exit
		// pop-up it closes the completion pop-up, else the easy-completed pop-up, else returns to
		// the hub; during play it closes the hint pop-up if shown, otherwise toggles pause.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(CharmsUpdater.isOpen)
				EventHandler.TriggerEvent(EEventID.EVENT_CLOSE_CHARM,null);
			else
			{
				if(!GamePanel.gameObject.activeInHierarchy&&!Splash.activeInHierarchy&&!Tutorial.activeInHierarchy&&!FinishPanel.gameObject.activeInHierarchy&&transform.root.FindChild("ExitPopUp(Clone)") == null)
				{
					if(SelectionPanel.FindChild("CompletionPopUp").gameObject.activeInHierarchy)
					{
						closeCompletionPopUp();
					}
					else if(SelectionPanel.FindChild("EasyCompleted").gameObject.activeInHierarchy)
					{
						CloseEasyCompletionPopUp();
					}
					else
					{
						SelectionPanel.FindChild("Logo").GetComponent<BacktoHub>().BackToHub();

					}
				} else if (GamePanel.gameObject.activeInHierarchy && transform.root.FindChild("ExitPopUp(Clone)") == null)
				{
					if (GamePanel.FindChild("HintPopUp").gameObject.activeInHierarchy == false)
					{
						if (PausePanel.gameObject.activeInHierarchy)
						{
							ResumeGame();
						}
						else
						{
							PauseGame();
						}
					}
					else
					{
						ClosePopUp();
					}
				}
			}
		}
	}
}
