/*
 * Describes one hidden-object scene: name, background, completion, lock and difficulty data, plus
 * its hidden items. It converts the whole scene, items included, to and from JSON.
 */
using UnityEngine;
using System.Collections.Generic;
using WyrmTale;

public class SceneModel
{
    public string SceneName;
    /// <summary>
    /// Stored and read separately from HiddenItemList.Count; nothing here keeps the two equal.
    /// </summary>
    public int ObjectCount;
    public string MainBg;
    public List<HiddenItemModel> HiddenItemList;
    public bool isCompleted;
    public string Difficulty;
    public bool isLocked;
    public string bestTime;
    public bool isMask;

    public SceneModel()
    {
        HiddenItemList = new List<HiddenItemModel>();
    }

    /// <summary>
    /// Key names differ from the fields in places: MainBg is "SceneBg", bestTime is "BestTime" and
    /// isMask is "Mask". Each hidden item goes into the "HiddenItems" array through its own
    /// conversion.
    /// </summary>
    public static implicit operator JSON(SceneModel Rhs)
    {
        JSON JSONData = new JSON();
        JSONData["SceneName"] = Rhs.SceneName;
        JSONData["ObjectCount"] = Rhs.ObjectCount;
        JSONData["SceneBg"] = Rhs.MainBg;
        JSONData["HiddenItems"] = new JSON[Rhs.HiddenItemList.Count];
        JSONData["isCompleted"] = Rhs.isCompleted;
        JSONData["Difficulty"] = Rhs.Difficulty;
        JSONData["isLocked"] = Rhs.isLocked;
        JSONData["BestTime"] = Rhs.bestTime;
        JSONData["Mask"] = Rhs.isMask;

        for (int i = 0; i < Rhs.HiddenItemList.Count; ++i)
        {
            (JSONData["HiddenItems"] as JSON[])[i] = Rhs.HiddenItemList[i];
        }
        return JSONData;
    }

    /// <summary>
    /// Builds a fresh item list from "HiddenItems" in file order and replaces the constructor's
    /// empty list with it.
    /// </summary>
    public static explicit operator SceneModel(JSON Rhs)
    {
        SceneModel Data = new SceneModel();

        Data.SceneName = Rhs.ToString("SceneName");
        Data.ObjectCount = Rhs.ToInt("ObjectCount");
        Data.MainBg = Rhs.ToString("SceneBg");
        Data.isCompleted = Rhs.ToBoolean("isCompleted");
        Data.Difficulty = Rhs.ToString("Difficulty");
        Data.isLocked = Rhs.ToBoolean("isLocked");
        Data.bestTime = Rhs.ToString("BestTime");
        Data.isMask = Rhs.ToBoolean("Mask");
        List<HiddenItemModel> Items = new List<HiddenItemModel>();

        for (int i = 0; i < Rhs.ToArray<JSON>("HiddenItems").Length; ++i)
        {
            HiddenItemModel item = (HiddenItemModel)Rhs.ToArray<JSON>("HiddenItems")[i];
            Items.Add(item);
        }

        Data.HiddenItemList = Items;
        return Data;
    } 
}
