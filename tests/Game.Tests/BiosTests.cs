using System;
using System.IO;
using System.Linq;
using System.Threading;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BiosTests
{
	const string Scrap = "Canvas/ScrapMain/";
	static bool Active(string path) => GameObject.Find(path) != null;
	static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;
	static bool Enabled(string path) => GameObject.Find(path).GetComponent<Button>().enabled;
	static Transform[] Children(string path) => GameObject.Find(path).transform.Cast<Transform>().ToArray();
	static string[] Names(string group) => Children("Canvas/" + group).Select(c => c.FindChild("NamePlate/Text").GetComponent<Text>().text).ToArray();
	// A downloaded picture is the server's 320-pixel-wide image (a placeholder is not).
	static bool Downloaded(Transform t, string image) => t.FindChild(image).GetComponent<Image>().sprite.texture?.width == 320;
	// The download threads take wall-clock time: let some pass between frames.
	static bool Wait(Func<bool> done) => Engine.RunUntil(() => { Thread.Sleep(2); return done(); }, 30);
	static void Tap(string path, float seconds = 0) => Tap(GameObject.Find(path), seconds);
	static void Tap(GameObject go, float seconds)
	{
		Assert.NotNull(go);
		Engine.Tap(go);
		Engine.Step();
		Engine.Run(seconds);
	}

	// Hub -> bios hotspot, past the page turn. bundled: the downloaded Bios_En.JSON is gone, so the bundled list (9) is read.
	static void ToBios(bool bundled = false)
	{
		Steps.ToHub();
		if (bundled)
			File.Delete(Application.persistentDataPath + "/Bios_En.JSON");
		Assert.True(Steps.Open("CharacterBios"));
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
		Assert.Equal(new[] { "Dexter", "Prince Charming" }, new[] { Text(Scrap + "TradingCard_Front/Name"), Text(Scrap + "TradingCard_Front/Description") });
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
		Assert.Equal(new[] { "Ada Bramble (server)", "Wren Thistle (server)", "Juniper Vale (server)" }, Names("YearOne/Royal"));
		Open("YearOne/Royal", 1);
		Tap(Scrap + "TradingCard_Front", 0.7f);
		Assert.True(Active("Canvas/CardPanel") && !Active(Scrap + "TradingCard_Front") && !Enabled(Scrap + "Photos"));
		string back = "Canvas/CardPanel/Card/Card_back_fg/";
		Assert.Equal(new[] { "Wren Thistle (server)", "Server banner", "June 21", "Gemini", "Quick wit", "Honey toast", "Rules are for rewriting." },
			new[] { "Name", "Banner/BannerText", "Birthday", "Sign", "Personality", "Food", "Quote" }.Select(t => Text(back + t)));
		Tap("Canvas/CardPanel/Card", 1.1f);
		Transform front = GameObject.Find("Canvas/CardPanel/Card/Card_front").transform;
		Assert.Equal(new[] { 90f, 0f }, new[] { front.eulerAngles.y, GameObject.Find(back.TrimEnd('/')).transform.eulerAngles.y }.Select(a => MathF.Round(a)));
		Tap("Canvas/CardPanel/Close", 1.6f);
		Assert.Equal(0f, MathF.Round(front.eulerAngles.y));
		Assert.True(!Active("Canvas/CardPanel") && Active(Scrap + "TradingCard_Front") && Enabled(Scrap + "Photos"));

		Tap(Scrap + "AboutMe", 0.7f);
		Assert.True(Active("Canvas/AboutMePanel") && !Enabled(Scrap + "Photos"));
		string lines = "Canvas/AboutMePanel/Scroll/Content/Line";
		Assert.Equal(new[] { "Rebel of the server stories", "Ada Bramble", "Art", "Ada" },
			new[] { "0/Description", "1/RoomMate_txt", "6/FavSubject_txt", "8/BestFriend_txt" }.Select(t => Text(lines + t)));
		Tap("Canvas/AboutMePanel/Close", 0.7f);
		Assert.True(!Active("Canvas/AboutMePanel") && Enabled(Scrap + "Photos"));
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
		Assert.Equal(new[] { "L_srv_ada0", "L_srv_ada1" }, photos.Select(p => p.name));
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
}
