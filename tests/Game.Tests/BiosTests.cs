// Character bios tests: the yearbook, a character's scrapbook (card, About Me, gallery, movie ticket, videos), tips and the back key.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Steps;

public class BiosTests
{
	const string Scrap = "Canvas/ScrapMain/";
	static bool Enabled(string path) => GameObject.Find(path).GetComponent<Button>().enabled;
	static Transform[] Children(string path) => GameObject.Find(path).transform.Cast<Transform>().ToArray();
	static string[] Names(string group) => Children("Canvas/" + group).Select(c => c.FindChild("NamePlate/Text").GetComponent<Text>().text).ToArray();
	// A downloaded picture is the server's 320-pixel-wide image (a placeholder is not).
	static bool Downloaded(Transform t, string image) => t.FindChild(image).GetComponent<Image>().sprite.texture?.width == 320;
	// The download threads take wall-clock time: let some pass between frames.
	static bool Wait(Func<bool> done) => Engine.RunUntil(() => { Thread.Sleep(5); return done(); }, 60);

	// Hub -> bios hotspot, past the page turn. bundled: the downloaded Bios_En.JSON is gone, so the bundled list (9) is read.
	static void ToBios(bool bundled = false)
	{
		Steps.ToHub();
		if (bundled)
			File.Delete(Application.persistentDataPath + "/Bios_En.JSON");
		Steps.Open("CharacterBios");
		Engine.Run(1.5f);
	}

	static void Open(string group, int index) => Tap(Children("Canvas/" + group)[index].gameObject, 1.5f);

	// Page one holds the first four characters as Royal, the next four as Rebel; page two the rest. Each card shows its name
	// and its thumbnail once downloaded (page two's only when it shows). A card opens its scrapbook; Back returns to its page.
	[Fact]
	public void YearbookListsTheCharactersWithThumbnailsAndOpensTheirScrapbook() => Play.Run(() =>
	{
		ToBios(bundled: true);
		Assert.Equal(new[] { "Apple", "Briar", "Blondie", "Ashlynn" }, Names("YearOne/Royal"));
		Assert.Equal(new[] { "Raven", "Cedar", "Maddie", "Cerise" }, Names("YearOne/Rebel"));
		Assert.True(Wait(() => Children("Canvas/YearOne/Royal").Concat(Children("Canvas/YearOne/Rebel")).All(c => Downloaded(c, "Frame/Image"))));
		Assert.True(File.Exists(Application.persistentDataPath + "/cerise.png"));
		Assert.False(File.Exists(Application.persistentDataPath + "/dexter.png"));
		Tap("Canvas/YearOne/Next", 1.5f);
		Assert.False(Active("Canvas/YearOne"));
		Assert.Equal(new[] { "Dexter" }, Names("YearTwo/Royal"));
		Assert.Empty(Names("YearTwo/Rebel"));
		Assert.True(Wait(() => Downloaded(Children("Canvas/YearTwo/Royal")[0], "Frame/Image")));
		Open("YearTwo/Royal", 0);
		Assert.Equal(new[] { "Dexter", "Prince Charming" }, new[] { Label(Scrap + "TradingCard_Front/Name"), Label(Scrap + "TradingCard_Front/Description") });
		Tap(Scrap + "Logo", 1.5f);
		Assert.True(Active("Canvas/YearTwo") && !Active("Canvas/ScrapMain"));
		Assert.Empty(Engine.Exceptions);
	});

	// The scrapbook (from the downloaded list, which wins over the bundled one) shows the character's card; tapped, the card
	// opens as a preview with the facts on its back; it flips, and closing from the back flips it to the front first. About Me
	// opens with the character's lines and closes. The other buttons wait while either is open.
	[Fact]
	public void ScrapbookCardFlipsAndAboutMeOpens() => Play.Run(() =>
	{
		ToBios();
		Assert.Equal(new[] { "Briar", "Raven", "Dexter" }, Names("YearOne/Royal"));
		Open("YearOne/Royal", 1);
		Tap(Scrap + "TradingCard_Front", 0.7f);
		Assert.True(Active("Canvas/CardPanel") && !Active(Scrap + "TradingCard_Front") && !Enabled(Scrap + "Photos"));
		string back = "Canvas/CardPanel/Card/Card_back_fg/";
		Assert.Equal(new[] { "Raven", "Server banner", "June 21", "Gemini", "Quick wit", "Honey toast", "Rules are for rewriting." },
			new[] { "Name", "Banner/BannerText", "Birthday", "Sign", "Personality", "Food", "Quote" }.Select(t => Label(back + t)));
		Tap("Canvas/CardPanel/Card", 1.1f);
		Transform front = GameObject.Find("Canvas/CardPanel/Card/Card_front").transform;
		Assert.Equal(new[] { 90f, 0f }, new[] { front.eulerAngles.y, GameObject.Find(back.TrimEnd('/')).transform.eulerAngles.y }.Select(a => MathF.Round(a)));
		Tap("Canvas/CardPanel/Close", 1.6f);
		Assert.Equal(0f, MathF.Round(front.eulerAngles.y));
		Assert.True(!Active("Canvas/CardPanel") && Active(Scrap + "TradingCard_Front") && Enabled(Scrap + "Photos"));

		Tap(Scrap + "AboutMe", 0.7f);
		Assert.True(Active("Canvas/AboutMePanel") && !Enabled(Scrap + "Photos"));
		string lines = "Canvas/AboutMePanel/Scroll/Content/Line";
		Assert.Equal(new[] { "Rebel of the server stories", "Briar", "Art", "Briar" },
			new[] { "0/Description", "1/RoomMate_txt", "6/FavSubject_txt", "8/BestFriend_txt" }.Select(t => Label(lines + t)));
		Tap("Canvas/AboutMePanel/Close", 0.7f);
		Assert.True(!Active("Canvas/AboutMePanel") && Enabled(Scrap + "Photos"));
		// Closed before its lines faded in, About Me leaves the back key working.
		CloseTips(0);
		Key(1.5f);
		Assert.True(Active("Canvas/YearOne"));
		Assert.Empty(Engine.Exceptions);
	});

