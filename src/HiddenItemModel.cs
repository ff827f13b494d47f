/*
 * Converts one hidden-object entry between its fields and a WyrmTale JSON object, in both
 * directions, and turns a JSON array into an array of entries.
 */
using UnityEngine;
using System.Collections.Generic;
using WyrmTale;

public class HiddenItemModel
{
    public int Id;
    public string Sprite;
    public Vector2 Location;
    public Vector2 Rotation;
    public Vector2 Scale;
    public bool IsStatic;
    public int ZOrder;
    public bool isMask;

    public HiddenItemModel()
    {

    }
    /// <summary>
    /// Reads the JSON keys "ID", "Static" and "Mask" into Id, IsStatic and isMask. The three
    /// vectors come through explicit JSON-to-Vector2 casts.
    /// </summary>
    public static explicit operator HiddenItemModel(JSON Rhs)
    {
        return new HiddenItemModel()
        {
            Id = Rhs.ToInt("ID"),
            Sprite = Rhs.ToString("Sprite"),
            Location = (Vector2)Rhs.ToJSON("Location"),
            Rotation = (Vector2)Rhs.ToJSON("Rotation"),
            Scale = (Vector2)Rhs.ToJSON("Scale"),
            ZOrder = Rhs.ToInt("ZOrder"),
            IsStatic = Rhs.ToBoolean("Static"),
            isMask = Rhs.ToBoolean("Mask")
        };
    }

    /// <summary>
    /// Writes the same eight keys the reader expects, so a write followed by a read gives back
    /// every field.
    /// </summary>
    public static implicit operator JSON(HiddenItemModel Rhs)
    {
        return new JSON()
        {
            ["ID"] = Rhs.Id,
            ["Sprite"] = Rhs.Sprite,
            ["Location"] = (JSON)Rhs.Location,
            ["Rotation"] = (JSON)Rhs.Rotation,
            ["Scale"] = (JSON)Rhs.Scale,
            ["ZOrder"] = Rhs.ZOrder,
            ["Static"] = Rhs.IsStatic,
            ["Mask"] = Rhs.isMask
        };
    }

    /// <summary>
    /// Converts each element in order; the result has the same length as the input.
    /// </summary>
    public static HiddenItemModel[] Array(JSON[] Rhs)
    {
        List<HiddenItemModel> ItemList = new List<HiddenItemModel>();
        for (int i = 0; i < Rhs.Length; ++i)
        {
            ItemList.Add((HiddenItemModel)Rhs[i]);
        }

        return ItemList.ToArray();
    }
}
