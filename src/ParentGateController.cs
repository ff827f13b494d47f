/*
 * Child lock shown on EVENT_SHOW_PARENT_GATE. It instantiates the ParentGate prefab under Canvas,
 * shows three random digits as localized words and asks for the matching three-digit number. In
 * Hub scenes the hotspots, Logo and Shop are disabled while it is open. OnSubmit compares the
 * entry, sends analytics and calls the success or failure delegate of the ParentGateInfo passed
 * with the event. OnClickClose re-enables the hub UI and destroys the popup. m_bIsPGOpen stops a
 * second gate from opening, and Escape closes the open gate.
 */
using UnityEngine;

using System;

using UnityEngine.UI;


public class ParentGateController : MonoBehaviour 
{

	private GameObject m_ptrGatePopUp;

	/// <summary>
	/// True only from an Escape-driven close until this object's next Update resets it.
	/// </summary>
	public static bool g_bEscapeHandled = false;
	private Text m_GeneratedSpellText;
	private Text m_GeneratedNumText;
	private Text m_UserText;
	private int m_iRanNumberOne;
	private int m_iRanNumberTwo;
	private int m_iRanNumberThree;
	private int m_iResultantNumber;
	
	private int m_iUserNumber;
	
	private Button m_btnSubmit;
	private Button m_btnDelete;
	private Button m_btnClose;
	private string[] NumTexts;
	
	private bool m_bIsPGOpen = false;
	private ParentGateInfo pgInfo;

	private AudioSource SoundSource;
	// Use this for initialization
	void Start () 
	{
		NumTexts = new string[]{"One","Two","Three","Four","Five","Six","Seven","Eight","Nine"};
		EventHandler.AddListener(EEventID.EVENT_SHOW_PARENT_GATE, ShowParentGate);
	}
	
	void OnDestroy()
	{
		EventHandler.RemoveListener(EEventID.EVENT_SHOW_PARENT_GATE, ShowParentGate);
		m_bIsPGOpen = false;
	}
	void GetRandomNumber(Text prefabText)
	{
		prefabText.text = string.Empty;
		
		// Range's integer upper bound is exclusive, so each digit is 1–9 and the answer is
		// 111–999. Digits 3, 7, 2 give 372, shown as the texts for pg_3, pg_7 and pg_2 joined as
		// "a, b & c".
		m_iRanNumberOne = UnityEngine.Random.Range(1,10);
		m_iRanNumberTwo = UnityEngine.Random.Range(1,10);
		m_iRanNumberThree = UnityEngine.Random.Range(1,10);
		
		m_iResultantNumber = (m_iRanNumberOne * 100) + (m_iRanNumberTwo * 10) + m_iRanNumberThree;
		
		prefabText.text = LocalizationManager.Instance.GetText("pg_"+m_iRanNumberOne) + ", " +LocalizationManager.Instance.GetText("pg_"+m_iRanNumberTwo) +" & " +LocalizationManager.Instance.GetText("pg_"+m_iRanNumberThree) ;
		if (LocalizationManager.Instance.GetCurrentLanguage()  == "Ru")
		{
			prefabText.font = Resources.Load<Font>("Fonts/Barkentina");
		}

	}
	
