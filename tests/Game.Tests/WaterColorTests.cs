// Art Club tests: choosing a drawing, locked drawings, colouring, the art pack (half price, buying) and the pad's tips.
using System;
using System.Linq;
using Prime31;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Steps;

public class WaterColorTests
{
	const string Grid = "Canvas/NewDrawingSelection/Scroll/Content/Section_", Panel = "Canvas/Panel/PurchasePanel";

	static WaterColorManager Pad => GameObject.Find("Canvas/WaterColorPanel").GetComponent<WaterColorManager>();
	static WaterColorDrawingSelection Board => GameObject.Find("Canvas").GetComponent<WaterColorDrawingSelection>();
	static Texture2D Drawing => Pad.Drawing.sprite.texture;

	/// <summary>The art of a drawing (the blank placeholder) with a black line down its middle, before the game copies it.</summary>
	static void Line(string drawing)
	{
		Texture2D art = Resources.Load<Sprite>("SpritesArt/WaterColor/" + drawing).texture;
		art.SetPixels(Enumerable.Range(0, 64 * 64).Select(i => i % 64 == 32 ? Color.black : Color.clear).ToArray());
	}

	/// <summary>From the Hub through the art-club door (after an optional step); closes the first-time tips.</summary>
	static Session Enter(Action before = null)
	{
		Session s = Steps.ToHub();
		before?.Invoke();
		Steps.Open("WaterColor");
		CloseTips(1.5f);
		return s;
	}

	// Job 1: the notepad brings the board down (its bar and arrow, the pad closed) listing the drawings, only the art-pack one
	// locked; a free drawing asks first (No keeps the board), then opens on the pad as the board goes up; choosing the same one
	// again just goes up. From the board the back key asks to leave, and Yes returns to the Hub.
	[Fact]
	public void ChooseADrawingThenBackToTheHub() => Play.Run(() =>
	{
		Session s = Enter();
		Assert.Equal((false, true), (Active("Canvas/Bar"), Active("Canvas/MainBar")));
		Tap("Canvas/MainBar/Notepad", 1.2f);
		Assert.Equal((true, true, false), (Active("Canvas/Bar"), Active("Canvas/Bar/Arrow"), Active("Canvas/MainBar")));
		Assert.True(Board.M_bBoardDown && Pad.IsDrawingPadOpen);
		Assert.Equal(new[] { "Apple1", "Apple_dragon_1", "Apple_dragon_2", "Dragon_1", "Raven1" },
			GameObject.Find("Canvas/NewDrawingSelection/Scroll/Content").GetComponentsInChildren<WaterColorIAPItem>().Select(l => l.transform.parent.name));
		Assert.Equal(new[] { false, false, false, false, true }, WaterColorScene.Drawings.Select(d => Active(Grid + d.section + "/Grid/" + d.name + "/Lock") &&
			GameObject.Find(Grid + d.section + "/Grid/" + d.name + "/Lock").GetComponent<Image>().enabled));

		Line("Dragon_1");
		Tap(Grid + "1/Grid/Dragon_1");
		Assert.Equal("Start this drawing?", Label("Canvas/GeneralPopUp(Clone)/Cloud/Text"));
		Tap("Canvas/GeneralPopUp(Clone)/No", 1.2f);
		Assert.True(Board.M_bBoardDown);
		Tap(Grid + "1/Grid/Dragon_1");
		Tap("Canvas/GeneralPopUp(Clone)/Yes", 1.2f);
		Assert.Equal(Color.black, Drawing.GetPixel(32, 5));
		Assert.Equal((false, true, true), (Active("Canvas/Bar"), Active("Canvas/MainBar"), Active("Canvas/WaterColorPanel/Roll/Tools")));
		Assert.False(Board.M_bBoardDown || Pad.IsDrawingPadOpen);
		Tap("Canvas/MainBar/Notepad", 1.2f);
		Tap(Grid + "1/Grid/Dragon_1", 1.2f);
		Assert.False(Active("Canvas/GeneralPopUp(Clone)") || Board.M_bBoardDown);

		Tap("Canvas/MainBar/Notepad", 1.2f);
		s.Do("key Escape");
		Tap("Canvas/ExitPopUp(Clone)/Yes");
		Steps.Until("Hub", 10);
		Assert.Empty(Engine.Exceptions);
	});

