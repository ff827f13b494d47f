// Video tests: categories and swipes, offline placeholders, favourites, playing for charms, leaving, tips.
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Steps;

public class VideoTests
{
	internal const string Content = "Canvas/PanelMain/Category/ScrollRect/Content/";
	const string Faved = "avatar_0008_Layer-7";

	static CategoryHandler Category => GameObject.Find("Canvas/PanelMain/Category").GetComponent<CategoryHandler>();
	internal static string[] Pages() => GameObject.Find(Content + "Header/CategoryTitle/Mask").GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
	static float X(string category) => GameObject.Find(Content + "Header/Mask/Header_" + category).transform.localPosition.x;
	static GameObject Fav(VideoItem tile) => tile.transform.FindChild("Favourite").gameObject;
	static Sprite Thumb(VideoItem tile) => tile.transform.FindChild("ThumbNail").GetComponent<Image>().sprite;
	static string Title(VideoItem tile) => tile.transform.FindChild("Title").GetComponent<Text>().text;
	internal static string[] Titles(string category) => Tiles(category).Select(Title).ToArray();

	/// <summary>A category's tiles: its header, then its first set row.</summary>
	internal static VideoItem[] Tiles(string category) => new[] { "Header/Mask/Header_", "VideoSet_1/Mask/Set_" }
		.Select(p => GameObject.Find(Content + p + category)).Where(g => g != null).SelectMany(g => g.GetComponentsInChildren<VideoItem>()).ToArray();

	/// <summary>From the Hub to the videos; closes the first-time tips if they show.</summary>
	static void Enter()
	{
		Steps.Open("WatchVideo");
		CloseTips(1.5f);
	}

	static JsonArray Saved() => JsonNode.Parse(File.ReadAllText(Application.persistentDataPath + "/VideoData.JSON"))["VideoArray"].AsArray();

	// The categories come in CategoryOrder (the bio category left out), then Favorites; each page holds its videos with
	// the server's thumbnails (225 x 125 of the 320 wide picture). A swipe left brings the next page, a swipe right the
	// previous one, round from the first to the last.
	[Fact]
	public void CategoriesInOrderAndSwipesBetweenPages() => Play.Run(() =>
	{
		Steps.ToHub();
		Enter();
		Assert.Equal(new[] { "SERVER PICKS", "SERVER SHORTS", "FAVORITES" }, Pages());
		Assert.Equal(new[] { "Server Video One", "Server Video Two", "Server Video Three" }, Titles("Server Picks"));
		Assert.Equal(Enumerable.Range(2, 11).Select(i => "Server Short " + i).Prepend("Server Short One"), Titles("Server Shorts"));
		Assert.All(Tiles("Server Picks"), t => Assert.Equal(225, Thumb(t).rect.width));
		Swipe(1024, 700, 24, 700);
		Assert.Equal((0f, -1587f), (X("Server Shorts"), X("Server Picks")));
		Swipe(1024, 700, 2024, 700);
		Swipe(1024, 700, 2024, 700);
		Assert.Equal((0f, 1587f), (X("Favorites"), X("Server Picks")));
		Assert.Empty(Engine.Exceptions);
	});

	// With no connection the shipped list is used: every tile shows the no-video picture, no title and a switched-off
	// favourite (Chapter 1's fourth video in the set row under the header); a tap says there is no connection.
	[Fact]
	public void OfflineThePlaceholdersShow() => Play.Run(() =>
	{
		Steps.ToHub();
		Enter();
		Assert.Equal(new[] { "CHAPTER 1", "CHAPTER 2", "FAVORITES" }, Pages());
		VideoItem[] tiles = Tiles("Chapter 1");
		Assert.Equal(4, tiles.Length);
		Assert.NotNull(GameObject.Find(Content + "VideoSet_1/Mask/Set_Chapter 1"));
		Assert.All(tiles, t => Assert.Equal(("NoVids", "", false), (Thumb(t).name, Title(t), Fav(t).GetComponent<Button>().interactable)));
		Tap(tiles[0].gameObject);
		Assert.Equal("No internet connection. Try again later.", Label("Canvas/GeneralPopUp(Clone)/Cloud/Text"));
		Assert.True(Category.ScrollLock);
	}, serverUp: false);

