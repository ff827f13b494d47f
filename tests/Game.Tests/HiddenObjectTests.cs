// Hidden-object tests: the level map, playing a level, its controls, Medium levels and the celebrations.
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Steps;

public class HiddenObjectTests
{
	static HiddenObjectPanel Panel => GameObject.Find("Canvas").GetComponent<HiddenObjectPanel>();
	static string Timer => Label("Canvas/GamePanel/Timer");
	static string Tile(string name) => "Canvas/SelectionPanel/LevelsNew/Content/" + name;
	static string Level(string file) => File.ReadAllText(Application.persistentDataPath + "/" + file + ".Json");
	static float MapScroll => GameObject.Find("Canvas/SelectionPanel/LevelsNew").GetComponent<ScrollRect>().verticalNormalizedPosition;
	static TrayItem[] Tray => GameObject.Find("Canvas/GamePanel/ItemTray/Content").GetComponentsInChildren<TrayItem>();

	// Hub -> hidden-object hotspot, with the first `done` level files completed and one optional edit (file, from, to)
	// made before; past the splash and the tutorial to the map.
	static void ToMap(int done = 0, params string[] edit)
	{
		Steps.ToHub();
		string dir = Application.persistentDataPath + "/";
		foreach (string level in HiddenObjectScene.Levels.Take(done))
			File.WriteAllText(dir + level + ".Json", Level(level).Replace("\"isCompleted\":false", "\"isCompleted\":true"));
		if (edit.Length > 0)
			File.WriteAllText(dir + edit[0] + ".Json", Level(edit[0]).Replace(edit[1], edit[2]));
		Steps.Open("HiddenObjectGame");
		Engine.Run(3.1f);
		Tap("Canvas/Tutorial");
	}

	static void FindAll()
	{
		foreach (HiddenItem item in Panel.AvailableItems.ToArray())
		{
			Engine.Tap(item.gameObject);
			Engine.Run(0.4f);
		}
		Engine.Run(0.3f);
	}

	static void Skip(string tile)
	{
		Tap(Tile(tile) + "/Button");
		Tap("Canvas/GamePanel/Pause");
		Tap("Canvas/PausePanel/Skip");
		Tap("Canvas/FinishPanel/Map");
	}

	// Tiles follow AllScenes, renamed SceneName+Difficulty; lock follows the completion before (the file's own isLocked is
	// recomputed); a locked tile does nothing; the open one starts its level at its difficulty; finishing it unlocks the
	// next with the ice blast, while the blocker takes taps for a second; the next one plays (its finish shows its own time).
	[Fact]
	public void MapShowsLevelsOpensOneAndCompletingItUnlocksTheNext() => Play.Run(() =>
	{
		ToMap(1);
		SceneData[] tiles = GameObject.Find("Canvas/SelectionPanel/LevelsNew/Content").GetComponentsInChildren<SceneData>();
		Assert.Equal(new[] { "CafeteriaEasy", "DaringRosabellaEasy", "PinkGroupEasy" }, tiles.Take(3).Select(t => t.name));
		Assert.Equal(new[] { "CafeteriaMedium", "CindrellaMedium" }, new[] { tiles[6].name, tiles[11].name });
		Assert.Equal(new[] { true, false, false }, tiles.Take(3).Select(t => t.IsCompleted));
		Assert.Equal(new[] { true, true }.Concat(Enumerable.Repeat(false, 10)), tiles.Select(t => t.transform.Find("Button").GetComponent<Button>().interactable));
		Assert.Equal(tiles.Select(t => !t.Model.isLocked), tiles.Select(t => !t.transform.Find("Frost").gameObject.activeSelf));
		Assert.True(Active(Tile("DaringRosabellaEasy/Glow")) && !Active(Tile("CafeteriaEasy/Glow")));

		Tap(Tile("PinkGroupEasy/Button"));
		Assert.False(Active("Canvas/GamePanel"));
		Tap(Tile("DaringRosabellaEasy/Button"));
		Assert.True(Active("Canvas/GamePanel") && HiddenObjectPanel.ECurrentLevelDifficulty == Level_Difficulty.Easy);
		Assert.Equal(3, Panel.AvailableItems.Count);
		FindAll();
		Tap("Canvas/FinishPanel/Map");
		Assert.True(tiles[1].IsCompleted && tiles[2].transform.Find("Button").GetComponent<Button>().interactable);
		Assert.True(Active(Tile("PinkGroupEasy/IceBlast")) && Active(Tile("PinkGroupEasy/Glow")) && !Active(Tile("DaringRosabellaEasy/Glow")));
		Assert.True(Active("Canvas/SelectionPanel/Blocker") && !Active("Canvas/GamePanel"));
		Engine.Run(1);
		Assert.False(Active("Canvas/SelectionPanel/Blocker"));
		Assert.Contains("\"isCompleted\":true", Level("HOG_DaringRosabella_E"));
		Tap(Tile("PinkGroupEasy/Button"));
		FindAll();
		Assert.Equal("Time : " + Timer, Label("Canvas/FinishPanel/Time/CurrentTime"));
		Assert.Empty(Engine.Exceptions);
	});

