/*
 * Shows a winning answer: its thumbnail, its caption and an optional video button. Init uses
 * WinnerThumb, or the answer's thumbnail when WinnerThumb is empty. It loads the image from
 * persistentDataPath or queues a download, and enables the video button only when WinnerVideoID is
 * set. If a download finishes while the item is inactive, CanLoad records it, and the next
 * OnEnable loads that file instead of calling Init. Each loaded sprite and its texture are owned
 * here and destroyed when replaced or when the item is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.UI;

public class WinnerItem : MonoBehaviour
{
    public Answer mAnswer;
    public Image mImage;
    public Text mText;
    public Text mWinnerText;
    public GameObject mVideoImage;
    public Text mDescription;

    private string mURL;
    private string mName;
    private string mFileName;
    private bool CanLoad;
    private DownloadManager DM;
    private string FilePath;
    private Sprite mLoadedSprite;

    /// <summary>
    /// Both setters turn the literal string "null" into an empty string, so Init's IsNullOrEmpty
    /// checks treat it as absent.
    /// </summary>
    public string WinnerThumb
    {
        get
        {
            return mWinnerThumb;
        }
        set
        {
            if (value == "null")
            {
                mWinnerThumb = string.Empty;
            }
            else
            {
                mWinnerThumb = value;
            }
        }
    }
    public string WinnerVideoID
    {
        get
        {
            return mVideoOoyalaID;
        }
        set
        {
            if (value == "null")
            {
                mVideoOoyalaID = string.Empty;
            }
            else
            {
                mVideoOoyalaID = value;
            }
        }
    }

    private string mWinnerThumb;
    private string mVideoOoyalaID;
    private string FileName;
    private GameObject Panel;

    /// <summary>
    /// Looks up the Loader's DownloadManager and the Canvas that popups are parented to. Both must
    /// exist in the scene, and Init and OnEnable depend on DM being set.
    /// </summary>
    private void Awake()
    {
        DM = GameObject.Find("Loader").GetComponent<DownloadManager>();
        Panel = GameObject.Find("Canvas");
    }

    private void OnEnable()
    {
        if (CanLoad)
        {
            StartCoroutine(LoadImageFromDisk(FileName, FilePath, LoadCompleted));
            CanLoad = false;
        }
        else
        {
            Init();
        }
    }

    public void Init()
    {
        if (string.IsNullOrEmpty(mWinnerThumb))
        {
            mURL = mAnswer.ThumbNail;
        }
        else
        {
            mURL = mWinnerThumb;
        }

        // Cached files are keyed by the URL's last path segment, the same name VerifyFile and
        // DownloadFile are given.
        mFileName = mURL.Substring(mURL.LastIndexOf('/') + 1);

        if (DM.VerifyFile(mFileName))
        {
            StartCoroutine(LoadImageFromDisk(mFileName, Application.persistentDataPath, LoadCompleted));
        }
        else
        {
            DM.DownloadFile(mURL, Application.persistentDataPath, mFileName, QueuePriority.High, DownloadComplete);
        }

        
        // With no video ID, the play overlay is hidden and the first Button found on this item or
        // its children is disabled.
        if(string.IsNullOrEmpty(mVideoOoyalaID))
        {
            mVideoImage.SetActive(false);
            GetComponentInChildren<Button>().enabled = false;
        }
        else
        {
            mVideoImage.SetActive(true);
            GetComponentInChildren<Button>().enabled = true;
        }

        if (string.IsNullOrEmpty(mAnswer.Caption) || mAnswer.Caption == "null")
        {
            mText.gameObject.SetActive(false);
        }
        else
        {
            mText.text = mAnswer.Caption;
            mText.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Starts the video only when Helper.CheckConnectivity passes. Otherwise a GeneralPopup prefab
    /// is added under Panel, with worldPositionStays false so it keeps its layout values, and it
    /// shows the localized internet_connection text.
    /// </summary>
    public void PlayVideo()
    {
        if (Helper.CheckConnectivity())
        {
            Debug.Log(mVideoOoyalaID);
            UnityYoutubeBinding.PlayOOyalaVideo(mVideoOoyalaID);
        }
        else
        {
            GameObject popUp = Instantiate(Resources.Load("Prefabs/GeneralPopUp")) as GameObject;
            popUp.transform.SetParent(Panel.transform, false);
            GeneralPopup popUpScript = popUp.GetComponent<GeneralPopup>();
            popUpScript.ShowOkay(LocalizationManager.Instance.GetText("internet_connection"), null);
        }
    }

    public void LoadCompleted()
    {
    }

    /// <summary>
    /// Here the test is activeSelf. When the image can't be loaded now, CanLoad is set so the next
    /// OnEnable loads the stored file.
    /// </summary>
    public void DownloadComplete(string FilePath, string FileName)
    {
        if (this != null && gameObject.activeSelf)
        {
            StartCoroutine(LoadImageFromDisk(FileName, FilePath, LoadCompleted));
        }
        else
        {
            this.FilePath = FilePath;
            this.FileName = FileName;
            CanLoad = true;
        }
    }

    public void OnClickWinnerThumb()
    {
       
    }

    IEnumerator LoadImageFromDisk(string FileName, string FilePath, System.Action completionHandler)
    {
        if (File.Exists(Path.Combine(FilePath, FileName)))
        {
            Texture2D texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
            string fileURL = "file:///" + Path.Combine(FilePath, FileName);
            WWW tempWWW = new WWW(fileURL);

            yield return tempWWW;

            tempWWW.LoadImageIntoTexture(texture);
            Sprite newSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            // The picture loaded before is destroyed with its texture, else both stay in memory.
            ReleaseLoadedSprite();
            mLoadedSprite = newSprite;
            mImage.sprite = newSprite;

            if (completionHandler != null)
            {
                completionHandler();
            }

            tempWWW.Dispose();
            tempWWW = null;
        }
        else
        {
            mImage.sprite = Resources.Load<Sprite>("SpritesArt/WatchVidoesNew/NoVids");
        }
    }

    private void OnDestroy()
    {
        // Drops the sprite reference when this item is destroyed, and the loaded picture with its texture.
        mImage.sprite = null;  
        ReleaseLoadedSprite();
    }

    private void ReleaseLoadedSprite()
    {
        if (mLoadedSprite != null)
        {
            Destroy(mLoadedSprite.texture);
            Destroy(mLoadedSprite);
        }
    }
}