	// Favouriting fills the Favorites page (three in its header, then its set row) and VideoData.JSON; unfavouriting (here
	// on the Favorites page) takes it out, moves the set row's first up into the header and clears the tile it came from.
	// After a restart whose list lost a video, the other favourites are still there.
	[Fact]
	public void FavouritesAreSavedAndSurviveARestart()
	{
		string home = Play.NewHome();
		Play.Run(() =>
		{
			Steps.ToHub();
			Enter();
			VideoItem[] picks = Tiles("Server Picks");
			foreach (VideoItem tile in picks.Append(Tiles("Server Shorts")[0]))
				Tap(Fav(tile));
			Assert.Equal(new[] { "Server Video One", "Server Video Two", "Server Video Three", "Server Short One" }, Titles("Favorites"));
			Assert.Equal(Faved, Fav(picks[0]).GetComponent<Image>().sprite.name);
			Tap(Fav(Tiles("Favorites")[0]));
			Assert.Equal(new[] { "Server Video Two", "Server Video Three", "Server Short One" }, Titles("Favorites"));
			Assert.Equal(3, GameObject.Find(Content + "Header/Mask/Header_Favorites").transform.childCount);
			Assert.NotEqual(Faved, Fav(picks[0]).GetComponent<Image>().sprite.name);
			Assert.Equal(new[] { "srv-video-2", "srv-video-3", "srv-short-1" }, Saved().Where(v => (bool)v["Favourite"]).Select(v => (string)v["VideoId"]));
		}, home);
		Play.Run(() =>
		{
			Steps.ToHub();
			string path = Application.persistentDataPath + "/Videos.JSON";
			JsonNode list = JsonNode.Parse(File.ReadAllText(path));
			list["Videos"].AsArray().RemoveAt(0);
			File.WriteAllText(path, list.ToJsonString());
			Enter();
			Assert.Equal(new[] { "Server Video Two", "Server Video Three", "Server Short One" }, Titles("Favorites"));
			Assert.Equal(Faved, Fav(Tiles("Server Picks")[0]).GetComponent<Image>().sprite.name);
			Assert.Equal(26, Saved().Count);

			// A list that swaps one id for another (same count) is reconciled too: the old id goes, taking its favourite
			// with it, and the new video has its own saved entry, so favouriting it is saved.
			Tap("Canvas/Bar/Logo");
			Tap("Canvas/ExitPopUp(Clone)/Yes");
			Steps.Until("Hub", 10);
			File.WriteAllText(path, File.ReadAllText(path).Replace("srv-video-2", "srv-video-new"));
			Enter();
			Assert.Equal(new[] { "Server Video Three", "Server Short One" }, Titles("Favorites"));
			Tap(Fav(Tiles("Server Picks")[0]));
			Assert.Equal(new[] { "srv-video-3", "srv-short-1", "srv-video-new" }, Saved().Where(v => (bool)v["Favourite"]).Select(v => (string)v["VideoId"]));
			Assert.Empty(Engine.Exceptions);
		}, home);
	}

	// With no category past its first set row, a favourite beyond the header (3) and the first row (9) opens a new row of
	// its own: the tile shows its video and slides with the Favorites page.
	[Fact]
	public void AFavouritePastTheFirstRowOpensANewRow() => Play.Run(() =>
	{
		Steps.ToHub();
		string path = Application.persistentDataPath + "/Videos.JSON";
		JsonNode list = JsonNode.Parse(File.ReadAllText(path));
		foreach (JsonNode v in list["Videos"].AsArray().Where(v => (string)v["categories"] == "Server Shorts").Skip(12).ToArray())
			list["Videos"].AsArray().Remove(v);
		File.WriteAllText(path, list.ToJsonString());
		Enter();
		foreach (VideoItem tile in Tiles("Server Picks").Concat(Tiles("Server Shorts")).Take(13))
			Tap(Fav(tile));
		Engine.Run(1);
		VideoItem added = GameObject.Find(Content + "VideoSet(Clone)/Mask/Set_Favorites").GetComponentInChildren<VideoItem>();
		Assert.Equal("Server Short 10", Title(added));
		Swipe(1024, 700, 2024, 700);
		Assert.Equal((0f, 0f), (X("Favorites"), added.transform.parent.localPosition.x));
		Assert.Empty(Engine.Exceptions);
	});