	// The tray shows a thumb per item; a hint glows the first item for 3 s (no cooldown on Easy); the timer runs; a found
	// item leaves the play area and is ticked in the tray; the last one finishes the level: 5 charms, the time is the best
	// (none before) and is saved with the completion in the level's file.
	[Fact]
	public void PlayALevel() => Play.Run(() =>
	{
		ToMap();
		Tap(Tile("CafeteriaEasy/Button"));
		HiddenItem[] items = Panel.AvailableItems.ToArray();
		Assert.Equal("item1", items[0].ThumbSprite.name);
		Assert.Equal(items.Select(i => Resources.Load<Sprite>("HiddenObject_Levels/Cafeteria/Thumbs/" + i.ThumbSprite.name)), Tray.Select(t => t.transform.Find("Thumb").GetComponent<Image>().sprite));

		Tap("Canvas/GamePanel/Hint");
		GameObject glow = items[0].transform.Find("glow").gameObject;
		Assert.True(glow.activeSelf && items[0].GetComponent<Animator>().enabled && GameObject.Find("Canvas/GamePanel/Hint").GetComponent<Button>().interactable);
		Engine.Run(3);
		Assert.False(glow.activeSelf || HiddenObjectPanel.HintCliked);

		string time = Timer;
		Engine.Run(1.1f);
		Assert.NotEqual(time, Timer);
		Engine.Tap(items[1].gameObject);
		Engine.Run(0.4f);
		Assert.True(items[1] == null && Tray[1].transform.Find("Tick").gameObject.activeSelf && Tray[1].transform.Find("Frame-Done").gameObject.activeSelf);
		Assert.False(Tray[0].transform.Find("Tick").gameObject.activeSelf);
		FindAll();
		time = Timer;
		Assert.True(Active("Canvas/FinishPanel"));
		Assert.Equal(("Time : " + time, "Best Time : " + time), (Label("Canvas/FinishPanel/Time/CurrentTime"), Label("Canvas/FinishPanel/Time/BestTime")));
		Assert.Equal("205", Label("Canvas/CommonPanel/Charms-TopLayer/CharmsText"));
		Assert.Contains("\"isCompleted\":true", Level("HOG_Cafeteria_E"));
		Assert.Contains("\"BestTime\":\"" + time + "\"", Level("HOG_Cafeteria_E"));
		Assert.Empty(Engine.Exceptions);
	});

	// Skip at once (before the timer's first tick) finishes the level; pause and resume (buttons, Escape, the app going to
	// the background) stop and restart the timer; five missed taps offer the hint, Escape closes that offer first; restart
	// brings back every item and the timer; the pause menu goes back to the map, Escape there asks to leave, Yes goes to the Hub.
	[Fact]
	public void ControlsPauseRestartSkipAndBack() => Play.Run(() =>
	{
		ToMap();
		Skip("CafeteriaEasy");
		Assert.Empty(Engine.Exceptions);
		Assert.Contains("\"isCompleted\":true", Level("HOG_Cafeteria_E"));

		Tap(Tile("CafeteriaEasy/Button"));
		Engine.Run(1.1f);
		foreach (System.Action<bool> pause in new System.Action<bool>[] {
			p => Tap(p ? "Canvas/GamePanel/Pause" : "Canvas/PausePanel/Resume"), p => Key(), p => Engine.Pause(p) })
		{
			pause(true);
			string time = Timer;
			Engine.Run(2);
			Assert.True(Active("Canvas/PausePanel") && time == Timer);
			pause(false);
			Engine.Run(1.1f);
			Assert.True(!Active("Canvas/PausePanel") && time != Timer);
		}

		for (int i = 0; i < 5; i++)
			Tap("Canvas/GamePanel/Scroll/PlayArea");
		Assert.True(Active("Canvas/GamePanel/HintPopUp"));
		Key();
		Assert.False(Active("Canvas/GamePanel/HintPopUp") || Active("Canvas/PausePanel"));

		Engine.Tap(Panel.AvailableItems[0].gameObject);
		Engine.Run(0.4f);
		Tap("Canvas/GamePanel/Pause");
		Tap("Canvas/PausePanel/Restart");
		Assert.Equal(3, Panel.AvailableItems.Count);
		Assert.True(Tray.Length == 3 && Tray.All(t => !t.transform.Find("Tick").gameObject.activeSelf));
		Assert.Equal("00:01", Timer);

		Tap("Canvas/GamePanel/Pause");
		Tap("Canvas/PausePanel/Map");
		Assert.True(Active("Canvas/SelectionPanel") && !Active("Canvas/GamePanel") && !Active("Canvas/PausePanel"));
		Key();
		Tap("Canvas/ExitPopUp(Clone)/Yes");
		Steps.Until("Hub", 10);
		Assert.Empty(Engine.Exceptions);
	});

