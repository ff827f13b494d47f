/*
 * Handles the back, pause, resume and restart buttons of several scenes. Each handler plays the
 * tap sound, and most also set HotSpots.ActivityType, send pause or unpause through EventHandler
 * and report analytics events. Leaving a scene spawns a reverse page-turn prefab and an overlay,
 * at most once per instance, guarded by loadPanel. Start caches the Canvas transform, so
 * PauseScreen, ResumeGame and StartOver depend on Start having run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class BacktoHub : MonoBehaviour {

		AudioSource SoundSource;

		/// <summary>
		/// Holds the spawned reverse page turn. While it is non-null, more taps on BackToPrevious,
		/// LoadSlide or the Store/Spring branch of BackToHub spawn no second page turn or overlay.
		/// </summary>
		GameObject 	loadPanel;
		Transform m_ptrCanvas;
		Animator anim;
		public static bool bBackPressed = false;
		void Start()
		{
				// Needs a GameObject named "Canvas" to exist when Start runs, because the pause
				// and resume handlers look up their panels under this cached transform.
				m_ptrCanvas = GameObject.Find("Canvas").transform;
		}
		public void BackToPrevious() {
				SoundSource = SoundManager.Instance.PlayClip ("Sound/Tap", 1.0f, false);
				
				HotSpots.ActivityType = EActivityType.EPrevious;
				
				if (loadPanel == null)
				{
						
						
						// The page turn plays in reverse. The overlay is parented under this
						// object's root with worldPositionStays false, so it keeps its local
						// layout rather than its world position.
						loadPanel = Instantiate(Resources.Load ("Prefabs/PageTurn Reverse") ) as GameObject;
						loadPanel.GetComponent<PageLoad>().PlayReverseNew();

						GameObject pageOverlay		= Instantiate( Resources.Load("Prefabs/PageOverlay") ) as GameObject;
						pageOverlay.transform.SetParent	(transform.root, false);
				}

				// Analytics
				MyTreasureDataPlugin.FireTreasureDataEvent("exit", "navigation", Application.loadedLevelName.ToLower());
				// Sends the same "exit"/"navigation" event as the Treasure Data call, with the
				// lowercased scene name under "location".
				Dictionary<string, object> eventParams = new Dictionary<string, object>();
				eventParams["location"] = Application.loadedLevelName.ToLower();
				NewUpsightPlugin.FireNewUpsiteEvent("exit", "navigation", eventParams);
		}
		
		public void BackToHub() {
				// Statistics: Save appearance back.
				if (Application.loadedLevelName == "DressUp") {
						// The avatar's fashion is saved only while the DressUp panel is active in
						// the hierarchy, and before any exit pop-up or page turn below.
						if (transform.root.FindChild("DressUpPanel").gameObject.activeInHierarchy) {

							transform.root.FindChild("DressUpPanel/Avatar").GetComponent<Avatar>().SaveAvatarFashion();
						}
				}
				
				// All other scenes raise an exit pop-up event carrying the scene name instead of
				// navigating. Store and Spring unload unused assets, clear the activity type and
				// start the page turn at once.
				if (Application.loadedLevelName != "Store" && Application.loadedLevelName != "Spring")
				{
						EventHandler.TriggerEvent(EEventID.EVENT_EXIT_POP_UP, Application.loadedLevelName);
				
						SoundSource = SoundManager.Instance.PlayClip ("Sound/Tap", 1.0f, false);
				}
				else
				{
						Resources.UnloadUnusedAssets();
						HotSpots.ActivityType = EActivityType.None;
						
						SoundSource = SoundManager.Instance.PlayClip ("Sound/Tap", 1.0f, false);
						
						if (loadPanel == null)
						{
								
								
								loadPanel = Instantiate(Resources.Load ("Prefabs/PageTurn Reverse") ) as GameObject;
								loadPanel.GetComponent<PageLoad>().PlayReverseNew();

								GameObject pageOverlay		= Instantiate( Resources.Load("Prefabs/PageOverlay") ) as GameObject;
								pageOverlay.transform.SetParent	(transform.root, false);

						}
						
						// A parent gate instance under this object is destroyed after
						// AccessWebView's gate flag is cleared.
						if (transform.FindChild("ParentGate(Clone)"))
						{
								AccessWebView.m_bIsGateOpen 		= false;
								Destroy(transform.FindChild("ParentGate(Clone)").gameObject);
						}
				}
				// This runs on both branches, so BackToHub always ends by sending an unpause.
				EventHandler.TriggerEvent(EEventID.EVENT_GAME_PAUSE, false);
		}
		
		public void BackToPuzzleSelection() {
				SoundSource = SoundManager.Instance.PlayClip ("Sound/Tap", 1.0f, false);
				LoadSlide ();
				
				EventHandler.TriggerEvent(EEventID.EVENT_GAME_PAUSE, false);
				
				// Quit events fire only while the puzzle is unsolved. The reported number is the
				// zero-based PuzzleID plus one, so ID 0 is sent as "puzzle_1".
				if (GameObject.Find("EAH PUzzle").GetComponent<DemoJigsawPuzzle>().solved==false)
				{
						MyUpsightPlugin.FireUpsightEvent("puzzle_quit", Constant.UPSIGHTUSER, "puzzle", "puzzle_"+ (PersistantInfo.g_ptrPuzzleData.Key.PuzzleID + 1).ToString(), 0);
						MyTreasureDataPlugin.FireTreasureDataEvent("puzzle_quit", "puzzle", PersistantInfo.g_ptrPuzzleData.Value.ToString(), PersistantInfo.g_ptrPuzzleData.Key.PuzzleTexture);
				}
		}

		public void LoadSlide() {
				HotSpots.ActivityType = EActivityType.ESelectPuzzle;
				if (loadPanel == null)
				{
						
						loadPanel = Instantiate(Resources.Load ("Prefabs/PageTurn Reverse") ) as GameObject;
						loadPanel.GetComponent<PageLoad>().PlayReverseNew();
						
						GameObject pageOverlay		= Instantiate( Resources.Load("Prefabs/PageOverlay") ) as GameObject;
						pageOverlay.transform.SetParent	(transform.root, false);
				}
		}
		
		public void PauseScreen() {
				// The pause panel opens only when the charm screen is closed, the puzzle tutorial
				// is handled and the puzzle is unsolved. Otherwise the tap does nothing, not even
				// play a sound.
				if (CharmsUpdater.isOpen == false
						&& PuzzleTutorial.isHandled == true
						&& GameObject.Find("EAH PUzzle").GetComponent<DemoJigsawPuzzle>().solved == false)
				{
						SoundSource = SoundManager.Instance.PlayClip ("Sound/Tap", 1.0f, false);
						m_ptrCanvas.FindChild("PuzzleHUdPanel").gameObject.SetActive (true);
						
						EventHandler.TriggerEvent(EEventID.EVENT_GAME_PAUSE, true);
				}
		}
		
		public void ResumeGame() {
				SoundSource = SoundManager.Instance.PlayClip ("Sound/Tap", 1.0f, false);
				
				m_ptrCanvas.FindChild("PuzzleHUdPanel").gameObject.SetActive (false);
				// Both the HUD panel and the win screen are hidden, so resuming works from either
				// of them.
				m_ptrCanvas.FindChild("PuzzleWinScreen").gameObject.SetActive (false);
				EventHandler.TriggerEvent(EEventID.EVENT_GAME_PAUSE, false);
				
				MyUpsightPlugin.FireUpsightEvent("back_to_puzzle", Constant.UPSIGHTUSER, "puzzle", "puzzle_"+ (PersistantInfo.g_ptrPuzzleData.Key.PuzzleID + 1).ToString(), 0);
				MyTreasureDataPlugin.FireTreasureDataEvent("back_to_puzzle", "puzzle_" + (PersistantInfo.g_ptrPuzzleData.Key.PuzzleID + 1).ToString());
		}
		
		public void StartOver() {
				SoundSource = SoundManager.Instance.PlayClip ("Sound/Tap", 1.0f, false);
				// Hides every direct child of the Canvas, including the panels that PauseScreen
				// and ResumeGame toggle. Nothing is reactivated here.
				for(int i=0; i<m_ptrCanvas.childCount; i++)
						m_ptrCanvas.GetChild(i).gameObject.SetActive (false);
				EventHandler.TriggerEvent(EEventID.EVENT_GAME_PAUSE, false);
		}
}
