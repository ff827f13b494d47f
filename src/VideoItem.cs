/*
 * Drives one video tile: thumbnail, title, lock overlay, favourite toggle and what a tap does.
 * Initialize caches the child components and shows a placeholder. The thumbnail download starts
 * only when an internet-check callback reports a connection, and a successful download is what
 * makes the tile playable. Tiles react to the event hub: a purchase unlocks the matching tile, and
 * an unfavourite clears the mark on tiles with that video ID.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class VideoItem : MonoBehaviour {

	private VideoInfo m_ptrVideoInfo;
	private Image m_ptrThumbNail;
	private Text m_ptrTitleText;
	private Image m_ptrLockImage;
	private Image m_ptrFavImage;
	private Button m_ptrFavButton;
	private AudioSource SoundSource;
	private string m_sURL;
	private bool m_bIsLocked;
	private bool m_bIsFavourite;
	private GameObject m_ptrMainPanel;
	static GameObject m_ptrNoNetDialogue;
	Texture2D TextureFromWeb;
	Sprite cachedThumbNail;

	/// <summary>
	/// Shared by all tiles. OnClick sets it true before playing and this class never clears it, so
	/// later taps skip playback while it stays true.
	/// </summary>
	public static bool m_bTimeLeft ;
	public bool mbLoaded;

	public bool Locked
	{
		get
		{
			return m_bIsLocked;
		}
		// Initialize runs lazily here because the lock may be set before it has run. The stored
		// flag and the overlay's visibility always match.
		set
		{
			if(m_ptrLockImage == null)
			{
				Initialize ();
			}
			if(value)
			{
				m_ptrLockImage.enabled = true;
				m_bIsLocked = true;
			}
			else
			{
				m_ptrLockImage.enabled = false;
				m_bIsLocked = false;
			}
		}
	}

	public bool Favourited
	{
		get
		{
			return m_bIsFavourite;
		}
		// Only the sprite changes here; raising hub events is left to OnClickFav.
		set
		{
			m_bIsFavourite = value;
			if(m_bIsFavourite)
			{
				m_ptrFavImage.sprite = Resources.Load<Sprite>("SpritesArt/WatchVidoesNew/avatar_0008_Layer-7");
			}
			else
			{
				m_ptrFavImage.sprite = Resources.Load<Sprite>("SpritesArt/WatchVidoesNew/avatar_0007_Layer-8");
			}
		}
	}

	public VideoInfo VideoInfo
	{
		get{ return m_ptrVideoInfo; }
		set{ m_ptrVideoInfo = value; }
	}

	public void OnFailedConnection()
	{
		m_ptrThumbNail.sprite = Resources.Load<Sprite>("SpritesArt/WatchVidoesNew/NoVids");
		m_ptrTitleText.text = string.Empty;
		m_ptrFavButton.interactable = false;
	}
	/// <summary>
	/// Must run before Favourited, OnFailedConnection or the internet check touch the cached
	/// components. Calling it again calls AddListener again and resets the thumbnail, title and
	/// favourite state.
	/// </summary>
	public void Initialize()
	{
		m_ptrThumbNail = transform.FindChild("ThumbNail").GetComponent<Image>();
		m_ptrFavImage = transform.FindChild("Favourite").GetComponent<Image>();
		m_ptrTitleText = transform.FindChild("Title").gameObject.GetComponent<Text>();
		m_ptrLockImage = transform.FindChild("LockImage").GetComponent<Image>();
		m_ptrFavButton = transform.FindChild("Favourite").GetComponent<Button>();

		// Listening for events
		EventHandler.AddListener (EEventID.EVENT_VIDEO_PURCHASE_SUCCESS, new Callback (OnPurchaseSuccess));
		EventHandler.AddListener (EEventID.EVENT_VIDEO_UNFAVOURITED, new Callback (OnUnFavourite));

		mbLoaded = false;
		// Load placeholder thumbnail
		cachedThumbNail = Resources.Load<Sprite>("SpritesArt/WatchVidoesNew/Default");
		m_ptrThumbNail.sprite = cachedThumbNail;		
		m_ptrTitleText.text = "Loading...";
		Favourited = false;
	}

	void OnDestroy()
	{
		// Unregistering events
		EventHandler.RemoveListener (EEventID.EVENT_VIDEO_PURCHASE_SUCCESS, new Callback (OnPurchaseSuccess));
		EventHandler.RemoveListener (EEventID.EVENT_VIDEO_UNFAVOURITED, new Callback (OnUnFavourite));

		// Release thumbnail: the sprite made from the downloaded texture, then the texture
		if (TextureFromWeb != null && cachedThumbNail != null && cachedThumbNail.texture == TextureFromWeb)
			Destroy(cachedThumbNail);
		Destroy(TextureFromWeb);
		TextureFromWeb = null;
		m_ptrThumbNail.sprite = null;
	}

	void OnEnable()
	{
		Helper.OnInternetCheck += HandleOnInternetCheck;
	}

	void HandleOnInternetCheck (bool connected)
	{
		if(!connected)
		{
			OnFailedConnection();
		}else
		{
			// mbLoaded prevents a second download when connectivity is reported again. The cached
			// sprite and title are reapplied either way, undoing OnFailedConnection.
			if(!mbLoaded)
			{
				StartCoroutine ("LoadVideoInfo");
			}
			m_ptrThumbNail.sprite = cachedThumbNail;
			m_ptrTitleText.text = TrimTitle (m_ptrVideoInfo.m_sTitle);
			m_ptrFavButton.interactable = true;
		}
	}

	void OnDisable()
	{
		Helper.OnInternetCheck -= HandleOnInternetCheck;
	}

	public IEnumerator LoadVideoInfo()
	{
		WWW web = new WWW("http://videohub.example" + m_ptrVideoInfo.m_sThumbnailUrl); 
		
		
		while (!web.isDone && web != null)
		{
			yield return web;
		}
		if (string.IsNullOrEmpty(web.error))
		{
			TextureFromWeb = web.texture;
			// Only images 320 or 225 wide are used, cropped to the lower-left 225 × 125 region.
			// Other sizes show the placeholder but still mark the tile loaded.
			if(TextureFromWeb.width  == 320 || TextureFromWeb.width == 225)
			{
				cachedThumbNail = Sprite.Create(TextureFromWeb,new Rect(0,0,225,125),new Vector2(0,0));
				m_ptrThumbNail.sprite = cachedThumbNail;
			}
			else
			{
				Debug.Log("http://videohub.example" + m_ptrVideoInfo.m_sThumbnailUrl);
				m_ptrThumbNail.sprite = Resources.Load<Sprite>("SpritesArt/WatchVidoesNew/Default");
			}
			// m_sURL becomes non-null only here, and PlayVideo checks it, so a tile plays only
			// after a download without error.
			m_sURL = m_ptrVideoInfo.m_sVideoID;
			m_ptrTitleText.text = TrimTitle (m_ptrVideoInfo.m_sTitle);
			mbLoaded = true;
		}
		yield return null;
		web.Dispose ();
		web = null;
	}
	
	public void SetMainPanel(GameObject obj)
	{
		m_ptrMainPanel = obj;
	}
	
	public void OnClick()
	{
		// Plays the tap sound
		SoundSource = SoundManager.Instance.PlayClip ("Sound/Tap", 1.0f, false);

		// Without a recorded connection, the tap shows the localized no-internet popup, locks
		// category scrolling and logs analytics events.
		if(m_ptrVideoInfo != null)
		{
			if(Helper.gBLastConnectionState == true)
			{
				if(m_bTimeLeft == false)
				{
					transform.root.FindChild("Bar/Logo").GetComponent<Button>().enabled = false;
					m_bTimeLeft = true;

					MyUpsightPlugin.FireUpsightEvent("video_started", Constant.UPSIGHTUSER,"videos","video_"+ m_ptrVideoInfo.m_iID, 0);

					Dictionary<string, object> dict = new Dictionary<string, object>(); 
					dict["Video_Title"] = m_ptrVideoInfo.m_sTitle; 
					dict["Oyala_ID"] = m_ptrVideoInfo.m_sVideoID;
					NewUpsightPlugin.FireNewUpsiteEvent("Video_Watched", "Videos", dict);

					MyTreasureDataPlugin.FireTreasureDataEvent("Video_started", "Videos", m_ptrVideoInfo.m_sTitle.ToLower(), m_ptrVideoInfo.m_sVideoID.ToString());

					GameObject.Find("Loader").GetComponent<LoaderScript>().SaveVideo(m_ptrVideoInfo);

					PlayVideo();
				}
			}
			else
			{
				Transform panel = GameObject.Find("Canvas").transform;
				GameObject temp = Instantiate(Resources.Load("Prefabs/GeneralPopUp")) as GameObject;
				temp.transform.SetParent(panel, false);
				temp.transform.localPosition = Vector3.zero;
				
				transform.root.FindChild("PanelMain/Category").GetComponent<CategoryHandler>().ScrollLock = true;

				temp.GetComponent<GeneralPopup>().ShowOkay(LocalizationManager.Instance.GetText("internet_connection"), null);

				NewUpsightPlugin.FireNewUpsiteEvent("UserCount_NoWifi", "Videos", null); 
				MyTreasureDataPlugin.FireTreasureDataEvent("UserCount_NoWifi", "Videos"); 
			}
		}
	}
	
	public void OnClickPurchase()
	{
		if (m_bIsLocked)
		{
			EventHandler.TriggerEvent(EEventID.EVENT_VIDEO_PURCHASE_CLICK, m_ptrVideoInfo);
		}
	}

	public void OnPurchaseSuccess (object data)
	{
		// data is expected to be the purchased video's ID string.
		if ((string)data == m_ptrVideoInfo.m_sVideoID)
		{
			Initialize ();
			Locked = false;
		}
	}

	public void OnUnFavourite (object data)
	{
		if (m_ptrVideoInfo != null) {
			if ((string)data == m_ptrVideoInfo.m_sVideoID) {
				Favourited = false;
			}
		}
	}

	public void OnClickFav()
	{
		if(m_bIsLocked)
		{
			return;
		}
		// Plays the tap sound
		SoundSource = SoundManager.Instance.PlayClip ("Sound/Tap", 1.0f, false);

		m_bIsFavourite = (m_bIsFavourite == false);
		Favourited = m_bIsFavourite;
		if (m_bIsFavourite == true)
		{
			EventHandler.TriggerEvent (EEventID.EVENT_VIDEO_FAVOURITED, m_ptrVideoInfo.m_sVideoID);
		}
		else
		{
				// The listener is detached during the broadcast so this tile's own OnUnFavourite
				// is not called by the event it raises, then it is reattached.
				EventHandler.RemoveListener (EEventID.EVENT_VIDEO_UNFAVOURITED, new Callback (OnUnFavourite));
				EventHandler.TriggerEvent (EEventID.EVENT_VIDEO_UNFAVOURITED, m_ptrVideoInfo.m_sVideoID);
				EventHandler.AddListener (EEventID.EVENT_VIDEO_UNFAVOURITED, new Callback (OnUnFavourite));
		}
	}
	
	void PlayVideo()
	{
		
		if(m_sURL != null)
		{
			Debug.Log(m_ptrVideoInfo.m_sVideoID.ToString());
			UnityYoutubeBinding.PlayOOyalaVideo(m_ptrVideoInfo.m_sVideoID);
		}
	}
	private string TrimTitle(string title)
	{
		return title;
	}
}
