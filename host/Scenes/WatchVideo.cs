// WatchVideo: the category carousel (PanelMain/Category, CategoryHandler) with its header and first set row, the swipe
// tutorial, the back logo (Bar/Logo, its BacktoHub does the leaving) and the charms HUD; the video tile and category prefabs.
using UnityEngine;
using UnityEngine.UI;

static class WatchVideoScene
{
	[Scene("WatchVideo")]
	static void Make()
	{
		Build.Camera();
		Transform canvas = Build.Canvas();
		canvas.gameObject.Add<LoadingSlideOut>();
		Transform main = Build.Go("PanelMain", canvas).transform;
		CategoryHandler category = Build.Go<CategoryHandler>("Category", main);
		Transform content = Build.Go("Content", Build.Go<ScrollRect>("ScrollRect", category.transform).transform).transform;
		Transform header = Build.Go("Header", content).transform;
		Build.Go("Mask", header);
		Build.Go("Mask", Build.Go("CategoryTitle", header).transform);
		Build.Button("Left", header, category.MoveToPrevious);
		Build.Button("Right", header, category.MoveToNext);
		Build.Go("Mask", Build.Go("VideoSet_1", content).transform);
		Build.Go("SwipeTutorial", main, 0, 0, false);
		Build.Button("Logo", Build.Go("Bar", canvas).transform, category.HandleExit).gameObject.Add<BacktoHub>();
		Common.CommonPanel(canvas);
	}

	// A tile: tap plays, Favourite toggles, the lock (shown when locked, over the tile) asks to buy.
	[Prefab("Prefabs/WatchVideos_New/VidoeItem")]
	static GameObject Item()
	{
		Button tile = Build.Button("VidoeItem", null);
		VideoItem item = tile.gameObject.Add<VideoItem>();
		tile.onClick.AddListener(item.OnClick);
		Build.Image("ThumbNail", tile.transform);
		Build.Text("Title", tile.transform);
		Build.Button("Favourite", tile.transform, item.OnClickFav);
		Build.Button("LockImage", tile.transform, item.OnClickPurchase).GetComponent<Image>().enabled = false;
		return tile.gameObject;
	}

	[Prefab("Prefabs/WatchVideos_New/New/VideoHeaderCategory")]
	static GameObject Header() => Build.Go("VideoHeaderCategory");

	[Prefab("Prefabs/WatchVideos_New/New/TitleText")]
	static GameObject Title() => Build.Text("TitleText", null).gameObject;

	[Prefab("Prefabs/WatchVideos_New/New/VideoSetCategory")]
	static GameObject SetCategory() => Build.Go("VideoSetCategory");

	[Prefab("Prefabs/WatchVideos_New/New/VideoSet")]
	static GameObject Set()
	{
		GameObject set = Build.Go("VideoSet");
		Build.Go("Mask", set.transform);
		return set;
	}
}
