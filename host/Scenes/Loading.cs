// The "Loading" scene between activities: LevelLoader loads PersistantInfo.g_sLevelInLoading behind its progress bar.
using UnityEngine;
using UnityEngine.UI;

static class LoadingScene
{
	[Scene("Loading")]
	static void Make()
	{
		Transform canvas = Build.Canvas();
		Image bar = Build.Image("LoadingBar", canvas);
		bar.type = Image.Type.Filled;
		Text percent = Build.Text("Percentage", canvas);
		GameObject loader = Build.Go("LevelLoader", canvas);
		loader.Add<LevelLoader>("LoadingBarGraphic", bar, "LoadingPercentile", percent);
		// The departure animation ends after the background load has started (LevelLoader waits 0.5 s).
		Build.Animator(loader, ("", 0.6f, "OnDepartDone"));
	}
}
