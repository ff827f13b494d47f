// Make a Scene tests: the backgrounds, the winter pack, stickers, the photo, tips and the rebuilt catalogue.
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Prime31;
using Xunit;
using static Steps;

public class MakeASceneTests
{
	const string Pictures = "Canvas/PicturePanel/PictureMask/", Items = "Canvas/ContentScroll/ItemsPanel/", Characters = "Canvas/ContentScroll/CharactersPanel/";

	static float X(string path) => GameObject.Find(path).transform.localPosition.x;
	static int Placed() => GameObject.Find(Pictures + "UserContent").transform.childCount;

	// From the Hub to Make a Scene, through the first visit's tips: m_01..m_06 one after another (the first after a second
	// of idling), then the upgrade tip Epic2, and Epic1 after the first slide to the next background. A test's own call may
	// mark the winter pack paid first.
	static Session Enter(bool winterPaid = false)
	{
		Session s = Steps.ToHub();
		if (winterPaid)
			SecurePlayerPrefs.SetInt("PurchaseMask", 32, Constant.PLAYERPREFPASSWORD);
		Steps.Open("MakeAScene");
		for (int i = 1; i <= 6; i++)
		{
			s.Do("wait 1");
			Assert.Equal("m_0" + i, GameObject.Find("Canvas/PopUp(Clone)/text_Body").GetComponent<TextLocalizer>().TargetKeys[0]);
			s.Do("tap Canvas/PopUp(Clone)/Close");
		}
		s.Do("tap Canvas/Epic2/Close");
		Arrow(s, "Right");
		s.Do("tap Canvas/Epic1/Close");
		Arrow(s, "Left");
		Assert.False(Active("Canvas/Epic1") || Active("Canvas/PopUp(Clone)"));
		return s;
	}

	static void Arrow(Session s, string side, int times = 1)
	{
		for (int i = 0; i < times; i++)
		{
			s.Do("tap Canvas/PicturePanel/" + side + "Arrow");
			s.Do("wait 0.3");
		}
	}

	// A finger swipe across the background, from x0 to x1, lifted where it stopped.
	static void Swipe(Session s, int x0, int x1)
	{
		s.Do($"mouse down {x0} 900");
		s.Do($"mouse move {(x0 + x1) / 2} 900");
		s.Do($"mouse move {x1} 900");
		s.Do($"mouse up {x1} 900");
		s.Do("wait 0.3");
	}

	static void Place(Session s, string element)
	{
		Assert.Equal("", s.Do("tap " + (element.Contains("char") ? Characters : Items) + "Mask/Content/" + element));
		s.Do("wait 0.1");
	}

	[Fact]
	public void ArrowsAndSwipesMoveBetweenBackgroundsAndPlacedItemsAskFirst() => Play.Run(() =>
	{
		Session s = Enter();
		Assert.Equal("EPIC2", ScenePanelActions.g_bCurrentSceneName);
		Assert.False(Active("Canvas/PicturePanel/LeftArrow"));
		Arrow(s, "Right");
		Assert.Equal("EPIC1", ScenePanelActions.g_bCurrentSceneName);
		Assert.Equal(-1500, X(Pictures + "Content"));
		Swipe(s, 1600, 400);
		Assert.Equal("RAVEN", ScenePanelActions.g_bCurrentSceneName);
		Swipe(s, 400, 1600);
		Assert.Equal("EPIC1", ScenePanelActions.g_bCurrentSceneName);
		Assert.Equal(-1500, X(Pictures + "Content"));

		// With an item placed, a swipe asks first: No keeps the scene and the item, Yes moves on and clears it.
		Place(s, "EPIC1_ob_1");
		Assert.True(Active(Pictures + "UserContent/EPIC1_ob_1"));
		Swipe(s, 1600, 400);
		Assert.True(Active("Canvas/Confirmation"));
		s.Do("tap Canvas/Confirmation/No");
		s.Do("wait 0.3");
		Assert.False(Active("Canvas/Confirmation"));
		Assert.Equal("EPIC1", ScenePanelActions.g_bCurrentSceneName);
		Arrow(s, "Right");
		s.Do("tap Canvas/Confirmation/Yes");
		s.Do("wait 0.3");
		Assert.Equal("RAVEN", ScenePanelActions.g_bCurrentSceneName);
		Assert.Equal(0, Placed());
		Arrow(s, "Right", 8);
		Assert.Equal("COOKIE", ScenePanelActions.g_bCurrentSceneName);
		Assert.False(Active("Canvas/PicturePanel/RightArrow"));
		Assert.Empty(Engine.Exceptions);
	});

