/*
 * Builds the puzzle-selection screen. Awake loads every pack from PuzzlePacks.JSON into a static
 * list shared with PuzzleBox. OnEnable first saves the Read state of a pack the player returns
 * from, then builds in a fixed order: shelves from prefabs, the active box slots on them, a
 * thumbnail and PuzzleData for each box in sorted order, and the scroll height. PuzzleList
 * flattens all packs and orders them with OrderAndSort, and box i always shows entry i. Update
 * handles Escape, and OpenStore/RedirectToStore start the page-turn transition to the store.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SimpleJSON;
using System.Linq;

//+ Class def

/**
 * Class	PuzzlesGrid
 * Brief 	Class managing grid of textures for puzzles.
 * Version	0.1
 */

public class PuzzleGrid : MonoBehaviour 
{
	//+ internal variables

	/**
	 * PuzzlesGrid::m_ptrPuzzlePackList
	 * Sum-up list of all puzzle packs in game, can be extended to bring download features
	 */
	private static PuzzlePackList  m_ptrPuzzlePackList;
	/// <summary>
	/// Parent of the instantiated shelves; its child count drives both LoadBoxes and GetHeight.
	/// </summary>
	public GameObject m_ptrLocker;
	/// <summary>
	/// Scroll content whose height GetHeight sets from the shelf count.
	/// </summary>
	public GameObject m_ptrContent;
	/// <summary>
	/// Active box slots in shelf order and, within each shelf, in child order; index i is paired
	/// with PuzzleList[i].
	/// </summary>
	static List<GameObject> m_pszBoxes;
	/// <summary>
	/// Toggles between 0 and 1 to alternate decoration offsets on successive shelves.
	/// </summary>
	int m_iPosCount;
	/// <summary>
	/// Cycles 1, 2, 3 to choose which decoration pair a shelf gets.
	/// </summary>
	int m_iItemCount = 1;
	AudioSource SoundSource;
	GameObject mPtrPurchaseDialog;
	GameObject mPtrOverLayPanel;
	private GameObject loadPanel;
	private string iapType;
	//- internal variables

	//+ Properties

	static public List<PuzzleData> PuzzleList
	{
		get
		{
			// A new flattened and sorted list is built on every access, so callers that read it
			// repeatedly pay for a full rebuild each time.
			List<PuzzleData> input = new List<PuzzleData>();
			foreach( PuzzlePack pack in PuzzleGrid.m_ptrPuzzlePackList.m_pszPuzzlePacks )
			{
				foreach( PuzzleData it in pack.Puzzles )
				{
					input.Add( it );
				}
			}

			return OrderAndSort( input );
		}
	}

	/// <summary>
	/// Splits entries into four buckets and joins them in this order: new packs, then unlocked or
	/// state-18 packs, then the rest, then robot-tail locked packs.
	/// </summary>
	static public List<PuzzleData> OrderAndSort( List<PuzzleData> input )
	{
		List<PuzzleData> newpacks = new List<PuzzleData>();

		List<PuzzleData> listCompleteLocked = new List<PuzzleData>();
		List<PuzzleData> listRest = new List<PuzzleData>();

		List<PuzzleData> listRobots = new List<PuzzleData>();

		//Slice the elements so that the completed packs are pushed to the end of list
		foreach( PuzzleData it in input )
		{
			// The first matching test wins. A pack with ID above 10 whose state is exactly New
			// goes first, whatever its lock bits are.
			if( it.PackID > 10 && it.StateFlag == (int)PState.EStateNew )
			{
				newpacks.Add( it );
			}
			else if( ( it.LockFlag & (int)LockType.ENone ) == (int)LockType.ENone || it.StateFlag == 18 )
			{
				listCompleteLocked.Add( it );
			}
			else if( ( it.LockFlag & (int)LockType.ERobotTail ) == (int)LockType.ERobotTail )
			{
				listRobots.Add( it );
			}
			else
			{
				listRest.Add( it );
			}
		}

		// Each bucket except the new packs is reversed, so within a bucket later input comes
		// first.
		listCompleteLocked.Reverse();
		listRest.Reverse();
		listRobots.Reverse();

		newpacks.AddRange( listCompleteLocked );
		newpacks.AddRange( listRest );
		newpacks.AddRange( listRobots );

		return newpacks;
	}

	static public PuzzlePackList PuzzlePacks
	{
		get
		{
			return m_ptrPuzzlePackList;
		}
		
	}
	//- Properties

