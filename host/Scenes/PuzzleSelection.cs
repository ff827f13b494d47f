// PuzzleSelection: the shelves of puzzle boxes (PuzzleGrid, PuzzleBox), the difficulty picker (PuzzleOptionHandler), the puzzle and
// winter pack offer (PuzzlePurchaseDialogue), the charms HUD; and the shelf prefabs with their boxes and decorations.
using UnityEngine;
using UnityEngine.UI;

static class PuzzleSelectionScene
{
	[Scene("PuzzleSelection")]
	static void Make()
	{
		Transform canvas = Build.Canvas();
		canvas.gameObject.Add<LoadingSlideOut>();
		Common.CommonPanel(canvas);
		// PuzzleGrid is "Panel": PuzzleBox parents its pop-ups to the parent of the object GameObject.Find("Panel") gives.
		Transform panel = Build.Go("Panel", canvas).transform;
		Transform scroll = Build.Go("Scroll", panel).transform, content = Build.Go("Content", scroll).transform;
		scroll.gameObject.Add<ScrollRect>("content", content, "horizontal", false);
		GameObject locker = Build.Go("Locker", content);
		PuzzleGrid grid = panel.gameObject.Add<PuzzleGrid>("m_ptrLocker", locker, "m_ptrContent", content.gameObject);
		Button store = Build.Button("PuzzleStore", Build.Go("Packs", content).transform, () => grid.OpenStore("Puzzles"));
		Build.Text("Price", store.transform);
		Common.Back(panel, -950, 650);

		// The difficulty picker: OptionPanelNew (PuzzleOptionHandler) shows or hides all its children.
		Transform options = Build.Go("OptionPanelNew", panel).transform;
		PuzzleOptionHandler picker = options.gameObject.Add<PuzzleOptionHandler>();
		Transform picks = Build.Image("Panel", options, null, 0, 0, false).transform;
		Level(picks, "Easy", picker.OnClickEasy);
		Level(picks, "Medium", picker.OnClickMedium);
		Build.Image("HeartLock", Level(picks, "Hard", picker.OnClickHard));
		Build.Image("Thumbnail", Build.Go("PuzzleBox", picks).transform);
		Build.Button("Close", picks, picker.HideOptions);

		// The pack offer: its parts are hidden until EVENT_PUZZLE_PURCHASE_OVERLAY names a pack.
		PuzzlePurchaseDialogue offer = Build.Go<PuzzlePurchaseDialogue>("PurchaseDialogue", canvas);
		Transform o = offer.transform;
		offer.Bg = Build.Image("Bg", o, null, 0, 0, false).gameObject;
		Build.Button("Close", offer.Bg.transform, offer.Close);
		offer.Bubble = Build.Image("Bubble", o, null, 0, 0, false).gameObject;
		Build.Localized("Text", offer.Bubble.transform);
		offer.puzzle = Pack(o, "puzzle", offer.OnClickItem);
		Build.Image("Tick", offer.puzzle.transform.Find("Image"));
		offer.winter = Pack(o, "winter", offer.OnClickWinterItem);
	}

	static Transform Level(Transform picks, string name, UnityEngine.Events.UnityAction click)
	{
		Transform level = Build.Button(name, picks, click).transform;
		for (int i = 1; i <= 3; i++)
			Build.Image("Heart_" + i, level);
		return level;
	}

	static GameObject Pack(Transform offer, string name, UnityEngine.Events.UnityAction click)
	{
		Button pack = Build.Button(name, offer, click, 0, 0, false);
		Build.Text("Price", Build.Image("Image", pack.transform).transform);
		return pack.gameObject;
	}

	// The top shelf: three boxes, the clock and the mirror.
	[Prefab("Prefabs/PuzzleSelection/Shelf1")]
	static GameObject TopShelf()
	{
		GameObject shelf = Shelf("Shelf1", 3);
		PuzzleShelfActions actions = shelf.Add<PuzzleShelfActions>();
		Build.Button("Clock", shelf.transform, actions.OnClickClock);
		Build.Button("Mirror", shelf.transform, actions.OnClickMirror);
		return shelf;
	}

	// The other shelves: Box3 or Box4 and the decorations are turned on by PuzzleGrid, shelf by shelf.
	[Prefab("Prefabs/PuzzleSelection/Shelf")]
	static GameObject OtherShelf()
	{
		GameObject shelf = Shelf("Shelf", 4);
		Build.Go("hinge", shelf.transform);
		Transform items = Build.Go("StaticItems", shelf.transform).transform, stickers = Build.Go("Stickers", shelf.transform).transform;
		foreach (string item in new[] { "A1", "A2", "B1", "B2", "C1", "C2" })
			Build.Image(item, items, null, 0, 0, false);
		foreach (string sticker in new[] { "One", "Two", "Three" })
			Build.Image(sticker, stickers, null, 0, 0, false);
		return shelf;
	}

	// Boxes/Box1..BoxN, the first two (all three on the top shelf) active; each box a Button with PuzzleBox and its locks.
	static GameObject Shelf(string name, int count)
	{
		GameObject shelf = Build.Go(name);
		Transform boxes = Build.Go("Boxes", shelf.transform).transform;
		for (int i = 1; i <= count; i++)
		{
			Button box = Build.Button("Box" + i, boxes, null, 0, 0, count == 3 || i < 3);
			Build.Image("Thumbnail", box.transform);
			Build.Text("cost", Build.Image("CharmsLock", box.transform).transform);
			Build.Image("CartLock", box.transform);
			Build.Image("Sticker_New", box.transform);
			box.onClick.AddListener(box.gameObject.Add<PuzzleBox>().ShowPopUp);
		}
		return shelf;
	}
}
