// Make a Scene: the background strip (ScenePanelActions), the sticker tray (ContentButtonAction, StickerScroll), the winter-pack
// offer, the camera and preview (PhotoCapture), the upgrade tips (Epic2, Epic1) and the placed-sticker prefabs.
using UnityEngine;
using UnityEngine.UI;

static class MakeAScene
{
	static readonly string[] Scenes = { "EPIC2", "EPIC1", "RAVEN", "WONDER", "STUDY", "APPLE", "DRAGON", "SUGAR", "FAIREST", "COOKIE" };

	[Scene("MakeAScene")]
	static void Make()
	{
		Build.Camera();
		Transform canvas = Build.Canvas();
		canvas.gameObject.Add<LoadingSlideOut>();
		canvas.gameObject.Add<ScreenCapture>();
		Build.Image("Panel", canvas);	// the locked-scene pop-up goes beside the "Panel"
		Writer(canvas);

		// The winter offer starts before the tray's stickers, which read its pack.
		GameObject offer = Build.Go("PurchasePopUp", canvas);
		GameObject bg = Build.Image("Bg", offer.transform, null, 0, 0, false).gameObject, bundle = Build.Go("IAPBundle", offer.transform, 0, 0, false);
		MakeScenePurchaseDialogue dialogue = offer.Add<MakeScenePurchaseDialogue>("m_ptrPanel", bg, "m_ptrIAPBundle", bundle);
		Build.Text("Price", Build.Image("Image", bundle.transform).transform);
		Build.Button("Buy", bundle.transform, dialogue.OnClickPurchase);
		Build.Button("Close", bundle.transform, dialogue.ClosePopUp);

		Transform panel = Build.Go("PicturePanel", canvas, 0, 150).transform, mask = Build.Go("PictureMask", panel).transform;
		Transform content = Build.Go("Content", mask).transform, user = Build.Go("UserContent", mask).transform;
		ScenePanelActions strip = panel.gameObject.Add<ScenePanelActions>("SceneItem", Resources.Load<GameObject>("Prefabs/MakeScene/SceneItem"),
			"DeleteButton", Resources.Load<GameObject>("Prefabs/MakeScene/Delete"));
		foreach (string scene in Scenes)
		{
			Transform picture = Build.Image(scene, content).transform;
			if (scene == "SUGAR" || scene == "FAIREST" || scene == "COOKIE")
				Build.Button("Lock", picture, strip.OnLockedSceneClick);
		}
		Build.Button("LeftArrow", panel, strip.MoveRight, -900);
		Build.Button("RightArrow", panel, strip.MoveLeft, 900);

		// The tray listens for the sticker tab before StickerScroll's Start announces the first one.
		GameObject tray = Build.Go("ContentScroll", canvas, 0, -650);
		ContentButtonAction stickers = tray.Add<ContentButtonAction>("ContentItem", Resources.Load<GameObject>("Prefabs/MakeScene/ContentItem"));
		Build.Set(stickers, "m_ptrItems", Tray("ItemsPanel", tray.transform, stickers));
		Build.Set(stickers, "m_ptrCharacters", Tray("CharactersPanel", tray.transform, stickers));
		GameObject tabs = Build.Go("StickerScroll", canvas, -950, -650);
		StickerScroll scroll = tabs.Add<StickerScroll>();
		foreach (string s in new[] { "Image_On", "Image_Off", "Character_On", "Character_Off" })
			Build.Set(scroll, s, Resources.Load<Sprite>("SpritesArt/MakeScene/" + s));
		Build.Button("Items", tabs.transform, scroll, "OnClickSticker", "ITEMS");
		Build.Button("Characters", tabs.transform, scroll, "OnClickSticker", "CHARACTERS");

		Common.Back(canvas, 0, 650);
		Common.Charms(canvas);
		GameObject confirm = Build.Go("Confirmation", canvas, 0, 0, false);
		Build.Button("Yes", confirm.transform);
		Build.Button("No", confirm.transform, strip.ClosePopUp);
		Build.Button("Close", Build.Image("Epic2", canvas, null, 0, 0, false).transform, strip, "CloseTutorial", 2);
		Build.Button("Close", Build.Image("Epic1", canvas, null, 0, 0, false).transform, strip, "CloseTutorial", 1);

		Button camera = Build.Button("Camera", canvas, null, 900, -300);
		Transform fade = Build.Image("Fade", canvas, null, 0, 0, false).transform;
		Button black = Build.Button("BlackBg", canvas, null, 0, 0, false), frame = Build.Button("Frame", canvas, null, 0, 0, false);
		PhotoCapture photo = canvas.gameObject.Add<PhotoCapture>("m_ptrUserContent", user, "m_ptrFrame", frame.transform, "m_ptrBlackBg", black.transform,
			"m_ptrPicturePanel", panel, "m_ptrFade", fade, "m_ptrCamera", camera);
		camera.onClick.AddListener(photo.TakePhoto);
		black.onClick.AddListener(photo.ClosePreview);
		frame.onClick.AddListener(photo.ClosePreview);
	}

