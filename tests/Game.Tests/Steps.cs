// Shared test steps: start the game and reach the Hub, open an activity from its Hub hotspot; tap, back key, tips, the parental gate.
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public static class Steps
{
	/// <summary>Every log line since ToHub began.</summary>
	public static readonly List<string> Log = new List<string>();

	/// <summary>The scenes loaded while ToHub, Open or Until ran the frames, in order.</summary>
	public static readonly List<string> Visited = new List<string>();

	/// <summary>The Hub hotspot (object name) that opens each activity scene.</summary>
	public static readonly Dictionary<string, string> Hotspot = new Dictionary<string, string>
	{
		["PuzzleSelection"] = "HotSpot_Lockers-Puzzle", ["CharacterBios"] = "HotSpot_Shelf-WhosWho_Winter", ["HiddenObjectGame"] = "HotSpot_HiddenObject",
		["WatchVideo"] = "HotSpot_Videos", ["DressUp"] = "HotSpot_Mirror-Mirror", ["WaterColor"] = "DoorandsmokeVer3",
		["MakeAScene"] = "HotSpot_Tree_MakeScene", ["Spring"] = "HotSpot_Spring", ["Poll"] = "Poll", ["Store"] = "Shop",
	};

	/// <summary>Starts the game from its first scene and runs until the Hub has started, with no exception on the way.</summary>
	public static Session ToHub()
	{
		Engine.Log += Log.Add;
		Session s = Session.Start();
		Until("Hub", 60);
		Assert.Empty(Engine.Exceptions);
		return s;
	}

	/// <summary>Taps the Hub hotspot of an activity scene and runs until that scene has started.</summary>
	public static void Open(string scene)
	{
		Tap(Hotspot[scene]);
		Until(scene, 30);
	}

	/// <summary>Runs until scene has loaded, then plays its first frame (Start).</summary>
	public static void Until(string scene, float seconds)
	{
		Assert.True(Engine.RunUntil(() =>
		{
			if (Visited.Count == 0 || Visited[Visited.Count - 1] != Application.loadedLevelName)
				Visited.Add(Application.loadedLevelName);
			return Application.loadedLevelName == scene;
		}, seconds), scene + " was not reached");
		Engine.Step();
	}

	/// <summary>Whether an active object is at path.</summary>
	public static bool Active(string path) => GameObject.Find(path) != null;

	/// <summary>The text of the Text at path.</summary>
	public static string Label(string path) => GameObject.Find(path).GetComponent<UnityEngine.UI.Text>().text;

	/// <summary>Taps the active object at path and plays a frame, then seconds more of game time.</summary>
	public static void Tap(string path, float seconds = 0)
	{
		Assert.True(Active(path), path);
		Tap(GameObject.Find(path), seconds);
	}

	public static void Tap(GameObject go, float seconds = 0)
	{
		Assert.NotNull(go);
		Engine.Tap(go);
		Engine.Step();
		if (seconds > 0)
			Engine.Run(seconds);
	}

	/// <summary>The back key (Escape) down for a frame, then seconds more of game time (one frame at least).</summary>
	public static void Key(float seconds = 0)
	{
		InputState.KeyDown(KeyCode.Escape);
		Engine.Step();
		Engine.Run(seconds);
	}

	/// <summary>A finger pressed at (x0, y0) for a frame and lifted at (x1, y1), then seconds of game time.</summary>
	public static void Swipe(float x0, float y0, float x1, float y1, float seconds = 1)
	{
		InputState.MouseDown(new Vector3(x0, y0, 0));
		Engine.Step();
		InputState.MouseUp(new Vector3(x1, y1, 0));
		Engine.Run(seconds);
	}

	/// <summary>Lets the Hub's page turn end (the logo waits for it), then closes the first visit's welcome (h_05) and the
	/// videos hint (h_01) the camera looks at. The bulletin board, which the welcome's close opens 0.2 s later, stays open
	/// when board is true, else the back key shuts it.</summary>
	public static void Welcome(bool board = false)
	{
		Engine.Run(2);
		Tap("Canvas/PopUp(Clone)/Welcome/WelcomeClose");
		Tap("Canvas/PopUp(Clone)/Close");
		Assert.False(Active("PopUp(Clone)"));
		Engine.Run(0.3f);
		if (board)
			return;
		Key();
		Assert.False(Active("Canvas/Bulletin/Panel"));
	}

	/// <summary>Idles for that long, then closes the tips that show one after another.</summary>
	public static void CloseTips(float idle)
	{
		Engine.Run(idle);
		while (Active("Canvas/PopUp(Clone)/Close"))
			Tap("Canvas/PopUp(Clone)/Close");
	}

	/// <summary>Answers the open parental gate: types its spelled-out number on the keypad (wrong in the first digit when right
	/// is false) and submits.</summary>
	public static void Gate(bool right = true)
	{
		const string gate = "Canvas/ParentGate(Clone)";
		int[] digits = Label(gate + "/MachineText").Split(new[] { ", ", " & " }, System.StringSplitOptions.None)
			.Select(w => Enumerable.Range(1, 9).First(n => LocalizationManager.Instance.GetText("pg_" + n) == w)).ToArray();
		if (!right)
			digits[0] = digits[0] % 9 + 1;
		foreach (int d in digits)
			Tap(gate + "/Keypad/" + d);
		Tap(gate + "/Submit");
	}
}
