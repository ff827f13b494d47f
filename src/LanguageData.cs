/*
 * Holds one language's strings as two parallel arrays, keys and values, and converts them to and
 * from JSON.
 */
using UnityEngine;
using System.Collections.Generic;
using WyrmTale;

public class LanguageData {
    public string Language;
    public string[] KeyList;
    public string[] ValueList;

    public LanguageData()
    {

    }

    public static implicit operator JSON(LanguageData Rhs)
    {
        JSON j = new JSON();

        j["Language"] = Rhs.Language;
        // Keys and values go into two separate arrays, and nothing here checks that their lengths
        // match.
        j["Keys"] = Rhs.KeyList;
        j["Values"] = Rhs.ValueList;
        return j;
    }

    public static explicit operator LanguageData(JSON Rhs)
    {
        LanguageData j = new LanguageData();

        j.KeyList = Rhs.ToArray<string>("Keys");
        j.ValueList = Rhs.ToArray<string>("Values");
        j.Language = Rhs.ToString("Language");
        return j;
    }

    /// <summary>
    /// Converts each JSON element in input order.
    /// </summary>
    public static LanguageData[] Array(JSON[] Rhs)
    {
        List<LanguageData> Datalist = new List<LanguageData>();
        for (int i = 0; i < Rhs.Length; ++i)
        {
            Datalist.Add((LanguageData)Rhs[i]);
        }

        return Datalist.ToArray();
    }
}
