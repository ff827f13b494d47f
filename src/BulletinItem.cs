/*
 * Fills one bulletin card from the BulletinInfo set through Info and reacts to taps on it. Start
 * looks up the card's child widgets, copies the text fields and wires the close button. When a
 * thumbnail path is given and the device is online, it also starts a coroutine that loads the
 * image from a local cache or the server and caches new downloads as PNG. A thumbnail tap chooses
 * between video, external link and in-app navigation, raises events that BulletinManager listens
 * for, and reports the choice to analytics. The literal string "null" marks an absent field
 * throughout.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class BulletinItem : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        // Children are found by fixed names and paths, so the prefab must keep Close, Title,
        // SubTitle, Content and Frame/Mask/Picture. BulletinManager assigns Info right after
        // instantiating the card, so it is in place when LoadBulletinInfo reads it below.
        webView = GetComponent<UniWebView>();
        m_Close = transform.FindChild("Close").GetComponent<Button>();
        m_Title = transform.FindChild("Title").GetComponent<Text>();
        m_SubTitle = transform.FindChild("SubTitle").GetComponent<Text>();
        m_Content = transform.FindChild("Content").GetComponent<Text>();
        m_ThumbnailImage = transform.FindChild("Frame/Mask/Picture").GetComponent<Image>();

        LoadBulletinInfo();

        // The thumbnail loads only when the path is neither a real null nor the "null" marker and
        // the connectivity check passes; otherwise Picture keeps its prefab state.
        if (m_ptrInfo.m_sThumbnailUrl != null && m_ptrInfo.m_sThumbnailUrl != "null" && Helper.CheckConnectivity()==true)
        {
            StartCoroutine("LoadThumbnail");    
        }
        
	}

    //=========================================
    //member functions
    //=========================================
    public BulletinInfo Info { get { return m_ptrInfo; } set { m_ptrInfo = value; } }

    /// <summary>
    /// Copies each text field to its label, turning the "null" marker into an empty label. It runs
    /// once from Start, so the close listener is added once per card.
    /// </summary>
    private void LoadBulletinInfo()
    {
        if (m_ptrInfo.m_sTitle != "null")
        {
            m_Title.text = m_ptrInfo.m_sTitle;
        }
        else
        {
            m_Title.text = string.Empty;
        }

        if (m_ptrInfo.m_sSubTitle != "null")
        {
            m_SubTitle.text = m_ptrInfo.m_sSubTitle;
        }
        else
        {
            m_SubTitle.text = string.Empty;
        }

        if (m_ptrInfo.m_sContent != "null")
        {
            m_Content.text = m_ptrInfo.m_sContent;
        }
        else
        {
            m_Content.text = string.Empty;
        }
        
        m_Close.onClick.AddListener(() => { OnClose(); });
    }

    private IEnumerator LoadThumbnail()
    {
        string imageURL = string.Empty;
        bool shouldSave = false;
        string[] parts = m_ptrInfo.m_sThumbnailUrl.Split('/');
        if (!File.Exists(Application.persistentDataPath + "/" + "BulletinImages/" + parts[parts.Length - 1]))
        {
            imageURL = "http://hubapp.example" + m_ptrInfo.m_sThumbnailUrl;
            shouldSave = true;
        }
        else
        {
            imageURL = "file:///" + Application.persistentDataPath + "/" + "BulletinImages/" + parts[parts.Length - 1];
            shouldSave = false;
        }

        WWW webImage = new WWW(imageURL);
        while (!webImage.isDone)
        {

            yield return webImage;
        }

        Texture2D TextureFromWeb = webImage.texture;

        // The sprite covers the whole texture, with its pivot at the bottom-left corner (0,0).
        Sprite cachedThumbNail = Sprite.Create(TextureFromWeb, new Rect(0f, 0f, TextureFromWeb.width, TextureFromWeb.height), new Vector2(0f, 0f));


        m_ThumbnailImage.sprite = cachedThumbNail;


    
        if(shouldSave)
        {
            Debug.Log("image does not exist, creating one");

            // The bytes are re-encoded from the sprite's texture, so the cache holds a PNG under
            // the same name the lookup above checks.
            File.WriteAllBytes(Application.persistentDataPath + "/" + "BulletinImages/" + parts[parts.Length - 1], cachedThumbNail.texture.EncodeToPNG());
            
        }
        else
        {
            Debug.Log("image exists, will not save");
        }

        // White leaves the sprite in its own colors, and the child Text placeholder is hidden once
        // an image is shown.
        m_ThumbnailImage.color = Color.white;
        m_ThumbnailImage.transform.FindChild("Text").gameObject.SetActive(false);

        yield return null;
        webImage.Dispose();
        webImage = null;
    }

    /// <summary>
    /// Picks one of three exclusive actions from which fields are set: a video id alone plays the
    /// video, a URL alone opens it in the system browser, and a scene name alone navigates inside
    /// the app. Video and URL act only when the scene field is "null" or "Hub". The closing
    /// analytics call runs whichever branch ran, or none, using the Bulletin_type that ShowBulletin
    /// stored ("auto" or "manual").
    /// </summary>
    public void OnClickThumbnail()
    {
        SoundManager.Instance.PlayClip("Sound/Tap", 1f, false);

        #region Upsights
        // Filled with the board id and type only by the branch that acts; if no branch matches, it
        // is sent empty.
        Dictionary<string, object> additionalEventData = new Dictionary<string, object>();
        #endregion

        if (m_ptrInfo.m_sVideoId != "null" && m_ptrInfo.m_sUrl == "null")
        {
            if ((m_ptrInfo.m_sSceneName == "null") || (m_ptrInfo.m_sSceneName == "Hub"))
            {
                if (Helper.CheckConnectivity() == true)
                {
                    Debug.Log("clicked on video thumbnail");

                    // The bulletin closes before playback starts, and music is muted only when the
                    // isMusicOn preference is 1.
                    EventHandler.TriggerEvent(EEventID.EVENT_CLOSE_BULLETIN, null);
                    if (PlayerPrefs.GetInt("isMusicOn") == 1)
                    {
                        SoundManager.Instance.MuteMusic();
                    }
                    
                    UnityYoutubeBinding.PlayOOyalaVideo(m_ptrInfo.m_sVideoId);
                    additionalEventData["Board_ID "] = m_ptrInfo.m_sID;
                    additionalEventData["Board_Type"] = "type_video"; 

                    MyTreasureDataPlugin.FireTreasureDataEvent("Bulletin_Board_Open", PlayerPrefs.GetString("Bulletin_type"), "type_video", m_ptrInfo.m_sVideoId.ToString());
                    
                }
                else
                {

                    // When offline, a general popup with the localized connection message is
                    // parented to the root instead of playing.
                    GameObject PopObj = Instantiate(Resources.Load("Prefabs/GeneralPopUp")) as GameObject;
                    PopObj.transform.SetParent(transform.root, false);
                    PopObj.GetComponent<GeneralPopup>().ShowOkay(LocalizationManager.Instance.GetText("internet_connection"), null);

                }
                
            }
        }
        else if (m_ptrInfo.m_sUrl != "null" && m_ptrInfo.m_sVideoId == "null")
        {
            if ((m_ptrInfo.m_sSceneName == "null") || (m_ptrInfo.m_sSceneName == "Hub"))
            {
                Debug.Log("clicked on external url");

                Application.OpenURL(m_ptrInfo.m_sUrl);
                // OnClose raises the close event, so the bulletin hides once the link has been
                // handed to the system.
                OnClose();
                additionalEventData["Board_ID "] = m_ptrInfo.m_sID;
                additionalEventData["Board_Type"] = "type_url"; 

                MyTreasureDataPlugin.FireTreasureDataEvent("Bulletin_Board_Open", PlayerPrefs.GetString("Bulletin_type"), "type_url", m_ptrInfo.m_sUrl.ToString());
                
            }
        }
        else if (m_ptrInfo.m_sSceneName!="null" && m_ptrInfo.m_sSceneName!="Hub"
                && m_ptrInfo.m_sVideoId=="null" && m_ptrInfo.m_sUrl=="null")
        {
            Debug.Log("clicked on scene navigation"); 

            EventHandler.TriggerEvent(EEventID.EVENT_CLOSE_BULLETIN, null);

            // Scene names map to activities by case-sensitive substring, tested in order with the
            // first match winning: "puzzle_room" contains "puzz" and gives ESelectPuzzle. A name
            // that matches nothing stays None, the same result as "hub".
            EActivityType ptrActType = EActivityType.None;

           

            if (m_ptrInfo.m_sSceneName.Contains("hub"))
            {
                ptrActType = EActivityType.None;
            }
            else if (m_ptrInfo.m_sSceneName.Contains("make"))
            {
                ptrActType = EActivityType.EMakeScene;
            }
            else if (m_ptrInfo.m_sSceneName.Contains("mirror"))
            {
                ptrActType = EActivityType.EDressUP;
            }
            else if (m_ptrInfo.m_sSceneName.Contains("art"))
            {
                ptrActType = EActivityType.EWaterColor; 
            }
            else if (m_ptrInfo.m_sSceneName.Contains("puzz"))
            {
                ptrActType = EActivityType.ESelectPuzzle;
            }
            else if (m_ptrInfo.m_sSceneName.Contains("who"))
            {
                ptrActType = EActivityType.EBios;
            }
            else if (m_ptrInfo.m_sSceneName.Contains("video"))
            {
                ptrActType = EActivityType.EWatchVideos;
            }
            else if (m_ptrInfo.m_sSceneName.Contains("mini"))
            {
                ptrActType = EActivityType.ESpring;
            }
            else if (m_ptrInfo.m_sSceneName.Contains("poll"))
            {
                PollAPI.Instance.HardDeleteVotes();
                ptrActType = EActivityType.EPoll;
            }
            

             // BulletinManager turns this event into a HotSpots click, with ptrActType as the
             // activity to open.
             EventHandler.TriggerEvent(EEventID.EVENT_NAVIAGTE_FROM_BULLETIN, ptrActType);

             additionalEventData["Board_ID "] = m_ptrInfo.m_sID;
             additionalEventData["Board_Type"] = "type_scene"; 

             MyTreasureDataPlugin.FireTreasureDataEvent("Bulletin_Board_Open", PlayerPrefs.GetString("Bulletin_type"), "type_scene", m_ptrInfo.m_sSceneName);
            
        }

        //analytics 
        NewUpsightPlugin.FireNewUpsiteEvent("Board_open", "Bulletin_Board", PlayerPrefs.GetString("Bulletin_type"), additionalEventData);
        
    }

    /// <summary>
    /// Raises an event instead of hiding the card itself; BulletinManager.CloseBulletin hides the
    /// board and rewinds it to the first card.
    /// </summary>
    public void OnClose()
    {
        EventHandler.TriggerEvent(EEventID.EVENT_CLOSE_BULLETIN, null);

    }

    //=========================================
    //member variables
    //=========================================

    private UniWebView webView;

    //UI Compoenents
    private Button m_Close;
    private Text m_Title;
    private Text m_SubTitle;
    private Text m_Content;
    private Image m_ThumbnailImage;
    

    /// <summary>
    /// Starts as an empty BulletinInfo, so the card has an object to read before the manager
    /// assigns the real entry.
    /// </summary>
    private BulletinInfo m_ptrInfo=new BulletinInfo();
    

}