	//+ Monobehaviour methods
	void Update()
	{
		// Escape acts only when no tutorial, parent gate, purchase dialog or general popup has
		// claimed it. The charm panel closes first, then the option overlay; each returns early.
		if( Input.GetKeyDown(KeyCode.Escape) && !TutorialManager.g_EscHandled && !ParentGateController.g_bEscapeHandled && !PuzzlePurchaseDialogue.g_bPurchaseDialogOpen && !GeneralPopup.InDisplay )
		{
			if( CharmsUpdater.isOpen )
			{
				EventHandler.TriggerEvent( EEventID.EVENT_CLOSE_CHARM, null );
				return;
			}
			else if( mPtrOverLayPanel.activeInHierarchy )
			{
				mPtrOverLayPanel.transform.parent.GetComponent<PuzzleOptionHandler>().HideOptions();
				return;
			}
			else if( transform.parent.FindChild( "Confirmation(Clone)" ) == null && Time.timeSinceLevelLoad > 2.5f && transform.root.FindChild( "ExitPopUp(Clone)" ) == null )
			{
				// Leaves for the hub only when no confirmation or exit popup is open and at least
				// 2.5 seconds have passed since the level loaded.
				transform.FindChild( "Logo" ).GetComponent<BacktoHub>().BackToHub();
			}
		}
		
	}

	void OnEnable()
	{
		//Audio handling
		SoundSource = SoundManager.Instance.PlayMusic( "Sound/puzzle_background music", 1.0f, true );
		// A non-null key means the player came back from a puzzle. The Read bit is added only when
		// the state equals exactly Unlocked or exactly New.
		if( PersistantInfo.g_ptrPuzzleData.Key != null )
		{
			if( PersistantInfo.g_ptrPuzzleData.Key.StateFlag == (int)PState.EStateUnLocked )
			{
				PersistantInfo.g_ptrPuzzleData.Key.StateFlag |= (int)PState.EStateRead;
			}
			else if( PersistantInfo.g_ptrPuzzleData.Key.StateFlag == (int)PState.EStateNew )
			{
				//Set the state of the pack as Read, in order to remove the new star
				PersistantInfo.g_ptrPuzzleData.Key.StateFlag |= (int)PState.EStateRead;
			}

			// Reloads the list from disk before merging and saving the returned pack, then clears
			// the pair so the next OnEnable skips this step.
			LoadPuzzleData();
			m_ptrPuzzlePackList.UpdateList( PersistantInfo.g_ptrPuzzleData.Key );
			m_ptrPuzzlePackList.SaveToFile( Application.persistentDataPath + "/PuzzlePacks.JSON" );
			PersistantInfo.g_ptrPuzzleData = new KeyValuePair<PuzzleData, EPuzzleDifficuilty>();
		}

		// The order matters: LoadBoxes finds only boxes that PopulateLocker has activated,
		// LoadPuzzle fills those boxes, and GetHeight counts the shelves.
		PopulateLocker();
		LoadBoxes();
		LoadPuzzle();
		GetHeight();
	}

	void Start()
	{
		mPtrOverLayPanel = transform.FindChild("OptionPanelNew/Panel").gameObject;

		GameObject price = transform.FindChild("Scroll/Content/Packs/PuzzleStore/Price").gameObject;
		// The store price label gets its text from the StoreHandler on the object named "Loader".
		price.GetComponent<Text>().text = GameObject.Find("Loader").GetComponent<StoreHandler>().GetFormattedPriceFor("puzzle", "$3.99");
	}

	//Adaptive height
	void GetHeight()
	{
		int totalHeight = 0;																								
		// Each shelf after the first adds 915, and 1278 is added once; 4 shelves give 3 × 915 +
		// 1278 = 4023.
		for( int i = 0 ; i < m_ptrLocker.transform.childCount -1 ; i ++ )
		{
			totalHeight +=  915 ; 
		}
		totalHeight +=   1278 ;

		m_ptrContent.GetComponent<RectTransform>().sizeDelta = new Vector2( 2360, totalHeight );
	}

	void Awake ()
	{
		m_ptrPuzzlePackList = new PuzzlePackList();
		m_pszBoxes = new List<GameObject>();
		// Fills the static list that PuzzlePacks exposes, before any OnEnable reads it.
		if( !m_ptrPuzzlePackList.LoadFromFile( Application.persistentDataPath + "/PuzzlePacks.JSON" ) )
		{
		}
	}
	//- Monobehaviour methods

