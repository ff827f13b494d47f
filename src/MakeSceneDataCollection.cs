using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WyrmTale;

/// <summary>
/// Keeps the list of MakeSceneData entries in memory and stores it as JSON under the key
/// "MakeSceneCollection". LoadFromFile replaces the list from a file, and SaveToFile writes it out.
/// MergeWith reloads the saved copy, MakeSceneData.JSON under persistentDataPath, reads a second
/// file, appends each entry whose Id the saved copy lacks, and writes the result back. The list is
/// static, so constructing a new collection empties the data for every holder.
/// </summary>
public class MakeSceneDataCollection : ISeralizable
{
    /// <summary>
    /// Shared by all instances and reset by each constructor call.
    /// </summary>
    public static List<MakeSceneData> m_pszData;

    public MakeSceneDataCollection()
    {
        m_pszData = new List<MakeSceneData>();
    }

    /// <summary>
    /// Each entry becomes one JSON array element through MakeSceneData's implicit conversion. The
    /// file is written only when serialization is non-empty.
    /// </summary>
    public bool SaveToFile(string filename)
    {
        if (!File.Exists(filename))
        {
            FileStream file = File.Create(filename);
            file.Close();
            file.Dispose();
        }

        JSON dj = new JSON();
        dj["MakeSceneCollection"] = new JSON[m_pszData.Count];
        for (int i = 0; i < m_pszData.Count; ++i)
        {
            (dj["MakeSceneCollection"] as JSON[])[i] = m_pszData[i];
        }

        if (dj.serialized != string.Empty)
        {
            File.WriteAllText(filename, dj.serialized);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Clears first, so a missing or empty file leaves the list empty and returns false.
    /// </summary>
    public bool LoadFromFile(string filename)
    {
        m_pszData.Clear();
        if (!File.Exists(filename))
        {
            Debug.Log("File dosent exist : " + filename);
            return false;
        }

        JSON dj = new JSON();
        string data = File.ReadAllText(filename);

        if (data == string.Empty)
            return false;

        dj.serialized = data;
        MakeSceneData[] dData = MakeSceneData.Array(dj.ToArray<JSON>("MakeSceneCollection"));
        for (int i = 0; i < dData.Length; ++i)
        {
            m_pszData.Add(dData[i]);
        }

        return true;
    }

    /// <summary>
    /// Example: saved Ids {10,11} and file Ids {10,11,12} give counts 2 and 3, so the diff is {12}.
    /// Entry 12 is appended and the file is saved. If the counts are equal, nothing is merged and
    /// the method returns false.
    /// </summary>
    public bool MergeWith(string filename)
    {
        List<MakeSceneData> tmpData = new List<MakeSceneData>();

        // The saved copy is loaded before the other file is checked, so the list holds the saved
        // entries even when this method returns false.
        m_pszData.Clear();
        LoadFromFile(Application.persistentDataPath + "/MakeSceneData.JSON");

        if (!File.Exists(filename))
        {
            Debug.Log("File dosent exist : " + filename);
            return false;
        }

        JSON dj = new JSON();
        string data = File.ReadAllText(filename);

        if (data == string.Empty)
            return false;

        dj.serialized = data;
        MakeSceneData[] dData = MakeSceneData.Array(dj.ToArray<JSON>("MakeSceneCollection"));
        if (dData.Length != m_pszData.Count)
        {
            for (int i = 0; i < dData.Length; ++i)
            {
                tmpData.Add(dData[i]);
            }

            List<int> savedIds = new List<int>();
            List<int> shippedIds = new List<int>();
            foreach (MakeSceneData val in m_pszData)
            {
                savedIds.Add(val.Id);
            }

            foreach (MakeSceneData val in tmpData)
            {
                shippedIds.Add(val.Id);
            }

            // The lazy Except result is re-walked on each Contains call in the loop below.
            IEnumerable<int> diff = shippedIds.Except(savedIds);
            foreach (MakeSceneData val in tmpData)
            {
                if (diff.Contains(val.Id))
                {
                    Debug.Log("Found new item : " + val.Id);
                    m_pszData.Add(tmpData.Find(pData => pData.Id == val.Id));
                }
            }

            SaveToFile(Application.persistentDataPath + "/MakeSceneData.JSON");
            return true;
        }

        return false;
    }
}
