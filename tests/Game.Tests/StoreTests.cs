// Store tests: pack prices and ticks, buying through the parental gate (unpaid and paid), the art pack, the shop tab, restores, the gate in the Hub.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Prime31;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Steps;

public class StoreTests
{
	const string Gate = "Canvas/ParentGate(Clone)", Content = "Canvas/Panel/BookTab/Scroll/Content", Tiles = Content + "/";

	static Session ToStore()
	{
		Session s = Steps.ToHub();
		Steps.Open("Store");
		Engine.Run(3);
		return s;
	}

	static int Mask() => SecurePlayerPrefs.GetInt("PurchaseMask", Constant.PLAYERPREFPASSWORD);
	static JsonNode Saved(string file) => JsonNode.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, file)));
	static bool Bought(string product) => Steps.Log.Any(l => l.EndsWith("." + product + ": paid"));

	// Job 1: each pack shows the billing stand-in's price (it lists the packs, not the art pack: the code's $3.99), in its tile and
	// pop-up; an owned pack (the save's mask) shows its tick instead; the pack the player came from (as an activity's store
	// redirect sets it) is moved up under the banner and glows.
	[Fact]
	public void PacksShowTheirPricesTicksAndThePackThePlayerCameFrom() => Play.Run(() =>
	{
		SecurePlayerPrefs.SetInt("PurchaseMask", 32, Constant.PLAYERPREFPASSWORD);
		PersistantInfo.IapType = "MoreCharacter";
		Session s = ToStore();
		Assert.Equal("$4.99", Label(Tiles + "Puzzles/Parent/Price/Text"));
		Assert.Equal("$3.99", Label(Tiles + "ArtPack/Parent/Price/Text"));
		s.Do("tap " + Tiles + "Fashion/Title");
		Assert.True(Active("PurchasePopUp/Bg"));
		Assert.Equal("$4.99", Label("PurchasePopUp/Fashions/Image/Price"));
		s.Do("tap PurchasePopUp/Bg/Close");
		Assert.False(Active("PurchasePopUp/Fashions"));
		Assert.False(Active(Tiles + "WinterPack/Parent/Price"));
		Assert.True(Active(Tiles + "WinterPack/Parent/Tick"));
		Assert.Contains("Parent [button off]", Session.Show(Tiles + "WinterPack"));
		Transform content = GameObject.Find(Content).transform;
		Assert.Equal("MoreCharacter", content.GetChild(1).name);
		Assert.True(Active(Tiles + "MoreCharacter/Glow") && content.GetChild(1).GetComponent<Animator>().enabled);
		Assert.False(Active(Tiles + "Fashion/Glow"));
		Assert.Empty(Engine.Exceptions);
	});

	// Job 2: the buy button opens the gate; a wrong answer keeps it shut, Close and the back key cancel (the Store stays), and
	// the right answer asks the billing stand-in, which answers unpaid: nothing unlocks.
	[Fact]
	public void BuyingAPackGoesThroughTheGateAndAnUnpaidPurchaseUnlocksNothing() => Play.Run(() =>
	{
		Session s = ToStore();
		s.Do("tap " + Tiles + "Puzzles/Parent");
		Steps.Gate(false);
		Assert.Equal("", Label(Gate + "/UserText"));
		s.Do("tap " + Gate + "/Close");
		Engine.Step();
		Assert.False(Active(Gate));
		s.Do("tap " + Tiles + "Puzzles/Parent");
		s.Do("key Escape");
		s.Do("wait 3");
		Assert.False(Active(Gate));
		Assert.Equal("Store", Application.loadedLevelName);
		Assert.DoesNotContain(Steps.Log, l => l.Contains("purchaseProduct"));
		s.Do("tap " + Tiles + "Puzzles/Parent");
		Steps.Gate();
		Assert.Contains(Steps.Log, l => l.EndsWith(".puzzle: not paid"));
		Assert.False(Active(Gate));
		Assert.Equal(0, Mask());
		Assert.False((bool)Saved("PuzzlePacks_2.JSON")["Unlocked"]);
		Assert.True(Active(Tiles + "Puzzles/Parent/Price"));
		Assert.Empty(Engine.Exceptions);
	});

	// Job 2: a product the test marked paid unlocks what its PurchasePack lists (storybook: puzzles, dresses, dolls and the art
	// pack; winter: puzzles, a cape, scenes), sets its mask bits, and the Store's tiles turn to ticks on EVENT_PURCHASE_SUCCESS.
	[Fact]
	public void APaidPurchaseUnlocksWhatItsPackLists() => Play.Run(() =>
	{
		Session s = ToStore();
		GoogleIAB.TestMarkPaid("storybook2");
		GoogleIAB.TestMarkPaid("winterpack");
		s.Do("tap " + Tiles + "StoryBook/Parent");
		Steps.Gate();
		s.Do("tap " + Tiles + "WinterPack/Title");
		s.Do("tap PurchasePopUp/Winter/Buy");
		Steps.Gate();
		Assert.True(Bought("storybook2") && Bought("winterpack"));
		Assert.Equal(8 | 16 | 32, Mask());
		Assert.All(Saved("PuzzlePacks_2.JSON")["Puzzles"].AsArray(), p => Assert.Equal(4, (int)p["LockFlag"]));
		Assert.Equal(0f, Saved("DressUpData.JSON")["DressUpCollection"].AsArray().Where(i => new[] { 3, 158, 14, 15, 218 }.Contains((int)i["ID"])).Sum(i => (float)i["StoreCost"]));
		Assert.All(Saved("DollData.JSON")["DollCollection"].AsArray(), d => Assert.False((bool)d["IsLocked"]));
		Assert.All(Saved("MakeSceneData.JSON")["MakeSceneCollection"].AsArray(), m => Assert.Equal(0f, (float)m["StoreCost"]));
		Assert.False(Active("PurchasePopUp/Bg"));
		foreach (string tile in new[] { "StoryBook", "Puzzles", "ArtPack", "WinterPack" })
			Assert.True(Active(Tiles + tile + "/Parent/Tick") && !Active(Tiles + tile + "/Parent/Price"), tile);
		Assert.Contains("[Log] Kontagent revenue 199", Steps.Log);
		Assert.Empty(Engine.Exceptions);
	});

	// Job 2: after the art pack's gate is closed unanswered, buying another pack asks billing for that pack.
	[Fact]
	public void AClosedGateLeavesNoEarlierPackBehind() => Play.Run(() =>
	{
		Session s = ToStore();
		s.Do("tap " + Tiles + "ArtPack/Parent");
		s.Do("tap " + Gate + "/Close");
		s.Do("tap " + Tiles + "Puzzles/Parent");
		Steps.Gate();
		Assert.Equal(new[] { "GoogleIAB.purchaseProduct com.calvirel.eah.puzzle: not paid" }, Steps.Log.Where(l => l.Contains("purchaseProduct")).Select(l => l.Substring(l.IndexOf("Google"))));
	});

	// Job 2: without a connection the buy button tells the player so and opens no gate.
	[Fact]
	public void WithoutAConnectionNoGateOpens() => Play.Run(() =>
	{
		Session s = ToStore();
		s.Do("tap " + Tiles + "Characters/Parent");
		Assert.Equal(LocalizationManager.Instance.GetText("need_internet"), Label("Canvas/GeneralPopUp(Clone)/Cloud/Text"));
		Assert.False(Active(Gate));
	}, serverUp: false);

	// Job 3: the art pack (tile or its pop-up, WaterColorIAPFlow) asks for the full-price product through the gate; once owned
	// its tile shows the tick and nothing more can be bought. With the storybook owned, the Store shows the art pack as owned.
	[Fact]
	public void ArtPackAtFullPriceThenOwned() => Play.Run(() =>
	{
		Session s = ToStore();
		s.Do("tap " + Tiles + "ArtPack/Title");
		Assert.Equal("$3.99", Label("PurchasePopUp/ArtPack/Image/Price"));
		Assert.False(Active("PurchasePopUp/ArtPack/Discount"));
		s.Do("tap PurchasePopUp/ArtPack/Buy");
		Steps.Gate();
		Assert.Contains(Steps.Log, l => l.EndsWith(".art: not paid"));
		GoogleIAB.TestMarkPaid("art");
		s.Do("tap " + Tiles + "ArtPack/Parent");
		Steps.Gate();
		Assert.True(Bought("art"));
		Assert.Equal(16, Mask());
		Assert.True(Active(Tiles + "ArtPack/Parent/Tick"));
		s.Do("tap " + Tiles + "ArtPack/Parent");
		s.Do("tap " + Tiles + "ArtPack/Title");
		Assert.False(Active(Gate) || Active("PurchasePopUp/ArtPack"));
		Assert.Empty(Engine.Exceptions);
	});

	// Job 4 (and the tabs): the shop tab shows it and asks the gate; Close goes back to the book tab; after the right answer the
	// doll shop's page opens in the browser.
	[Fact]
	public void ShopTabOpensTheDollShopAfterTheGate() => Play.Run(() =>
	{
		Session s = ToStore();
		s.Do("tap Canvas/Panel/Shop");
		Assert.False(Active(Content));
		Assert.Contains("Shop sprite=On", Session.Show("Canvas/Panel"));
		Steps.Gate(false);
		s.Do("tap " + Gate + "/Close");
		Assert.True(Active(Content));
		Assert.Contains("Book sprite=On", Session.Show("Canvas/Panel"));
		Assert.DoesNotContain(Steps.Log, l => l.Contains("OpenURL"));
		s.Do("tap Canvas/Panel/Shop");
		Steps.Gate();
		Assert.Contains(Steps.Log, l => l.StartsWith("[Log] Application.OpenURL: http"));
		Assert.True(Active(Content));
		Assert.False(Active(Gate));
		Assert.Empty(Engine.Exceptions);
	});

	// Job 5: a purchase the store holds but the saved mask lacks is restored at start-up, once: the next start reads the mask
	// the restore wrote and replays nothing.
	[Fact]
	public void AnEarlierPurchaseIsRestoredOnceAtStartUp()
	{
		string home = Play.NewHome();
		for (int run = 0; run < 2; run++)
		{
			AppContext.SetData("run", run);
			Play.Run(() =>
			{
				GoogleIAB.TestMarkPaid("winterpack");
				Steps.ToHub();
				Assert.Equal((int)AppContext.GetData("run") == 0, Steps.Log.Contains("[Log] User bought winter pack, but not updated in app"));
				Assert.Equal(32, Mask());
				Assert.True((bool)Saved("PuzzlePacks_3.JSON")["Unlocked"]);
			}, home);
		}
	}

	// The gate lives on the Loader and works in the Hub too (a web page's link or an ad raise it there): the hotspots, logo and shop
	// are off while it is up; the back key closes it without asking to leave the game; the right answer runs the caller's success.
	[Fact]
	public void TheGateInTheHubLocksTheHubUntilClosed() => Play.Run(() =>
	{
		Session s = Steps.ToHub();
		Welcome();
		ParentGateInfo info = new ParentGateInfo { SuccessDelegate = () => Debug.Log("gate passed"), FailureDelegate = () => { } };
		EventHandler.TriggerEvent(EEventID.EVENT_SHOW_PARENT_GATE, info);
		Assert.Contains("HotSpot_Videos [button off]", Session.Show());
		Assert.Contains("Logo [button off]", Session.Show("Canvas/Logo"));
		s.Do("key Escape");
		s.Do("wait 0.5");
		Assert.False(Active(Gate) || Active("GeneralPopUp(Clone)"));
		Assert.Contains("HotSpot_Videos [button]", Session.Show());
		Assert.Contains("Shop [button]", Session.Show("Canvas/Shop"));
		EventHandler.TriggerEvent(EEventID.EVENT_SHOW_PARENT_GATE, info);
		Engine.Step();
		Steps.Gate();
		Assert.Contains("[Log] gate passed", Steps.Log);
		s.Do("key Escape");
		Assert.True(Active("GeneralPopUp(Clone)"));
		Assert.Empty(Engine.Exceptions);
	});
}
