// The Hub: the scrolling school (HubManagement) with a hotspot per activity, the logo menu and settings (HubMenu),
// the charms HUD, the flying book (BooksClick) and the art-club door (MiscAnimationCallbacks).
using UnityEngine;
using UnityEngine.UI;

static class HubScene
{
	const float Width = 5833;	// one background panel; the camera sees Content's x = 0 at start

	[Scene("Hub")]
	static void Make()
	{
		Build.Camera();
		Transform canvas = Build.Canvas();
		canvas.gameObject.Add<LoadingSlideOut>();
		Transform panel = Build.Go("Hub_Panel", canvas).transform;
		Transform content = Build.Go("Content", panel).transform;
		panel.gameObject.Add<ScrollRect>("content", content, "vertical", false);
		content.gameObject.Add<HubManagement>();

		// Hotspots lie 1500 apart; dragging Content by -x brings the one at x to the camera's ray.
		Transform bg1 = Background(content, "HubBg_01", -Width), bg2 = Background(content, "HubBg_02", 0), bg3 = Background(content, "HubBg_03", Width);
		Build.Go("Box", bg1);
		Spot("HotSpot_Lockers-Puzzle", bg1, EActivityType.EJigsaw, -1500);
		Spot("HotSpot_Shelf-WhosWho_Winter", bg1, EActivityType.EBios, 0);
		Spot("HotSpot_HiddenObject", bg1, EActivityType.EHiddenObject, 1500);

		Build.Go("Dust", bg2);
		Build.Go("BabyDragon", bg2);
		Spot("HotSpot_Videos", bg2, EActivityType.EWatchVideos, 0);
		Spot("HotSpot_Mirror-Mirror", bg2, EActivityType.EDressUP, 1500);
		// The art-club door: a hotspot whose tap goes through MiscAnimationCallbacks.OnDoorOpen; once the art club was
		// opened, HubMenu enables its animator, which plays the smoke.
		HotSpots door = Spot("DoorandsmokeVer3", bg2, EActivityType.EWaterColor, -1500, false);
		MiscAnimationCallbacks callbacks = door.gameObject.Add<MiscAnimationCallbacks>();
		door.GetComponent<Button>().onClick.AddListener(callbacks.OnDoorOpen);
		for (int i = 1; i <= 3; i++)
			Build.Go<ParticleSystem>("smoke_" + i, door.transform);
		Build.Animator(door.gameObject, ("", 0.5f, "StartSmoke_1"), ("", 2.5f, "StopSmoke_1"), ("", 1f, "StartSmoke_3"), ("", 3f, "StopSmoke_3")).enabled = false;

		Book(bg3);
		Spot("HotSpot_Tree_MakeScene", bg3, EActivityType.EMakeScene, -1500);
		Spot("HotSpot_Spring", bg3, EActivityType.ESpring, 0);
		Spot("Poll", bg3, EActivityType.EPoll, 1500);

		HubMenu menu = Menu(canvas);
		Build.Button("SingleDoor", bg1, menu.OnClickSingleDoor, 700);
		Build.Button("Logo", canvas, menu.OnClickLogo, 0, 650);
		Common.Charms(canvas);
		// PollTest: clears the cached poll votes and asks the bulletin board (its listener) to open the Poll.
		Button pollTest = Build.Button("PollTest", canvas, null, 900, -650);
		pollTest.onClick.AddListener(pollTest.gameObject.Add<PollTest>().OpenPoll);
		BulletinScene.Add(canvas);
	}

	static Transform Background(Transform content, string name, float x)
	{
		Image bg = Build.Image(name, content, null, x);
		bg.rectTransform.sizeDelta = new Vector2(Width, Screen.height);
		return bg.transform;
	}

	static HotSpots Spot(string name, Transform bg, EActivityType scene, float x, bool click = true)
	{
		Button b = Build.Button(name, bg, null, x);
		HotSpots spot = b.gameObject.Add<HotSpots>("OpenScene", scene);
		if (click)
			b.onClick.AddListener(spot.HotSpotClick);
		if (name != "Poll")
			Build.Go("Disappear", b.transform);
		Build.Collider(b.gameObject, 600, 600);
		return spot;
	}

