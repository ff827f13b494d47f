/*
 * Lists which puzzle packs, dress-up packs, character packs and make-scene entries one purchase id
 * grants, as integer arrays. It converts that list to and from JSON.
 */
using UnityEngine;
using System.Collections.Generic;
using WyrmTale;

public class PurchaseData
{
    public string PurchaseID;
    public int[] m_pszPuzzlePacks;
    public int[] m_pszFashionData;
    public int[] m_pszCharacterData ;
    public int[] m_pszMakeSceneData;

    public PurchaseData()
    {
    }

    /// <summary>
    /// Three JSON keys differ from the field names: "DressupPacks" holds m_pszFashionData,
    /// "DollPack" holds m_pszCharacterData, and "MakeScene" holds m_pszMakeSceneData.
    /// </summary>
    public static implicit operator JSON(PurchaseData Rhs){
        return new JSON()
        {
            ["ID"] = Rhs.PurchaseID,
            ["PuzzlePacks"] = Rhs.m_pszPuzzlePacks,
            ["DressupPacks"] = Rhs.m_pszFashionData,
            ["DollPack"] = Rhs.m_pszCharacterData ,
            ["MakeScene"] = Rhs.m_pszMakeSceneData
        };
    }

	/// <summary>
	/// Reads back the same five keys the writer uses.
	/// </summary>
	public static explicit operator PurchaseData(JSON Rhs)
	{
        return new PurchaseData()
        {
            PurchaseID = Rhs.ToString("ID"),
            m_pszPuzzlePacks = Rhs.ToArray<int>("PuzzlePacks"),
            m_pszFashionData  = Rhs.ToArray<int>("DressupPacks"),
            m_pszCharacterData  = Rhs.ToArray<int>("DollPack"),
            m_pszMakeSceneData  = Rhs.ToArray<int>("MakeScene")
		};
	}

    public static PurchaseData[] Array(JSON[] Rhs){
        List<PurchaseData> ArrayData = new List<PurchaseData>();
        for (int i = 0; i < Rhs.Length; ++i)
        {
            ArrayData.Add((PurchaseData)Rhs[i]);
        }

        return ArrayData.ToArray();
    }
}
