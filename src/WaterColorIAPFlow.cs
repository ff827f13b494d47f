/*
 * Drives the art pack purchase panel. On start it reads the secure "PurchaseMask" value to show
 * either the half-off or the full price, or a tick when bit 16 is set. On click it fires a
 * purchase request for the matching pack. A successful purchase event switches the panel to the
 * owned state, and closing or destroying it clears the dialogue flag on the drawing selection so
 * its taps work again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class WaterColorIAPFlow : MonoBehaviour {

	WaterColorDrawingSelection selection;
	public GameObject DiscountObject;
	public Text PriceText;
	public Image Tick;
	

	// Use this for initialization
	void Start () {
		EventHandler.AddListener(EEventID.EVENT_PURCHASE_ART_SUCCESS, OnArtPurchase);

		// The selection lookup is skipped in the Store scene, so Close repeats the same scene
		// check before using it.
		if(MySceneManager.Instance.GetCurrentlyLoadingLevel()!= "Store")
			selection = GameObject.Find ("Canvas").GetComponent<WaterColorDrawingSelection> ();

		if (PlayerPrefs.HasKey ("PurchaseMask")) {
			if ((SecurePlayerPrefs.GetInt ("PurchaseMask", Constant.PLAYERPREFPASSWORD) & 8) == 8) {
				Debug.Log ("Story book bought - discount for art ");
				DiscountObject.SetActive (true);
				PriceText.text = GameObject.Find ("Loader").GetComponent<StoreHandler> ().GetFormattedPriceFor ("art.halfoff", "$1.99");
		} else {
				Debug.Log("Art original prices");
				DiscountObject.SetActive (false);
				PriceText.text = GameObject.Find ("Loader").GetComponent<StoreHandler> ().GetFormattedPriceFor ("art", "$3.99");
		}

			// Bit 16 overrides the price chosen above: a mask of 24 still ends with the tick shown
			// and the price hidden.
			if ((SecurePlayerPrefs.GetInt ("PurchaseMask", Constant.PLAYERPREFPASSWORD) & 16) == 16)
			{
				DiscountObject.SetActive(false);
				PriceText.gameObject.SetActive(false);
				Tick.enabled = true;
			}
		}
	}

	void OnDestroy()
	{
		EventHandler.RemoveListener(EEventID.EVENT_PURCHASE_ART_SUCCESS, OnArtPurchase);
		if (selection != null)
			selection.DialogueInDisplay = false;
	}

	public void OnClick()
	{
		SoundManager.Instance.PlayClip ("Sound/Tap", 1f, false);
		// Nothing happens when bit 16 is set; a purchase is requested only when there is a
		// connection and the "PurchaseMask" key exists.
		if ((SecurePlayerPrefs.GetInt ("PurchaseMask", Constant.PLAYERPREFPASSWORD) & 16) != 16) { //Purchase
			if (Helper.CheckConnectivity ()) {
				if (PlayerPrefs.HasKey ("PurchaseMask")) {
					if ((SecurePlayerPrefs.GetInt ("PurchaseMask", Constant.PLAYERPREFPASSWORD) & 8) == 8) {	// if story pack is already purchased then give discount for art pack
						Hashtable ht = new Hashtable ();
						ht ["Pack"] = "com.calvirel.eah.art.halfoff";
						ht ["Scene"] = "Water_Color";
						EventHandler.TriggerEvent (EEventID.EVENT_TRY_PURCHASE_WITH_ID, ht); 
					} else {
						Hashtable ht = new Hashtable ();
						ht ["Pack"] = "com.calvirel.eah.art";
						ht ["Scene"] = "Water_Color";
						EventHandler.TriggerEvent (EEventID.EVENT_TRY_PURCHASE_WITH_ID, ht);    // fire messages to attach to the store
					}
				}
			} else {
				Transform parent = GameObject.Find ("Canvas").transform;
				GameObject popup = Instantiate (Resources.Load ("Prefabs/GeneralPopUp")) as GameObject;
				popup.transform.SetParent (parent, false);
				popup.transform.localPosition = Vector3.zero;
				popup.GetComponent<GeneralPopup> ().ShowOkay(LocalizationManager.Instance.GetText ("need_internet"), null);
			}
		}
	}

	/// <summary>
	/// Mirrors the bit 16 branch of Start; the button is disabled only in a scene whose name
	/// contains "WaterColor".
	/// </summary>
	public void OnArtPurchase(object arg)
	{
		DiscountObject.SetActive (false);
		PriceText.gameObject.SetActive (false);
		Tick.enabled = true;
		if(Application.loadedLevelName.Contains("WaterColor"))
		transform.FindChild ("PurchaseDP").gameObject.GetComponent<Button> ().enabled = false;
	}

	public void Close()
	{
		SoundManager.Instance.PlayClip ("Sound/Tap", 1f, false);
		gameObject.SetActive (false);
		if (MySceneManager.Instance.GetCurrentlyLoadingLevel () != "Store") {
			if (!selection.M_bBoardDown) {
				GameObject.Find ("WaterColorPanel").GetComponent<WaterColorManager> ().ShowGUI (true);
			}
			selection.DialogueInDisplay = false;
		}
	}
}
