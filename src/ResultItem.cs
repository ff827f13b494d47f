/*
 * Shows one answer in a poll result. Init writes the percentage or vote count, the caption and the
 * fill bar from mAnswer. StartDownload loads the answer's thumbnail from persistentDataPath,
 * asking DownloadManager to fetch it first when VerifyFile fails. OnEnable starts the load if
 * mAnswer is already set; otherwise Start does, so mAnswer must be assigned before Start runs. A
 * vote-done event runs Init again. Each loaded sprite and its texture are owned here and destroyed
 * when replaced or when the item is destroyed.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using UnityEngine.UI;

public class ResultItem : MonoBehaviour
{
    public Text mPercentageText;
    public Image mOverlayFill;
    public Image mFrameImage;
    public Text mNameText;

    public Sprite OverlayImage1;
    public Sprite OverlayImage2;
    public Answer mAnswer;

    [HideInInspector]
    public bool mShowVoteCount;
    [HideInInspector]
    public int ColorIndex;
    public Image mImage;
    private string FileName;
    private string FilePath;

    private string mURL;
    private string mFileName;
    private bool DownloadStarted;
    private DownloadManager DM;
    private Sprite mLoadedSprite;

    private void OnEnable()
    {
        DM = GameObject.Find("Loader").GetComponent<DownloadManager>();

        if (mAnswer != null)
        {
            DownloadStarted = true;
            StartDownload();
        }
        else
        {
            DownloadStarted = false;
        }

        // The listener is added here and removed in OnDisable, so only enabled items react to
        // votes.
        EventHandler.AddListener(EEventID.EVENT_VOTE_DONE, OnUserVoted);
    }

    private void Start()
    {
        if(!DownloadStarted)
        {
            StartDownload();
        }
    }

    public void StartDownload()
    {
        mURL = mAnswer.ThumbNail;
        // The file is named by everything after the last slash, so ".../thumbs/a1.jpg" gives
        // "a1.jpg". With no slash, LastIndexOf returns -1 and the whole URL is used.
        mFileName = mURL.Substring(mURL.LastIndexOf('/') + 1);

        if (DM.VerifyFile(mFileName))
        {
            StartCoroutine(LoadImageFromDisk(mFileName, Application.persistentDataPath, LoadCompleted));
        }
        else
        {
            DM.DownloadFile(mURL, Application.persistentDataPath, mFileName, QueuePriority.High, DownloadComplete);
        }
    }

    private void OnDisable()
    {
        EventHandler.RemoveListener(EEventID.EVENT_VOTE_DONE, OnUserVoted);
    }

    public void Init()
    {
        if (!mShowVoteCount)
        {
            // Percentage is a fraction from 0 to 1: 0.456 becomes 45.6, rounds to 46 and shows
            // "46%". The same fraction drives fillAmount below.
            mPercentageText.text = ((int)Mathf.Round(mAnswer.Percentage * 100)).ToString() + "%";
        }
        else
        {
            mPercentageText.text = mAnswer.VoteCount.ToString();
        }

        // A caption that arrives as the literal text "null" is shown as empty, just like a missing
        // one.
        if (mAnswer.Caption == null || mAnswer.Caption == "null")
        {
            mNameText.text = string.Empty;
        }
        else
        {
            mNameText.text = mAnswer.Caption;
        }

        // ColorIndex 0 selects OverlayImage1, and any other value selects OverlayImage2.
        if (ColorIndex == 0)
        {
            mOverlayFill.sprite = OverlayImage1;
            mOverlayFill.fillAmount = mAnswer.Percentage;
        }
        else
        {
            mOverlayFill.sprite = OverlayImage2;
            mOverlayFill.fillAmount = mAnswer.Percentage;
        }
    }

    IEnumerator LoadImageFromDisk(string FileName, string FilePath, System.Action completionHandler)
    {
        if (File.Exists(Path.Combine(FilePath, FileName)) )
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
            mImage.color = new Color(1, 1, 1, 0.5f);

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

    /// <summary>
    /// Called back by DownloadManager. The "this != null" test uses Unity's destroyed-object check.
    /// When the item is destroyed or inactive, no coroutine is started and only the path and name
    /// are stored.
    /// </summary>
    public void DownloadComplete(string FilePath, string FileName)
    {
        if (this != null && this.gameObject.activeInHierarchy)
        {
            StartCoroutine(LoadImageFromDisk(FileName, FilePath, LoadCompleted));
        }
        else
        {
            this.FilePath = FilePath;
            this.FileName = FileName;
        }
    }

    public void LoadCompleted()
    {
    }

    public void OnUserVoted(object data)
    {
        Init();
        Debug.Log("trigger");
    }

    private void OnDestroy()
    {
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
