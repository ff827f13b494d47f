// Hub tests: the hotspots and the way back, the menu and settings, resets, the daily bonus, charms, tips and the device language.
using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Steps;

public class HubTests
{
	// Each hotspot turns the page and goes to its activity through the Loading scene (Spring is loaded directly, as the code says).
	[Fact]
	public void EveryHotspotOpensItsActivity()
	{
		foreach (string scene in new[] { "PuzzleSelection", "CharacterBios", "HiddenObjectGame", "WatchVideo", "DressUp", "WaterColor", "MakeAScene", "Spring", "Poll", "Store" })
		{
			AppContext.SetData("scene", scene);
			Play.Run(() =>
			{
				string scene = (string)AppContext.GetData("scene");
				Steps.ToHub();
				Steps.Open(scene);
				Assert.Equal(scene == "Spring" ? new[] { scene } : new[] { "Loading", scene }, Steps.Visited.Skip(3));
			});
		}
	}

	// From an activity, Back asks through the exit pop-up; "No" stays, "Yes" turns the page back to the Hub, which keeps its scroll.
	[Fact]
	public void BackFromAnActivityReturnsToTheHubWhereItWas() => Play.Run(() =>
	{
		Steps.ToHub();
		Engine.Drag(GameObject.Find("Hub_Panel"), new Vector2(-1500, 0));
		Steps.Open("HiddenObjectGame");
		Engine.Run(2);
		Tap("Canvas/SelectionPanel/Logo");
		Tap("Canvas/ExitPopUp(Clone)/No");
		Engine.Step();
		Assert.Null(GameObject.Find("ExitPopUp(Clone)"));
		Tap("Canvas/SelectionPanel/Logo");
		Tap("Canvas/ExitPopUp(Clone)/Yes");
		Steps.Until("Hub", 10);
		Assert.Equal(new[] { "HiddenObjectGame", "Loading", "Hub" }, Steps.Visited.TakeLast(3));
		Assert.Equal(-1500, GameObject.Find("Hub_Panel/Content").transform.localPosition.x);
		Assert.Empty(Engine.Exceptions);
	});

	static string Pref(string key) => Engine.Prefs().TryGetValue(key, out object v) ? v.ToString() : null;

	// The logo opens the menu (hotspots, scroll and shop off) and closes it; the sound and music switches are saved and mute
	// the SoundManager; credits; the coming-soon door; Escape asks to leave, "No" stays, "Yes" quits.
	[Fact]
	public void MenuSettingsComingSoonAndQuit() => Play.Run(() =>
	{
		Steps.ToHub();
		Welcome();
		Tap("Canvas/Logo");
		Assert.False(GameObject.Find("HotSpot_Videos").GetComponent<Button>().enabled || Active("Canvas/Shop") || GameObject.Find("Hub_Panel").GetComponent<ScrollRect>().enabled);
		Engine.Run(0.6f);
		Tap("Canvas/MenuPanel/Bg/Settings");
		Tap("Canvas/MenuPanel/WhiteBg/Settings/Sound-On");
		Tap("Canvas/MenuPanel/WhiteBg/Settings/Music-On");
		Assert.True(Active("Canvas/MenuPanel/WhiteBg/Settings/Sound-Off") && Active("Canvas/MenuPanel/WhiteBg/Settings/Music-Off"));
		Assert.Equal(("0", "0"), (Pref("isSoundOn"), Pref("isMusicOn")));
		Assert.True(SoundManager.Instance.PlayClip("Sound/Tap").mute && GameObject.Find("SoundManager/Audio: Bg Music New").GetComponent<AudioSource>().mute);
		Tap("Canvas/MenuPanel/Bg/Credits");
		Assert.True(Active("Canvas/MenuPanel/WhiteBg/Credits") && !Active("Canvas/MenuPanel/WhiteBg/Settings"));
		Tap("Canvas/Logo");
		Engine.Run(0.6f);
		Assert.True(GameObject.Find("HotSpot_Videos").GetComponent<Button>().enabled && Active("Canvas/Shop") && !Active("Canvas/MenuPanel/WhiteBg"));

		Tap("SingleDoor");
		Tap("Canvas/Logo");
		Assert.True(Active("Canvas/ComingSoon") && GameObject.Find("HotSpot_Videos").GetComponent<Button>().enabled);
		Tap("Canvas/ComingSoon/Close");
		Assert.False(Active("Canvas/ComingSoon"));

		Key();
		Assert.Equal("Leave the game?", Label("Canvas/GeneralPopUp(Clone)/Cloud/Text"));
		Tap("Canvas/GeneralPopUp(Clone)/No");
		Key();
		Tap("Canvas/GeneralPopUp(Clone)/Yes");
		Engine.Run(0.6f);
		Assert.True(Engine.QuitRequested);
		Assert.Contains("[Log] Application.Quit", Steps.Log);
	});

