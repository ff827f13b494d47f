/*
 * When a scene starts, reports an enter-navigation event with the lower-cased scene name to both
 * analytics plugins. It then spawns the page-turn prefab and a short-lived overlay, and tells the
 * scene manager the level has loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadingSlideOut : MonoBehaviour
{
	private Animator LoadingAnimator;
	GameObject m_ptrLoadingPanel;
	// Use this for initialization
	
	void Start()
	{
		StartSlideOut();
	}
	
	private void StartSlideOut()
	{

		Dictionary<string,object> irgArgs=new Dictionary<string, object>();
		irgArgs.Add("location",Application.loadedLevelName.ToLower());
		NewUpsightPlugin.FireNewUpsiteEvent("enter","navigation",irgArgs);
		MyTreasureDataPlugin.FireTreasureDataEvent("enter","navigation",Application.loadedLevelName.ToLower());


		// The null check lets each component build its page-turn panel at most once.
		if (m_ptrLoadingPanel == null)
		{

			m_ptrLoadingPanel = Instantiate (Resources.Load ("Prefabs/PageTurn")) as GameObject;

			GameObject pageOverlay = Instantiate (Resources.Load ("Prefabs/PageOverlay")) as GameObject;

			// Each scene keeps its UI under a different canvas. Spring leaves the overlay
			// unparented, and any other scene uses the object named Canvas.
			if (Application.loadedLevelName == "Puzzle") 
			{
				pageOverlay.transform.SetParent (GameObject.Find ("Canvas HUD").transform, false);
			}
			else if (Application.loadedLevelName == "DressUp") 
			{
				pageOverlay.transform.SetParent (GameObject.Find ("Canvas2").transform, false);
			}
			else if(Application.loadedLevelName != "Spring")
			{
				pageOverlay.transform.SetParent (GameObject.Find ("Canvas").transform, false);
			}
				
			Destroy (pageOverlay,1.5f);


			m_ptrLoadingPanel.GetComponent<PageLoad>().PlayForward();
			MySceneManager.Instance.ConfirmLevelLoaded();
		}
	}
	
}
