/*
 * Drives the store tab's purchased look for each pack from a bitmask stored in SecurePlayerPrefs
 * under "PurchaseMask". Start caches each pack's Price and Tick objects, paints the current state
 * with InitialisePurchaseDetails, and then subscribes to the two purchase events, which OnDestroy
 * removes again. OnPurchase maps a product string to a bit, ORs it into the stored mask and
 * repaints; OnArtPurchase repaints without writing. ReArrageTheStore runs on each enable, moves
 * the pack named in PersistantInfo.IapType forward, highlights it, and then clears that name.
 */
using UnityEngine;

public class BookTabHandler : MonoBehaviour
{	
	/// <summary>
	/// Each pack root needs a Parent child holding a Button with Price and Tick under it, a Title
	/// child with a Button, a Glow child, and an Animator on the root itself. These are looked up
	/// by path, so a missing one makes the member access that follows throw.
	/// </summary>
	public Transform m_ptrBanner,m_ptrPuzzlePack,m_ptrFashionPack,m_ptrCharacterPack,m_ptrMoreCharacterPack,m_ptrWinterPack,m_ptrArtPack;
	/// <summary>
	/// These flags are read from the mask and feed the all-packs test in InitialisePurchaseDetails.
	/// Only the empty-mask case sets any of them back to false.
	/// </summary>
	bool m_bBoughtStoryBook,m_bBoughtPuzzle,m_bBoughtFashion,m_bBoughtCharacter,m_bBoughtMoreCharacter,m_bArtBought;
	GameObject m_BannerPrice,m_BannerTick;
	GameObject m_PuzzlePrice,m_WinterPrice,m_PuzzleTick;
	GameObject m_FashPrice,m_FashTick;
	GameObject m_CharPrice,m_CharTick;
	GameObject m_MoreCharPrice,m_MoreCharTick;
	GameObject M_WinterTick;
	GameObject m_ArtPrice,m_ArtTick;
	public GameObject m_ptrContent;
	// Use this for initialization
	void Start ()
	{
		// The lookups run once, here, so the cached objects exist before the first
		// InitialisePurchaseDetails call below.
		m_BannerPrice = m_ptrBanner.FindChild("Parent/Price").gameObject;
		m_BannerTick = m_ptrBanner.FindChild("Parent/Tick").gameObject;
		m_PuzzlePrice = m_ptrPuzzlePack.FindChild("Parent/Price").gameObject;
		m_PuzzleTick = m_ptrPuzzlePack.FindChild("Parent/Tick").gameObject;
		m_FashPrice = m_ptrFashionPack.FindChild("Parent/Price").gameObject;
		m_FashTick = m_ptrFashionPack.FindChild("Parent/Tick").gameObject;
		m_CharPrice = m_ptrCharacterPack.FindChild("Parent/Price").gameObject;
		m_CharTick = m_ptrCharacterPack.FindChild("Parent/Tick").gameObject;
		m_MoreCharPrice = m_ptrMoreCharacterPack.FindChild("Parent/Price").gameObject;
		m_MoreCharTick = m_ptrMoreCharacterPack.FindChild("Parent/Tick").gameObject;
		m_WinterPrice = m_ptrWinterPack.FindChild("Parent/Price").gameObject;
		M_WinterTick = m_ptrWinterPack.FindChild("Parent/Tick").gameObject;
		m_ArtPrice = m_ptrArtPack.FindChild("Parent/Price").gameObject;
		m_ArtTick = m_ptrArtPack.FindChild("Parent/Tick").gameObject;
		// The listeners are added after painting, so OnPurchase cannot run before the cached
		// objects are set.
		InitialisePurchaseDetails ();
		EventHandler.AddListener (EEventID.EVENT_PURCHASE_SUCCESS, OnPurchase);
		EventHandler.AddListener (EEventID.EVENT_PURCHASE_ART_SUCCESS, OnArtPurchase);
	}

	/// <summary>
	/// Removing both listeners stops the event system from calling into a destroyed component.
	/// </summary>
	void OnDestroy() 
	{
		EventHandler.RemoveListener (EEventID.EVENT_PURCHASE_SUCCESS, OnPurchase);
		EventHandler.RemoveListener (EEventID.EVENT_PURCHASE_ART_SUCCESS, OnArtPurchase);
	}

	/// <summary>
	/// On first activation Unity calls OnEnable before Start, so ReArrageTheStore must not rely on
	/// fields cached in Start; it only uses m_ptrContent.
	/// </summary>
	void OnEnable()
	{
		ReArrageTheStore ();
	}
	