	// Job 1: a drawing of the art pack offers the Store (No stays); Yes turns the page to the Store for the art pack.
	[Fact]
	public void ALockedDrawingLeadsToTheStore() => Play.Run(() =>
	{
		Enter();
		Tap("Canvas/MainBar/Notepad", 1.2f);
		Tap(Grid + "2/Grid/Raven1");
		Assert.Equal("Go to the store?", Label("Canvas/GeneralPopUp(Clone)/Cloud/Text"));
		Tap("Canvas/GeneralPopUp(Clone)/No");
		Tap(Grid + "2/Grid/Raven1");
		Tap("Canvas/GeneralPopUp(Clone)/Yes");
		Assert.Equal("ArtPack", PersistantInfo.IapType);
		Steps.Until("Store", 30);
		Assert.Equal("Store", MySceneManager.Instance.GetCurrentlyLoadingLevel());
		Assert.Empty(Engine.Exceptions);
	});

	// Job 2: a tap on the drawing fills the region under it (up to the line) in the colour box's colour, a second colour
	// replaces it; a tool rolls the tools out and brings up its kit panel (closing sound), the return button takes it down
	// (opening sound); with the glitter the glitter follows the pointer in the colour while held, and nothing is filled.
	[Fact]
	public void ColourTheDrawing() => Play.Run(() =>
	{
		Session s = Enter(before: () => Line("Apple1"));
		Color blue = new Color(0, 0, 1, 1);
		Tap("Canvas/WaterColorPanel/ColorBox/GameObject/Scroll/Blue");
		s.Do("mouse down 600 768");
		s.Do("mouse up 600 768");
		Assert.Equal((blue, Color.clear, Color.black), (Drawing.GetPixel(5, 60), Drawing.GetPixel(40, 5), Drawing.GetPixel(32, 5)));
		Tap("Canvas/WaterColorPanel/ColorBox/GameObject/Scroll/Red");
		s.Do("mouse down 700 900");
		s.Do("mouse up 700 900");
		Assert.Equal((Color.red, Color.clear), (Drawing.GetPixel(0, 0), Drawing.GetPixel(63, 63)));

		Tap("Canvas/WaterColorPanel/Roll/Tools/Glitter", 0.4f);
		Assert.True(Active("SoundManager/Audio: ToolBox Close") && Active("Canvas/WaterColorPanel/Kit/GlitterPanel"));
		Assert.False(Pad.M_ptrPad.GetComponent<Button>().interactable);
		Engine.Run(0.5f);
		s.Do("mouse down 600 768");
		s.Do("mouse move 1200 900");
		Assert.True(Pad.Glitter.Tracking && Pad.Glitter.transform.GetChild(0).GetComponent<ParticleSystem>().isPlaying);
		Assert.Equal((176f, 132f, Color.red), (Pad.Glitter.transform.position.x, Pad.Glitter.transform.position.y,
			Pad.Glitter.transform.Find("GlitterEffect/GlitterEffect5").GetComponent<ParticleSystem>().startColor));
		s.Do("mouse up 1200 900");
		Assert.False(Pad.Glitter.Tracking);
		Assert.Equal(Color.red, Drawing.GetPixel(0, 0));
		Tap("Canvas/WaterColorPanel/Roll/ReturnButton", 0.4f);
		Assert.True(Active("SoundManager/Audio: ToolBox Open"));
		Engine.Run(0.6f);
		Assert.False(Active("Canvas/WaterColorPanel/Kit/GlitterPanel") || Active("Canvas/WaterColorPanel/Roll/ReturnButton"));
		Assert.True(Pad.M_ptrPad.GetComponent<Button>().interactable);
		Assert.Empty(Engine.Exceptions);
	});

