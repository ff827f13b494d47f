// The Spring scene: the HTML mini-game (MiniGameWebView with its UniWebView), the Canvas that turns the page in and back to
// the Hub (LoadingSlideOut, BacktoHub), and the leave prompt's Yes and No.
using UnityEngine;

static class SpringScene
{
	[Scene("Spring")]
	static void Make()
	{
		Transform canvas = Build.Canvas();
		canvas.gameObject.Add<LoadingSlideOut>();
		canvas.gameObject.Add<BacktoHub>();
		GameObject game = Build.Go("MiniGame");
		game.Add<UniWebView>();
		MiniGameWebView view = game.Add<MiniGameWebView>();
		Build.Button("Yes", canvas, view.OnPressYes);
		Build.Button("No", canvas, view.OnPressNo);
	}
}
