/*
 * Describes one scene entry: id, names, element type, costs and a new flag. It converts the entry
 * to and from JSON and turns a JSON array into an array of entries.
 */
using UnityEngine;
using System.Collections.Generic;
using WyrmTale;

public class MakeSceneData
{
    public int Id;
    public string Name;
    public string SceneName;
    public ElementTypes EElementTypes;

    public int charmsCost;
    public float storeCost;
    public int IsNew;

    /// <summary>
    /// Gives every field a default. Reading from JSON depends on EElementTypes staying NONE when
    /// the stored type is not recognized.
    /// </summary>
    public MakeSceneData()
    {
        Id = 0;
        Name = string.Empty;
        SceneName = string.Empty;
        EElementTypes = ElementTypes.NONE;
        charmsCost = 0;
        storeCost = 0;
        IsNew = 0;
    }

    /// <summary>
    /// The element type is written as its enum name string. The reader below must compare against
    /// those same names.
    /// </summary>
    public static implicit operator JSON(MakeSceneData Rhs)
    {
        return  new JSON()
        {
            ["ID"] = Rhs.Id,
            ["Name"] = Rhs.Name,
            ["SceneName"] = Rhs.SceneName,
            ["ElementType"] = Rhs.EElementTypes.ToString(),
            ["CharmsCost"] = Rhs.charmsCost,
            ["StoreCost"] = Rhs.storeCost,
            ["IsNew"] = Rhs.IsNew
        };
    }

    /// <summary>
    /// Only "IMAGE" and "CHARACTER" are mapped back to the enum. Any other string, including
    /// "NONE", leaves the NONE default set by the constructor.
    /// </summary>
    public static explicit operator MakeSceneData(JSON Rhs)
    {
        MakeSceneData DData = new MakeSceneData();
        DData.Id = Rhs.ToInt("ID");
        DData.Name = Rhs.ToString("Name");
        DData.SceneName = Rhs.ToString("SceneName");
        DData.charmsCost = Rhs.ToInt("CharmsCost");
        // storeCost is a float, while charmsCost and IsNew are ints.
        DData.storeCost = Rhs.ToFloat("StoreCost");
        DData.IsNew = Rhs.ToInt("IsNew");

        if (Rhs.ToString("ElementType") == ElementTypes.IMAGE.ToString()) {
            DData.EElementTypes = ElementTypes.IMAGE;
        }
        else if (Rhs.ToString("ElementType") == ElementTypes.CHARACTER.ToString()) {
            DData.EElementTypes = ElementTypes.CHARACTER;
        }

        return DData;
    }

    public static MakeSceneData[] Array(JSON[] Rhs)
    {
        List<MakeSceneData> ArrayData = new List<MakeSceneData>();
        for (int i = 0; i < Rhs.Length; ++i)
        {
            ArrayData.Add((MakeSceneData)Rhs[i]);
        }

        return ArrayData.ToArray();
    }
}
