/*
 * Runs the shop screen. Start sends an analytics event, caches the tab images and the positions of
 * "Book" and "Shop", sizes the scroll area to the canvas and fills in prices. Six packs are each
 * read from a JSON file in persistent storage, turned into PurchaseData and priced through
 * StoreHandler. The art pack is priced by an id string instead. OpenStore opens one popup entry,
 * locks horizontal scrolling and sets m_bCloseOverlay, which stops Escape from leaving the shop.
 * CloseOverlay undoes all three, and purchase-success events also reach it. Purchases start by
 * raising events that carry a Hashtable with a pack and a scene.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using WyrmTale;

/// <summary>
/// Shop Tab Handler Script
/// Pada toko ada tab buku dan sticker, script ini
/// meng-handle perpindahan antara kedua tab
/// 
/// Apabila kedua tab ingin ditutup, maka script ini
/// meng-handle close operationnya juga, seperti polanya
/// di overlay yang lain.
/// </summary>

public class TabHandler : MonoBehaviour {

	private GameObject m_ptrTab1;
	/// <summary>
	/// Assigned in Start as the last child in the hierarchy, so it depends on child order rather
	/// than on a name.
	/// </summary>
	private GameObject m_ptrTab2;
	/// <summary>
	/// Popup root whose direct children are a "Bg" backdrop plus one entry per pack; EnableChildren
	/// switches all of them at once.
	/// </summary>
	public GameObject m_ptrPurchasePopUp;
	/// <summary>
	/// Assigned in the inspector; Start shows it and OnClickTab toggles it between the two tabs.
	/// </summary>
	public GameObject m_ptrBookTab;
	private RectTransform m_ptrScrollRect;

	private Image	m_ptrShopImage;
	private Image	m_ptrBookImage;

	private float	m_fHideSpeed;	// Speed of lerping

	/// <summary>
	/// Set true while HideTabs is sliding the tabs; m_bHidden becomes true once the slide finishes.
	/// </summary>
	private bool	m_bMoving;
	private bool	m_bHidden;
	/// <summary>
	/// True while a purchase popup is open; Update checks it so Escape does not leave the shop over
	/// an open popup.
	/// </summary>
	private bool	m_bCloseOverlay;

	private Vector2 m_vBookOriginal;
	private Vector2 m_vShopOriginal;

	/// <summary>
	/// Full file paths built in Start under Application.persistentDataPath; m_sPuzzle is read again
	/// when a puzzle purchase starts.
	/// </summary>
	private string  m_sPuzzle;
	private string  m_sMirror;
	private string  m_sCharacter;
	private string	m_sStory;
	private string	m_sWinter;
	private string	m_sCharacterTwo;

	// Use this for initialization
	void Start () {

		// Fires every time this component starts, always tagged as coming from the main menu.
		MyUpsightPlugin.FireUpsightEvent("enter_shop", Constant.UPSIGHTUSER, "from_main_menu", string.Empty, 0);

		m_vBookOriginal = transform.FindChild("Book").GetComponent<RectTransform>().anchoredPosition;
		m_vShopOriginal = transform.FindChild("Shop").GetComponent<RectTransform>().anchoredPosition;

		m_ptrTab1 = transform.FindChild("BookTab").gameObject;
        m_ptrTab2 = transform.GetChild(transform.childCount - 1).gameObject;
		
		m_ptrBookImage = transform.FindChild("Book").GetComponent<Image>();
		m_ptrShopImage = transform.FindChild("Shop").GetComponent<Image>();

		m_ptrScrollRect = m_ptrTab1.transform.FindChild ("Scroll").GetComponent<RectTransform> ();
		// Copies the canvas size so the scroll area spans the whole screen whatever the
		// resolution.
		m_ptrScrollRect.sizeDelta = GameObject.Find ("Canvas").GetComponent<RectTransform> ().sizeDelta;

		m_sPuzzle = Application.persistentDataPath + "/PurchasePack_puzzle.JSON";
		m_sMirror = Application.persistentDataPath + "/PurchasePack_mirror.JSON";
		m_sCharacter = Application.persistentDataPath + "/PurchasePack_character.JSON";
		m_sCharacterTwo =  Application.persistentDataPath + "/PurchasePack_character2.JSON";
		m_sStory =  Application.persistentDataPath + "/PurchasePack_storybook2.JSON";
		m_sWinter = Application.persistentDataPath + "/PurchasePack_winterpack.JSON";

		m_ptrBookTab.SetActive (true);

		// Each pack block follows the same steps: read the file, deserialize it into PurchaseData,
		// get a price string from StoreHandler, then write the price to the list item and to the
		// popup entry. The second argument of GetFormattedPriceFor is a literal price string.
		// File.ReadAllText throws if a file is missing, which ends Start there, so the labels
		// after it are never set.
		PurchaseData PpStory = new PurchaseData();
		JSON JSONStory = new JSON();
		JSONStory.serialized = File.ReadAllText(m_sStory);
		PpStory = (PurchaseData)JSONStory;
		string sStoryPrice = GameObject.Find ("Loader").GetComponent<StoreHandler> ().GetFormattedPriceFor (PpStory, "$9.99");

		// The list item's PurchaseItem receives the deserialized data, and both price labels get
		// the same string so the list and the popup agree.
		transform.FindChild ("BookTab/Scroll/Content/StoryBook").GetComponent<PurchaseItem> ().PurchaseData = (PpStory);
		transform.FindChild ("BookTab/Scroll/Content/StoryBook/Parent/Price/Text").GetComponent<Text> ().text = sStoryPrice;
		m_ptrPurchasePopUp.transform.FindChild ("StoryBook/Image/Price").GetComponent<Text> ().text = sStoryPrice;

		PurchaseData PpPuzzle = new PurchaseData();
		JSON JSONPuzzle = new JSON();
		JSONPuzzle.serialized = File.ReadAllText(m_sPuzzle);
		PpPuzzle = (PurchaseData)JSONPuzzle;
		string sPuzzlePrice = GameObject.Find ("Loader").GetComponent<StoreHandler> ().GetFormattedPriceFor (PpPuzzle, "$3.99");
		
		transform.FindChild ("BookTab/Scroll/Content/Puzzles").GetComponent<PurchaseItem> ().PurchaseData = (PpPuzzle);
		transform.FindChild ("BookTab/Scroll/Content/Puzzles/Parent/Price/Text").GetComponent<Text> ().text = sPuzzlePrice;
		m_ptrPurchasePopUp.transform.FindChild ("Puzzles/Image/Price").GetComponent<Text> ().text = sPuzzlePrice;

		PurchaseData PpMirror = new PurchaseData();
		JSON JSONMirror = new JSON();
		JSONMirror.serialized = File.ReadAllText(m_sMirror);
		PpMirror = (PurchaseData)JSONMirror;
		string sMirrorPrice = GameObject.Find ("Loader").GetComponent<StoreHandler> ().GetFormattedPriceFor (PpMirror, "$3.99");
		
		// The list item is named "Fashion" but the popup entry is "Fashions"; each path string
		// must match the scene hierarchy exactly.
		transform.FindChild ("BookTab/Scroll/Content/Fashion").GetComponent<PurchaseItem> ().PurchaseData = (PpMirror);
		transform.FindChild ("BookTab/Scroll/Content/Fashion/Parent/Price/Text").GetComponent<Text> ().text = sMirrorPrice;
		m_ptrPurchasePopUp.transform.FindChild ("Fashions/Image/Price").GetComponent<Text> ().text = sMirrorPrice;

		PurchaseData PpCharacter = new PurchaseData();
		JSON JSONCharacter = new JSON();
		JSONCharacter.serialized = File.ReadAllText(m_sCharacter);
		PpCharacter = (PurchaseData)JSONCharacter;
		string sCharacterPrice = GameObject.Find ("Loader").GetComponent<StoreHandler> ().GetFormattedPriceFor (PpCharacter, "$3.99");
		
		transform.FindChild ("BookTab/Scroll/Content/Characters").GetComponent<PurchaseItem> ().PurchaseData = (PpCharacter);
		transform.FindChild ("BookTab/Scroll/Content/Characters/Parent/Price/Text").GetComponent<Text> ().text = sCharacterPrice;
		m_ptrPurchasePopUp.transform.FindChild ("Characters/Image/Price").GetComponent<Text> ().text = sCharacterPrice;

		PurchaseData PpCharacter2 = new PurchaseData();
		JSON JSONCharacter2 = new JSON();
		JSONCharacter2.serialized = File.ReadAllText(m_sCharacterTwo);
		PpCharacter2 = (PurchaseData)JSONCharacter2;
		string sCharacter2Price = GameObject.Find ("Loader").GetComponent<StoreHandler> ().GetFormattedPriceFor (PpCharacter2, "$3.99");
		
		transform.FindChild ("BookTab/Scroll/Content/MoreCharacter").GetComponent<PurchaseItem> ().PurchaseData = (PpCharacter2);
		transform.FindChild ("BookTab/Scroll/Content/MoreCharacter/Parent/Price/Text").GetComponent<Text> ().text = sCharacter2Price;
		m_ptrPurchasePopUp.transform.FindChild ("MoreCharacters/Image/Price").GetComponent<Text> ().text = sCharacter2Price;

		PurchaseData PpWinter = new PurchaseData();
		JSON JSONWinter = new JSON();
		JSONWinter.serialized = File.ReadAllText(m_sWinter);
		PpWinter = (PurchaseData)JSONWinter;
		string sWinterPrice = GameObject.Find ("Loader").GetComponent<StoreHandler> ().GetFormattedPriceFor (PpWinter, "$1.99");

		transform.FindChild ("BookTab/Scroll/Content/WinterPack").GetComponent<PurchaseItem> ().PurchaseData = (PpWinter);
		transform.FindChild ("BookTab/Scroll/Content/WinterPack/Parent/Price/Text").GetComponent<Text> ().text = sWinterPrice;
		m_ptrPurchasePopUp.transform.FindChild ("Winter/Image/Price").GetComponent<Text> ().text = sWinterPrice;

		// hardcode art id because price depends on sales or not
		string sArtPrice = GameObject.Find ("Loader").GetComponent<StoreHandler> ().GetFormattedPriceFor ("art", "$3.99");
		// The art pack has no JSON file and its list item gets no PurchaseData; only its two price
		// labels are set.
		transform.FindChild ("BookTab/Scroll/Content/ArtPack/Parent/Price/Text").GetComponent<Text> ().text = sArtPrice;
		m_ptrPurchasePopUp.transform.FindChild ("ArtPack/Image/Price").GetComponent<Text> ().text = sArtPrice;
	}

	/// <summary>
	/// Listeners are added here and removed in OnDisable, so a disabled shop gets no events. Both
	/// success events end in CloseOverlay.
	/// </summary>
	void OnEnable()
	{
		// Add Listener/s
		EventHandler.AddListener (EEventID.EVENT_PURCHASE_SUCCESS, HandlePurchase);
		EventHandler.AddListener (EEventID.EVENT_PURCHASE_ART_SUCCESS, HandlePurchase);
	}
	
	void OnDisable()
	{
		// Remove Listener/s
		EventHandler.RemoveListener (EEventID.EVENT_PURCHASE_SUCCESS, HandlePurchase);
		EventHandler.RemoveListener (EEventID.EVENT_PURCHASE_ART_SUCCESS, HandlePurchase);
	}

	/// <summary>
	/// Update per frame.
	/// </summary>
	void Update()
	{
		// Escape goes back to the hub only when no popup is open, no parent gate has handled the
		// key, more than 2.5 seconds have passed since the scene loaded, and no exit popup exists
		// under the root.
		if (!m_bCloseOverlay && Input.GetKeyDown (KeyCode.Escape)
		   && !ParentGateController.g_bEscapeHandled && Time.timeSinceLevelLoad > 2.5f && transform.root.FindChild ("ExitPopUp(Clone)") == null) {
			GameObject CanvasGO = GameObject.Find("Canvas");
			CanvasGO.GetComponent<BacktoHub>().BackToHub();
		}
    }

	/// <summary>
	/// Hides/Slides the tabs.
	/// </summary>
	/// <returns>The hide.</returns>
	IEnumerator HideTabs()
	{
		RectTransform BookTransform = transform.FindChild ("Book").GetComponent<RectTransform> ();
		RectTransform ShopTransform = transform.FindChild ("Shop").GetComponent<RectTransform> ();

		// Both tabs slide toward the anchored position of a "LerpTarget" child.
		RectTransform lerpTarget = transform.FindChild ("LerpTarget").GetComponent<RectTransform> ();

		float t = 0f;

		m_bMoving = true;

		// Waits one frame before moving.
		yield return null;
		while (t <= 1.0f)
		{
			t += Time.deltaTime;
			// Each frame lerps from the current position rather than from the start, with a
			// growing t. At 60 fps, the first frame has t≈0.017 and moves about 1.7% of the gap. t
			// passes 1 after about one second. Vector2.Lerp clamps t, so that last step lands
			// exactly on the target.
			BookTransform.anchoredPosition = Vector2.Lerp (BookTransform.anchoredPosition, lerpTarget.anchoredPosition, t);
			ShopTransform.anchoredPosition = Vector2.Lerp (ShopTransform.anchoredPosition, lerpTarget.anchoredPosition, t);

			yield return null;
		}
		
		// The loop only exits once t is above 1, so this branch runs whenever the slide completes.
		if (t >= 1.0f)
		{
			m_bMoving = false;
			m_bHidden = true;
		}

		yield return null;
	}

	/// <summary>
	/// Raises the on click tab event. integer "1" is for the Book tab, and "2" is for sticker tab
	/// </summary>
	/// <param name="tab">Tab.</param>
	public void OnClickTab(int tab)
	{
		SoundManager.Instance.PlayClip("Sound/Tap", 1f, false);

		// Values other than 1 and 2 only play the tap sound.
		switch (tab) 
		{
		case 1:	
		// Change color image
			m_ptrBookImage.sprite = Resources.Load<Sprite> ("SpritesArt/Store/On");
			m_ptrShopImage.sprite = Resources.Load<Sprite> ("SpritesArt/Store/Off");

		// Show / Hide tabs
			m_ptrBookTab.SetActive(true);

			// Going to the book tab also destroys any parent gate opened under the parent, and
			// clears AccessWebView's gate-open flag to match.
			if (transform.parent.FindChild ("ParentGate(Clone)") != null)
			{
				Destroy(transform.parent.FindChild ("ParentGate(Clone)").gameObject);
				AccessWebView.m_bIsGateOpen = false;
			}
			break;
		case 2:
			m_ptrBookImage.sprite = Resources.Load<Sprite> ("SpritesArt/Store/Off");
			m_ptrShopImage.sprite = Resources.Load<Sprite> ("SpritesArt/Store/On");
			
			// Show / Hide tabs
			m_ptrBookTab.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// The event payload is ignored; any successful purchase simply closes the popup.
	/// </summary>
	public void HandlePurchase (object data)
	{
		CloseOverlay ();
	}

	public void OpenStore (string PackName)
	{
		SoundManager.Instance.PlayClip("Sound/Tap", 1f, false);

		GameObject scrll = GameObject.Find ("HorizontalScroll");
		
		// Set before the popup is shown so Escape is blocked at once. An unrecognized PackName
		// still sets this flag and locks scrolling, but shows no popup entry.
		m_bCloseOverlay = true;
		
		if(scrll != null)
		{
			scrll.GetComponent<HorizontalScroll>().ScrollLock = true;
		}
		
		if(PackName == "characters")
		{
			// Hides every popup child first so only one entry shows, then turns on the shared "Bg"
			// and the chosen entry.
			EnableChildren(false);
			m_ptrPurchasePopUp.transform.FindChild("Bg").gameObject.SetActive(true);
			m_ptrPurchasePopUp.transform.FindChild("Characters").gameObject.SetActive(true);
		}
		else if(PackName == "fashion")
		{
			EnableChildren(false);
			m_ptrPurchasePopUp.transform.FindChild("Bg").gameObject.SetActive(true);
			m_ptrPurchasePopUp.transform.FindChild("Fashions").gameObject.SetActive(true);
		}
		else if(PackName == "winterpack")
		{
			EnableChildren(false);
			m_ptrPurchasePopUp.transform.FindChild("Bg").gameObject.SetActive(true);
			m_ptrPurchasePopUp.transform.FindChild("Winter").gameObject.SetActive(true);
		}
		else if(PackName == "artpack")
		{
			EnableChildren(false);
			m_ptrPurchasePopUp.transform.FindChild("Bg").gameObject.SetActive(true);
			m_ptrPurchasePopUp.transform.FindChild("ArtPack").gameObject.SetActive(true);
		}
		else if(PackName == "puzzles")
		{
			EnableChildren(false);
			m_ptrPurchasePopUp.transform.FindChild("Bg").gameObject.SetActive(true);
			m_ptrPurchasePopUp.transform.FindChild("Puzzles").gameObject.SetActive(true);
		}
		else if(PackName == "storybook")
		{
			EnableChildren(false);
			m_ptrPurchasePopUp.transform.FindChild("Bg").gameObject.SetActive(true);
			m_ptrPurchasePopUp.transform.FindChild("StoryBook").gameObject.SetActive(true);
		}
		else if(PackName == "characters2")
		{
			EnableChildren(false);
			m_ptrPurchasePopUp.transform.FindChild("Bg").gameObject.SetActive(true);
			m_ptrPurchasePopUp.transform.FindChild("MoreCharacters").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Raises the purchase art pack button event.
	/// </summary>
	public void PurchaseArtPack()
	{
		SoundManager.Instance.PlayClip("Sound/Tap", 1f, false);

		// Does nothing if the art bit is already set in the stored purchase mask. The test
		// requires every bit of MASK_ART to be present, so a mask that has only the discount bit
		// still lets the purchase go ahead.
		if((SecurePlayerPrefs.GetInt ("PurchaseMask", Constant.PLAYERPREFPASSWORD) & (int) Constant.EPURCHASEMASK.MASK_ART) != (int) Constant.EPURCHASEMASK.MASK_ART)
		{
			if (Helper.CheckConnectivity())
			{
				// The discount bit in the same mask selects the half-off product id instead of the
				// regular one. Either way the request goes out by id string through
				// EVENT_TRY_PURCHASE_WITH_ID.
				if ((SecurePlayerPrefs.GetInt ("PurchaseMask", Constant.PLAYERPREFPASSWORD) & (int) Constant.EPURCHASEMASK.MASK_ART_DISCOUNT) == (int) Constant.EPURCHASEMASK.MASK_ART_DISCOUNT)
				{
					Hashtable DataTable = new Hashtable();
					DataTable["Pack"] = "com.calvirel.eah.art.halfoff";
					DataTable["Scene"] = "Water_Color";
					EventHandler.TriggerEvent(EEventID.EVENT_TRY_PURCHASE_WITH_ID, DataTable);      
				}
				else
				{
					Hashtable DataTable = new Hashtable();
					DataTable["Pack"] = "com.calvirel.eah.art";
					DataTable["Scene"] = "Water_Color";
					EventHandler.TriggerEvent(EEventID.EVENT_TRY_PURCHASE_WITH_ID, DataTable);      
				}
			}
			else 
			{
				// With no connection, a general popup showing the localized "need_internet" text
				// is created at the centre of the canvas.
				Transform CanvasGO = GameObject.Find("Canvas").transform;
				GameObject popupGO = Instantiate(Resources.Load("Prefabs/GeneralPopUp")) as GameObject;
				popupGO.transform.SetParent(CanvasGO,false);
				popupGO.transform.localPosition = Vector3.zero;
				popupGO.GetComponent<GeneralPopup>().ShowOkay(LocalizationManager.Instance.GetText("need_internet"), null);
			}
		}
	}

	/// <summary>
	/// Applies to every direct child, including "Bg", so calling it with false clears the whole
	/// popup.
	/// </summary>
	private void EnableChildren(bool show)
	{
		for(int i = 0; i < m_ptrPurchasePopUp.transform.childCount; i++)
		{
			m_ptrPurchasePopUp.transform.GetChild(i).gameObject.SetActive(show);
		}
	}

	/// <summary>
	/// Reverses OpenStore: it unlocks horizontal scrolling if that object exists, lets Escape work
	/// again and hides all popup entries.
	/// </summary>
	public void CloseOverlay()
	{
		SoundManager.Instance.PlayClip("Sound/Tap", 1f, false);

		GameObject scrll = GameObject.Find ("HorizontalScroll");
		
		if (scrll != null)
		{
			scrll.GetComponent<HorizontalScroll> ().ScrollLock = false;
		}
		
		m_bCloseOverlay = false;
		EnableChildren(false);
	}

	public void PuzzlePurchase()
	{
		SoundManager.Instance.PlayClip("Sound/Tap", 1f, false);

		if (Helper.CheckConnectivity())
		{
						// Reads the puzzle JSON again at click time and sends the full
						// PurchaseData object through EVENT_TRY_PURCHASE. The art pack instead
						// sends only an id through EVENT_TRY_PURCHASE_WITH_ID.
						PurchaseData Pp = new PurchaseData ();
						JSON JSONPuzzle = new JSON ();
						JSONPuzzle.serialized = File.ReadAllText (m_sPuzzle);
						Pp = (PurchaseData)JSONPuzzle;
						Hashtable DataTable = new Hashtable ();
						DataTable ["Pack"] = Pp;
						DataTable ["Scene"] = "Puzzle";
						EventHandler.TriggerEvent (EEventID.EVENT_TRY_PURCHASE, DataTable);
		} 
		else 
		{
			// Same offline popup as in PurchaseArtPack.
			Transform CanvasGO = GameObject.Find("Canvas").transform;
			GameObject popupGO = Instantiate(Resources.Load("Prefabs/GeneralPopUp")) as GameObject;
			popupGO.transform.SetParent(CanvasGO,false);
			popupGO.transform.localPosition = Vector3.zero;
			popupGO.GetComponent<GeneralPopup>().ShowOkay(LocalizationManager.Instance.GetText("need_internet"), null);
			return;
		}
	}
}
