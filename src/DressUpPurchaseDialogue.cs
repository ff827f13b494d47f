/*
 * Runs the in-game pack purchase overlay. Start loads four pack descriptions from JSON files in
 * persistent storage, fills each pack's price label from the StoreHandler on the Loader object,
 * and subscribes to the overlay and purchase-success events. ShowOverlay turns the overlay's
 * children on, leaves only the requested pack panel visible and locks the horizontal shelf scroll;
 * CloseOverlay undoes this and re-arranges the mirror dolls. Each pack button either raises
 * EVENT_TRY_PURCHASE with that pack's data or shows a no-internet popup. The static
 * g_bPurchaseDialogOpen flag, set by ShowOverlay, lets the Escape key in Update close the overlay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DressUpPurchaseDialogue : MonoBehaviour 
{
	public PurchaseData CharacterPData;
	public PurchaseData MirrorPData;
	public PurchaseData WinterPData;
	public PurchaseData CharacterTwoPData;
	/// <summary>
	/// Set true by ShowOverlay and cleared by the Escape path in Update; CloseOverlay by itself
	/// leaves it unchanged.
	/// </summary>
	public static bool g_bPurchaseDialogOpen = false;

	void Start () 
	{
		// Each pack reads its file as text, loads it into a WyrmTale.JSON object and turns that
		// into PurchaseData by explicit cast, replacing the new instance. File.ReadAllText throws
		// on a missing file, which ends Start before the listeners and price labels are set.
		CharacterPData = new PurchaseData ();
		WyrmTale.JSON CharacterPJson = new WyrmTale.JSON ();
		CharacterPJson.serialized =  System.IO.File.ReadAllText (Application.persistentDataPath + "/PurchasePack_character.JSON");
		CharacterPData = (PurchaseData) CharacterPJson;

		CharacterTwoPData = new PurchaseData ();
		WyrmTale.JSON CharacterTwoPJson = new WyrmTale.JSON ();
		CharacterTwoPJson.serialized =  System.IO.File.ReadAllText (Application.persistentDataPath + "/PurchasePack_character2.JSON");
		CharacterTwoPData = (PurchaseData) CharacterTwoPJson;

		MirrorPData = new PurchaseData ();
		WyrmTale.JSON MirrorPJson = new WyrmTale.JSON ();
		MirrorPJson.serialized = System.IO.File.ReadAllText (Application.persistentDataPath + "/PurchasePack_mirror.JSON");
		MirrorPData = (PurchaseData) MirrorPJson;

		WinterPData = new PurchaseData ();
		WyrmTale.JSON WinterPJson = new WyrmTale.JSON ();
		WinterPJson.serialized = System.IO.File.ReadAllText (Application.persistentDataPath + "/PurchasePack_winterpack.JSON");
		WinterPData = (PurchaseData)WinterPJson;

		EventHandler.AddListener (EEventID.EVENT_PURCHASE_OVERLAY, new Callback (ShowOverlay));
		EventHandler.AddListener (EEventID.EVENT_PURCHASE_SUCCESS, new Callback (HandlePurchase));

		// Each product key matches its JSON file suffix. A missing Loader object or StoreHandler
		// throws here.
		transform.FindChild ("Fashions/Image/Price").GetComponent<Text> ().text = GameObject.Find ("Loader").GetComponent<StoreHandler> ().GetFormattedPriceFor ("mirror", "$3.99");
		transform.FindChild ("Characters/Image/Price").GetComponent<Text> ().text = GameObject.Find ("Loader").GetComponent<StoreHandler> ().GetFormattedPriceFor ("character", "$3.99");
		transform.FindChild ("Characters2/Image/Price").GetComponent<Text> ().text = GameObject.Find ("Loader").GetComponent<StoreHandler> ().GetFormattedPriceFor ("character2", "$999");
		transform.FindChild ("Winter/Image/Price").GetComponent<Text>().text = GameObject.Find ("Loader").GetComponent<StoreHandler> ().GetFormattedPriceFor ("winterpack", "$1.99");
	}

	void OnDestroy()
	{
		// The new delegates wrap the same instance methods, so they equal those added in Start,
		// since C# delegate equality compares target and method.
		EventHandler.RemoveListener (EEventID.EVENT_PURCHASE_OVERLAY, new Callback (ShowOverlay));
		EventHandler.RemoveListener (EEventID.EVENT_PURCHASE_SUCCESS, new Callback (HandlePurchase));
	}

	/// <summary>
	/// The event data is ignored; any success closes the overlay.
	/// </summary>
	public void HandlePurchase(object data)
	{
		CloseOverlay ();
	}	

	/// <summary>
	/// Plays the tap sound. When online it raises EVENT_TRY_PURCHASE with a Hashtable holding the
	/// pack under Pack and "Mirror_Mirror" under Scene. The three other click handlers take the
	/// same steps with their own pack.
	/// </summary>
	public void OnClickCharacterPack2()
	{
		SoundManager.Instance.PlayClip ("Sound/Tap", 1f);

		if (Helper.CheckConnectivity ()) {
			Hashtable data = new Hashtable ();
			data ["Pack"] = CharacterTwoPData;
			data ["Scene"] = "Mirror_Mirror";

			EventHandler.TriggerEvent (EEventID.EVENT_TRY_PURCHASE, data);
		} else {
			Transform canvas = GameObject.Find ("Canvas").transform;
			// Offline, a GeneralPopUp prefab is parented to the Canvas and set at its origin.
			// SetParent with false keeps the prefab's local values until the position is zeroed.
			GameObject clone = Instantiate (Resources.Load ("Prefabs/GeneralPopUp")) as GameObject;
			clone.transform.SetParent (canvas, false);
			clone.transform.localPosition = Vector3.zero;

			clone.GetComponent<GeneralPopup>().ShowOkay(LocalizationManager.Instance.GetText("need_internet"));
		}
	}

	public void OnClickCharacterPack()
	{
		SoundManager.Instance.PlayClip ("Sound/Tap", 1f);

		if (Helper.CheckConnectivity ()) {
			Hashtable data = new Hashtable ();
			data ["Pack"] = CharacterPData;
			data ["Scene"] = "Mirror_Mirror";

			EventHandler.TriggerEvent (EEventID.EVENT_TRY_PURCHASE, data);
		} else {
			Transform canvas = GameObject.Find ("Canvas").transform;
			GameObject clone = Instantiate (Resources.Load ("Prefabs/GeneralPopUp")) as GameObject;
			clone.transform.SetParent (canvas, false);
			clone.transform.localPosition = Vector3.zero;

			clone.GetComponent<GeneralPopup>().ShowOkay(LocalizationManager.Instance.GetText("need_internet"));
		}
	}

	public void OnClickFashionPack()
	{
		SoundManager.Instance.PlayClip ("Sound/Tap", 1f);

		if (Helper.CheckConnectivity ()) {
			Hashtable data = new Hashtable ();
			data ["Pack"] = MirrorPData;
			data ["Scene"] = "Mirror_Mirror";

			EventHandler.TriggerEvent (EEventID.EVENT_TRY_PURCHASE, data);
		} else {
			Transform canvas = GameObject.Find ("Canvas").transform;
			GameObject clone = Instantiate (Resources.Load ("Prefabs/GeneralPopUp")) as GameObject;
			clone.transform.SetParent (canvas, false);
			clone.transform.localPosition = Vector3.zero;

			clone.GetComponent<GeneralPopup>().ShowOkay(LocalizationManager.Instance.GetText("need_internet"));
		}
	}
		
	public void OnClickWinterPack()
	{
		SoundManager.Instance.PlayClip ("Sound/Tap", 1f);

		if (Helper.CheckConnectivity ()) {
			Hashtable data = new Hashtable ();
			data ["Pack"] = WinterPData;
			data ["Scene"] = "Mirror_Mirror";

			EventHandler.TriggerEvent (EEventID.EVENT_TRY_PURCHASE, data);
		} else {
			Transform canvas = GameObject.Find ("Canvas").transform;
			GameObject clone = Instantiate (Resources.Load ("Prefabs/GeneralPopUp")) as GameObject;
			clone.transform.SetParent (canvas, false);
			clone.transform.localPosition = Vector3.zero;

			clone.GetComponent<GeneralPopup>().ShowOkay(LocalizationManager.Instance.GetText("need_internet"));
		}
	}

	/// <summary>
	/// The cast throws if data is not a string. Each branch turns on every child and then hides
	/// three of the four pack panels, so any children other than those four stay visible too. For
	/// example, "winter" keeps Winter and hides Characters, Fashions and Characters2.
	/// </summary>
	private void ShowOverlay(object data)
	{
		g_bPurchaseDialogOpen = true;
        // Locking the shelf scroll stops swipes from paging the shelves behind the overlay. The
        // null check covers a scene without the scroll.
        GameObject horizontalScroll = GameObject.Find("HorizontalScroll");
        if (horizontalScroll != null)
        {
            horizontalScroll.GetComponent<HorizontalScroll>().ScrollLock = true;
        }

		if ((string)data == "character") 
		{
			EnableChildren(true);
			transform.FindChild ("Fashions").gameObject.SetActive (false);
			transform.FindChild ("Winter").gameObject.SetActive (false);
			transform.FindChild ("Characters2").gameObject.SetActive (false);
		}
		else if ((string)data == "fashion") 
		{
			EnableChildren(true);
			transform.FindChild ("Characters").gameObject.SetActive (false);
			transform.FindChild ("Winter").gameObject.SetActive (false);
			transform.FindChild ("Characters2").gameObject.SetActive (false);
		}
		else if ((string)data == "winter") 
		{
			EnableChildren(true);
			transform.FindChild ("Characters").gameObject.SetActive (false);
			transform.FindChild ("Fashions").gameObject.SetActive (false);
			transform.FindChild ("Characters2").gameObject.SetActive (false);
		}
		else if((string)data == "character2")
		{
			EnableChildren(true);
			transform.FindChild ("Fashions").gameObject.SetActive (false);
			transform.FindChild ("Winter").gameObject.SetActive (false);
			transform.FindChild ("Characters").gameObject.SetActive (false);
		}
	}

	private void EnableChildren(bool show)
	{
		for (int i = 0; i < transform.childCount; i++) 
		{
			transform.GetChild (i).gameObject.SetActive (show);
		}
	}

	/// <summary>
	/// Undoes ShowOverlay's lock and hides every child. The dolls are re-arranged only when the
	/// sibling MirrorPanel/Characters is active, so the parent must contain that path.
	/// </summary>
	public void CloseOverlay()
	{
        GameObject horizontalScroll = GameObject.Find("HorizontalScroll");
        if (horizontalScroll != null)
        {
            horizontalScroll.GetComponent<HorizontalScroll>().ScrollLock = false;
        }

		EnableChildren (false);
		if (transform.parent.FindChild ("MirrorPanel/Characters").gameObject.activeInHierarchy) 
		{
			transform.parent.FindChild ("MirrorPanel/Characters").GetComponent<DollManager> ().ArrangeDolls ();
		}
	}

	void Update()
	{
		// Escape is ignored while ParentGateController.g_bEscapeHandled is set. The flag is
		// cleared before the overlay closes.
		if (Input.GetKeyDown (KeyCode.Escape) && !ParentGateController.g_bEscapeHandled) 
		{
			if (g_bPurchaseDialogOpen) {
				g_bPurchaseDialogOpen = false;
				CloseOverlay ();
			}
		}
	}
}