	// The gallery holds the character's photos, downloaded once it shows; a tapped photo comes forward over the overlay, a tap
	// on the overlay puts it back. Leaving the scrapbook clears the gallery. A character without a bio video plays nothing.
	[Fact]
	public void GalleryZoomsTheTappedPhoto() => Play.Run(() =>
	{
		ToBios();
		Open("YearOne/Royal", 0);
		Tap(Scrap + "Movie", 1);
		Assert.DoesNotContain(Steps.Log, l => l.Contains("playing video"));
		Tap(Scrap + "Photos", 1.5f);
		Transform[] photos = Children("Canvas/PhotoGallery/Grid-Left");
		Assert.Equal(new[] { "L_srvbriar0", "L_srvbriar1" }, photos.Select(p => p.name));
		Assert.True(Wait(() => photos.All(p => Downloaded(p, "Mask/Image"))));
		Tap(photos[1].gameObject, 0.7f);
		Assert.True(Active("Canvas/PhotoGallery/Overlay"));
		Assert.Equal(new[] { "Grid-Left", "PhotoGallery" }, photos.Select(p => p.parent.name));
		Assert.Equal(1.5f, photos[1].localScale.x);
		Tap("Canvas/PhotoGallery/Overlay", 0.7f);
		Assert.True(!Active("Canvas/PhotoGallery/Overlay") && photos[1].parent.name == "Grid-Left" && photos[1].localScale.x == 1);
		Tap("Canvas/PhotoGallery/Logo", 1.5f);
		Tap(Scrap + "Logo", 1.5f);
		Assert.True(Active("Canvas/YearOne") && photos.All(p => p == null));
		Assert.Empty(Engine.Exceptions);
	});

	// Of many photos, a tapped photo alone comes forward, though another's name holds its number (photo 4 and photo 40).
	[Fact]
	public void GalleryZoomsOnlyTheTappedPhotoOfMany() => Play.Run(() =>
	{
		Steps.ToHub();
		string path = Application.persistentDataPath + "/Bios_En.JSON";
		JsonNode list = JsonNode.Parse(File.ReadAllText(path));
		list["CharactersList"][0]["PhotoGallery"] = new JsonArray(Enumerable.Range(0, 41).Select(i => (JsonNode)"/characters/srvbriar/photo1.png").ToArray());
		File.WriteAllText(path, list.ToJsonString());
		Steps.Open("CharacterBios");
		Engine.Run(1.5f);
		Open("YearOne/Royal", 0);
		Tap(Scrap + "Photos", 1.5f);
		Transform[] photos = Children("Canvas/PhotoGallery/Grid-Right");
		Assert.Equal(("R_srvbriar4", "R_srvbriar40"), (photos[0].name, photos[36].name));
		Tap(photos[0].gameObject, 0.7f);
		Assert.Equal(("PhotoGallery", "Grid-Right", 1f), (photos[0].parent.name, photos[36].parent.name, photos[36].localScale.x));
		Assert.Empty(Engine.Exceptions);
	});

	// The movie ticket plays the character's bio video (the "Character Bio" category of the video list) in the player; its
	// normal end pays 7 charms. Back flips to the yearbook, whose Back asks before turning the page to the Hub.
	[Fact]
	public void MovieTicketPlaysTheBioVideoAndBackLeadsToTheHub() => Play.Run(() =>
	{
		ToBios();
		Open("YearOne/Royal", 1);
		Tap(Scrap + "Movie", 1);
		Assert.Contains("[Log] UnityYoutubeBinding playing video srv-bio-1", Steps.Log);
		Assert.Equal(207, GameEconomyManager.Instance.Charms);
		Tap(Scrap + "Logo", 1.5f);
		Tap("Canvas/YearOne/Logo");
		Tap("Canvas/ExitPopUp(Clone)/Yes");
		Steps.Until("Hub", 10);
		Assert.Empty(Engine.Exceptions);
	});