	// Without the winter pack its three backgrounds stay locked (no photo there); the lock asks to go to the store.
	[Fact]
	public void WinterBackgroundsAreLockedAndLeadToTheStore() => Play.Run(() =>
	{
		Session s = Enter();
		Arrow(s, "Right", 7);
		Assert.Equal("SUGAR", ScenePanelActions.g_bCurrentSceneName);
		Assert.False(GameObject.Find("Canvas/Camera").GetComponent<Button>().enabled);
		s.Do("tap " + Pictures + "Content/SUGAR/Lock");
		Assert.Equal("Go to the store?", Label("Canvas/GeneralPopUp(Clone)/Cloud/Text"));
		s.Do("tap Canvas/GeneralPopUp(Clone)/Yes");
		Assert.Equal("WinterPack", PersistantInfo.IapType);
		Steps.Until("Store", 30);
		Assert.Equal("Store", PersistantInfo.g_sLevelInLoading);
	});

	// With the winter bit in the purchase mask, the winter backgrounds are open, their camera works and their stickers are free.
	[Fact]
	public void WinterPackOpensTheWinterBackgroundsAndStickers() => Play.Run(() =>
	{
		Session s = Enter(true);
		Assert.False(Active(Pictures + "Content/SUGAR/Lock") || Active(Pictures + "Content/COOKIE/Lock"));
		Arrow(s, "Right", 7);
		Assert.Equal("SUGAR", ScenePanelActions.g_bCurrentSceneName);
		Assert.True(GameObject.Find("Canvas/Camera").GetComponent<Button>().enabled);
		Place(s, "SUGAR_ob_1");
		Assert.Equal(1, Placed());
	});

	// The tray shows the background's images five at a time, then its characters; a tap places a sticker, which drags within the
	// scene; a long press shows its delete button, which removes it.
	[Fact]
	public void StickersPageDragAndDeleteAfterALongPress() => Play.Run(() =>
	{
		Session s = Enter();
		Assert.Equal(6, Shown(Items).Length);
		Assert.Equal((false, true), Arrows(Items));
		s.Do("tap " + Items + "Arrow-BottomRight");
		s.Do("wait 0.3");
		Assert.Equal(-1850, X(Items + "Mask/Content"));
		Assert.Equal((true, false), Arrows(Items));
		s.Do("tap " + Items + "Arrow-BottomLeft");
		s.Do("wait 0.3");
		Assert.Equal(-600, X(Items + "Mask/Content"));

		Place(s, "EPIC2_ob_1");
		string item = Pictures + "UserContent/EPIC2_ob_1";
		s.Do($"drag {item} 200 100");
		Assert.Equal(new Vector3(200, 100, 0), GameObject.Find(item).transform.localPosition);
		s.Do($"drag {item} 2000 0");
		Assert.Equal(200, X(item));

		s.Do("tap Canvas/StickerScroll/Characters");
		Assert.Equal(new[] { "EPIC2_char_1", "EPIC2_char_2" }, Shown(Characters));
		Assert.Equal((false, false), Arrows(Characters));
		Place(s, "EPIC2_char_1");
		string character = Pictures + "UserContent/EPIC2_char_1";
		s.Do("mouse down 1024 918");
		s.Do("wait 1");
		Assert.False(Active(character + "/Delete"));
		s.Do("wait 1");
		s.Do("mouse up 1024 918");
		Assert.True(Active(character + "/Delete"));
		Assert.False(Active(item + "/Delete"));
		s.Do("tap " + character + "/Delete");
		s.Do("wait 0.1");
		Assert.Equal(new[] { "EPIC2_ob_1" }, Enumerable.Range(0, Placed()).Select(i => GameObject.Find(Pictures + "UserContent").transform.GetChild(i).name));
		Assert.Equal("EPIC2", ScenePanelActions.g_bCurrentSceneName);
		Assert.Empty(Engine.Exceptions);
	});

	static string[] Shown(string tray)
	{
		Transform content = GameObject.Find(tray + "Mask/Content").transform;
		return Enumerable.Range(0, content.childCount).Select(content.GetChild).Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
	}

	static (bool, bool) Arrows(string tray) =>
		(GameObject.Find(tray + "Arrow-BottomLeft").GetComponent<Image>().enabled, GameObject.Find(tray + "Arrow-BottomRight").GetComponent<Image>().enabled);

