/*
 * Shows one poll answer as a thumbnail, caption, button text and optional video marker, and lets
 * the player vote for it or play its video. Init must run after mAnswer, mQuestion and mPollId are
 * set. It loads the thumbnail from persistent storage when the DownloadManager already has the
 * file, and otherwise queues a download whose callback, DownloadComplete, loads the file once it
 * is saved. A download that finishes while the object is inactive is parked in FileName, FilePath
 * and CanLoad, and the next OnEnable loads it. While enabled, the item listens for vote responses
 * and locks its button when the poll reports the vote limit for its question.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;

public class OptionItem : MonoBehaviour
{
    public GameObject mVideoImage;
    public Answer mAnswer;
    public int mQuestionID;
    public int mPollId;
    public Image mImage;
    public Text mText;
    public Text mButtonText;
    public Question mQuestion;
    string mURL;
    string mName;
    string mFileName;
    string mVideoOoyalaID;
    public Text VotePercentage;

    string FileName;
    string FilePath;
    bool CanLoad;
    DownloadManager DM;
    GameObject Panel;
    Sprite mLoadedSprite;

    /// <summary>
    /// Finds the scene objects named Loader and Canvas by name. Init and PlayVideo use them, so
    /// both must exist when this object wakes.
    /// </summary>
    void Awake()
    {
        DM = GameObject.Find("Loader").GetComponent<DownloadManager>();
        Panel = GameObject.Find("Canvas");
    }

    void OnEnable()
    {
        if (CanLoad)
        {
            StartCoroutine(LoadImageFromDisk(FileName, FilePath, LoadCompleted));
            CanLoad = false;
        }
        // Subscribed on each enable and removed in OnDisable, so an inactive item does not react
        // to vote results.
        PollAPI.OnVoteResponseCompleted += HandleOnVoteResponseCompleted;
    }

    void OnDisable()
    {
        PollAPI.OnVoteResponseCompleted -= HandleOnVoteResponseCompleted;
    }

    void HandleOnVoteResponseCompleted(string result, string pollId, string questionId)
    {
        // Both ids arrive as strings, so the int fields are converted with ToString before they
        // are compared.
        if (result == PollAPI.RESULT_VOTE_EXCEEDED && pollId == mPollId.ToString())
        {
            if (questionId == mQuestion.PQID.ToString())
            {
                transform.FindChild("Button").GetComponent<Button>().interactable = false;
            }
        }
    }


    public void ShowVotePercentage(bool show, bool votecount)
    {
        if (votecount)
        {
            VotePercentage.text = " Votes : " + mAnswer.VoteCount;
        }
        else
        {
            // Percentage is a fraction: 0.25 shows as " Votes : 25%".
            VotePercentage.text = " Votes : " + (mAnswer.Percentage * 100) + "%";
        }
        VotePercentage.gameObject.SetActive(show);
    }

    public void Init()
    {
       
        mURL = mAnswer.ThumbNail;
        // Keeps the text after the last slash as the local file name, so a path ending in /a/b.png
        // gives b.png. With no slash, LastIndexOf gives -1 and the whole string is used.
        mFileName = mURL.Substring(mURL.LastIndexOf('/') + 1);
        if (DM.VerifyFile(mFileName))
        {
            StartCoroutine(LoadImageFromDisk(mFileName, Application.persistentDataPath, LoadCompleted));
        }
        else
        {
            DM.DownloadFile(mURL, Application.persistentDataPath, mFileName, QueuePriority.High, DownloadComplete, DownloadPriority.Normal);
        }

        if (mAnswer.Type != "MEDIA_VIDEO")
        {
            mVideoImage.SetActive(false);
            GetComponent<Button>().enabled = false;
        }
        else
        {
            mVideoImage.SetActive(true);
            GetComponent<Button>().enabled = true;
        }

        if (string.IsNullOrEmpty(mAnswer.Caption))
        {
            mText.gameObject.SetActive(false);
        }
        else if (mAnswer.Caption == "null" || mAnswer.Caption == null)
        {
            mText.text = string.Empty;
            mText.gameObject.SetActive(false);
        }
        else
        {
            mText.text = mAnswer.Caption;
            mText.gameObject.SetActive(true);
        }

        mButtonText.text = mAnswer.Text;
        // With zero or fewer votes left for this question, the vote button is disabled at once.
        if (PollAPI.Instance.GetRemainingVotes(mPollId.ToString(), mQuestion.PQID.ToString()) <= 0)
        {
            SetButtonInteractability(false);
        }
       
    }

    public void SetButtonInteractability(bool show)
    {
        transform.FindChild("Button").GetComponent<Button>().interactable = show;
       
    }

    public void DownloadComplete(string FilePath, string FileName)
    {
        // The this != null test uses Unity's overloaded comparison, which is false once the
        // component has been destroyed. Coroutines cannot start on an inactive object, so the load
        // is deferred to OnEnable instead.
        if (this != null && gameObject.activeInHierarchy)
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


    public void LoadCompleted()
    {
        
    }

    public void PlayVideo()
    {
        SoundManager.Instance.PlayClip("Sound/SFX/Tap_4", 1);
        if (Helper.CheckConnectivity())
        {
            UnityYoutubeBinding.PlayOOyalaVideo(mAnswer.OoyalaID);
        }
        else
        {
            GameObject obj = Instantiate(Resources.Load("Prefabs/GeneralPopUp")) as GameObject;
            obj.transform.SetParent(Panel.transform, false);
            obj.GetComponent<GeneralPopup>().ShowOkay(LocalizationManager.Instance.GetText("internet_connection"), null);
        }
    }

    IEnumerator LoadImageFromDisk(string FileName, string FilePath, System.Action completionHandler)
    {
        if (File.Exists(Path.Combine(FilePath, FileName)))
        {
            Texture2D texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
            string fileURL = "file:///" + Path.Combine(FilePath, FileName);

            WWW tempWWW = new WWW(fileURL);

            // Waits for the local file read to finish before its bytes are copied into the
            // texture.
            yield return tempWWW;

            tempWWW.LoadImageIntoTexture(texture);
            // The new sprite is kept in mLoadedSprite so that the next load or OnDestroy can
            // destroy it together with its texture.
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
            // When the file is missing, the placeholder sprite is shown and mLoadedSprite is left
            // unchanged.
            mImage.sprite = Resources.Load<Sprite>("SpritesArt/WatchVidoesNew/NoVids");
        }
    }

    public void SendVote()
    {
        SoundManager.Instance.PlayClip("Sound/SFX/Tap_4",1);
        PollAPI.Instance.Vote(mPollId.ToString(), mQuestion.PQID.ToString(), mAnswer.ID.ToString(), mQuestion);


    }

    void OnDestroy()
    {
        mImage.sprite = null;
        ReleaseLoadedSprite();
    }

    void ReleaseLoadedSprite()
    {
        if (mLoadedSprite != null)
        {
            Destroy(mLoadedSprite.texture);
            Destroy(mLoadedSprite);
        }
    }
}
