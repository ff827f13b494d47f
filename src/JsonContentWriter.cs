/*
 * Prepares the JSON, HTML and archive data the game reads from persistent storage, then fetches
 * online feeds. Start sorts bundled streaming-asset names into two lists: files missing from
 * persistent storage go to filesNamesToCopy, while save files that already exist go to
 * filesToMerge and set a matching outdated flag. Two coroutines then run side by side:
 * MoveFilesForMerge writes the bundled versions of the merge files under a Temp_ prefix, and
 * StreamAllFiles copies the missing files. StreamAllFiles then waits for MoveFilesForMerge,
 * unpacks the archive, runs each flagged merge and deletes its temp file. Only after that does it
 * signal completion and start the bulletin, video and character-bio downloads.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System.IO;
using System;
using System.Collections.Generic;

public class JsonContentWriter : MonoBehaviour {

	/// <summary>
	/// Names are relative to both the streaming-assets and the persistent-data folders; Start and
	/// CopyPlatformSpecificData fill the list, and StreamAllFiles reads it and skips any name
	/// already present in persistent storage.
	/// </summary>
	public List<string> filesNamesToCopy;
	public List<string> filesToMerge;
	#region private member
	/// <summary>
	/// Set by StreamAllFiles only when it actually copies the zip during this run, so an archive
	/// already in persistent storage is not unpacked again.
	/// </summary>
	private bool m_bUnzipArchive;
	/// <summary>
	/// Start sets each of the four outdated flags when that save file already exists;
	/// StreamAllFiles then merges the matching Temp_ copy and clears the flag.
	/// </summary>
	private bool m_bDressupOutDated;
	private bool m_bMakeASceneOutDated;
	private bool m_bDollDataOutDated;
	private bool m_bDollDressSavingDataOutDated;
	/// <summary>
	/// Handle of the MoveFilesForMerge run; StreamAllFiles yields on it so that it resumes only
	/// after every Temp_ file has been written.
	/// </summary>
	private Coroutine m_ptrMoveFilesForMerge;
	#endregion

	/// <summary>
	/// OnEnable runs before Start, so this call happens before any file is queued or copied.
	/// </summary>
	private void OnEnable() {
		UnityYoutubeBinding.CheckAndroidVersion();
	}

	// Use this for initialization
	void Start () {
		// The default is written only when the key is missing, so an existing value is kept.
		if(!PlayerPrefs.HasKey("MasTutorial"))
			PlayerPrefs.SetInt("MasTutorial", 0);
		Helper.CheckConnectivity();
		m_bUnzipArchive = false;
		m_bDressupOutDated = false;
		m_bMakeASceneOutDated = false;
		m_bDollDressSavingDataOutDated = false;
		m_bDollDataOutDated = false;
		filesNamesToCopy = new List<string>();
		filesToMerge = new List<string>();
		// A missing save file is copied fresh from the bundle; an existing one is kept and merged
		// with the bundled copy instead. The next three files follow the same pattern.
		if(!File.Exists(Application.persistentDataPath + "/DressUpData.JSON"))
			filesNamesToCopy.Add("DressUpData.JSON");
		else {
			m_bDressupOutDated = true;
			filesToMerge.Add("DressUpData.JSON");
		}
		
		if(!File.Exists(Application.persistentDataPath + "/MakeSceneData.JSON")) 
			filesNamesToCopy.Add("MakeSceneData.JSON");
		else {
			m_bMakeASceneOutDated = true;
			filesToMerge.Add("MakeSceneData.JSON");
		}
		
		if(!File.Exists(Application.persistentDataPath + "/DollData.JSON"))
			filesNamesToCopy.Add("DollData.JSON");
		else {
			m_bDollDataOutDated = true;
			filesToMerge.Add("DollData.JSON");
		}
			
		if(!File.Exists(Application.persistentDataPath + "/DollDressSavingData.JSON"))
			filesNamesToCopy.Add("DollDressSavingData.JSON");
		else {
			m_bDollDressSavingDataOutDated = true;
			filesToMerge.Add("DollDressSavingData.JSON");
		}

		// CharacterData is re-copied on every launch. The existing file is deleted first because
		// StreamAllFiles skips any name that is already in persistent storage.
		if(File.Exists(Application.persistentDataPath + "/CharacterData.JSON")) {
			File.Delete(Application.persistentDataPath + "/CharacterData.JSON");	
			filesNamesToCopy.Add("CharacterData.JSON");
		}
		else
			filesNamesToCopy.Add("CharacterData.JSON");

		// Puzzle packs 0 to 11 are queued one by one, so only the missing ones are copied; for
		// example, if only PuzzlePacks_3.JSON exists, the other eleven are queued.
		for(int i = 0; i < 12; ++i)
		{
			if(!File.Exists(Application.persistentDataPath + "/PuzzlePacks_" + i + ".JSON"))
				filesNamesToCopy.Add("PuzzlePacks_" + i + ".JSON");
		}

		// The HOG files are queued only while Beach.Json is absent, and StreamAllFiles still skips
		// each one that already exists.
		if(!File.Exists(Application.persistentDataPath + "/Beach.Json"))
		{
			filesNamesToCopy.Add("HOG_Cafeteria_E.Json");
			filesNamesToCopy.Add("HOG_DaringRosabella_E.Json");
			filesNamesToCopy.Add("HOG_PinkGroup_E.Json");
			filesNamesToCopy.Add("HOG_Finale_E.Json");
			filesNamesToCopy.Add("HOG_SnowAngle_E.Json");
			filesNamesToCopy.Add("HOG_Cindrella_E.Json");
		    filesNamesToCopy.Add("HOG_Cafeteria_M.Json");
			filesNamesToCopy.Add("HOG_DaringRosabella_M.Json");
			filesNamesToCopy.Add("HOG_PinkGroup_M.Json");
			filesNamesToCopy.Add("HOG_Finale_M.Json");
			filesNamesToCopy.Add("HOG_SnowAngle_M.Json");
			filesNamesToCopy.Add("HOG_Cindrella_M.Json");
		}

		// The copy list must be complete at this point, because StreamAllFiles starts iterating
		// filesNamesToCopy as soon as its coroutine begins.
		CopyPlatformSpecificData();
		// Both coroutines start in the same frame and interleave; the handle stored here lets
		// StreamAllFiles wait for this one before merging.
		m_ptrMoveFilesForMerge = StartCoroutine(MoveFilesForMerge(filesToMerge));
		StartCoroutine(StreamAllFiles());
		PollAPI.Instance.Init();
	}

	/// <summary>
	/// Queues the localization tables, purchase-pack data, legal pages and the release_dg archive
	/// without checking for them here. StreamAllFiles skips any that already exist, so a copy in
	/// persistent storage is not overwritten from the bundle.
	/// </summary>
	private void CopyPlatformSpecificData()
	{
		filesNamesToCopy.Add("En.JSON");
		filesNamesToCopy.Add("Fr.JSON");
		filesNamesToCopy.Add("It.JSON");
		filesNamesToCopy.Add("Br.JSON");
		filesNamesToCopy.Add("Es.JSON"); 
		filesNamesToCopy.Add("De.JSON");
		filesNamesToCopy.Add("Ru.JSON");
		filesNamesToCopy.Add("Tr.JSON");
		filesNamesToCopy.Add("Pl.JSON");

		filesNamesToCopy.Add("PurchasePack_character.JSON");
		filesNamesToCopy.Add("PurchasePack_character2.JSON");
		filesNamesToCopy.Add("PurchasePack_mirror.JSON");
		filesNamesToCopy.Add("PurchasePack_puzzle.JSON");
		filesNamesToCopy.Add("PurchasePack_storybook.JSON");
		filesNamesToCopy.Add("PurchasePack_storybook2.JSON");
		filesNamesToCopy.Add("PurchasePack_winterpack.JSON");
		filesNamesToCopy.Add("Eula.html");
		filesNamesToCopy.Add("EulaNotUS.html");
		filesNamesToCopy.Add("Android_EULA.html");
		filesNamesToCopy.Add("Privacy.html");
		filesNamesToCopy.Add("release_dg.zip");
	}

	/// <summary>
	/// Copies the bundled version of each name to persistentDataPath with a Temp_ prefix, for
	/// example DressUpData.JSON to Temp_DressUpData.JSON, and leaves the player's own file
	/// untouched. Reads go through WWW with a file URI because on Android the streaming assets sit
	/// inside the package rather than in a plain folder.
	/// </summary>
	private IEnumerator MoveFilesForMerge(List<string> files)
	{
		string fromPath = Application.streamingAssetsPath + "/";
		string toPath = Application.persistentDataPath + "/Temp_";
		foreach(string fileName in files)
		{
			WWW wStream = new WWW(new System.Uri(fromPath + fileName).ToString());
			yield return wStream;
			while(!wStream.isDone)
			{
				yield return null;
			}
			// WriteAllBytes replaces any Temp_ file left over from an earlier run.
			File.WriteAllBytes(toPath + fileName, wStream.bytes);
		}
	}

	/// <summary>
	/// Copies every queued file that is still missing. It then waits for the Temp_ files, unpacks
	/// the archive, merges the outdated saves and loads localization, in that order, before
	/// signalling that file IO is finished.
	/// </summary>
	private IEnumerator StreamAllFiles ()
	{
		string fromPath = Application.streamingAssetsPath + "/";
		string toPath = Application.persistentDataPath + "/";
		foreach(string fileName in filesNamesToCopy)
		{
			// This check is what keeps the unconditional names from CopyPlatformSpecificData from
			// overwriting existing copies.
			if(File.Exists(Application.persistentDataPath + "/" + fileName))
				continue;
			// Only the archive name ends in zip. It is skipped when ANDROID_VERSION_5 has been
			// stored with a value other than 1 (LoaderScript.AndroidVersionCheck writes 1 or 0),
			// and it is copied when the key was never set.
			if(fileName.Substring(fileName.Length - 3, 3) == "zip") {
				if(PlayerPrefs.HasKey("ANDROID_VERSION_5") && PlayerPrefs.GetInt("ANDROID_VERSION_5") != 1)
					continue;
				m_bUnzipArchive = true;
			}
			WWW wStream = new WWW(new System.Uri(fromPath + fileName).ToString());
			yield return wStream;
			while(!wStream.isDone)
			{
				yield return null;
			}
			File.WriteAllBytes(toPath + fileName, wStream.bytes);
		}
		// The merges below read the Temp_ files that MoveFilesForMerge writes.
		yield return m_ptrMoveFilesForMerge;
		// Unpacks into a release_dg folder next to the archive, and only on the run that copied
		// it.
		if(m_bUnzipArchive)
			Helper.UnZipArchive(toPath + "release_dg.zip", toPath + "release_dg");
		// Each merge block builds a fresh collection, passes it the Temp_ path, then deletes the
		// temp file and clears the flag.
		if(m_bDressupOutDated) {
			DressUpDataCollection dressupCollection = new DressUpDataCollection();
			dressupCollection.MergeWith(Application.persistentDataPath + "/Temp_DressUpData.JSON");
			File.Delete(Application.persistentDataPath + "/Temp_DressUpData.JSON");
			m_bDressupOutDated = false;
		}

		if(m_bMakeASceneOutDated) {
			MakeSceneDataCollection makeSceneCollection = new MakeSceneDataCollection();
			makeSceneCollection.MergeWith(Application.persistentDataPath + "/Temp_MakeSceneData.JSON");
			File.Delete(Application.persistentDataPath + "/Temp_MakeSceneData.JSON");
			m_bMakeASceneOutDated = false;
		}

		if(m_bDollDressSavingDataOutDated) {
			DollDressSavingDataCollection dollDressSavingCollection = new DollDressSavingDataCollection();
			dollDressSavingCollection.MergeWith(Application.persistentDataPath + "/Temp_DollDressSavingData.JSON");
			File.Delete(Application.persistentDataPath + "/Temp_DollDressSavingData.JSON");
			m_bDollDressSavingDataOutDated = false;
		}

		if(m_bDollDataOutDated) {
			DollDataCollection makeASceneDollCollection = new DollDataCollection();
			makeASceneDollCollection.MergeWith(Application.persistentDataPath + "/Temp_DollData.JSON");
			File.Delete(Application.persistentDataPath + "/Temp_DollData.JSON");
			m_bDollDataOutDated = false;
		}

		// Runs after all copies, including the language tables queued by CopyPlatformSpecificData.
		LocalizationManager.Instance.LoadUsingSystemLanguage();
        // The first child of the AndroidLocalNotification object is enabled only once the files
        // are in place.
        GameObject.Find("AndroidLocalNotification").transform.GetChild(0).gameObject.SetActive(true);
		// Listeners for this event and readers of MainSwipeLoad.BFileIOComplete can rely on every
		// copy and merge having finished.
		EventHandler.TriggerEvent(EEventID.EVENT_FILE_COPY_COMPLETED, null);
		CreateBulletinFolder();
		// The three downloads run concurrently and nothing waits for them, so completion is
		// signalled before they finish.
		StartCoroutine(GetBulletinInfo());
		StartCoroutine(TryGetVideos());
        // Started by name, which Unity resolves to the LoadNewBiosJSON coroutine on this
        // component.
        StartCoroutine("LoadNewBiosJSON");
        MainSwipeLoad.BFileIOComplete = true;
	
	}


	/// <summary>
	/// Creates the folder only if it is absent; GetBulletinInfo also calls it to recreate the
	/// folder after deleting it.
	/// </summary>
	private void CreateBulletinFolder(){
		if(!Directory.Exists(Application.persistentDataPath + "/BulletinImages"))
		{
			Directory.CreateDirectory(Application.persistentDataPath + "/BulletinImages");
		}
	}

    /// <summary>
    /// Downloads the character list and saves it as Bios_ followed by the converted language code.
    /// The language comes from LocalizationManager, not from the device setting that the other two
    /// downloads use.
    /// </summary>
    private IEnumerator LoadNewBiosJSON()
    {
        if (Helper.gBLastConnectionState)
        {

            string jsonLink = "http://content.example/en-US/hubapp/ios/json/characterslist.json";
            string systemLang = Application.systemLanguage.ToString();

            systemLang = LocalizationManager.Instance.GetCurrentLanguage();
            // The code is the first two letters of the language name in lower case, overridden for
            // names whose prefix does not match a feed; for example, Portuguese gives po, which is
            // replaced by br, while French stays fr.
            string switchString = systemLang.Substring(0, 2).ToLower();

            if (systemLang == "Polish")
                switchString = "pl";
            else if (systemLang == "Turkish")
                switchString = "tr";
            else if (systemLang == "German")
                switchString = "de";
            else if (systemLang == "Portuguese")
                switchString = "br";
            else if (systemLang == "Spanish")
                switchString = "es";
            // Unknown codes fall back to the English feed but keep their own code in the file
            // name; for example, Japanese fetches the English list into a Bios_ file named with
            // ja.
            switch (switchString)
            {
                case "en":
                    jsonLink = "http://content.example/en-US/hubapp/ios/json/characterslist.json";
                    break;
                case "fr":
                    jsonLink = "http://content.example/fr-fr/hubapp/ios/json/characterslist.json";
                    break;
                case "it":
                    jsonLink = "http://content.example/it-it/hubapp/ios/json/characterslist.json";
                    break;
                case "de":
                case "ge":
                    jsonLink = "http://content.example/de-de/hubapp/ios/json/characterslist.json";
                    break;
                case "pt":
                case "po":
                case "br":
                    jsonLink = "http://content.example/pt-br/hubapp/ios/json/characterslist.json";
                    break;
                case "ru":
                    jsonLink = "http://content.example/ru-ru/hubapp/ios/json/characterslist.json";
                    break;
                case "es":
                case "sp":
                    jsonLink = "http://content.example/es-lam/hubapp/ios/json/characterslist.json";
                    break;
                case "pl":
                    jsonLink = "http://content.example/pl-pl/hubapp/ios/json/characterslist.json";
                    break;
                case "tu":
                case "tr":
                    jsonLink = "http://content.example/tr-tr/hubapp/ios/json/characterslist.json";
                    break;
                default:
                    jsonLink = "http://content.example/en-US/hubapp/ios/json/characterslist.json";
                    break;
            }

            Debug.Log(switchString);

            if (jsonLink != null && jsonLink != string.Empty)
            {
                WWW NetStream = new WWW(jsonLink);
                yield return NetStream;
                // Only a download with no error overwrites the saved list; a failed request leaves
                // the previous file in place.
                if (string.IsNullOrEmpty(NetStream.error))
                    File.WriteAllText(Application.persistentDataPath + "/Bios_" + switchString.Pascal() + ".JSON", NetStream.text);
            }
        }
        
    }
	/// <summary>
	/// Downloads the bulletin board for the device language and stores it under the language code,
	/// which falls back to en.
	/// </summary>
	private IEnumerator GetBulletinInfo ()
	{
		if(Helper.gBLastConnectionState) {
			string jsonLink = string.Empty;
			string systemLang = Application.systemLanguage.ToString();
			// Uses the same language-code mapping as LoadNewBiosJSON.
			string switchString = systemLang.Substring(0, 2).ToLower();
			if(systemLang == "Polish")
				switchString = "pl";
			else if(systemLang == "Turkish")
				switchString = "tr";
			else if(systemLang == "German")
				switchString = "de";
			else if(systemLang == "Portuguese")
				switchString = "br";
			else if(systemLang == "Spanish")
				switchString = "es";
			switch(switchString) {
				case "en":
					jsonLink = "http://content.example/en-us/hubapp/ios/json/bulletinboard.json";
					break;
				case "fr":
					jsonLink = "http://content.example/fr-fr/hubapp/ios/json/bulletinboard.json";
					break;
				case "it":
					jsonLink = "http://content.example/it-it/hubapp/ios/json/bulletinboard.json";
					break;
				case "de": case "ge":
					jsonLink = "http://content.example/de-de/hubapp/ios/json/bulletinboard.json";
					break;
				case "pt": case "po": case "br":
					jsonLink = "http://content.example/pt-br/hubapp/ios/json/bulletinboard.json";
					break;
				case "ru":
					jsonLink = "http://content.example/ru-ru/hubapp/ios/json/bulletinboard.json";
					break;
				case "es": case "sp":
					jsonLink = "http://content.example/es-lam/hubapp/ios/json/bulletinboard.json";
					break;
				case "pl":
					jsonLink = "http://content.example/pl-pl/hubapp/ios/json/bulletinboard.json";
					break;
				case "tu": case "tr":
					jsonLink = "http://content.example/tr-tr/hubapp/ios/json/bulletinboard.json";
					break;
			        default:
					switchString = "en";	// the English feed, under the name BulletinManager reads
					jsonLink = "http://content.example/en-us/hubapp/ios/json/bulletinboard.json";
					break;
			}
			if(jsonLink != string.Empty)
			{
				WWW NetStream = new WWW(jsonLink);
				yield return NetStream;
				// Empty responses are ignored, and a response without publishedDate is not saved
				// on any path.
				if(NetStream.text != string.Empty){
					JSONNode jsonTemp = JSON.Parse(NetStream.text);
					// With the file present, there are three cases: a missing stamp writes the
					// file and the stamp; a stamp equal to publishedDate keeps everything; a
					// different stamp clears the image folder, stores the new stamp and replaces
					// the file.
					if(File.Exists(Application.persistentDataPath + "/BulletinInfo" + switchString.Pascal() + ".JSON")){
						if(jsonTemp["publishedDate"] != null){
							Debug.Log(jsonTemp["publishedDate"].ToString() + "   ****************  " + PlayerPrefs.GetString("BulletinTimeStamp"));
							if(PlayerPrefs.HasKey("BulletinTimeStamp")){
								// BulletinTimeStamp is a single pref shared by all languages and
								// is compared with the string form of the publishedDate node.
								if(PlayerPrefs.GetString("BulletinTimeStamp") != jsonTemp["publishedDate"].ToString()){
									Debug.Log("Has player prefs but Bulletin has changed");
									if(Directory.Exists(Application.persistentDataPath + "/BulletinImages")){
										Debug.Log("deleting the image directory");
										// The recursive delete drops the images cached for the
										// previous bulletin, and the folder is recreated empty
										// right away.
										Directory.Delete(Application.persistentDataPath + "/BulletinImages", true);
										CreateBulletinFolder();
									}
									PlayerPrefs.SetString("BulletinTimeStamp", jsonTemp["publishedDate"].ToString());
									File.Delete(Application.persistentDataPath + "/BulletinInfo" + switchString.Pascal() + ".JSON");
									File.WriteAllText(Application.persistentDataPath + "/BulletinInfo" + switchString.Pascal() + ".JSON", NetStream.text);
								}
								else{
									Debug.Log("Has player prefs and Bulletin board did not change");
								}
							}
							else{
								Debug.Log("Did not have player prefs Bulletin has been created");
								File.WriteAllText(Application.persistentDataPath + "/BulletinInfo" + switchString.Pascal() + ".JSON", NetStream.text);
								PlayerPrefs.SetString("BulletinTimeStamp", jsonTemp["publishedDate"].ToString());
							}
						}
					}
					else{
						// *** persistent data got deleted ***
						if(jsonTemp["publishedDate"] != null){
							Debug.Log("persistent data got deleted, new bulletin json has been created");
							File.WriteAllText(Application.persistentDataPath + "/BulletinInfo" + switchString.Pascal() + ".JSON", NetStream.text);
							PlayerPrefs.SetString("BulletinTimeStamp", jsonTemp["publishedDate"].ToString());
						}
					}
				}
			}
		}
		else
			Debug.Log("No intenet connectivity");
	}

	/// <summary>
	/// Downloads the video list for the device language into a single Videos.JSON whatever the
	/// language, keeping it only when the request has no error and returns text.
	/// </summary>
	private IEnumerator TryGetVideos ()
	{
		if(Helper.gBLastConnectionState) {
			string jsonLink = string.Empty;
			string systemLang = Application.systemLanguage.ToString();
			string switchString = systemLang.Substring(0, 2).ToLower();
			if(systemLang == "Polish")
				switchString = "pl";
			else if(systemLang == "Turkish")
				switchString = "tr";
			else if(systemLang == "German")
				switchString = "de";
			else if(systemLang == "Portuguese")
				switchString = "br";
			else if(systemLang == "Spanish")
				switchString = "es";
			switch(switchString) {
				case "en":
					jsonLink = "http://content.example/en-us/hubapp/ios/json/video.json";
					break;
				case "fr":
					jsonLink = "http://content.example/fr-fr/hubapp/ios/json/video.json";
					break;
				case "it":
					jsonLink = "http://content.example/it-it/hubapp/ios/json/video.json";
					break;
				case "de": case "ge":
					jsonLink = "http://content.example/de-de/hubapp/ios/json/video.json";
					break;
				case "pt": case "po": case "br":
					jsonLink = "http://content.example/pt-br/hubapp/ios/json/video.json";
					break;
				case "ru":
					jsonLink = "http://content.example/ru-ru/hubapp/ios/json/video.json";
					break;
				case "es": case "sp":
					jsonLink = "http://content.example/es-lam/hubapp/ios/json/video.json";
					break;
				case "pl":
					jsonLink = "http://content.example/pl-pl/hubapp/ios/json/video.json";
					break;
				case "tu": case "tr":
					jsonLink = "http://content.example/tr-tr/hubapp/ios/json/video.json";
					break;
				default:
					jsonLink = "http://content.example/en-us/hubapp/ios/json/video.json";
					break;
			}
			WWW NetStream = new WWW(jsonLink);
			yield return NetStream;
			if(string.IsNullOrEmpty(NetStream.error) && NetStream.text != string.Empty){
				Debug.Log("Fetching online content...");
				File.WriteAllText(Application.persistentDataPath + "/Videos.JSON", NetStream.text);
			}
		}
		else{
			Debug.Log("Online content cannto be reached...");
		}
	}
}
