/*
 * Groups puzzles under a pack id, name and unlock flag, and converts the pack, with its nested
 * puzzles, to and from JSON.
 */
using UnityEngine;
using System.Collections.Generic;
using WyrmTale;

public class PuzzlePack
{
    public int PackID;
    public string PackName;
    public bool Unlocked;
    public List<PuzzleData> Puzzles;

    public PuzzlePack()
    {
        Puzzles = new List<PuzzleData>();
        Unlocked = false;
        PackName = "NONE";
    }

    /// <summary>
    /// Each puzzle becomes one element of the "Puzzles" array, in list order.
    /// </summary>
    public static implicit operator JSON(PuzzlePack Rhs)
    {
        JSON data = new JSON();

        data["ID"] = Rhs.PackID;
        data["Name"] = Rhs.PackName;
        data["Unlocked"] = Rhs.Unlocked;
        data["Puzzles"] = new JSON[Rhs.Puzzles.Count];

        for (int i = 0; i < Rhs.Puzzles.Count; ++i)
        {
            (data["Puzzles"] as JSON[])[i] = (JSON)Rhs.Puzzles[i];
        }

        return data;
    }

    /// <summary>
    /// Starts from a new pack, so Puzzles begins empty and is filled only from the file.
    /// </summary>
    public static explicit operator PuzzlePack(JSON Rhs)
    {
        PuzzlePack data = new PuzzlePack();

        data.PackID = Rhs.ToInt("ID");
        data.PackName = Rhs.ToString("Name");
        data.Unlocked = Rhs.ToBoolean("Unlocked");

        // The "Puzzles" array is fetched again on each pass and for each element.
        for (int i = 0; i < Rhs.ToArray<JSON>("Puzzles").Length; ++i)
        {
            PuzzleData val = (PuzzleData)Rhs.ToArray<JSON>("Puzzles")[i];
            // Stamps the pack's id onto each puzzle, because a puzzle's own JSON does not carry
            // it.
            val.PackID = Rhs.ToInt("ID");
            data.Puzzles.Add(val);
        }

        return data;
    }

    /// <summary>
    /// Converts each element in order.
    /// </summary>
    public static PuzzlePack[] Array(JSON[] Rhs)
    {
        List<PuzzlePack> ArrayData = new List<PuzzlePack>();
        for (int i = 0; i < Rhs.Length; ++i)
        {
            ArrayData.Add((PuzzlePack)Rhs[i]);
        }

        return ArrayData.ToArray();
    }
}