	/// <summary>
	/// Reads the mask again for each test and only ever moves a pack into the bought look: buttons
	/// off, Glow hidden, Animator stopped, Price hidden and Tick shown. Nothing here restores the
	/// unbought look, so clearing a bit does not revert a pack that is already painted.
	/// </summary>
	void InitialisePurchaseDetails ()
	{
		// The bits are 1 puzzle, 2 fashion, 4 character, 8 storybook, 16 art, 32 winter and 64
		// more characters. The art flag is set early because the all-packs test below needs it,
		// and its visuals are painted in the last block.
		if((SecurePlayerPrefs.GetInt("PurchaseMask",Constant.PLAYERPREFPASSWORD) & 16) == 16)
		{
			m_bArtBought = true;
		}

		// An empty mask clears four flags and leaves m_bBoughtMoreCharacter and m_bArtBought as
		// they were.
		if(SecurePlayerPrefs.GetInt("PurchaseMask",Constant.PLAYERPREFPASSWORD) == 0)
		{
			m_bBoughtCharacter = false;
			m_bBoughtFashion = false;
			m_bBoughtPuzzle = false;
			m_bBoughtStoryBook = false;
		}

		if((SecurePlayerPrefs.GetInt("PurchaseMask",Constant.PLAYERPREFPASSWORD) & 2) == 2)
		{
			m_bBoughtFashion = true;
			m_ptrFashionPack.FindChild("Parent").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrFashionPack.FindChild("Title").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrFashionPack.FindChild("Glow").gameObject.SetActive(false);
			m_ptrFashionPack.GetComponent<UnityEngine.Animator>().enabled = false;
			m_FashPrice.SetActive(false);
			m_FashTick.SetActive(true);
		}
		
		if((SecurePlayerPrefs.GetInt("PurchaseMask",Constant.PLAYERPREFPASSWORD) & 4) == 4)
		{
			m_bBoughtCharacter = true;
			m_ptrCharacterPack.FindChild("Parent").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrCharacterPack.FindChild("Title").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrCharacterPack.FindChild("Glow").gameObject.SetActive(false);
			m_ptrCharacterPack.GetComponent<UnityEngine.Animator>().enabled = false;
			m_CharPrice.SetActive(false);
			m_CharTick.SetActive(true);
		}

		if((SecurePlayerPrefs.GetInt("PurchaseMask",Constant.PLAYERPREFPASSWORD) & 64) == 64)
		{
			m_bBoughtMoreCharacter = true;
			m_ptrMoreCharacterPack.FindChild("Parent").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrMoreCharacterPack.FindChild("Title").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrMoreCharacterPack.FindChild("Glow").gameObject.SetActive(false);
			m_ptrMoreCharacterPack.GetComponent<UnityEngine.Animator>().enabled = false;
			m_MoreCharPrice.SetActive(false);
			m_MoreCharTick.SetActive(true);
		}
		
		if((SecurePlayerPrefs.GetInt("PurchaseMask",Constant.PLAYERPREFPASSWORD) & 1) == 1)
		{
			m_bBoughtPuzzle = true;
			m_ptrPuzzlePack.FindChild("Parent").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrPuzzlePack.FindChild("Title").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrPuzzlePack.FindChild("Glow").gameObject.SetActive(false);
			m_ptrPuzzlePack.GetComponent<UnityEngine.Animator>().enabled = false;
			m_PuzzlePrice.SetActive(false);
			m_PuzzleTick.SetActive(true);
		}

		// Owning all five single packs counts as owning the storybook. For example, mask
		// 1|2|4|16|64 = 87 takes this branch without bit 8 and shows every pack except winter as
		// bought.
		if(m_bBoughtPuzzle && m_bBoughtFashion && m_bBoughtCharacter && m_bBoughtMoreCharacter && m_bArtBought)
		{
			m_bBoughtStoryBook = true;
			m_ptrBanner.FindChild("Parent").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrCharacterPack.FindChild("Parent").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrFashionPack.FindChild("Parent").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrPuzzlePack.FindChild("Parent").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrMoreCharacterPack.FindChild("Parent").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrArtPack.FindChild("Parent").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrBanner.FindChild("Title").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrCharacterPack.FindChild("Title").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrFashionPack.FindChild("Title").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrPuzzlePack.FindChild("Title").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrMoreCharacterPack.FindChild("Title").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrArtPack.FindChild("Title").GetComponent<UnityEngine.UI.Button>().enabled = false;
			
			m_ptrCharacterPack.FindChild("Glow").gameObject.SetActive(false);
			m_ptrCharacterPack.GetComponent<UnityEngine.Animator>().enabled = false;
			m_ptrFashionPack.FindChild("Glow").gameObject.SetActive(false);
			m_ptrFashionPack.GetComponent<UnityEngine.Animator>().enabled = false;
			m_ptrPuzzlePack.FindChild("Glow").gameObject.SetActive(false);
			m_ptrPuzzlePack.GetComponent<UnityEngine.Animator>().enabled = false;
			m_ptrMoreCharacterPack.FindChild("Glow").gameObject.SetActive(false);
			m_ptrMoreCharacterPack.GetComponent<UnityEngine.Animator>().enabled = false;
			m_ptrArtPack.FindChild("Glow").gameObject.SetActive(false);
			m_ptrArtPack.GetComponent<UnityEngine.Animator>().enabled = false;

			m_BannerPrice.SetActive(false);
			m_BannerTick.SetActive(true);
			m_FashPrice.SetActive(false);
			m_FashTick.SetActive(true);
			m_PuzzlePrice.SetActive(false);
			m_PuzzleTick.SetActive(true);
			m_CharPrice.SetActive(false);
			m_CharTick.SetActive(true);
			m_MoreCharPrice.SetActive(false);
			m_MoreCharTick.SetActive(true);
			m_ArtPrice.SetActive(false);
			m_ArtTick.SetActive(true);
		}
		else if((SecurePlayerPrefs.GetInt("PurchaseMask",Constant.PLAYERPREFPASSWORD) & 8) == 8)
		{
			// This branch is reached when bit 8 is set but some single pack is missing, and it
			// grants the same bought look. For example, mask 8 alone ticks all six non-winter
			// packs.
			m_bBoughtStoryBook = true;
			m_ptrBanner.FindChild("Parent").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrCharacterPack.FindChild("Parent").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrFashionPack.FindChild("Parent").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrPuzzlePack.FindChild("Parent").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrMoreCharacterPack.FindChild("Parent").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrArtPack.FindChild("Parent").GetComponent<UnityEngine.UI.Button>().enabled = false;

			m_ptrBanner.FindChild("Title").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrCharacterPack.FindChild("Title").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrFashionPack.FindChild("Title").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrPuzzlePack.FindChild("Title").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrMoreCharacterPack.FindChild("Title").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrArtPack.FindChild("Title").GetComponent<UnityEngine.UI.Button>().enabled = false;

			m_ptrCharacterPack.FindChild("Glow").gameObject.SetActive(false);
			m_ptrCharacterPack.GetComponent<UnityEngine.Animator>().enabled = false;
			m_ptrFashionPack.FindChild("Glow").gameObject.SetActive(false);
			m_ptrFashionPack.GetComponent<UnityEngine.Animator>().enabled = false;
			m_ptrPuzzlePack.FindChild("Glow").gameObject.SetActive(false);
			m_ptrPuzzlePack.GetComponent<UnityEngine.Animator>().enabled = false;
			m_ptrMoreCharacterPack.FindChild("Glow").gameObject.SetActive(false);
			m_ptrMoreCharacterPack.GetComponent<UnityEngine.Animator>().enabled = false;
			m_ptrArtPack.FindChild("Glow").gameObject.SetActive(false);
			m_ptrArtPack.GetComponent<UnityEngine.Animator>().enabled = false;


			m_BannerPrice.SetActive(false);
			m_BannerTick.SetActive(true);
			m_FashPrice.SetActive(false);
			m_FashTick.SetActive(true);
			m_PuzzlePrice.SetActive(false);
			m_PuzzleTick.SetActive(true);
			m_CharPrice.SetActive(false);
			m_CharTick.SetActive(true);
			m_MoreCharPrice.SetActive(false);
			m_MoreCharTick.SetActive(true);
			m_ArtPrice.SetActive(false);
			m_ArtTick.SetActive(true);
		}	

		// Winter is outside both storybook branches and only turns bought through its own bit 32.
		if((SecurePlayerPrefs.GetInt("PurchaseMask",Constant.PLAYERPREFPASSWORD) & 32) == 32)
		{
			m_ptrWinterPack.FindChild("Parent").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrWinterPack.FindChild("Title").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrWinterPack.FindChild("Glow").gameObject.SetActive(false);
			m_ptrWinterPack.GetComponent<UnityEngine.Animator>().enabled = false;
			m_WinterPrice.SetActive(false);
			M_WinterTick.SetActive(true);
		}

		// Art is painted here rather than beside its flag, so an art-only mask such as 16 still
		// shows its tick.
		if((SecurePlayerPrefs.GetInt("PurchaseMask",Constant.PLAYERPREFPASSWORD) & 16) == 16)
		{
			m_ptrArtPack.FindChild("Parent").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrArtPack.FindChild("Title").GetComponent<UnityEngine.UI.Button>().enabled = false;
			m_ptrArtPack.FindChild("Glow").gameObject.SetActive(false);
			m_ptrArtPack.GetComponent<UnityEngine.Animator>().enabled = false;
			m_ArtPrice.SetActive(false);
			m_ArtTick.SetActive(true);
		}
	}

