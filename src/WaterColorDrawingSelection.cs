using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Events;
#if UNITY_EDITOR 
using UnityEditor;
#endif

public class WaterColorDrawingSelection : MonoBehaviour {
	public GameObject WaterColorPanel;
	public GameObject CanvasPanal;
	public GameObject BarObject;
	public GameObject MainBarObject;
	public string DrawingImageName = string.Empty;
	GameObject m_ptrPurchasePanel = null;
	
	private GameObject loadPanel;
	private static string m_sPreviousImage;
	string[] parts;
	bool m_bBoardDown;

	//This is to detect that the dialog for lock images are in display and no further
	//software esc exit is possible in this condition
	bool m_bDialogInDisplay;
	bool m_bBoardInTransition = false;
	bool m_bSelectionInDisplay;

	public bool BoardInTransition {
		get {
			return m_bBoardInTransition;
		}
		set {
			m_bBoardInTransition = value;
		}
	}
	public bool DialogueInDisplay {
		get {
			return m_bDialogInDisplay;
		}
		set {
			m_bDialogInDisplay = value;
		}
	}
	public bool M_bBoardDown {
		get {
			return m_bBoardDown;
		}
	}

	// Use this for initialization
	void Start () {
		m_sPreviousImage = "1.Apple1";
		m_bBoardDown = false;
		m_bDialogInDisplay = false;
		m_ptrPurchasePanel = CanvasPanal.transform.FindChild ("PurchasePanel").gameObject;
		CheckNewSticker ();
	}

	void CheckNewSticker ()
	{
		GameObject panelNewSticker;
		if (PlayerPrefs.HasKey ("Apple_dragon_1")) {
			panelNewSticker = transform.FindChild ("NewDrawingSelection/Scroll/Content/Section_1/Grid/Apple_dragon_1/Sticker_New").gameObject;
			panelNewSticker.SetActive (false);
		} else {
			panelNewSticker = transform.FindChild ("NewDrawingSelection/Scroll/Content/Section_1/Grid/Apple_dragon_1/Sticker_New").gameObject;
			panelNewSticker.SetActive (true);
		}
		if (PlayerPrefs.HasKey ("Apple_dragon_2")) {
			panelNewSticker = transform.FindChild ("NewDrawingSelection/Scroll/Content/Section_1/Grid/Apple_dragon_2/Sticker_New").gameObject;
			panelNewSticker.SetActive (false);
		} else {
			panelNewSticker = transform.FindChild ("NewDrawingSelection/Scroll/Content/Section_1/Grid/Apple_dragon_2/Sticker_New").gameObject;
			panelNewSticker.SetActive (true);
		}

		if (PlayerPrefs.HasKey ("Dragon_1")) {
			panelNewSticker = transform.FindChild ("NewDrawingSelection/Scroll/Content/Section_1/Grid/Dragon_1/Sticker_New").gameObject;
			panelNewSticker.SetActive (false);
		} else {
			panelNewSticker = transform.FindChild ("NewDrawingSelection/Scroll/Content/Section_1/Grid/Dragon_1/Sticker_New").gameObject;
			panelNewSticker.SetActive (true);
		}
	}

	public void OnDrawingChoose(string ImageName)
	{
		if (!m_bBoardInTransition  && !m_bDialogInDisplay) 
		{
			m_bDialogInDisplay = true;
			SoundManager.Instance.PlayClip ("Sound/Tap", 1f, false);
			
			parts = ImageName.Split('.');
			WaterColorIAPItem l_ptrItem = transform.FindChild ("NewDrawingSelection/Scroll/Content/Section_" + parts [0] + "/Grid/" + parts [1] + "/Lock").GetComponent<WaterColorIAPItem> ();
			if ((parts [1] == "Apple_dragon_1" || parts [1] == "Apple_dragon_2" || parts [1] == "Dragon_1") && !PlayerPrefs.HasKey (parts [1])) {
				GameObject panelNewSticker = transform.FindChild ("NewDrawingSelection/Scroll/Content/Section_" + parts [0] + "/Grid/" + parts [1] + "/Sticker_New").gameObject;
				PlayerPrefs.SetInt (parts [1], 1);
				panelNewSticker.SetActive (false);
			}
			if (l_ptrItem.eType == WaterColorIAPItem.ELockType.LOCK_IAP) {
				WaterColorPanel.GetComponent<WaterColorManager>().ShowGUI(false);
				OnClickLock();
			} else {
				DrawingImageName = ImageName;
				
				if(m_sPreviousImage != DrawingImageName)
				{
					Transform parent = GameObject.Find ("NewDrawingSelection").transform.parent;
					GameObject popup = Instantiate (Resources.Load ("Prefabs/GeneralPopUp")) as GameObject;
					popup.transform.SetParent (parent, false);
					popup.transform.localPosition = Vector3.zero;
					popup.GetComponent<GeneralPopup> ().ShowYesNo(LocalizationManager.Instance.GetText ("art_new_confirm"), OnSelectionConfirmed, OnSelectionRejected);
				}
				else
				{
					m_bDialogInDisplay = false;
					GameObject.Find ("Canvas").transform.GetComponent<Animator> ().SetTrigger ("Up");
				}
			}
		}
	}

