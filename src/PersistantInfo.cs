/*
 * Static fields that any code can read or set. They hold values that must outlive a single object,
 * such as the selected character, the puzzle with its difficulty, and the last achievement. Only
 * the value-type fields and g_sLevelInLoading have initial values here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public static class PersistantInfo
{
    public static float g_fRvRScore;

    public static System.Collections.Hashtable  g_hubPositions;

    public static CharacterData g_ptrCharacterData;
    public static bool g_bLoadCharacterVideo = false;

    /// <summary>
    /// Pairs the chosen puzzle with the difficulty it is played at.
    /// </summary>
    public static KeyValuePair<PuzzleData, EPuzzleDifficuilty> g_ptrPuzzleData;

    public static Achievements gLastAchievement;

    public static string g_sLevelInLoading = null;

    public static bool g_bVideoFetchCompleted = false;

    public static int HTMLGameCompletedLevel = 0;

    public static float TimeSpendBeforePurchase = 0;

    public static Dictionary<string, VideoInfo> dictBiosVideos;

    public static string IapType;
}
