/*
 * Downloads one photo through the scene's DownloadManager and shows it as a sprite on the child
 * "Mask/Image". Data must be set before Start, which queues the download. The completion callback
 * loads the saved file right away only if the grandparent object is active. Otherwise OnEnable
 * loads it later, if the image still shows the "LoadingPhoto" sprite.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PhotoInfo : MonoBehaviour
{
	DownloadManager downloader;
	private string photoUrl;
	private bool downloadCompleted;
	private string downloadedFileName;
	// Use this for initialization

	void Awake()
	{
		downloader = GameObject.Find ("Loader").GetComponent<DownloadManager>();
	}
	void Start ()
	{
		LoadCharacterPhotos();
	}

	void OnEnable()
	{
		// to load photos after downloadmanager instance is destroyed.
		if(transform.FindChild("Mask/Image").GetComponent<Image>().sprite.name == "LoadingPhoto" && downloadCompleted)
		{
			StartCoroutine(LoadPhotos(downloadedFileName));
		}
	}

	public string Data
	{
		set { 
			photoUrl = value;
		}
	}

	void Update()
	{
	}
	
	public void LoadCharacterPhotos()
	{
		// The local file name is the GameObject's name plus ".png", so two photo objects with the
		// same name write to the same file.
		downloader.DownloadFile("http://hubapp.example"+photoUrl, Application.persistentDataPath,name+".png",QueuePriority.VeryHigh,PhotosDownloadComplete);
	}

    public void PhotosDownloadComplete(string path, string fileName)
    {
        downloadCompleted = true;
        downloadedFileName = fileName;
        // "this != null" uses Unity's overloaded comparison, which is false once this component
        // has been destroyed.
        if (this != null && transform.parent.parent.gameObject.activeInHierarchy)
        {
            StartCoroutine(LoadPhotos(fileName));
        }

    }

    IEnumerator LoadPhotos(string fileName)
    {
		string path = "file:///" + Application.persistentDataPath + "/" + fileName;
	  	WWW webImage = new WWW(path);
		if(path!=null)
		{
			while (!webImage.isDone)
			{
				yield return webImage;                
			}
			
			Texture2D TextureFromWeb = webImage.texture;
			webImage.Dispose();
			// The sprite covers the whole texture, with its pivot at the bottom-left corner.
			Sprite cachedThumbNail = Sprite.Create(TextureFromWeb, new Rect(0, 0, TextureFromWeb.width, TextureFromWeb.height), new Vector2(0, 0));
			transform.FindChild("Mask/Image").GetComponent<Image>().sprite = cachedThumbNail;
			yield return null;
		}

	  }
}
