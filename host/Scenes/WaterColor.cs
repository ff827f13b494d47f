// The Art Club: the drawing pad (WaterColorPanel: the drawing, the tool roll and kit with their animation events, the colour
// box, the glitter), the drawing board (Canvas' WaterColorDrawingSelection and its Animator, whose "Up" trigger moves the board
// down from the pad and back up), its bars, and the art-pack panel (WaterColorIAPFlow).
using UnityEngine;
using UnityEngine.UI;

public static class WaterColorScene
{
	/// <summary>The board's drawings: section, name, lock ("new" badge on the three CheckNewSticker knows).</summary>
	public static readonly (int section, string name, WaterColorIAPItem.ELockType lockType)[] Drawings = {
		(1, "Apple1", WaterColorIAPItem.ELockType.LOCK_FREE), (1, "Apple_dragon_1", WaterColorIAPItem.ELockType.LOCK_FREE),
		(1, "Apple_dragon_2", WaterColorIAPItem.ELockType.LOCK_FREE), (1, "Dragon_1", WaterColorIAPItem.ELockType.LOCK_FREE),
		(2, "Raven1", WaterColorIAPItem.ELockType.LOCK_IAP) };

	[Scene("WaterColor")]
	static void Make()
	{
		Build.Camera();
		Transform canvas = Build.Canvas();
		canvas.gameObject.Add<LoadingSlideOut>();
		WaterColorDrawingSelection sel = canvas.gameObject.AddComponent<WaterColorDrawingSelection>();
		Animator board = Build.Animator(canvas.gameObject, ("BoardDown", 0, "AnimCallback_BordDownStart"), ("BoardDown", 1, "OnDrawingBoardDown"),
			("BoardUp", 0, "AnimCallback_BordUpStart"), ("BoardUp", 0, "OnDrawingBoardUp"), ("BoardUp", 1, "SetBar"));
		board.AddEvent(">Up", 0, null, "BoardDown");
		board.AddEvent("BoardUp>Up", 0, null, "BoardDown");
		board.AddEvent("BoardDown>Up", 0, null, "BoardUp");

		Transform pad = Build.Go("WaterColorPanel", canvas).transform;
		WaterColorManager wcm = pad.gameObject.AddComponent<WaterColorManager>();
		Image drawing = Build.Image("Drawing", pad);
		drawing.rectTransform.sizeDelta = new Vector2(1024, 1024);
		DummyParticleTest glitter = Build.Go<DummyParticleTest>("GlitterParticle", pad);
		Build.Go<ParticleSystem>("GlitterEffect5", Build.Go<ParticleSystem>("GlitterEffect", glitter.transform).transform).gameObject.AddComponent<Renderer>();

		// The tool roll (its "NewRollOut" state rolls the tools out and brings the kit up) and the kit with a panel per tool.
		GameObject roll = Build.Go("Roll", pad, -900);
		WaterColorAnimations rollAnims = roll.Add<WaterColorAnimations>();
		Build.Animator(roll, ("NewRollOut", 0, "AnimCallback_StartRollUp"), ("NewRollOut", 0.3f, "AnimCallback_StartKitRollUp"),
			("NewRollOut", 0.6f, "AnimCallback_RollUpDone"), ("t_RollBack", 0.5f, "AnimCallback_RollBackDone")).AddEvent("t_RollBack", 0, null, "RollBack");
		Transform tools = Build.Go("Tools", roll.transform).transform;
		string[] names = { "Pad", "Glitter", "Stamp", "Sticker" };
		GameObject[] buttons = new GameObject[4], panels = new GameObject[4];
		ScrollRect[] lists = new ScrollRect[4];
		GameObject kit = Build.Go("Kit", pad, 600);
		kit.Add<WaterColorAnimations>();
		Build.Animator(kit, ("t_KitUp", 0.5f, "AnimCallback_KitUpDone"), ("t_KitDown", 0.3f, "AnimCallback_StartRollDown"), ("t_KitDown", 0.5f, "AnimCallback_KitDownDone"));
		for (int i = 0; i < 4; i++)
		{
			int tool = i;
			buttons[i] = Build.Button(names[i], tools, () => wcm.OnClickTool(tool)).gameObject;
			panels[i] = Build.Go(names[i] + "Panel", kit.transform, 0, 0, false);
			lists[i] = Build.Go<ScrollRect>("Scroll", panels[i].transform);
		}
		Build.Button("ReturnButton", roll.transform, rollAnims.OnClick_ReturnButton, 0, 0, false);

		// The colour box: a swatch per colour in GameObject/Scroll, and its arrow.
		Transform box = Build.Go("ColorBox", pad, 900).transform;
		ScrollRect boxScroll = Build.Go<ScrollRect>("Scroll", Build.Go("GameObject", box).transform);
		boxScroll.verticalNormalizedPosition = 1;
		Color[] colors = { Color.red, new Color(0, 0, 1, 1), new Color(1, 1, 0, 1) };
		string[] colorNames = { "Red", "Blue", "Yellow" };
		for (int i = 0; i < colors.Length; i++)
		{
			Image swatch = Build.Image(colorNames[i], boxScroll.transform);
			swatch.color = colors[i];
			swatch.gameObject.AddComponent<Button>().onClick.AddListener(() => wcm.OnClickColor(swatch));
		}
		Button boxArrow = Build.Button("Arrow", box);
		boxArrow.onClick.AddListener(boxArrow.gameObject.Add<WaterColorBoxArrow>("ScrollSpeed", 2f).OnClickArrow);
		Build.Set(wcm, "M_ptrPad", buttons[0]);
		Build.Set(wcm, "M_ptrGlitter", buttons[1]);
		Build.Set(wcm, "M_ptrStamp", buttons[2]);
		Build.Set(wcm, "M_ptrSticker", buttons[3]);
		Build.Set(wcm, "M_ptrRollAnimator", roll.GetComponent<Animator>());
		Build.Set(wcm, "M_ptrKitAnimator", kit.GetComponent<Animator>());
		Build.Set(wcm, "ToolBoxOpen", Resources.Load<AudioClip>("Sound/SFX/ToolBox Open"));
		Build.Set(wcm, "ToolBoxClose", Resources.Load<AudioClip>("Sound/SFX/ToolBox Close"));
		Build.Set(wcm, "Panels", panels);
		Build.Set(wcm, "ScrollRects", lists);
		Build.Set(wcm, "GUI", new[] { tools.gameObject, box.gameObject });
		Build.Set(wcm, "Drawing", drawing);
		Build.Set(wcm, "Glitter", glitter);
		Build.Set(wcm, "M_Color", Color.red);

		// The drawing board: each drawing chooses "section.name"; its Lock (WaterColorIAPItem) and the "new" badges.
		ScrollRect list = Build.Go<ScrollRect>("Scroll", Build.Go("NewDrawingSelection", canvas).transform);
		list.verticalNormalizedPosition = 1;
		Transform content = Build.Go("Content", list.transform).transform;
		foreach (var d in Drawings)
		{
			Transform grid = content.Find("Section_" + d.section + "/Grid") ?? Build.Go("Grid", Build.Go("Section_" + d.section, content).transform).transform;
			Button b = Build.Button(d.name, grid, sel, "OnDrawingChoose", d.section + "." + d.name);
			Build.Image("Lock", b.transform).gameObject.Add<WaterColorIAPItem>("eType", d.lockType);
			if (d.name.ToLower().Contains("dragon"))
				Build.Image("Sticker_New", b.transform);
		}

		// The board's bar (shown while the board is down: the logo leaves for the Hub, the arrow scrolls the drawings) and the
		// pad's bar (the notepad brings the board down).
		GameObject bar = Build.Go("Bar", canvas, 0, 650, false);
		Common.Back(bar.transform, -900);
		Button arrow = Build.Button("Arrow", bar.transform, null, 900, 0, false);
		arrow.onClick.AddListener(arrow.gameObject.Add<WaterColorArrow>("ScrollSpeed", 2f).OnClickArrow);
		GameObject mainBar = Build.Go("MainBar", canvas, 0, 650);
		Build.Button("Notepad", mainBar.transform, sel.OnBackToDrawingBoard, -900);

		// The art-pack panel, opened by the ArtPack button (which marks a dialogue and hides the pad's tools).
		Transform panal = Build.Go("Panel", canvas).transform;
		GameObject purchase = Build.Image("PurchasePanel", panal, null, 0, 0, false).gameObject;
		Image tick = Build.Image("Tick", purchase.transform);
		tick.enabled = false;
		WaterColorIAPFlow flow = purchase.Add<WaterColorIAPFlow>("DiscountObject", Build.Image("Discount", purchase.transform).gameObject,
			"PriceText", Build.Text("Price", purchase.transform), "Tick", tick);
		Build.Button("PurchaseDP", purchase.transform, flow.OnClick);
		Build.Button("Close", purchase.transform, flow.Close);
		Button artPack = Build.Button("ArtPack", panal, null, 900, -650);
		artPack.onClick.AddPersistentListener(purchase, "SetActive", true);
		artPack.onClick.AddPersistentListener(sel, "set_DialogueInDisplay", true);
		artPack.onClick.AddPersistentListener(wcm, "ShowGUI", false);
		Build.Set(sel, "WaterColorPanel", pad.gameObject);
		Build.Set(sel, "CanvasPanal", panal.gameObject);
		Build.Set(sel, "BarObject", bar);
		Build.Set(sel, "MainBarObject", mainBar);
		Common.CommonPanel(canvas);
	}
}
