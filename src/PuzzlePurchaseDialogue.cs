/*
 * Shows a store overlay for either the puzzle pack or the winter pack and starts a purchase when
 * the player taps an item. Start reads both pack definitions from JSON files in persistent storage
 * and subscribes to the overlay and purchase-success events. EnablePurchaseItem shows the overlay
 * and fills in the price and description for the pack named in the event data. The click handlers
 * raise a try-purchase event when online, or show an offline popup otherwise. PurchaseDone marks
 * the puzzle pack as owned and closes the overlay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using WyrmTale;

public class PuzzlePurchaseDialogue : MonoBehaviour
{
    /// <summary>
    /// Shared flag that other scripts can read. It is set in OnEnable and cleared in Close, and
    /// hiding the items does not disable this object.
    /// </summary>
    public static bool g_bPurchaseDialogOpen = false;

    [SerializeField]
    public GameObject Bg = null;
    [SerializeField]
    public GameObject Bubble = null;
    [SerializeField]
    public GameObject puzzle = null;
    [SerializeField]
    public GameObject winter = null;

    /// <summary>
    /// Filled in Start and sent as the "Pack" entry of the try-purchase event by the matching click
    /// handler.
    /// </summary>
    PurchaseData puzzlePurchaseData = null;
    PurchaseData winterPurchaseData = null;

    TextLocalizer BubbleText = null;

    /// <summary>
    /// Price and Tick are assigned only in the "puzzle" branch of EnablePurchaseItem, so
    /// PurchaseDone needs that branch to have run first.
    /// </summary>
    Text Price;
    Image Tick;
    void Start()
    {
        EventHandler.AddListener(EEventID.EVENT_PUZZLE_PURCHASE_OVERLAY, EnablePurchaseItem);
        BubbleText = transform.FindChild("Bubble/Text").GetComponent<TextLocalizer>();

        puzzlePurchaseData = new PurchaseData();
        JSON DefaultData = new JSON();
        // ReadAllText throws if the file is not in persistentDataPath. If that happens, the
        // remaining reads and the success listener below are skipped.
        DefaultData.serialized = System.IO.File.ReadAllText(Application.persistentDataPath + "/PurchasePack_puzzle.JSON");
        // The cast result replaces the empty instance created on the line above.
        puzzlePurchaseData = (PurchaseData)DefaultData;

        winterPurchaseData = new PurchaseData();
        JSON DefaultData1 = new JSON();
        DefaultData1.serialized = System.IO.File.ReadAllText(Application.persistentDataPath + "/PurchasePack_winterpack.JSON");
        winterPurchaseData = (PurchaseData)DefaultData1;

        EventHandler.AddListener(EEventID.EVENT_PURCHASE_SUCCESS, PurchaseDone);    
    }

    void ViewItems(bool show)
    {
        // Shows or hides both item panels together. EnablePurchaseItem then deactivates the panel
        // that was not asked for.
        Bg.SetActive(show);
        Bubble.SetActive(show);
        puzzle.SetActive(show);
        winter.SetActive(show);
    }

    void EnablePurchaseItem(object data)
    {
        ViewItems(true);
        // The event data must be a string or null, and any other type throws on the cast. A value
        // other than "puzzle" or "winter", including null, leaves both items visible and the
        // bubble text unchanged.
        if ((string)data == "puzzle")
        {
            transform.FindChild("winter").gameObject.SetActive(false);
            Price = transform.FindChild("puzzle/Image/Price").GetComponent<Text>();
            Tick = transform.FindChild("puzzle/Image/Tick").GetComponent<Image>();
            transform.FindChild("puzzle/Image/Price").GetComponent<Text>().text = GameObject.Find("Loader").GetComponent<StoreHandler>().GetFormattedPriceFor("puzzle", "$3.99");
            // Either bit 1 or bit 8 of PurchaseMask counts as owning the puzzle pack. For example,
            // masks 1, 8 and 9 all show the owned state, while mask 2 shows the price.
            if ((SecurePlayerPrefs.GetInt("PurchaseMask", Constant.PLAYERPREFPASSWORD) & 1) == 1 || (SecurePlayerPrefs.GetInt("PurchaseMask", Constant.PLAYERPREFPASSWORD) & 8) == 8)
            {
                // Disabling only the Button component blocks further taps but keeps the item
                // visible with its tick.
                transform.FindChild("puzzle").GetComponent<Button>().enabled = false;
                BubbleText.TargetID = "store_puzzle_purchased";
                Tick.enabled = true;
                Price.enabled = false;
            }
            else
            {
                BubbleText.TargetID = "store_puzzle_desc";
				Tick.enabled = false;
				Price.enabled = true;
            }
        }
        else if ((string)data == "winter")
        {
            transform.FindChild("puzzle").gameObject.SetActive(false);
            // The winter branch sets the price and description only, with no ownership check and
            // no tick.
            transform.FindChild("winter/Image/Price").GetComponent<Text>().text = GameObject.Find("Loader").GetComponent<StoreHandler>().GetFormattedPriceFor("winterpack", "$1.99");
            BubbleText.TargetID = "store_winter_desc";
        }
    }

    public void OnEnable()
    {
        g_bPurchaseDialogOpen = true;
    }

    void Awake()
	{
	}


    void OnDestroy()
    {
        EventHandler.RemoveListener(EEventID.EVENT_PURCHASE_SUCCESS, PurchaseDone);
        EventHandler.RemoveListener(EEventID.EVENT_PUZZLE_PURCHASE_OVERLAY, EnablePurchaseItem);
    }

    void Update()
    {
    // Escape closes the overlay only when no other handler claimed it, no general popup is
    // showing, and no exit popup clone sits under the root.
    if (Input.GetKeyDown (KeyCode.Escape) && !ParentGateController.g_bEscapeHandled && !GeneralPopup.InDisplay && transform.root.FindChild ("ExitPopUp(Clone)") == null) {
            Close();
			

        }
    }

    public void Close()
    {
        SoundManager.Instance.PlayClip("Sound/Tap", 1.0f, false);
        g_bPurchaseDialogOpen = false;
        ViewItems(false);
    }

    /// <summary>
    /// Both click handlers send the same "Scene" value and differ only in the pack they pass.
    /// </summary>
    public void OnClickItem()
    {
        SoundManager.Instance.PlayClip("Sound/Tap", 1.0f, false);
        if (Helper.CheckConnectivity())//if is online
        {
            Hashtable hashData = new Hashtable();
            hashData["Pack"] = puzzlePurchaseData;
            hashData["Scene"] = "Puzzle";
            EventHandler.TriggerEvent(EEventID.EVENT_TRY_PURCHASE, hashData);
        }
        else
        {
            Transform Canvas = GameObject.Find("Canvas").transform;
            GameObject popup = Instantiate(Resources.Load("Prefabs/GeneralPopUp")) as GameObject;
            // Passing false keeps canvas-local layout, and the next line centres the popup.
            popup.transform.SetParent(Canvas, false);
            popup.transform.localPosition = Vector3.zero;
            popup.GetComponent<GeneralPopup>().ShowOkay(LocalizationManager.Instance.GetText("need_internet"), null);
            return;
        }
    }

    public void OnClickWinterItem()
    {
        SoundManager.Instance.PlayClip("Sound/Tap", 1.0f, false);
        if (Helper.CheckConnectivity())//if is online
        {
            Hashtable hashData = new Hashtable();
            hashData["Pack"] = winterPurchaseData;
            hashData["Scene"] = "Puzzle";
            EventHandler.TriggerEvent(EEventID.EVENT_TRY_PURCHASE, hashData);
        }
        else
        {
            Transform Canvas = GameObject.Find("Canvas").transform;
            GameObject popup = Instantiate(Resources.Load("Prefabs/GeneralPopUp")) as GameObject;
            popup.transform.SetParent(Canvas, false);
            popup.transform.localPosition = Vector3.zero;
            popup.GetComponent<GeneralPopup>().ShowOkay(LocalizationManager.Instance.GetText("need_internet"), null);
            return;
        }
    }

    /// <summary>
    /// Repeats the owned-state setup from EnablePurchaseItem so the overlay is correct if reopened.
    /// A "winter" success only closes the overlay.
    /// </summary>
    public void PurchaseDone (object data)
    {
        if ((string)data == "puzzle")
        {
            transform.FindChild("puzzle").GetComponent<Button>().enabled = false;
            BubbleText.TargetID = "store_puzzle_purchased";
            Tick.enabled = true;
            Price.enabled = false;
            Close();
        }
        else if((string)data == "winter")
        {
            Close();
        }
    }
}
