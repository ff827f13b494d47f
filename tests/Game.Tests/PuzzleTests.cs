// Puzzle tests: choosing a puzzle and its difficulty, charm unlocks, solving, hints and pause, tips, Hard and the pack offer.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Steps;

public class PuzzleTests
{
	const string Picker = "Canvas/Panel/OptionPanelNew/Panel/", Popup = "Canvas/GeneralPopUp(Clone)/", Offer = "Canvas/PurchaseDialogue/";
	static Session session;

	static int Charms => GameEconomyManager.Instance.Charms;

	// Hub -> puzzle hotspot -> PuzzleSelection, its first tips closed.
	static void ToSelection()
	{
		session = Steps.ToHub();
		Steps.Open("PuzzleSelection");
		CloseTips(1);
	}

	// The active boxes, shelf by shelf, and the puzzle each shows (by its thumbnail).
	static IEnumerable<string> Boxes()
	{
		foreach (Transform shelf in GameObject.Find("Canvas/Panel/Scroll/Content/Locker").transform)
			foreach (Transform box in shelf.Find("Boxes"))
				if (box.gameObject.activeSelf)
					yield return "Canvas/Panel/Scroll/Content/Locker/" + shelf.name + "/Boxes/" + box.name;
	}
	static int Id(string box) => int.Parse(GameObject.Find(box + "/Thumbnail").GetComponent<Image>().sprite.name.Split("puzzle").Last());
	static string Box(int id) => Boxes().First(b => Id(b) == id);

	// The puzzle as saved in the pack files.
	static PuzzleData Saved(int id)
	{
		PuzzlePackList packs = new PuzzlePackList();
		packs.LoadFromFile(Application.persistentDataPath + "/PuzzlePacks.JSON");
		return packs.m_pszPuzzlePacks.SelectMany(p => p.Puzzles).Single(p => p.PuzzleID == id);
	}

	// Chooses a puzzle and a difficulty, runs until the Puzzle scene has started and closes its tips.
	static void Start(int id, string level)
	{
		Tap(Box(id));
		Tap(Picker + level);
		Steps.Until("Puzzle", 30);
		CloseTips(1);
	}

	static Transform Piece(string name) => GameObject.Find("piecesContainer/" + name)?.transform;
	static Vector3 Home(int c, int r, int n) => new Vector3(-512 + (c + 0.5f) * 1024 / n, 384 - (r + 0.5f) * 768 / n);
	static void Mouse(string what, Vector3 world) => session.Do(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1} {2}", what, world.x + 1024, world.y + 768));
	static void Click(Vector3 at) { Mouse("down", at); Mouse("up", at); }
	static void Move(Vector3 from, Vector3 to) { Mouse("down", from); Mouse("move", to); Mouse("up", to); }

	// Drags every loose piece from its centre to its place, in the order the pieces were cut.
	static void Solve(int n)
	{
		for (int r = 0; r < n; r++)
			for (int c = 0; c < n; c++)
				if (Piece("piece_" + c + "_" + r) is Transform piece)
					Move(piece.position, Home(c, r, n));
	}

	static bool Sparkles(int heart) => GameObject.Find("Canvas/PuzzleWinScreen/WinRating/Items/Heart_" + heart + "/sparkleheartsV4").GetComponent<ParticleSystem>().isPlaying;

	// Job 1: the shelves show the puzzles in PuzzleGrid's order with the new one's badge; a free puzzle opens the difficulty
	// picker, whose locked Hard is bought for 200 charms; a store-locked puzzle asks to go to the Store.
	[Fact]
	public void BrowseAndChoose() => Play.Run(() =>
	{
		ToSelection();
		Assert.Equal(new[] { 8, 2, 1, 4, 3, 7, 6, 5 }, Boxes().Select(Id));
		Assert.Equal(new[] { 8 }, Boxes().Where(b => Active(b + "/Sticker_New")).Select(Id));
		Assert.Equal(new[] { 4, 3 }, Boxes().Where(b => Active(b + "/CharmsLock")).Select(Id));
		Assert.Equal(new[] { 7, 6, 5 }, Boxes().Where(b => Active(b + "/CartLock")).Select(Id));
		Tap(Box(1));
		Assert.True(Active(Picker + "Hard/HeartLock"));
		Tap(Picker + "Hard");
		Assert.False(Active(Picker + "Hard/HeartLock"));
		Assert.Equal(0, Charms);
		Assert.False(Saved(1).HardLocked);

		Tap(Box(5));
		Assert.Equal("Go to the store?", Label(Popup + "Cloud/Text"));
		Assert.Empty(Engine.Exceptions);
		Tap(Popup + "Yes");
		Assert.Equal("Puzzles", PersistantInfo.IapType);
		Steps.Until("Store", 30);
		Assert.Equal("Store", PersistantInfo.g_sLevelInLoading);
	});

