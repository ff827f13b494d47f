// Puzzle: the jigsaw "EAH PUzzle" (DemoJigsawPuzzle on the kit's board), the HUD (PuzzleHUD, hint, pause via the Logo's BacktoHub,
// charms), the pause panel and the win screen (PuzzleWinImageBlend, WinAnimationHandler, FairyWinDust); the piece-placed effect.
using UnityEngine;
using UnityEngine.UI;

static class PuzzleScene
{
	[Scene("Puzzle")]
	static void Make()
	{
		Build.Camera();
		// The kit's default grid; loose pieces lie in the strip below the board.
		GameObject board = Build.Go("EAH PUzzle");
		board.AddComponent<Renderer>();
		DemoJigsawPuzzle jigsaw = board.Add<DemoJigsawPuzzle>("columns", 3, "rows", 3, "boxRect", new Rect(0, 0, Screen.width, 300));
		Build.Go("ScatterCanvas");

		Transform hud = Build.Canvas("Canvas HUD");
		hud.gameObject.Add<LoadingSlideOut>();
		Button charms = Common.Charms(hud).GetComponentInChildren<Button>();
		GameObject picture = Build.Go("PuzzleWinImage");
		picture.AddComponent<Renderer>();
		PuzzleWinImageBlend blend = picture.Add<PuzzleWinImageBlend>("charm_button", charms);
		GameObject dust = Build.Go("FairyWinDust");
		dust.AddComponent<ParticleSystem>();
		Animation fly = dust.AddComponent<Animation>();
		fly.playAutomatically = false;
		fly.AddEvent("", 2f, "OnAnimationPreEnd");
		fly.AddEvent("", 2.5f, "OnAnimationEnd");
		dust.Add<FairyWinDust>();

		PuzzleHUD puzzleHud = Build.Go("HUD", hud).Add<PuzzleHUD>("m_ptrHintEffect", Build.Go<ParticleSystem>("HintEffect", null, 0, 0, false).gameObject);
		Build.Animator(Build.Go("Hourglass", hud));
		Build.Button("Hint", hud, puzzleHud.Hint, 900, 650);
		Button logo = Build.Button("Logo", hud, null, -950, 650);
		BacktoHub back = logo.gameObject.Add<BacktoHub>();
		logo.onClick.AddListener(back.PauseScreen);

		// "Canvas" holds only the pause panel and the win screen (BacktoHub.StartOver hides all its children).
		Transform canvas = Build.Canvas();
		Transform pause = Build.Image("PuzzleHUdPanel", canvas, null, 0, 0, false).transform;
		Build.Button("Resume", pause, back.ResumeGame);
		Build.Button("Hub", pause, puzzleHud.ExitToHub);
		Transform win = Build.Go("PuzzleWinScreen", canvas, 0, 0, false).transform;
		foreach (Transform t in new[] { pause, win })
		{
			Button replay = Build.Button("Replay", t, back.StartOver);
			replay.onClick.AddListener(puzzleHud.Reset);
			replay.onClick.AddListener(blend.OnResetGame);
			replay.onClick.AddListener(jigsaw.Restart);
			Build.Button("Exit", t, back.BackToPuzzleSelection);
		}
		Transform rating = Build.Go("WinRating", win, 0, 0, false).transform;
		WinAnimationHandler hearts = rating.gameObject.Add<WinAnimationHandler>();
		Build.Button("Skip", win, hearts.Skip);
		Transform items = Build.Go("Items", rating).transform, banner = Build.Go("BannerSmall", rating).transform;
		for (int i = 1; i <= 3; i++)
			Build.Go<ParticleSystem>("sparkleheartsV4", Build.Image("Heart_" + i, items).transform);
		foreach (string b in new[] { "PerfectPuzzle", "NoHints", "FastestTime" })
			Build.Image(b, banner);
		// Each award's clip lights its hearts, then ends the transitions (Escape may leave after that).
		Animator clips = Build.Animator(rating.gameObject, ("t_Purple", 1f, "OnPerfectEnd"), ("t_Blue", 1f, "OnHintEnd"), ("t_Pink", 1f, "OnFastEnd"),
			("t_PerfectNoHints", 0.5f, "OnFadeStart"), ("t_PerfectNoHints", 1f, "OnPerfectNoHintsEnd"),
			("t_FastestNoHints", 0.5f, "OnFadeStart"), ("t_FastestNoHints", 1f, "OnFastestNoHintsEnd"));
		foreach (string t in new[] { "t_Purple", "t_Blue", "t_Pink", "t_PerfectNoHints", "t_FastestNoHints", "t_Skip" })
			clips.AddEvent(t, 2f, "OnFullAnimationsDone");
	}

	[Prefab("ParticleEffects/PiecePlaced1")]
	static GameObject PiecePlaced()
	{
		return Build.Go<ParticleSystem>("PiecePlaced1").gameObject;
	}
}
