// The first scene: PermissionHandler asks for the storage permission and goes on to "Swipe", or shows its pop-up.
using UnityEngine;

static class PermissionScene
{
	[Scene("Permission")]
	static void Make()
	{
		Transform canvas = Build.Canvas();
		GameObject popUp = Build.Go("PopUp", canvas, 0, 0, false);
		Build.Text("Text", Build.Image("Cloud", popUp.transform).transform);
		PermissionHandler handler = canvas.gameObject.Add<PermissionHandler>("mPopUp", popUp.transform,
			"NormalFont", Resources.Load<Font>("Fonts/Normal"), "RussianFont", Resources.Load<Font>("Fonts/Barkentina"));
		Build.Button("Ok", popUp.transform, handler.OnPopupOk);
	}
}
