using UnityEngine;
using WyrmTale;
using System;
using System.Collections.Generic;

/// <summary>
/// Scene loads always pass through the "Loading" scene; listeners hear when a load starts and when
/// ConfirmLevelLoaded reports it done.
/// </summary>
public class MySceneManager
{
    // Change Scene Delegate...
    public delegate void LoadCompleteDelegate(string LevelName);
    public event LoadCompleteDelegate OnLevelLoaded;

    // Begin Load Scene Delegate...
    public delegate void LoadStartedDelegate(string LevelName);
    public event LoadStartedDelegate OnLoadStarted;

    //singleton
    private static MySceneManager g_instance;
    //current level
    private string currentLoadingLevel;
    //last level played
    private string previousLoadedLevel;
    //loading progress
    public float LoadProgress;
    //scene timer variables
    private float currentTime;
    private float previousTime;

    public bool isSceneLoading;


    //constructer
    private MySceneManager()
    {
        LoadProgress = 0;
    }

    /// <summary>
    /// Returns instance of MySceneManager
    /// </summary>
    public static MySceneManager Instance
    {
        get
        {
            if (g_instance == null)
            {
                g_instance = new MySceneManager();
            }
            return g_instance;
        }

    }


    public void LoadLevelAsynchrounously(string level)
    {
        // A load requested while the same scene is still loaded and its load is under way is
        // dropped, so the time event fires once per scene.
        if (!isSceneLoading || previousLoadedLevel != Application.loadedLevelName)
        {
            isSceneLoading = true;
            previousLoadedLevel = Application.loadedLevelName;

            // The target is handed over in PersistantInfo for the "Loading" scene to pick up.
            PersistantInfo.g_sLevelInLoading = level;
            currentLoadingLevel = level;

            LoadProgress = 0;

            Dictionary<string, object> attributes = new Dictionary<string, object>();
            // Time spent is the seconds since the outgoing scene loaded, recorded before leaving
            // it.
            attributes["Time_Spend"] = Time.timeSinceLevelLoad;
            attributes["Scene"] = previousLoadedLevel;
            NewUpsightPlugin.FireNewUpsiteEvent("Time_Spend", previousLoadedLevel, attributes);
            MyTreasureDataPlugin.FireTreasureDataEvent("Time_Spend", previousLoadedLevel, Time.timeSinceLevelLoad.ToString());

            //fire delegate
            if (OnLoadStarted != null)
            {
                OnLoadStarted(level);
            }
            Application.LoadLevel("Loading");
        }

    }

    /// <summary>
    /// Loads the last game scene played
    /// </summary>
    public void LoadPreviousLevel()
    {
        LoadLevelAsynchrounously(previousLoadedLevel);
    }

    public void LoadLevelNormally(string level)
    {
        // A direct load skips the loading scene, the analytics and the load events, but still
        // records where the player came from.
        previousLoadedLevel = Application.loadedLevelName;
        Application.LoadLevel(level);
    }

    /// <summary>
    /// Gets the last played level
    /// </summary>
    public string GetPreviousLevel()
    {
        return previousLoadedLevel;
    }

    public string GetCurrentlyLoadingLevel()
    {
        return currentLoadingLevel;
    }


    /// <summary>
    /// Marks the current as loaded
    /// </summary>
    public void ConfirmLevelLoaded()
    {
        //mark the current level as loaded
        isSceneLoading = false;
        // Clears the popup flag so a popup still open when the old scene unloaded does not block
        // the new one.
        GeneralPopup.InDisplay = false;
        //fire event
        if (OnLevelLoaded != null)
        {
            OnLevelLoaded(Application.loadedLevelName);
        }
    }
}
