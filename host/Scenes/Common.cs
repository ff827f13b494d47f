// The prefabs every scene loads (pop-ups, page turns, charms and exit prompts, tutorial dialogue) and the parts every activity scene has.
using UnityEngine;
using UnityEngine.UI;

public static class Common
{
	[Prefab("Prefabs/GeneralPopUp")]
	static GameObject GeneralPopUp()
	{
		GeneralPopup popup = Build.Go<GeneralPopup>("GeneralPopUp");
		Transform t = popup.transform;
		Build.Text("Text", Build.Image("Cloud", t).transform);
		Build.Button("Yes", t, popup.OnClickYes);
		Build.Button("No", t, popup.OnClickNo);
		Build.Button("Ok", t);
		return t.gameObject;
	}

	[Prefab("Prefabs/Confirmation")]
	static GameObject Confirmation()
	{
		GameObject go = Build.Go("Confirmation");
		Build.Button("btnOkay", go.transform);
		return go;
	}

	// The page turn that opens a scene: LoadingSlideOut plays it forward; its end lets the Hub take taps again.
	[Prefab("Prefabs/PageTurn")]
	static GameObject PageTurn()
	{
		return Page("PageTurn", ("ForwardAnimation", 0.1f, "SetChartBoost"), ("ForwardAnimation", 1.5f, "SwipeEnableItems"));
	}

	// The page turn that leaves a scene: played in reverse, its end loads the chosen activity (HotSpots.ActivityType).
	[Prefab("Prefabs/PageTurn Reverse")]
	static GameObject PageTurnReverse()
	{
		return Page("PageTurn Reverse", ("ReverseAnimation", 1.5f, "LoadActivity"));
	}

	static GameObject Page(string name, params (string, float, string)[] events)
	{
		GameObject go = Build.Go(name);
		go.Add<PageLoad>();
		go.Add<LoadingPanelAnimation>();
		Build.Animator(go, events);
		Build.Go<SkinnedMeshRenderer>("Page", go.transform);
		return go;
	}

	[Prefab("Prefabs/PageOverlay")]
	static GameObject PageOverlay()
	{
		return Build.Image("PageOverlay", null).gameObject;
	}

	[Prefab("Prefabs/ShowCharmPopUp")]
	static GameObject ShowCharmPopUp()
	{
		GameObject go = Build.Image("ShowCharmPopUp", null).gameObject;
		Build.Button("Close", go.transform);
		return go;
	}

	[Prefab("Prefabs/ExitPopUp")]
	static GameObject ExitPopUp()
	{
		GameObject go = Build.Image("ExitPopUp", null).gameObject;
		Build.Button("Yes", go.transform);
		Build.Button("No", go.transform);
		return go;
	}

	// DialogueController's tutorial box (header, localized body, character picture, Close) and welcome panel.
	[Prefab("Prefabs/PopUp")]
	static GameObject PopUp()
	{
		Transform t = Build.Go("PopUp").transform;
		Build.Image("Bg", t);
		Build.Text("text_Header", t);
		Build.Localized("text_Body", t);
		Build.Image("DpCharacter", t);
		Build.Button("btn_Yes", t);
		Build.Button("btn_No", t);
		Build.Button("Close", t);
		Transform welcome = Build.Image("Welcome", t, null, 0, 0, false).transform;
		Build.Localized("WelcomeText", welcome);
		Build.Button("WelcomeClose", welcome);
		return t.gameObject;
	}

	[Prefab("ParticleEffects/CharmAdd")]
	static GameObject CharmAdd()
	{
		return Build.Go<ParticleSystem>("CharmAdd").gameObject;
	}

	/// <summary>The charms HUD under parent: Charms-TopLayer (Image, Animator) / CharmsText (Text, CharmsUpdater, Button opening the charms pop-up).</summary>
	public static GameObject Charms(Transform parent)
	{
		Image top = Build.Image("Charms-TopLayer", parent, null, -850, 650);
		Animator overlay = Build.Animator(top.gameObject);
		Text text = Build.Text("CharmsText", top.transform);
		CharmsUpdater charms = text.gameObject.Add<CharmsUpdater>("CharmsOverlayAnimator", overlay);
		text.gameObject.AddComponent<Button>().onClick.AddListener(charms.ShowCharmPopUp);
		return top.gameObject;
	}

	/// <summary>The scene's back button: its own BacktoHub asks through the exit pop-up, whose "Yes" turns the page back to the Hub.</summary>
	public static void Back(Transform parent, float x = 0, float y = 0)
	{
		Button back = Build.Button("Logo", parent, null, x, y);
		back.onClick.AddListener(back.gameObject.Add<BacktoHub>().BackToHub);
	}

	/// <summary>canvas/CommonPanel with the charms HUD (CommonPanel/Charms-TopLayer/CharmsText).</summary>
	public static void CommonPanel(Transform canvas) => Charms(Build.Go("CommonPanel", canvas).transform);
}
