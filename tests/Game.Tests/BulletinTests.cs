// Bulletin board tests: the board at start-up, its pages and cards, the wall board, no connection, thumbnails and downloads.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Steps;

public class BulletinTests
{
	const string Board = "Canvas/Bulletin/Panel", NoConnection = "No internet connection. Try again later.";
	static Transform Card(int i) => GameObject.Find(Board + "/BoardPanel").transform.GetChild(i);
	static void Picture(int i) => Tap(Card(i).Find("Frame/Mask/Picture").gameObject);
	static string[] Texts(int i) => new[] { "Title", "SubTitle", "Content" }.Select(c => Card(i).Find(c).GetComponent<Text>().text).ToArray();
	// Where the cards stand and which dot is lit.
	static (float, string) Page() => (GameObject.Find(Board + "/BoardPanel").transform.localPosition.x,
		GameObject.Find(Board + "/DotPanel").transform.Cast<Transform>().Single(d => d.GetComponent<Image>().sprite.name == "DotOn").name);
	static void Swipe(float dx) => Steps.Swipe(1024, 700, 1024 + dx, 700);
	// Replaces one piece of the saved feed (kept at the next start, same date) with another.
	static void EditFeed(string from, string to)
	{
		string feed = Application.persistentDataPath + "/BulletinInfoEn.JSON";
		File.WriteAllText(feed, File.ReadAllText(feed).Replace(from, to));
	}

	// At the first start the board opens on its own once the welcome is closed: one card per entry of the downloaded feed,
	// on its layout's board, with its texts. Swipes and dots page it; Escape (not asking to leave) and a card's Close shut it,
	// back on the first card; the wall board opens it again at once.
	[Fact]
	public void BoardOpensAtStartUpPagesAndCloses() => Play.Run(() =>
	{
		Steps.ToHub();
		Assert.False(Active(Board));
		Welcome(board: true);
		Button charms = GameObject.Find("Canvas/Charms-TopLayer/CharmsText").GetComponent<Button>();
		Assert.True(Active(Board) && !charms.enabled && PlayerPrefs.GetString("Bulletin_type") == "auto");
		Assert.Equal(new[] { "Board1(Clone)", "Board2(Clone)", "Board1(Clone)" }, GameObject.Find(Board + "/BoardPanel").transform.Cast<Transform>().Select(c => c.name));
		Assert.Equal(new[] { "Server bulletin: news", "Read more", "Open the news page in the browser." }, Texts(1));
		Assert.Equal((0f, "Dot1"), Page());
		Swipe(-600);
		Assert.Equal((-2048f, "Dot2"), Page());
		Tap(Board + "/DotPanel/Dot3");
		Engine.Run(1);
		Swipe(-600);
		Assert.Equal((-4096f, "Dot3"), Page());
		Swipe(300);
		Swipe(600);
		Assert.Equal((-2048f, "Dot2"), Page());
		Key();
		Assert.False(Active(Board) || Active("Canvas/GeneralPopUp(Clone)"));
		Assert.True(charms.enabled);
		Tap("HotSpot_BulletinBoard");
		Assert.True(Active(Board) && PlayerPrefs.GetString("Bulletin_type") == "manual");
		Assert.Equal((0f, "Dot1"), Page());
		Tap(Card(2).Find("Close").gameObject);
		Assert.False(Active(Board));
		Assert.Empty(Engine.Exceptions);
	});

