/*
 * Handles photo capture for the scene editor. TakePhoto hides the logo, charms and arrows, shows
 * the frame, fade and black background, and centres the picture panel. Invoke then schedules two
 * steps: the screenshot after 0.65 s and unlocking of the preview after 1 s. ClosePreview restores
 * the layout, moves the panel back to y = 150 and awards 3 charms if the scene has any placed
 * content. Update routes Escape to closing charms, closing the preview or going back to the hub. A
 * pointer down on this object turns off delete mode on every placed item.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class PhotoCapture: MonoBehaviour,IPointerDownHandler {

	public Transform m_ptrUserContent;
	public Transform m_ptrFrame;
	public Transform m_ptrBlackBg;
	public Transform m_ptrPicturePanel;
	public Transform m_ptrFade;

	private Image m_ptrLogo;
	private Image m_ptrCharmsTopLayer;
	private Image m_ptrLeftArrow;
	private Image m_ptrRightArrow;
	private GameObject m_ptrConfirmationPopUp;
	public Button m_ptrCamera;

	private Text m_ptrCharmsText;
	
	private bool m_bCanClosePreview;

	private bool m_bLeftArrowShown;
	private bool m_bRightArrowShown;

	private int m_iPhotoID;

	void Start()
	{
		m_ptrLogo = transform.FindChild("Logo").GetComponent<Image>();
		m_ptrCharmsTopLayer = transform.FindChild("Charms-TopLayer").GetComponent<Image>();
		m_ptrCharmsText = m_ptrCharmsTopLayer.transform.FindChild("CharmsText").GetComponent<Text>();
		m_ptrLeftArrow = m_ptrPicturePanel.FindChild("LeftArrow").GetComponent<Image>();
		m_ptrRightArrow = m_ptrPicturePanel.FindChild("RightArrow").GetComponent<Image>();
		m_ptrConfirmationPopUp = transform.FindChild ("Confirmation").gameObject;

		ClosePreview();
		m_bCanClosePreview = false;
	}

	private void ItemVisibility(bool visibility)
	{
		m_ptrLogo.enabled = visibility;
		m_ptrCharmsTopLayer.enabled = visibility;
		m_ptrCharmsText.enabled = visibility;

		if (visibility == false) {
			// The arrows' current visibility is stored before they are hidden so that showing
			// restores only the arrows that were visible. Items must therefore be hidden before
			// they are shown again, or both arrows stay hidden.
			m_bLeftArrowShown = m_ptrLeftArrow.isActiveAndEnabled;
			m_bRightArrowShown = m_ptrRightArrow.isActiveAndEnabled;
			m_ptrLeftArrow.enabled = false;
			m_ptrRightArrow.enabled = false;
		} else {

			m_ptrRightArrow.enabled = m_bRightArrowShown;
			m_ptrLeftArrow.enabled = m_bLeftArrowShown;
		}

		m_ptrFade.gameObject.SetActive (!visibility);
		m_ptrBlackBg.gameObject.SetActive (!visibility);
		m_ptrFrame.gameObject.SetActive (!visibility);
	}

	public void TakePhoto()
	{
		// No photo is taken while an exit pop-up is present under the root.
		if (transform.root.FindChild ("ExitPopUp(Clone)") == null) {
			MyUpsightPlugin.FireUpsightEvent("take_picture", Constant.UPSIGHTUSER, "make_a_scene", string.Empty, 0); // upsight 

			Dictionary<string, object> parameters = new Dictionary<string, object> ();
			parameters["Scene_Name"] = ScenePanelActions.g_bCurrentSceneName;
			NewUpsightPlugin.FireNewUpsiteEvent("Photos_Taken", "make_a_scene", parameters);

			MyTreasureDataPlugin.FireTreasureDataEvent("Photos_Taken", "make_a_scene", ScenePanelActions.g_bCurrentSceneName.ToLower());
			Debug.Log ("Level name : " + Application.loadedLevelName);

			DisableAllDeletes ();
			
			SoundManager.Instance.PlayClip("Sound/MAS_SFX/camera",1.0f,false);
			
			m_ptrPicturePanel.GetComponent<ScenePanelActions>().HandleAnimations(false);

			ItemVisibility(false);

			m_ptrPicturePanel.localPosition = Vector3.zero;

			m_ptrBlackBg.GetComponent<Button>().enabled = false;
			m_ptrFrame.GetComponent<Button>().enabled = false;
			ScenePanelActions.m_bIsMoveCompleted = false;
			ContentButtonAction.m_bIsMoveCompleted = false;

			// The screenshot at 0.65 s runs before the preview unlocks at 1 s. Until then the
			// frame and background buttons are disabled, so the preview cannot be closed
			// mid-capture.
			Invoke("ChangeStatus",1.0f);
			Invoke("SaveScreenshot",0.65f);
		}
	}
	
	private void SaveScreenshot()
	{
		if(PlayerPrefs.HasKey("PhotoID") == false)
		{
			PlayerPrefs.SetInt("PhotoID",0);
			PlayerPrefs.Save();
		}
		
		// Example: if PhotoID is stored as 4, the capture is written to ScreenShot5.png and 5 is
		// stored. On the very first run the key is created as 0, so the first file is
		// ScreenShot1.png.
		m_iPhotoID = PlayerPrefs.GetInt("PhotoID",0);
		m_iPhotoID++;
		
		GetComponent<ScreenCapture>().SaveScreenshot(CaptureMethod.ReadPixels_Asynch, Application.persistentDataPath + "/ScreenShot" + m_iPhotoID + ".png", "MakeScene");
		PlayerPrefs.SetInt("PhotoID",m_iPhotoID);
		PlayerPrefs.Save();
	}
	
	private void ChangeStatus()
	{
		m_bCanClosePreview = true;
		m_ptrBlackBg.GetComponent<Button>().enabled = true;
		m_ptrFrame.GetComponent<Button>().enabled = true;
	}
	
	public void ClosePreview()
	{
		if (m_bCanClosePreview == true)
		{
			m_ptrPicturePanel.GetComponent<ScenePanelActions>().HandleAnimations(true);
			ItemVisibility(true);
			m_ptrPicturePanel.localPosition = new Vector3(0, 150, 0);
			m_bCanClosePreview = false;
			m_ptrCamera.interactable = true;
			ScenePanelActions.m_bIsMoveCompleted = true;	
			ContentButtonAction.m_bIsMoveCompleted = true;

			// Photographing an empty scene earns no charms. At least one child under
			// PictureMask/UserContent is required.
			if(m_ptrPicturePanel.FindChild("PictureMask/UserContent").childCount > 0) {
				GameEconomyManager.Instance.AddCharms(3,Application.loadedLevelName, Application.loadedLevelName+"_photo_capture");
			}
		}
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape) && TutorialManager.g_EscHandled == false && ParentGateController.g_bEscapeHandled == false && GeneralPopup.InDisplay == false && transform.FindChild ("Epic1").gameObject.activeInHierarchy == false && transform.FindChild ("Epic2").gameObject.activeInHierarchy == false)
		{
			if(CharmsUpdater.isOpen)
			{
				EventHandler.TriggerEvent (EEventID.EVENT_CLOSE_CHARM, null);
				return;
			}
			// Going back to the hub requires that no preview is open, no confirmation or frame is
			// showing, more than 2.5 s have passed since level load and there is no exit pop-up.
			if (m_bCanClosePreview == false && m_ptrConfirmationPopUp.activeInHierarchy == false && m_ptrFrame.gameObject.activeInHierarchy == false && Time.timeSinceLevelLoad > 2.5f && transform.root.FindChild ("ExitPopUp(Clone)") == null)
			{
				m_ptrLogo.gameObject.GetComponent<BacktoHub>().BackToHub();
				HandleParticles(false);
			}
			
			else if (m_bCanClosePreview == true && m_ptrFrame.gameObject.activeInHierarchy == true && m_ptrConfirmationPopUp.activeInHierarchy == false)
			{
				ClosePreview();
			}
		}
	}

	public void HandleParticles(bool show){


		for(int i = 0; i < m_ptrPicturePanel.FindChild("PictureMask/UserContent").childCount; i++){

			// Only children named FAIREST_ob_3 are moved. Their z is set to -50 when shown and to
			// 0 otherwise, and x and y are kept.
			if(m_ptrPicturePanel.FindChild("PictureMask/UserContent").GetChild(i).name == "FAIREST_ob_3"){

				Vector3 newPos = m_ptrPicturePanel.FindChild("PictureMask/UserContent").GetChild(i).transform.localPosition;

				if(show){
					newPos.z = -50.0f;
				}
				else{
					newPos.z = 0.0f;
				}
				
				m_ptrPicturePanel.FindChild("PictureMask/UserContent").GetChild(i).transform.localPosition = newPos;


			}

		}


	}

	public void OnPointerDown (PointerEventData eventData) {
		DisableAllDeletes ();
	}

	public void DisableAllDeletes() {
		if (m_ptrUserContent.childCount > 0) {
			for (int i=0; i<m_ptrUserContent.childCount; i++) {
				// Every child of m_ptrUserContent is expected to carry a PlacableObject component.
				m_ptrUserContent.GetChild (i).GetComponent<PlacableObject> ().DisableDelete ();
			}
		}
	}
}
