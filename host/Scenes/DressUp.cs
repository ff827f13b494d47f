// The dress-up: the doll choice (MirrorPanel: DollManager and the dolls), the dressing room (DressUpPanel: Avatar, the shelves of
// HorizontalScroll, the photo booth PhotoShoot), the pack offer (PurchasePopUp), the photo's reset pop-up and the swipe hint (GhostHand).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class DressUpScene
{
	static readonly string[] DollNames = { "APPLE", "RAVEN", "BRIAR", "CEDAR", "MADDIE", "CERSIE", "CUPID", "BLONDIE" };

	[Scene("DressUp")]
	static void Make()
	{
		Build.Camera();
		Build.Go("Canvas2");
		Transform canvas = Build.Canvas();
		canvas.gameObject.Add<LoadingSlideOut>();
		MirrorButtonAction mirror = canvas.gameObject.AddComponent<MirrorButtonAction>();

		// The doll choice: APPLE and RAVEN walk to the centre (child 0, their animator), the others only have a Lock (the store).
		Transform mirrorPanel = Build.Go("MirrorPanel", canvas).transform;
		Transform dolls = Build.Go("Characters", mirrorPanel).transform;
		DollManager manager = dolls.gameObject.Add<DollManager>();
		for (int i = 0; i < DollNames.Length; i++)
		{
			Button doll = Build.Button(DollNames[i], dolls, null, i < 2 ? 460 + 380 * i : -900 + 150 * i, -210);
			doll.onClick.AddListener(doll.gameObject.Add<DollItem>("EDoll", Enum.Parse<Dolls>(DollNames[i])).OnClickDoll);
			if (i < 2)
			{
				Build.Animator(Build.Go("Spine", doll.transform));
				Build.Image("Image", doll.transform);
			}
			Build.Button("Lock", doll.transform, doll.GetComponent<DollItem>(), "OpenStore", i < 5 ? "character" : "character2");
		}
		Build.Animator(Build.Go("Ripple", mirrorPanel));
		Build.Go("Disappear", mirrorPanel, 0, 0, false);
		Common.Back(mirrorPanel, -950, 650);
		Common.Charms(mirrorPanel);

		// The dressing room.
		Transform room = Build.Go("DressUpPanel", canvas).transform;
		Avatar(room);
		Transform shelves = Build.Go("HorizontalScroll", room).transform;
		HorizontalScroll scroll = shelves.gameObject.Add<HorizontalScroll>();
		Transform[] shelf = new[] { "One", "Two", "Three", "Four", "Five", "Six", "Seven-Dummy" }.Select(n => Build.Go(n, shelves).transform).ToArray();
		Build.Set(mirror, "m_ptrDressMed_Leggin", Shelf(shelf[0], ("Dresses-New/Shelf", 0, new[] { 1, 2, 3 }), ("Leggins", 1, new[] { 7 })));
		Build.Set(mirror, "m_ptrDressLong_DressShort", Shelf(shelf[1], ("Dresses-Long/Shelf", 0, new[] { 15 }), ("Dresses-Short/Shelf", 0, new int[0])));
		Build.Set(mirror, "m_ptrTops_Skirts", Shelf(shelf[2], ("Tops/Shelf", 0, new[] { 4, 5 }), ("Skirts/Shelf", 1, new[] { 6 })));
		Build.Set(mirror, "m_ptrHair_Hats", Shelf(shelf[3], ("Hair", 0, new[] { 11, 12, 14 }), ("Hats", 2, new[] { 8 })));
		Build.Set(mirror, "m_ptrJewel_Capes", Shelf(shelf[4], ("Jewelry", 3, new[] { 9 }), ("Capes", 0, new[] { 13, 218 })));
		Transform shoes = Shelf(shelf[5], ("Bags", 0, new[] { 10, 219 }), ("Shoes", 0, new int[0]));
		foreach (var (cushion, id) in new[] { ("Cushion1", 71), ("Cushion2", 156), ("Cushion0", 158) })
			Item(Build.Go(cushion, shoes.Find("Shoes")).transform, id.ToString(), true);
		Build.Set(mirror, "m_ptrShoe_Bag", shoes);

		// The shelf buttons 1..7 (HorizontalScroll.OnClickCategory), the left three and the right four, and the toggle that lowers them.
		Transform selection = Build.Go("ButtonSelection", room).transform;
		Transform left = Build.Go("LeftScroll", selection).transform, right = Build.Go("RightScroll", selection).transform;
		for (int n = 1; n <= 7; n++)
		{
			Transform b = Build.Button(n.ToString(), n <= 3 ? left : right, scroll, "OnClickCategory", n).transform;
			foreach (string part in new[] { "Glow", "On", "Off" })
				Build.Image(part, b);
		}
		Build.Button("RightButton", selection, scroll.OnClickShowSelection);
		Build.Button("LeftButton", selection, scroll.OnClickShowSelection);
		Build.Set(scroll, "RightSelectionScroll", right);
		Build.Set(scroll, "LeftSelectionScroll", left);

		PhotoShoot photo = Booth(room);
		Common.Back(room, -950, 650);
		Common.Charms(room);
		Build.Go("Fade", room, 0, 0, false);
		Image frame = Build.Image("Frame", room);
		frame.enabled = false;
		frame.gameObject.AddComponent<Button>().onClick.AddListener(photo.DisablePreview);
		Build.Image("FrameLogo", room).enabled = false;
		foreach (string n in new[] { "Mirror", "Stage", "Curtain" })
			Build.Image(n, room);

		ResetPopUp(canvas, photo);
		PurchasePopUp(canvas);
		// The swipe hint: its hand's animation ends call GhostHand (horizontal on "Mirror", vertical on "Photo").
		GameObject hint = Build.Go("SwipeTutorial", canvas, 0, 0, false);
		hint.Add<GhostHand>("ScrollObject", scroll, "PhotoObject", photo);
		Build.Animator(hint, ("Mirror", 1.5f, "SideSwipeEnd"), ("Photo", 1.5f, "VerticalSwipeEnd"));
		Build.Image("Horizontal", hint.transform);
		Build.Image("Vertical", hint.transform);

		Build.Set(mirror, "m_ptrMirrorPanel", mirrorPanel.gameObject);
		Build.Set(mirror, "m_ptrDressupPanel", room.gameObject);
	}

	// Avatar's layers (back to front) and the sprites PlaceItem and the defaults look up by name: two-layer items <name>_b/_f,
	// single-layer <name>; capes, shoes and hats in MultipleImageItems (shoes and hats <name>_0).
	static void Avatar(Transform room)
	{
		Transform t = Build.Go("Avatar", room).transform;
		foreach (string n in new[] { "Doll", "Hair_Back", "Cape_Back", "Dress_Back", "Top_Back", "Leggin", "Shoe", "Top_Front", "Skirt", "Dress_Front", "Neck", "Bag", "Cape_Front", "Hair_Front", "Hat" })
			Build.Image(n, t).enabled = n == "Doll";
		string[] two = { "dress1", "dress2", "dress5", "dress6", "dress7", "dress8", "dress14", "dress15", "dress16", "dress17", "top1", "top2",
			"hair1", "hair3", "hair9", "hair13", "hair14", "hair18", "hair33", "hair35", "hair36" };
		t.gameObject.Add<Avatar>("DressUpItems", Sprites(two.SelectMany(n => new[] { n + "_b", n + "_f" }).Concat(new[] { "skirt1", "leggin1", "neck1", "bag1", "bag2" })),
			"MultipleImageItems", Sprites(new[] { "cape1_b", "cape1_f", "cape2_b", "cape2_f", "shoe1_0", "shoe2_0", "shoe3_0", "hat1_0" }));
	}

	static List<Sprite> Sprites(IEnumerable<string> names) => names.Select(Resources.Load<Sprite>).ToList();

	// A shelf with its parts: each part path/Scroll/Content (ItemArrangement) holds a row of slots named by item id. Kind: 0 the slot
	// is the item (button), 1 the item is the slot's "Image" (button: skirts, leggins), 2 the slot is the button and its "Image"
	// the item (hats), 3 the slot is the button and its child named by id the item (jewels).
	static Transform Shelf(Transform shelf, params (string path, int kind, int[] ids)[] parts)
	{
		foreach (var (path, kind, ids) in parts)
		{
			Transform t = shelf;
			foreach (string n in (path + "/Scroll/Content").Split('/'))
				t = Build.Go(n, t).transform;
			t.gameObject.Add<ItemArrangement>();
			Transform row = Build.Go("Row", t).transform;
			foreach (int id in ids)
			{
				if (kind == 0)
					Item(row, id.ToString(), true);
				else
					Item(kind == 1 ? Build.Go(id.ToString(), row).transform : Build.Button(id.ToString(), row).transform, kind == 3 ? id.ToString() : "Image", kind == 1);
			}
		}
		return shelf;
	}

	// A shelf item: DressUpItem, its charm price tag (Charms/Text), store tag and new sticker.
	static void Item(Transform parent, string name, bool button)
	{
		Image item = Build.Image(name, parent);
		if (button)
			item.gameObject.AddComponent<Button>();
		item.gameObject.Add<DressUpItem>();
		Build.Text("Text", Build.Image("Charms", item.transform).transform);
		Build.Image("Store", item.transform);
		Build.Image("NewSticker", item.transform);
	}

	// The photo booth: the curtains scrolled by vertical swipes, the camera (its animator beckons until the first visit), the screenshot.
	static PhotoShoot Booth(Transform room)
	{
		GameObject go = Build.Go("PhotoShoot", room);
		PhotoShoot photo = go.Add<PhotoShoot>("m_ptrDressUpPanel", room);
		go.Add<ScreenCapture>();
		Transform curtains = Build.Go("CurtainScroll", Build.Go("Curtains", go.transform).transform).transform;
		for (int i = 1; i <= 3; i++)
			Build.Image("Curtain" + i, curtains);
		Build.Image("BlackBg", go.transform).enabled = false;
		Button camera = Build.Button("Camera", go.transform, photo.OnClickCamera);
		Build.Animator(camera.gameObject);
		Build.Image("Glow", camera.transform, null, 0, 0, false);
		Build.Go("GameObject", go.transform);
		return photo;
	}

	// After a photo: carry on, go back to school, or pick a doll (locked ones ask to go to the Store).
	static void ResetPopUp(Transform canvas, PhotoShoot photo)
	{
		Transform bg = Build.Image("Bg", Build.Go("ResetPopUp", canvas, 0, 0, false).transform).transform;
		Transform list = Build.Go("LockedCharacters", bg).transform;
		foreach (string doll in DollNames)
			Build.Image("Lock", Build.Button(doll, list, photo, "OnClickCharacter", doll).transform);
		Build.Button("Continue", bg, photo.OnClickContinue);
		Build.Button("B2S", bg, photo.OnClickB2S);
		Build.Button("ChangeCharacter", bg, photo.OnClickCharacterSelection);
	}

	// The pack offer: one panel per pack (price, buy) and Close, all hidden until EVENT_PURCHASE_OVERLAY names a pack.
	static void PurchasePopUp(Transform canvas)
	{
		DressUpPurchaseDialogue dialogue = Build.Go<DressUpPurchaseDialogue>("PurchasePopUp", canvas);
		foreach (var (pack, buy) in new (string, UnityEngine.Events.UnityAction)[] { ("Characters", dialogue.OnClickCharacterPack),
			("Characters2", dialogue.OnClickCharacterPack2), ("Fashions", dialogue.OnClickFashionPack), ("Winter", dialogue.OnClickWinterPack) })
		{
			Transform panel = Build.Go(pack, dialogue.transform, 0, 0, false).transform;
			Build.Text("Price", Build.Image("Image", panel).transform);
			Build.Button("Buy", panel, buy);
		}
		Build.Button("Close", dialogue.transform, dialogue.CloseOverlay, 0, 0, false);
	}
}
