/*
 * Holds one puzzle's id, texture, text, lock state, cost, finish times, ratings and state flag,
 * and converts it to and from JSON. PackID is not stored in the puzzle's JSON; PuzzlePack fills it
 * in when reading.
 */
using UnityEngine;
using System.Collections.Generic;
using WyrmTale;

public class PuzzleData
{
    public int PuzzleID;
    public string PuzzleTexture;
    public string PuzzleText;
    public bool HardLocked;
    public int[] FinishTime;
    public int[] Ratings;
    public int PackID;
    public int LockFlag;
    public float Cost;
    public int StateFlag = 0;

    /// <summary>
    /// Defaults to hard-locked, with three-slot Ratings and FinishTime arrays. Reading from JSON
    /// replaces both arrays with whatever length the file holds.
    /// </summary>
    public PuzzleData()
    {
        PuzzleID = 0;
        PuzzleTexture = "NONE";
        PuzzleText = "NONE";
        HardLocked = true;
        LockFlag = 0;
        Cost = 0.0f;
        Ratings = new int[3];
        FinishTime = new int[3];
    }

    // Implicit / Explicit to convert from ugly json ? to JSON structure
	public static implicit operator JSON(PuzzleData Rhs){
        // Writes nine keys. PackID is left out because the enclosing pack carries it.
        return new JSON()
        {
            ["ID"] = Rhs.PuzzleID,
            ["Texture"] = Rhs.PuzzleTexture,
            ["FinishTime"] = Rhs.FinishTime,
            ["LockFlag"] = Rhs.LockFlag,
            ["HardLocked"] = Rhs.HardLocked,
            ["Cost"] = Rhs.Cost,
            ["Text"] = Rhs.PuzzleText,
            ["Rating"] = Rhs.Ratings,
            ["StateFlag"] = Rhs.StateFlag
        };
    }

	/// <summary>
	/// Builds a fresh object, so the constructor's three-slot arrays are replaced by "FinishTime"
	/// and "Rating" as stored.
	/// </summary>
	public static explicit operator PuzzleData(JSON Rhs)
	{
        return new PuzzleData()
        {
            PuzzleID = Rhs.ToInt("ID"),
            PuzzleTexture = Rhs.ToString("Texture"),
            HardLocked = Rhs.ToBoolean("HardLocked"),
            FinishTime = Rhs.ToArray<int>("FinishTime"),
            LockFlag = Rhs.ToInt("LockFlag"),
            PuzzleText = Rhs.ToString("Text"),
            Ratings = Rhs.ToArray<int>("Rating"),
            Cost = Rhs.ToFloat("Cost"),
            StateFlag = Rhs.ToInt("StateFlag")
		};
	}

    public static PuzzleData[] Array(JSON[] Rhs){
        List<PuzzleData> ArrayData = new List<PuzzleData>();
        for (int i = 0; i < Rhs.Length; ++i)
        {
            ArrayData.Add((PuzzleData)Rhs[i]);
        }

        return ArrayData.ToArray();
    }
}
