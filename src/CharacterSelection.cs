/*
 * Describes a playable character's profile, unlock state and card art, and stores a list of such
 * profiles in a file as JSON. CharacterData converts itself to and from a WyrmTale JSON object,
 * writing its type enum as a name and reading it back by name. CharacterDataSet keeps the list
 * under the "CharacterArray" key. LoadFromFile parses the file text and replaces the list, while
 * SaveToFile converts each entry and writes the serialized text out. Several profile fields appear
 * in neither converter and so keep their defaults after a load.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using WyrmTale;

public class CharacterData
{
    public string               m_sCharacteThumbnail;
    public string               m_sTrumpCardSprite;
    public string               m_sTrumpCardFlipSideSprite;

    public bool                 m_bUnlocked;
	public bool                 m_bNew;

    public int                  m_iID;
    public string               m_sName;
    public string               m_sOffSpringOf;
    public string               m_sParentStory;
    public string               m_sRoomMate;
    public string               m_sDesire;
    public string               m_sMagicTouch;
    public string               m_sRomanceStatus;
    public string               m_sCurseMoment;
    public string               m_sFavSubject;
    public string               m_sLeastFavSubject;
    public string               m_sBestFriend;
    public int                  m_iLevel;
    public EType                m_eType;
    public string               m_sDOB;
    public string               m_sSunSign;
    public string               m_sFavFood;
    public string               m_sFavQuote;
    public string               m_sPunchLine;
    /// <summary>
    /// Written to and read from the "Feeds" key as a string array.
    /// </summary>
    public string[]             m_pszFeeds;
    public string               m_sPersonality;

    #region JSON Converter

    /// <summary>
    /// Writes nineteen keys; m_sOffSpringOf, m_iLevel, m_sDOB, m_sSunSign, m_sFavFood, m_sFavQuote
    /// and m_sPunchLine are left out both here and in the reader, so they do not survive a save and
    /// load.
    /// </summary>
    public static implicit operator JSON(CharacterData Rhs)
    {
        return new JSON { ["CharacterID"] = Rhs.m_iID,
			["CharacterName"] = Rhs.m_sName,
			["Type"] = Rhs.m_eType.ToString(),
			["ThumbNail"] = Rhs.m_sCharacteThumbnail,
			["TrumpCard"] = Rhs.m_sTrumpCardSprite,
			["CardFlipSide"] = Rhs.m_sTrumpCardFlipSideSprite,
			["Feeds"] = Rhs.m_pszFeeds,
			["Unlocked"] = Rhs.m_bUnlocked,
			["ParentsStory"] = Rhs.m_sParentStory,
			["Roommate"] = Rhs.m_sRoomMate,
			["Desire"] = Rhs.m_sDesire,
			["MagicTouch"] = Rhs.m_sMagicTouch,
			["RomanceStatus"] = Rhs.m_sRomanceStatus,
			["CurseMoment"] = Rhs.m_sCurseMoment,
			["FavSubject"] = Rhs.m_sFavSubject,
			["LeastFavSubject"] = Rhs.m_sLeastFavSubject,
			["BestFriend"] = Rhs.m_sBestFriend,
			["NewCharacter"] = Rhs.m_bNew
			,["Personality"] = Rhs.m_sPersonality
		};
    }

    public static explicit operator CharacterData(JSON Rhs)
    {
        CharacterData Character = new CharacterData
        {
			m_iID					= Rhs.ToInt("CharacterID"),
			m_sName					= Rhs.ToString("CharacterName"),
			m_sCharacteThumbnail	= Rhs.ToString("ThumbNail"),
			m_sTrumpCardSprite		= Rhs.ToString("TrumpCard"),
			m_sTrumpCardFlipSideSprite = Rhs.ToString("CardFlipSide"),
			m_bUnlocked				= Rhs.ToBoolean("Unlocked"),
			m_sParentStory			= Rhs.ToString("ParentsStory"),
			m_sRoomMate				= Rhs.ToString("Roommate"),
			m_sDesire				= Rhs.ToString("Desire"),
			m_sMagicTouch			= Rhs.ToString("MagicTouch"),
			m_sRomanceStatus		= Rhs.ToString("RomanceStatus"),
			m_sCurseMoment			= Rhs.ToString("CurseMoment"),
			m_sFavSubject			= Rhs.ToString("FavSubject"),
			m_sLeastFavSubject		= Rhs.ToString("LeastFavSubject"),
			m_sBestFriend			= Rhs.ToString("BestFriend"),
			m_bNew					= Rhs.ToBoolean("NewCharacter"),
			m_sPersonality			= Rhs.ToString("Personality")
		};

		// Type is matched by exact, case-sensitive enum name: "Rebel" gives Rebel, while "rebel"
		// or any other unmatched name falls through to None.
		if (Rhs.ToString("Type") == EType.Royal.ToString())
		{
			Character.m_eType		= EType.Royal;
		}
		else if (Rhs.ToString("Type") == EType.Rebel.ToString())
		{
			Character.m_eType		= EType.Rebel;
		}
		else
		{
			Character.m_eType		= EType.None;
		}
		Character.m_pszFeeds		= Rhs.ToArray<string>("Feeds");

		return Character;
    }

    #endregion
    #region OverrideOperators

    /// <summary>
    /// Converts each element in order through the explicit operator; an empty input gives an empty
    /// array.
    /// </summary>
    public static CharacterData[] Array(JSON[] Rhs)
    {
        List<CharacterData> Characters			= new List<CharacterData>();
        for (int iCharacter = 0; iCharacter < Rhs.Length; iCharacter++)
        {
            Characters.Add((CharacterData)Rhs[iCharacter]);
        }
        return Characters.ToArray();
    }

	#endregion

	public CharacterData()
    {

	}
}

public class CharacterDataSet : ISeralizable
{
    /// <summary>
    /// Replaced wholesale by LoadFromFile and read in order by SaveToFile.
    /// </summary>
    public List<CharacterData>  m_pszCharacters;
    public CharacterDataSet()
    {
        m_pszCharacters			= new List<CharacterData>();
    }

    public bool LoadFromFile(string filename)
    {
        // A missing file is the only case reported as false, and the list is then left as it was.
        if (File.Exists(filename) == false)
        {
            return false;
        }
        string data				= File.ReadAllText(filename);
        // An empty file also returns true without touching the list.
        if (data != string.Empty)
        {
            var json			= new JSON { serialized = data };
            CharacterData[] mdata	= CharacterData.Array(json.ToArray<JSON>("CharacterArray"));
            // The list is cleared only after the whole array has been converted, so an exception
            // during conversion leaves the previous list in place.
            m_pszCharacters.Clear();

            for (int iIndex = 0; iIndex < mdata.Length; iIndex++)
            {
                m_pszCharacters.Add(mdata[iIndex]);
            }
        }

        return true;
    }

    public bool SaveToFile(string filename)
    {
        var json				= new JSON();
        // The array is sized to the list first and then filled slot by slot, with each character
        // converted through the implicit JSON operator.
        json["CharacterArray"] = new JSON[m_pszCharacters.Count];
        for (int iIndex = 0; iIndex < m_pszCharacters.Count; iIndex++)
        {
            (json["CharacterArray"] as JSON[])[iIndex] = (JSON)m_pszCharacters[iIndex];
        }

        // Text is written only when serialization produced something; WriteAllText replaces any
        // existing file contents.
        if (json.serialized != string.Empty)
        {
            if (File.Exists(filename) == false)
            {
                FileStream fs		= File.Create(filename);
                fs.Close();
                fs.Dispose();
            }
            File.WriteAllText(filename, json.serialized);
        }
        // Returns true on every path that finishes, so failures surface only as exceptions from
        // the file calls.
        return true;
    }
}
