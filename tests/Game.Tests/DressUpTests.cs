// Dress-up tests: choosing a doll, dressing her, paying for items, keeping the outfit, the photo booth, tips and the pack offer.
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Steps;

public class DressUpTests
{
	// The sprite an Avatar layer shows (null when off).
	static string Layer(string name)
	{
		Image i = GameObject.Find("DressUpPanel/Avatar/" + name).GetComponent<Image>();
		return i.enabled && i.sprite != null ? i.sprite.name : null;
	}
	static string Saved(string file) => File.ReadAllText(Path.Combine(Application.persistentDataPath, file));
	static string Record(string doll) => Saved("DollDressSavingData.JSON").Split('}').First(r => r.Contains("\"" + doll + "\""));
	static void Tip(string text)
	{
		Engine.Run(1);
		Assert.Equal(text, Label("Canvas/PopUp(Clone)/text_Body"));
		Tap("Canvas/PopUp(Clone)/Close");
	}

	// Hub -> the dress-up hotspot; closes the doll tip the first time.
	static Session Enter(bool tip = true)
	{
		Session s = Steps.ToHub();
		Steps.Open("DressUp");
		if (tip)
			Tip("Choose a friend to dress up.");
		return s;
	}

	// Taps a free doll and waits for the dressing room; the first time closes the shelf tip and lets the swipe hint play out.
	static void Dress(string doll = "APPLE", bool tip = true)
	{
		Tap("Characters/" + doll);
		Assert.True(Engine.RunUntil(() => Active("Canvas/DressUpPanel"), 6));
		if (tip)
		{
			Tip("Tap to try anything on.");
			Assert.True(Active("SwipeTutorial/Horizontal"));
			Engine.Run(2);
			Assert.False(Active("Canvas/SwipeTutorial"));
		}
	}

	// Shelf 7, the photo booth (the first time: the two booth tips, then the vertical hint rolls to the 2nd backdrop).
	static void ToBooth(bool tips = true)
	{
		Tap("RightScroll/7");
		Engine.Run(1);
		if (tips)
		{
			Tip("Swipe up and down to change the backdrop.");
			Assert.Equal("Win charms for every photo!", Label("Canvas/PopUp(Clone)/text_Body"));
			Tap("Canvas/PopUp(Clone)/Close");
		}
		Engine.Run(2.5f);
	}

	// The camera: the screenshot after 0.65 s, the preview closes (Frame) after 1.1 s, then the reset pop-up.
	static void Photo()
	{
		Tap("PhotoShoot/Camera");
		Engine.Run(1.2f);
		Tap("DressUpPanel/Frame");
		Assert.True(Active("Canvas/ResetPopUp"));
	}

	static float ScrollX => GameObject.Find("DressUpPanel/HorizontalScroll").transform.localPosition.x;

	// The dolls show their lock state; a free doll walks to the mirror and the dressing room opens with her own defaults.
	// A locked doll asks to go to the Store; "Yes" turns the page to the Store, its character pack glowing.
	[Fact]
	public void ChooseADoll()
	{
		Play.Run(() =>
		{
			Enter();
			Assert.All(new[] { "APPLE", "RAVEN" }, d => Assert.True(GameObject.Find("Characters/" + d).GetComponent<Button>().interactable && !Active(d + "/Lock")));
			Assert.All(new[] { "BRIAR", "CEDAR", "MADDIE", "CERSIE", "CUPID", "BLONDIE" }, d => Assert.True(!GameObject.Find("Characters/" + d).GetComponent<Button>().interactable && Active(d + "/Lock")));
			Dress("RAVEN");
			Assert.False(Active("Canvas/MirrorPanel"));
			Assert.Equal(("Raven_Mannequin", "hair14_f", "dress16_f"), (Layer("Doll"), Layer("Hair_Front"), Layer("Dress_Front")));
			Assert.Empty(Engine.Exceptions);
		});
		Play.Run(() =>
		{
			Enter();
			Tap("Characters/CEDAR/Lock");
			Assert.Equal("Go to the store?", Label("GeneralPopUp(Clone)/Cloud/Text"));
			Tap("GeneralPopUp(Clone)/Yes");
			Steps.Until("Store", 10);
			Assert.True(Active("Content/Characters/Glow"));
		});
	}