	// A charms-locked puzzle asks to spend its cost: with enough charms it unlocks, is saved and the charms are taken; a dearer one
	// is refused with a notice and stays locked; Hard is not sold for less than 200.
	[Fact]
	public void CharmsUnlockOnlyWhatTheyCover() => Play.Run(() =>
	{
		ToSelection();
		Tap(Box(3));
		Assert.Equal("Spend 20 charms?", Label(Popup + "Cloud/Text"));
		Tap(Popup + "Yes");
		Assert.False(Active(Box(3) + "/CharmsLock"));
		Assert.Equal(180, Charms);
		Assert.Equal(4, Saved(3).LockFlag);
		Tap(Box(4));
		Tap(Popup + "Yes");
		Tap("Canvas/Confirmation(Clone)/btnOkay");
		Assert.True(Active(Box(4) + "/CharmsLock"));
		Tap(Box(3));
		Tap(Picker + "Hard");
		Assert.True(Active(Picker + "Hard/HeartLock"));
		Assert.Equal(180, Charms);
		Assert.True(Saved(3).HardLocked);
		Assert.Empty(Engine.Exceptions);
	});

	// Job 2: the chosen puzzle loads at its difficulty; pieces are dragged, turned by a tap on the board and snap into place only
	// upright; the last one solves it: the win screen shows the first-finish and no-hints hearts, the fairy dust gives 5 charms, the
	// ratings and time are recorded; a slower replay keeps the best time; back in the selection they are saved, the new badge
	// cleared and the hearts shown.
	[Fact]
	public void SolveAPuzzle() => Play.Run(() =>
	{
		ToSelection();
		Start(8, "Easy");
		float? solved = null;
		EventHandler.AddListener(EEventID.PUZZLE_SOLVED, t => solved = (float)t);
		Assert.Equal(Saved(8).PuzzleTexture, GameObject.Find("EAH PUzzle").GetComponent<Renderer>().material.mainTexture.name);
		Assert.Equal(9, GameObject.Find("piecesContainer").transform.childCount);
		Transform piece = Piece("piece_0_0");
		Move(piece.position, Vector3.zero);
		Click(Vector3.zero);
		Assert.Equal(270, Mathf.Round(piece.localEulerAngles.z));
		Move(Vector3.zero, Home(0, 0, 3));
		Assert.Equal("piecesContainer", piece.parent.name);
		Click(Home(0, 0, 3));
		Click(Home(0, 0, 3));
		Assert.Equal("piecesContainer", piece.parent.name);
		Click(Home(0, 0, 3));
		Assert.Equal("puzzleContainer", piece.parent.name);
		Solve(3);
		Assert.Equal(9, GameObject.Find("puzzleContainer").transform.childCount);
		Assert.NotNull(solved);
		Engine.Run(10);
		Assert.True(Active("Canvas/PuzzleWinScreen/WinRating"));
		Assert.True(Sparkles(1) && Sparkles(2) && !Sparkles(3));
		Assert.Equal(205, Charms);
		int first = (int)solved;
		Tap("Canvas/PuzzleWinScreen/Replay");
		Engine.Run(first + 5);
		Solve(3);
		Assert.True((int)solved > first);
		Engine.Run(10);

		Tap("Canvas/PuzzleWinScreen/Exit");
		Steps.Until("PuzzleSelection", 30);
		PuzzleData data = Saved(8);
		Assert.Equal(new[] { 3, 0, 0 }, data.Ratings);
		Assert.Equal(new[] { first, 0, 0 }, data.FinishTime);
		Assert.Equal(3, data.StateFlag);
		CloseTips(1);
		Assert.False(Active(Box(8) + "/Sticker_New"));
		Tap(Box(8));
		Assert.Equal(new[] { "On", "On", "Off" }, new[] { 1, 2, 3 }.Select(i => GameObject.Find(Picker + "Easy/Heart_" + i).GetComponent<Image>().sprite.name.Split('_').Last()));
		Assert.Empty(Engine.Exceptions);
	});

