/*
 * Manages the overlay that offers the winter pack purchase. Start loads the pack definition from
 * PurchasePack_winterpack.JSON, fills in the bundle's price label and subscribes to the overlay
 * and purchase-success events. OnDestroy removes both subscriptions. The static g_bMASPurchaseOpen
 * flag is true while the panel is shown. It is cleared by ClosePopUp, which runs on a close click,
 * on Escape, or on a successful "winter" purchase.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using WyrmTale;

public class MakeScenePurchaseDialogue : MonoBehaviour {

	public PurchaseData WinterPData;

	public GameObject m_ptrPanel;
	public GameObject m_ptrIAPBundle;
	public static bool g_bMASPurchaseOpen = false;

	void Start()
	{
		WinterPData = new PurchaseData ();
		WyrmTale.JSON data = new WyrmTale.JSON();
		// The file is read unconditionally in Start, so it must already exist under the persistent
		// data path.
		data.serialized = System.IO.File.ReadAllText(Application.persistentDataPath+"/PurchasePack_winterpack.JSON");
		WinterPData = (PurchaseData)data;

		EventHandler.AddListener (EEventID.EVENT_MAS_PURCHASE_OVERLAY, ShowOverlay);

		// The price text is fetched from the StoreHandler on the "Loader" object for the product
		// key "winterpack", with "$1.99" passed alongside it.
		m_ptrIAPBundle.transform.FindChild ("Image/Price").GetComponent<Text> ().text = GameObject.Find ("Loader").GetComponent<StoreHandler> ().GetFormattedPriceFor ("winterpack", "$1.99");
		EventHandler.AddListener (EEventID.EVENT_PURCHASE_SUCCESS, OnPurchaseSuccess);
	}

	private void OnDestroy()
	{
		EventHandler.RemoveListener (EEventID.EVENT_MAS_PURCHASE_OVERLAY, ShowOverlay);
		EventHandler.RemoveListener (EEventID.EVENT_PURCHASE_SUCCESS, OnPurchaseSuccess);
	}

	private void ShowOverlay(object data)
	{
		g_bMASPurchaseOpen = true;
		m_ptrPanel.SetActive (true);
		m_ptrIAPBundle.SetActive (true);
	}

	public void OnClickPurchase()
	{
		SoundManager.Instance.PlayClip ("Sound/Tap", 1.0f, false);
		if (Helper.CheckConnectivity ()) {
			Hashtable data = new Hashtable ();
			data ["Pack"] = WinterPData;
			data ["Scene"] = "Make_A_Scene";
			// The purchase itself is left to whichever listener handles EVENT_TRY_PURCHASE. It
			// receives the pack and the scene name in a Hashtable.
			EventHandler.TriggerEvent (EEventID.EVENT_TRY_PURCHASE, data);
		} else {
			Transform newTrans = GameObject.Find ("Canvas").transform;
			GameObject popUp = Instantiate (Resources.Load ("Prefabs/GeneralPopUp")) as GameObject;
			popUp.transform.SetParent (newTrans, false);
			popUp.transform.localPosition = Vector3.zero;
			popUp.GetComponent<GeneralPopup> ().ShowOkay (LocalizationManager.Instance.GetText ("need_internet"), null);
		}
	}

	private void OnPurchaseSuccess(object data)
	{
		// The event payload is cast to string, so it must be a string or null. Only the "winter"
		// product closes this overlay.
		if((string)data == "winter")
		{
			ClosePopUp ();
		}
	}

	public void ClosePopUp()
	{
		g_bMASPurchaseOpen = false;
		// Resets the shared drag state of ScenePanelActions so that a drag in progress when the
		// overlay opened does not carry over.
		ScenePanelActions.m_fDragStartPos = Vector3.zero;
		ScenePanelActions.m_fDragEndPos = Vector3.zero;
		ScenePanelActions.m_fXDeltaPos = 0;
		m_ptrPanel.SetActive (false);
		m_ptrIAPBundle.SetActive (false);
	}

	public void Update()
	{
		// Escape calls ClosePopUp even when the overlay is already hidden, which simply reapplies
		// the closed state.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			ClosePopUp();
		}
	}
}
