/*
 * Gathers game-wide values in one static class: bit flags for puzzle results, puzzle states,
 * unlock rules and purchases, PlayerPrefs key names, per-device Vector4 layout values, IAP message
 * strings and persistence settings. The static fields for Upsight strings and asset bundles are
 * not assigned here and read null until assigned.
 */
using System;
using UnityEngine;

public static class Constant
{
	#region Magic Numbers

	//Puzzle Constant
	public const int G_PERFECT = 0x1;
	/// <summary>
	/// Each flag is its own power of two, so several can share one int through bitwise OR; for
	/// example, G_PERFECT | G_FASTEST gives 0x5.
	/// </summary>
	public const int G_NOHINTS = 0x2;
	public const int G_FASTEST = 0x4;

	//Puzzle Mask
	public const int G_PUZZLE_OLD = 0x0;
	/// <summary>
	/// G_PUZZLE_OLD is 0 and sets no bit, so a mask test cannot find it; only a whole value of zero
	/// matches it.
	/// </summary>
	public const int G_PUZZLE_NEW = 0x1;
    public const int G_PUZZLE_NEW_WONDERLAND = 0x4;
    public const int G_PUZZLE_REMOVE_NEW = 0x2;
	public const int G_PUZZLE_NEW_WINTER = 0x8;
	public const int G_PUZZLE_NEW_DRAGON = 0x10;
	public const int G_PUZZLE_NEW_EPIC_WINTER = 0x20;
	
	//Unlock conditions
	public const int G_LOCK_WITH_CHARMS = 0x1;
	public const int G_LOCK_WITH_STORE = 0x2;
	public const int G_ITEM_UNLOCKED =0x4;
	
	//Variables
	public const int G_PUZZLE_BOUGHT = 0x1;
	public const int G_FASHION_BOUGHT = 0x2;
	public const int G_CHARACTER_BOUGHT = 0x4;
	public const int G_STORYBOOK_BOUGHT = 0x8;
	public const int G_ART_BOUGHT = 0x10;
	public const int G_WINTER_BOUGHT = 0x20;
    public const int G_CHARACTER_TWO_BOUGHT = 0x40;
    /// <summary>
    /// G_ItemCap is a plain count, not a flag, so it must not be OR-ed with the masks around it.
    /// </summary>
    public const int G_ItemCap = 100;

	//PlayerPref keys
	public const String G_CHARMS = "Charms";
	public const String G_LASYDAYPLAYED = "LastDayPlayed";
	
	//Upsight Constants
	public static String UPSIGHTUSER;
	public static String UPSIGHTIAP;
	
	//Asset Bundles
	public static AssetBundle puzzlePieces;
	public static AssetBundle dressUpSprites;

	
	#endregion
	
	#region Vector4 for Infobox positions and scale
	//left,right,top,bottom
	public static Vector4 G_IPHONE5 = new Vector4(4.75f,10.15f,1.75f,1.32f);
	public static Vector4 G_IPADS = new Vector4(6.206f,7.02f,1.5f,1.5f);
	public static Vector4 G_IPHONE4 = new Vector4(5.59f,8.09f,1.58f,1.43f);
	public static Vector4 G_ANDROID = new Vector4(5.25f,9.65f,1.64f,1.36f);
	#endregion

	#region IAP
	public static String IAP_REQUEST_SUCESS = "IAP_REQUEST_RAISED";
	public static String IAP_USER_UNAVAILABLE = "IAP_USER_UNAVAILABLE";
	/// <summary>
	/// MASK_ART has the same value, 0x10, as G_ART_BOUGHT.
	/// </summary>
	public enum EPURCHASEMASK { MASK_ART_DISCOUNT = 0x8, MASK_ART = 0x10 }
	#endregion
	
	#region Utilities
	public static String PLAYERPREFPASSWORD = "PLAYERPREF_PASSWORD_PLACEHOLDER";
	
	//PERSISTANT DATA PATHS
	public static String LOCALIZATION_PATH = Application.persistentDataPath;
	#endregion
}