	//+ Internal methods
	void LoadBoxes()
	{
		// Only boxes active in the hierarchy are kept, so boxes left inactive by the prefab or by
		// PopulateLocker are skipped.
		for( int i = 0 ; i < m_ptrLocker.transform.childCount ; i ++ )
		{
			for( int j = 0; j < m_ptrLocker.transform.GetChild(i).FindChild( "Boxes" ).childCount; j ++ )
			{
				if( m_ptrLocker.transform.GetChild(i).FindChild( "Boxes" ).GetChild(j).gameObject.activeInHierarchy )
				{
					m_pszBoxes.Add( m_ptrLocker.transform.GetChild(i).FindChild( "Boxes" ).GetChild(j).gameObject );
				}
			}
		}

		// Trims surplus slots on the last shelf. With 12 boxes and 10 puzzles, the difference of 2
		// hides and drops the last two. Only a surplus of 1 or 2 is trimmed.
		if( m_pszBoxes.Count - PuzzleList.Count == 1 )
		{
			m_ptrLocker.transform.GetChild( m_ptrLocker.transform.childCount -1 ).FindChild("Boxes").FindChild( m_pszBoxes[ m_pszBoxes.Count - 1 ].name ).gameObject.SetActive( false );
			m_pszBoxes.RemoveAt( m_pszBoxes.Count -1 );
		}
		else if( m_pszBoxes.Count - PuzzleList.Count == 2 )
		{
			m_ptrLocker.transform.GetChild( m_ptrLocker.transform.childCount -1 ).FindChild("Boxes").FindChild( m_pszBoxes[ m_pszBoxes.Count - 1 ].name ).gameObject.SetActive( false );                                                                                                                                     
			m_ptrLocker.transform.GetChild( m_ptrLocker.transform.childCount -1 ).FindChild("Boxes").FindChild( m_pszBoxes[ m_pszBoxes.Count - 2 ].name ).gameObject.SetActive( false );
			m_pszBoxes.RemoveAt( m_pszBoxes.Count -1 );
			m_pszBoxes.RemoveAt( m_pszBoxes.Count -1 );
		}
	}

	void LoadPuzzleData ()
	{
		m_ptrPuzzlePackList = new PuzzlePackList();
		if( !m_ptrPuzzlePackList.LoadFromFile( Application.persistentDataPath + "/PuzzlePacks.JSON" ) )
		{
		}
	}
	
	/**
	 * PuzzlesGrid::LoadPuzzle
	 * Will be using this method for displaying the thumbnail
	 */
	void LoadPuzzle()
	{
		// Reads PuzzleList twice per box. It relies on there being no more boxes than puzzles,
		// because box i indexes entry i.
		for( int i = 0 ; i <= m_pszBoxes.Count - 1; i ++ )
		{
			m_pszBoxes[i].transform.FindChild( "Thumbnail" ).GetComponent<Image>().sprite = Resources.Load<Sprite>( "SpritesArt/Puzzle Selection/PuzzleThumbNails/" + PuzzleList[i].PuzzleTexture );
			m_pszBoxes[i].GetComponent<PuzzleBox>().PData = PuzzleList[i];
		}
	}
	