	// The logo menu: Canvas (HubMenu, its Animator) and MenuPanel (Animator, tabs Settings/Credits/Restore, the open pages in WhiteBg),
	// the Shop hotspot and the coming-soon panel.
	static HubMenu Menu(Transform canvas)
	{
		Button shop = Build.Button("Shop", canvas, null, 900, 650);
		HotSpots store = shop.gameObject.Add<HotSpots>("OpenScene", EActivityType.EStore);
		shop.onClick.AddListener(store.HotSpotClick);
		GameObject comingSoon = Build.Image("ComingSoon", canvas, null, 0, 0, false).gameObject;
		GameObject menuPanel = Build.Go("MenuPanel", canvas);
		HubMenu menu = canvas.gameObject.Add<HubMenu>("m_ptrMenuPanel", menuPanel, "m_ptrShop", shop.gameObject, "m_ptrComingSoon", comingSoon,
			"animMenu", Build.Animator(menuPanel, ("t_Close", 0.5f, "OnMenuSlideEnd")));
		Build.Animator(canvas.gameObject, ("t_Open", 0.5f, "OnHubMenuOpened"), ("t_Close", 0.5f, "OnHubMenuClosed"));
		menuPanel.Add<MiscAnimationCallbacks>();
		Build.Button("Close", comingSoon.transform, menu.HideComingSoon);

		Transform tabs = Build.Go("Bg", menuPanel.transform).transform;
		tabs.gameObject.Add<VerticalLayoutGroup>();
		Tab(tabs, "Settings", menu.OnClickSettings, "Label");
		Tab(tabs, "Credits", menu.OnClickCredits, "Label");
		Tab(tabs, "Restore", menu.OnClickRestorePurchases, "Label1", "Label2");

		Transform pages = Build.Go("WhiteBg", menuPanel.transform).transform;
		Transform settings = Build.Go("Settings", pages).transform;
		Build.Button("Sound-On", settings, menu.ToggleSound);
		Build.Button("Sound-Off", settings, menu.ToggleSound);
		Build.Button("Music-On", settings, menu.ToggleMusic);
		Build.Button("Music-Off", settings, menu.ToggleMusic);
		Build.Button("ResetTutorial", settings, menu.OnClickResetTutorial);
		Build.Button("ResetGame", settings, menu.ResetGame);
		// Privacy and EULA show their pages in AccessWebView's web view.
		AccessWebView web = Build.Go<AccessWebView>("WebView", canvas);
		Build.Button("Privacy", settings, menu.OnClickPrivacy).onClick.AddListener(web.PGSuccessPrivacy);
		Build.Button("EULA", settings, menu.OnClickPrivacy).onClick.AddListener(web.PGSuccessEula);
		Build.Text("Text", Build.Go("Credits", pages).transform, "Credits");
		Build.Go("Restore", pages);
		return menu;
	}

	static void Tab(Transform tabs, string name, UnityEngine.Events.UnityAction click, params string[] labels)
	{
		Button tab = Build.Button(name, tabs, click);
		Build.Image("Icon-Off", tab.transform);
		Build.Image("Icon-On", tab.transform);
		foreach (string label in labels)
			Build.Text(label, tab.transform, name);
	}

	// BookButton (its Button starts the flight) holds BookIdle and the flying book, whose animator hands each stage to the next.
	static void Book(Transform bg)
	{
		Button button = Build.Button("BookButton", bg);
		Build.Image("BookIdle", button.transform);
		GameObject flying = Build.Go("FlyingBook", button.transform);
		string[] stages = { "book", "bookA", "bookB1", "bookB2", "bookParticleC", "book_R", "bookA_R", "bookB1_R", "bookB2_R" };
		object[] fields = new object[stages.Length * 2];
		for (int i = 0; i < stages.Length; i++)
		{
			GameObject stage = Build.Go(stages[i], flying.transform, 0, 0, false);
			if (stages[i] == "bookParticleC")
				stage.Add<ParticleSystem>();
			fields[2 * i] = stages[i];
			fields[2 * i + 1] = stage;
		}
		BooksClick book = flying.Add<BooksClick>(fields);
		button.onClick.AddListener(book.OnClickBook);
		Build.Animator(flying, ("t_StartBookFly", 0.5f, "OnAnimOneEnd"), ("t_StartTwo", 0.5f, "OnAnimTwoEnd"), ("t_StartThree", 0.5f, "OnAnimThreeEnd"),
			("t_StartFour", 0.2f, "StartWings"), ("t_StartFour", 1f, "StopWings"), ("t_StartThreeRev", 0.5f, "OnAnimThreeRevEnd"),
			("t_StartTwoRev", 0.5f, "OnAnimTwoRevEnd"), ("t_StartOneRev", 0.5f, "OnAnimOneRevEnd"));
	}
}