	// Reset tutorials asks (Ok), and once the menu has slid shut the hub tips show again. Reset game asks yes/no: "No" keeps
	// the progress, "Yes" clears the puzzle scores, restores the hidden-object levels and turns the music back on.
	[Fact]
	public void ResetTutorialsAndResetGame() => Play.Run(() =>
	{
		Steps.ToHub();
		Welcome();
		Tap("Canvas/Logo");
		Engine.Run(0.6f);
		Tap("Canvas/MenuPanel/Bg/Settings");
		Tap("Canvas/MenuPanel/WhiteBg/Settings/ResetTutorial");
		Assert.Equal("The tips will show again.", Label("Canvas/GeneralPopUp(Clone)/Cloud/Text"));
		Tap("Canvas/GeneralPopUp(Clone)/Ok");
		Assert.False(Active("PopUp(Clone)"));
		Tap("Canvas/Logo");
		Engine.Run(1);
		Assert.Equal("Watch videos here!", Label("Canvas/PopUp(Clone)/text_Body"));
		Tap("Canvas/PopUp(Clone)/Close");

		string dir = Application.persistentDataPath, hog = dir + "/HOG_Cafeteria_E.Json";
		PuzzlePackList packs = new PuzzlePackList();
		packs.LoadFromFile(dir + "/PuzzlePacks.JSON");
		packs.m_pszPuzzlePacks[0].Puzzles[0].Ratings = new[] { 3, 3, 3 };
		packs.SaveToFile(dir + "/PuzzlePacks.JSON");
		File.WriteAllText(hog, File.ReadAllText(hog).Replace("\"isCompleted\":false", "\"isCompleted\":true"));
		Tap("Canvas/Logo");
		Engine.Run(0.6f);
		Tap("Canvas/MenuPanel/Bg/Settings");
		Tap("Canvas/MenuPanel/WhiteBg/Settings/Music-On");
		Tap("Canvas/MenuPanel/WhiteBg/Settings/ResetGame");
		Assert.Equal("Start the game over? All progress will be lost.", Label("Canvas/GeneralPopUp(Clone)/Cloud/Text"));
		Tap("Canvas/GeneralPopUp(Clone)/No");
		Assert.Contains("true", File.ReadAllText(hog));
		Tap("Canvas/MenuPanel/WhiteBg/Settings/ResetGame");
		Tap("Canvas/GeneralPopUp(Clone)/Yes");
		Engine.Run(1);
		packs.LoadFromFile(dir + "/PuzzlePacks.JSON");
		Assert.Equal(new[] { 0, 0, 0 }, packs.m_pszPuzzlePacks[0].Puzzles[0].Ratings);
		Assert.Equal(File.ReadAllText(Application.streamingAssetsPath + "/HOG_Cafeteria_E.Json"), File.ReadAllText(hog));
		Assert.True(Pref("isMusicOn") == "1" && Active("Canvas/MenuPanel/WhiteBg/Settings/Music-On"));
		Assert.Empty(Engine.Exceptions);
	});

	// The daily bonus (75) comes on the first Hub visit of a new day and only once that day.
	[Fact]
	public void DailyBonusOncePerDay()
	{
		string home = Play.NewHome();
		Play.Run(() =>
		{
			Steps.ToHub();
			Assert.Equal("200", Label("Canvas/Charms-TopLayer/CharmsText"));
			PlayerPrefs.SetString("LastDayPlayed", DateTime.Now.Date.AddDays(-1).ToString());
		}, home);
		Play.Run(() => { Steps.ToHub(); Assert.Equal("275", Label("Canvas/Charms-TopLayer/CharmsText")); }, home);
		Play.Run(() => { Steps.ToHub(); Assert.Equal("275", Label("Canvas/Charms-TopLayer/CharmsText")); }, home);
	}