	public void OnClickLock()
	{
		SoundManager.Instance.PlayClip ("Sound/Tap", 1f, false);
		Transform parent = GameObject.Find ("Panel").transform.parent;
		GameObject popup = Instantiate (Resources.Load ("Prefabs/GeneralPopUp")) as GameObject;
		popup.transform.SetParent (parent, false);
		popup.transform.localPosition = Vector3.zero;
		popup.GetComponent<GeneralPopup> ().ShowYesNo(LocalizationManager.Instance.GetText ("go_store"), RedirectToStore, OnSelectionRejected);
	}

	void RedirectToStore()
	{
		HotSpots.ActivityType = EActivityType.EStore;
		if (loadPanel == null) {
			PersistantInfo.IapType = "ArtPack";
			loadPanel = Instantiate (Resources.Load ("Prefabs/PageTurn Reverse")) as GameObject;
			loadPanel.GetComponent<PageLoad> ().PlayReverseNew ();
			GameObject OverLay = Instantiate (Resources.Load ("Prefabs/PageOverlay")) as GameObject;
			OverLay.transform.SetParent (transform.root, false);
		}
	}

	public void OnSelectionRejected()
	{
		m_bDialogInDisplay = false;
	}

	public void OnSelectionConfirmed()
	{
		WaterColorPanel.GetComponent<WaterColorManager> ().UpdateDrawingImage (parts [1]);
		GameObject.Find ("Canvas").transform.GetComponent<Animator> ().SetTrigger ("Up");
		m_sPreviousImage = DrawingImageName;
		m_bDialogInDisplay = false;

		MyUpsightPlugin.FireUpsightEvent(parts[1], Constant.UPSIGHTUSER, "art_club", "prints", 0);  
		MyTreasureDataPlugin.FireTreasureDataEvent ("print_selected", "art_club", parts[1]);
	}

	void LateUpdate()
	{
		#if (UNITY_ANDROID && !UNITY_EDITOR)
		if (Input.GetKeyDown (KeyCode.Escape) && !TutorialManager.g_EscHandled && !ParentGateController.g_bEscapeHandled 
		    && !m_bBoardInTransition && !GeneralPopup.InDisplay )
		{
			if(CharmsUpdater.isOpen ){
				EventHandler.TriggerEvent (EEventID.EVENT_CLOSE_CHARM, null);
			}else if(m_bBoardDown && !m_bDialogInDisplay && !m_ptrPurchasePanel.activeSelf)
				{
					BarObject.transform.FindChild("Logo").GetComponent<Button>().onClick.Invoke();
				}
			else if(m_bBoardDown && m_ptrPurchasePanel.activeSelf)
			{
				m_ptrPurchasePanel.SetActive(false);
				m_bDialogInDisplay = false;
			}
		}	
		#endif
	}

	public void OnBackToDrawingBoard()
	{
		if (!m_bDialogInDisplay && !m_bBoardInTransition) {
			m_bBoardInTransition = true;
			SoundManager.Instance.PlayClip ("Sound/Tap", 1f, false);
			GetComponent<Animator> ().SetTrigger ("Up");
		}
	}

	public void AnimCallback_BordUpStart()
	{
		BarObject.SetActive (false);
		MainBarObject.SetActive (true);
	}

	public void OnDrawingBoardUp()
	{
		m_bBoardInTransition = true;
		m_bBoardDown = false;
		BarObject.transform.FindChild ("Arrow").gameObject.SetActive (false);
	}

	public void AnimCallback_BordDownStart()
	{
		BarObject.SetActive (true);
		MainBarObject.SetActive (false);
		WaterColorPanel.GetComponent<WaterColorManager>().IsDrawingPadOpen = true;
	}

	public void OnDrawingBoardDown()
	{
		m_bBoardDown = true;
		GetComponent<WaterColorDrawingSelection> ().BoardInTransition = false;
		BarObject.transform.FindChild ("Arrow").gameObject.SetActive (true);
	}


	public void SetBar()
	{
		m_bBoardInTransition = false;
		BarObject.SetActive (false);
		WaterColorPanel.GetComponent<WaterColorManager>().IsDrawingPadOpen = false;
		if (!CharmsUpdater.isOpen) {
			WaterColorPanel.GetComponent<WaterColorManager>().ShowGUI(true);
		} else {
			WaterColorPanel.GetComponent<WaterColorManager>().ShowGUI(false);
		}
	}
}
