// The Hub's bulletin board (BulletinManager, its cards BulletinItem, page dots) and the wall board that opens it.
using UnityEngine;
using UnityEngine.UI;

static class BulletinScene
{
	/// <summary>Canvas/Bulletin (BulletinManager and the HotSpots its Scene cards go through): Panel (BoardPanel, DotPanel),
	/// ComingSoon (Close); and the wall board Content/HubBg_02/HotSpot_BulletinBoard (HubManagement.OnClickBulletinBoard).</summary>
	public static void Add(Transform canvas)
	{
		Transform content = canvas.Find("Hub_Panel/Content");
		Build.Button("HotSpot_BulletinBoard", content.Find("HubBg_02"), content.GetComponent<HubManagement>().OnClickBulletinBoard, 750, 200);
		GameObject go = Build.Go("Bulletin", canvas);
		go.Add<HotSpots>();
		BulletinManager board = go.Add<BulletinManager>("m_ptrCharmButton", canvas.Find("Charms-TopLayer/CharmsText").GetComponent<Button>(),
			"ONSprite", Resources.Load<Sprite>("Bulletin/DotOn"), "OFFSprite", Resources.Load<Sprite>("Bulletin/DotOff"));
		Transform panel = Build.Image("Panel", go.transform, null, 0, 0, false).transform;
		Build.Go("BoardPanel", panel);
		Build.Go("DotPanel", panel, 0, -650);
		Build.Button("Close", Build.Image("ComingSoon", go.transform, null, 0, 0, false).transform, board.CloseComingSoon);
	}

	[Prefab("Prefabs/Bulletins/Board1")]
	static GameObject Board1() => Board("Board1", -500);

	// Board2: the picture on the other side.
	[Prefab("Prefabs/Bulletins/Board2")]
	static GameObject Board2() => Board("Board2", 500);

	static GameObject Board(string name, float pictureX)
	{
		Transform t = Build.Image(name, null).transform;
		BulletinItem item = t.gameObject.Add<BulletinItem>();
		Build.Button("Close", t, null, 800, 550);
		Build.Text("Title", t);
		Build.Text("SubTitle", t);
		Build.Text("Content", t);
		Image picture = Build.Button("Picture", Build.Go("Mask", Build.Go("Frame", t, pictureX).transform).transform, item.OnClickThumbnail).GetComponent<Image>();
		picture.color = new Color(0.5f, 0.5f, 0.5f, 1);
		Build.Text("Text", picture.transform, "Loading");
		return t.gameObject;
	}

	[Prefab("Prefabs/Bulletins/Dot")]
	static GameObject Dot()
	{
		return Build.Button("Dot", null).gameObject;
	}
}