	// A saved feed that turns the board off (ShowBulletin "0", same date, so kept at the next start) opens nothing on its own;
	// the wall board shows "coming soon" instead, which its Close and Escape shut.
	[Fact]
	public void AFeedThatTurnsTheBoardOffShowsComingSoon()
	{
		string home = Play.NewHome();
		Play.Run(() =>
		{
			Steps.ToHub();
			EditFeed("\"ShowBulletin\": \"1\"", "\"ShowBulletin\": \"0\"");
		}, home);
		Play.Run(() =>
		{
			Steps.ToHub();
			Engine.Run(2);
			Tap("Canvas/PopUp(Clone)/Welcome/WelcomeClose");
			Engine.Run(1);
			Assert.False(Active(Board));
			Tap("HotSpot_BulletinBoard");
			Tap("Canvas/Bulletin/ComingSoon/Close");
			Assert.False(Active("Canvas/Bulletin/ComingSoon"));
			Tap("HotSpot_BulletinBoard");
			Key();
			Assert.False(Active("Canvas/Bulletin/ComingSoon") || Active(Board) || Active("Canvas/GeneralPopUp(Clone)"));
			Assert.Empty(Engine.Exceptions);
		}, home);
	}

	// With the server down the board still opens at start-up, from the shipped feed ("null" texts left empty); its video card
	// and the wall board report that there is no connection.
	[Fact]
	public void WithNoConnectionTheBoardReportsIt() => Play.Run(() =>
	{
		Steps.ToHub();
		Welcome(board: true);
		Assert.Equal(new[] { "Visit us", "", "Find more on our site." }, Texts(1));
		Picture(2);
		Assert.Equal(NoConnection, Label("Canvas/GeneralPopUp(Clone)/Cloud/Text"));
		Tap("Canvas/GeneralPopUp(Clone)/Ok");
		Key();
		Assert.False(Active(Board));
		Tap("HotSpot_BulletinBoard");
		Assert.Equal(NoConnection, Label("Canvas/GeneralPopUp(Clone)/Cloud/Text"));
		Assert.False(Active(Board));
		Assert.Empty(Engine.Exceptions);
	}, serverUp: false);

	// A Url card opens its page and a VideoId card plays its video, each closing the board; a Scene card ("poll") closes it
	// and turns the page to that activity as its hotspot does.
	[Fact]
	public void ACardOpensItsPagePlaysItsVideoOrGoesToItsActivity() => Play.Run(() =>
	{
		Steps.ToHub();
		Welcome(board: true);
		Picture(1);
		Assert.Contains("[Log] Application.OpenURL: http://www.example.com/stand-in-news", Steps.Log);
		Assert.False(Active(Board));
		Tap("HotSpot_BulletinBoard");
		Picture(2);
		Assert.Contains("[Log] UnityYoutubeBinding playing video srv-bulletin-video", Steps.Log);
		Assert.False(Active(Board));
		Tap("HotSpot_BulletinBoard");
		Assert.Empty(Engine.Exceptions);
		Picture(0);
		Assert.False(Active(Board));
		Steps.Until("Poll", 30);
		Assert.Equal(("Loading", EActivityType.EPoll), (Steps.Visited[3], HotSpots.ActivityType));
	});

	// A card whose scene is the Hub ("hub", in a saved feed) turns the page back to the Hub, whose hotspots still open.
	[Fact]
	public void AHubCardReloadsTheHub()
	{
		string home = Play.NewHome();
		Play.Run(() =>
		{
			Steps.ToHub();
			EditFeed("\"Scene\": \"poll\"", "\"Scene\": \"hub\"");
		}, home);
		Play.Run(() =>
		{
			Steps.ToHub();
			Engine.Run(2);
			Tap("Canvas/PopUp(Clone)/Welcome/WelcomeClose");
			Engine.Run(0.3f);
			Picture(0);
			Steps.Until("Loading", 10);
			Steps.Until("Hub", 30);
			Steps.Open("PuzzleSelection");
		}, home);
	}

