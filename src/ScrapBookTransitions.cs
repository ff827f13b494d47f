using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ScrapBookTransitions : MonoBehaviour {
	private Transform TradingCard;											// Make a reference for the Trading Card Front so that it can be utilized down the line
	public Transform TradingCardPreview;									// Public transform meant to make a reference for the Card Preview
	private Transform CardFront;											// It will display the front of a Trading card
	private Transform CardBackBg;											// A Background the rotates during the backflip
	private Transform CardBack;												// It will display the back of a Trading card

	private float FlipFactor;												// For how much should the card flip 
	private bool isRotating;												// Is the card rotating
	private bool isFrontCardShown;											// Is the front card showing
	private bool isClosedWhenFlipped;										// Was the card closed when it was flipped;
	public static bool isTransitionHappening;								//Is opening/closing Transition happening
		
	private Vector3 originalPosition;										// Saved original position of the trading card
	private Vector3 originalRotation;										// Saved original rotation of the trading card
	
	private Transform AboutMePaper;											// Reference to the About Me Paper
	public Transform AboutMePreview;										// Public Reference to the About Me Preview
	private Sprite AboutmeBigPaper;											// Sprite of About me paper
	private Sprite AboutMeSmallPaper;										// Sprite of the small aboutMe Portrait paper;
	private Transform AboutMeParticles;										// Particle effect for about me content

    private Transform PhotoButton;											// Utilizing this transform to enable/set interactable depending on the state
	public Transform PhotoGallery;											// Making public reference to the Photo Gallery

    private Transform Logo;                                                 // Utilizing this transform to enable/set interactable depending on the state


    public Transform MainBook;                                              // For access to the charms button

    private Transform MovieTicket;                                          // For ref to the Movie Ticket/Video Button

    public static NewBiosData CurrentCharacterData;                         // Data abotu the current character showing
	private DownloadManager downloader;
	private AudioSource SoundSource;                                        //For all types of click sounds
	void Start () {
		FlipFactor = 150f;																// Setting this to 150
		isRotating = false;																// Setting this to false as nothing has rotated right awya
		isFrontCardShown = true;														// Setting it to true as we have not started showing the Back card yet
		isClosedWhenFlipped = false;													// At the beginning of the run it has not yet been closed

		// OnEnable runs before Start in Unity, so TradingCard is already found here. The pose
		// saved here is the one CardCloseAnimation returns the card to.
		originalPosition = TradingCard.localPosition;									// Lets save the original position of the card
		originalRotation = TradingCard.eulerAngles;										// Lets save the original Rotation of the card

		AboutmeBigPaper = Resources.Load<Sprite> ("SpritesArt/Yearbook/About me_paper.1");	// Loading the big main paper
		AboutMeSmallPaper = Resources.Load<Sprite> ("SpritesArt/Yearbook/AboutMeBlank");	// Loading the small main paper
		AboutMeParticles = AboutMePreview.FindChild ("Scroll/Content/Effects");				// Utilizing these particles for about me effect

		List<VideoInfo> VideosInfo;
		// A Videos.JSON file in persistent data takes priority over the bundled "Data/videos"
		// resource.
		if (System.IO.File.Exists(Application.persistentDataPath + "/Videos.JSON"))
		{
			string jsonInfo = System.IO.File.ReadAllText(Application.persistentDataPath + "/Videos.JSON");
			VideosInfo = VideoURLInfo.GetAllVideoInfoFromJson (jsonInfo).m_videosInfo;
		}
		else
		{
			VideosInfo = VideoURLInfo.GetAllVideoInfoFromLocal("Data/videos").m_videosInfo;		
		}

		if(PersistantInfo.dictBiosVideos == null)
			PersistantInfo.dictBiosVideos = new Dictionary<string, VideoInfo>();
		
		// The map is rebuilt on every Start, so entries from an earlier load do not remain.
		PersistantInfo.dictBiosVideos.Clear();
		// Only videos whose categories contain "Character Bio" are kept, keyed by character ID.
		// Dictionary.Add throws if two such videos share a character ID, so there should be one
		// bio video per character.
		foreach (VideoInfo v in VideosInfo.FindAll(pData=>pData.m_sCategories.Contains("Character Bio"))) 
		{
			PersistantInfo.dictBiosVideos.Add(v.m_sCharacterID, v);
		}
		VideosInfo.Clear ();
	}
	void OnEnable()
	{
		// The "Loader" object is looked up by name each time the screen is enabled.
		downloader = GameObject.Find ("Loader").GetComponent<DownloadManager>();	// Getting download manager component;
		TradingCard = transform.FindChild ("TradingCard_Front");						// Lets find the TradingCard in the scene
		PhotoButton = transform.FindChild ("Photos");									// Lets find the PhotoButton
		Logo = transform.FindChild ("Logo");											// Lets find the Logo button 
		AboutMePaper = transform.FindChild ("AboutMe");									// Transform for About me paper
		CardFront = TradingCardPreview.FindChild ("Card/Card_front");					// Find the Card Front in the Card Preview Content
		CardBackBg = TradingCardPreview.FindChild ("Card/Card_back_bg");			// Find the Card Back BG in the Card Preview Content
		CardBack = TradingCardPreview.FindChild ("Card/Card_back_fg");					// Find the Card Back icon in the Card Preview Content
		MovieTicket = transform.FindChild("Movie");										// Find the Movie Ticket Card Preview Content

		// Buttons are turned back on whenever the screen is enabled, because an animation may have
		// been cut off while they were disabled.
		HandleOtherButtons (true);
		LoadScrapBookContent ();														// Whenever ScrapBook activated call on this function
	}
	public void OnApplicationPause(bool pause)
	{
		// Connectivity is checked again only when the app resumes, not when it pauses.
		if (!pause)
		{
			Helper.CheckConnectivity ();
		}
	}
	public void LoadScrapBookContent()
	{
		TradingCard.GetComponent<Image>().sprite = Resources.Load<Sprite>("SpritesArt/Yearbook/Cards/"+CurrentCharacterData.CharacterID+"_F");				// Load up the Correct front image
		CardFront.GetComponent<Image>().sprite = Resources.Load<Sprite>("SpritesArt/Yearbook/Cards/"+CurrentCharacterData.CharacterID+"_F");				// Load up the Correct front image
		CardBack.FindChild("Banner").GetComponent<Image>().sprite = Resources.Load<Sprite>("SpritesArt/Yearbook/Cards/CharacterCard/"+CurrentCharacterData.CharacterID+"_banner");	// Load up corresponding bannner

		TradingCard.FindChild("Name").GetComponent<Text>().text = CurrentCharacterData.CharacterName;					// Load up correct char name
		TradingCard.FindChild("Description").GetComponent<Text>().text = CurrentCharacterData.Legacy;					// Load up character with correct legacy

		CardFront.FindChild("Name").GetComponent<Text>().text = CurrentCharacterData.CharacterName;						// Load up the front cards char name
		CardFront.FindChild("Description").GetComponent<Text>().text = CurrentCharacterData.Legacy;						// Load up the front cards char legacy
		
		CardBack.FindChild("Name").GetComponent<Text>().text = CurrentCharacterData.CharacterName;						// Load up the back cards char name
		CardBack.FindChild("Banner/BannerText").GetComponent<Text>().text = CurrentCharacterData.Banner;				// Load up the back cards banner text
		CardBack.FindChild("Birthday").GetComponent<Text>().text = CurrentCharacterData.Birthday;						// Load up the back cards Birthday
		CardBack.FindChild("Sign").GetComponent<Text>().text = CurrentCharacterData.StarSign;							// Load up the back cards StarSign
		CardBack.FindChild("Personality").GetComponent<Text>().text = CurrentCharacterData.PowerfulQualities;			// Load up the back cards Powerful Trait
		CardBack.FindChild("Food").GetComponent<Text>().text = CurrentCharacterData.FavoriteFood;						// Load up the back cards Favorite Food
		CardBack.FindChild("Quote").GetComponent<Text>().text = CurrentCharacterData.Quote;								// Load up the back cards Charcter Quote
		
		AboutMePreview.FindChild ("Scroll/Content/Line0/Name").GetComponent<Text> ().text = CurrentCharacterData.CharacterName;									// Load up Character Name
		AboutMePreview.FindChild ("Scroll/Content/Line0/Description").GetComponent<Text> ().text = CurrentCharacterData.Legacy;									// Load up Character Legacy
		AboutMePreview.FindChild ("Scroll/Content/Line1/ParentsStory_txt").GetComponent<Text> ().text = CurrentCharacterData.ParentsStory;									// Load up parents story
		AboutMePreview.FindChild ("Scroll/Content/Line1/RoomMate_txt").GetComponent<Text> ().text = CurrentCharacterData.Roommate;									// Load up roomate
		AboutMePreview.FindChild ("Scroll/Content/Line2/HeartDesire_txt").GetComponent<Text> ().text = CurrentCharacterData.SecretDesire;									// Load up Secret Desire
		AboutMePreview.FindChild ("Scroll/Content/Line3/MagicTouch_txt").GetComponent<Text> ().text = CurrentCharacterData.MagicTouch;									// Load up magic Touch
		AboutMePreview.FindChild ("Scroll/Content/Line4/RomanceStatus_txt").GetComponent<Text> ().text = CurrentCharacterData.StorybookRomance;									// Load up Storybook romance
		AboutMePreview.FindChild ("Scroll/Content/Line5/CurseMoments_txt").GetComponent<Text> ().text = CurrentCharacterData.CursesMoment;									// Load up Curse moments
		AboutMePreview.FindChild ("Scroll/Content/Line6/FavSubject_txt").GetComponent<Text> ().text = CurrentCharacterData.FavoriteSubject;									// Load up Fav subject
		AboutMePreview.FindChild ("Scroll/Content/Line7/LeastFavSubject_txt").GetComponent<Text> ().text = CurrentCharacterData.LeastFavoriteSubject;							// Load up least fav subject
		AboutMePreview.FindChild ("Scroll/Content/Line8/BestFriend_txt").GetComponent<Text> ().text = CurrentCharacterData.BestFriends;										// Load up best Friends

		// The gallery is filled only while Grid-Left is empty. Re-enabling the screen therefore
		// does not add duplicate photos.
		if (PhotoGallery.FindChild ("Grid-Left").childCount == 0) 
		{																											// Only populate the gallery scroll once
			for (int i = 0; i < CurrentCharacterData.Photos.Count; i++) 
			{																										// for each photo attached;
				GameObject Photo = Instantiate (Resources.Load ("BiosPhoto")) as GameObject;						// Create the object from prefab
				// The name is the character ID followed by the index, then given an L_ or R_
				// prefix below.
				Photo.name = CurrentCharacterData.CharacterID+i;													// Name it something meaningful
				// Indices 0 to 3 go to the left grid and the rest go to the right. For example, 6
				// photos give 4 on the left and 2 on the right.
				if (i < 4) 
				{																									// if its one of the first 4
					Photo.transform.SetParent (PhotoGallery.FindChild ("Grid-Left"), false);						// Put it in grid left
					Photo.name = "L_"+Photo.name;																	//Add L_ to the name for clarity
				} 
				else 
				{																									// if its one of the last 4
					Photo.transform.SetParent (PhotoGallery.FindChild ("Grid-Right"), false);						// Put it in grid right
					Photo.name = "R_"+Photo.name;																	//Add R_ to the name for clarity
				}
				Photo.GetComponent<PhotoInfo> ().Data = CurrentCharacterData.Photos [i];							// Assign the photo info to the prefab component
			}
		}
	}
	public void CardFrontDownloadComplete(string path,string fileName)
	{
		// The path and fileName arguments are not used. The image is always read from the fixed
		// per-character file name in persistent data.
		StartCoroutine("LoadCardFront");
	}
	IEnumerator LoadCardFront()
	{
		string imagePath = "file:///"+Application.persistentDataPath+"/"+CurrentCharacterData.CharacterID+"_CardFront.png";
		WWW webImage = new WWW (imagePath);
		if (imagePath != null)
		{
			while (!webImage.isDone)
			{
				yield return webImage;
			}
			Texture2D TextureFromWeb = webImage.texture;
			// A pivot of (0,0) is the bottom-left corner, and the sprite covers the whole texture.
			Sprite cachedThumbNail = Sprite.Create(TextureFromWeb , new Rect(0, 0, TextureFromWeb.width, TextureFromWeb.height), new Vector2(0, 0));
			TradingCard.GetComponent<Image>().sprite = cachedThumbNail;
			CardFront.GetComponent<Image>().sprite = cachedThumbNail;
			yield return null;
		}
	}
	public void CardBannerDownloadComplete(string path,string fileName)
	{
		// This mirrors CardFrontDownloadComplete, but it reads the "_CardBanner.png" file instead.
		StartCoroutine("LoadCardBanner");
	}
	IEnumerator LoadCardBanner()
	{
		string imagePath = "file:///"+Application.persistentDataPath+"/"+CurrentCharacterData.CharacterID+"_CardBanner.png";
		WWW webImage = new WWW (imagePath);
		if (imagePath != null)
		{
			while (!webImage.isDone)
			{
				yield return webImage;
			}
			Texture2D TextureFromWeb = webImage.texture;
			Sprite cachedThumbNail = Sprite.Create(TextureFromWeb , new Rect(0, 0, TextureFromWeb.width, TextureFromWeb.height), new Vector2(0, 0));
			CardBack.FindChild("Banner").GetComponent<Image>().sprite = cachedThumbNail;
			yield return null;
		}
	}

	public void ShowCardPreview()
	{							// This function is called when someone clicks on the Card
		Dictionary <string,object> UpSightDictionary = new Dictionary<string, object>();
		// The character name is lowercased so analytics values match whatever the case of the
		// data.
		UpSightDictionary ["Character"] = CurrentCharacterData.CharacterName.ToLower ();
		UpSightDictionary ["Feature"] = "trading_card";
		NewUpsightPlugin.FireNewUpsiteEvent ("Feature_Open", "Who's_Who", "Scrap_Book",UpSightDictionary);
		MyTreasureDataPlugin.FireTreasureDataEvent ("Feature_Open", "Scrap_Book", "trading_card",CurrentCharacterData.CharacterName.ToLower ());
		SoundSource = SoundManager.Instance.PlayClip("Sound/Tap",1f,false);
		// In UI the last sibling is drawn on top, so the card stays above the other scrapbook
		// items while it grows.
		TradingCard.SetAsLastSibling ();											// Utilizing transitions the card has to be on top of everything else
		StartCoroutine ("CardOpenP1");												// Start the Animation to show the CardPreview
		// Other buttons are disabled until CardCloseAnimation turns them back on.
		HandleOtherButtons (false);
	}

	public void HandleOtherButtons(bool state)
	{			// Toggle other clickable buttons basedon state
		AboutMePaper.GetComponent<Button> ().enabled = state;
		PhotoButton.GetComponent<Button> ().enabled = state;
		Logo.GetComponent<Button> ().enabled = state;
		TradingCard.GetComponent<Button> ().enabled = state;
		MainBook.GetComponent<StateManager> ().HandleCharmsButton (state);
		MovieTicket.GetComponent<Button> ().enabled = state;
	}
	
	public void FlipCard()
	{													// Will contain the coroutine for flipping the card back and forth
		// isRotating blocks a second flip until the current two-stage flip has finished. Each
		// stage takes 0.5s, so a full flip is about 1s.
		if(!isRotating)
		{																	// If the card is not currently rotating
			isRotating = true;												// Mark the card as rotating
			// A forward flip turns the front to 90° edge-on, then turns the back from its current
			// angle to 0°. The reverse flip does the same steps in the opposite order.
			if(isFrontCardShown)
			{																// If the front card was being shown before the movement
				SoundSource = SoundManager.Instance.PlayClip("Sound/Tap",1f,false);
				StartCoroutine("FcardForwardRotation");						// Start the F to B card Rotation
			}
			else
			{																// If the back card was being shown before the movement
				SoundSource = SoundManager.Instance.PlayClip("Sound/Tap",1f,false);
				StartCoroutine("BcardReverseRotation");						// Start the B to F card Rotation
			}
		}
	}
	public void CloseCardPreview()
	{												// Will be called wehn the user clicks to close the card Preview
		// The tap sound plays even when the close is ignored because of rotation.
		SoundSource = SoundManager.Instance.PlayClip("Sound/Tap",1f,false);
		if(!isRotating)
		{																	// Prevent the user for clicking it in the middle of rotation
			// The preview can only close from the front side. A close from the back flips the card
			// first.
			if(isFrontCardShown)
			{																// Only if the front card is being shown
				// The small card is shown before the preview is hidden, so no frame is left with
				// neither visible.
				TradingCard.gameObject.SetActive(true);						// I enable this dude cause otherwise user can se behind the card.
				TradingCardPreview.gameObject.SetActive(false);				// Disable the whole prefab so that it doesnt get in the way of user clicks
				StartCoroutine("CardCloseAnimation");						// Start the close card preview coroutine with the exit animation
			}
			else
			{																// If the card was flipped
				// FcardReverseRotation reads this flag after flipping back and calls this method
				// again, now with the front shown. CardCloseAnimation clears the flag.
				isClosedWhenFlipped = true;									// it was closed in the backside
				isRotating = true;											// Mark the card as rotating, as FlipCard does
				StartCoroutine ("BcardReverseRotation");					// Flip it back to Front side first
			}
		}
	}

	public void OnClickMoveTicket()
	{                                                   // Fires event when the user clicks on the movie Ticket

		SoundManager.Instance.PlayClip("Sound/Tap",1f,false);
		// With no connection, a popup is shown on the Canvas and nothing else happens. No video is
		// played and no event is sent.
		if (!Helper.CheckConnectivity ())
		{
			Transform parentTransform = GameObject.Find("Canvas").transform;
			GameObject popupInstance = Instantiate (Resources.Load ("Prefabs/GeneralPopUp")) as GameObject;
			popupInstance.transform.SetParent (parentTransform, false);
			popupInstance.transform.localPosition = new Vector3 (0, 0, 0);
			popupInstance.GetComponent<GeneralPopup> ().ShowOkay (LocalizationManager.Instance.GetText ("internet_connection"), null);
			return;
		}

		// If a character has no bio video entry, the click only plays the tap sound.
		if (PersistantInfo.dictBiosVideos.ContainsKey(CurrentCharacterData.CharacterID))
        {
			VideoInfo cInfo = PersistantInfo.dictBiosVideos[CurrentCharacterData.CharacterID];
            Debug.Log(cInfo.m_sVideoID);
			GameObject.Find ("Loader").GetComponent<LoaderScript> ().SaveVideo (cInfo);
            // Music is muted only if the "isMusicOn" preference equals 1.
            if(PlayerPrefs.GetInt("isMusicOn")== 1)
                SoundManager.Instance.MuteMusic();
            
            UnityYoutubeBinding.PlayOOyalaVideo(cInfo.m_sVideoID);
			Dictionary <string,object> UpSightDictionary = new Dictionary<string, object>();
			UpSightDictionary ["Character"] = CurrentCharacterData.CharacterName.ToLower ();
			UpSightDictionary ["Feature"] = "Bios_Video";
			NewUpsightPlugin.FireNewUpsiteEvent ("Feature_Open", "Who's_Who", "Scrap_Book",UpSightDictionary);
			MyTreasureDataPlugin.FireTreasureDataEvent ("Feature_Open", "Scrap_Book", "Bios_Video",CurrentCharacterData.CharacterName.ToLower ());
		}
	}

	/// <summary>
	/// Opens the videos on the current character's own page.
	/// </summary>
	public void OnClickCharacterVideos()
	{
		CharacterDataSet characters = new CharacterDataSet();
		characters.LoadFromFile(Application.persistentDataPath + "/CharacterData.JSON");
		PersistantInfo.g_ptrCharacterData = characters.m_pszCharacters.Find(pData => pData.m_sName == CurrentCharacterData.CharacterName);
		PersistantInfo.g_bLoadCharacterVideo = true;
		MySceneManager.Instance.LoadLevelAsynchrounously("WatchVideo");
	}

	/// <summary>
	/// This returns the card to the position and rotation saved in Start, and to unit scale, over
	/// 0.5s. Vector3.Lerp clamps t to 1, so the last frame lands exactly on the target even if time
	/// overshoots.
	/// </summary>
	IEnumerator CardCloseAnimation()
	{
		float time = 0;															// Default time is 0
		float totalTime = 0.5f;													// A little delay so that can display the close animation
		Vector3 startPos = TradingCard.localPosition;							// Save the current pos in a var
		Vector3 startRot = TradingCard.eulerAngles;								// Save the current rot in a var
		Vector3 startScale = TradingCard.localScale;							// Save the current scale in a var
		Vector3 posTemp = Vector3.one;											// For the part of the card traveling back to its original pos
		Vector3 rotTemp = Vector3.one;											// For the part of card rotating back to its original rot
		Vector3 scaleTemp = Vector3.one;										// For the part of card descaling back to its original rot
		
		while(time < totalTime)
		{																		// To make the time interpolation smother with a delay
			time+= Time.deltaTime;												// time is equal to sum of all frame times
			posTemp = Vector3.Lerp(startPos,originalPosition,time/totalTime);	// At any given moment the posTemp will be moving towards the originalPos position (interpolation)
			TradingCard.localPosition = posTemp;								// and we are stating that the card should be at any time (during said interpolation) posTemp 
			rotTemp = Vector3.Lerp(startRot,originalRotation,time/totalTime);	// At any given moment the rotTemp will be moving towards the originalPos Rotation (interpolation)
			TradingCard.eulerAngles = rotTemp;									// and we are stating that the card should be at any time (during said interpolation) rotTemp
			scaleTemp = Vector3.Lerp(startScale,Vector3.one,time/totalTime);	// At any given moment the scaleTemp will be moving towards the originalPos position (interpolation)
			TradingCard.localScale = scaleTemp;									// and we are stating that the card should be at any time (during said interpolation) posTemp 
			yield return true;													// Run this until the precalculated time is done
		}
		// The card goes back to the fixed sibling slot 3, undoing the SetAsLastSibling from
		// ShowCardPreview.
		TradingCard.SetSiblingIndex (3);
		// Buttons come back only after the card has fully returned, so a new action cannot start
		// mid-animation.
		HandleOtherButtons (true);
		isClosedWhenFlipped = false;
	}

	/// <summary>
	/// This is the opening stage: in 0.1s the card moves to (-640,-24,0) and scales to 1.1.
	/// CardOpenP2 then takes it to the centre at scale 1.5 over 0.5s.
	/// </summary>
	IEnumerator CardOpenP1()
	{																			// First Part of the Animation To Show the Preview
		// This static flag is readable from other classes. It stays true from the start of
		// CardOpenP1 until the end of CardOpenP2.
		isTransitionHappening = true;
		float time = 0;															// Default time is 0
		float totalTime = 0.1f;													// A little delay so that can see the card moving up by some amount or just to make the transition nicer
		Vector3 startPos = TradingCard.localPosition;							// Save the current pos in a var
		Vector3 startScale = TradingCard.localScale;							// Save the current scale in a var
		Vector3 posTemp = Vector3.one;											// For the part of the card traveling back to its original pos
		Vector3 scaleTemp = Vector3.one;										// For the part of card descaling back to its original rot
		while(time < totalTime)
		{																		// To make the time interpolation smother with a delay
			time+= Time.deltaTime;												// time is equal to sum of all frame times
			posTemp = Vector3.Lerp(startPos,new Vector3(-640,-24,0),time/totalTime);	/// Move the Card Up by some amount;
			TradingCard.localPosition = posTemp;								// and we are stating that the card should be at any time (during said interpolation) posTemp 
			scaleTemp = Vector3.Lerp(startScale,new Vector3(1.1f,1.1f,1.1f),time/totalTime);	// Increase the scale by some amount
			TradingCard.localScale = scaleTemp;									// and we are stating that the card should be at any time (during said interpolation) posTemp 
			yield return true;													// Run this until the precalculated time is done
		}
		StartCoroutine("CardOpenP2");													// Call the second part of the animation sequence
	}
		
	IEnumerator CardOpenP2()
	{																			// Second Part of the Animation To Show the Preview
		float time = 0;															// Default time is 0
		float totalTime = 0.5f;													// A little delay so that can display the close animation
		Vector3 startPos = TradingCard.localPosition;							// Save the current pos in a var
		Vector3 startRot = TradingCard.eulerAngles;								// Save the current rot in a var
		Vector3 startScale = TradingCard.localScale;							// Save the current scale in a var
		Vector3 posTemp = Vector3.one;											// For the part of the card traveling back to its original pos
		Vector3 rotTemp = Vector3.one;											// For the part of card rotating back to its original rot
		Vector3 scaleTemp = Vector3.one;										// For the part of card descaling back to its original rot
		
		while(time < totalTime)
		{																		// To make the time interpolation smother with a delay
			time+= Time.deltaTime;												// time is equal to sum of all frame times
			posTemp = Vector3.Lerp(startPos,Vector3.zero,time/totalTime);		// At any given moment the posTemp will be moving towards the originalPos position (interpolation)
			TradingCard.localPosition = posTemp;								// and we are stating that the card should be at any time (during said interpolation) posTemp 
			rotTemp = Vector3.Lerp(startRot,Vector3.zero,time/totalTime);		// At any given moment the rotTemp will be moving towards the originalPos Rotation (interpolation)
			TradingCard.eulerAngles = rotTemp;									// and we are stating that the card should be at any time (during said interpolation) rotTemp
			scaleTemp = Vector3.Lerp(startScale,new Vector3(1.5f,1.5f,1.5f),time/totalTime);	// At any given moment the scaleTemp will be moving towards the originalPos position (interpolation)
			TradingCard.localScale = scaleTemp;									// and we are stating that the card should be at any time (during said interpolation) posTemp 
			yield return true;													// Run this until the precalculated time is done
		}
		// The animated card is swapped for the interactive preview only after it has reached its
		// final pose.
		TradingCardPreview.gameObject.SetActive (true);							// Enable the card iself at the very end of the animation
		TradingCard.gameObject.SetActive (false);								// Disable the card iself at the very end of the animation
		isTransitionHappening = false;
	}
	
	/// <summary>
	/// The front card turns to 90°, edge-on, which hides it before the back is rotated in.
	/// </summary>
	IEnumerator FcardForwardRotation()
	{															// This will contain the forward rotation for the front card
		float time = 0;															// Default time is 0
		Vector3 StartRot = CardFront.eulerAngles;								// Save the initial rotation
		float totalTime = 0.5f;													// A little delay so that we can actually display the rotation
		Vector3 temp = Vector3.one;												// Will be used in interpolation;
		while(time < totalTime)
		{																		// To make the time interpolation smother with a delay
			time+= Time.deltaTime;												// time is equal to sum of all frame times
			temp = Vector3.Lerp(StartRot,new Vector3(0,90,0),time/totalTime);	// At any given moment the temp will be in between the initial rotation and 90 degree (interpolation)
			CardFront.eulerAngles = temp;										// and we are stating that the card should be at any time (during said interpolation) temp
			yield return true;													// Run this until the precalculated time is done
		}
		StartCoroutine ("BcardForwardRotation");						// Start Rotating the Back Card towards the forward direction
		
	}
	
	IEnumerator BcardForwardRotation()
	{															// This will contain the forward rotation for the back card (towards user);
		float time = 0;															// Default time is 0
		Vector3 StartRot = CardBackBg.eulerAngles;								// Save the initial rotation
		float totalTime = 0.5f;													// A little delay so that we can actually display the rotation
		Vector3 temp = Vector3.one;												// Will be used in interpolation;
		while(time < totalTime)
		{																		// To make the time interpolation smother with a delay
			time+= Time.deltaTime;												// time is equal to sum of all frame times
			temp = Vector3.Lerp(StartRot,new Vector3(0,0,0),time/totalTime);	// At any given moment the temp will be in between the 90 degree rotation and 0 degree (interpolation)
			CardBackBg.eulerAngles = temp;										// and we are stating that the card should be at any time (during said interpolation) temp
			CardBack.eulerAngles = temp;										// and we are stating that the card should be at any time (during said interpolation) temp
			yield return true;													// Run this until the precalculated time is done
		}
		// Both flags change only when the second stage ends, so FlipFactor and mid-flip clicks
		// cannot change which side counts as shown.
		isRotating = false;														// Reset the isRotating bool value so that user can click again
		isFrontCardShown = false;												// Front card should not be shown after this
	}
	
	/// <summary>
	/// The back turns to 90°, edge-on, before the front is rotated back.
	/// </summary>
	IEnumerator BcardReverseRotation()
	{															// This will contain the reverse rotation for the back card (away from user);
		float time = 0;															// Default time is 0
		Vector3 StartRot = CardBackBg.eulerAngles;								// Save the initial rotation
		float totalTime = 0.5f;													// A little delay so that we can actually display the rotation
		Vector3 temp = Vector3.one;												// Will be used in interpolation;
		while(time < totalTime)
		{																		// To make the time interpolation smother with a delay
			time+= Time.deltaTime;												// time is equal to sum of all frame times
			temp = Vector3.Lerp(StartRot,new Vector3(0,90,0),time/totalTime);	// At any given moment the temp will be in between the initial rotation and 90 degree (interpolation)
			CardBackBg.eulerAngles = temp;										// and we are stating that the card should be at any time (during said interpolation) temp
			CardBack.eulerAngles = temp;										// and we are stating that the card should be at any time (during said interpolation) temp
			yield return true;													// Run this until the precalculated time is done
		}
		StartCoroutine("FcardReverseRotation");									// Start Rotating the Front Card back towards the user
	}
	
	IEnumerator FcardReverseRotation()
	{														// This will contain the reverse rotation for the front card
		float time = 0;															// Default time is 0
		Vector3 StartRot = CardFront.eulerAngles;								// Save the initial rotation
		float totalTime = 0.5f;													// A little delay so that we can actually display the rotation
		while(time < totalTime)
		{																		// To make the time interpolation smother with a delay
			time+= Time.deltaTime;												// time is equal to sum of all frame times
			Vector3 temp = Vector3.Lerp(StartRot,new Vector3(0,0,0),time/totalTime);	// At any given moment the temp will be in between the initial rotation and 0 degree (interpolation)
			CardFront.eulerAngles = temp;										// and we are stating that the card should be at any time (during said interpolation) temp
			yield return true;													// Run this until the precalculated time is done
		}
		isRotating = false;														// Reset the isRotating bool value so that user can click again
		isFrontCardShown = true;												// True for the front card
		// A close that was requested while the back was shown is completed here, once the front
		// faces the user.
		if (isClosedWhenFlipped) 
		{																		// If it was closed when it was flipped, close the preview now
			CloseCardPreview ();												// After flipping back the Card;
		}
	}

	public void HandleAboutMePreview (bool start)
	{															// Exercising the states of the animating About me Preview
		SoundSource = SoundManager.Instance.PlayClip("Sound/Tap",1f,false);
		if (start) 
		{															// Call Open Animation
			Dictionary <string,object> UpSightDictionary = new Dictionary<string, object>();
			UpSightDictionary ["Character"] = CurrentCharacterData.CharacterName.ToLower ();
			UpSightDictionary ["Feature"] = "about_me";
			NewUpsightPlugin.FireNewUpsiteEvent ("Feature_Open", "Who's_Who", "Scrap_Book",UpSightDictionary);
			MyTreasureDataPlugin.FireTreasureDataEvent ("Feature_Open", "Scrap_Book", "about_me",CurrentCharacterData.CharacterName.ToLower ());

			// The ordering has a purpose: the buttons are disabled and the big paper is swapped in
			// before the animation starts moving it.
			HandleOtherButtons (false);												// Disable clicks on everything else.
			ChangeAboutMePaper (false);												// After opening it the AboutMe is on top layer all the time, a simple paper that looks like on the scroll

			StartCoroutine ("AboutMeOpenP1");										// Start the animation

		} 
		else 
		{																		// Call Close Animation
			// StopAllCoroutines halts every coroutine on this component. That includes an open
			// animation still running, the particle run and the chained line fade-ins, so none of
			// them keep moving or fading things during the close.
			StopAllCoroutines ();													// For botton close button support, while transition is going on;
			// A stopped open animation can no longer clear the transition flag, so it is cleared here.
			isTransitionHappening = false;
			FadeOutAboutMeContent();												// Fadeout whatever is there
			// The preview is hidden first, so only the paper itself animates back.
			AboutMePreview.gameObject.SetActive (false);							// Disable the Preview so that it doesnt glitch while closing
			StartCoroutine ("AboutMeCloseAinmationP1");								// Call the close animation
		}
	}

	/// <summary>
	/// Children 0 and 1 of the paper are shown only in the small state. showOld=true means the
	/// small sprite at sibling index 4, and false means the big sprite on top of everything.
	/// </summary>
	private void ChangeAboutMePaper(bool showOld)
	{			// To display the right paper and handle appropriate transform changes;
		AboutMePaper.GetChild (0).gameObject.SetActive (showOld);
		AboutMePaper.GetChild (1).gameObject.SetActive (showOld);
		if (showOld) 
		{															// If user wants to see the old paper
			AboutMePaper.SetSiblingIndex (4);										// Put it behind everything else
			AboutMePaper.GetComponent<Image>().sprite = AboutMeSmallPaper;			// Change the sprite
		} 
		else 
		{																		// If user wants to see the new paper
			AboutMePaper.SetAsLastSibling ();										// Move it on fron of everything else
			AboutMePaper.GetComponent<Image>().sprite = AboutmeBigPaper;			// Change the sprite
		}
	}
	
	private void FadeOutAboutMeContent()
	{									// Fadeout whatever its there
		// (0,400,0) is the same start position that AboutMeParticleEffect resets to, so the next
		// open starts from the top.
		AboutMeParticles.localPosition = new Vector3 (0, 400, 0);					// Move it back to stock pos
		Transform Content = AboutMePreview.FindChild("Scroll/Content");				// Save the Transform of Animating Content
		for (int i = 0; i < Content.childCount; i++) 
		{															// for each Line in the content
			for (int j = 0; j < Content.GetChild(i).childCount; j++)
			{														// Do the following for each child of line
				if(Content.GetChild(i).GetChild(j).GetComponent<Image>() != null)
				{													// If its an image
					// Images reset to white with alpha 0 and text to black with alpha 0. These
					// match the start colours AboutMeContentFadeIn fades from.
					Content.GetChild(i).GetChild(j).GetComponent<Image>().color = new Color(1,1,1,0);	// make it completely transparent
				}
				else if(Content.GetChild(i).GetChild(j).GetComponent<Text>() != null)
				{													// If its a text
					Content.GetChild(i).GetChild(j).GetComponent<Text>().color = new Color(0,0,0,0);	// make it completely transparent
				}
			}
		}
	}
	
	/// <summary>
	/// The paper is first brought to (1,-60,0) at scale 3 and rotation 0 over 0.4s. AboutMeOpenP2
	/// then takes it to (1,-754,0) at scale 4.75 over 0.25s.
	/// </summary>
	IEnumerator AboutMeOpenP1 ()
	{															// First Part of the Animation To Show the Preview
		// The open transition is marked as running. AboutMeOpenP2 clears the flag only after its
		// 1.5s wait.
		isTransitionHappening = true;
		float time = 0;															// Default time is 0
		float totalTime = 0.4f;													// A little delay so that can see the card moving up by some amount or just to make the transition nicer
		Vector3 startPos = AboutMePaper.localPosition;							// Save the current pos in a var
		Vector3 startScale = AboutMePaper.localScale;							// Save the current scale in a var
		Vector3 startRot = AboutMePaper.eulerAngles;							// Save the current rot in a var

		Vector3 tempPos = Vector3.one;											// Will be used in interpolation;
		Vector3 tempRot = Vector3.one;											// Will be used in rotation;
		Vector3 tempScale = Vector3.one;										// Will be used in scaling;
		while(time < totalTime)
		{																		// To make the time interpolation smother with a delay
			time+= Time.deltaTime;												// time is equal to sum of all frame times
			tempPos = Vector3.Lerp(startPos,new Vector3(1,-60,0),time/totalTime);	/// Move the Card Up by some amount;
			AboutMePaper.localPosition = tempPos;								// and we are stating that the AboutMePaper should be at any time (during said interpolation) tempPos 
			tempScale = Vector3.Lerp(startScale,new Vector3(3,3,3),time/totalTime);	// Increase the scale by some amount
			AboutMePaper.localScale = tempScale;								// and we are stating that the AboutMePaper should be at any time (during said interpolation) tempScale 
			tempRot = Vector3.Lerp(startRot,Vector3.zero,time/totalTime);		// At any given moment the tempRot will be moving towards 0 rotation (interpolation)
			AboutMePaper.eulerAngles = tempRot;									// and we are stating that the AboutMePaper should be at any time (during said interpolation) tempRot
			yield return true;													// Run this until the precalculated time is done
		}
		StartCoroutine("AboutMeOpenP2");										// Call the second part of the Open Animation
	}
	
	IEnumerator AboutMeOpenP2 ()
	{															// Second Part of the Animation To Show the Preview
		float time = 0;															// Default time is 0
		float totalTime = 0.25f;												// A little delay so that can see the card moving up by some amount or just to make the transition nicer
		Vector3 startPos = AboutMePaper.localPosition;							// Save the current pos in a var
		Vector3 startScale = AboutMePaper.localScale;							// Save the current scale in a var
		Vector3 tempPos = Vector3.one;											// Will be used in interpolation;
		Vector3 tempScale = Vector3.one;										// Will be used in scaling;
		while(time < totalTime)
		{																		// To make the time interpolation smother with a delay
			time+= Time.deltaTime;												// time is equal to sum of all frame times
			tempPos = Vector3.Lerp(startPos,new Vector3(1,-754,0),time/totalTime);	/// Move the Card Up by some amount;
			AboutMePaper.localPosition = tempPos;								// and we are stating that the AboutMePaper should be at any time (during said interpolation) tempPos 
			tempScale = Vector3.Lerp(startScale,new Vector3(4.75f,4.75f,4.75f),time/totalTime);	// Increase the scale by some amount
			AboutMePaper.localScale = tempScale;								// and we are stating that the AboutMePaper should be at any time (during said interpolation) tempScale 
			yield return true;													// Run this until the precalculated time is done
		}

		AboutMePreview.gameObject.SetActive (true);								// Now Activate The Preview itself.

		AboutMeParticles.gameObject.SetActive (true);							// Lets activate the particle effects and movement
		// The particles sweep for 8s, independently of the line fade-ins.
		StartCoroutine ("AboutMeParticleEffect");								// As long as the About me is open lets have this coroutine run

		yield return new WaitForSeconds (1.5f);									// Let the Particle effect last for a bit;
		// The string form of StartCoroutine passes 0 as the first line to fade.
		StartCoroutine ("AboutMeContentFadeIn", 0);								// Start Fading in Each Line sequentially
		isTransitionHappening = false;
	}
	
	/// <summary>
	/// This moves the particles from their current position to y=-2450 over 8s, then parks them
	/// back at y=400 and hides them.
	/// </summary>
	IEnumerator AboutMeParticleEffect()
	{															// This controls the Particle Effects movement
		float time = 0;															// Default time is 0
		float totalTime = 8f;													// Should run for 8 seconds
		Vector3 startPos = AboutMeParticles.localPosition;						// Save the current pos in a var
		Vector3 tempPos = Vector3.one;											// Will be used in interpolation;
		while(time < totalTime)
		{																		// To make the time interpolation smother with a delay
			time+= Time.deltaTime;												// time is equal to sum of all frame times
			tempPos = Vector3.Lerp(startPos,new Vector3(0,-2450,0),time/totalTime);	///  Move them from top to bottom
			AboutMeParticles.localPosition = tempPos;							// and we are stating that the AboutMeParticles should be at any time (during said interpolation) tempPos 
			yield return true;													// Run this until the precalculated time is done
		}
		AboutMeParticles.localPosition = new Vector3(0,400,0);					// Move it back above so that it persists for future opens
		AboutMeParticles.gameObject.SetActive(false);							// Deactivate the particle system after its done running to kind of save up processing power
	}
	
	/// <summary>
	/// This fades one line from alpha 0 to 1 over 0.7s, then starts the next line. Lines fade one
	/// after another, not together.
	/// </summary>
	IEnumerator AboutMeContentFadeIn(int LineNumber)
	{												// Should fadein the line with Line Number based on input
		Transform Line = AboutMePreview.FindChild ("Scroll/Content/Line" + LineNumber);		// Save the Line Transform
		float time = 0;															// Default time is 0
		float totalTime = 0.7f;													// Should run for 0.7 seconds
		Color textStartColor = new Color (0, 0, 0, 0);							// Default Text color
		Color imageStartColor = new Color (1, 1, 1, 0);							// Default Image Color
		while(time < totalTime)
		{																		// To make the time interpolation smother with a delay
			time+= Time.deltaTime;												// time is equal to sum of all frame times
			for(int j=0;j<Line.childCount;j++)
			{																	// Go through all the children of the line
				if(Line.GetChild(j).GetComponent<Text>() != null)
				{
					Color textTemp = Color.Lerp (textStartColor, new Color (0, 0, 0, 1), time / totalTime);
					Line.GetChild (j).GetComponent<Text> ().color = textTemp;																// Make the alpha go to 1 for text
				}
				else if(Line.GetChild(j).GetComponent<Image>() != null)
				{
					Color imageTemp = Color.Lerp (imageStartColor, new Color (1, 1, 1, 1), time / totalTime);
					Line.GetChild (j).GetComponent<Image> ().color = imageTemp;																// Make the alpha go to 1 for images
				}
			}
			yield return true;
		}
		time = 0;																// Reset the time to 0
		// The last two children of Content are not faded. With Line0 to Line8 plus Effects,
		// childCount is 10, so lines 0 to 8 fade, about 9 × 0.7 = 6.3s in total.
		if (LineNumber < AboutMePreview.FindChild ("Scroll/Content").childCount - 2)
		{															// Continue adding the lines but shouldnt try to animate the particles
			LineNumber++;
			// This chained call passes an IEnumerator rather than a name, so only
			// StopAllCoroutines, as used on close, can stop the chain.
			StartCoroutine (AboutMeContentFadeIn (LineNumber));
		}

	}

	/// <summary>
	/// This is the first close stage: in 0.3s the paper moves to (250,200,0) at scale 1 with z
	/// rotation 12. AboutMeCloseAinmationP2 then settles it at (300,123,0) with z rotation 15.
	/// </summary>
	IEnumerator AboutMeCloseAinmationP1 ()
	{															// Handling the close transition;
		float time = 0;															// Default time is 0
		float totalTime = 0.3f;													// A little delay so that can see the card moving up by some amount or just to make the transition nicer
		Vector3 startPos = AboutMePaper.localPosition;							// Save the current pos in a var
		Vector3 startScale = AboutMePaper.localScale;							// Save the current scale in a var
		Vector3 startRot = AboutMePaper.eulerAngles;							// Save the current rot in a var
		Vector3 tempPos = Vector3.one;											// Will be used in interpolation;
		Vector3 tempRot = Vector3.one;											// Will be used in interpolation;
		Vector3 tempScale = Vector3.one;										// Will be used in interpolation;
		while(time < totalTime)
		{																		// To make the time interpolation smother with a delay
			time+= Time.deltaTime;												// time is equal to sum of all frame times
			tempPos = Vector3.Lerp(startPos,new Vector3(250,200,0),time/totalTime);	/// Move the Paper towards its original pos;
			AboutMePaper.localPosition = tempPos;								// and we are stating that the AboutMePaper should be at any time (during said interpolation) tempPos 
			tempScale = Vector3.Lerp(startScale,new Vector3(1,1,1),time/totalTime);	// Decrease the scale towards original scale
			AboutMePaper.localScale = tempScale;								// and we are stating that the AboutMePaper should be at any time (during said interpolation) tempScale;
			tempRot = Vector3.Lerp(startRot,new Vector3(0,0,12),time/totalTime);	// Going back towards the original rot
			AboutMePaper.eulerAngles = tempRot;									// and we are stating that the AboutMePaper should be at any time (during said interpolation) tempRot;
			yield return true;													// Run this until the precalculated time is done
		}
		// The switch to the small paper happens between the two stages, once the paper is back at
		// unit scale.
		ChangeAboutMePaper (true);												// Now we have to make that paper transparent and only keep the parts on the page
		StartCoroutine ("AboutMeCloseAinmationP2");										// Finish the Animation
	}

	IEnumerator AboutMeCloseAinmationP2 ()
	{															// Handling the close transition;
		float time = 0;															// Default time is 0
		float totalTime = 0.3f;													// A little delay so that can see the card moving up by some amount or just to make the transition nicer
		Vector3 startPos = AboutMePaper.localPosition;							// Save the current pos in a var
		Vector3 startRot = AboutMePaper.eulerAngles;							// Save the current rot in a var
		Vector3 tempPos = Vector3.one;											// Will be used in interpolation;
		Vector3 tempRot = Vector3.one;											// Will be used in interpolation;
		while(time < totalTime)
		{																		// To make the time interpolation smother with a delay
			time+= Time.deltaTime;												// time is equal to sum of all frame times
			tempPos = Vector3.Lerp(startPos,new Vector3(300,123,0),time/totalTime);	/// Move the Paper towards its original pos;
			AboutMePaper.localPosition = tempPos;								// and we are stating that the AboutMePaper should be at any time (during said interpolation) tempPos 
			tempRot = Vector3.Lerp(startRot,new Vector3(0,0,15),time/totalTime);	// Going back towards the original rot
			AboutMePaper.eulerAngles = tempRot;									// and we are stating that the AboutMePaper should be at any time (during said interpolation) tempRot;
			yield return true;													// Run this until the precalculated time is done
		}
		// Buttons are re-enabled only after the paper has reached its resting pose.
		HandleOtherButtons (true);
	}
}
