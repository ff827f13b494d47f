/*
 * Keeps a hub screen of background panels scrolling endlessly. Each frame it checks the content's
 * x position and moves the panel that has fallen off one end to the other end. The static list
 * holds the panels in left-to-right order, and ScrollLeft and ScrollRight rotate it so its first
 * and last entries stay the outer panels. On pause the positions, image count and list order go
 * into PersistantInfo.g_hubPositions as a Hashtable, and Start or a resume reads the same keys
 * back. Start also starts the background music, whose source SetMusicVolume and OnDestroy use
 * later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class HubManagement : MonoBehaviour {
	/// <summary>
	/// Static, so it outlives this component and is shared by every instance; Start clears it
	/// before filling it again.
	/// </summary>
	public static List<GameObject> m_pszHubBg = new List<GameObject> ();
	public GameObject m_ComingSoon;
	private GameObject m_ptrDustEffect;
	private GameObject m_ChangeObject;
	/// <summary>
	/// Content x at which the current panel is lined up; the scroll methods set it to
	/// -m_iImageNumber * m_fMoveWidth.
	/// </summary>
	public static Vector3 m_ChangePos;
	private float m_fMoveWidth;
	/// <summary>
	/// Negative, so it narrows both scroll thresholds in Update: a swap fires 2640 units before a
	/// full panel width has been travelled.
	/// </summary>
	private int DistanceFactor  = -2640;
	private AudioSource SoundSource;
	/// <summary>
	/// Net scroll count: one up per ScrollLeft, one down per ScrollRight, so it may go negative.
	/// </summary>
	public int m_iImageNumber;
	EAspectRatio aspectRatio;
	// Use this for initialization
	void Start () {
		aspectRatio = Helper.FindTheAspectRatio();
		m_iImageNumber = 0;
		GameObject.Find ("Canvas/Shop").GetComponent<Button> ().enabled = true;
		GameObject.Find ("Loader").GetComponent<ExitPopUpController>().isOpen = false;
		m_ptrDustEffect = transform.FindChild ("HubBg_02/Dust").gameObject;
		m_ptrDustEffect.gameObject.SetActive (false);
		// Needed because the static list may still hold objects from an earlier load of this
		// scene.
		m_pszHubBg.Clear ();
		SoundSource = SoundManager.Instance.PlayMusic ("Sound/Bg Music New", 1f, true);
		// Every panel is taken to be as wide as HubBg_01, and this width drives both scroll
		// thresholds and m_ChangePos.
		m_fMoveWidth = transform.FindChild ("HubBg_01").GetComponent<RectTransform> ().sizeDelta.x;
		if (PersistantInfo.g_hubPositions == null) {
			m_ChangePos = transform.localPosition;
			// Putting the object initially in continious array
			for(int i = 0; i < transform.childCount; i++)
			{
				m_pszHubBg.Add(transform.GetChild(i).gameObject);
			}
		} else {
			// The keys read here must match those written in OnApplicationPause, and each cast
			// fails if its value was stored as another type.
			transform.localPosition = (Vector3)PersistantInfo.g_hubPositions["contentPos"];
			transform.FindChild("HubBg_01").localPosition = (Vector3)PersistantInfo.g_hubPositions["bgOne"];
			transform.FindChild("HubBg_02").localPosition = (Vector3)PersistantInfo.g_hubPositions["bgTwo"];
			transform.FindChild("HubBg_03").localPosition = (Vector3)PersistantInfo.g_hubPositions["bgThree"];
			m_iImageNumber = (int)PersistantInfo.g_hubPositions["imageNumber"];
			m_ChangePos = (Vector3)PersistantInfo.g_hubPositions["changePos"];
			// Panels are found again by their saved names, which rebuilds the list order that held
			// at pause.
			m_pszHubBg.Add(transform.FindChild((string)PersistantInfo.g_hubPositions["listPos0"]).gameObject);
			m_pszHubBg.Add(transform.FindChild((string)PersistantInfo.g_hubPositions["listPos1"]).gameObject);
			m_pszHubBg.Add(transform.FindChild((string)PersistantInfo.g_hubPositions["listPos2"]).gameObject);
		}
		// Runs after any restore, so these child positions come from the aspect-ratio table, not
		// from saved state.
		AspectFitter ();
	}

	/// <summary>
	/// Aspects the fitter.
	/// </summary>
	private void AspectFitter()
	{
		// Only the four listed cases move the children; any other value leaves them where the
		// scene placed them.
		switch (aspectRatio)
		{
		case EAspectRatio.IPad:
			transform.FindChild("HubBg_02/BabyDragon").localPosition = new Vector3(-445f,-598.0000f,0f);
			transform.FindChild("HubBg_01/Box").localPosition = new Vector3(-900f, 0f, 0f);
			transform.FindChild("HubBg_03/BookButton").localPosition = new Vector3(-410f,-700f,0f);
			break;
		case EAspectRatio.IPhone5:
			transform.FindChild("HubBg_02/BabyDragon").localPosition = new Vector3(-445f,-518f,0f);
			transform.FindChild("HubBg_01/Box").localPosition = new Vector3(-900f, 95f, 0f);
			transform.FindChild("HubBg_03/BookButton").localPosition = new Vector3(-410f,-605f,0f);
			break;
		case EAspectRatio.IPhone4:
			transform.FindChild("HubBg_02/BabyDragon").localPosition = new Vector3(-445f,-558f,0f);
			transform.FindChild("HubBg_01/Box").localPosition = new Vector3(-900f, 35f, 0f);
			transform.FindChild("HubBg_03/BookButton").localPosition = new Vector3(-410f,-660f,0f);
			break;
		case EAspectRatio.Android:
			transform.FindChild("HubBg_02/BabyDragon").localPosition = new Vector3(-445f,-548f,0f);
			transform.FindChild("HubBg_01/Box").localPosition = new Vector3(-900f, 60f, 0f);
			transform.FindChild("HubBg_03/BookButton").localPosition = new Vector3(-410f,-640f,0f);
			break;
		}
	}

	/// <summary>
	/// Saves scroll state on pause and reapplies it on resume. The resume branch reads the table
	/// filled by the last pause, and does nothing while no table has been stored.
	/// </summary>
	void OnApplicationPause(bool isPause)
	{
		if (isPause) {
			Hashtable hubPosition = new Hashtable ();

			hubPosition ["contentPos"] = transform.localPosition;
			hubPosition ["bgOne"] = transform.FindChild ("HubBg_01").localPosition;
			hubPosition ["bgTwo"] = transform.FindChild ("HubBg_02").localPosition;
			hubPosition ["bgThree"] = transform.FindChild ("HubBg_03").localPosition;
			hubPosition ["imageNumber"] = m_iImageNumber;
			hubPosition ["changePos"] = m_ChangePos;
			for (int i = 0; i < m_pszHubBg.Count; i++) {
				hubPosition ["listPos" + i] = m_pszHubBg [i].name;
			}

			PersistantInfo.g_hubPositions = hubPosition;
		} else if (PersistantInfo.g_hubPositions != null) {
			Hashtable hubPosition = PersistantInfo.g_hubPositions;
			
			transform.localPosition = (Vector3)hubPosition ["contentPos"];
			transform.FindChild ("HubBg_01").localPosition = (Vector3)hubPosition ["bgOne"];
			transform.FindChild ("HubBg_02").localPosition = (Vector3)hubPosition ["bgTwo"];
			transform.FindChild ("HubBg_03").localPosition = (Vector3)hubPosition ["bgThree"];
			m_iImageNumber = (int)hubPosition ["imageNumber"];
			m_ChangePos = (Vector3)hubPosition ["changePos"];
			// The list is emptied before being refilled, as in Start, so it holds these three alone.
			m_pszHubBg.Clear ();
			m_pszHubBg.Add (transform.FindChild ((string)hubPosition ["listPos0"]).gameObject);
			m_pszHubBg.Add (transform.FindChild ((string)hubPosition ["listPos1"]).gameObject);
			m_pszHubBg.Add (transform.FindChild ((string)hubPosition ["listPos2"]).gameObject);
		}
	}

	
	// Update is called once per frame
	void Update () {
		// Example with a width of 3000 and m_ChangePos.x of 0: ScrollLeft fires at x <= 0 - 3000 +
		// 2640 = -360, and ScrollRight at x >= 360. After a ScrollLeft, m_ChangePos.x becomes
		// -3000, so the thresholds move to -3360 and -2640 and x = -360 does not swap again.
		if (transform.localPosition.x <= m_ChangePos.x - m_fMoveWidth - DistanceFactor) {
			ScrollLeft();
		}
		if (transform.localPosition.x >= m_ChangePos.x + m_fMoveWidth + DistanceFactor)
		{
			ScrollRight();
		}
	}

	public void ScrollLeft()
	{
		m_iImageNumber++;
		m_ChangePos = new Vector3(-1 * m_iImageNumber * m_fMoveWidth, 0, 0);
		
		// Assumes the list holds at least three panels with the rightmost at index 2; the leftmost
		// jumps a fixed 5833 units, not m_fMoveWidth, past it and is then moved to the end.
		m_pszHubBg[0].transform.localPosition = new Vector3(m_pszHubBg[2].transform.localPosition.x + 5833,0, 0);
		
		//store removed item for later use
		m_ChangeObject = m_pszHubBg[0].gameObject;
		
		//Remove immediately from the queue
		m_pszHubBg.RemoveAt(0);
		
		//Add back the last removed item
		m_pszHubBg.Add(m_ChangeObject);
	}
	
	public void ScrollRight()
	{
		m_iImageNumber--;
		m_ChangePos = new Vector3(-1 * m_iImageNumber * m_fMoveWidth, 0, 0);
		
		// Mirror of ScrollLeft. Index 2 here and Count - 1 below name the same panel only when the
		// list holds exactly three.
		m_pszHubBg[2].transform.localPosition = new Vector3(m_pszHubBg[0].transform.localPosition.x - 5833,0, 0);
		
		m_ChangeObject = m_pszHubBg[m_pszHubBg.Count - 1].gameObject;
		m_pszHubBg.RemoveAt(m_pszHubBg.Count - 1);
		m_pszHubBg.Insert(0, m_ChangeObject);
	}
	
	void OnDestroy()
	{
		// Destroys the AudioSource that PlayMusic returned in Start, so the music ends with this
		// hub.
		Destroy (SoundSource);
	}

	public void SetMusicVolume(float val)
	{
		// Only valid after Start has set SoundSource.
		SoundSource.volume = val;
	}

	public void OnClickBulletinBoard()
	{
		if (Helper.CheckConnectivity()) {
            SoundManager.Instance.PlayClip("Sound/Tap", 1f, false);
            // The tap sound plays only when connected; with no connection a pop-up says so.
            if (BulletinManager.g_bCanShowBulletin) {
				EventHandler.TriggerEvent(EEventID.EVENT_SHOW_BULLETIN, false);
            }
            else {
                EventHandler.TriggerEvent(EEventID.EVENT_SHOW_BULLETIN_COMING_SOON, null);
            }
        }
        else {
            // The pop-up prefab is parented to this hierarchy's root with its local layout kept,
            // because worldPositionStays is false.
            GameObject PopObj = Instantiate(Resources.Load("Prefabs/GeneralPopUp")) as GameObject;
            PopObj.transform.SetParent(transform.root, false);
            PopObj.GetComponent<GeneralPopup>().ShowOkay(LocalizationManager.Instance.GetText("internet_connection"), null);
        }
	}

	public void OpenPoll()
	{
		// Replaces the current scene with the one named "Poll".
		Application.LoadLevel("Poll");
	}
}
