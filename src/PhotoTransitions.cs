/*
 * Enlarges a tapped gallery photo into a preview over an overlay, then puts it back in its grid
 * slot. OnEnable wires each grid child's Button to ShowPhotoPreview with that child's name.
 * ShowPhotoPreview finds the photo and starts PhotoFadeIN, which moves it out of its grid and
 * scales it up. ClosePhotoPreview starts PhotoFadeOUT, which reverses this. The flags
 * canClickFrame, canClosePreview and isTransitioning block taps and Escape so that only one
 * preview runs at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PhotoTransitions : MonoBehaviour {
    public StateManager MainBook;
	Transform rightGrid;
	Transform leftGrid;
	Transform clickedPhotoParent;
	GameObject overlay;
	Transform selectedPhoto;
	Vector3 targetPos;
	Vector3 targetScale;
	Vector3 originalPos;
	Vector3 originalScale;
	bool canClickFrame;
	bool canClosePreview;
	bool isTransitioning;
    public static List<string> PhotoUrls;
    public DownloadManager downloader;
    GameObject photo;
    AudioSource SoundSource;
	// Use this for initialization
	void Start ()
	{
		overlay = transform.FindChild("Overlay").gameObject;
		// The preview moves to the overlay's local position and grows to 1.5 times its size.
		targetPos = overlay.transform.localPosition;
		targetScale = new Vector3(1.5f,1.5f,1.5f);
		originalScale = Vector3.one;
        canClickFrame = true;
        canClosePreview = false;
	}

	void OnEnable()
	{
		rightGrid = transform.FindChild("Grid-Right");
		leftGrid = transform.FindChild("Grid-Left");
        // Listeners are replaced each time the page is enabled, so repeated enables do not stack
        // handlers.
        for (int p = 0; p < rightGrid.childCount; p++)
        {
            rightGrid.GetChild(p).gameObject.SetActive(true);
			// Copying the name into a local inside the loop gives each lambda its own value.
			// Capturing p instead would make every button use the value p has after the loop ends.
			string name = rightGrid.GetChild(p).gameObject.name;
			rightGrid.GetChild(p).GetComponent<Button>().onClick.RemoveAllListeners();
			rightGrid.GetChild(p).GetComponent<Button>().onClick.AddListener(()=>ShowPhotoPreview(name));

        }
        for (int p = 0; p < leftGrid.childCount; p++)
        {
            leftGrid.GetChild(p).gameObject.SetActive(true);
			string name = leftGrid.GetChild(p).gameObject.name;
            leftGrid.GetChild(p).GetComponent<Button>().onClick.RemoveAllListeners();
            leftGrid.GetChild(p).GetComponent<Button>().onClick.AddListener(()=>ShowPhotoPreview(name));
        }
	}

    void Update()
    {
        // Escape first closes an open preview, then an open charm, and otherwise flips the book
        // back to the scrapbook main page. It is ignored while a fade is running.
        if (Input.GetKeyDown(KeyCode.Escape) && !isTransitioning)
        {
            if (canClosePreview)
            {
                ClosePhotoPreview();
            }
            else if (CharmsUpdater.isOpen)
            {
                EventHandler.TriggerEvent(EEventID.EVENT_CLOSE_CHARM, null);
            }
            else
            {
                transform.root.GetComponent<PageFlipTransitions>().Photo2ScrapMain();
            }
        }
    }
	/// <summary>
	/// Taking the photos out of layout stops the grid from reflowing the remaining photos while the
	/// selected one is moved out of it.
	/// </summary>
	void IgnoreLayoutInPhotos(bool ignore)
	{
		for (int p = 0; p < rightGrid.childCount; p++)
		{
			rightGrid.GetChild(p).GetComponent<LayoutElement>().ignoreLayout = ignore;
		}
		for (int p = 0; p < leftGrid.childCount; p++)
		{
			leftGrid.GetChild(p).GetComponent<LayoutElement>().ignoreLayout = ignore;
		}
	}
    // to preview the Photo frame
	public void ShowPhotoPreview(string name)
	{
        if (canClickFrame && !StateManager.inTransition)
        {
            MainBook.GetComponent<StateManager>().HandleCharmsButton(false);
            SoundSource = SoundManager.Instance.PlayClip("Sound/Tap", 1f);
            IgnoreLayoutInPhotos(true);
            canClickFrame = false;
            // The grid is chosen by the text before the first '_'. For example, "R_3" picks the
            // right grid, and any other prefix picks the left grid.
            string[] splitName = name.Split(new char[] { '_' });

			if (splitName[0] == "R")
			{
				clickedPhotoParent = rightGrid;
			}
			else
			{
				clickedPhotoParent = leftGrid;
			}

			for (int i = 0; i < clickedPhotoParent.childCount; i++)
			{
				// Only the tapped photo itself matches, so photo 1 does not also pick photo 10.
				if(clickedPhotoParent.GetChild(i).name == name)
				{
					selectedPhoto = clickedPhotoParent.GetChild(i);
					HandleCornerPins(false);
					originalPos = selectedPhoto.localPosition;
					// The frame and the image are set to their native sizes, and the mask is then
					// matched to the image, so the enlarged photo is not clipped.
					selectedPhoto.GetComponent<Image>().SetNativeSize();
					selectedPhoto.FindChild("Mask/Image").GetComponent<Image>().SetNativeSize();
					selectedPhoto.FindChild("Mask").GetComponent<RectTransform>().sizeDelta = selectedPhoto.FindChild("Mask/Image").GetComponent<RectTransform>().sizeDelta;

					StartCoroutine ("PhotoFadeIN");
				}
			}
            overlay.SetActive(true);

        }
	}

	void HandleCornerPins(bool show)
	{
		// Child 0 is left alone, and every later child is shown or hidden.
		for (int i = 1; i <selectedPhoto.childCount; i++)
		{
			selectedPhoto.GetChild(i).gameObject.SetActive(show);
		}
	}
    // coroutine for photo image fade in
	IEnumerator PhotoFadeIN()
	{
		isTransitioning = true;
        canClosePreview = false;
		float time = 0;
		// Passing true keeps the world position, so the photo does not jump when it leaves the
		// grid.
		selectedPhoto.transform.SetParent(transform,true);
        
		float totalTime = .5f;
	   	
		while (time < totalTime)
		{
			time += Time.deltaTime;
			// Each frame lerps from the current position with t = time / 0.5. Because t grows and
			// Vector3.Lerp clamps it to 1, the last frame lands exactly on the target; for
			// example, at time 0.52 the photo is placed on targetPos.
			Vector3 tempPos = Vector3.Lerp(selectedPhoto.localPosition, targetPos, time / totalTime);
			selectedPhoto.localPosition = tempPos;
			Vector3 tempScale = Vector3.Lerp(selectedPhoto.localScale, targetScale, time / totalTime);
			selectedPhoto.localScale = tempScale;
			yield return true;
		}
		// Closing becomes possible only 0.1 seconds after the fade-in ends.
		yield return new WaitForSeconds(.1f);
		canClosePreview = true;
		isTransitioning = false;
    }

	// coroutine for photo image fade out

	IEnumerator PhotoFadeOUT()
	{
		isTransitioning = true;
		float time = 0;
		selectedPhoto.SetParent(clickedPhotoParent, true);

		// reseting mask size back
		selectedPhoto.GetComponent<RectTransform>().sizeDelta = new Vector2(324f, 428f);
		selectedPhoto.FindChild("Mask/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(283f, 327f);
		selectedPhoto.FindChild("Mask").GetComponent<RectTransform>().sizeDelta = new Vector2(283f, 327f);

		float totalTime = .5f; 

		while (time < totalTime)
		{
			time += Time.deltaTime;
			Vector3 tempPos = Vector3.Lerp(selectedPhoto.localPosition, originalPos, time / totalTime);
			selectedPhoto.localPosition = tempPos;
			Vector3 tempScale = Vector3.Lerp(selectedPhoto.localScale, originalScale, time / totalTime);
			selectedPhoto.localScale = tempScale;
			yield return true;
		}
		// Clicks, corner pins and the charms button are restored only after the photo is back in
		// place.
		canClickFrame = true;
		HandleCornerPins(true);
		selectedPhoto = null;
		clickedPhotoParent = null;
		isTransitioning = false;
        MainBook.GetComponent<StateManager>().HandleCharmsButton(true);

      }

	public void ClosePhotoPreview()
	{
        // A close request during the fade-in, or a second request while closing, does nothing
        // because canClosePreview is false.
        if (canClosePreview)
        {
            SoundSource = SoundManager.Instance.PlayClip("Sound/Tap", 1f);
            canClosePreview = false;
            overlay.SetActive(false);
            StartCoroutine("PhotoFadeOUT");
        }
	}
}
