/*
 * Builds a swipeable video browser: it loads the video catalogue, reconciles each video's saved
 * favourite and unlock flags against it, and lays out each category as a horizontal page. A page
 * has a header row of up to three items and stacked set rows of up to nine. Start has to run
 * first, because it creates the lists and the saved-data collection and registers the favourite
 * listeners. Swipes call MoveToNext or MoveToPrevious, which start a slide coroutine; m_bIsMoving
 * blocks overlapping slides, and m_iCurrentCategory changes only when a slide ends. Favourite
 * events rewrite the saved-data file and add or remove items in the Favorites page. Pieces are
 * found by name ("Title_", "Header_", "Set_" plus the category id), so layout, sliding and removal
 * all depend on those names matching.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;



public class CategoryHandler : MonoBehaviour 
{
	//###################### Member Variables #######################
	
	// ui containers
	private List<GameObject>        m_pszVideoSets;
	/// <summary>
	/// Category ids in the order they were loaded. A category's position in this list is both its
	/// horizontal slot and the index used by m_iCurrentCategory.
	/// </summary>
	private List<string>            m_pszCategoryList;
	/// <summary>
	/// Video count per category, kept parallel to m_pszCategoryList.
	/// </summary>
	private List<int>           	m_pszTotalVideosList;
	/// <summary>
	/// The full catalogue, read either from the downloaded JSON or from the bundled local data.
	/// </summary>
	private List<VideoInfo>         m_pszVanilaList;
    
	private Transform         m_ptrMainPanel;
	
	// scrolling
	private float 				m_fNextCategoryLocation; // the next category to be slide into seen
	private float				m_fCurrentCategoryX;
	private float 				m_fSlideSpeed;
	private float               m_fVerticalScrollSpeed;

	// swipeto slide
	private Vector3 			m_DragStartPos;
	private Vector3 			m_DragEndPos;
	private float 				m_fxDeltaPos;	
    
	// Ui
	private GameObject          m_ptrHeaderMask;
	private GameObject          m_ptrFirstVideoSet;
	private GameObject 			m_ptrContent;

	// db
	public static VideoDataCollection     m_ptrVideoCollection;

	/// <summary>
	/// Index into m_pszCategoryList of the page now in view. Only the slide coroutines change it,
	/// once their motion is finished.
	/// </summary>
	private int                 m_iCurrentCategory;

	/// <summary>
	/// True while a slide coroutine runs, so that a second swipe or arrow press cannot start
	/// another slide.
	/// </summary>
	private bool                m_bIsMoving;

	private int                 m_iMaxSet;

	/// <summary>
	/// The catalogue index where the next extra set row starts filling. LoadCategory resets it to
	/// 12 for every category.
	/// </summary>
	private int                 m_iVideoIndex;
	
	/// <summary>
	/// True when only one character's videos are shown. That hides the arrows, disables swiping and
	/// makes exit go back to the previous screen.
	/// </summary>
	public bool                 m_bIsSinglePage;

	//####################### Cached Prefabs #########################
	private GameObject cached_VideoHeaderCategory;
	private GameObject cached_TitleText;
	private GameObject cached_VideoItem;
	private GameObject cached_VideoSetCategory;
	private GameObject cached_VideoSet;
    private GameObject m_SwipeTutorial;
	
	//################# Implementation Begins ########################
	public bool ScrollLock { get; set; }

	/// <summary>
	/// Connectivity captured once in Start. LoadCategoryCall reads it to choose between loading
	/// each item online or marking it as failed.
	/// </summary>
	private bool ConnectionState;

	void Start()
	{
		m_pszCategoryList   = new List<string>();
		m_pszTotalVideosList= new List<int>();
		m_pszVideoSets      = new List<GameObject>();
        m_SwipeTutorial     =GameObject.Find("Canvas").transform.FindChild("PanelMain/SwipeTutorial").gameObject;
		// Get the network State
		ConnectionState = Helper.CheckConnectivity();
		CacheAllPrefabs();




		#region VIDEO_LOCATION_AND_LISTING

		// The choice of branch depends only on whether the downloaded catalogue file exists; no
		// network check happens here.
		if (File.Exists(Application.persistentDataPath + "/Videos.JSON"))
        {
            string input = File.ReadAllText(Application.persistentDataPath + "/Videos.JSON");
            m_pszVanilaList     = VideoURLInfo.GetAllVideoInfoFromJson(input).m_videosInfo;

			// A VideoFetch value of 0 means the last run used the local fallback. The first run
			// that has the downloaded file deletes the cached "/Video" path and sets the flag to
			// 1, so that cleanup happens once per switch back.
			if(PlayerPrefs.GetInt("VideoFetch") == 0)
			{
				Debug.Log ("Populating using from online content...");

				if(File.Exists(Application.persistentDataPath + "/Video"))
				{
					File.Delete(Application.persistentDataPath + "/Video");
				}
				PlayerPrefs.SetInt("VideoFetch",1);
			}

			
        }
        else
        {
            Debug.Log("Could not connect to internet");
			Debug.Log("Using local data to generate video list...");
			// Bundled fallback catalogue. Setting the flag to 0 arms the one-time cleanup for the
			// next run that finds Videos.JSON.
			m_pszVanilaList = VideoURLInfo.GetAllVideoInfoFromLocal("Data/videos").m_videosInfo;


			PlayerPrefs.SetInt("VideoFetch",0);
        }
        #endregion

		m_fNextCategoryLocation 	= 0;
		m_fCurrentCategoryX         = 0;
		m_fSlideSpeed		        = 5000;
        m_fVerticalScrollSpeed      = 0.04f;

		m_ptrVideoCollection        = new VideoDataCollection();

        //Check data for first time user
		if (!File.Exists(Application.persistentDataPath +"/VideoData.JSON"))
        {
            // First run: every catalogue entry gets a saved record that is not a favourite and is
            // unlocked. The records are written out so later runs take the reconciliation path.
            for (int i = 0; i < m_pszVanilaList.Count; i++)
            {
                VideoData data = new VideoData();
                data.m_sVideoId = m_pszVanilaList[i].m_sVideoID;
                data.m_bFavourite = false;
                data.m_bUnlocked = true;

                m_ptrVideoCollection.m_pszVideoData.Add(data);
            }

			m_ptrVideoCollection.SaveToFile(Application.persistentDataPath + "/VideoData.JSON");
        }
        //sync saved data with the current list
        else
        {
            m_ptrVideoCollection.LoadFromFile(Application.persistentDataPath + "/VideoData.JSON");

            // Reconciliation runs when the counts differ or a catalogue id has no saved entry, so a
            // catalogue that swaps one id for another is reconciled too.
            if (m_ptrVideoCollection.m_pszVideoData.Count != m_pszVanilaList.Count || m_pszVanilaList.Exists(info => !m_ptrVideoCollection.m_pszVideoData.Exists(data => data.m_sVideoId == info.m_sVideoID)))
            {
                Debug.Log("Server list count : " + m_pszVanilaList.Count);
                Debug.Log("Client list count : " + m_ptrVideoCollection.m_pszVideoData.Count);

                // Example: catalogue ids {a,b,c} against saved ids {a,b,d}. Except gives c to add
                // and d to remove, and the file is rewritten with a, b and c.
                List<string> serverIds = new List<string>();
                List<string> clientIds = new List<string>();

                foreach (VideoInfo info in m_pszVanilaList)
                {
                    serverIds.Add(info.m_sVideoID);
                }

                foreach (VideoData data in m_ptrVideoCollection.m_pszVideoData)
                {
                    clientIds.Add(data.m_sVideoId);
                }

                var addResult = serverIds.Except(clientIds);
                foreach (var id in addResult)
                {
                    Debug.Log("New video found with id : " + id);
                    VideoData data = new VideoData();
                    data.m_sVideoId = id;
                    data.m_bFavourite = false;
                    data.m_bUnlocked = true;

                    m_ptrVideoCollection.m_pszVideoData.Add(data);
                }

                var removeResult = clientIds.Except(serverIds);
                foreach (var id in removeResult)
                {
                    Debug.Log("Removing video with id : " + id);
                    // Only the first saved record with the id is removed, and only when one is
                    // found (index not -1).
                    int index = m_ptrVideoCollection.m_pszVideoData.FindIndex(pIndex => pIndex.m_sVideoId == id);

                    if (index >= 0)
                    {
                        m_ptrVideoCollection.m_pszVideoData.RemoveAt(index);
                    }
                }

                m_ptrVideoCollection.SaveToFile(Application.persistentDataPath +"/VideoData.JSON");
            }
        }

		// These children must exist under this object, because reading .gameObject from a
		// Transform that was not found throws.
		m_ptrHeaderMask    = transform.FindChild("ScrollRect/Content/Header/Mask").gameObject;
		m_ptrFirstVideoSet = transform.FindChild("ScrollRect/Content/VideoSet_1/Mask").gameObject;
		m_ptrContent	   = transform.FindChild("ScrollRect/Content").gameObject;
		
		// context lookup
		if (!PersistantInfo.g_bLoadCharacterVideo)
        {
            // get the category name from hardocded order list
			foreach (var categoryType in VideoURLInfo.CategoryOrder)
            {
                // Any category whose name contains "Character Bio" gets no page. Favorites is
                // appended after the loop, so it is always the last page. With no favourites it
                // still gets a header and title but no items.
                if (categoryType.Contains("Character Bio"))
                {
                    continue;
                }

                LoadCategory(categoryType);
            }

            // loop though all with fav tag, for isolation

			LoadCategory(this.FilterFavourites(), "Favorites");
        }
        else
        {
			// The flag is cleared here, so the next load of this screen shows the full category
			// view again.
			PersistantInfo.g_bLoadCharacterVideo = false;
			this.m_bIsSinglePage = true;

			// load character videos
			switch(PersistantInfo.g_ptrCharacterData.m_sCharacteThumbnail)
			{
            // Each known thumbnail key maps to a fixed slice of the catalogue: entries 0–4, 5–9,
            // 10–14, 15–19 and 20–24. Any other key gets entries 25 and 26. GetRange needs the
            // catalogue to be at least that long.
            case "Apple":
				LoadCategory (m_pszVanilaList.GetRange (0, 5), "Apple White");
				break;
            case "Raven":
				LoadCategory (m_pszVanilaList.GetRange (5, 5), "Raven Queen");
				break;
            case "Briar":
                LoadCategory(m_pszVanilaList.GetRange(10, 5), "Briar Beauty");
				break;
            case "Cedar":
                LoadCategory(m_pszVanilaList.GetRange(15, 5), "Cedar Wood");
				break;
            case "Maddie":
                LoadCategory(m_pszVanilaList.GetRange(20, 5), "Madeline Hatter");
				break;
				
			default:
                LoadCategory(m_pszVanilaList.GetRange(25, 2), "-Default-");
				break;
			}
        }

		// These three registrations are paired with the removals in OnDestroy, so the handlers
		// stop once this object is gone.
		EventHandler.AddListener(EEventID.EVENT_VIDEO_FAVOURITED,   AddToFavourite);
		EventHandler.AddListener(EEventID.EVENT_VIDEO_UNFAVOURITED, RemoveFromFavourite);
		EventHandler.AddListener(EEventID.EVENT_VIDEO_PURCHASE_CLICK, HandlePurchase);


		// Sizes the scroll area to match the canvas size.
		transform.FindChild("ScrollRect").GetComponent<RectTransform>().sizeDelta = 
			GameObject.Find("Canvas").GetComponent<RectTransform>().sizeDelta;

    }

	public void ShowSwipeTutorial()
	{
		// Invoke refers to the closing method by its name as a string, so renaming
		// CloseSwipeTutorial would leave the tutorial visible.
		m_SwipeTutorial.SetActive(true);
		Invoke("CloseSwipeTutorial",4.5f);
	}

	void CloseSwipeTutorial()
	{
		m_SwipeTutorial.SetActive(false);
	}

	#region PUBLIC_HELPERS
	public List<VideoInfo> FilterFeatured()
	{
		// Returns every catalogue entry whose category is exactly this fixed string, in catalogue
		// order.
		List<VideoInfo> FilteredList = m_pszVanilaList.FindAll( pInfo => pInfo.m_sCategories == "Spring Unsprung");

		return FilteredList;
	}
	#endregion

 	public void HandleExit()
	{
		// The back control is looked up under the root at "Bar/Logo".
		BacktoHub BackWorker = transform.root.FindChild("Bar/Logo").GetComponent<BacktoHub>();
		// A single-character page returns to the screen it came from. The full browser returns to
		// the hub.
		if(this.m_bIsSinglePage)
		{
			BackWorker.BackToPrevious ();
		}
		else
		{
			BackWorker.BackToHub ();
		}
		
	}

	void OnDestroy()
	{
		EventHandler.RemoveListener(EEventID.EVENT_VIDEO_FAVOURITED, AddToFavourite);
		EventHandler.RemoveListener(EEventID.EVENT_VIDEO_PURCHASE_CLICK, HandlePurchase);
		EventHandler.RemoveListener(EEventID.EVENT_VIDEO_UNFAVOURITED, RemoveFromFavourite);
	}


	public void OnApplicationPause(bool pause)
	{
		if(!pause)
		{
			//Check again for Internet Connection
			Debug.Log("Checking Connectivity...");
			// Runs again when the app resumes. ConnectionState is assigned only in Start, so this
			// result does not change how later items load.
			Helper.CheckConnectivity();
		}
	}

	void Update()
	{

		if(!m_bIsSinglePage)
		{		
			// Positions are in viewport coordinates, 0 to 1 across the screen, so the swipe
			// threshold does not depend on screen resolution.
			if(Input.GetMouseButtonDown(0))
			{
			    m_DragStartPos  = Camera.main.ScreenToViewportPoint(Input.mousePosition);
				
			}
			if(Input.GetMouseButtonUp(0))
			{
			    m_DragEndPos    = Camera.main.ScreenToViewportPoint(Input.mousePosition);
			    // A positive delta means the pointer moved left. The delta stays set until a slide
			    // consumes it.
			    m_fxDeltaPos    = m_DragStartPos.x - m_DragEndPos.x;
				
			}
			
			// 0.2 is a fifth of the screen width. A delta recorded while ScrollLock is set is
			// kept, and it triggers a slide once the lock is released.
			if(Mathf.Abs(m_fxDeltaPos) >= 0.2f && !ScrollLock) // for some reason it was exiting v small movements on the ipad
			{
					// Dragging leftwards brings in the next category; dragging rightwards brings
					// in the previous one.
					if(m_DragStartPos.x > m_DragEndPos.x)
				    {
				        MoveToNext();
				        m_fxDeltaPos    = 0.0f;
				    }
				    else if(m_DragStartPos.x < m_DragEndPos.x)
				    {
				        MoveToPrevious();
				        m_fxDeltaPos    = 0.0f;
				    }
			}
		}
		// Forces a garbage collection every 120 frames, which is about every two seconds at 60
		// fps.
		if(Time.frameCount%120 == 0)
		{
			GC.Collect();
		}
			
		// Escape does nothing if the tutorial handled it, a popup is showing, an exit popup
		// exists, or the level loaded less than 2.5 seconds ago. Otherwise it closes an open charm
		// panel first, and exits only when no charm panel is open.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(TutorialManager.g_EscHandled)
			{
				return;
			}

			if(GeneralPopup.InDisplay)
			{
				return;
			}
			
			if(transform.root.FindChild("ExitPopUp(Clone)")!=null)
			{
				return;
			}

            if(Time.timeSinceLevelLoad <= 2.5f)
            {
                return;
            }
			
			if(CharmsUpdater.isOpen)
			{
				EventHandler.TriggerEvent(EEventID.EVENT_CLOSE_CHARM);
			}
			else
			{
				HandleExit ();
			}
		}
	}
	
	#region FILTERING

	/// <summary>
	/// Walks the saved records in their stored order and, for each favourite, looks up the matching
	/// catalogue entry. The result therefore follows saved-data order, not catalogue order.
	/// </summary>
	public List<VideoInfo> FilterFavourites() {
        List<VideoInfo> favourites = new List<VideoInfo>();

        for (int i = 0; i < m_ptrVideoCollection.m_pszVideoData.Count; i++)
        {
            if (m_ptrVideoCollection.m_pszVideoData[i].m_bFavourite)
            {
                VideoInfo data = m_pszVanilaList.Find(pData => pData.m_sVideoID == m_ptrVideoCollection.m_pszVideoData[i].m_sVideoId);
                favourites.Add(data);
            }
        }

        return favourites;
    }

    /// <summary>
    /// Collects the catalogue entries whose category equals the id exactly, keeps their catalogue
    /// order, and builds the page from them.
    /// </summary>
    private void LoadCategory(string CategoryID)
    {
        List<VideoInfo> filteredList = new List<VideoInfo>();

        foreach (VideoInfo info in m_pszVanilaList)
        {
            if (info.m_sCategories == CategoryID)
            {
                filteredList.Add(info);
            }
        }

        LoadCategory(filteredList, CategoryID);
    }
	#endregion

    /// <summary>
    /// Creates one item for each video index in [startIndex, lastIndex) under the given parent, in
    /// order.
    /// </summary>
    IEnumerator LoadCategoryCall(GameObject ptrNewCategoryHeader, List<VideoInfo> videoList, int startIndex, int lastIndex)
	{
		if(ConnectionState)
		{
			for (int i = startIndex; i < lastIndex; i++)
			{
				GameObject ptrNewVideoItem = Instantiate(cached_VideoItem) as GameObject;
				ptrNewVideoItem.transform.SetParent(ptrNewCategoryHeader.transform);
				ptrNewVideoItem.transform.localScale = Vector3.one;
				ptrNewVideoItem.GetComponent<VideoItem>().Initialize();
				ptrNewVideoItem.GetComponent<VideoItem>().VideoInfo = videoList[i];


				// Waits for each item to finish loading before creating the next one, so items in
				// a row appear one after another.
				yield return StartCoroutine(ptrNewVideoItem.GetComponent<VideoItem>().LoadVideoInfo());

				// FilterFavourites rebuilds the favourites list for every item, so newly created
				// items show the saved favourite state.
				if (FilterFavourites().Contains(videoList[i]))
				{
					ptrNewVideoItem.GetComponent<VideoItem>().Favourited = true;
				}
			}

		}
		else
		{
			// The offline path never yields, so it builds the whole range as soon as the coroutine
			// starts.
			for (int i = startIndex; i < lastIndex; i++)
			{
				GameObject ptrNewVideoItem = Instantiate(cached_VideoItem) as GameObject;
				ptrNewVideoItem.transform.SetParent(ptrNewCategoryHeader.transform);
				ptrNewVideoItem.transform.localScale = Vector3.one;
				ptrNewVideoItem.GetComponent<VideoItem>().Initialize();
				ptrNewVideoItem.GetComponent<VideoItem>().VideoInfo = videoList[i];
				ptrNewVideoItem.GetComponent<VideoItem>().OnFailedConnection();

				
				if (FilterFavourites().Contains(videoList[i]))
				{
					ptrNewVideoItem.GetComponent<VideoItem>().Favourited = true;
				}
			}
		}

	}



	void LoadCategory(List<VideoInfo> VideoList, string CategoryID)
	{
		// A category id that is already loaded is ignored, so a repeated call does not add a
		// second page.
		if (!m_pszCategoryList.Contains(CategoryID))
		{
			m_pszCategoryList.Add(CategoryID);
			
			// The count is recorded even when the list is empty.
			m_pszTotalVideosList.Add(VideoList.Count);


            #region CATEGORY_HEADER
			GameObject ptrNewCategoryHeader = Instantiate(cached_VideoHeaderCategory)as GameObject;
			ptrNewCategoryHeader.transform.SetParent(m_ptrHeaderMask.transform, false);
			// Every piece of this category is offset by its slot times 1583 on x. For example, the
			// third category's pieces start at x = 3166, off to the right of the view.
			ptrNewCategoryHeader.transform.localPosition = new Vector3((m_pszCategoryList.Count - 1) * 1583, 0, 0);
			ptrNewCategoryHeader.name = "Header_" + CategoryID;


			// title in the header
			GameObject ptrHeaderTitleMask = transform.FindChild("ScrollRect/Content/Header/CategoryTitle/Mask").gameObject;
			GameObject ptrNewHeaderTitle = Instantiate(this.cached_TitleText) as GameObject;
			ptrNewHeaderTitle.GetComponent<Text> ().text  = CategoryID.ToUpper();
			ptrNewHeaderTitle.transform.SetParent(ptrHeaderTitleMask.transform, false);
			ptrNewHeaderTitle.transform.localPosition = new Vector3((m_pszCategoryList.Count - 1) * 1583, 0, 0);
			ptrNewHeaderTitle.name = "Title_" + CategoryID;
			#endregion

			// A single page has nowhere to slide to, so the left and right arrows are hidden.
			if (m_bIsSinglePage)
			{
				m_ptrContent.transform.FindChild("Header/Left").gameObject.SetActive(false);
				m_ptrContent.transform.FindChild("Header/Right").gameObject.SetActive(false);
			}
            
            //Load Header Videos
            var limit = 3;
            // The limit clamps to the list size. With 2 videos, 3 > 1 gives a limit of 2 and
            // indices 0–1 are built. With 5 videos, 3 > 4 is false and indices 0–2 are built.
            if (limit > VideoList.Count - 1)
            {
                limit = VideoList.Count;
            }
			StartCoroutine(LoadCategoryCall(ptrNewCategoryHeader, VideoList, 0, limit));
            
			// Three or fewer videos fit in the header, so no set rows are built.
			if (VideoList.Count <= 3)
			{
				return;
			}

			#region FIRST_SET_CATEGORY
			// Catalogue indices 3 to 11 go into this category's part of the fixed first set row.
			GameObject ptrNewVideoSetCategory = Instantiate(cached_VideoSetCategory) as GameObject;
			ptrNewVideoSetCategory.transform.SetParent(m_ptrFirstVideoSet.transform, false);
			ptrNewVideoSetCategory.transform.localPosition = new Vector3((m_pszCategoryList.Count - 1) * 1583, 0, 0);
			ptrNewVideoSetCategory.name = "Set_" + CategoryID;

            limit = 12;
            if (limit > VideoList.Count - 1)
            {
                limit = VideoList.Count;
            }
			StartCoroutine(LoadCategoryCall(ptrNewVideoSetCategory, VideoList, 3, limit));

			if(VideoList.Count <= 12)
			{
				return;
			}
			#endregion
			
			if (VideoList.Count > 12)
			{
				// Videos from index 12 onward fill extra rows of nine. With 30 videos, rows start
				// at 12 and 21 and hold indices 12–20 and 21–29.
				m_iVideoIndex = 12;
				
				for (int iSetCount = 0; iSetCount < RequiredVideoSetCount(VideoList.Count); iSetCount++)
				{
					GameObject ptrNewVideoSet;
					// Set rows are shared by all categories. If an earlier category already
					// created row iSetCount, this category adds its own "Set_" child to that row
					// instead of creating a new one.
					if (m_pszVideoSets.Count - 1 >= iSetCount)
					{
						ptrNewVideoSet = m_pszVideoSets[iSetCount];
					}
					else
					{
						ptrNewVideoSet = Instantiate(cached_VideoSet) as GameObject;
						ptrNewVideoSet.transform.SetParent(m_ptrContent.transform, false);
						// The set row's mask is offset 18.2 units up inside the row.
						ptrNewVideoSet.transform.FindChild("Mask").localPosition = new Vector3(0, 18.2f, 0);
						m_pszVideoSets.Add(ptrNewVideoSet);
					}
					
					GameObject ptrNewVideoSetCategoryInSet = Instantiate(cached_VideoSetCategory) as GameObject;
					ptrNewVideoSetCategoryInSet.transform.SetParent(ptrNewVideoSet.transform.FindChild("Mask"), false);
					ptrNewVideoSetCategoryInSet.transform.localPosition = new Vector3((m_pszCategoryList.Count - 1) * 1583, 0, 0);
					ptrNewVideoSetCategoryInSet.name = "Set_" + CategoryID;


                    // Same clamping as above. With 25 videos, the row starting at 21 gets 30 > 24,
                    // so the limit becomes 25 and indices 21–24 are built.
                    limit = m_iVideoIndex + 9;
                    if (limit > VideoList.Count - 1)
                    {
                        limit = VideoList.Count;
                    }
					StartCoroutine(LoadCategoryCall(ptrNewVideoSetCategoryInSet, VideoList, m_iVideoIndex, limit));
					m_iVideoIndex += 9;
				}

			}
		}
	}

	/// <summary>
	/// The tap sound plays even when a slide is already running and the request is ignored.
	/// </summary>
	public void MoveToPrevious()
	{
		SoundManager.Instance.PlayClip("Sound/SFX/Tap_4");

		if(!m_bIsMoving)
		{
		    // we will slide right

            
		    int iToCategory = m_iCurrentCategory - 1;
		    // Wraps around. With three categories and index 0 in view, going back targets index 2.
		    if (iToCategory < 0)
		    {
		        iToCategory = m_pszCategoryList.Count - 1;
		    }
		    string ToCategory = m_pszCategoryList[iToCategory];
			
		    // StartCoroutine runs the slide up to its first yield straight away. m_bIsMoving is
		    // then set before any other input can be handled.
		    StartCoroutine(SlideRight(m_pszCategoryList[m_iCurrentCategory], ToCategory));
			
		    m_bIsMoving = true;



            #region analytics

			// Each accepted category change sends the same analytics event to two services.
			NewUpsightPlugin.FireNewUpsiteEvent("UserCount_Changed_Category", "Videos");
			MyTreasureDataPlugin.FireTreasureDataEvent("UserCount_Changed_Category", "Videos");

            #endregion
		}
	}
	
	public void MoveToNext()
	{
		SoundManager.Instance.PlayClip("Sound/SFX/Tap_4");

		if(!m_bIsMoving)
		{
		    // sliding left
		    int iToCategory = m_iCurrentCategory + 1;
		    // Wraps around. With three categories and index 2 in view, going forward targets index
		    // 0.
		    if (iToCategory > m_pszCategoryList.Count - 1)
		    {
		        iToCategory = 0;
		    }
		    string ToCategory = m_pszCategoryList[iToCategory];
			
		    StartCoroutine(SlideLeft(m_pszCategoryList[m_iCurrentCategory], ToCategory));
			
		    m_bIsMoving = true;


            #region analytics

			NewUpsightPlugin.FireNewUpsiteEvent("UserCount_Changed_Category", "Videos");
			MyTreasureDataPlugin.FireTreasureDataEvent("UserCount_Changed_Category", "Videos");
	    
            #endregion
		}
	}


    /// <summary>
    /// Slides the current category's pieces out to the left while the target category's pieces come
    /// in from the right. All pieces of each category move together.
    /// </summary>
    IEnumerator SlideLeft(string FromID, string ToID)
	{

	    List<GameObject> fromList = new List<GameObject>();
	    List<GameObject> toList = new List<GameObject>();

	    // Every category has a title and a header, so these two lookups must succeed. The title is
	    // always fromList[0] and toList[0], and it sets the pace for the whole group.
	    fromList.Add(m_ptrContent.transform.FindChild("Header/CategoryTitle/Mask/Title_" + FromID).gameObject);
	    toList.Add(m_ptrContent.transform.FindChild("Header/CategoryTitle/Mask/Title_" + ToID).gameObject);

	    fromList.Add(m_ptrContent.transform.FindChild("Header/Mask/Header_" + FromID).gameObject);
	    toList.Add(m_ptrContent.transform.FindChild("Header/Mask/Header_" + ToID).gameObject);

	    // The first set row has a piece for a category only if it has more than three videos, so
	    // missing pieces are skipped.
	    Transform ptrFromTemp = m_ptrContent.transform.FindChild("VideoSet_1/Mask/Set_" + FromID);
	    if (ptrFromTemp)
	    {
	        fromList.Add(ptrFromTemp.gameObject);
	    }
	    Transform ptrToTemp = m_ptrContent.transform.FindChild("VideoSet_1/Mask/Set_" + ToID);
	    if (ptrToTemp)
	    {
	        toList.Add(ptrToTemp.gameObject);
	    }

        // Content children from index 2 onward are treated as the extra set rows. Child 0 is the
        // header and child 1 is the first set row.
        for (int i = 2; i < m_ptrContent.transform.childCount; i++)
        {
            if (m_ptrContent.transform.GetChild(i) != null)
            {
                GameObject ptrSetTemp = m_ptrContent.transform.GetChild(i).gameObject;

                Transform ptrFromSetTransform = ptrSetTemp.transform.FindChild("Mask/Set_" + FromID);
                Transform ptrToSetTransform = ptrSetTemp.transform.FindChild("Mask/Set_" + ToID);
                if (ptrFromSetTransform != null)
				{
					fromList.Add(ptrFromSetTransform.gameObject);
				}
                if (ptrToSetTransform != null)
				{
					toList.Add(ptrToSetTransform.gameObject);
				}
            }
        }

        // The incoming pieces are placed just off the right edge, whatever slot offset they were
        // built with.
        foreach (GameObject pszTemp in toList)
        {
            pszTemp.transform.localPosition = new Vector3(1587, 0, 0);
        }

        yield return null;

        bool loop = true;

        while (loop)
        {
            // Each frame both groups move by m_fSlideSpeed × deltaTime. At 5000 units/s and 60 fps
            // that is about 83 units per frame, so covering 1587 units takes roughly 19 frames.
            float fFromMovement = fromList[0].transform.localPosition.x;
            
            fFromMovement -= m_fSlideSpeed * Time.deltaTime;
                
            // If the next step would go past -1587, the loop takes the else branch, which snaps
            // both groups exactly into place and ends the motion.
            if (fFromMovement >= -1587)
            {
                foreach (GameObject pszTemp in fromList)
                {
                    pszTemp.transform.localPosition = new Vector3(fFromMovement, 0, 0);
                }



                float fToMovement = toList[0].transform.localPosition.x;
                fToMovement -= m_fSlideSpeed * Time.deltaTime;

                foreach (GameObject pszTemp in toList)
                {
                    pszTemp.transform.localPosition = new Vector3(fToMovement, 0, 0);
                }

            }
            else
            {

                foreach (GameObject pszTemp in fromList)
                {
					pszTemp.transform.localPosition = new Vector3(-1587, 0, 0);
                }
                foreach (GameObject pszTemp in toList)
                {
                    pszTemp.transform.localPosition = new Vector3(0, 0, 0);
                }

                loop = false;
            }
            yield return null;
        }
	    // The index moves forward only after the motion ends, wrapping from the last category back
	    // to 0.
	    m_iCurrentCategory++;
        if (m_iCurrentCategory > m_pszCategoryList.Count - 1)
	    {
            m_iCurrentCategory = 0;
	    }

		// A new slide stays blocked for one more frame after the pieces settle.
		yield return null;
		m_bIsMoving = false;
        yield return null;
	}

	/// <summary>
	/// The mirror of SlideLeft: the target starts at -1587, both groups move right, and the
	/// outgoing pieces finish at +1587.
	/// </summary>
	IEnumerator SlideRight(string FromID, string ToID)
	{
	    List<GameObject> fromList = new List<GameObject>();
	    List<GameObject> toList = new List<GameObject>();


		fromList.Add(m_ptrContent.transform.FindChild("Header/CategoryTitle/Mask/Title_" + FromID).gameObject);
		toList.Add(m_ptrContent.transform.FindChild("Header/CategoryTitle/Mask/Title_" + ToID).gameObject);

		fromList.Add(m_ptrContent.transform.FindChild("Header/Mask/Header_" + FromID).gameObject);
		toList.Add(m_ptrContent.transform.FindChild("Header/Mask/Header_" + ToID).gameObject);

        Transform ptrFromTemp = m_ptrContent.transform.FindChild("VideoSet_1/Mask/Set_" + FromID);
		if (ptrFromTemp)
		{
			fromList.Add(ptrFromTemp.gameObject);
		}
        Transform ptrToTemp = m_ptrContent.transform.FindChild("VideoSet_1/Mask/Set_" + ToID);
		if (ptrToTemp)
		{
			toList.Add(ptrToTemp.gameObject);
		}

		for (int i = 2; i < m_ptrContent.transform.childCount; i++)
		{
			if (m_ptrContent.transform.GetChild(i) != null)
			{
				GameObject ptrSetTemp = m_ptrContent.transform.GetChild(i).gameObject;
				
				Transform ptrFromSetTransform = ptrSetTemp.transform.FindChild("Mask/Set_" + FromID);
				Transform ptrToSetTransform = ptrSetTemp.transform.FindChild("Mask/Set_" + ToID);
				if (ptrFromSetTransform != null)
				{
					fromList.Add(ptrFromSetTransform.gameObject);
				}
				if (ptrToSetTransform != null)
				{
					toList.Add(ptrToSetTransform.gameObject);
				}
			}
		}




        foreach (GameObject pszTemp in toList)
        {
			pszTemp.transform.localPosition = new Vector3(-1587, 0, 0);
        }

		yield return null;

        bool loop = true;

        while (loop)
        {

			float fFromMovement = fromList[0].transform.localPosition.x;
            
            fFromMovement += m_fSlideSpeed * Time.deltaTime;

            // The motion ends once the next step would go past +1587; the else branch then snaps
            // both groups to their final positions.
            if (fFromMovement <= 1587)
            {
                foreach (GameObject pszTemp in fromList)
                {
                    pszTemp.transform.localPosition = new Vector3(fFromMovement, 0, 0);
                }

                float fToMovement = toList[0].transform.localPosition.x;
            
                fToMovement += m_fSlideSpeed * Time.deltaTime;

                foreach (GameObject pszTemp in toList)
                {
                    pszTemp.transform.localPosition = new Vector3(fToMovement, 0, 0);
                }

            }
            else
            {
                foreach(GameObject pszTemp in fromList)
                {
                    pszTemp.transform.localPosition = new Vector3(1587, 0, 0);
                }

                
                foreach (GameObject pszTemp in toList)
                {
                    pszTemp.transform.localPosition = new Vector3(0, 0, 0);
                }

                loop = false;

            }

            yield return null;
        }
	    
	    // The index moves back only after the motion ends, wrapping from 0 to the last category.
	    m_iCurrentCategory--;
	    if (m_iCurrentCategory < 0)
	    {
            m_iCurrentCategory = m_pszCategoryList.Count - 1;
	    }

		yield return null;
	    m_bIsMoving = false;
        yield return null;

	}

	#region FAVOURITE_PURCHASE

	/// <summary>
	/// The event data has to be the video id as a string. Nothing happens if the video is already a
	/// favourite, so repeated events never add it twice. The saved file is rewritten right away.
	/// </summary>
	public void AddToFavourite(object data) {
        string id = (string)data;

		int index = m_ptrVideoCollection.m_pszVideoData.FindIndex(pData => pData.m_sVideoId == id);

		if(!m_ptrVideoCollection.m_pszVideoData[index].m_bFavourite)
		{
			m_ptrVideoCollection.m_pszVideoData[index].m_bFavourite = true;
			m_ptrVideoCollection.SaveToFile(Application.persistentDataPath +"/VideoData.JSON");
			
			VideoInfo info =  m_pszVanilaList.Find(pData => pData.m_sVideoID == id);


			// A single-character view has no Favorites page, so only the saved flag changes there.
			if(!m_bIsSinglePage)
				AddVideoToCategory(info, "Favorites");
		}
	}
    /// <param name="data">Should be video id string</param>
    public void RemoveFromFavourite(object data)
    {
        // Mirrors AddToFavourite. It acts only if the video is currently a favourite, saves the
        // flag at once, and removes the visible item only in the full view.
        string id = (string)data;

        int index = m_ptrVideoCollection.m_pszVideoData.FindIndex(pData => pData.m_sVideoId == id);

        if (m_ptrVideoCollection.m_pszVideoData[index].m_bFavourite)
        {
            m_ptrVideoCollection.m_pszVideoData[index].m_bFavourite = false;
			m_ptrVideoCollection.SaveToFile(Application.persistentDataPath +"/VideoData.JSON");
            
			VideoInfo info =  m_pszVanilaList.Find(pData => pData.m_sVideoID == id);

			if(!m_bIsSinglePage)
				RemoveVideoFromCategory(info, "Favorites");
        }
    }

	/// <summary>
	/// Looks at the content child at index start. If that row has a non-empty set for the category,
	/// its first item becomes the starting point of the shift below; otherwise nothing happens.
	/// </summary>
	private void RemoveFromSets(string category, int start, bool ConnectWithHeader)
	{
		
		if (start < m_ptrContent.transform.childCount)
			if (m_ptrContent.transform.GetChild(start).FindChild("Mask/Set_" + category) != null)                   // check if parent exist
	    		if (m_ptrContent.transform.GetChild(start).FindChild("Mask/Set_" + category).childCount > 0)    // check if its  a set to begin with
	    		{
	        		VideoInfo Temp = m_ptrContent.transform.GetChild(start).FindChild("Mask/Set_" + category).GetChild(0).GetComponent<VideoItem>().VideoInfo;
	        		if (Temp != null)
				RemoveFromSets(
					Temp, 
					category, 
					start,
					ConnectWithHeader
				);
		    	}
	}

	/// <summary>
	/// Shifts the category's items back by one row starting at child index start. In the start row,
	/// the matching item either moves into the header (ConnectWithHeader) or is destroyed. In each
	/// later row, the first item moves to the end of the row before it. Temp follows the first item
	/// of the next row, so each row gives up exactly one item.
	/// </summary>
	private void RemoveFromSets(VideoInfo info, string CategoryiD,  int start, bool ConnectWithHeader)
	{
	    VideoInfo Temp = info;
		for (int i = start; i < m_ptrContent.transform.childCount; i++)
		{

			string TitleID = "Set_" + CategoryiD;

			//get the set
			GameObject set = m_ptrContent.transform.GetChild(i).FindChild("Mask").gameObject;
			if (set != null && set.transform.FindChild(TitleID) != null)
			{
				//get the Video



				for (int j = 0; j < set.transform.FindChild(TitleID).childCount; j++)
				{
					// Items are compared with the VideoInfo reference held in Temp.
					if (set.transform.FindChild(TitleID).GetChild(j).GetComponent<VideoItem>().VideoInfo == Temp)
					{
                        //Update
                        if (i == start)
                        {
							if(ConnectWithHeader)
								set.transform.FindChild(TitleID).GetChild(j).SetParent(m_ptrHeaderMask.transform.FindChild("Header_" + CategoryiD), false);
							else
								Destroy (set.transform.FindChild(TitleID).GetChild(j).gameObject);

							
                            // Before moving on, the first item of the next row (if there is one)
                            // is noted as the next to shift. This keeps the rows packed after a
                            // removal.
                            if (i < m_ptrContent.transform.childCount - 1
                                && m_ptrContent.transform.GetChild(i+1).FindChild("Mask").FindChild(TitleID) != null
                                && m_ptrContent.transform.GetChild(i+1).FindChild("Mask/" + TitleID).childCount > 0)
                            {
                                Temp = m_ptrContent.transform.GetChild(i + 1).FindChild("Mask/" + TitleID).GetChild(0).GetComponent<VideoItem>().VideoInfo;
                            }
                        }
                        else
                        {
                            Transform transformTemp = m_ptrContent.transform.GetChild(i).FindChild("Mask/" + TitleID).GetChild(0);
                            
                            // SetParent appends the item as the last child of the previous row, so
                            // the order within a category is kept.
                            transformTemp.SetParent(m_ptrContent.transform.GetChild(i - 1).FindChild("Mask/" + TitleID), false);
                            
                            if (i < m_ptrContent.transform.childCount - 1
                                && m_ptrContent.transform.GetChild(i+1).FindChild("Mask").FindChild(TitleID) != null
                                && m_ptrContent.transform.GetChild(i+1).FindChild("Mask/" + TitleID).childCount > 0)
                            {
                                Temp = m_ptrContent.transform.GetChild(i + 1).FindChild("Mask/" + TitleID).GetChild(0).GetComponent<VideoItem>().VideoInfo;
                            }
                        }
                    }
				}
			}
		}
	}

	/// <summary>
	/// Finds the content child that holds the video. HolderSet is that child's index, and
	/// HolderVideo is its position in the header when it is there. The item is then removed and the
	/// category's later items move back to fill the gap.
	/// </summary>
	private void RemoveVideoFromCategory(VideoInfo info, string CategoryiD)
	{

		// -1 means the video was not found, and in that case nothing is changed.
		int HolderSet = -1;
		int HolderVideo = -1;

	    string HeaderTitle = "Header_" + CategoryiD;
	    int ChildCount = m_ptrContent.transform.childCount;
		for(int i = 0; i < ChildCount; i++)
		{
			//Search in header
			if (m_ptrContent.transform.GetChild(i).gameObject.name == "Header")
			{

				for (int j = 0; j < m_ptrHeaderMask.transform.FindChild(HeaderTitle).childCount; j++)
				{
					// found
					if (m_ptrHeaderMask.transform.FindChild(HeaderTitle).GetChild(j).GetComponent<VideoItem>().VideoInfo == info)
					{
						HolderSet = i; // remember the set index
                        HolderVideo = j;
						break;
					}
				}
			}
			else
			{

	            string TitleID = "Set_" + CategoryiD;

	            //get the set
	            GameObject set = m_ptrContent.transform.GetChild(i).FindChild("Mask").gameObject;
            
	            // then get Video  in the set
	            for (int j = 0; j < set.transform.FindChild(TitleID).childCount; j++)
	            {
	                if (set.transform.FindChild(TitleID).GetChild(j).GetComponent<VideoItem>().VideoInfo == info)
	                {
	                    HolderSet = i;
	                    break;
	                }
	            }
			}

	       // The search stops at the first row that contains the video.
	       if ( HolderSet >= 0)
	            break;

			
		}



        // it is in the header
        if (HolderSet == 0)
		{
            //destory it
            Destroy(m_ptrHeaderMask.transform.FindChild(HeaderTitle).GetChild(HolderVideo).gameObject);


			//migrate the rest of the sets in the category
			RemoveFromSets(
				CategoryiD, 
				1,
				true
			);
        }
        else if (HolderSet > 0)
		{
			// Found in a set row: removal and shifting start at that row, and the header is left
			// alone.
			RemoveFromSets(
				info,
				CategoryiD,
				HolderSet, 
			    false
			);
        }
		


	}



	/// <summary>
	/// Fills the category in order: the header takes up to 3 items, the first set row up to 9, then
	/// each later row up to 9. The video is added at the first position with space, as an unlocked
	/// favourite.
	/// </summary>
	private void AddVideoToCategory(VideoInfo info, string CategoryID)
	{
		GameObject ptrHeader = m_ptrHeaderMask.transform.FindChild("Header_" + CategoryID).gameObject;
		// Fewer than three items in the header means the new item goes there.
		if (ptrHeader.transform.childCount < 3)
		{
			GameObject ptrNewVideoItem = Instantiate(cached_VideoItem) as GameObject;
			ptrNewVideoItem.transform.SetParent(ptrHeader.transform);
			ptrNewVideoItem.transform.localScale = Vector3.one;
			ptrNewVideoItem.GetComponent<VideoItem>().Initialize();
			ptrNewVideoItem.GetComponent<VideoItem>().VideoInfo = info;
			StartCoroutine(ptrNewVideoItem.GetComponent<VideoItem>().LoadVideoInfo());
			ptrNewVideoItem.GetComponent<VideoItem>().Favourited = true;
			ptrNewVideoItem.GetComponent<VideoItem>().Locked = false;
		}
		else
		{
			// The first set row has no piece for this category yet, so one is created at the
			// category's slot offset and holds the new item.
			Transform ptrAvailableCategory = m_ptrFirstVideoSet.transform.FindChild("Set_" + CategoryID);
			if (ptrAvailableCategory == null)
			{
				GameObject ptrNewVideoSetCategory = Instantiate(cached_VideoSetCategory) as GameObject;
				ptrNewVideoSetCategory.transform.SetParent(m_ptrFirstVideoSet.transform, false);
				ptrNewVideoSetCategory.transform.localPosition = new Vector3((m_pszCategoryList.Count - 1) * 1583, 0, 0);
				ptrNewVideoSetCategory.name = "Set_" + CategoryID;
				
				GameObject ptrNewVideoItem = Instantiate(cached_VideoItem) as GameObject;
				ptrNewVideoItem.transform.SetParent(ptrNewVideoSetCategory.transform);
				ptrNewVideoItem.transform.localScale = Vector3.one;
				ptrNewVideoItem.GetComponent<VideoItem>().Initialize();
				ptrNewVideoItem.GetComponent<VideoItem>().VideoInfo = info;
				StartCoroutine(ptrNewVideoItem.GetComponent<VideoItem>().LoadVideoInfo());
				ptrNewVideoItem.GetComponent<VideoItem>().Favourited = true;
				ptrNewVideoItem.GetComponent<VideoItem>().Locked = false;

			}
			else
			{
				if (ptrAvailableCategory.transform.childCount < 9)
				{
					GameObject ptrNewVideoItem = Instantiate(cached_VideoItem) as GameObject;
					ptrNewVideoItem.transform.SetParent(ptrAvailableCategory.transform);
					ptrNewVideoItem.transform.localScale = Vector3.one;
					ptrNewVideoItem.GetComponent<VideoItem>().Initialize();
					ptrNewVideoItem.GetComponent<VideoItem>().VideoInfo = info;
					StartCoroutine(ptrNewVideoItem.GetComponent<VideoItem>().LoadVideoInfo());
					ptrNewVideoItem.GetComponent<VideoItem>().Favourited = true;
					ptrNewVideoItem.GetComponent<VideoItem>().Locked = false;
				}
				else
				{
					// Walks the extra rows from child 2 onward. The first row whose set has space
					// takes the item. A row that has no set for this category gets a new one,
					// which takes the item.
					for (int i = 2; i < m_ptrContent.transform.childCount; i++)
					{
						Transform set = m_ptrContent.transform.GetChild(i).FindChild("Mask/Set_" + CategoryID);
						GameObject ptrSetCategory = null;
						if (set != null)
						{
							ptrSetCategory = set.gameObject;
							if (ptrSetCategory.transform.childCount < 9)
							{
								GameObject ptrNewVideoItem = Instantiate(cached_VideoItem) as GameObject;
								ptrNewVideoItem.transform.SetParent(ptrSetCategory.transform);
								ptrNewVideoItem.transform.localScale = Vector3.one;
								ptrNewVideoItem.GetComponent<VideoItem>().Initialize();
								ptrNewVideoItem.GetComponent<VideoItem>().VideoInfo = info;
								StartCoroutine(ptrNewVideoItem.GetComponent<VideoItem>().LoadVideoInfo());
								ptrNewVideoItem.GetComponent<VideoItem>().Favourited = true;
								ptrNewVideoItem.GetComponent<VideoItem>().Locked = false;
								return;// break
							}

						}
						else
						{
							ptrSetCategory = m_ptrContent.transform.GetChild(i).FindChild("Mask").gameObject;
							
							GameObject ptrNewVideoSetCategory = Instantiate(cached_VideoSetCategory) as GameObject;
							ptrNewVideoSetCategory.transform.SetParent(ptrSetCategory.transform, false);
							ptrNewVideoSetCategory.transform.localPosition = new Vector3((m_pszCategoryList.Count - 1) * 1583, 0, 0);
							ptrNewVideoSetCategory.name = "Set_" + CategoryID;
							
							GameObject ptrNewVideoItem = Instantiate(cached_VideoItem) as GameObject;
							ptrNewVideoItem.transform.SetParent(ptrNewVideoSetCategory.transform);
							ptrNewVideoItem.transform.localScale = Vector3.one;
							ptrNewVideoItem.GetComponent<VideoItem>().Initialize();
							ptrNewVideoItem.GetComponent<VideoItem>().VideoInfo = info;
							StartCoroutine(ptrNewVideoItem.GetComponent<VideoItem>().LoadVideoInfo());
							ptrNewVideoItem.GetComponent<VideoItem>().Favourited = true;
							ptrNewVideoItem.GetComponent<VideoItem>().Locked = false;
							return;
						}
					}

					{
					// Every existing row is full, so a new shared set row is added at the end of
					// the content and this category's set in it takes the item.
					GameObject ptrNewSet = Instantiate(cached_VideoSet) as GameObject;
					ptrNewSet.transform.SetParent(m_ptrContent.transform, false);
					ptrNewSet.transform.FindChild("Mask").localPosition = new Vector3(0, 18.2f, 0);
					
						GameObject ptrNewVideoSetCategory = Instantiate(cached_VideoSetCategory) as GameObject;
					ptrNewVideoSetCategory.transform.SetParent(ptrNewSet.transform.FindChild("Mask"), false);
					ptrNewVideoSetCategory.transform.localPosition = new Vector3((m_pszCategoryList.Count - 1) * 1583, 0, 0);
					ptrNewVideoSetCategory.name = "Set_" + CategoryID;
					
					GameObject ptrNewVideoItem = Instantiate(cached_VideoItem) as GameObject;
					ptrNewVideoItem.transform.SetParent(ptrNewVideoSetCategory.transform);
					ptrNewVideoItem.transform.localScale = Vector3.one;
					ptrNewVideoItem.GetComponent<VideoItem>().Initialize();
					ptrNewVideoItem.GetComponent<VideoItem>().VideoInfo = info;
					StartCoroutine(ptrNewVideoItem.GetComponent<VideoItem>().LoadVideoInfo());
					ptrNewVideoItem.GetComponent<VideoItem>().Favourited = true;
					ptrNewVideoItem.GetComponent<VideoItem>().Locked = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Registered for the purchase-click event in Start.
	/// </summary>
	public void HandlePurchase(object data)
	{
	}
	
	#endregion

	#region HELPER_FUNCTIONS
	/// <summary>
	/// Counts the set rows of nine needed after the 12 videos that fit in the header and the first
	/// set row. 30 videos give ceil(18/9) = 2. 13 give ceil(1/9) = 1. 12 give 0, and anything below
	/// 12 returns 0 early.
	/// </summary>
	private int RequiredVideoSetCount(int listCount)
	{
		if (listCount < 12)
		{
			return 0;
		}
		
		int uiCount = listCount - 12;
		uiCount = Mathf.CeilToInt((uiCount / 9f));
		
		return uiCount;
	}

	/// <summary>
	/// Reverses the caller's list in place, then returns the distinct category names in the
	/// reversed order. For example, [A,B,A,C] becomes [C,A,B].
	/// </summary>
	private List<string> GetAllCategories(List<VideoInfo> input)
	{
		List<string> Temp = new List<string>();

		input.Reverse();

		foreach (VideoInfo info in input)
		{
			if (!Temp.Contains(info.m_sCategories))
			{
				Temp.Add(info.m_sCategories);
			}
		}

		return Temp;

	}
	

	//Caching resources
	void CacheAllPrefabs()
	{
		// The prefabs are loaded once from Resources and then instantiated for every header,
		// title, item and set.
		cached_VideoHeaderCategory 	= Resources.Load<GameObject>("Prefabs/WatchVideos_New/New/VideoHeaderCategory");
		
		cached_TitleText		 	= Resources.Load<GameObject>("Prefabs/WatchVideos_New/New/TitleText");

		cached_VideoItem		 	= Resources.Load<GameObject>("Prefabs/WatchVideos_New/VidoeItem");

		cached_VideoSetCategory	 	=  Resources.Load<GameObject>("Prefabs/WatchVideos_New/New/VideoSetCategory");

		cached_VideoSet		 		=  Resources.Load<GameObject>("Prefabs/WatchVideos_New/New/VideoSet");
	}
	#endregion
}
