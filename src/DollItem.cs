/*
 * Drives one doll button in the doll selection row: the parent DollManager assigns a DollData
 * through the Data setter, which shows or hides the Image and Lock children and then reapplies the
 * lock and button state. OpenStore takes a purchase type and shows a yes/no popup. Yes runs
 * RedirectToStore, which starts the store page transition. No runs ClosePopUp, which has the
 * parent rebuild every doll from file. Reset and purchase-success events are handled between Start
 * and OnDestroy, and objects named APPLE or RAVEN get extra handling of their first child and
 * Image child.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles individual doll data.
/// </summary>
public class DollItem : MonoBehaviour
{
	#region Public Variables (Editor) *** Public Variables (Editor) *** Public Variables (Editor) ***************

	/// <summary>
	/// Selects which fixed position ResetDoll restores; values other than APPLE and RAVEN leave the
	/// transform and button untouched.
	/// </summary>
	public Dolls EDoll;

	#endregion *** Public Variables(Editor) ****************** Public Variables(Editor) *** Public Variables(Editor) ***

	#region Private Variables ***** Private Variables ***** Private Variables ***** Private Variables ***** Private Variables ***

	/// <summary>
	/// Page-turn object created by RedirectToStore; once it is non-null, later redirects from this
	/// doll skip the whole transition block, so a second yes cannot start another one.
	/// </summary>
	private GameObject loadPanel;
	/// <summary>
	/// Set by OpenStore and read by RedirectToStore: exactly "character" picks the Characters store
	/// page, and any other value picks MoreCharacter.
	/// </summary>
	private string purchaseType;
	/// <summary>
	/// Starts as a default DollData so InitialisePurchaseData can read IsLocked even if a reset
	/// event arrives before Data is assigned.
	/// </summary>
	private DollData m_ptrData = new DollData();

	#endregion *** Private Variables ****** Private Variables ****** Private Variables ****** Private Variables ****** Private Variables

	#region Start / Update /Destroy  ***** Start / Update /Destroy  ***** Start / Update /Destroy ***** Start / Update /Destroy

	private void Start()
	{
		// Listeners are added in Start and removed in OnDestroy, so the handlers are not called on
		// this component after it is destroyed.
		EventHandler.AddListener(EEventID.EVENT_RESET_DOLLS, ResetDoll);
		EventHandler.AddListener(EEventID.EVENT_PURCHASE_SUCCESS, OnPurchaseDoll);
	}

	private void OnDestroy()
	{
		EventHandler.RemoveListener(EEventID.EVENT_PURCHASE_SUCCESS, OnPurchaseDoll);
		EventHandler.RemoveListener(EEventID.EVENT_RESET_DOLLS,ResetDoll);
	}

	#endregion *** Start / Update /Destroy **** Start / Update /Destroy **** Start / Update /Destroy **** Start / Update /Destroy

	#region Public Property ***** Public Property ***** Public Property ***** Public Property ***** Public Property ***** Public Property

	/// <summary>
	/// Sets the data to the doll prefabs according to the type.
	/// </summary>
	public DollData Data
	{
		set
		{

			m_ptrData = value;

			// The two named dolls keep an Image child whose sprite is loaded by DollName from the
			// DressUp_Character folder; it is visible only while locked.
			if (gameObject.name == "APPLE" || gameObject.name == "RAVEN")
			{
				transform.FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite> ("SpritesArt/MirrorMirror/DressUp_Character/" + m_ptrData.DollName);

				//if locked
				if (m_ptrData.IsLocked) 
				{
					transform.FindChild("Image").gameObject.SetActive(true);
					transform.FindChild("Lock").gameObject.SetActive(true);	
				}
				else
				{
					transform.FindChild("Image").gameObject.SetActive(false);
					transform.FindChild("Lock").gameObject.SetActive(false);
				}
			} 
			else if(m_ptrData.IsLocked) 
			{
				transform.FindChild("Lock").gameObject.SetActive(true);
			}
			else 
			{
				transform.FindChild("Lock").gameObject.SetActive(false);
			}

			// Runs after the toggles above to also set the first child and the Button interactable
			// flags from IsLocked.
			InitialisePurchaseData();
		}
	}


	#endregion *** Public Property ****** Public Property ****** Public Property ****** Public Property ****** Public Property

	#region Public Functions ***** Public Functions ***** Public Functions ***** Public Functions ***** Public Functions ***** Public Functions

	/// <summary>
	/// Triggers the doll click event.
	/// </summary>
	public void OnClickDoll()
	{
		// Reports the click with the lowercased object name, e.g. "apple" for APPLE, then passes
		// the doll GameObject to EVENT_DOLL_CLICKED listeners.
		MyUpsightPlugin.FireUpsightEvent(gameObject.name.ToLower(), Constant.UPSIGHTUSER, "dress_up", string.Empty, 0);
		MyTreasureDataPlugin.FireTreasureDataEvent ("clicked_doll", "mirror_mirror", gameObject.name.ToLower ());
		EventHandler.TriggerEvent (EEventID.EVENT_DOLL_CLICKED, gameObject);

		// Closes an open charm popup; FindChild looks only at the root's direct children, so the
		// popup must sit directly under the root.
		if(transform.root.FindChild("ShowCharmPopUp(Clone)") != null)
		{
			Destroy(transform.root.FindChild("ShowCharmPopUp(Clone)").gameObject);
		}
	}

	#endregion *** Public Functions ***** Public Functions ***** Public Functions ***** Public Functions ***** Public Functions ***

	#region Private Functions ***** Private Functions ***** Private Functions ***** Private Functions ***** Private Functions ***** Private Functions ***

	/// <summary>
	/// Resets the dolls positions according to the type.
	/// </summary>
	/// <param name="data">Data.</param>
	void ResetDoll(object data)
	{

		// Only APPLE and RAVEN are moved back and made interactable; each path still reapplies the
		// lock state below, which sets interactable to false again for a locked doll.
		switch (EDoll)
		{
		case Dolls.APPLE:
			transform.localPosition = new Vector3 (460, -210, 0);
			GetComponent<Button>().interactable = true;
			break;
		case Dolls.RAVEN:
			transform.localPosition = new Vector3 (840, -210, 0);
			GetComponent<Button>().interactable = true;
			break;
		default:
			break;
		}

		InitialisePurchaseData();
	}

	/// <summary>
	/// Initialises the purchase data.
	/// </summary>
	private void InitialisePurchaseData()
	{
		
		// Locked: Image shown, first child hidden, Lock and its button on, the doll's own button
		// non-interactable. Unlocked: the reverse, with the Image color reset to opaque white.
		if (m_ptrData.IsLocked) 
		{
			if(gameObject.name == "APPLE" || gameObject.name == "RAVEN")
			{
				transform.FindChild("Image").gameObject.SetActive(true);
				transform.GetChild(0).gameObject.SetActive(false);
			}
			transform.FindChild("Lock").gameObject.SetActive(true);
			transform.FindChild("Lock").GetComponent<Button>().enabled = true;
			transform.GetComponent<Button>().interactable = false;
		} 
		else
		{
			if(gameObject.name == "APPLE" || gameObject.name == "RAVEN")
			{
				transform.GetChild(0).gameObject.SetActive (true); 
				transform.FindChild("Image").gameObject.SetActive(false);
				transform.FindChild("Image").GetComponent<Image>().color = new Color(1,1,1,1);
			}
			transform.GetComponent<Button>().interactable = true;
			transform.FindChild("Lock").gameObject.SetActive (false);
		}
	}
	/// <summary>
	/// Opens the store.
	/// </summary>
	public void OpenStore(string IAPtype)
	{
		// Reports the tap with a "_locked" suffix, e.g. "raven_locked", hides the named dolls'
		// first children through the parent DollManager, and stores the type for RedirectToStore
		// before raising the overlay event.
		MyUpsightPlugin.FireUpsightEvent(gameObject.name.ToLower() +"_locked", Constant.UPSIGHTUSER, "dress_up", string.Empty, 0);
		SoundManager.Instance.PlayClip("Sound/Tap");
		transform.parent.GetComponent<DollManager>().DisableSpine();
		purchaseType = IAPtype;
		EventHandler.TriggerEvent(EEventID.EVENT_PURCHASE_OVERLAY, IAPtype);
		// The popup is parented to the root without keeping its world position and is centered;
		// yes calls RedirectToStore, no calls ClosePopUp.
		GameObject panel = Instantiate(Resources.Load("Prefabs/GeneralPopUp")) as GameObject;
		panel.transform.SetParent(transform.root, false);
		panel.transform.localPosition = Vector3.zero;

		panel.GetComponent<GeneralPopup>().ShowYesNo(LocalizationManager.Instance.GetText("go_store"), RedirectToStore ,ClosePopUp);
	}
			
	/// <summary>
	/// Redirects to store.
	/// </summary>
	private void RedirectToStore()
	{
		HotSpots.ActivityType = EActivityType.EStore;

		if (loadPanel == null)
		{
			PersistantInfo.IapType = string.Empty;
			// Any type other than exactly "character", for example "character2", opens the
			// MoreCharacter page.
			if(purchaseType != "character")
			{
                PersistantInfo.IapType = "MoreCharacter";
			}
			else
			{
                PersistantInfo.IapType = "Characters";
			}
			loadPanel = Instantiate(Resources.Load("Prefabs/PageTurn Reverse")) as GameObject;
			loadPanel.GetComponent<PageLoad>().PlayReverseNew();

			GameObject pageOverlay = Instantiate(Resources.Load("Prefabs/PageOverlay")) as GameObject;
			pageOverlay.transform.SetParent(transform.root, false);
		}
    }

	/// <summary>
	/// Closes the pop up.
	/// </summary>
	void ClosePopUp()
	{
		// Rebuilding from file reapplies the Image and first-child state that DisableSpine changed
		// in OpenStore.
		transform.parent.GetComponent<DollManager>().ArrangeDolls();
	}

	/// <summary>
	/// Raises the success event.
	/// </summary>
	/// <param name="data">Data.</param>
	void OnPurchaseDoll(object data)
	{
		// The payload must be a string or null for this cast; only the two character packs trigger
		// a rearrange.
		if((string)data == "character" || (string)data == "character2")
		{
			transform.parent.GetComponent<DollManager>().ArrangeDolls();
		}
	}

	#endregion *** Private Functions ***** Private Functions ***** Private Functions ***** Private Functions ***** Private Functions

}
