/*
 * Keeps the player's charm balance in memory and writes it through to PlayerPrefs under "Charms".
 * Each add or spend also reports the scene and item to two analytics plugins and raises
 * EVENT_CHANGE_CHARMS. The single instance is created lazily on first use of Instance.
 * OnEnableGame must run before the balance is read, because m_iCharms stays 0 until it loads the
 * stored value; on a first run it seeds 200.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameEconomyManager
{
    private static GameEconomyManager g_IGameEconomyManager;

    public int Charms { get { return m_iCharms; } }

    private int m_iCharms; // Current Coins
    
    private string m_sLastPlayedDate;

    public static GameEconomyManager Instance
    {
        get
        {
            if (g_IGameEconomyManager == null)
            {
                g_IGameEconomyManager = new GameEconomyManager();

            }

            return g_IGameEconomyManager;
        }
    }

    public void OnEnableGame()
    {
        if (!PlayerPrefs.HasKey("Charms"))
        {
            PlayerPrefs.SetInt("Charms", 200);
        }
        // After the seeding above, the stored value is read: 200 on a first run, otherwise the
        // last saved balance.
        m_iCharms = PlayerPrefs.GetInt("Charms", 0);

        // Only writes the date when none exists; DailyBonus is what moves it forward later.
        if (!PlayerPrefs.HasKey("LastDayPlayed"))
            PlayerPrefs.SetString("LastDayPlayed", DateTime.Now.Date.ToString());
    }

    public void ResetCharms()
    {
        PlayerPrefs.SetInt("Charms", 0);
        // Clearing the field as well keeps memory and storage in step; otherwise the next
        // UpdateCharms would write the old balance back.
        m_iCharms = 0;
    }

    public void UpdateCharms()
    {
        PlayerPrefs.SetInt("Charms", m_iCharms);
    }

    /// <summary>
    /// sceneName and itemName must be non-null, since both are lower-cased for the TreasureData
    /// call.
    /// </summary>
    public void AddCharms(int amount,string sceneName,string itemName)
    {
        m_iCharms += amount;
        UpdateCharms();

        Dictionary<string, object> attributes = new Dictionary<string, object>();

        attributes["scene"] = sceneName;
        attributes["item"] = itemName;

        NewUpsightPlugin.FireNewUpsiteEvent("Charms_Earned", "Game_Economy", sceneName, attributes);
        MyTreasureDataPlugin.FireTreasureDataEvent("Charms_Earned", "Game_Economy", sceneName.ToLower(), itemName.ToLower());

        EventHandler.TriggerEvent(EEventID.EVENT_CHANGE_CHARMS, 1);
    }

    /// <summary>
    /// Adds amount to the balance, so a spend is recorded only when the caller passes a negative
    /// amount.
    /// </summary>
    public void RemoveCharms(int amount, string sceneName, string itemName)
    {
        m_iCharms += amount;
        UpdateCharms();

        Dictionary<string, object> attributes = new Dictionary<string, object>();
        attributes["scene"] = sceneName;
        attributes["item"] = itemName;
        

        NewUpsightPlugin.FireNewUpsiteEvent("Charms_Spent", "Game_Economy",sceneName, attributes);
        MyTreasureDataPlugin.FireTreasureDataEvent("Charms_Spent", "Game_Economy", sceneName.ToLower(), itemName.ToLower());

        // Listeners get -1 for a spend and 1 from AddCharms, regardless of amount.
        EventHandler.TriggerEvent(EEventID.EVENT_CHANGE_CHARMS, -1);
    }

    /// <summary>
    /// Pays 75 charms when Date differs as text from today's date, formatted the same way as the
    /// stored LastDayPlayed value, then stores today. A caller that passes that stored value gets
    /// at most one bonus per day.
    /// </summary>
    public void DailyBonus(string Date)
    {
        var _currentDate = DateTime.Now.Date.ToString();
        if (!String.Equals(Date, _currentDate))
        {
            AddCharms(75,Application.loadedLevelName, "daily_bonus");
            UpdateCharms();

            PlayerPrefs.SetString("LastDayPlayed", DateTime.Now.Date.ToString());
        }
    }
}
