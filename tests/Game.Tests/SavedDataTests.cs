// The JSON stand-ins' round trip through a game collection (issue 3): the puzzle packs saved and loaded again.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SavedDataTests
{
	// The puzzle packs go through both JSON stand-ins' round trip: the shipped files load, a changed
	// puzzle is saved, and a fresh load gives the same data back.
	[Fact]
	public void PuzzlePacksSavedAndLoadedAgainGiveTheSameData() => Play.Run(() =>
	{
		string dir = Application.persistentDataPath;
		foreach (string f in Directory.GetFiles(Application.streamingAssetsPath, "PuzzlePacks_*.JSON"))
			File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
		PuzzlePackList packs = new PuzzlePackList();
		Assert.True(packs.LoadFromFile(dir + "/PuzzlePacks.JSON"));
		Assert.Equal(12, packs.m_pszPuzzlePacks.Count);
		PuzzleData puzzle = packs.m_pszPuzzlePacks[1].Puzzles[0];
		puzzle.Ratings = new[] { 1, 3, 0 };
		puzzle.FinishTime = new[] { 61, 0, 7 };
		puzzle.Cost = 12.5f;
		puzzle.HardLocked = false;
		puzzle.PuzzleText = "Tower \"top\"";
		Assert.True(packs.SaveToFile(dir + "/PuzzlePacks.JSON"));

		PuzzlePackList again = new PuzzlePackList();
		Assert.True(again.LoadFromFile(dir + "/PuzzlePacks.JSON"));
		Assert.Equal(packs.m_pszPuzzlePacks.Select(p => p.PackName + p.Unlocked + p.Puzzles.Count), again.m_pszPuzzlePacks.Select(p => p.PackName + p.Unlocked + p.Puzzles.Count));
		PuzzleData back = again.m_pszPuzzlePacks[1].Puzzles[0];
		Assert.Equal(new[] { 1, 3, 0 }, back.Ratings);
		Assert.Equal(new[] { 61, 0, 7 }, back.FinishTime);
		Assert.Equal(12.5f, back.Cost);
		Assert.False(back.HardLocked);
		Assert.Equal("Tower \"top\"", back.PuzzleText);
		Assert.Equal(puzzle.PuzzleID, back.PuzzleID);
		Assert.Equal(puzzle.LockFlag, back.LockFlag);
		Assert.Equal(1, back.PackID);
	});
}