	// One tray panel: Mask/Content holds the stickers, the bottom arrows page them.
	static Transform Tray(string name, Transform parent, ContentButtonAction stickers)
	{
		Transform t = Build.Go(name, parent).transform;
		Build.Go("Content", Build.Go("Mask", t).transform);
		Build.Button("Arrow-BottomLeft", t, stickers.OnClickLeftArrow, -800);
		Build.Button("Arrow-BottomRight", t, stickers.OnClickRightArrow, 800);
		return t;
	}

	// The catalogue writer's sprites (used when MakeSceneData.JSON is missing): the shipped elements, by name.
	static void Writer(Transform canvas)
	{
		string[] sets = { "Raven", "Wonder", "Study", "Apple", "Sugar", "Fairest", "Cookie", "Dragon", "EpicOne", "EpicTwo" };
		object[] fields = new object[sets.Length * 4];
		for (int i = 0; i < sets.Length; i++)
		{
			fields[4 * i] = "m_psz" + sets[i] + "Images";
			fields[4 * i + 1] = Sprites("ob_", i == 9 ? 6 : 1);
			fields[4 * i + 2] = "m_psz" + sets[i] + "Chars";
			fields[4 * i + 3] = Sprites("char_", i == 9 ? 2 : 1);
		}
		Build.Go("MakeSceneJsonWriter", canvas).Add<MakeSceneJsonWriter>(fields);
	}

	static Sprite[] Sprites(string prefix, int n)
	{
		Sprite[] s = new Sprite[n];
		for (int i = 0; i < n; i++)
		{
			s[i] = Sprite.Create(null, default, default);
			s[i].name = prefix + (i + 1);
		}
		return s;
	}

	// A tray sticker: its button places it; Charms and Store are the buy buttons of priced stickers.
	[Prefab("Prefabs/MakeScene/ContentItem")]
	static GameObject ContentItem()
	{
		Button b = Build.Button("ContentItem", null);
		ElementItem item = b.gameObject.Add<ElementItem>();
		b.onClick.AddListener(item.OnClickElement);
		Build.Text("Text", Build.Button("Charms", b.transform, item.OnClickCharmsBuy).transform);
		Build.Button("Store", b.transform, item.OnClickStoreBuy);
		return b.gameObject;
	}

	// A placed sticker: the generic one carries its own delete button; the EPIC2 characters' prefabs get theirs from the code.
	[Prefab("Prefabs/MakeScene/CHARACTER/EPIC2/char_1")]
	[Prefab("Prefabs/MakeScene/CHARACTER/EPIC2/char_2")]
	static GameObject Placed()
	{
		PlacableObject placed = Build.Go<PlacableObject>("Placed");
		placed.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 400);
		return placed.gameObject;
	}

	[Prefab("Prefabs/MakeScene/SceneItem")]
	static GameObject SceneItem()
	{
		GameObject go = Placed();
		Build.Button("Delete", go.transform, go.GetComponent<PlacableObject>().OnClickDelete, 100, 150);
		return go;
	}

	[Prefab("Prefabs/MakeScene/Delete")]
	static GameObject Delete()
	{
		return Build.Button("Delete", null).gameObject;
	}
}
