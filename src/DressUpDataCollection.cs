/*
 * Keeps the list of DressUpData entries in memory and moves it to and from a JSON file under the
 * key "DressUpCollection". LoadFromFile and SaveToFile each do one direction of the move.
 * MergeWith reloads the saved copy from persistentDataPath, reads a second file, and adds each
 * entry whose Id the saved copy lacks. It then writes the merged list back to the saved copy.
 * Every instance works on the one static list, so a new instance empties the data held by any
 * earlier one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WyrmTale;

public class DressUpDataCollection : ISeralizable {
    /// <summary>
    /// Static, so all instances and callers share one list; the constructor replaces it with a new
    /// empty list.
    /// </summary>
    public static List<DressUpData> m_pszData;

    public DressUpDataCollection()
    {
        m_pszData = new List<DressUpData>();
    }

    /// <summary>
    /// Builds a JSON object holding an array with one element per entry, in list order, and relies
    /// on DressUpData converting to JSON. Returns false only when serialization yields an empty
    /// string.
    /// </summary>
    public bool SaveToFile(string filename)
    {
        if (!File.Exists(filename))
        {
            FileStream file = File.Create(filename);
            file.Close();
            file.Dispose();
        }

        JSON dj = new JSON ();
        dj ["DressUpCollection"] = new JSON[m_pszData.Count];
        for (int i = 0; i < m_pszData.Count; ++i) {
            (dj ["DressUpCollection"] as JSON[])[i] = m_pszData [i];
        }

        if (dj.serialized != string.Empty) {
            File.WriteAllText (filename, dj.serialized);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Clears the list before anything else, so a missing or empty file leaves it empty and returns
    /// false.
    /// </summary>
    public bool LoadFromFile(string filename)
    {
        m_pszData.Clear();
        if (!File.Exists(filename))
        {
            Debug.Log ("File dosent exist : " + filename);
            return false;
        }

        JSON dj = new JSON ();
        string data = File.ReadAllText (filename);

        if (data == string.Empty)
            return false;

        dj.serialized = data;
        DressUpData[] dData = DressUpData.Array (dj.ToArray<JSON> ("DressUpCollection"));
        for (int i = 0; i < dData.Length; ++i) {
            m_pszData.Add (dData [i]);
        }

        return true;
    }

    /// <summary>
    /// Example: saved Ids {1,2,3} and file Ids {1,2,3,4,5} give counts 3 and 5, so the diff is
    /// {4,5}. Those entries are appended, giving {1,2,3,4,5}, and the result is saved. If the file
    /// is missing or empty, the saved data stays loaded and the method returns false.
    /// </summary>
    public bool MergeWith(string filename)
    {
        List<DressUpData> tmpData = new List<DressUpData>();

        m_pszData.Clear ();
        LoadFromFile (Application.persistentDataPath + "/DressUpData.JSON");

        if (!File.Exists (filename)) {
            Debug.Log ("File dosent exist : " + filename);
            return false;
        }

        JSON dj = new JSON ();
        string data = File.ReadAllText (filename);

        if (data == string.Empty)
            return false;

        dj.serialized = data;
        DressUpData[] dData = DressUpData.Array (dj.ToArray<JSON> ("DressUpCollection"));
        // The merge runs only when the counts differ. Equal counts return false, even when the Ids
        // differ.
        if (dData.Length != m_pszData.Count) {
            for (int i = 0; i < dData.Length; ++i) {
                tmpData.Add (dData [i]);
            }

            List<int> savedIds = new List<int> ();
            List<int> shippedIds = new List<int> ();
            foreach (DressUpData val in m_pszData) {
                savedIds.Add (val.Id);
            }

            foreach (DressUpData val in tmpData) {
                shippedIds.Add (val.Id);
            }

            // Except gives the distinct file Ids that are not in the saved list. It is evaluated
            // lazily, so each Contains call below walks it again.
            IEnumerable<int> diff = shippedIds.Except (savedIds);
            foreach (DressUpData val in tmpData) {
                if (diff.Contains (val.Id)) {
                    Debug.Log ("Found new item : " + val.Id);
                    m_pszData.Add (tmpData.Find (pData => pData.Id == val.Id));
                }
            }

            SaveToFile (Application.persistentDataPath + "/DressUpData.JSON");
            return true;
        }

        return false;
    }
}
