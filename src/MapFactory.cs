/*
 * Builds the level-selection map from saved progress. Start reads one JSON save per AllScenes
 * entry into LoadedLevels and locks each level whose predecessor isn't completed. It then binds
 * each model to the pre-placed child named by its 1-based position, renames that child SceneName +
 * Difficulty, highlights the level to play and scrolls to it. LoadedLevels, AllScenes and the
 * numbered children share one order. After a level is won, HiddenObjectPanel calls
 * CheckLevelCompletion for the completion pop-ups and ReInitialiseLevelData to record the model,
 * unlock the next level and replay the highlight.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;




public class MapFactory : MonoBehaviour 
{
	/// <summary>
	/// Save file names without extension, read from persistentDataPath in this order.
	/// </summary>
	public List<string> AllScenes;
	Transform LevelContainer;
	Object LevelPrefab;

	List<SceneModel> LoadedLevels;

	void Start () 
	{
		LoadedLevels = new List<SceneModel>();

		LevelContainer = transform.FindChild("LevelsNew/Content");
		LevelPrefab = Resources.Load("Prefabs/HiddenObjectGame/LevelPrefab") as GameObject;

		// The order matters: locks depend on the loaded completion flags, and finding a child by
		// level name only works after GenerateLevels has renamed the children.
		AddLevelsToList();
		ReviseLockedLevels();
		GenerateLevels();		

		string levelName = GetCurrentLevelToPlay();

		// An empty name means the last level is unlocked and completed, so every highlight is
		// cleared.
		if(levelName != string.Empty)
		{
			LevelContainer.FindChild(levelName).FindChild("Glow").gameObject.SetActive(true);
			LevelContainer.FindChild(levelName).FindChild("Color").gameObject.SetActive(false);
		}
		else
		{
			for (int i = 0; i < LevelContainer.childCount; i++) {
				LevelContainer.GetChild(i).FindChild("IceBlast").gameObject.SetActive(false);
				LevelContainer.GetChild(i).FindChild("Glow").gameObject.SetActive(false);
				LevelContainer.GetChild(i).FindChild("Color").gameObject.SetActive(true);
			}
			// The map then scrolls to the last level.
			levelName = LevelContainer.GetChild(LevelContainer.childCount - 1).name;
		}

		// The argument counts from the end of the container, e.g. with 12 children the first child
		// gives 12 and the last gives 1.
		SetScrollPosition(LevelContainer.childCount - LevelContainer.FindChild(levelName).GetSiblingIndex());

	}

	/// <summary>
	/// Updates the level found by SceneName + difficulty name, then unlocks the next entry in
	/// LoadedLevels and replaces its list slot, so GetCurrentLevelToPlay sees the change before
	/// UnlockEffect plays on the level it returns.
	/// </summary>
	public void ReInitialiseLevelData(SceneModel model,Level_Difficulty difficulty)
	{
		LevelContainer.FindChild(model.SceneName + difficulty.ToString()).GetComponent<SceneData>().IsCompleted = model.isCompleted;
		LevelContainer.FindChild(model.SceneName + difficulty.ToString()).GetComponent<SceneData>().Model = model;

		string NextLevel = GetNextLevelToUnlock(model.SceneName,difficulty.ToString());
		if(NextLevel != string.Empty)
		{
			SceneModel unlockedModel = LevelContainer.FindChild(NextLevel).GetComponent<SceneData>().Model;
			unlockedModel.isLocked = false;

			LevelContainer.FindChild(NextLevel).GetComponent<SceneData>().Model = unlockedModel;

			for (int j = 0; j < LoadedLevels.Count; j++)
			{
				if(LoadedLevels[j].SceneName == unlockedModel.SceneName && LoadedLevels[j].Difficulty == unlockedModel.Difficulty)
				{
					LoadedLevels[j] = unlockedModel;
				}
			}
			

			string levelName = GetCurrentLevelToPlay();
			if(levelName != string.Empty)
			{
				UnlockEffect(levelName);
			}
		}
		else
		{
			for (int i = 0; i < LevelContainer.childCount; i++) {
				LevelContainer.GetChild(i).FindChild("IceBlast").gameObject.SetActive(false);
				LevelContainer.GetChild(i).FindChild("Glow").gameObject.SetActive(false);
				LevelContainer.GetChild(i).FindChild("Color").gameObject.SetActive(true);
			}
			// The last level was completed; the map stays on it.
			NextLevel = LevelContainer.GetChild(LevelContainer.childCount - 1).name;
		}

		SetScrollPosition(LevelContainer.childCount - LevelContainer.FindChild(NextLevel).GetSiblingIndex());

	}

	/// <summary>
	/// Resets every level to its plain look, then gives only the named level the ice blast and glow
	/// and hides its Color child.
	/// </summary>
	void UnlockEffect(string levelName)
	{
		for (int i = 0; i < LevelContainer.childCount; i++) {
			LevelContainer.GetChild(i).FindChild("IceBlast").gameObject.SetActive(false);
			LevelContainer.GetChild(i).FindChild("Glow").gameObject.SetActive(false);
			LevelContainer.GetChild(i).FindChild("Color").gameObject.SetActive(true);
		}
		SoundManager.Instance.PlayClip("Sound/HOG/level unlock",1,false);
		LevelContainer.FindChild(levelName).FindChild("IceBlast").gameObject.SetActive(true);
		LevelContainer.FindChild(levelName).FindChild("Glow").gameObject.SetActive(true);
		LevelContainer.FindChild(levelName).FindChild("Color").gameObject.SetActive(false);

	}
		
	/// <summary>
	/// Walks every entry, so the last unlocked one wins; e.g. with the first four unlocked it
	/// returns the fourth's name. If the final entry is unlocked and completed, the result is
	/// empty.
	/// </summary>
	string GetCurrentLevelToPlay()
	{
		string levelName = string.Empty;
		for (int i = 0; i < LoadedLevels.Count; i++)
		{		
			if(!LoadedLevels[i].isLocked)
			{
				if(i != 0 && i != (LoadedLevels.Count - 1))
				{
					levelName = LoadedLevels[i].SceneName + LoadedLevels[i].Difficulty;
				}
				else if(i == 0)
				{
					levelName = LoadedLevels[0].SceneName + LoadedLevels[0].Difficulty;
				}
				else if(i == (LoadedLevels.Count - 1))
				{
					if(!LoadedLevels[i].isCompleted)
					{
						levelName = LoadedLevels[LoadedLevels.Count-1].SceneName + LoadedLevels[LoadedLevels.Count-1].Difficulty;
					}
					else				
					{				
						levelName = string.Empty;
					}
				}
			}
		}
		return levelName;
	}

	void AddLevelsToList()
	{
		string outPath=null;
		for(int i = 0; i < AllScenes.Count; i++)
		{
			outPath = Application.persistentDataPath +  '/' + AllScenes[i] + ".Json";
			WyrmTale.JSON map = new WyrmTale.JSON();
			// File.ReadAllText throws if a save is missing, which stops the map from being built.
			string jsonData = File.ReadAllText(outPath);
			
			map.serialized = jsonData;
			
			SceneModel data = (SceneModel) map;
			
			LoadedLevels.Add(data);
		}
	}

	/// <summary>
	/// The first level is always open; each later level opens only when the one before it is
	/// completed, e.g. completed flags true, false give unlocked, unlocked, locked for three
	/// levels.
	/// </summary>
	void ReviseLockedLevels()
	{
		for (int i = 0; i < LoadedLevels.Count; i++) {
			if(i == 0)
			{
				LoadedLevels[i].isLocked = false;
			}
			else
			{
				LoadedLevels[i].isLocked = !LoadedLevels[i-1].isCompleted;
			}
		}
	}

	void GenerateLevels()
	{
		for(int i = 0;i < LoadedLevels.Count;i++)
		{
			GatherEachLevelData(LoadedLevels[i],i);
		}
	}

	/// <summary>
	/// Index 0 binds to the child named "1", and any Difficulty other than "Easy" maps to Medium.
	/// After renaming, the numeric name is gone, so each child can be bound only once.
	/// </summary>
	void GatherEachLevelData(SceneModel map,int i)
	{		
		GameObject Level = LevelContainer.FindChild((i+1).ToString()).gameObject;

		Level.GetComponent<SceneData>().IsCompleted = map.isCompleted;
		if(map.Difficulty == "Easy")
		{
			Level.GetComponent<SceneData>().EDifficulty = Level_Difficulty.Easy;
		}
		else
		{
			Level.GetComponent<SceneData>().EDifficulty = Level_Difficulty.Medium;
		}
		Level.GetComponent<SceneData>().Model = map;
		Level.name = map.SceneName + map.Difficulty.ToString();
	}

	/// <summary>
	/// Returns the name of the entry after the matching one, or empty when the match is last or
	/// nothing matches.
	/// </summary>
	string GetNextLevelToUnlock(string sceneName,string difficulty)
	{
		string levelName = string.Empty;
		
		for(int i = 0;i < LoadedLevels.Count;i++)
		{
			if(LoadedLevels[i].SceneName == sceneName && LoadedLevels[i].Difficulty == difficulty)
			{
				if(i < (LoadedLevels.Count - 1))
				{
						levelName = LoadedLevels[i+1].SceneName + LoadedLevels[i+1].Difficulty;
				}
			}
		}
		return levelName;
	}

	public void CheckLevelCompletion()
	{
		int completeCount = 0;
		for (int i = 0; i < LoadedLevels.Count; i++)
		{
			if(LoadedLevels[i].isCompleted)
				completeCount++;
		}
		// The easy-completed pop-up appears only when exactly six levels are completed.
		if(completeCount == 6)
		{
			transform.FindChild("EasyCompleted").gameObject.SetActive(true);
		}

		if(completeCount>=LoadedLevels.Count)	//If all above the Modes are Completed
		{
			// Each celebration is stored as a flag: a missing key or 0 shows it once and stores 1,
			// 1 keeps it hidden, and any other stored value leaves it unchanged.
			if(SecurePlayerPrefs.HasKey("FinalBlast"))
			{
				if(SecurePlayerPrefs.GetInt("FinalBlast",Constant.PLAYERPREFPASSWORD) == 1)
				{
					transform.FindChild("FinalBlast").gameObject.SetActive(false);
				}
				else if(SecurePlayerPrefs.GetInt("FinalBlast",Constant.PLAYERPREFPASSWORD) == 0)	//Mode completed first time
				{
					SecurePlayerPrefs.SetInt("FinalBlast",1,Constant.PLAYERPREFPASSWORD);
					transform.FindChild("FinalBlast").gameObject.SetActive(true);
                    SoundManager.Instance.PlayClip("Sound/HOG/level crystal complete_2", 1, false);
				}
			}
			else	//First time all modes are Completed
			{
				SecurePlayerPrefs.SetInt("FinalBlast",1,Constant.PLAYERPREFPASSWORD);
				transform.FindChild("FinalBlast").gameObject.SetActive(true);
                SoundManager.Instance.PlayClip("Sound/HOG/level crystal complete_2", 1, false);
			}


			if(SecurePlayerPrefs.HasKey("CompletionPopUp"))
			{
				if(SecurePlayerPrefs.GetInt("CompletionPopUp",Constant.PLAYERPREFPASSWORD) == 1)
				{
					transform.FindChild("CompletionPopUp").gameObject.SetActive(false);
				}
				else if(SecurePlayerPrefs.GetInt("CompletionPopUp",Constant.PLAYERPREFPASSWORD) == 0)	//Mode completed first time
				{
					SecurePlayerPrefs.SetInt("CompletionPopUp",1,Constant.PLAYERPREFPASSWORD);
					transform.FindChild("CompletionPopUp").gameObject.SetActive(true);
				}
			}
			else	//First time all modes are Completed
			{
				SecurePlayerPrefs.SetInt("CompletionPopUp",1,Constant.PLAYERPREFPASSWORD);
				transform.FindChild("CompletionPopUp").gameObject.SetActive(true);
			}
		}

	}

	/// <summary>
	/// Maps the count from the end to a normalized scroll value, where 0 is the bottom and 1 the
	/// top: 1–2 give 0, 3–5 give 0.2, 6–8 give 0.4, 9 gives 0.6, 10–11 give 0.8, and anything else,
	/// including 0 or 12 and above, gives 1.
	/// </summary>
	void SetScrollPosition(int number)
	{
		if(number == 1 || number == 2)
		{
			LevelContainer.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 0f;
		}
		else if(number > 2 && number <= 5)
		{
			LevelContainer.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 0.2f;
		}
		else if(number > 5 && number <=8)
		{
			LevelContainer.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 0.4f;
		}
		else if(number > 8 && number <= 9)
		{
			LevelContainer.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 0.6f;
		}
		else if(number > 9 && number <= 11)
		{
			LevelContainer.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 0.8f;
		}
		else
		{
			LevelContainer.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1.0f;
		}
	}
}
