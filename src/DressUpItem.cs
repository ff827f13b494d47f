/*
 * Controls one dress-up item tile. The Data setter stores a DressUpData, shows a charm tag, a
 * store tag or neither, wires the item's click and toggles a new sticker. The charm tag opens a
 * confirm popup leading to BuyWithCharms, which spends charms and saves the item as bought. The
 * store tag runs BuyIAP, whose popup leads to RedirectToStore with the pack matched from four
 * PurchaseData Id lists. A purchase-success event naming a pack zeroes storeCost for that pack's
 * items and reapplies Data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles dress up items logic.
/// </summary>
public class DressUpItem : MonoBehaviour
{	

	#region Private Variables ***** Private Variables ***** Private Variables ***** Private Variables ***** Private Variables ***** 

	/// <summary>
	/// Found under the root in Start; the four PurchaseData fields are read from it, and their
	/// m_pszFashionData arrays list item Ids per pack.
	/// </summary>
	private DressUpPurchaseDialogue MirrorPurchase;
	private PurchaseData CharacterPData;
	private PurchaseData MirrorPData;
	private PurchaseData WinterPData;
	private PurchaseData CharacterTwoPData;
	private Transform m_ptrCharms;
	private Transform m_ptrIAP;
	private AudioSource SoundSource;
	private GameObject loadPanel;
	private string purchaseType;
	private bool isRefreshed;
	private DressUpData m_ptrData = new DressUpData();

	#endregion *** Private Variables ****** Private Variables ****** Private Variables ****** Private Variables ***** Private Variables ***** 

	#region Start / Update / Destroy ***** Start / Update / Destroy ***** Start / Update / Destroy ***** Start / Update / Destroy *****

	private void Start()
	{
		// Needs a PurchasePopUp directly under the root; its pack data must be set before
		// ResetItemsOnPurchase or BuyIAP run.
		MirrorPurchase = transform.root.FindChild("PurchasePopUp").GetComponent<DressUpPurchaseDialogue>();
		CharacterPData = MirrorPurchase.CharacterPData;
		CharacterTwoPData = MirrorPurchase.CharacterTwoPData;
		MirrorPData = MirrorPurchase.MirrorPData;
        WinterPData = MirrorPurchase.WinterPData;
		EventHandler.AddListener(EEventID.EVENT_PURCHASE_SUCCESS, ResetItemsOnPurchase);
	}

	public void SetButtonClick() 
	{
		// Necks and hats take clicks through the parent's Button, other types through their own.
		if (m_ptrData.EDressUpTypes != DressTypes.NECKS && m_ptrData.EDressUpTypes != DressTypes.HATS) 
		{
			// Data is set again after a pack purchase, so the listener from the last set is
			// removed first and one click fires OnClickItem once.
			this.GetComponent<Button> ().onClick.RemoveListener (this.GetComponent<DressUpItem> ().OnClickItem);
			this.GetComponent<Button> ().onClick.AddListener (this.GetComponent<DressUpItem> ().OnClickItem);
		} else 
		{
			this.transform.parent.GetComponent<Button> ().onClick.RemoveListener (this.GetComponent<DressUpItem> ().OnClickItem);
			this.transform.parent.GetComponent<Button> ().onClick.AddListener (this.GetComponent<DressUpItem> ().OnClickItem);
		}
	}

	private void OnEnable()
	{

	}

	private void OnDestroy()
	{
		EventHandler.RemoveListener(EEventID.EVENT_PURCHASE_SUCCESS, ResetItemsOnPurchase);
	}

	#endregion *** Start / Update / Destroy **** Start / Update / Destroy **** Start / Update / Destroy **** Start / Update / Destroy

	#region Public Variables ***** Public Variables ***** Public Variables ***** Public Variables ***** Public Variables ***** 
	/// <summary>
	/// Sets the dress up data.
	/// </summary>
	/// <value>The data.</value>
	public DressUpData Data
	{
		set
		{
			this.m_ptrData = value;
			InitialisePurchaseData();
			SetButtonClick ();
			//new sticker
			if(transform.FindChild("NewSticker") != null)
			{
				// The sticker shows only when Id is at least 218 and IsNew is 1, e.g. Id 220 with
				// IsNew 1; SetNativeSize then resizes it to its sprite.
				if(m_ptrData.Id >= 218 && m_ptrData.IsNew == 1)
				{
					transform.FindChild("NewSticker").gameObject.SetActive(true);
					transform.FindChild("NewSticker").GetComponent<Image>().SetNativeSize();
				}
				else
				{
					transform.FindChild("NewSticker").gameObject.SetActive(false);
				}
			}

		}
	}

	#endregion *** Public Variables ****** Public Variables ****** Public Variables ****** Public Variables ***** Public Variables ***** 

	#region Private Functions ***** Private Functions ***** Private Functions ***** Private Functions ***** Private Functions ***** 

	private void ResetItemsOnPurchase(object data)
	{
		// Each branch scans one pack's Id list; on a match, storeCost becomes 0 and Data is
		// reassigned, so InitialisePurchaseData hides the store tag and enables the button if
		// charmsCost is also 0. These payload names are lowercase, unlike the store names BuyIAP
		// sets.
		if((string)data == "fashion")
		{
			for(int i = 0; i < MirrorPData.m_pszFashionData.Length; i++)
			{
				if(m_ptrData.Id == MirrorPData.m_pszFashionData[i])
				{
					this.m_ptrData.storeCost = 0;
					this.Data = this.m_ptrData;
					isRefreshed = true;
				}
			}
		}
		else if((string)data == "character")
		{
			for(int i = 0; i < CharacterPData.m_pszFashionData.Length; i++)
			{
				if(m_ptrData.Id == CharacterPData.m_pszFashionData[i])
				{
					this.m_ptrData.storeCost = 0;
					this.Data = this.m_ptrData;
					isRefreshed = true;
				}
			}
		}
        else if((string)data == "winter")
        {
            for(int i = 0; i < WinterPData.m_pszFashionData.Length; i++)
            {
                if(m_ptrData.Id == WinterPData.m_pszFashionData[i])
                {
                    this.m_ptrData.storeCost = 0;
                    this.Data = this.m_ptrData;
                    isRefreshed = true;
                }
            }
        }
		else if((string)data == "character2")
		{
			for(int i = 0; i < CharacterTwoPData.m_pszFashionData.Length; i++)
			{
				if(m_ptrData.Id == CharacterTwoPData.m_pszFashionData[i])
				{
					this.m_ptrData.storeCost = 0;
					this.Data = this.m_ptrData;
					isRefreshed = true;
				}
			}
		}
	}
	#endregion ***** Private Functions ***** Private Functions ***** Private Functions ***** Private Functions ***** Private Functions *****

	public void OnClickItem()
	{
		// Listeners receive this item's data before the sticker and the new flag are cleared.
		EventHandler.TriggerEvent (EEventID.EVENT_DRESSUP_ITEM_CLICK,this.m_ptrData);

		if(this.transform.FindChild("NewSticker") != null)
		{
			this.transform.FindChild("NewSticker").gameObject.SetActive(false);
		}


		// Clears the shared list entry with this Id, not m_ptrData; an entry with this Id must
		// exist, because Find returns null when none matches.
		if(DressUpDataCollection.m_pszData != null && DressUpDataCollection.m_pszData.Find(pData => pData.Id == m_ptrData.Id).IsNew != 0)
		{
			Debug.Log ("Id : " + m_ptrData.Id + " , Type : " + m_ptrData.EDressUpTypes.ToString());
			DressUpDataCollection.m_pszData.Find(pData => pData.Id == m_ptrData.Id).IsNew = 0;
		}

		// Saves to DressUpData.JSON on every click, even when IsNew was already 0.
		MirrorButtonAction.collection.SaveToFile(Application.persistentDataPath + "/DressUpData.JSON");
    }

	private void InitialisePurchaseData()
	{
		m_ptrCharms = this.transform.FindChild ("Charms");
		m_ptrIAP = this.transform.FindChild ("Store");
        
		// Tags follow the costs: charmsCost 5 with storeCost 0 shows the charm tag reading "5" and
		// disables the item button. When both costs are set, the store block runs second and hides
		// the charm tag. When both are 0, both tags hide and the button is enabled. A tag lacking
		// a Button gets one added.
		if (m_ptrData.charmsCost > 0) 
		{
			m_ptrCharms.gameObject.SetActive (true); 
			m_ptrCharms.FindChild ("Text").GetComponent<Text> ().text = this.m_ptrData.charmsCost.ToString();
			m_ptrIAP.gameObject.SetActive (false);
			this.SetButton (false);
			if (m_ptrCharms.GetComponent<Button> () != null) 
			{
				m_ptrCharms.GetComponent<Button> ().onClick.AddListener (() => ShowPopUp());	
			} 
			else 
			{
				m_ptrCharms.gameObject.AddComponent<Button> ();
				m_ptrCharms.GetComponent<Button> ().onClick.AddListener (() => ShowPopUp());	
			}
		}

		if (m_ptrData.storeCost > 0) 
		{
			m_ptrIAP.gameObject.SetActive (true);
			m_ptrCharms.gameObject.SetActive (false);
			this.SetButton (false);
			if (m_ptrIAP.GetComponent<Button> () != null) 
			{
				m_ptrIAP.GetComponent<Button> ().onClick.AddListener (() => BuyIAP ());
			} 
			else 
			{
				m_ptrIAP.gameObject.AddComponent<Button> ();
				m_ptrIAP.GetComponent<Button> ().onClick.AddListener (() => BuyIAP ());
			}
		}
	
		if (m_ptrData.charmsCost == 0 && m_ptrData.storeCost == 0 ) 
		{
			m_ptrCharms.gameObject.SetActive (false); 
			m_ptrIAP.gameObject.SetActive (false);
			this.SetButton (true);
		}
	}

	public void BuyWithCharms()
	{
		//play sound
		SoundSource = SoundManager.Instance.PlayClip ("Sound/Tap");

		int charms = GameEconomyManager.Instance.Charms;

		// With enough charms, e.g. 30 held and cost 20, RemoveCharms gets -20, the scene name and
		// the item Id. The tag then gives way to the enabled button, and cost 0 is written to the
		// shared entry and saved. Otherwise scrolling locks and a confirmation panel opens whose
		// okay button runs OnClose.
		if(charms >= this.m_ptrData.charmsCost)
		{
			GameEconomyManager.Instance.RemoveCharms(-this.m_ptrData.charmsCost, Application.loadedLevelName , this.m_ptrData.Id.ToString());
			//swap price tag with finger
			this.SetButton(true);
			this.m_ptrCharms.gameObject.SetActive (false);
			this.m_ptrData.charmsCost = 0;
			if(DressUpDataCollection.m_pszData != null)
			{
				// Matched with ==, not by Id as in OnClickItem.
				DressUpDataCollection.m_pszData.Find(pData => pData == m_ptrData).charmsCost = 0;
			}

			MirrorButtonAction.collection.SaveToFile(Application.persistentDataPath + "/DressUpData.JSON");
		}
		else
		{
			GameObject.Find ("HorizontalScroll").GetComponent<HorizontalScroll> ().ScrollLock = true;
			GameObject panel = Instantiate (Resources.Load ("Prefabs/Confirmation")) as GameObject;
			panel.transform.SetParent (GameObject.Find ("Canvas").transform, false);
			panel.transform.FindChild ("btnOkay").GetComponent<Button> ().onClick.AddListener (() => OnClose ());
		}

	}

	private void OnClose()
	{
		SoundManager.Instance.PlayClip ("Sound/Tap");
		// Undoes the scroll lock set in BuyWithCharms and removes the confirmation panel, which
		// must be a direct child of the root.
		GameObject.Find ("HorizontalScroll").GetComponent<HorizontalScroll> ().ScrollLock = false;
		Destroy (this.transform.root.FindChild ("Confirmation(Clone)").gameObject);
	}

	public void BuyIAP()
	{

		Debug.Log (m_ptrData.Id);
		//play sound
		SoundSource = SoundManager.Instance.PlayClip ("Sound/Tap");
		Transform rootTransform = this.transform.root;
		GameObject panel = Instantiate (Resources.Load ("Prefabs/GeneralPopUp")) as GameObject;
		panel.transform.SetParent (rootTransform, false);
		panel.transform.localPosition = Vector3.zero;
		// purchaseType is set below before any tap on "yes" can run RedirectToStore.
		panel.GetComponent<GeneralPopup> ().ShowYesNo (LocalizationManager.Instance.GetText("go_store"), RedirectToStore, null);
		//Check For : Character
		for (int i = 0; i < CharacterPData.m_pszFashionData.Length; i++)
		{
			if(m_ptrData.Id == CharacterPData.m_pszFashionData[i])
			{
                purchaseType = "Characters";
			}
		}

		//More Character Pack
		for (int i = 0; i < CharacterTwoPData.m_pszFashionData.Length; i++)
		{
			if(m_ptrData.Id == CharacterTwoPData.m_pszFashionData[i])
			{
                purchaseType = "MoreCharacter";
			}
		}

		//Mirror
		for (int i = 0; i < MirrorPData.m_pszFashionData.Length; i++)
		{
			if(m_ptrData.Id == MirrorPData.m_pszFashionData[i])
			{
                purchaseType = "Fashion";
			}
		}

		//Winter
		for (int i = 0; i < WinterPData.m_pszFashionData.Length; i++)
		{
			if(m_ptrData.Id == WinterPData.m_pszFashionData[i])
			{
                purchaseType = "WinterPack";
			}
		}
    }

	/// <summary>
	/// Redirects to IAP store, also saves the avatar's outfit if the dress up panel is active.
	/// </summary>
	private void RedirectToStore()
	{

		// Needs DressUpPanel directly under the root; the outfit is saved only while that panel is
		// active.
		if(transform.root.FindChild("DressUpPanel").gameObject.activeInHierarchy) 
		{
			transform.root.FindChild("DressUpPanel/Avatar").GetComponent<Avatar>().SaveAvatarFashion();
		}

		HotSpots.ActivityType = EActivityType.EStore;
		
		// loadPanel is set inside this block, so later redirects from this item skip the
		// transition.
		if (loadPanel == null)
		{

			PersistantInfo.IapType = string.Empty;
			PersistantInfo.IapType = purchaseType;
			loadPanel = Instantiate(Resources.Load("Prefabs/PageTurn Reverse")) as GameObject;
			loadPanel.GetComponent<PageLoad>().PlayReverseNew();

			GameObject pageOverlay = Instantiate(Resources.Load("Prefabs/PageOverlay")) as GameObject;
			pageOverlay.transform.SetParent(transform.root, false);
		}
    }

	private void SetButton(bool IsOn)
	{
		//if the Dress Up Items are placed under Dress Up categories & does not have  Button.
        if (GetComponent<Button>() == null)
        {
            transform.parent.GetComponent<Button>().enabled = IsOn;
        }
        else
        {
            GetComponent<Button>().enabled = IsOn;
        }
    }
		
	/// <summary>
	/// Shows the pop up of charm spend,.
	/// </summary>
	public void ShowPopUp()
	{
		SoundSource = SoundManager.Instance.PlayClip ("Sound/Tap");

		// The popup goes under the parent of the DressUpPanel found by name; yes runs
		// BuyWithCharms. The message puts the cost between the two localized texts, e.g. cost 20
		// gives the spend_charms text, "20", then the spend_charms2 text.
		Transform rootTransform = GameObject.Find("DressUpPanel").transform.parent;

		GameObject panel = Instantiate(Resources.Load("Prefabs/GeneralPopUp")) as GameObject;
		panel.transform.SetParent(rootTransform, false);
		panel.transform.localPosition = Vector3.zero;
		panel.GetComponent<GeneralPopup>().ShowYesNo(LocalizationManager.Instance.GetText("spend_charms") + " " + this.m_ptrData.charmsCost.ToString() + " " + LocalizationManager.Instance.GetText("spend_charms2") , BuyWithCharms, null);            
	}
}
