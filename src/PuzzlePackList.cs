using UnityEngine;
using System.Collections.Generic;
using System.IO;
using WyrmTale;

/// <summary>
/// Holds all puzzle packs and stores each one in its own numbered JSON file. It unlocks packs,
/// replaces single puzzles by PuzzleID, and finds a puzzle's pack. File names come from inserting
/// "_" plus the index five characters before the end, so "Packs.JSON" becomes "Packs_0.JSON",
/// "Packs_1.JSON" and so on.
/// </summary>
public class PuzzlePackList : MonoBehaviour, ISeralizable
{
    public List<PuzzlePack> m_pszPuzzlePacks;

    public PuzzlePackList()
    {
        m_pszPuzzlePacks = new List<PuzzlePack>();
    }

    /// <summary>
    /// Example: a puzzle with LockFlag 6 has bit 2 set and becomes 4. A puzzle with LockFlag 1 is
    /// left unchanged. The pack's flag is set even if no puzzle changes, and an unknown id does
    /// nothing.
    /// </summary>
    public void UnlockWithID(int id)
    {
        PuzzlePack p = m_pszPuzzlePacks.Find(pack => pack.PackID == id);
        if(p != null)
        {
            p.Unlocked = true;
            // The loop walks a copy because UpdateList assigns through the list indexer, which
            // would invalidate an enumerator over Puzzles itself.
            foreach (PuzzleData val in p.Puzzles.ToArray())
            {
                if((val.LockFlag & 2) == 2)
                {
                    val.LockFlag = 0;
                    val.LockFlag |= 4;
                    UpdateList(val);
                }
            }
        }
    }

    /// <summary>
    /// Searches packs in order and replaces the first puzzle whose PuzzleID matches. If none
    /// matches, it logs an error and leaves everything as it was.
    /// </summary>
    public void UpdateList(PuzzleData data)
    {
        int index = 0;
        int puzzleIndex = -1;

        for (; index < m_pszPuzzlePacks.Count; ++index)
        {
            puzzleIndex = m_pszPuzzlePacks[index].Puzzles.FindIndex(pData => pData.PuzzleID == data.PuzzleID);
            if (puzzleIndex > -1)
                break;
        }

        if (puzzleIndex == -1)
        {
            Debug.LogError("ERROR : PUZZLE DATA COULD NOT BE RETREVIED");
            return;
        }

        m_pszPuzzlePacks[index].Puzzles[puzzleIndex] = data;
    }

    /// <summary>
    /// Uses the same first-match search as UpdateList but returns the pack, or null when no pack
    /// holds the puzzle.
    /// </summary>
    public PuzzlePack GetPack(PuzzleData data)
    {
        int index = 0;
        int puzzleIndex = -1;

        for (; index < m_pszPuzzlePacks.Count; ++index)
        {
            puzzleIndex = m_pszPuzzlePacks[index].Puzzles.FindIndex(pData => pData.PuzzleID == data.PuzzleID);
            if (puzzleIndex > -1)
                break;
        }

        if (puzzleIndex == -1)
        {
            return null;
        }

        return m_pszPuzzlePacks[index];
    }

    /// <summary>
    /// Clears the list, then returns false if "_0" is missing. Otherwise it reads "_0", "_1" and
    /// onward, stopping at the first missing index. Example: files _0, _1 and _3 load two packs.
    /// </summary>
    public bool LoadFromFile(string filename)
    {
        int i = 0;
        string file = filename;
        file = file.Insert(file.Length - 5,"_"+i);

        m_pszPuzzlePacks.Clear();

        if (!File.Exists(file))
        {
            return false;
        }

        while(true)
        {
            if (!File.Exists(file))
                break;

            file = filename;
            file = file.Insert(file.Length - 5, "_" + i);
            string data = File.ReadAllText(file);

            JSON dj = new JSON();
            dj.serialized = data;
            m_pszPuzzlePacks.Add((PuzzlePack)dj);

            file = filename;
            file = filename.Insert(file.Length - 5, "_" + (++i));
        }

        return true;
    }

    /// <summary>
    /// Zeroes the three rating slots and gives each puzzle a fresh three-slot FinishTime. Lock
    /// state and costs are left alone.
    /// </summary>
    public void Reset()
    {
        foreach(var pack in m_pszPuzzlePacks)
        {
            foreach(PuzzleData puzzle in pack.Puzzles)
            {
                puzzle.Ratings[0] = 0;
                puzzle.Ratings[1] = 0;
                puzzle.Ratings[2] = 0;
                puzzle.FinishTime = new int[3];
            }
        }
    }

    /// <summary>
    /// Writes pack i to the "_i" file. Files at indexes at or above Count are left in place, and a
    /// later LoadFromFile reads them if they follow without a gap. Always returns true.
    /// </summary>
    public bool SaveToFile(string filename)
    {
        for (int i = 0; i < m_pszPuzzlePacks.Count;++i )
        {
            JSON dj = m_pszPuzzlePacks[i];

            string file = filename;
            file = file.Insert(file.Length - 5,"_"+i);

            if (dj.serialized != string.Empty)
            {
                if (!File.Exists(file))
                {
                    FileStream fs = File.Create(file);
                    fs.Close();
                    fs.Dispose();
                }

                File.WriteAllText(file, dj.serialized);
            }
        }

        return true;
    }
}