	// Job 3: with the storybook owned the panel shows the discount and half price; the back key on the board closes it.
	[Fact]
	public void TheArtPackAtHalfPriceWithTheStorybook() => Play.Run(() =>
	{
		Session s = Enter(before: () => SecurePlayerPrefs.SetInt("PurchaseMask", 8, Constant.PLAYERPREFPASSWORD));
		Tap("Canvas/MainBar/Notepad", 1.2f);
		Tap("Canvas/Panel/ArtPack");
		Assert.Equal("$1.99", Label(Panel + "/Price"));
		Assert.True(Active(Panel + "/Discount"));
		s.Do("key Escape");
		Assert.False(Active(Panel) || Active("Canvas/ExitPopUp(Clone)"));
		Assert.Empty(Engine.Exceptions);
	});

	// Job 3: buying goes through the gate and the unpaid answer changes nothing; once paid the panel shows the tick, its buy
	// button is off, and the art-pack drawing is no longer locked: it asks to start like a free one.
	[Fact]
	public void BuyingTheArtPackUnlocksItsDrawings() => Play.Run(() =>
	{
		Enter();
		Tap("Canvas/Panel/ArtPack");
		Assert.Equal("$3.99", Label(Panel + "/Price"));
		Assert.False(Active(Panel + "/Discount") || Active("Canvas/WaterColorPanel/ColorBox"));
		Tap(Panel + "/PurchaseDP");
		Steps.Gate();
		Assert.Contains(Steps.Log, l => l.EndsWith(".art: not paid"));
		Assert.True(Active(Panel + "/Price") && !GameObject.Find(Panel + "/Tick").GetComponent<Image>().enabled);
		GoogleIAB.TestMarkPaid("art");
		Tap(Panel + "/PurchaseDP");
		Steps.Gate();
		Assert.Equal(16, SecurePlayerPrefs.GetInt("PurchaseMask", Constant.PLAYERPREFPASSWORD));
		Assert.False(Active(Panel + "/Price") || GameObject.Find(Panel + "/PurchaseDP").GetComponent<Button>().enabled);
		Assert.True(GameObject.Find(Panel + "/Tick").GetComponent<Image>().enabled);
		Tap(Panel + "/Close");
		Assert.True(Active("Canvas/WaterColorPanel/ColorBox"));
		Tap("Canvas/MainBar/Notepad", 1.2f);
		Assert.False(GameObject.Find(Grid + "2/Grid/Raven1/Lock").GetComponent<Image>().enabled);
		Tap(Grid + "2/Grid/Raven1");
		Assert.Equal("Start this drawing?", Label("Canvas/GeneralPopUp(Clone)/Cloud/Text"));
		Assert.Empty(Engine.Exceptions);
	});

	// Job 4: the tips wait while the board is down; back on the pad a_01 to a_04 show one after another, then no more.
	[Fact]
	public void TipsShowOnceOnThePad() => Play.Run(() =>
	{
		Steps.ToHub();
		Steps.Open("WaterColor");
		Tap("Canvas/MainBar/Notepad", 3);
		Assert.False(Active("Canvas/PopUp(Clone)"));
		Tap(Grid + "1/Grid/Apple1", 2.5f);
		foreach (string tip in new[] { "a_01", "a_02", "a_03", "a_04" })
		{
			Assert.Equal(LocalizationManager.Instance.GetText(tip), Label("Canvas/PopUp(Clone)/text_Body"));
			Tap("Canvas/PopUp(Clone)/Close");
		}
		Engine.Run(3);
		Assert.False(Active("Canvas/PopUp(Clone)"));
		Assert.Empty(Engine.Exceptions);
	});
}
