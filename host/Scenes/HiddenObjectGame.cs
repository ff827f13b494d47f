// The hidden-object game: the level map (MapFactory, a SceneData tile per level file), the play panel (HiddenObjectPanel,
// the timer, tray, hint, pause and finish panels) and the item and tray prefabs it instantiates.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the HiddenObjectGame scene and the hidden-item and tray prefabs used during play. Make
/// adds HiddenObjectPanel to the canvas first, because most buttons below are wired to its methods.
/// It then builds the level map with one SceneData tile per entry of Levels, the play panel, and
/// the pause and finish panels; only the map starts visible. The same Levels array is passed to
/// MapFactory as AllScenes, so the tile count and the level list always match. The Item helper
/// builds both the plain and the masked item prefabs.
/// </summary>
public static class HiddenObjectScene
{
	/// <summary>MapFactory.AllScenes: the six Easy files, then the six Medium ones.</summary>
	public static readonly string[] Levels = {
		"HOG_Cafeteria_E", "HOG_DaringRosabella_E", "HOG_PinkGroup_E", "HOG_Finale_E", "HOG_SnowAngle_E", "HOG_Cindrella_E",
		"HOG_Cafeteria_M", "HOG_DaringRosabella_M", "HOG_PinkGroup_M", "HOG_Finale_M", "HOG_SnowAngle_M", "HOG_Cindrella_M" };

	[Scene("HiddenObjectGame")]
	static void Make()
	{
		Transform canvas = Build.Canvas();
		canvas.gameObject.Add<LoadingSlideOut>();
		HiddenObjectPanel hop = canvas.gameObject.Add<HiddenObjectPanel>();
		Build.Image("Splash", canvas, null, 0, 0, false);
		Build.Button("Tutorial", canvas, hop.HideTutorial, 0, 0, false);

		Transform sel = Build.Go("SelectionPanel", canvas).transform;
		// The List constructor copies Levels, so MapFactory's list is separate from the static
		// array.
		MapFactory map = sel.gameObject.Add<MapFactory>("AllScenes", new System.Collections.Generic.List<string>(Levels));
		Transform list = Build.Go("LevelsNew", sel).transform;
		Transform content = Build.Go("Content", list).transform;
		list.gameObject.AddComponent<ScrollRect>();
		// Tiles are numbered from 1, and tile i sits at y = 1500 - 250 * i: tile 1 at 1250, tile
		// 12 at -1500, each 250 below the one before.
		for (int i = 1; i <= Levels.Length; i++)
		{
			SceneData tile = Build.Go<SceneData>(i.ToString(), content, 0, 1500 - 250 * i);
			Build.Button("Button", tile.transform, tile.OnClickScene);
			Build.Image("Frost", tile.transform);
			Build.Image("Glow", tile.transform, null, 0, 0, false);
			Build.Image("Color", tile.transform);
			Build.Image("IceBlast", tile.transform, null, 0, 0, false);
			Build.Text("White", Build.Go("Number", tile.transform).transform, i.ToString());
		}
		Common.Back(sel, -900, 650);
		Build.Button("Button", sel, hop.PlayBlast, 900, -600);
		Build.Image("Blocker", sel, null, 0, 0, false);
		Build.Go("FinalBlast", sel, 0, 0, false);
		Build.Button("Close", Build.Image("EasyCompleted", sel).transform, hop.CloseEasyCompletionPopUp);
		// Both pop-ups have a child named Close, but each one calls its own closing method on hop.
		Build.Button("Close", Build.Image("CompletionPopUp", sel).transform, hop.closeCompletionPopUp);

		Transform game = Build.Go("GamePanel", canvas, 0, 0, false).transform;
		Transform scroll = Build.Go("Scroll", game).transform;
		Button area = Build.Button("PlayArea", scroll, hop.TapCounter);
		// PlayArea is a 4096 by 1536 button inside Scroll, and every tap on it reaches
		// hop.TapCounter.
		area.GetComponent<RectTransform>().sizeDelta = new Vector2(4096, 1536);
		scroll.gameObject.AddComponent<ScrollRect>();
		Build.Go("Content", Build.Image("ItemTray", game, null, 0, -650).transform);
		Build.Button("Hint", game, hop.OnClickHint, 900, -650);
		Text timer = Build.Text("Timer", game);
		// HiddenObjTimer is given its own Text as _timerLbl.
		timer.gameObject.Add<HiddenObjTimer>("_timerLbl", timer);
		Build.Button("Pause", game, hop.PauseGame, 900, 650);
		Build.Button("Close", Build.Image("HintPopUp", game).transform, hop.ClosePopUp);

		Transform pause = Build.Image("PausePanel", canvas, null, 0, 0, false).transform;
		Build.Button("Resume", pause, hop.ResumeGame);
		Build.Button("Restart", pause, hop.ResetLevel);
		Build.Button("Skip", pause, hop.SkipLevel);
		Build.Button("Map", pause, hop.BackToSelection);

		Transform finish = Build.Image("FinishPanel", canvas, null, 0, 0, false).transform;
		Transform time = Build.Go("Time", finish).transform;
		Build.Text("CurrentTime", time, "Time");
		Build.Text("BestTime", time, "Best Time");
		Build.Button("Map", finish, hop.BackToSelection);
		Common.CommonPanel(canvas);
	}

	[Prefab("Prefabs/HiddenObjectGame/HiddenItem")]
	static GameObject Item() => Item(false);

	// A masked item: the item sprite on the root (whose Mask the glow turns off) and the mask sprite on a child.
	[Prefab("Prefabs/HiddenObjectGame/HiddenItemMask")]
	static GameObject MaskItem() => Item(true);

	static GameObject Item(bool mask)
	{
		// When mask is true, the root is named HiddenItemMask, gets a Mask component, and gets a
		// child Item image stored in _MaskImage; otherwise these three steps are skipped.
		Button b = Build.Button(mask ? "HiddenItemMask" : "HiddenItem", null);
		Build.Image("glow", b.transform);
		Build.Animator(b.gameObject);
		HiddenItem item = b.gameObject.Add<HiddenItem>();
		if (mask)
		{
			b.gameObject.AddComponent<Mask>();
			item._MaskImage = Build.Image("Item", b.transform);
		}
		// The click listener is added last, once HiddenItem exists on the button.
		b.onClick.AddListener(item.OnClick);
		return b.gameObject;
	}

	[Prefab("Prefabs/HiddenObjectGame/TrayItem")]
	static GameObject TrayItem()
	{
		// The frames, thumbnail and tick are stacked in this order, so Tick draws above Thumb, and
		// Thumb draws above both frames.
		Transform t = Build.Go<TrayItem>("TrayItem").transform;
		Build.Image("Frame-Normal", t);
		Build.Image("Frame-Done", t);
		Build.Image("Thumb", t);
		Build.Image("Tick", t);
		return t.gameObject;
	}
}
