/*
 * Shows one character's name and thumbnail on a button and reports the selection when it is
 * clicked. Data must be set before Start, which fills in the name and asks the shared
 * DownloadManager to save the thumbnail to persistent storage. When the download finishes,
 * LoadThumbnail builds a sprite from the saved file, but only if the grandparent object is active.
 * Otherwise, OnEnable starts the load later if the image still shows the "Loading" sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class CharacterInfo : MonoBehaviour {

	DownloadManager downloader;
	Image		CharacterThumbnail;
	Text		CharacterName;
	bool		downloadCompleted = false;
	NewBiosData	biosData = new NewBiosData();
	AudioSource SoundSource;
	
	void Awake() {
		downloader = GameObject.Find ("Loader").GetComponent<DownloadManager>();
	}
	void OnEnable() {
		CharacterThumbnail	= transform.FindChild("Frame/Image").GetComponent<Image>();
		CharacterName		= transform.FindChild("NamePlate/Text").GetComponent<Text>();

		if(this.CharacterThumbnail.sprite.name == "Loading" && downloadCompleted) {
			StartCoroutine("LoadThumbnail");
		}
	}
	void Start () {
		LoadCharacterData();
	}
	
	void Update () {
	}

	public NewBiosData Data
	{
		set{
			biosData = value;
			// Each assignment adds another listener, so setting Data twice makes one click run
			// OnClickCharacter twice.
			GetComponent<Button>().onClick.AddListener(OnClickCharacter);
		}
	}

	void LoadCharacterData()
	{
		CharacterName.text = biosData.CharacterName;
		// The file is saved as CharacterID plus ".png", which is the same name LoadThumbnail reads
		// back.
		downloader.DownloadFile ("http://hubapp.example" + biosData.CharacterThumbnail, Application.persistentDataPath, biosData.CharacterID + ".png" , QueuePriority.VeryHigh, DownloadComplete, DownloadPriority.Normal); 
	}

	public void OnClickCharacter()
	{
		SoundSource = SoundManager.Instance.PlayClip("Sound/Who's who Select", 1f, false);
		Dictionary<string, object> parameters = new Dictionary< string, object > ();
		parameters["Character"]                     = biosData.CharacterName;
		NewUpsightPlugin.FireNewUpsiteEvent         ("Bios_Open", "Who's_Who", "Year_Book", parameters);
		MyTreasureDataPlugin.FireTreasureDataEvent  ("Bios_Open", "Who's_Who", "Year_Book", biosData.CharacterName.ToLower());
		// Stores the clicked character's data in a static field of ScrapBookTransitions.
		ScrapBookTransitions.CurrentCharacterData = biosData;
	}
	
	void DownloadComplete(string path, string fileName) {
		downloadCompleted = true;
		// If the panel is hidden, only the flag is set, and OnEnable does the load later.
		if(transform.parent.parent.gameObject.activeInHierarchy){
			StartCoroutine("LoadThumbnail");
		}
	}

	IEnumerator LoadThumbnail() {
		string fullPath			=	"file:///" + Application.persistentDataPath + "/" + biosData.CharacterID + ".png";
		WWW webImage			=	new WWW (fullPath);

		if (fullPath != null)
		{
			while (!webImage.isDone)
				yield return webImage;
			
			Texture2D TextureFromWeb		= webImage.texture;
			webImage.Dispose();
			// The sprite covers the whole texture with a bottom-left pivot, and SetNativeSize then
			// sizes the image to the texture's pixel dimensions.
			Sprite cachedThumbNail			= Sprite.Create(TextureFromWeb, new Rect(0, 0, TextureFromWeb.width,TextureFromWeb.height), new Vector2(0, 0));
			CharacterThumbnail.sprite		= cachedThumbNail;
			CharacterThumbnail.SetNativeSize();

			yield return null;
		}
    }
}