	void PopulateLocker()
	{
		// One shelf per three puzzles, rounded up: 10 puzzles give 4 shelves. Shelf 1 uses its own
		// prefab and gets no decorations.
		for( int i = 1; i <= Mathf.CeilToInt( PuzzleList.Count / 3.0f ); i ++ )
		{
			if( i == 1 )
			{
				GameObject TopShelf  = Instantiate( Resources.Load( "Prefabs/PuzzleSelection/Shelf1" ) ) as GameObject;
				TopShelf.transform.parent = m_ptrLocker.transform;
				TopShelf.transform.name = "Shelf" + i;
				TopShelf.GetComponent<RectTransform>().localScale = Vector3.one;
			}
			else
			{

				GameObject Shelf = Instantiate( Resources.Load( "Prefabs/PuzzleSelection/Shelf" ) ) as GameObject;
				Shelf.transform.parent = m_ptrLocker.transform;
				Shelf.transform.name = "Shelf" + i;
				Shelf.GetComponent<RectTransform>().localScale = Vector3.one;

				// Shelves from the second on get the B, C and A decoration pairs in turn, and the
				// counter resets to 1 after A.
				if( m_iItemCount == 1 )
				{
						GameObject B1 = Shelf.transform.FindChild( "StaticItems/B1" ).gameObject;
						GameObject B2 = Shelf.transform.FindChild( "StaticItems/B2" ).gameObject;
						
						B1.SetActive( true );
						B2.SetActive( true );
						
						// For B, the offset of −600 is applied when the toggle was 1. For C and A,
						// +600 is applied when it was 0.
						if( m_iPosCount == 1 )
						{
							m_iPosCount = 0;
							B1.transform.localPosition = new Vector3 (B1.transform.localPosition.x - 600, B1.transform.localPosition.y , B1.transform.localPosition.z );
							B2.transform.localPosition = new Vector3 (B2.transform.localPosition.x - 600, B2.transform.localPosition.y , B2.transform.localPosition.z );
						}
						else
						{
							m_iPosCount++;
						}
						
						Shelf.transform.FindChild( "Stickers/Three" ).gameObject.SetActive( true );
						m_iItemCount ++;
				}
				else if( m_iItemCount == 2 )
				{
						GameObject C1 = Shelf.transform.FindChild( "StaticItems/C1" ).gameObject;
						GameObject C2 = Shelf.transform.FindChild( "StaticItems/C2" ).gameObject;
						
						C1.SetActive( true );
						C2.SetActive( true );
						
						if( m_iPosCount == 1 )
						{
							m_iPosCount = 0;
						}
						else
						{
							m_iPosCount++;
							C1.transform.localPosition = new Vector3 (C1.transform.localPosition.x + 600, C1.transform.localPosition.y , C1.transform.localPosition.z );
							C2.transform.localPosition = new Vector3 (C2.transform.localPosition.x + 600, C2.transform.localPosition.y , C2.transform.localPosition.z );
						}
						
						m_iItemCount ++;
				}
				else if( m_iItemCount == 3 )
				{
						GameObject A1 = Shelf.transform.FindChild( "StaticItems/A1" ).gameObject;
						GameObject A2 = Shelf.transform.FindChild( "StaticItems/A2" ).gameObject;
						
						A1.SetActive( true );
						A2.SetActive( true );
						
						// The sticker choice depends on the shelf index: even shelves show Two,
						// odd shelves show One.
						if( i%2==0 )
						{
							Shelf.transform.FindChild( "Stickers/One" ).gameObject.SetActive( false );
							Shelf.transform.FindChild( "Stickers/Two" ).gameObject.SetActive( true );
						}
						else
						{
							Shelf.transform.FindChild( "Stickers/One" ).gameObject.SetActive( true );
							Shelf.transform.FindChild( "Stickers/Two" ).gameObject.SetActive( false );
						}
						
						if( m_iPosCount == 1 )
						{
							m_iPosCount = 0;
						}
						else
						{
							m_iPosCount++;
							A1.transform.localPosition = new Vector3 (A1.transform.localPosition.x + 600, A1.transform.localPosition.y , A1.transform.localPosition.z );
							A2.transform.localPosition = new Vector3 (A2.transform.localPosition.x + 600, A2.transform.localPosition.y , A2.transform.localPosition.z );
						}
						
						m_iItemCount = 1;
				}

				// Even shelves enable Box3 and hide the hinge; odd shelves enable Box4.
				if( i%2==0 )
				{
					Shelf.transform.FindChild( "Boxes/Box3" ).gameObject.SetActive( true );
					Shelf.transform.FindChild( "hinge" ).gameObject.SetActive( false );
				}
				else
				{
					Shelf.transform.FindChild( "Boxes/Box4" ).gameObject.SetActive( true );
				}
			}
		}
	}

	public void OpenStore(string type)
	{
		// Stored here because RedirectToStore runs later as the popup's yes callback and takes no
		// arguments.
		iapType = type;

		SoundSource = SoundManager.Instance.PlayClip( "Sound/Tap", 1.0f, false );
		GameObject popup = Instantiate( Resources.Load( "Prefabs/GeneralPopUp") ) as GameObject;			
		popup.transform.SetParent( this.transform.root, false );
		popup.transform.localPosition = Vector3.zero;
		popup.GetComponent<GeneralPopup>().ShowYesNo( LocalizationManager.Instance.GetText( "go_store" ) , RedirectToStore , null );
	}

	public void RedirectToStore()
	{
		HotSpots.ActivityType =  EActivityType.EStore;
		// Guards against starting a second page turn while one already exists.
		if (loadPanel == null)
		{
			PersistantInfo.IapType = iapType;
			loadPanel = Instantiate(Resources.Load("Prefabs/PageTurn Reverse")) as GameObject;
			loadPanel.GetComponent<PageLoad>().PlayReverseNew();
			GameObject overlay = Instantiate(Resources.Load("Prefabs/PageOverlay")) as GameObject;
			overlay.transform.SetParent(this.transform.root, false);
		}
	}
	//- Internal methods
}

//- Class def