	void HandleHotspots(bool value)
	{
		Transform hubPanelContentT = GameObject.Find("Hub_Panel/Content").transform;
		// Looks only two levels below Hub_Panel/Content and toggles Button.enabled on children
		// whose name contains "HotSpot".
		for(int i = 0; i<hubPanelContentT.childCount; i++)
		{
			for(int j = 0 ; j<hubPanelContentT.GetChild(i).childCount ; j++)
			{
				if(hubPanelContentT.GetChild(i).GetChild(j).name.Contains("HotSpot"))
					hubPanelContentT.GetChild(i).GetChild(j).GetComponent<Button>().enabled = value;
			}
		}
	}
	void ShowParentGate(object data)
	{
		if(!m_bIsPGOpen)
		{
			if(Application.loadedLevelName.Contains("Hub") )
			{
				HandleHotspots(false);
				
				if(GameObject.Find("Logo") != null && GameObject.Find("Logo").activeInHierarchy)
				{
					GameObject.Find("Logo").GetComponent<Button>().interactable = false;
				}
				
				if(GameObject.Find("Shop") != null && GameObject.Find("Shop").activeInHierarchy)
				{
					GameObject.Find("Shop").GetComponent<Button>().interactable = false;
				}
			}
			
			
			
			m_bIsPGOpen = true;
			
			// The event data has to be a ParentGateInfo; any other type makes the cast throw.
			pgInfo = (ParentGateInfo)data;
			
			m_ptrGatePopUp = Instantiate(Resources.Load("Prefabs/ParentGate")) as GameObject;
			MyUpsightPlugin.FireUpsightEvent("child_lock_opened","child_lock");
			
			MyTreasureDataPlugin.FireTreasureDataEvent("child_lock_opened","child_lock");
			
			m_ptrGatePopUp.transform.SetParent(GameObject.Find("Canvas").transform);
			m_ptrGatePopUp.transform.localPosition = Vector3.zero;
			m_ptrGatePopUp.transform.localScale = Vector3.one;
			
			m_UserText				= m_ptrGatePopUp.transform.FindChild("UserText").GetComponent<Text>();
			m_GeneratedSpellText	= m_ptrGatePopUp.transform.FindChild("MachineText").GetComponent<Text>();

			m_btnSubmit				= m_ptrGatePopUp.transform.FindChild("Submit").GetComponent<Button>();
			m_btnDelete				= m_ptrGatePopUp.transform.FindChild("Delete").GetComponent<Button>();
			m_btnClose				= m_ptrGatePopUp.transform.FindChild("Close").GetComponent<Button>();
			
			// The prefab is instantiated anew on each opening, so the listeners go onto fresh
			// buttons every time.
			m_btnSubmit.onClick.AddListener	(OnSubmit);
			m_btnDelete.onClick.AddListener	(OnDelete);
			m_btnClose.onClick.AddListener	(OnClickClose);
			
			GetRandomNumber(m_GeneratedSpellText); // num or alphabets which user has to enter
		}
	}
	
	public void OnDelete()
	{
		SoundSource = SoundManager.Instance.PlayClip("Sound/Tap", 1f, false);
		m_UserText.text = string.Empty;
	}
	
	public void OnSubmit()
	{
		SoundSource = SoundManager.Instance.PlayClip("Sound/Tap", 1f, false);
		// An empty entry is ignored; anything else goes through int.Parse.
		if(m_UserText.text != string.Empty)
		{
			AccessWebView.m_bIsGateOpen = false;
			m_iUserNumber = int.Parse(m_UserText.text);
			if(m_iUserNumber == m_iResultantNumber)
			{
				// Closes first, so the hub is unlocked and m_bIsPGOpen is false before the success
				// delegate runs.
				OnClickClose();
				
				// upsight event fired
				MyUpsightPlugin.FireUpsightEvent("child_lock_completed","child_lock");
				
				// treasure data event fired
				MyTreasureDataPlugin.FireTreasureDataEvent("child_lock_completed","child_lock");
				
				pgInfo.SuccessDelegate();
			}
			else
			{
				// A wrong answer clears the entry but keeps the same number, so the gate stays
				// open for another try.
				OnDelete();
				
				// upsight event fired
				MyUpsightPlugin.FireUpsightEvent("child_lock_failed","child_lock");
				
				// treasure data event fired
				MyTreasureDataPlugin.FireTreasureDataEvent("child_lock_failed","child_lock");
				
				pgInfo.FailureDelegate();
			}
		}
	}
	
	void UnlockHUb()
	{
		HandleHotspots(true);
	}
	
	public void OnClickClose()
	{
		SoundSource = SoundManager.Instance.PlayClip("Sound/Tap", 1f, false);
		if(Application.loadedLevelName.Contains("Hub"))
		{
			// Hotspots come back 0.1 s later through UnlockHUb, while Logo and Shop are re-enabled
			// at once.
			Invoke("UnlockHUb",0.1f);
			
			if(GameObject.Find("Logo") != null && GameObject.Find("Logo").activeInHierarchy)
			{
				GameObject.Find("Logo").GetComponent<Button>().interactable = true;
			}
			
			if(GameObject.Find("Shop") != null && GameObject.Find("Shop").activeInHierarchy)
			{
				GameObject.Find("Shop").GetComponent<Button>().interactable = true;
			}
		}
		
		if(Application.loadedLevelName == "Store")
		{
			GameObject.Find("Canvas/Panel").GetComponent<TabHandler>().OnClickTab(1);
		}
		AccessWebView.m_bIsGateOpen = false;
		Destroy(m_ptrGatePopUp);
		m_bIsPGOpen = false;		
	}
	
	void Update()
	{
		// Reset every frame, so the flag reports only an Escape close made in the current frame.
		g_bEscapeHandled = false;
		if(Input.GetKeyDown(KeyCode.Escape) && m_bIsPGOpen)
		{
			OnClickClose();
			g_bEscapeHandled = true;
		}
	}
}