	// Job 3: a hint places a piece, then the hint waits out its cooldown; the Logo pauses (EVENT_GAME_PAUSE, the pause screen, pieces
	// stay put) and Resume resumes, as does going to the background; Replay starts over; Exit returns to the selection.
	[Fact]
	public void HintPauseReplayAndExit() => Play.Run(() =>
	{
		ToSelection();
		Start(2, "Easy");
		List<object> paused = new List<object>();
		EventHandler.AddListener(EEventID.EVENT_GAME_PAUSE, paused.Add);
		Tap("Canvas HUD/Hint");
		Assert.Equal("piece_0_0", GameObject.Find("puzzleContainer").transform.GetChild(0).name);
		Assert.NotNull(GameObject.Find("Canvas HUD/Hint").transform.Find("HintEffect(Clone)"));
		Assert.Contains("Hint [button off]", Session.Show("Canvas HUD"));
		Engine.Run(2.1f);
		Assert.Contains("Hint [button]", Session.Show("Canvas HUD"));

		Tap("Canvas HUD/Logo");
		Assert.True(Active("Canvas/PuzzleHUdPanel"));
		Transform piece = Piece("piece_1_0");
		Vector3 at = piece.position;
		Move(at, Vector3.zero);
		Assert.Equal(at, piece.position);
		Tap("Canvas/PuzzleHUdPanel/Resume");
		Assert.False(Active("Canvas/PuzzleHUdPanel"));
		Move(at, Vector3.zero);
		Assert.NotEqual(at, piece.position);
		session.Do("pause");
		Assert.True(Active("Canvas/PuzzleHUdPanel"));
		Assert.Equal(new object[] { true, false, true }, paused);

		Tap("Canvas/PuzzleHUdPanel/Replay");
		Assert.False(Active("Canvas/PuzzleHUdPanel"));
		Assert.Equal(9, GameObject.Find("piecesContainer").transform.childCount);
		Assert.Equal(0, GameObject.Find("puzzleContainer").transform.childCount);
		Assert.Contains("Hint [button]", Session.Show("Canvas HUD"));

		Tap("Canvas HUD/Logo");
		Tap("Canvas/PuzzleHUdPanel/Exit");
		Steps.Until("PuzzleSelection", 30);
		Assert.Empty(Engine.Exceptions);
	});

	// Job 3: the selection's tips (ps_01, ps_03, then ps_02 at the picker) and the puzzle's (p_01, p_02; p_03 on Medium and Hard)
	// show once; while a puzzle tip shows, the pieces do not move.
	[Fact]
	public void FirstTimeTipsShowOnce() => Play.Run(() =>
	{
		session = Steps.ToHub();
		Steps.Open("PuzzleSelection");
		string Tip()
		{
			Engine.Run(1);
			if (!Active("Canvas/PopUp(Clone)"))
				return null;
			string tip = Label("Canvas/PopUp(Clone)/text_Body");
			Tap("Canvas/PopUp(Clone)/Close");
			return tip;
		}
		Assert.Equal(new[] { "Choose any box.", "Win charms for every puzzle!", null }, new[] { Tip(), Tip(), Tip() });
		Tap(Box(2));
		Assert.Equal(new[] { "Choose a difficulty.", null }, new[] { Tip(), Tip() });
		Tap(Picker + "Easy");
		Steps.Until("Puzzle", 30);
		Engine.Run(1);
		Transform piece = Piece("piece_0_0");
		Vector3 at = piece.position;
		Move(at, Vector3.zero);
		Assert.Equal(at, piece.position);
		Assert.Equal(new[] { "Tap a piece, drag it into place.", "Stuck? Tap the hint bag.", null }, new[] { Tip(), Tip(), Tip() });
		Move(at, Vector3.zero);
		Assert.NotEqual(at, piece.position);

		Tap("Canvas HUD/Logo");
		Tap("Canvas/PuzzleHUdPanel/Exit");
		Steps.Until("PuzzleSelection", 30);
		Assert.Null(Tip());
		Tap(Box(2));
		Assert.Null(Tip());
		Tap(Picker + "Medium");
		Steps.Until("Puzzle", 30);
		Assert.Equal(new[] { "Tap to rotate pieces.", null }, new[] { Tip(), Tip() });
		Assert.Empty(Engine.Exceptions);
	});

