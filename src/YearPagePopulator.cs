/*
 * Fills two yearbook pages with character entries when the object wakes. Awake loads the bio list
 * first, then instantiates one BiosCharacter prefab per entry. Each entry is placed by its index
 * under a Royal or Rebel group on one of the two pages, has its button wired to a
 * PageFlipTransitions flip and is handed its NewBiosData.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;

public class YearPagePopulator : MonoBehaviour
{
	private List<NewBiosData> bios;
	private DownloadManager downloader;

	public Transform YearPageOne;
	public Transform YearPageTwo;
	private AudioSource SoundSource;
	public Font RussianFont;

	private void Awake()
	{
		downloader = transform.root.GetComponent<DownloadManager>();
		bios = new List<NewBiosData>();
		LoadBiosData();
		PopulateYearBook();
	}

	private void Start()
	{
		Helper.CheckConnectivity();
		SoundSource = SoundManager.Instance.PlayMusic("Sound/who's who_background music", 1f, true);
	}
	
	public void LoadBiosData()
	{
		var tempData = "";
		// Prefers a language-specific Bios_<language>.JSON in persistent data and falls back to
		// the bundled Data/Bios text asset.
		if (File.Exists(Application.persistentDataPath + "/Bios_" + LocalizationManager.Instance.GetCurrentLanguage() + ".JSON"))
		{
			tempData = File.ReadAllText(Application.persistentDataPath + "/Bios_" + LocalizationManager.Instance.GetCurrentLanguage() + ".JSON");
		}
		else
		{
			TextAsset TempJSON = (TextAsset)Resources.Load("Data/Bios", typeof(TextAsset));
			tempData = TempJSON.text;
		}
		bios = NewBiosData.GetAllDataFromJson(tempData);
	}
	
	private void PopulateYearBook()
	{
		for(int iCounter = 0; iCounter < bios.Count; iCounter++)
		{
			GameObject TempObj = Instantiate(Resources.Load("BiosCharacter")) as GameObject;
			// Indices go in blocks of four: 0-3 page one Royal, 4-7 page one Rebel, 8-11 page two
			// Royal, 12-15 page two Rebel, so index 9 lands in page two Royal; index 16 or higher
			// matches no branch and gets no parent or listener but still receives its data.
			if(iCounter >= 0 && iCounter < 4)
			{	
				TempObj.transform.SetParent(YearPageOne.FindChild("Royal"), false);
				TempObj.GetComponent<Button>().onClick.AddListener(GetComponent<PageFlipTransitions>().YearOne2ScrapMain);				
			}
			else if(iCounter >= 4 && iCounter < 8)
			{	
				TempObj.transform.SetParent(YearPageOne.FindChild("Rebel"), false);
				TempObj.GetComponent<Button>().onClick.AddListener(GetComponent<PageFlipTransitions>().YearOne2ScrapMain);				
			}			
			else if(iCounter >= 8 && iCounter < 12)
			{	
				TempObj.transform.SetParent(YearPageTwo.FindChild("Royal"), false);
				TempObj.GetComponent<Button>().onClick.AddListener(GetComponent<PageFlipTransitions>().YearTwo2ScrapMain);				
			}			
			else if(iCounter >= 12 && iCounter < 16)
			{	
				TempObj.transform.SetParent(YearPageTwo.FindChild("Rebel"), false);
				TempObj.GetComponent<Button>().onClick.AddListener(GetComponent<PageFlipTransitions>().YearTwo2ScrapMain);				
			}
			TempObj.GetComponent<CharacterInfo>().Data = bios[iCounter];
		}
	}
}