	// Every category puts on and takes off its item (hair stays on); a top or a skirt takes the dress off, a dress takes both off,
	// and the default dress comes back once neither a top nor a skirt is left. Swipes and the shelf buttons change shelves.
	[Fact]
	public void DressTheDoll() => Play.Run(() =>
	{
		Enter();
		Dress();
		foreach (var (item, layer, sprite) in new[] { ("Row/13", "Cape_Back", "cape1_b"), ("Row/7/Image", "Leggin", "leggin1"), ("Row/8", "Hat", "hat1_0"),
			("Row/9", "Neck", "neck1"), ("Row/10", "Bag", "bag1"), ("Cushion1/71", "Shoe", "shoe1_0") })
		{
			Tap(item);
			Assert.Equal(sprite, Layer(layer));
			Tap(item);
			Assert.Null(Layer(layer));
		}
		Tap("Row/11");
		Tap("Row/11");
		Assert.Equal("hair13_b", Layer("Hair_Back"));

		Tap("Row/4");
		Tap("Row/6/Image");
		Assert.Equal(("top1_f", "skirt1", null), (Layer("Top_Front"), Layer("Skirt"), Layer("Dress_Front")));
		Tap("Row/4");
		Assert.Null(Layer("Dress_Front"));
		Tap("Row/6/Image");
		Assert.Equal("dress7_f", Layer("Dress_Front"));
		Tap("Row/4");
		Tap("Row/1");
		Assert.Equal(("dress7_b", null), (Layer("Dress_Back"), Layer("Top_Back")));

		Swipe(1600, 700, 400, 700, 0.6f);
		Assert.True(ScrollX == -2048 && Active("LeftScroll/2/On") && !Active("LeftScroll/1/On"));
		Tap("RightScroll/5");
		Engine.Run(0.6f);
		Assert.Equal(-8192, ScrollX);
		Swipe(400, 700, 1600, 700, 0.6f);
		Assert.Equal(-6144, ScrollX);
		Assert.Empty(Engine.Exceptions);
	});

	// A charm item asks to spend its charms: bought (saved, the tag gone, the item wearable) when there are enough, refused with a
	// notice that holds the shelves when not. A store item asks to go to the Store, its pack glowing, saving the outfit first.
	[Fact]
	public void PayForItems() => Play.Run(() =>
	{
		Enter();
		Dress();
		Tap("Row/2/Charms");
		Assert.Equal("Spend 10 charms?", Label("GeneralPopUp(Clone)/Cloud/Text"));
		Tap("GeneralPopUp(Clone)/Yes");
		Assert.Equal(190, GameEconomyManager.Instance.Charms);
		Assert.Contains("\"ID\":2,\"DisplayImage\":\"dress1\",\"ImageOne\":\"dress1_b\",\"ImageTwo\":\"dress1_f\",\"DressUpType\":\"DRESSES\",\"CharmsCost\":0", Saved("DressUpData.JSON"));
		Assert.False(Active("Row/2/Charms"));
		Tap("Row/2");
		Assert.Equal("dress1_f", Layer("Dress_Front"));

		Tap("Row/5/Charms");
		Tap("GeneralPopUp(Clone)/Yes");
		Assert.True(Active("Canvas/Confirmation(Clone)") && GameObject.Find("HorizontalScroll").GetComponent<HorizontalScroll>().ScrollLock);
		Assert.Equal(190, GameEconomyManager.Instance.Charms);
		Tap("Confirmation(Clone)/btnOkay");
		Engine.Step();
		Assert.False(Active("Confirmation(Clone)") || GameObject.Find("HorizontalScroll").GetComponent<HorizontalScroll>().ScrollLock);

		Tap("Row/3/Store");
		Assert.Equal("Go to the store?", Label("GeneralPopUp(Clone)/Cloud/Text"));
		Tap("GeneralPopUp(Clone)/Yes");
		Steps.Until("Store", 10);
		Assert.True(Active("Content/Fashion/Glow"));
		Assert.Contains("dress1_f", Record("APPLE"));
	});