	// Thumbnails come from the server into BulletinImages/ and, at the next start, from there; a card whose saved feed marks no
	// thumbnail ("null") fetches none, and a title's reference that is no decimal number stays as sent. The Loader's download queue
	// takes the first request at once, then the high queue, then the rest by priority; FileDownloadStatus.JSON keeps what is
	// done across starts, and a tag's files can be flushed.
	[Fact]
	public void ThumbnailsAndDownloadsAreKeptForTheNextStart()
	{
		string home = Play.NewHome();
		Play.Run(() =>
		{
			Steps.ToHub();
			Welcome(board: true);
			string dir = Application.persistentDataPath;
			Image picture = Card(0).Find("Frame/Mask/Picture").GetComponent<Image>();
			Assert.True(picture.sprite.texture.width == 320 && picture.color == Color.white && !Active(Board + "/BoardPanel/Board1(Clone)/Frame/Mask/Picture/Text"));
			Assert.Equal(new[] { "srv-news.png", "srv-poll.png", "srv-video.png" }, Directory.GetFiles(dir + "/BulletinImages").Select(Path.GetFileName).OrderBy(f => f));
			File.WriteAllBytes(dir + "/BulletinImages/srv-poll.png", new Texture2D(4, 4).EncodeToPNG());
			EditFeed("\"/bulletin/srv-video.png\"", "\"null\"");
			EditFeed("Server bulletin: new video", "Rock &#x26; Roll");

			DownloadManager dm = GameObject.Find("Loader").GetComponent<DownloadManager>();
			List<string> order = new List<string>();
			System.Action<string, string> done = (path, name) => order.Add(name);
			dm.DownloadFile("http://hubapp.example/a.png", dir, "a.png", QueuePriority.High, done);
			dm.DownloadFile("http://hubapp.example/b.png", dir, "b.png", "photos", QueuePriority.High, done);
			dm.DownloadFile("http://hubapp.example/c.png", dir, "c.png", QueuePriority.VeryHigh, done);
			dm.DownloadFile("http://hubapp.example/d.png", dir, "d.png", QueuePriority.High, done, DownloadPriority.High);
			// The downloads run on a thread: frames until they are all done, in real time.
			Assert.True(System.Threading.SpinWait.SpinUntil(() => { Engine.Step(); return order.Count == 4; }, 10000));
			Assert.Equal(new[] { "a.png", "d.png", "c.png", "b.png" }, order);
			Assert.True(File.Exists(dir + "/c.png") && dm.VerifyFile("c.png") && !dm.VerifyFile("e.png"));
			// A download into a folder not made yet fails, and is tried again once the folder is there.
			dm.DownloadFile("http://hubapp.example/e.png", dir + "/Later", "e.png", QueuePriority.High, done);
			Assert.True(System.Threading.SpinWait.SpinUntil(() => { Engine.Step(); return Steps.Log.Contains("[Log] Error"); }, 10000));
			Directory.CreateDirectory(dir + "/Later");
			Assert.True(System.Threading.SpinWait.SpinUntil(() => { Engine.Step(); return order.Count == 5; }, 10000));
			Assert.True(File.Exists(dir + "/Later/e.png") && dm.VerifyFile("e.png"));
		}, home);
		Play.Run(() =>
		{
			Steps.ToHub();
			Engine.Run(2);
			Tap("Canvas/PopUp(Clone)/Welcome/WelcomeClose");
			Engine.Run(0.3f);
			Assert.Equal(4, Card(0).Find("Frame/Mask/Picture").GetComponent<Image>().sprite.texture.width);
			Assert.Contains("[Log] image exists, will not save", Steps.Log);
			Assert.False(File.Exists(Application.persistentDataPath + "/BulletinImages/null"));
			Assert.Equal("Rock &#x26; Roll", Texts(2)[0]);
			DownloadManager dm = GameObject.Find("Loader").GetComponent<DownloadManager>();
			Assert.True(dm.VerifyFile("a.png") && dm.VerifyFile("b.png"));
			dm.FlushFiles("photos");
			Assert.False(dm.VerifyFile("b.png") || File.Exists(Application.persistentDataPath + "/b.png"));
			Assert.DoesNotContain("b.png", File.ReadAllText(Application.persistentDataPath + "/FileDownloadStatus.JSON"));
			Assert.Empty(Engine.Exceptions);
		}, home);
	}
}
