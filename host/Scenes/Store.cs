// The Store: book and shop-for-doll tabs (TabHandler, AccessWebView), the pack tiles (BookTabHandler, PurchaseItem), the pack
// pop-ups with the art pack's WaterColorIAPFlow; and the parental gate prefab that the Loader's ParentGateController opens.
using UnityEngine;
using UnityEngine.UI;

static class StoreScene
{
	[Scene("Store")]
	static void Make()
	{
		Transform canvas = Build.Canvas();
		canvas.gameObject.Add<LoadingSlideOut>();
		Build.Button("Back", canvas, canvas.gameObject.Add<BacktoHub>().BackToHub, -950, 650);
		Transform panel = Build.Go("Panel", canvas).transform;
		Transform pop = Build.Go("PurchasePopUp", canvas).transform;
		TabHandler tabs = panel.gameObject.Add<TabHandler>("m_ptrPurchasePopUp", pop.gameObject);
		Build.Button("Book", panel, tabs, "OnClickTab", 1);
		Button shop = Build.Button("Shop", panel, tabs, "OnClickTab", 2);
		shop.onClick.AddListener(shop.gameObject.Add<AccessWebView>().OnClickShopForDoll);

		GameObject book = Build.Go("BookTab", panel);
		tabs.m_ptrBookTab = book;
		Transform content = Build.Go("Content", Build.Go("Scroll", book.transform).transform).transform;
		Build.Button("Close", Build.Image("Bg", pop, null, 0, 0, false).transform, tabs.CloseOverlay);
		string[] tiles = { "StoryBook", "Puzzles", "Fashion", "Characters", "MoreCharacter", "WinterPack", "ArtPack" };
		string[] keys = { "storybook", "puzzles", "fashion", "characters", "characters2", "winterpack", "artpack" };
		string[] pops = { "StoryBook", "Puzzles", "Fashions", "Characters", "MoreCharacters", "Winter", "ArtPack" };
		object[] fields = { "m_ptrContent", content.gameObject, "m_ptrBanner", null, "m_ptrPuzzlePack", null, "m_ptrFashionPack", null,
			"m_ptrCharacterPack", null, "m_ptrMoreCharacterPack", null, "m_ptrWinterPack", null, "m_ptrArtPack", null };
		for (int i = 0; i < tiles.Length; i++)
		{
			// A tile: Parent (buy, with Price/Text and the Tick), Title (opens the pack's pop-up), Glow, an Animator for the highlight.
			Transform tile = Build.Image(tiles[i], content).transform;
			Build.Animator(tile.gameObject).enabled = false;
			Button buy = Build.Button("Parent", tile);
			Build.Text("Text", Build.Image("Price", buy.transform).transform);
			Build.Image("Tick", buy.transform, null, 0, 0, false);
			Build.Button("Title", tile, tabs, "OpenStore", keys[i]);
			Build.Image("Glow", tile, null, 0, 0, false);
			fields[2 * i + 3] = tile;
			// The pop-up: Image/Price and Buy (the puzzle pack's through TabHandler.PuzzlePurchase, the art pack's through WaterColorIAPFlow).
			Transform p = Build.Go(pops[i], pop, 0, 0, false).transform;
			Text price = Build.Text("Price", Build.Image("Image", p).transform);
			Button popBuy = Build.Button("Buy", p);
			if (i == 6)
			{
				buy.onClick.AddListener(tabs.PurchaseArtPack);
				Image tick = Build.Image("Tick", p);
				tick.enabled = false;
				popBuy.onClick.AddListener(p.gameObject.Add<WaterColorIAPFlow>("DiscountObject", Build.Image("Discount", p, null, 0, 0, false).gameObject,
					"PriceText", price, "Tick", tick).OnClick);
			}
			else
			{
				PurchaseItem item = tile.gameObject.Add<PurchaseItem>();
				buy.onClick.AddListener(item.OnClickPurchaseItem);
				popBuy.onClick.AddListener(i == 1 ? tabs.PuzzlePurchase : item.OnClickPurchaseItem);
			}
		}
		book.Add<BookTabHandler>(fields);
	}

	// The parental gate: the spelled-out number (MachineText), the typed digits (UserText), Submit, Delete, Close, and the keypad 1-9.
	[Prefab("Prefabs/ParentGate")]
	static GameObject ParentGate()
	{
		Transform t = Build.Image("ParentGate", null).transform;
		Build.Text("MachineText", t);
		Build.Text("UserText", t);
		Build.Button("Submit", t);
		Build.Button("Delete", t);
		Build.Button("Close", t);
		PGButtonController keypad = Build.Go<PGButtonController>("Keypad", t);
		for (int i = 1; i <= 9; i++)
			Build.Button(i.ToString(), keypad.transform, keypad, "OnClickNumber", i.ToString());
		return t.gameObject;
	}
}