	// Back saves the outfit (asked before leaving), and so does a pause; coming back restores it. Picking a doll after a photo
	// clears her outfit and puts her default dress and hair back.
	[Fact]
	public void KeepTheOutfit() => Play.Run(() =>
	{
		Enter();
		Dress();
		Tap("Row/13");
		Tap("Row/7/Image");
		Tap("DressUpPanel/Logo");
		Assert.Contains("\"CapeBack\":\"cape1_b\",\"DressBack\":\"dress7_b\",\"TopBack\":\"NULL\",\"Leggin\":\"leggin1\"", Record("APPLE"));
		Tap("Canvas/ExitPopUp(Clone)/Yes");
		Steps.Until("Hub", 10);
		Steps.Open("DressUp");
		Engine.Run(1);
		Dress("APPLE", false);
		Assert.Equal(("cape1_f", "leggin1", "dress7_f"), (Layer("Cape_Front"), Layer("Leggin"), Layer("Dress_Front")));
		Tap("Row/12/Charms");
		Tap("GeneralPopUp(Clone)/Yes");
		Tap("Row/12");
		Engine.Pause(true);
		Assert.Contains("\"HairFront\":\"hair1_f\"", Record("APPLE"));

		Engine.Pause(false);
		ToBooth();
		Photo();
		Tap("LockedCharacters/APPLE");
		Assert.Contains("\"CapeBack\":\"NULL\",\"DressBack\":\"dress7_b\",\"TopBack\":\"NULL\",\"Leggin\":\"NULL\"", Record("APPLE"));
		Assert.Equal((null, "dress7_f", "hair13_f"), (Layer("Cape_Front"), Layer("Dress_Front"), Layer("Hair_Front")));

		// Changing the character from the reset pop-up closes it; the new doll starts on shelf 1 with the shelf buttons up,
		// and her photo is taken.
		ToBooth(false);
		Photo();
		Tap("ResetPopUp/Bg/ChangeCharacter");
		Tap("GeneralPopUp(Clone)/Yes");
		Assert.False(Active("Canvas/ResetPopUp"));
		Dress("RAVEN", false);
		Assert.Equal(0, GameObject.Find("DressUpPanel/ButtonSelection").transform.localPosition.y);
		ToBooth(false);
		Photo();
		Assert.Empty(Engine.Exceptions);
	});

