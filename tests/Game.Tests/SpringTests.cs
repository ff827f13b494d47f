// Spring tests: the HTML mini-game from the Hub, its pause prompt and back key, level rewards; the menu's Privacy and EULA pages.
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;
using static Steps;

public class SpringTests
{
	static string Saved(string file) => Path.Combine(Application.persistentDataPath, file);
	static int Loads(string page) => Steps.Log.Count(l => l == "[Log] UniWebView loaded file:///" + Saved(page));

	// Below Android 5 the hotspot shows the version pop-up and stays in the Hub; from 5 on it loads Spring directly, whose
	// web view loads the page start-up unpacked from release_dg.zip; the page's "exit" message goes back to the Hub.
	[Fact]
	public void SpringPlaysTheUnpackedGameAndItsExitReturnsToTheHub() => Play.Run(() =>
	{
		Session s = Steps.ToHub();
		PlayerPrefs.SetInt("ANDROID_VERSION_5", 0);
		s.Do("tap HotSpot_Spring");
		Engine.Run(2);
		Assert.Equal("Hub", Application.loadedLevelName);
		Assert.Equal(LocalizationManager.Instance.GetText("version_5"), Label("GeneralPopUp(Clone)/Cloud/Text"));
		PlayerPrefs.SetInt("ANDROID_VERSION_5", 1);
		Steps.Open("Spring");
		Assert.Equal(new[] { "Hub", "Spring" }, Steps.Visited.TakeLast(2));
		Assert.Contains("<a href=\"uniwebview://exit\">", File.ReadAllText(Saved("release_dg/index.html")));
		Assert.Equal(1, Loads("release_dg/index.html"));
		s.Do("message MiniGame uniwebview://exit");
		Steps.Until("Hub", 10);
		Assert.Empty(Engine.Exceptions);
	});

	// After a pause, "No" on the leave prompt rebuilds the web view and loads the page again; the Back key (key code 4, which
	// the web view hands on) goes back to the Hub.
	[Fact]
	public void AfterAPauseNoRebuildsTheViewAndBackLeaves() => Play.Run(() =>
	{
		Session s = Steps.ToHub();
		Steps.Open("Spring");
		s.Do("pause");
		s.Do("resume");
		s.Do("tap Canvas/No");
		Assert.Contains("[Log] On Press No : Connection Broken", Steps.Log);
		Assert.Equal(2, Loads("release_dg/index.html"));
		s.Do("key Escape");
		Steps.Until("Hub", 10);
		Assert.Empty(Engine.Exceptions);
	});

	// The page names each completed level; back in the Hub 15 charms are paid per level beyond the one stored under
	// "MiniGameLevel", once: a later level pays only the difference.
	[Fact]
	public void CompletedLevelsPayFifteenCharmsEachOnce() => Play.Run(() =>
	{
		Session s = Steps.ToHub();
		foreach ((int level, string charms) in new[] { (3, "245"), (4, "260") })
		{
			Steps.Open("Spring");
			s.Do("message MiniGame uniwebview://level=" + level);
			s.Do("message MiniGame uniwebview://exit");
			Steps.Until("Hub", 10);
			Assert.Equal((charms, level), (Label("Canvas/Charms-TopLayer/CharmsText"), PlayerPrefs.GetInt("MiniGameLevel")));
		}
		Assert.Empty(Engine.Exceptions);
	});

	// The menu's Privacy and EULA entries show their pages from persistent storage; a link tapped inside asks the parental
	// gate, and only the right answer opens it in the browser; the page the link closed stays closed over a pause and resume.
	// A stored country other than the US shows the licence for other countries.
	[Fact]
	public void PrivacyAndEulaShowTheirPagesAndLinksPassTheGate() => Play.Run(() =>
	{
		Session s = Steps.ToHub();
		s.Do("tap Canvas/Logo");
		foreach ((string entry, string page, string link) in new[] { ("Privacy", "Privacy.html", "https://www.example.com/privacy"), ("EULA", "Android_EULA.html", "https://www.example.com/terms") })
		{
			s.Do("tap Canvas/MenuPanel/Bg/Settings");
			s.Do("tap Canvas/MenuPanel/WhiteBg/Settings/" + entry);
			Assert.Equal(1, Loads(page));
			Assert.Contains(link, File.ReadAllText(Saved(page)));
			s.Do("message Canvas/WebView " + link);
			Steps.Gate(false);
			Assert.DoesNotContain("[Log] Application.OpenURL: " + link, Steps.Log);
			s.Do("pause");
			s.Do("resume");
			Assert.Equal(1, Loads(page));
			Steps.Gate();
			Assert.Contains("[Log] Application.OpenURL: " + link, Steps.Log);
		}
		PlayerPrefs.SetString("Country", "GB");
		s.Do("tap Canvas/MenuPanel/Bg/Settings");
		s.Do("tap Canvas/MenuPanel/WhiteBg/Settings/EULA");
		Assert.Equal(1, Loads("EulaNotUS.html"));
		Assert.Empty(Engine.Exceptions);
	});
}