	// Hard hides the picture on a grey board; its win pays 20 charms. Replayed with a hint and faster, the run earns only the
	// fastest heart, and the better time is kept.
	[Fact]
	public void HardPaysMoreAndAFasterReplayWithAHintEarnsFastest() => Play.Run(() =>
	{
		ToSelection();
		Start(2, "Hard");
		float? solved = null;
		EventHandler.AddListener(EEventID.PUZZLE_SOLVED, t => solved = (float)t);
		Material board = GameObject.Find("EAH PUzzle").GetComponent<Renderer>().material;
		Assert.Null(board.mainTexture);
		Assert.Equal(new Color(146f / 255, 146f / 255, 146f / 255, 1), board.color);
		Assert.Equal(25, GameObject.Find("piecesContainer").transform.childCount);
		Engine.Run(3);
		Solve(5);
		int first = (int)solved;
		Engine.Run(10);
		Assert.Equal(220, Charms);
		Assert.False(Sparkles(3));

		Tap("Canvas/PuzzleWinScreen/Replay");
		Tap("Canvas HUD/Hint");
		Solve(5);
		Assert.True((int)solved < first);
		Engine.Run(10);
		Assert.True(Sparkles(3));
		Assert.Equal(Achievements.FASTEST, PersistantInfo.gLastAchievement);
		Assert.Equal(new[] { 0, 0, 7 }, PersistantInfo.g_ptrPuzzleData.Key.Ratings);
		Assert.Equal((int)solved, PersistantInfo.g_ptrPuzzleData.Key.FinishTime[2]);
		Assert.Equal(240, Charms);
		Assert.Empty(Engine.Exceptions);
	});

	// Job 4: a store-locked box also raises the pack offer (EVENT_PUZZLE_PURCHASE_OVERLAY) with its price; buying goes
	// EVENT_TRY_PURCHASE -> StoreHandler -> the parental gate -> billing: unpaid, nothing unlocks; paid, the pack's boxes unlock in
	// place (not the winter one) and are saved, and the offer ticks the pack and closes. The winter box offers the winter pack.
	[Fact]
	public void ThePackOfferBuysThroughTheStore() => Play.Run(() =>
	{
		ToSelection();
		Tap(Box(5));
		Tap(Popup + "No");
		Assert.True(Active(Offer + "puzzle") && !Active(Offer + "winter"));
		Assert.Equal("$4.99", Label(Offer + "puzzle/Image/Price"));
		Assert.Equal("Get more puzzles!", Label(Offer + "Bubble/Text"));
		Tap(Offer + "puzzle");
		Steps.Gate();
		Assert.Contains("[Log] GoogleIAB.purchaseProduct com.calvirel.eah.puzzle: not paid", Steps.Log);
		Assert.True(Active(Box(5) + "/CartLock") && Active(Offer + "puzzle"));
		Assert.Equal(2, Saved(5).LockFlag);

		Prime31.GoogleIAB.TestMarkPaid("puzzle");
		Tap(Offer + "puzzle");
		Steps.Gate();
		Assert.Equal(new[] { 7 }, Boxes().Where(b => Active(b + "/CartLock")).Select(Id));
		Assert.Equal(4, Saved(6).LockFlag);
		Assert.False(Active(Offer + "puzzle") || PuzzlePurchaseDialogue.g_bPurchaseDialogOpen);
		Assert.True(GameObject.Find("Canvas/PurchaseDialogue").transform.Find("puzzle/Image/Tick").GetComponent<Image>().enabled);

		Tap(Box(7));
		Tap(Popup + "No");
		Assert.True(Active(Offer + "winter") && !Active(Offer + "puzzle"));
		Assert.Equal("Get the winter pack!", Label(Offer + "Bubble/Text"));
		Assert.Empty(Engine.Exceptions);
	});
}