	// The camera writes a screen-size screenshot and gives 3 charms for a new look or backdrop, none for the same again.
	// Vertical swipes change the backdrop; Escape closes the preview (the room stays).
	[Fact]
	public void PhotoBooth() => Play.Run(() =>
	{
		Session s = Enter();
		Dress();
		ToBooth();
		Photo();
		byte[] png = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "ScreenShot1.png"));
		Assert.Equal((2048, 1536), (png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19], png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]));
		Assert.Equal(203, GameEconomyManager.Instance.Charms);

		Tap("ResetPopUp/Bg/Continue");
		Transform curtains = GameObject.Find("CurtainScroll").transform;
		Swipe(1024, 300, 1024, 1300, 0.6f);
		Assert.True(curtains.localPosition.y == 5252 && Active("CurtainScroll/Curtain3") && !Active("CurtainScroll/Curtain2"));
		Swipe(1024, 1300, 1024, 300, 0.6f);
		Assert.Equal(2626, curtains.localPosition.y);
		Tap("PhotoShoot/Camera");
		Engine.Run(1.2f);
		s.Do("key Escape");
		Assert.True(Active("Canvas/ResetPopUp") && File.Exists(Path.Combine(Application.persistentDataPath, "ScreenShot2.png")));
		Assert.Equal(206, GameEconomyManager.Instance.Charms);
		Tap("ResetPopUp/Bg/Continue");
		Photo();
		Assert.Equal(206, GameEconomyManager.Instance.Charms);

		// A swipe past the first or the last backdrop leaves the shelves free: a side swipe still turns to shelf 6.
		Tap("ResetPopUp/Bg/Continue");
		Swipe(1024, 1300, 1024, 300, 0.6f);
		Swipe(1024, 1300, 1024, 300, 0.6f);
		Swipe(400, 700, 1600, 700, 0.6f);
		Assert.Equal(-10240, ScrollX);
		ToBooth(false);
		Swipe(1024, 300, 1024, 1300, 0.6f);
		Swipe(1024, 300, 1024, 1300, 0.6f);
		Swipe(400, 700, 1600, 700, 0.6f);
		Assert.Equal(-10240, ScrollX);
		Assert.Equal("DressUp", Application.loadedLevelName);
		Assert.Empty(Engine.Exceptions);
	});

	// The four tips and the shelf swipe hint show on the first visit only.
	[Fact]
	public void TipsShowOnce()
	{
		string home = Play.NewHome();
		Play.Run(() =>
		{
			Enter();
			Dress();
			ToBooth();
			Assert.Equal(1, PlayerPrefs.GetInt("PhotoTutorialCompleted"));
		}, home);
		Play.Run(() =>
		{
			Enter(false);
			Engine.Run(1);
			Dress("APPLE", false);
			Engine.Run(1);
			Assert.False(Active("PopUp(Clone)") || Active("SwipeTutorial/Horizontal"));
			ToBooth(false);
			Assert.False(Active("PopUp(Clone)"));
		}, home);
	}

	// A locked doll's Lock also opens the pack offer on her pack; the character, fashion and winter packs carry the store's prices.
	// Buying goes through the parental gate to the billing, which answers unpaid: the doll stays locked. Escape closes the offer only.
	[Fact]
	public void PackOffer() => Play.Run(() =>
	{
		Session s = Enter();
		Tap("Characters/CEDAR/Lock");
		Tap("GeneralPopUp(Clone)/No");
		Assert.True(Active("PurchasePopUp/Characters") && !Active("PurchasePopUp/Characters2") && !Active("PurchasePopUp/Fashions") && !Active("PurchasePopUp/Winter"));
		Transform offer = GameObject.Find("PurchasePopUp").transform;
		Assert.Equal(new[] { "$4.99", "$4.99", "$1.99" }, new[] { "Characters", "Fashions", "Winter" }.Select(p => offer.Find(p + "/Image/Price").GetComponent<Text>().text));
		Tap("PurchasePopUp/Characters/Buy");
		Steps.Gate();
		Assert.Contains("[Log] GoogleIAB.purchaseProduct com.calvirel.eah.character: not paid", Steps.Log);
		Assert.True(Active("PurchasePopUp/Characters") && Active("CEDAR/Lock"));
		s.Do("key Escape");
		Assert.False(Active("PurchasePopUp/Characters") || Active("ExitPopUp(Clone)"));

		Prime31.GoogleIAB.TestMarkPaid("character");
		Tap("Characters/MADDIE/Lock");
		Tap("GeneralPopUp(Clone)/No");
		Tap("PurchasePopUp/Characters/Buy");
		Steps.Gate();
		Assert.False(Active("MADDIE/Lock"));
		Dress("MADDIE");
		Assert.Equal(("Maddie_Mannequin", "hair9_f", "dress14_f"), (Layer("Doll"), Layer("Hair_Front"), Layer("Dress_Front")));
		Assert.Empty(Engine.Exceptions);
	});
}