	// A winter sticker without the pack opens the offer with its price; buying goes to the store's purchase (parental gate) and
	// leaves the pack unpaid; the offer closes.
	[Fact]
	public void WinterStickerOffersThePackAndStaysUnpaid() => Play.Run(() =>
	{
		Session s = Enter();
		Arrow(s, "Right", 7);
		Assert.False(GameObject.Find(Items + "Mask/Content/SUGAR_ob_1").GetComponent<Button>().enabled);
		s.Do("tap " + Items + "Mask/Content/SUGAR_ob_1/Store");
		Assert.True(MakeScenePurchaseDialogue.g_bMASPurchaseOpen);
		Assert.Equal("$1.99", Label("Canvas/PurchasePopUp/IAPBundle/Image/Price"));
		s.Do("tap Canvas/PurchasePopUp/IAPBundle/Buy");
		Steps.Gate();
		Assert.Contains(Steps.Log, l => l.EndsWith(".winterpack: not paid"));
		Assert.Equal(0, SecurePlayerPrefs.GetInt("PurchaseMask", Constant.PLAYERPREFPASSWORD) & 32);
		Assert.True(Active(Pictures + "Content/SUGAR/Lock") && MakeScenePurchaseDialogue.g_bMASPurchaseOpen);
		s.Do("tap Canvas/PurchasePopUp/IAPBundle/Close");
		Assert.False(Active("Canvas/PurchasePopUp/IAPBundle") || MakeScenePurchaseDialogue.g_bMASPurchaseOpen);
	});

	// Bought in the scene (the test marks it paid), the pack closes the offer and opens the winter backgrounds and stickers at
	// once; the strip still ends at COOKIE.
	[Fact]
	public void WinterPackBoughtInTheSceneOpensItAtOnce() => Play.Run(() =>
	{
		Session s = Enter();
		Arrow(s, "Right", 7);
		GoogleIAB.TestMarkPaid("winterpack");
		s.Do("tap " + Items + "Mask/Content/SUGAR_ob_1/Store");
		s.Do("tap Canvas/PurchasePopUp/IAPBundle/Buy");
		Steps.Gate();
		Assert.False(MakeScenePurchaseDialogue.g_bMASPurchaseOpen || Active(Pictures + "Content/SUGAR/Lock"));
		Assert.True(GameObject.Find("Canvas/Camera").GetComponent<Button>().enabled);
		Arrow(s, "Right", 2);
		Assert.Equal("COOKIE", ScenePanelActions.g_bCurrentSceneName);
		Assert.False(Active("Canvas/PicturePanel/RightArrow"));
		Place(s, "COOKIE_char_1");
		Assert.Equal(1, Placed());
	});

	// The camera hides the interface, writes a screenshot and shows the preview; closing it gives 3 charms when the scene
	// holds something, none when it is empty.
	[Fact]
	public void PhotoWritesAScreenshotAndGivesCharms() => Play.Run(() =>
	{
		Session s = Enter();
		Text charms = GameObject.Find("Canvas/Charms-TopLayer/CharmsText").GetComponent<Text>();
		s.Do("tap Canvas/Camera");
		s.Do("wait 1");
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "ScreenShot1.png")));
		s.Do("tap Canvas/Frame");
		Assert.False(Active("Canvas/Frame"));
		Assert.Equal("200", charms.text);

		Place(s, "EPIC2_ob_2");
		s.Do("tap Canvas/Camera");
		Assert.True(Active("Canvas/Frame") && !charms.enabled);
		s.Do("wait 1");
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "ScreenShot2.png")));
		s.Do("tap Canvas/BlackBg");
		s.Do("wait 1");
		Assert.False(Active("Canvas/Frame"));
		Assert.Equal(150, GameObject.Find("Canvas/PicturePanel").transform.localPosition.y);
		Assert.Equal("203", charms.text);
		Assert.Empty(Engine.Exceptions);
	});

	// The tips show on the first visit only (Enter checks them); MasTutorial is set, and the next visit shows none.
	[Fact]
	public void TipsShowOnce()
	{
		string home = Play.NewHome();
		Play.Run(() =>
		{
			Enter();
			Assert.Equal(1, PlayerPrefs.GetInt("MasTutorial"));
		}, home);
		Play.Run(() =>
		{
			Session s = Steps.ToHub();
			Steps.Open("MakeAScene");
			s.Do("wait 3");
			Assert.False(Active("Canvas/PopUp(Clone)") || Active("Canvas/Epic2"));
			Arrow(s, "Right");
			Assert.False(Active("Canvas/Epic1"));
		}, home);
	}

	// With its catalogue file missing, the writer rebuilds it from its sprites and the tray fills from it.
	[Fact]
	public void MissingCatalogueIsWrittenAgain() => Play.Run(() =>
	{
		Steps.ToHub();
		string file = Path.Combine(Application.persistentDataPath, "MakeSceneData.JSON");
		File.Delete(file);
		Steps.Open("MakeAScene");
		Assert.Equal(26, MakeSceneDataCollection.m_pszData.Count);
		Assert.True(File.Exists(file));
		Assert.Equal(new[] { "EPIC2_char_1", "EPIC2_char_2" }, Shown(Characters));
	});
}
