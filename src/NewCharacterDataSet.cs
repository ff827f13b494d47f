/*
 * Loads and saves a list of character profiles as one JSON file whose array sits under
 * "CharacterArray".
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using WyrmTale;

public class NewCharacterDataSet : ISeralizable {
    public List<NewCharacterData> m_pszCharacters;

    public NewCharacterDataSet()
    {
        m_pszCharacters = new List<NewCharacterData>();
    }

    /// <summary>
    /// Returns false only when the file is missing. An empty file returns true and leaves the
    /// current list unchanged. A non-empty file replaces the list after parsing succeeds.
    /// </summary>
    public bool LoadFromFile(string filename)
    {
        if (!File.Exists(filename))
            return false;

        string s = File.ReadAllText(filename);
        if (s != string.Empty)
        {
            JSON j = new JSON();
            j.serialized = s;
            NewCharacterData[] ptrCharacters = NewCharacterData.Array(j.ToArray<JSON>("CharacterArray"));
            m_pszCharacters.Clear();

            for (int i = 0; i < ptrCharacters.Length; ++i)
            {
                m_pszCharacters.Add(ptrCharacters[i]);
            }
        }

        return true;
    }

    /// <summary>
    /// Always returns true. The file is created and written only when serialization is non-empty,
    /// so otherwise any existing file keeps its old contents.
    /// </summary>
    public bool SaveToFile(string filename)
    {
        JSON j = new JSON();
        j["CharacterArray"] = new JSON[m_pszCharacters.Count];

        for (int i = 0; i < m_pszCharacters.Count; ++i)
        {
            (j["CharacterArray"] as JSON[])[i] = (JSON)m_pszCharacters[i];
        }

        if (j.serialized != string.Empty)
        {
            if (!File.Exists(filename))
            {
                FileStream file = File.Create(filename);
                file.Close();
                file.Dispose();
            }
            File.WriteAllText(filename, j.serialized);
        }
        return true;
    }
}