	/// <summary>
	/// data is cast to string, so any other object throws, while null matches nothing. Each
	/// matching id ORs its bit into the stored mask and keeps the earlier bits; for example, mask 5
	/// with "fashion" becomes 7. The method then repaints, and an unknown id changes nothing.
	/// </summary>
	void OnPurchase(object data)
	{
		if( (string)data == "puzzle" )
		{
			SecurePlayerPrefs.SetInt("PurchaseMask",SecurePlayerPrefs.GetInt("PurchaseMask",Constant.PLAYERPREFPASSWORD) | 1,Constant.PLAYERPREFPASSWORD);
			InitialisePurchaseDetails();
		}
		if( (string)data == "fashion" )
		{
			SecurePlayerPrefs.SetInt("PurchaseMask",SecurePlayerPrefs.GetInt("PurchaseMask",Constant.PLAYERPREFPASSWORD) | 2,Constant.PLAYERPREFPASSWORD);
			InitialisePurchaseDetails();
		}
		if( (string)data == "character" )
		{
			SecurePlayerPrefs.SetInt("PurchaseMask",SecurePlayerPrefs.GetInt("PurchaseMask",Constant.PLAYERPREFPASSWORD) | 4,Constant.PLAYERPREFPASSWORD);
			InitialisePurchaseDetails();
		}
		if( (string) data == "character2")
		{
			SecurePlayerPrefs.SetInt("PurchaseMask",SecurePlayerPrefs.GetInt("PurchaseMask",Constant.PLAYERPREFPASSWORD) | 64,Constant.PLAYERPREFPASSWORD);
			InitialisePurchaseDetails();
		}
		// Both product ids share storybook bit 8.
		if( (string)data == "storybook" || (string) data == "storybook2")
		{
			SecurePlayerPrefs.SetInt("PurchaseMask",SecurePlayerPrefs.GetInt("PurchaseMask",Constant.PLAYERPREFPASSWORD) | 8,Constant.PLAYERPREFPASSWORD);
			InitialisePurchaseDetails();
		}
		if( (string)data == "winter" )
		{
			SecurePlayerPrefs.SetInt("PurchaseMask",SecurePlayerPrefs.GetInt("PurchaseMask",Constant.PLAYERPREFPASSWORD) | 32,Constant.PLAYERPREFPASSWORD);
			InitialisePurchaseDetails();
		}
	}

	/// <summary>
	/// Writes no bit and repaints from the stored mask, so the art tick appears only if bit 16 is
	/// already stored.
	/// </summary>
	public void OnArtPurchase(object arg)
	{
		InitialisePurchaseDetails ();
	}

	/// <summary>
	/// Moves the pack named by PersistantInfo.IapType to sibling index 1 under m_ptrContent, then
	/// turns on its Glow child and its Animator. The name must match a direct child of m_ptrContent
	/// that has both.
	/// </summary>
	public void ReArrageTheStore()
	{ 
		Debug.Log (PersistantInfo.IapType);
		// The literal string "Null" is treated like an empty name.
		if (PersistantInfo.IapType != string.Empty && PersistantInfo.IapType != null && PersistantInfo.IapType != "Null") {
			m_ptrContent.transform.FindChild(PersistantInfo.IapType).SetSiblingIndex(1);
			m_ptrContent.transform.FindChild(PersistantInfo.IapType + "/Glow").gameObject.SetActive(true);
			m_ptrContent.transform.FindChild(PersistantInfo.IapType).GetComponent<Animator>().enabled = true;
		}
		// Cleared on every call so the highlight is applied once per name, not on each later
		// enable.
		PersistantInfo.IapType = string.Empty;
	}
}
