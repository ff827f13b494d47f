/*
 * Builds and shows one popup dialog on the scene's Canvas through a lazily created singleton. Each
 * ShowPopUp call first runs Reload, which destroys the earlier popup, instantiates a fresh one
 * from the Prefabs/PopUp resource and fetches its child buttons, texts and images by path. The
 * dialog type then sets the text, the layout and the click listeners. HidePopUp plays a tap sound
 * and deactivates the current panel. A GameObject named Canvas must exist whenever Reload runs.
 */
using UnityEngine;

public class DialogueController {

	private static DialogueController m_instance;
	private GameObject m_DialoguePanel;
	private RectTransform m_Canvas;
	private UnityEngine.UI.Button m_YesButton;
	private UnityEngine.UI.Button m_NoButton;
	private UnityEngine.UI.Button m_OkButton;
	private UnityEngine.UI.Button m_WelcomeClose;
	private UnityEngine.UI.Text m_DialogueHeader;
	private UnityEngine.UI.Text m_DialogueBody;
	private UnityEngine.UI.Text m_WelcomeText;
	private RectTransform m_SelfTransform;
	private UnityEngine.UI.Image m_DpImage;
	private UnityEngine.UI.Image m_WelcomeBg;
	
	private TextLocalizer m_Localizer;
	private TextLocalizer m_WelcomeLocalizer;
	
	private AudioSource SoundSource;
	
	/// <summary>
	/// The constructor is private, so all access goes through Instance. Because it calls Reload,
	/// the first access already instantiates a popup and needs the Canvas.
	/// </summary>
	private DialogueController () {
		Reload();
	}
	
	public static DialogueController  Instance{
		get{
			if(m_instance == null){
				m_instance = new DialogueController();
			}
			return	m_instance;
		}
	}
	
	public void ShowPopUp(DialogueInfo _info){
		// A fresh panel is made on every call, so listeners added by earlier calls are destroyed
		// with the old buttons instead of piling up on them.
		Reload();
		m_DialoguePanel.gameObject.SetActive(true);
		m_DialogueHeader.text = _info.dialogue_header;
		// When bLocalized is set, dialogue_body is a localization ID passed to the TextLocalizer,
		// not display text. The header is always shown as given.
		if(!_info.bLocalized) {
			m_DialogueBody.text = _info.dialogue_body;
		}
		else {
			m_Localizer.TargetID = _info.dialogue_body;
		}
		
		switch(_info.eType) {
		
		// Tutorial shows only the Close button. The hidden Yes and No buttons get the no-op
		// DefaultDelegate.
		case EDialogueType.ETUTORIAL :
			m_DialoguePanel.transform.FindChild("btn_Yes").gameObject.SetActive(false);
			m_DialoguePanel.transform.FindChild("btn_No").gameObject.SetActive(false);
			m_DialoguePanel.transform.FindChild("Close").gameObject.SetActive(true);
			m_YesButton.onClick.AddListener(DefaultDelegate);
			m_NoButton.onClick.AddListener(DefaultDelegate);
			
			// The width follows the canvas and the height is fixed at 378.
			m_SelfTransform.sizeDelta = new Vector2(m_Canvas.sizeDelta.x , 378f);
			if(_info.ePos == EPosition.TOP){
				m_SelfTransform.pivot = new Vector2(0f,1f);
				m_SelfTransform.anchoredPosition = new Vector2(0f,0f);
				m_DialoguePanel.transform.FindChild("Bg").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);
			}
			else if(_info.ePos == EPosition.BOTTOM){
				m_SelfTransform.pivot = new Vector2(0f,0f);
				m_SelfTransform.anchoredPosition = new Vector2(0f,m_Canvas.sizeDelta.y * -1f);
				m_DialoguePanel.transform.FindChild("Bg").GetComponent<RectTransform>().localRotation = Quaternion.Euler(180f,0f,0f);
				m_OkButton.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(m_OkButton.gameObject.GetComponent<RectTransform>().anchoredPosition.x , -85f);
				m_DialoguePanel.transform.FindChild("text_Header").GetComponent<RectTransform>().anchoredPosition = new Vector2(89f,-188f);
				m_DialoguePanel.transform.FindChild("text_Body").GetComponent<RectTransform>().anchoredPosition = new Vector2(119f,-37f);
				m_DpImage.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(28f,88f);
			}
			else if(_info.ePos == EPosition.TOP_FRONT){
				m_SelfTransform.pivot = new Vector2(0f,1f);
				m_SelfTransform.anchoredPosition3D = new Vector3(0f,0f,-8700f);
				m_DialoguePanel.transform.FindChild("Bg").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);
			}
			// The sprite path is built from DpCharacter. If no sprite exists there, Resources.Load
			// returns null and the image gets no sprite.
			m_DpImage.sprite = Resources.Load<Sprite>("SpritesArt/Hud/"+_info.DpCharacter);
			m_OkButton.onClick.AddListener(_info.OkDelegate);
			break;
		// Welcome fills the whole canvas. It hides the standard background, Close button,
		// portrait, header and body, and shows the Welcome image in their place.
		case EDialogueType.EWELCOME :
			m_DialoguePanel.transform.FindChild("btn_Yes").gameObject.SetActive(false);
			m_DialoguePanel.transform.FindChild("btn_No").gameObject.SetActive(false);
			m_DialoguePanel.transform.FindChild("Close").gameObject.SetActive(true);
			m_YesButton.onClick.AddListener(DefaultDelegate);
			m_NoButton.onClick.AddListener(DefaultDelegate);
			