	// Medium: the masked item (item 3) takes its sprite from Mask/ and its mask from Medium/; tray thumbs are flat until
	// found; the hint button waits 5 s; 10 charms; a slower time keeps the file's best time.
	[Fact]
	public void MediumMaskedItemHintCooldownAndBestTimeKept() => Play.Run(() =>
	{
		ToMap(6, "HOG_Cafeteria_M", "\"BestTime\":\"00:00\"", "\"BestTime\":\"00:01\"");
		Tap(Tile("CafeteriaMedium/Button"));
		Assert.Equal(Level_Difficulty.Medium, HiddenObjectPanel.ECurrentLevelDifficulty);
		HiddenItem masked = Panel.AvailableItems[2];
		Assert.Equal((Resources.Load<Sprite>("HiddenObject_Levels/Cafeteria/Mask/item3"), Resources.Load<Sprite>("HiddenObject_Levels/Cafeteria/Medium/item3")), (masked.ThumbSprite, masked._MaskImage.sprite));
		Assert.Null(Panel.AvailableItems[0].GetComponent<Mask>());
		Assert.All(Tray, t => Assert.Equal("FlatColorMaterial", t.transform.Find("Thumb").GetComponent<Image>().material.name));

		Button hint = GameObject.Find("Canvas/GamePanel/Hint").GetComponent<Button>();
		Tap("Canvas/GamePanel/Hint");
		Assert.False(hint.interactable);
		Engine.Run(4.5f);
		Assert.False(hint.interactable);
		Engine.Run(0.6f);
		Assert.True(hint.interactable);

		Engine.Tap(masked.gameObject);
		Engine.Run(0.4f);
		Assert.Null(Tray[2].transform.Find("Thumb").GetComponent<Image>().material);
		FindAll();
		Assert.Equal("Best Time : 00:01", Label("Canvas/FinishPanel/Time/BestTime"));
		Assert.Equal(210, GameEconomyManager.Instance.Charms);
		Assert.Contains("\"BestTime\":\"00:01\"", Level("HOG_Cafeteria_M"));
		Assert.Empty(Engine.Exceptions);
	});

	// The sixth completion shows the Easy-done pop-up (Escape closes it, no leaving); the twelfth plays the final blast and
	// the completion pop-up once (a replay shows neither); the crystal button replays the blast for 3.5 s. With every level
	// done, the map stays scrolled to the last level, after its completion and at the next start.
	[Fact]
	public void CelebrationsAfterSixAndAfterAllLevels()
	{
		Play.Run(() =>
		{
			ToMap(5);
			Skip("CindrellaEasy");
			Assert.True(Active("Canvas/SelectionPanel/EasyCompleted") && Active(Tile("CafeteriaMedium/IceBlast")));
			Key();
			Assert.False(Active("Canvas/SelectionPanel/EasyCompleted") || Active("Canvas/ExitPopUp(Clone)"));
			Assert.Empty(Engine.Exceptions);
		});
		Play.Run(() =>
		{
			ToMap(11);
			Skip("CindrellaMedium");
			Assert.True(Active("Canvas/SelectionPanel/FinalBlast") && Active("Canvas/SelectionPanel/CompletionPopUp") && !Active("Canvas/SelectionPanel/EasyCompleted"));
			Assert.Equal(0f, MapScroll);
			Tap("Canvas/SelectionPanel/CompletionPopUp/Close");
			Assert.False(Active("Canvas/SelectionPanel/CompletionPopUp") || Active(Tile("CindrellaMedium/Glow")));
			Tap("Canvas/SelectionPanel/Button");
			Assert.False(GameObject.Find("Canvas/SelectionPanel/Button").GetComponent<Button>().interactable);
			Engine.Run(3.5f);
			Assert.False(Active("Canvas/SelectionPanel/FinalBlast"));
			Skip("CindrellaMedium");
			Assert.False(Active("Canvas/SelectionPanel/FinalBlast") || Active("Canvas/SelectionPanel/CompletionPopUp"));
			Assert.Empty(Engine.Exceptions);
		});
		Play.Run(() =>
		{
			ToMap(12);
			Assert.Equal(0f, MapScroll);
			Assert.Empty(Engine.Exceptions);
		});
	}
}
