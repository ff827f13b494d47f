/*
 * Holds one character's profile: sprites, unlock and new flags, id, name, type, story text fields
 * and a feed list. It maps the profile to and from JSON and converts a JSON array into profiles.
 */
using UnityEngine;
using System.Collections.Generic;
using WyrmTale;

public class NewCharacterData
{
    public string m_sCharacteThumbnail;
    public string m_sTrumpCardSprite;
    public string m_sTrumpCardFlipSideSprite;

    public bool m_bUnlocked;
    public bool m_bNew;
    public int m_iID;
    public string m_sName;
    public string m_sOffSpringOf;
    public string m_sParentStory;
    public string m_sRoomMate;
    public string m_sDesire;
    public string m_sMagicTouch;
    public string m_sRomanceStatus;
    public string m_sCurseMoment;
    public string m_sFavSubject;
    public string m_sLeastFavSubject;
    public string m_sBestFriend;
    /// <summary>
    /// m_iLevel, m_sOffSpringOf, m_sDOB, m_sSunSign, m_sFavFood, m_sFavQuote and m_sPunchLine are
    /// neither written nor read by the conversions below. Their values exist only in memory.
    /// </summary>
    public int m_iLevel;
    public NewEType m_eType;
    public string m_sDOB;
    public string m_sSunSign;
    public string m_sFavFood;
    public string m_sFavQuote;
    public string m_sPunchLine;
    public string[] m_pszFeeds;
    public string m_sPersonality;

    public NewCharacterData()
    {

    }

    /// <summary>
    /// JSON key names differ from the field names, for example "ThumbNail", "TrumpCard",
    /// "CardFlipSide" and "NewCharacter". The type is written as its enum name.
    /// </summary>
    public static implicit operator JSON(NewCharacterData Rhs)
    {
        return new JSON()
        {
            ["CharacterID"] = Rhs.m_iID,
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
            ["NewCharacter"] = Rhs.m_bNew,
            ["Personality"] = Rhs.m_sPersonality
        };
    }

    /// <summary>
    /// Reads the same keys the writer uses, so every persisted field survives a round trip.
    /// </summary>
    public static explicit operator NewCharacterData(JSON Rhs)
    {
        NewCharacterData Data = new NewCharacterData();

        Data.m_iID = Rhs.ToInt("CharacterID");
        Data.m_sName = Rhs.ToString("CharacterName");

        Data.m_sCharacteThumbnail = Rhs.ToString("ThumbNail");
        Data.m_sTrumpCardSprite = Rhs.ToString("TrumpCard");
        Data.m_sTrumpCardFlipSideSprite = Rhs.ToString("CardFlipSide");
        Data.m_bUnlocked = Rhs.ToBoolean("Unlocked");
        Data.m_sParentStory = Rhs.ToString("ParentsStory");
        Data.m_sRoomMate = Rhs.ToString("Roommate");
        Data.m_sDesire = Rhs.ToString("Desire");
        Data.m_sMagicTouch = Rhs.ToString("MagicTouch");
        Data.m_sRomanceStatus = Rhs.ToString("RomanceStatus");
        Data.m_sCurseMoment = Rhs.ToString("CurseMoment");
        Data.m_sFavSubject = Rhs.ToString("FavSubject");
        Data.m_sLeastFavSubject = Rhs.ToString("LeastFavSubject");
        Data.m_sBestFriend = Rhs.ToString("BestFriend");
        Data.m_bNew = Rhs.ToBoolean("NewCharacter");
        Data.m_sPersonality= Rhs.ToString("Personality");

        // Maps "Royal" and "Rebel" to their enum values. Any other string, or a missing value,
        // becomes None.
        if (Rhs.ToString("Type") == NewEType.Royal.ToString())
        {
            Data.m_eType = NewEType.Royal;
        }
        else if (Rhs.ToString("Type") == NewEType.Rebel.ToString())
        {
            Data.m_eType = NewEType.Rebel;
        }
        else
        {
            Data.m_eType = NewEType.None;
        }
        Data.m_pszFeeds = Rhs.ToArray<string>("Feeds");

        return Data;
    }

    /// <summary>
    /// Converts each element in order.
    /// </summary>
    public static NewCharacterData[] Array(JSON[] Rhs)
    {
        List<NewCharacterData> ArrayData = new List<NewCharacterData>();
        for (int i = 0; i < Rhs.Length; ++i)
        {
            ArrayData.Add((NewCharacterData)Rhs[i]);
        }

        return ArrayData.ToArray();
    }
}
