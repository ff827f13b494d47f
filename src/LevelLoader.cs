/*
 * Loads the scene named in PersistantInfo.g_sLevelInLoading in the background half a second after
 * Start. Activation is held until progress reaches 0.9, while Update drives a draining bar and a
 * percent label from the operation's progress.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class LevelLoader : MonoBehaviour
{
	AsyncOperation m_ptrAsyncOperation;
	public Image LoadingBarGraphic;
	public Text LoadingPercentile;

	void Start()
	{
		m_ptrAsyncOperation=null;

		LoadingBarGraphic.fillAmount=1f;
		LoadingPercentile.text="0%";
		Invoke ("Load", 0.5f);
	}

	void Update () 
	{

		if (m_ptrAsyncOperation!=null) 
		{

			// Progress is scaled by 1.11 so the 0.9 stopping point reads as full: 0.45 gives
			// 0.4995, a fill of about 0.5 and "50%", while 0.9 gives 0.999, a nearly empty bar and
			// "100%".
			LoadingBarGraphic.fillAmount=(1-(m_ptrAsyncOperation.progress+( m_ptrAsyncOperation.progress*0.11f)));

			if(LoadingPercentile!=null)
				LoadingPercentile.text=((m_ptrAsyncOperation.progress+( m_ptrAsyncOperation.progress*0.11f))*100f).ToString("F0")+"%";

			if(m_ptrAsyncOperation.progress>=0.9f)
			{
				LoadingBarGraphic.enabled=false;
				m_ptrAsyncOperation.allowSceneActivation=true;
			
			}
		}
				
	}

	void Load()
	{
		StartCoroutine ("LoadAsync");
	}
	
	private  IEnumerator LoadAsync ()
	{
		m_ptrAsyncOperation = Application.LoadLevelAsync (PersistantInfo.g_sLevelInLoading);
		m_ptrAsyncOperation.allowSceneActivation = false;
		yield return m_ptrAsyncOperation;
		Resources.UnloadUnusedAssets ();
	}

	public void OnDepartDone()
	{
		m_ptrAsyncOperation.allowSceneActivation=true;
	}
}