	// The counter opens the charms pop-up once (a second tap adds none); Escape or Close shuts it. The flying book gives
	// 3 charms after its first full flight, and never again.
	[Fact]
	public void CharmsPopUpAndTheBookReward() => Play.Run(() =>
	{
		Steps.ToHub();
		Welcome();
		Tap("Canvas/Charms-TopLayer/CharmsText");
		Tap("Canvas/Charms-TopLayer/CharmsText");
		Assert.Single(GameObject.Find("Canvas").transform.Cast<Transform>(), t => t.name == "ShowCharmPopUp(Clone)");
		Key();
		Assert.False(Active("ShowCharmPopUp(Clone)") || CharmsUpdater.isOpen);
		Tap("Canvas/Charms-TopLayer/CharmsText");
		Tap("Canvas/ShowCharmPopUp(Clone)/Close");
		Engine.Step();
		Assert.False(Active("ShowCharmPopUp(Clone)"));

		Tap("BookButton");
		Tap("BookButton");
		Engine.Run(5);
		Assert.Equal("203", Label("Canvas/Charms-TopLayer/CharmsText"));
		Assert.True(Active("BookButton/BookIdle") && GameObject.Find("BookButton").GetComponent<Button>().enabled);
		Tap("BookButton");
		Engine.Run(5);
		Assert.Equal(203, GameEconomyManager.Instance.Charms);
		Assert.Empty(Engine.Exceptions);
	});

	// First visit: the welcome (h_05), then the hint of the hotspot in view (h_01); scrolling brings the next hotspot and its
	// hint (h_02), and the panels wrap both ways; a resume before any pause changes nothing, a pause and resume keep the
	// three panels. Next start: the day's greeting (h_08), then the hint of the hotspot scrolled to while it shows (h_09),
	// no hint seen before.
	[Fact]
	public void HubTipsShowOnceWhileScrolling()
	{
		string home = Play.NewHome();
		Play.Run(() =>
		{
			Steps.ToHub();
			Engine.Pause(false);
			Assert.Equal("Welcome to school! Swipe left or right, tap to explore.", Label("Canvas/PopUp(Clone)/Welcome/WelcomeText"));
			Tap("Canvas/PopUp(Clone)/Welcome/WelcomeClose");
			Assert.Equal("Watch videos here!", Label("Canvas/PopUp(Clone)/text_Body"));
			Tap("Canvas/PopUp(Clone)/Close");
			Engine.Drag(GameObject.Find("Hub_Panel"), new Vector2(-1500, 0));
			Engine.Step();
			Assert.Equal("Dress up your friends!", Label("Canvas/PopUp(Clone)/text_Body"));
			Tap("Canvas/PopUp(Clone)/Close");
			Engine.Drag(GameObject.Find("Hub_Panel"), new Vector2(-2500, 0));
			Engine.Step();
			Assert.Equal(11666, GameObject.Find("HubBg_01").transform.localPosition.x);
			Engine.Drag(GameObject.Find("Hub_Panel"), new Vector2(4000, 0));
			Engine.Step();
			Assert.Equal(-5833, GameObject.Find("HubBg_01").transform.localPosition.x);
			Assert.False(Active("PopUp(Clone)"));
			Engine.Pause(true);
			Engine.Pause(false);
			Assert.Equal(3, HubManagement.m_pszHubBg.Count);
			Assert.Empty(Engine.Exceptions);
		}, home);
		Play.Run(() =>
		{
			Steps.ToHub();
			Assert.Equal("Welcome to school!", Label("Canvas/PopUp(Clone)/Welcome/WelcomeText"));
			Engine.Drag(GameObject.Find("Hub_Panel"), new Vector2(1500, 0));
			Engine.Step();
			Tap("Canvas/PopUp(Clone)/Welcome/WelcomeClose");
			Assert.Equal("Join the Art Club!", Label("Canvas/PopUp(Clone)/text_Body"));
			Tap("Canvas/PopUp(Clone)/Close");
			Engine.Run(1);
			Assert.False(Active("PopUp(Clone)"));
		}, home);
	}

	// Texts follow the device language (French feeds and tips); a language the game lacks falls back to English, and its
	// bulletin board shows the downloaded (English) feed.
	[Fact]
	public void TextsFollowTheDeviceLanguage()
	{
		Play.Run(() =>
		{
			Steps.ToHub();
			Assert.Equal("Fr", LocalizationManager.Instance.GetCurrentLanguage());
			Assert.Equal("Bienvenue à l'école ! Glisse à gauche ou à droite, touche pour explorer.", Label("Canvas/PopUp(Clone)/Welcome/WelcomeText"));
			Assert.True(File.Exists(Application.persistentDataPath + "/Bios_Fr.JSON") && File.Exists(Application.persistentDataPath + "/BulletinInfoFr.JSON"));
		}, language: "French");
		Play.Run(() =>
		{
			Steps.ToHub();
			Assert.Equal("En", LocalizationManager.Instance.GetCurrentLanguage());
			Assert.Equal("Welcome to school! Swipe left or right, tap to explore.", Label("Canvas/PopUp(Clone)/Welcome/WelcomeText"));
			Welcome(board: true);
			Assert.Equal("Server bulletin: vote now", Label("Canvas/Bulletin/Panel/BoardPanel/Board1(Clone)/Title"));
		}, language: "Japanese");
	}
}
