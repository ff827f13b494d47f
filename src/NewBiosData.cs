/*
 * Turns a JSON text into a list of character bio records. GetAllDataFromJson reads the
 * "CharactersList" array and builds one NewBiosData per entry. Most text fields go through
 * DecodeHtmlChars, but the portrait path and the photo strings are copied as they are. Seven of
 * the fields come from the "Bios" array by position rather than by key.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class NewBiosData
{
	public string CharacterID;
	public string CharacterName;
	public string CharacterThumbnail;
	public string Birthday;
	public string StarSign;
	public string PowerfulQualities;
	public string FavoriteFood;
	public string Quote;
	public string Banner;
	public string Legacy;
	public string Type;
	public bool Unlocked;
	public string ParentsStory;
	public string Roommate;
	public List<string> Photos;
	public string SecretDesire;
	public string MagicTouch;
	public string StorybookRomance;
	public string CursesMoment;
	public string FavoriteSubject;
	public string LeastFavoriteSubject;
	public string BestFriends;
	public List<NewBiosData> NewBiosDataList;

	/// <summary>
	/// Builds a new list on each call and returns it. The list is not stored in NewBiosDataList.
	/// </summary>
	public  static List<NewBiosData> GetAllDataFromJson(string content) // just need a string
	{
        var newBiosDataJson = JSONNode.Parse(content);
		List<NewBiosData> newBiosDatalist = new List<NewBiosData>();

        // When the parsed node is null, the loop is skipped and an empty list is returned.
        if (newBiosDataJson != null) {
            var characterList = (JSONArray)newBiosDataJson["CharactersList"];
            for (int i = 0; i < characterList.Count; i++)
            {
				NewBiosData NBD = new NewBiosData();
				// Photos is created before any JSON is read, so a character with an empty
				// PhotoGallery ends up with an empty list, not null.
				NBD.Photos = new List<string>();
            	NBD.CharacterID = ((string)characterList[i]["CharacterID"]).DecodeHtmlChars();
                NBD.CharacterName = ((string)characterList[i]["CharacterName"]).DecodeHtmlChars();
                // The JSON key here is "PortraitImage", not "CharacterThumbnail", and the value is
                // not passed through DecodeHtmlChars.
                NBD.CharacterThumbnail = (string)characterList[i]["PortraitImage"];
                NBD.Birthday = ((string)characterList[i]["Birthday"]).DecodeHtmlChars();
                NBD.StarSign = ((string)characterList[i]["StarSign"]).DecodeHtmlChars();
                NBD.PowerfulQualities = ((string)characterList[i]["PowerfulQualities"]).DecodeHtmlChars();
                // The JSON key contains a space ("Favorite Food"), unlike the other keys.
                NBD.FavoriteFood = ((string)characterList[i]["Favorite Food"]).DecodeHtmlChars();
                NBD.Quote = ((string)characterList[i]["Quote"]).DecodeHtmlChars();
                NBD.Banner = ((string)characterList[i]["Banner"]).DecodeHtmlChars();
                NBD.Legacy = ((string)characterList[i]["Legacy"]).DecodeHtmlChars();
                NBD.Type = ((string)characterList[i]["Type"]).DecodeHtmlChars();
                NBD.Unlocked = characterList[i]["Unlocked"].AsBool;
                NBD.ParentsStory = ((string)characterList[i]["ParentsStory"]).DecodeHtmlChars();
                NBD.Roommate = ((string)characterList[i]["Roommate"]).DecodeHtmlChars();
                // The Bios entries are read by index 0 to 6, so their order in the JSON must match
                // this field order. Only each entry's "Value" is read.
                var bios = (JSONArray)characterList[i]["Bios"];
                NBD.SecretDesire = ((string)bios[0]["Value"]).DecodeHtmlChars();
                NBD.MagicTouch = ((string)bios[1]["Value"]).DecodeHtmlChars();
                NBD.StorybookRomance = ((string)bios[2]["Value"]).DecodeHtmlChars();
                NBD.CursesMoment = ((string)bios[3]["Value"]).DecodeHtmlChars();
                NBD.FavoriteSubject = ((string)bios[4]["Value"]).DecodeHtmlChars();
                NBD.LeastFavoriteSubject = ((string)bios[5]["Value"]).DecodeHtmlChars();
                NBD.BestFriends = ((string)bios[6]["Value"]).DecodeHtmlChars();
                var photoGallery = (JSONArray)characterList[i]["PhotoGallery"];
                for (int j=0;j< photoGallery.Count; j++)
                {
					NBD.Photos.Add((string)photoGallery[j]);
                }
                newBiosDatalist.Add(NBD);
            }
        }
		return newBiosDatalist;
	}
}
