// The splash scene: data files copied and feeds fetched (JsonContentWriter), the splash (MainSwipeLoad), and the "Loader" that lives through every scene.
using UnityEngine;

static class SwipeScene
{
	[Scene("Swipe")]
	static void Make()
	{
		Transform canvas = Build.Canvas();
		GameObject splash = Build.Image("Splash", canvas).gameObject;
		splash.Add<MainSwipeLoad>();
		Build.Animator(splash, ("", 0.2f, "StartSplashParticle"), ("", 1.8f, "StopSplashParticle"), ("", 2f, "LoadGame"));
		Build.Go<JsonContentWriter>("JsonContentWriter");
		Build.Go<LocalPushNotification>("Notification", Build.Go("AndroidLocalNotification").transform, 0, 0, false);
		// LoaderScript first: PollAPI runs its coroutines on the Loader's first MonoBehaviour.
		GameObject loader = Build.Go("Loader");
		loader.Add<LoaderScript>();
		loader.Add<DownloadManager>();
		loader.Add<StoreHandler>();
		loader.Add<TutorialManager>();
		loader.Add<ExitPopUpController>();
		// The parental gate for every scene: its Update runs before the scenes' own, so they see g_bEscapeHandled.
		loader.Add<ParentGateController>();
		// The analytics clients are set up once and kept for the whole run.
		loader.Add<MyUpsightPlugin>();
		loader.Add<NewUpsightPlugin>();
		loader.Add<MyTreasureDataPlugin>();
	}
}