	// First visit: after a second idle, the yearbook tip (b_01), then in a scrapbook its tip (b_02). Next start: neither.
	[Fact]
	public void BiosTipsShowOnce()
	{
		string home = Play.NewHome();
		Play.Run(() =>
		{
			ToBios();
			Assert.Equal("Who do you want to meet?", Label("Canvas/PopUp(Clone)/text_Body"));
			Tap("Canvas/PopUp(Clone)/Close", 1.5f);
			Assert.False(Active("Canvas/PopUp(Clone)"));
			Open("YearOne/Royal", 0);
			Engine.Run(1);
			Assert.Equal("Tap any object to learn more.", Label("Canvas/PopUp(Clone)/text_Body"));
			Tap("Canvas/PopUp(Clone)/Close", 1.5f);
			Assert.False(Active("Canvas/PopUp(Clone)"));
		}, home);
		Play.Run(() =>
		{
			ToBios();
			Open("YearOne/Royal", 0);
			Engine.Run(2);
			Assert.False(Active("Canvas/PopUp(Clone)"));
		}, home);
	}

	// The back key closes what is open first (a tip, the card, About Me, a zoomed photo), else steps back one page:
	// page two to one, gallery to scrapbook, scrapbook to yearbook; on page one it asks to leave.
	[Fact]
	public void BackKeyClosesWhatIsOpenThenStepsBack() => Play.Run(() =>
	{
		ToBios();
		Key(0.5f);
		Assert.True(!Active("Canvas/PopUp(Clone)") && !Active("Canvas/ExitPopUp(Clone)"));
		Tap("Canvas/YearOne/Next", 1.5f);
		Key(1.5f);
		Assert.True(Active("Canvas/YearOne"));
		Open("YearOne/Royal", 0);
		Engine.Run(1);
		Key(0.5f);
		Assert.True(!Active("Canvas/PopUp(Clone)") && Active("Canvas/ScrapMain"));
		Tap(Scrap + "TradingCard_Front", 0.7f);
		Key(0.7f);
		Assert.True(!Active("Canvas/CardPanel") && Active(Scrap + "TradingCard_Front"));
		Tap(Scrap + "AboutMe", 2.5f);
		Key(0.7f);
		Assert.False(Active("Canvas/AboutMePanel"));
		Tap(Scrap + "Photos", 1.5f);
		Tap(Children("Canvas/PhotoGallery/Grid-Left")[0].gameObject, 0.7f);
		Key(0.7f);
		Assert.True(!Active("Canvas/PhotoGallery/Overlay") && Active("Canvas/PhotoGallery"));
		Key(1.5f);
		Assert.True(Active("Canvas/ScrapMain"));
		Key(1.5f);
		Assert.True(Active("Canvas/YearOne"));
		Key(0.5f);
		Assert.True(Active("Canvas/ExitPopUp(Clone)"));
		Assert.Empty(Engine.Exceptions);
	});

	// Offline, the bundled list shows, and the movie ticket says there is no connection instead of playing.
	[Fact]
	public void OfflineTheMovieTicketSaysThereIsNoConnection() => Play.Run(() =>
	{
		ToBios();
		Open("YearOne/Royal", 0);
		Assert.Equal("Apple", Label(Scrap + "TradingCard_Front/Name"));
		Tap(Scrap + "Movie");
		Assert.Equal("No internet connection. Try again later.", Label("Canvas/GeneralPopUp(Clone)/Cloud/Text"));
		Assert.DoesNotContain(Steps.Log, l => l.Contains("playing video"));
		Assert.Empty(Engine.Exceptions);
	}, serverUp: false);

	// The scrapbook's Videos button (ScrapBookTransitions.OnClickCharacterVideos) takes the character's record from
	// CharacterData.JSON and opens her own page of the videos: Raven's videos (the list's sixth to tenth) on one page, no arrows,
	// no tips; a tap plays one. The back key returns to the Bios without asking, and the next visit from the Hub shows every
	// category again.
	[Fact]
	public void ScrapbookOpensTheCharactersVideoPage() => Play.Run(() =>
	{
		ToBios();
		Open("YearOne/Royal", 1);
		Tap(Scrap + "Videos");
		Steps.Until("WatchVideo", 30);
		Engine.Run(3);
		Assert.Equal(new[] { "RAVEN QUEEN" }, VideoTests.Pages());
		Assert.Equal(Enumerable.Range(2, 5).Select(i => "Server Short " + i), VideoTests.Titles("Raven Queen"));
		Assert.False(Active(VideoTests.Content + "Header/Left") || Active("PopUp(Clone)"));
		Tap(VideoTests.Tiles("Raven Queen")[0].gameObject);
		Assert.Contains("[Log] UnityYoutubeBinding playing video srv-short-2", Steps.Log);
		Key();
		Assert.False(Active("ExitPopUp(Clone)"));
		Steps.Until("CharacterBios", 10);
		Tap("Canvas/YearOne/Logo");
		Tap("Canvas/ExitPopUp(Clone)/Yes");
		Steps.Until("Hub", 10);
		Steps.Open("WatchVideo");
		CloseTips(1.5f);
		Assert.Equal(3, VideoTests.Pages().Length);
		Assert.Empty(Engine.Exceptions);
	});
}
