/*
 * Defines the custom shop's saved records and moves them to and from JSON text using the WyrmTale
 * JSON type. Each record class converts to JSON implicitly and back from JSON explicitly, and an
 * Array helper converts a whole JSON array element by element. The two collection classes keep
 * their records in a static list that all instances share. Constructing any instance replaces that
 * list with an empty one, so one instance must be built before the file methods run. SaveToFile
 * writes the list under the key DollCollection, and LoadFromFile replaces the list from a file.
 * MergeWith reloads the persistent copy, appends records whose Id it lacks from another file, and
 * saves the result back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WyrmTale;
using System.IO;
using System.Linq;

//---Doll Data---//
public class DollData
{
    /// <summary>
    /// Key used by MergeWith to tell stored records from incoming ones; two records with the same
    /// Id count as the same doll.
    /// </summary>
    public int Id;
    public string DollName;
    public bool IsLocked;

    /// <summary>
    /// Gives every field a defined value, so a record built here and saved unchanged writes "NONE"
    /// rather than null for the name.
    /// </summary>
    public DollData()
    {
        Id = 0;
        DollName = "NONE";
        IsLocked = false;
    }
    /// <summary>
    /// The key spelled "ID" here must match the key read by the explicit operator below, or Ids
    /// would not survive a save and load.
    /// </summary>
    public static implicit operator JSON(DollData Rhs)
    {
        return new JSON()
        {
            ["ID"] = Rhs.Id,
            ["DollName"] = Rhs.DollName,
            ["IsLocked"] = Rhs.IsLocked
        };
    }

    /// <summary>
    /// Explicit because a JSON object with other keys would still convert; the caller chooses when
    /// a JSON value is treated as a doll record.
    /// </summary>
    public static explicit operator DollData(JSON Rhs)
    {
        return new DollData()
        {
            Id = Rhs.ToInt("ID"),
            DollName = Rhs.ToString("DollName"),
            IsLocked = Rhs.ToBoolean("IsLocked")
        };
    }
    /// <summary>
    /// Returns records in the same order as the input, one per element, so an empty array gives an
    /// empty result; a null array throws on Length.
    /// </summary>
    public static DollData[] Array(JSON[] Rhs)
    {
        List<DollData> items = new List<DollData>();

        for (int i = 0; i < Rhs.Length; ++i)
        {
            items.Add((DollData)Rhs[i]);
        }

        return items.ToArray();
    }
}

/// <summary>
/// File access for the shared doll list; the list is static, so every instance reads and writes the
/// same records.
/// </summary>
public class DollDataCollection : ISeralizable
{
    /// <summary>
    /// Starts as null until the first constructor call; LoadFromFile and MergeWith call Clear on it
    /// and would throw before then.
    /// </summary>
    public static List<DollData> m_pszData;

    /// <summary>
    /// Replaces the shared list, so creating a second instance drops any records already loaded.
    /// </summary>
    public DollDataCollection()
    {
        m_pszData = new List<DollData>();
    }
    /// <summary>
    /// Returns true after writing the JSON text and false when serialization yields an empty
    /// string; the list itself is not changed.
    /// </summary>
    public bool SaveToFile(string filename)
    {
        // Do note: We always check whether or not file exist,
        if (File.Exists(filename) == false)
        {
            // Creates an empty file when none exists, then closes the handle so WriteAllText below
            // can open the same path.
            FileStream fs = File.Create(filename);
            fs.Close();
            fs.Dispose();
        }
        JSON header = new JSON();
        // One slot per record, each filled by the implicit conversion; with zero records the file
        // gets an empty DollCollection array.
        header["DollCollection"] = new JSON[m_pszData.Count];
        for (int i = 0; i < DollDataCollection.m_pszData.Count; ++i)
        {
            (header["DollCollection"] as JSON[])[i] = DollDataCollection.m_pszData[i];
        }

        if (header.serialized != string.Empty)
        {
            File.WriteAllText(filename, header.serialized);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Clears first, so a missing or empty file returns false and also leaves the shared list empty
    /// rather than holding older records.
    /// </summary>
    public bool LoadFromFile(string filename)
    {
        m_pszData.Clear();

        if (File.Exists(filename) == false)
            return false;
        JSON header = new JSON();
        string json = File.ReadAllText(filename);

        if (json == string.Empty)
            return false;

        header.serialized = json;
        // Reads the DollCollection array and converts each element, then appends the results in
        // file order.
        DollData[] items = DollData.Array(header.ToArray<JSON>("DollCollection"));

        for (int i = 0; i < items.Length; ++i)
        {
            DollDataCollection.m_pszData.Add(items[i]);
        }

        return true;
    }

    /// <summary>
    /// Returns true only when the record counts differ and the merged list was saved; a missing or
    /// empty file, or equal counts, return false.
    /// </summary>
    public bool MergeWith(string filename)
    {
        List<DollData> new_data_collection = new List<DollData>();
        // Rebuilds the list from the persistent DollData.JSON file first; its return value is
        // ignored, so a missing persistent file just starts the merge from an empty list.
        m_pszData.Clear();
        LoadFromFile(Application.persistentDataPath + "/DollData.JSON");

        if (File.Exists(filename) == false)
        {
            Debug.Log("File dosent exist : " + filename);
            return false;
        }

        JSON header = new JSON();
        string json = File.ReadAllText(filename);

        if (json == string.Empty)
            return false;

        header.serialized = json;
        DollData[] items = DollData.Array(header.ToArray<JSON>("DollCollection"));

        // Only the counts are compared. For example, stored Ids 1 and 2 with incoming 1, 2 and 3
        // differ in count and Id 3 is added, while incoming Ids 1 and 3 have equal counts and
        // nothing is merged.
        if (items.Length != m_pszData.Count)
        {
            for (int i = 0; i < items.Length; ++i)
            {
                new_data_collection.Add(items[i]);
            }

            List<int> mOldList = new List<int>();
            List<int> mNewList = new List<int>();

            //Old list IDs
            foreach (DollData mData in m_pszData)
            {
                mOldList.Add(mData.Id);
            }

            //Find new ID
            foreach (DollData mData in new_data_collection)
            {
                mNewList.Add(mData.Id);
                Debug.Log("<DollData> " + mData.Id);
            }

            // Ids present in the incoming file but absent from the stored list; Except also yields
            // each such Id only once.
            IEnumerable<int> new_items = mNewList.Except(mOldList);

            foreach (DollData pszData in new_data_collection)
            {
                // Records whose Id already exists are skipped, so stored fields such as IsLocked
                // are kept and not overwritten by the incoming file.
                if (new_items.Contains(pszData.Id))
                {
                    Debug.Log("Found new item : " + pszData.Id);
                    // Find returns the first incoming record with this Id, which is pszData itself
                    // unless the file repeats the Id.
                    m_pszData.Add(
                        new_data_collection.Find(
                        delegate(DollData pData)
                        {
                            return pData.Id == pszData.Id;
                        }
                    ));
                }
            }

            // Writes the merged list back to the persistent file, so a later LoadFromFile of that
            // path sees the new records.
            SaveToFile(Application.persistentDataPath + "/DollData.JSON");
            return true;
        }

        return false;
    }
}

//---Doll Dress Saving Data---//
public class DollDressSavingData
{
    /// <summary>
    /// Ties a saved outfit to a doll; MergeWith compares records by this Id alone.
    /// </summary>
    public int Id;
    public string DollName;
    /// <summary>
    /// Each slot holds a string per clothing layer, with "NONE" as the constructor's value for an
    /// empty slot.
    /// </summary>
    public string HairBack;
    public string CapeBack;
    public string DressBack;
    public string TopBack;
    public string Leggin;
    public string Shoe;
    public string TopFront;
    public string Skirt;
    public string DressFront;
    public string Neck;
    public string Bag;
    public string CapeFront;
    public string HairFront;
    public string Hat;

    public DollDressSavingData()
    {
        Id = 0;
        DollName = "NONE";
        HairBack = "NONE";
        CapeBack = "NONE";
        DressBack = "NONE";
        TopBack = "NONE";
        Leggin = "NONE";
        Shoe = "NONE";
        TopFront = "NONE";
        Skirt = "NONE";
        DressFront = "NONE";
        Neck = "NONE";
        Bag = "NONE";
        CapeFront = "NONE";
        HairFront = "NONE";
        Hat = "NONE";
    }

    /// <summary>
    /// Writes every field under its own name except Id, which goes under "ID"; the explicit
    /// operator below reads the same keys.
    /// </summary>
    public static implicit operator JSON(DollDressSavingData Rhs)
    {
        return new JSON()
        {
            ["ID"] = Rhs.Id,
            ["DollName"] = Rhs.DollName,
            ["HairBack"] = Rhs.HairBack,
            ["CapeBack"] = Rhs.CapeBack,
            ["DressBack"] = Rhs.DressBack,
            ["TopBack"] = Rhs.TopBack,
            ["Leggin"] = Rhs.Leggin,
            ["Shoe"] = Rhs.Shoe,
            ["TopFront"] = Rhs.TopFront,
            ["Skirt"] = Rhs.Skirt,
            ["DressFront"] = Rhs.DressFront,
            ["Neck"] = Rhs.Neck,
            ["Bag"] = Rhs.Bag,
            ["CapeFront"] = Rhs.CapeFront,
            ["HairFront"] = Rhs.HairFront,
            ["Hat"] = Rhs.Hat
        };
    }

    public static explicit operator DollDressSavingData(JSON Rhs)
    {
        return new DollDressSavingData()
        {
            Id = Rhs.ToInt("ID"),
            DollName = Rhs.ToString("DollName"),
            HairBack = Rhs.ToString("HairBack"),
            CapeBack = Rhs.ToString("CapeBack"),
            DressBack = Rhs.ToString("DressBack"),
            TopBack = Rhs.ToString("TopBack"),
            Leggin = Rhs.ToString("Leggin"),
            Shoe = Rhs.ToString("Shoe"),
            TopFront = Rhs.ToString("TopFront"),
            Skirt = Rhs.ToString("Skirt"),
            DressFront = Rhs.ToString("DressFront"),
            Neck = Rhs.ToString("Neck"),
            Bag = Rhs.ToString("Bag"),
            CapeFront = Rhs.ToString("CapeFront"),
            HairFront = Rhs.ToString("HairFront"),
            Hat = Rhs.ToString("Hat")
        };
    }
    /// <summary>
    /// Converts element by element in order, so the result has the same length as the input array.
    /// </summary>
    public static DollDressSavingData[] Array(JSON[] Rhs)
    {
        List<DollDressSavingData> items = new List<DollDressSavingData>();

        for (int i = 0; i < Rhs.Length; ++i)
        {
            items.Add((DollDressSavingData)Rhs[i]);
        }

        return items.ToArray();
    }
}

/// <summary>
/// File access for the shared outfit list; it follows the same rules as the doll collection but
/// uses its own static list and its own persistent file.
/// </summary>
public class DollDressSavingDataCollection : ISeralizable
{
    public static List<DollDressSavingData> m_pszData;

    public DollDressSavingDataCollection()
    {
        // Replaces the shared static list, dropping any outfits already loaded by another
        // instance.
        m_pszData = new List<DollDressSavingData>();
    }
    public bool SaveToFile(string filename)
    {
        // Do note: We always check whether or not file exist,
        if (File.Exists(filename) == false)
        {
            FileStream fs = File.Create(filename);
            fs.Close();
            fs.Dispose();
        }
        JSON header = new JSON();
        // The array key is DollCollection here as well, so this file's layout matches the doll
        // file and only the file path keeps the two apart.
        header["DollCollection"] = new JSON[m_pszData.Count];
        for (int i = 0; i < DollDressSavingDataCollection.m_pszData.Count; ++i)
        {
            (header["DollCollection"] as JSON[])[i] = DollDressSavingDataCollection.m_pszData[i];
        }

        if (header.serialized != string.Empty)
        {
            File.WriteAllText(filename, header.serialized);
            return true;
        }

        return false;
    }

    public bool LoadFromFile(string filename)
    {
        // Clearing before the checks means a failed load leaves no outfits in the list.
        m_pszData.Clear();

        if (File.Exists(filename) == false)
            return false;
        JSON header = new JSON();
        string json = File.ReadAllText(filename);

        if (json == string.Empty)
            return false;

        header.serialized = json;
        DollDressSavingData[] items = DollDressSavingData.Array(header.ToArray<JSON>("DollCollection"));

        for (int i = 0; i < items.Length; ++i)
        {
            DollDressSavingDataCollection.m_pszData.Add(items[i]);
        }

        return true;
    }

    public bool MergeWith(string filename)
    {
        List<DollDressSavingData> new_data_collection = new List<DollDressSavingData>();
        m_pszData.Clear();
        // Reloads the stored outfits from the persistent file before comparing, so whatever was in
        // the list is discarded.
        LoadFromFile(Application.persistentDataPath + "/DollDressSavingData.JSON");

        if (File.Exists(filename) == false)
        {
            Debug.Log("File dosent exist : " + filename);
            return false;
        }

        JSON header = new JSON();
        string json = File.ReadAllText(filename);

        if (json == string.Empty)
            return false;

        header.serialized = json;
        DollDressSavingData[] items = DollDressSavingData.Array(header.ToArray<JSON>("DollCollection"));

        // As with dolls, new outfits are merged only when the record counts differ; equal counts
        // return false without saving.
        if (items.Length != m_pszData.Count)
        {
            for (int i = 0; i < items.Length; ++i)
            {
                new_data_collection.Add(items[i]);
            }

            List<int> mOldList = new List<int>();
            List<int> mNewList = new List<int>();

            //Old list IDs
            foreach (DollDressSavingData mData in m_pszData)
            {
                mOldList.Add(mData.Id);
            }

            //Find new ID
            foreach (DollDressSavingData mData in new_data_collection)
            {
                mNewList.Add(mData.Id);
                Debug.Log("<DollDressSavingData> " + mData.Id);
            }

            IEnumerable<int> new_items = mNewList.Except(mOldList);

            foreach (DollDressSavingData pszData in new_data_collection)
            {
                // Only Ids missing from the stored list are appended; stored outfits with a
                // matching Id keep their saved slots.
                if (new_items.Contains(pszData.Id))
                {
                    Debug.Log("Found new item : " + pszData.Id);
                    m_pszData.Add(
                        new_data_collection.Find(
                        delegate(DollDressSavingData pData)
                        {
                            return pData.Id == pszData.Id;
                        }
                    ));
                }
            }

            // Saves the merged outfit list back to the persistent file.
            SaveToFile(Application.persistentDataPath + "/DollDressSavingData.JSON");
            return true;
        }

        return false;
    }
}

//---Dress Up Up Data---//
public class DressUpData
{
    public string displayImage;
    public string imageOne;
    public string imageTwo;

    public int Id;
    /// <summary>
    /// Stored in JSON as the enum member name, so the explicit operator can match it back by
    /// string.
    /// </summary>
    public DressTypes EDressUpTypes;

    public int charmsCost;
    public float storeCost;

    /// <summary>
    /// Kept as an int and written and read as a number under "IsNew".
    /// </summary>
    public int IsNew;

    public DressUpData()
    {
        displayImage = "NONE";
        imageOne = "NONE";
        imageTwo = "NONE";

        Id = 0;
        EDressUpTypes = DressTypes.NONE;

        charmsCost = 0;
        storeCost = 0.0f;

        IsNew = 0;
    }

    public static implicit operator JSON(DressUpData Rhs)
    {
        // The type is written with ToString, which gives the enum member's name, such as "TOPS".
        return new JSON()
        {
            ["ID"] = Rhs.Id,
            ["DisplayImage"] = Rhs.displayImage,
            ["ImageOne"] = Rhs.imageOne,
            ["ImageTwo"] = Rhs.imageTwo,
            ["DressUpType"] = Rhs.EDressUpTypes.ToString(),
            ["CharmsCost"] = Rhs.charmsCost,
            ["StoreCost"] = Rhs.storeCost,
            ["IsNew"] = Rhs.IsNew
        };
    }
    public static explicit operator DressUpData(JSON Rhs)
    {
        // Starting from a fresh instance matters: EDressUpTypes keeps the constructor's NONE
        // whenever the name comparisons below find no match. For example, "TOPS" maps to TOPS, but
        // "tops" or an unlisted name stays NONE, because the string comparison is case-sensitive
        // and covers ten names.
        DressUpData data = new DressUpData();

        data.Id = Rhs.ToInt("ID");
        data.displayImage = Rhs.ToString("DisplayImage");
        data.imageOne = Rhs.ToString("ImageOne");
        data.imageTwo = Rhs.ToString("ImageTwo");
        data.charmsCost = Rhs.ToInt("CharmsCost");
        data.storeCost = Rhs.ToFloat("StoreCost");
        data.IsNew = Rhs.ToInt("IsNew");

        // Set the index points to belonging items
        if (Rhs.ToString("DressUpType") == DressTypes.BAGS.ToString())
        {
            data.EDressUpTypes = DressTypes.BAGS;
        }
        else if (Rhs.ToString("DressUpType") == DressTypes.HATS.ToString())
        {
            data.EDressUpTypes = DressTypes.HATS;
        }
        else if (Rhs.ToString("DressUpType") == DressTypes.CAPE.ToString())
        {
            data.EDressUpTypes = DressTypes.CAPE;
        }
        else if (Rhs.ToString("DressUpType") == DressTypes.DRESSES.ToString())
        {
            data.EDressUpTypes = DressTypes.DRESSES;
        }
        else if (Rhs.ToString("DressUpType") == DressTypes.HAIR.ToString())
        {
            data.EDressUpTypes = DressTypes.HAIR;
        }
        else if (Rhs.ToString("DressUpType") == DressTypes.LEGGINS.ToString())
        {
            data.EDressUpTypes = DressTypes.LEGGINS;
        }
        else if (Rhs.ToString("DressUpType") == DressTypes.SHOES.ToString())
        {
            data.EDressUpTypes = DressTypes.SHOES;
        }
        else if (Rhs.ToString("DressUpType") == DressTypes.SKIRTS.ToString())
        {
            data.EDressUpTypes = DressTypes.SKIRTS;
        }
        else if (Rhs.ToString("DressUpType") == DressTypes.TOPS.ToString())
        {
            data.EDressUpTypes = DressTypes.TOPS;
        }
        else if (Rhs.ToString("DressUpType") == DressTypes.NECKS.ToString())
        {
            data.EDressUpTypes = DressTypes.NECKS;
        }

        return data;
    }
    /// <summary>
    /// Converts each element in order; an empty input gives an empty array.
    /// </summary>
    public static DressUpData[] Array(JSON[] Rhs)
    {
        List<DressUpData> items = new List<DressUpData>();

        for (int i = 0; i < Rhs.Length; ++i)
        {
            items.Add((DressUpData)Rhs[i]);
        }

        return items.ToArray();
    }
}
