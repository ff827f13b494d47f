// Shared test steps: start the game and reach the Hub, open an activity from its Hub hotspot.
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
		Assert.True(Until("Hub", 60), "the Hub was not reached");
		Assert.Empty(Engine.Exceptions);
		return s;
	}

	/// <summary>Taps the Hub hotspot of an activity scene and runs until that scene has started. False when the scene
	/// is not built yet: the game then reached the Loading scene and logged the scene as missing.</summary>
	public static bool Open(string scene)
	{
		GameObject spot = GameObject.Find(Hotspot[scene]);
		Assert.NotNull(spot);
		Engine.Tap(spot);
		return Until(scene, 30);
	}

	/// <summary>Runs until scene has loaded and started (true), or until it is logged as missing (false).</summary>
	public static bool Until(string scene, float seconds)
	{
		string missing = "[Error] Scene '" + scene + "' is not registered (missing)";
		Assert.True(Engine.RunUntil(() =>
		{
			if (Visited.Count == 0 || Visited[Visited.Count - 1] != Application.loadedLevelName)
				Visited.Add(Application.loadedLevelName);
			return Application.loadedLevelName == scene || Log.Contains(missing);
		}, seconds), "neither " + scene + " nor its missing line");
		Engine.Step();
		return Application.loadedLevelName == scene;
	}

	/// <summary>Answers the open parental gate: types its spelled-out number on the keypad (wrong in the first digit when right
	/// is false) and submits.</summary>
	public static void Gate(Session s, bool right = true)
	{
		const string gate = "Canvas/ParentGate(Clone)";
		int[] digits = GameObject.Find(gate + "/MachineText").GetComponent<UnityEngine.UI.Text>().text.Split(new[] { ", ", " & " }, System.StringSplitOptions.None)
			.Select(w => Enumerable.Range(1, 9).First(n => LocalizationManager.Instance.GetText("pg_" + n) == w)).ToArray();
		if (!right)
			digits[0] = digits[0] % 9 + 1;
		foreach (int d in digits)
			s.Do("tap " + gate + "/Keypad/" + d);
		s.Do("tap " + gate + "/Submit");
	}
}