	// A tap plays the video through the player (the back logo is off meanwhile); at its normal end the Loader gives 7
	// charms and the next video can play. A locked video's lock asks to buy it instead, and it cannot be favourited.
	[Fact]
	public void TapPlaysForSevenCharmsALockedVideoAsksToBuy() => Play.Run(() =>
	{
		Steps.ToHub();
		Enter();
		Button logo = GameObject.Find("Canvas/Bar/Logo").GetComponent<Button>();
		VideoItem[] picks = Tiles("Server Picks");
		Engine.Tap(picks[0].gameObject);
		Assert.Contains("[Log] UnityYoutubeBinding playing video srv-video-1", Steps.Log);
		Assert.False(logo.enabled);
		Engine.Step();
		Assert.True(logo.enabled);
		Assert.Equal("207", Label("Canvas/CommonPanel/Charms-TopLayer/CharmsText"));
		Tap(picks[1].gameObject);
		Engine.Step();
		Assert.Equal(214, PlayerPrefs.GetInt("Charms"));

		object asked = null;
		EventHandler.AddListener(EEventID.EVENT_VIDEO_PURCHASE_CLICK, d => asked = d);
		picks[2].Locked = true;
		Tap(picks[2].transform.FindChild("LockImage").gameObject);
		Tap(Fav(picks[2]));
		Assert.Same(picks[2].VideoInfo, asked);
		Assert.Empty(Tiles("Favorites"));
	});

	// Escape and the back logo ask through the exit pop-up (swiping stops meanwhile); "No" stays, "Yes" turns back to the Hub.
	[Fact]
	public void EscapeAndTheBackLogoLeaveForTheHub() => Play.Run(() =>
	{
		Session s = Steps.ToHub();
		Enter();
		Engine.Run(1);
		s.Do("key Escape");
		Assert.True(Category.ScrollLock);
		Tap("Canvas/ExitPopUp(Clone)/No");
		Assert.False(Category.ScrollLock);
		Engine.Step();
		Tap("Canvas/Bar/Logo");
		Tap("Canvas/ExitPopUp(Clone)/Yes");
		Steps.Until("Hub", 10);
		Assert.Empty(Engine.Exceptions);
	});

	// The three tips come one after another once the player is idle (swiping is locked meanwhile; the back key closes a tip
	// rather than leaving), then the swipe tutorial shows for 4.5 s. After a restart they do not come again.
	[Fact]
	public void TipsShowOnceThenTheSwipeTutorial()
	{
		string home = Play.NewHome();
		Play.Run(() =>
		{
			Session s = Steps.ToHub();
			Steps.Open("WatchVideo");
			Engine.Run(3);
			Assert.Equal("Swipe to see more chapters.", Label("Canvas/PopUp(Clone)/text_Body"));
			Assert.True(Category.ScrollLock);
			s.Do("key Escape");
			Assert.Equal("Tap to watch. Give favorites a thumbs up.", Label("Canvas/PopUp(Clone)/text_Body"));
			Assert.Null(GameObject.Find("ExitPopUp(Clone)"));
			Tap("Canvas/PopUp(Clone)/Close");
			Assert.Equal("Win charms for watching videos!", Label("Canvas/PopUp(Clone)/text_Body"));
			Tap("Canvas/PopUp(Clone)/Close");
			Assert.False(Category.ScrollLock);
			Assert.NotNull(GameObject.Find("Canvas/PanelMain/SwipeTutorial"));
			Engine.Run(4.6f);
			Assert.Null(GameObject.Find("Canvas/PanelMain/SwipeTutorial"));
		}, home);
		Play.Run(() =>
		{
			Steps.ToHub();
			Steps.Open("WatchVideo");
			Engine.Run(3);
			Assert.Null(GameObject.Find("PopUp(Clone)"));
		}, home);
	}
}
