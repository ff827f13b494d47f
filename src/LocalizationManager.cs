/*
 * Loads key/value text for one language from "<code>.JSON" under Constant.LOCALIZATION_PATH and
 * answers lookups from it. The lazily built singleton picks a language from the device's system
 * language in its constructor, so the first Instance access already reads a file. LoadLanguage
 * clears the pack, fills it, calls Refresh on each subscribed ILocalizable and then records the
 * new language. GetText returns "-Null-" for any key the pack lacks.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class LocalizationManager
{
    private static LocalizationManager m_Instance;

    private Dictionary<string, string> m_LanguagePack;
    private string m_sCurrentLanguage;

    private List<ILocalizable> m_pszListeners;

    public static LocalizationManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new LocalizationManager();
            }
            return m_Instance;
        }
    }

    private LocalizationManager()
    {
        m_LanguagePack = new Dictionary<string, string>();
        // "None" differs from every code LoadUsingSystemLanguage passes, so the first load is
        // never skipped by the same-language check.
        m_sCurrentLanguage = "None";

        // The list must exist before the language load below, because LoadLanguage walks it to
        // refresh listeners.
        m_pszListeners = new List<ILocalizable>();

        LoadUsingSystemLanguage();
    }


    public void LoadLanguage(string newLanguage)
    {
        if (m_sCurrentLanguage != newLanguage)
        {
            // The pack is cleared before the file check. A missing file therefore leaves it empty
            // with m_sCurrentLanguage unchanged: GetText returns "-Null-" for every key, and the
            // same language can still be retried.
            m_LanguagePack.Clear();

            if (File.Exists(Constant.LOCALIZATION_PATH + "/" + newLanguage + ".JSON"))
            {
                var languageData = (LanguageData)new WyrmTale.JSON { serialized = File.ReadAllText(Constant.LOCALIZATION_PATH + "/" + newLanguage + ".JSON") };

                // A repeated key keeps its first value. ValueList is read at each key's index, so
                // it has to be at least as long as KeyList.
                for (int i = 0; i < languageData.KeyList.Length; i++)
                {
                    if (!m_LanguagePack.ContainsKey(languageData.KeyList[i]))
                        m_LanguagePack.Add(languageData.KeyList[i], languageData.ValueList[i]);
                }

                foreach (ILocalizable pListener in m_pszListeners)
                {
                    pListener.Refresh();
                }

                // This is set after the listeners refresh, so a listener calling
                // GetCurrentLanguage inside Refresh still sees the previous name.
                m_sCurrentLanguage = newLanguage;
            }
        }
    }

    public void LoadUsingSystemLanguage()
    {
        string SystemLang = Application.systemLanguage.ToString();
        
        Debug.Log("LOCALIZATION LANGUAGE :: " + Application.systemLanguage);
        // The first two letters of the enum name are used, e.g. "French" gives "fr". The checks
        // below override names whose prefix isn't the usual code: "Polish" would give "po" and
        // land on Br.
        string lang = SystemLang.Substring(0, 2).ToLower();

        if (SystemLang == "Polish")
        {
            lang = "pl";
        }
        else if (SystemLang == "Turkish")
        {
            lang = "tr";
        }
        else if (SystemLang == "German")
        {
            lang = "de";
        }
        else if (SystemLang == "Spanish")
        {
            lang = "es";
        }

        // Maps codes to file names. The extra labels catch raw prefixes such as "ge" or "sp", and
        // anything unmatched falls back to En.
        switch (lang)
        {
            case "en": LoadLanguage("En"); break;
            case "fr": LoadLanguage("Fr"); break;
            case "it": LoadLanguage("It"); break;
            case "de": case "ge": LoadLanguage("De"); break;
            case "pt": case "po": LoadLanguage("Br"); break;
            case "ru": LoadLanguage("Ru"); break;
            case "es": case "sp": LoadLanguage("Es"); break;
            case "tr": case "tu": LoadLanguage("Tr"); break;
            case "pl": LoadLanguage("Pl"); break;
            default: LoadLanguage("En"); break;
        }
    }

    public string GetText(string key)
    {
        string value;

        if (m_LanguagePack.TryGetValue(key, out value))
        {
            return value;
        }
        else
        {
            value = "-Null-";
            return value;
        }
    }

    public string GetCurrentLanguage()
    {
        return m_sCurrentLanguage;
    }

    public void Subscribe(ILocalizable listener)
    {
        if (!m_pszListeners.Contains(listener))
        {
            m_pszListeners.Add(listener);
        }
    }

    public void UnSubscribe(ILocalizable listener)
    {
        if (m_pszListeners.Contains(listener))
        {

            // Finds the listener by reference, then removes that single entry.
            int Index = m_pszListeners.FindIndex(delegate(ILocalizable pListener)
                                                {
                                                    return pListener == listener;
                                                });

            m_pszListeners.RemoveAt(Index);
        }
    }
}
