/*
 * A single puzzle tile on the selection shelf. Assigning PData shows the cart lock, or the charm
 * lock with its cost, and the new sticker, all read from the data's bit flags. A tap runs
 * ShowPopUp: a charm lock asks whether to spend charms, a robot-tail lock offers the store, and an
 * unlocked tile raises the difficulty-select event. While enabled, the tile listens for purchase
 * success and clears its robot-tail lock when the bought pack matches. Awake must run before PData
 * is assigned, because the setter uses the child objects that Awake finds.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzleBox : MonoBehaviour 
{
	//+ Internal variables

	PuzzleData m_ptrData;

	AudioSource SoundSource;
	GameObject m_ptrCartLock;
	GameObject m_ptrCharmLock;
	GameObject m_ptrNewSticker;
	/// <summary>
	/// Set once the page-turn transition exists, so RedirectToStore starts it at most once per
	/// tile.
	/// </summary>
	GameObject loadPanel;

	Text m_ptrCostText;
	float m_cost;

	static int newStickerCount = 1;

	LockType e_LockType;
	//- Internal variables
	
	//+ Properties

	public PuzzleData PData
	{
		set
		{
			m_ptrData = value;

			// The robot-tail bit is tested first, so data with both lock bits shows only the cart
			// lock. When no branch matches, both lock overlays keep their current state.
			if( ( m_ptrData.LockFlag & (int)LockType.ERobotTail ) == (int)LockType.ERobotTail )
			{
				m_ptrCartLock.SetActive( true );
				m_ptrCharmLock.SetActive( false );
			}
			else if( ( m_ptrData.LockFlag & (int)LockType.ECharms ) == (int)LockType.ECharms )
			{
				m_ptrCartLock.SetActive( false );
				m_ptrCharmLock.SetActive( true );
				// The cost label is a child of the charm lock, so it is filled in only when that
				// lock is visible.
				m_ptrCostText.text = m_ptrData.Cost.ToString();
			}
			else if( ( m_ptrData.LockFlag & (int)LockType.ENone ) == (int)LockType.ENone )
			{
				m_ptrCartLock.SetActive( false );
				m_ptrCharmLock.SetActive( false );
			}
			
			// The sticker shows only when the New bit is set and the Read bit is clear; Read is
			// added when the player returns from that pack.
			if( ( m_ptrData.StateFlag & (int)PState.EStateNew) == (int)PState.EStateNew )
			{
				if( ( m_ptrData.StateFlag & (int)PState.EStateRead) == (int)PState.EStateRead )
				{
					m_ptrNewSticker.SetActive( false );
				}
				else
				{
					m_ptrNewSticker.SetActive( true );
					// Resizes the sticker image to its sprite's own pixel size each time it is
					// shown.
					m_ptrNewSticker.GetComponent<Image>().SetNativeSize();
				}
			}
			else 
			{
				m_ptrNewSticker.SetActive( false );
			}
		}
	}

	//- Properties

	//+ Public Methods

	//+ events
	public void OnEnable()
	{
		// Registering here and removing in OnDisable keeps hidden tiles from reacting, and stops a
		// re-enabled tile from registering twice.
		EventHandler.AddListener( EEventID.EVENT_PURCHASE_SUCCESS, OnItemPurchase );
	}
	
	public void OnDisable()
	{
		EventHandler.RemoveListener( EEventID.EVENT_PURCHASE_SUCCESS, OnItemPurchase );
	}	
	//- events

	public void OnItemPurchase( object data )
	{
		// "puzzle" unlocks robot-tail tiles outside the winter pack, and "winter" unlocks only
		// those inside it. Any other payload is ignored.
		if( (string)data == "puzzle" )
		{
			if( ( m_ptrData.LockFlag & (int)LockType.ERobotTail ) == (int)LockType.ERobotTail &&  ( m_ptrData.StateFlag &  (int)PState.EWinterPack )  != (int)PState.EWinterPack  )
			{
				m_ptrData.LockFlag = (int)LockType.ENone;
				// Assigning the same data again reruns the setter, which hides both lock overlays.
				PData = m_ptrData;
			}
		}
		else if( (string)data == "winter" )
		{
			if( ( m_ptrData.LockFlag & (int)LockType.ERobotTail ) == (int)LockType.ERobotTail && ( m_ptrData.StateFlag &  (int)PState.EWinterPack)  == (int)PState.EWinterPack  )
			{
				m_ptrData.LockFlag = (int)LockType.ENone;
				PData = m_ptrData;
			}
		}
	}
	
	public void Awake()
	{
		// Throws if any of these named children is missing from the prefab.
		m_ptrCharmLock = transform.FindChild( "CharmsLock" ).gameObject;
		m_ptrCartLock = transform.FindChild( "CartLock" ).gameObject;
		m_ptrCostText = m_ptrCharmLock.transform.FindChild( "cost" ).GetComponent<Text>();
		m_ptrNewSticker = transform.FindChild( "Sticker_New" ).gameObject;
	}

	public void ShowPopUp()
	{
		SoundSource = SoundManager.Instance.PlayClip( "Sound/Tap", 1.0f, false );
		if( ( m_ptrData.LockFlag & (int)LockType.ECharms ) == (int)LockType.ECharms )
		{

			// The popup is attached to the parent of the object named "Panel". SetParent with
			// false keeps the prefab's local values, and the zero local position then centres the
			// popup.
			Transform popUpRoot = GameObject.Find( "Panel" ).transform.parent ;
			GameObject confirm = Instantiate( Resources.Load( "Prefabs/GeneralPopUp") ) as GameObject;			
			confirm.transform.SetParent( popUpRoot, false );
			confirm.transform.localPosition = Vector3.zero;
			confirm.GetComponent<GeneralPopup>().ShowYesNo( LocalizationManager.Instance.GetText( "spend_charms" ) +" " + m_ptrData.Cost.ToString() +" " + LocalizationManager.Instance.GetText( "spend_charms2" ) , UnlockCharmsItem , null );

		}
		else if( ( m_ptrData.LockFlag & (int)LockType.ERobotTail ) == (int)LockType.ERobotTail )
		{
			// Here the charm lock is tested before the robot-tail lock, the reverse of the PData
			// setter. The overlay event's payload names the pack with the same strings
			// OnItemPurchase checks.
			EventHandler.TriggerEvent( EEventID.EVENT_PUZZLE_PURCHASE_OVERLAY, ( m_ptrData.StateFlag & (int)PState.EWinterPack ) == (int)PState.EWinterPack ? "winter" : "puzzle" );
			Transform popUpRoot = GameObject.Find( "Panel" ).transform.parent ;
			GameObject confirm = Instantiate( Resources.Load( "Prefabs/GeneralPopUp") ) as GameObject;			
			confirm.transform.SetParent( popUpRoot, false );
			confirm.transform.localPosition = Vector3.zero;
			confirm.GetComponent<GeneralPopup>().ShowYesNo( LocalizationManager.Instance.GetText( "go_store" ) , RedirectToStore , null );
		}
		else if( ( m_ptrData.LockFlag & (int)LockType.ENone ) == (int)LockType.ENone )
		{
			// Only unlocked tiles hand their data on for difficulty selection.
			EventHandler.TriggerEvent( EEventID.PUZZLE_DIFFICUILTY_SELECT, m_ptrData );
			return;
		}

	}

	//- Public Methods


	//+ Private Methods

	private void UnlockCharmsItem()
	{
		// The lock is checked again because this runs later, as the popup's yes callback.
		if( ( m_ptrData.LockFlag & (int)LockType.ECharms ) == (int)LockType.ECharms )
		{
			int charms = GameEconomyManager.Instance.Charms;
			PuzzlePack pack = PuzzleGrid.PuzzlePacks.GetPack( m_ptrData );

			//If the child has enough Charms
			if( charms >= m_ptrData.Cost )
			{
				pack.Unlocked = true;
				m_ptrData.LockFlag = 0;
				// Zeroing before OR-ing in ENone drops every other lock bit, so the tile counts as
				// unlocked from then on.
				m_ptrData.LockFlag |= (int)LockType.ENone;
				PuzzleGrid.PuzzlePacks.UpdateList( m_ptrData );
				PuzzleGrid.PuzzlePacks.SaveToFile( Application.persistentDataPath + "/PuzzlePacks.JSON" );
				// The cost is passed negated. With cost 50 and 60 charms the pack unlocks; with 40
				// charms the else branch runs instead.
				GameEconomyManager.Instance.RemoveCharms( -(int)m_ptrData.Cost , Application.loadedLevelName ,m_ptrData.PuzzleTexture );
				m_ptrCartLock.SetActive( false );
				m_ptrCharmLock.SetActive( false );
			}
			else
			{
				//Display gets you some error prompt!
				GameObject newPopup = Instantiate( Resources.Load( "Prefabs/Confirmation") ) as GameObject;
				// When the player has too few charms, a confirmation popup goes under "Canvas" and
				// its okay button calls OnClose.
				newPopup.transform.SetParent( GameObject.Find( "Canvas" ).transform, false );
				newPopup.transform.FindChild( "btnOkay" ).GetComponent<Button>().onClick.AddListener( OnClose );
			}
		}
		
	}

	void RedirectToStore()
	{
		HotSpots.ActivityType =  EActivityType.EStore;
		// Repeated taps while the transition is running create no second page turn or overlay.
		if (loadPanel == null)
		{
			if( ( m_ptrData.StateFlag &  (int)PState.EWinterPack )  == (int)PState.EWinterPack  )
			{
				PersistantInfo.IapType = "WinterPack";
			}
			else
			{
				PersistantInfo.IapType = "Puzzles";
			}
			loadPanel = Instantiate(Resources.Load("Prefabs/PageTurn Reverse")) as GameObject;
			loadPanel.GetComponent<PageLoad>().PlayReverseNew();
			GameObject overlay = Instantiate(Resources.Load("Prefabs/PageOverlay")) as GameObject;
			overlay.transform.SetParent(this.transform.root, false);
		}
	}

	void OnClose()
	{
		// Looks up the popup by the "(Clone)" name Unity gives instantiated objects, destroys it
		// and plays the tap sound.
		Destroy(transform.root.FindChild("Confirmation(Clone)").gameObject);
		SoundSource = SoundManager.Instance.PlayClip( "Sound/Tap", 1.0f, false );
	}

	//- Private Methods

}
