using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HubTests
{
	static Text Label(string path) => GameObject.Find(path).GetComponent<Text>();
	static void Tap(string path)
	{
		GameObject go = GameObject.Find(path);
		Assert.True(go != null, path);
		Engine.Tap(go);
		Engine.Step();
	}

	// Each hotspot turns the page and goes to its activity through the Loading scene (Spring is loaded directly, as the code says).
	// An activity whose scene is not built yet is reached by name: the Loading scene logs it as missing.
	[Fact]
	public void EveryHotspotOpensItsActivity()
	{
		foreach (string scene in new[] { "PuzzleSelection", "CharacterBios", "HiddenObjectGame", "WatchVideo", "DressUp", "WaterColor", "MakeAScene", "Spring", "Poll", "Store" })
		{
			AppContext.SetData("scene", scene);
			Play.Run(() =>
			{
				string scene = (string)AppContext.GetData("scene");
				Steps.ToHub();
				bool built = Steps.Open(scene);
				string[] route = (scene == "Spring" ? new string[0] : new[] { "Loading" }).Concat(built ? new[] { scene } : new string[0]).ToArray();
				Assert.Equal(route, Steps.Visited.Skip(3));
			});
		}
	}

	// From an activity, Back asks through the exit pop-up; "No" stays, "Yes" turns the page back to the Hub, which keeps its scroll.
	[Fact]
	public void BackFromAnActivityReturnsToTheHubWhereItWas() => Play.Run(() =>
	{
		Steps.ToHub();
		// The simplest activity scene: the common frame alone (charms HUD and Back button).
		Engine.RegisterScene("HiddenObjectGame", () => Common.Activity());
		Engine.Drag(GameObject.Find("Hub_Panel"), new Vector2(-1500, 0));
		Assert.True(Steps.Open("HiddenObjectGame"));
		Engine.Run(2);
		Tap("Canvas/CommonPanel/Back");
		Tap("Canvas/ExitPopUp(Clone)/No");
		Engine.Step();
		Assert.Null(GameObject.Find("ExitPopUp(Clone)"));
		Tap("Canvas/CommonPanel/Back");
		Tap("Canvas/ExitPopUp(Clone)/Yes");
		Assert.True(Steps.Until("Hub", 10));
		Assert.Equal(new[] { "HiddenObjectGame", "Loading", "Hub" }, Steps.Visited.TakeLast(3));
		Assert.Equal(-1500, GameObject.Find("Hub_Panel/Content").transform.localPosition.x);
		Assert.Empty(Engine.Exceptions);
	});
}
