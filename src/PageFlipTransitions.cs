/*
 * Moves the book between year page one, year page two, the scrapbook main page and the photo
 * gallery. Each move calls MainBook.CallPageFlipAnim with a from panel, a to panel and a
 * direction, and most moves also play a tap sound. Update maps Escape to one step back, chosen by
 * which child panel is active. IsOpenedFromYearPageOne records which year page opened the
 * scrapbook, so ScrapMain2YearPage returns to that page. Start must cache the child transforms
 * before Update or any transition runs.
 */
using UnityEngine;

public class PageFlipTransitions : MonoBehaviour {
    public StateManager MainBook;
    public ScrapBookTransitions ScrapBook;
    Transform PhotoGallery;
    /// <summary>
    /// Set to true by YearOne2ScrapMain and to false by YearTwo2ScrapMain. While it is false,
    /// including its default before either call, the scrapbook closes to year page two.
    /// </summary>
    bool IsOpenedFromYearPageOne;
    ParticleSystem flipParticle;

    AudioSource SoundSource;
    Transform YearOne;
    Transform YearTwo;
    Transform ScrapMain;
    Transform CardPanel;
    Transform AboutMePanel;

    void Start()
    {
        YearOne = transform.FindChild("YearOne");
        YearTwo = transform.FindChild("YearTwo");
        ScrapMain = transform.FindChild("ScrapMain");
        CardPanel = transform.FindChild("CardPanel");
        AboutMePanel = transform.FindChild("AboutMePanel");
        PhotoGallery = transform.FindChild("PhotoGallery");
        // The particle object is looked up by name across the whole scene, not among this
        // transform's children.
        flipParticle = GameObject.Find("PageFlip").GetComponent<ParticleSystem>();
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape does nothing while a scrapbook or book flip is running, while the photo
            // gallery is open (PhotoTransitions handles Escape there), when the tutorial has
            // already handled it, or while a popup is showing.
            if (!ScrapBookTransitions.isTransitionHappening && !PhotoGallery.gameObject.activeInHierarchy && !StateManager.inTransition && !TutorialManager.g_EscHandled && !GeneralPopup.InDisplay)
            {
                // Only the first matching branch runs: an open charm is closed before any page
                // changes.
                if (CharmsUpdater.isOpen)
                {
                    EventHandler.TriggerEvent(EEventID.EVENT_CLOSE_CHARM, null);
                }
                else if (YearOne.gameObject.activeInHierarchy && Time.timeSinceLevelLoad > 2.5f && transform.root.FindChild("ExitPopUp(Clone)") == null)
                {
                    // On year page one, Escape goes back to the hub only after 2.5 seconds since
                    // the level loaded, and only while no "ExitPopUp(Clone)" exists under the
                    // root.
                    YearOne.FindChild("Logo").GetComponent<BacktoHub>().BackToHub();
                }
                else if (YearTwo.gameObject.activeInHierarchy)
                {
                    YearTwo2YearOne();
                }
                else if (ScrapMain.gameObject.activeInHierarchy && !CardPanel.gameObject.activeInHierarchy && !AboutMePanel.gameObject.activeInHierarchy)
                {
                    // The scrapbook flips back only when neither the card preview nor the about-me
                    // panel is open; those two panels are closed first by the branches below.
                    ScrapMain2YearPage();
                }
                else if (CardPanel.gameObject.activeInHierarchy)
                {
                    ScrapMain.GetComponent<ScrapBookTransitions>().CloseCardPreview();
                }
                else if (AboutMePanel.gameObject.activeInHierarchy)
                {
                    ScrapMain.GetComponent<ScrapBookTransitions>().HandleAboutMePreview(false);
                }                
            }
        }        
    }    
    public void YearOne2YearTwo()
    { 
        SoundSource = SoundManager.Instance.PlayClip("Sound/Tap", 1f);
        MainBook.transform.GetChild(0).gameObject.SetActive(true);
        MainBook.CallPageFlipAnim(OpenPanel.YearBookPageOne, OpenPanel.YearBookPageTwo, Direction.FORWARD);
        // The flip particle is stopped on leaving year page one and played again on returning to
        // it.
        flipParticle.Stop();
    }
    public void YearTwo2YearOne()
    {
        SoundSource = SoundManager.Instance.PlayClip("Sound/Tap", 1f);
        MainBook.transform.GetChild(0).gameObject.SetActive(true);
        MainBook.GetComponent<StateManager>().CallPageFlipAnim(OpenPanel.YearBookPageTwo, OpenPanel.YearBookPageOne, Direction.REVERSE);
        flipParticle.Play();
    }
    public void YearOne2ScrapMain()
    {
        MainBook.transform.GetChild(0).gameObject.SetActive(true);
        MainBook.CallPageFlipAnim(OpenPanel.YearBookPageOne, OpenPanel.ScrapBookMain, Direction.FORWARD);
        IsOpenedFromYearPageOne = true;
        flipParticle.Stop();
    }
    public void ScrapMain2YearPage()
    {
        if (IsOpenedFromYearPageOne)
        {
            flipParticle.Play();
            MainBook.CallPageFlipAnim(OpenPanel.ScrapBookMain, OpenPanel.YearBookPageOne, Direction.REVERSE);
        }
        else
        {
            MainBook.CallPageFlipAnim(OpenPanel.ScrapBookMain, OpenPanel.YearBookPageTwo, Direction.REVERSE);
        }
        SoundSource = SoundManager.Instance.PlayClip("Sound/Tap", 1f);
        // Hides the scrapbook's other buttons and clears the gallery grids, so the next scrapbook
        // opened starts with no old photos.
        ScrapBook.HandleOtherButtons(false);
        DeleteExistingPhotos();
    }
    public void YearTwo2ScrapMain()
    {
        MainBook.transform.GetChild(0).gameObject.SetActive(true);
        IsOpenedFromYearPageOne = false;
        MainBook.CallPageFlipAnim(OpenPanel.YearBookPageTwo, OpenPanel.ScrapBookMain, Direction.FORWARD);
    }
    public void ScrapMain2Photo()
    {
        SoundSource = SoundManager.Instance.PlayClip("Sound/Tap", 1f);
        ScrapBook.HandleOtherButtons(false);
        MainBook.CallPageFlipAnim(OpenPanel.ScrapBookMain, OpenPanel.PhotoGalleryPanel, Direction.FORWARD);
    }
    public void Photo2ScrapMain()
    {
        SoundSource = SoundManager.Instance.PlayClip("Sound/Tap", 1f);
        MainBook.CallPageFlipAnim(OpenPanel.PhotoGalleryPanel, OpenPanel.ScrapBookMain, Direction.REVERSE);
        // Sends an analytics event with the current character's name, so
        // ScrapBookTransitions.CurrentCharacterData must be set before this runs.
        MyTreasureDataPlugin.FireTreasureDataEvent("Feature_open", "Scrap_book", "photos", ScrapBookTransitions.CurrentCharacterData.CharacterName);
    }
    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so childCount stays the same during
    /// each loop and every child is destroyed. The childCount checks only skip an empty loop.
    /// </summary>
    void DeleteExistingPhotos()
    {
        if (PhotoGallery.FindChild("Grid-Left").childCount > 0)
        {
            for (int i = 0; i < PhotoGallery.FindChild("Grid-Left").childCount; i++)
            {
                Destroy(PhotoGallery.FindChild("Grid-Left").GetChild(i).gameObject);
            }
        }
        if (PhotoGallery.FindChild("Grid-Right").childCount > 0)
        {
            for (int i = 0; i < PhotoGallery.FindChild("Grid-Right").childCount; i++)
            {
                Destroy(PhotoGallery.FindChild("Grid-Right").GetChild(i).gameObject);
            }
        }
    }
}