			m_SelfTransform.sizeDelta = m_Canvas.sizeDelta;
			m_DialoguePanel.transform.FindChild("Bg").gameObject.SetActive(false);
			m_OkButton.gameObject.SetActive(false);
			m_DpImage.gameObject.SetActive(false);
			m_DialogueHeader.enabled = false;
			m_DialogueBody.enabled = false;
			m_WelcomeBg.gameObject.SetActive(true);
			m_WelcomeBg.sprite = Resources.Load<Sprite>("SpritesArt/ClosePopUp/bg");
			
			// The IPhone5 aspect ratio gets its own offset; every other ratio uses the second one.
			if(Helper.FindTheAspectRatio() == EAspectRatio.IPhone5)
				m_WelcomeBg.GetComponent<RectTransform>().anchoredPosition = new Vector2(-252f,143f);
			else
				m_WelcomeBg.GetComponent<RectTransform>().anchoredPosition = new Vector2(89f, 154f);
			if(!_info.bLocalized) {
				m_WelcomeText.text = _info.dialogue_body;
			}
			else {
				m_WelcomeLocalizer.TargetID = _info.dialogue_body;
			}
			m_OkButton.onClick.AddListener(_info.OkDelegate);
			// Both the hidden Close button and WelcomeClose call OkDelegate. Any other dialog type
			// only activates the panel and sets its texts.
			m_WelcomeClose.onClick.AddListener(_info.OkDelegate);
			break;
		}
	}
	
	/// <summary>
	/// DestroyImmediate removes the old panel at once, so only one popup exists after each call.
	/// </summary>
	private void Reload(){
		if(m_DialoguePanel){
			GameObject.DestroyImmediate(m_DialoguePanel);
		}
		m_Canvas = GameObject.Find("Canvas").GetComponent<RectTransform>();
		m_DialoguePanel = GameObject.Instantiate(Resources.Load("Prefabs/PopUp")) as GameObject;
		m_DialoguePanel.transform.SetParent(GameObject.Find("Canvas").transform,false);
		m_SelfTransform = m_DialoguePanel.gameObject.GetComponent<RectTransform>();
		// The height is set to the canvas height and the width is kept from the prefab.
		m_SelfTransform.sizeDelta = new Vector2(m_SelfTransform.sizeDelta.x , GameObject.Find("Canvas").GetComponent<RectTransform>().sizeDelta.y);
		
		// These child paths must match the prefab. If FindChild returns null, GetComponent throws
		// a NullReferenceException.
		m_Localizer = m_DialoguePanel.transform.FindChild("text_Body").GetComponent<TextLocalizer>();
		m_WelcomeLocalizer = m_DialoguePanel.transform.FindChild("Welcome/WelcomeText").GetComponent<TextLocalizer>();
		
		m_YesButton = m_DialoguePanel.transform.FindChild("btn_Yes").GetComponent<UnityEngine.UI.Button>();
		m_NoButton = m_DialoguePanel.transform.FindChild("btn_No").GetComponent<UnityEngine.UI.Button>();
		m_OkButton = m_DialoguePanel.transform.FindChild("Close").GetComponent<UnityEngine.UI.Button>();
		m_WelcomeClose = m_DialoguePanel.transform.FindChild("Welcome/WelcomeClose").GetComponent<UnityEngine.UI.Button>();
		m_DpImage = m_DialoguePanel.transform.FindChild("DpCharacter").GetComponent<UnityEngine.UI.Image>();
		m_WelcomeBg = m_DialoguePanel.transform.FindChild("Welcome").GetComponent<UnityEngine.UI.Image>();
		m_DialogueHeader = m_DialoguePanel.transform.FindChild("text_Header").GetComponent<UnityEngine.UI.Text>();
		m_DialogueBody = m_DialoguePanel.transform.FindChild("text_Body").GetComponent<UnityEngine.UI.Text>();
		m_WelcomeText = m_DialoguePanel.transform.FindChild("Welcome/WelcomeText").GetComponent<UnityEngine.UI.Text>();
	}
	
	/// <summary>
	/// Hiding only deactivates the panel. It stays in the scene until the next Reload destroys it.
	/// </summary>
	public void HidePopUp(){
		SoundSource = SoundManager.Instance.PlayClip("Sound/Tap",1,false);
		m_DialoguePanel.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// This is an empty listener, attached to the Yes and No buttons that the shown dialog types
	/// hide.
	/// </summary>
	public void DefaultDelegate(){
		//Default delegate
	}
	
}
