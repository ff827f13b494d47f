/*
 * Represents one selectable hidden-object level button. Assigning Model locks or unlocks the
 * button and the frost overlay. A click on an unlocked level stores its difficulty, raises the
 * open-level event and logs the level number to analytics.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SceneData : MonoBehaviour {

	SceneModel m_ModelData;
	public SceneModel Model {
		get{ return m_ModelData;}
		set{ 
			m_ModelData=value;
			transform.FindChild("Button").GetComponent<Button>().interactable = !(m_ModelData.isLocked);
			transform.FindChild("Frost").gameObject.SetActive(m_ModelData.isLocked);
		}
	}
	
	public Level_Difficulty EDifficulty;
	public bool IsCompleted;

	public void OnClickScene()
	{
		if (!m_ModelData.isLocked) 
		{
			SoundManager.Instance.PlayClip ("Sound/HOG/select crystal");
			transform.FindChild("IceBlast").gameObject.SetActive(false);
			// The difficulty is stored in the static field before the event is raised, so event
			// handlers and TrayItem thumbnails built for this level can read it.
			HiddenObjectPanel.ECurrentLevelDifficulty=EDifficulty;
			EventHandler.TriggerEvent(EEventID.EVENT_OPEN_LEVEL,m_ModelData);
			Dictionary<string,object> irgArgs=new Dictionary<string, object>();
			irgArgs.Add("levelNumber",transform.FindChild("Number/White").GetComponent<Text>().text);
			NewUpsightPlugin.FireNewUpsiteEvent("Opened_HOG_Level",irgArgs);
			MyTreasureDataPlugin.FireTreasureDataEvent("Opened_HOG_Level",transform.FindChild("Number/White").GetComponent<Text>().text);



		}
	}
}
