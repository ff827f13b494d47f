// The Poll scene: QuestionPanel with its page parents, arrows, swipe tutorial and back logo; the page, option, result and
// winner prefabs it copies per question (OptionItem, ResultItem, WinnerItem).
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the Poll scene's hierarchy and hands it to QuestionPanel. Make lays out the canvas, the
/// background strip and the QuizContainer, whose Headers, Questions, Options, Results and Winners
/// objects become the panel's parents. QuestionPanel gets its prefabs through Prefab, which loads
/// each one by name from Prefabs/Poll. The methods tagged with [Prefab] build those pieces: plain
/// header, question, background and CanvasGroup panels, plus option, result and winner tiles whose
/// buttons call into their item components.
/// </summary>
static class PollScene
{
	[Scene("Poll")]
	static void Make()
	{
		Build.Camera();
		Transform canvas = Build.Canvas();
		canvas.gameObject.Add<LoadingSlideOut>();
		Common.CommonPanel(canvas);
		GameObject panel = Build.Go("Poll", canvas);
		Build.Animator(Build.Go("SwipeTutorial", panel.transform));
		Common.Back(panel.transform, 0, 650);

		// Content becomes QuestionPanel's ScrollContentRect and BGPanel its BGPanelRect; the three
		// images Bg1 to Bg3 sit under BGs, which is passed as BGParent.
		Transform content = Build.Go("Content", panel.transform).transform, bgPanel = Build.Go("BGPanel", content).transform;
		Transform bgs = Build.Go("BGs", bgPanel).transform;
		for (int i = 1; i <= 3; i++)
			Build.Image("Bg" + i, bgs);
		// QuizContainer carries a LayoutElement and holds the five parents; Winners sits one level
		// deeper, under WinnerArea.
		Transform quiz = Build.Go("QuizContainer", Build.Go("PanelWithContent", bgPanel).transform).transform;
		quiz.gameObject.Add<LayoutElement>();
		// Speed is set to 4720; PollResultPanel takes the ResultPanel prefab, and every other
		// prefab field takes the name shown beside it.
		QuestionPanel q = panel.Add<QuestionPanel>("Speed", 4720f, "ScrollContentRect", content, "BGPanelRect", bgPanel, "BGParent", bgs.gameObject,
			"HeaderParent", Build.Go("Headers", quiz), "QuestionParent", Build.Go("Questions", quiz), "ContainerParent", Build.Go("Options", quiz),
			"ResultParent", Build.Go("Results", quiz), "WinnerParent", Build.Go("Winners", Build.Go("WinnerArea", quiz).transform),
			"BG", Prefab("Bg"), "HeaderTextPanel", Prefab("HeaderTextPanel"), "QuestionTextPanel", Prefab("QuestionTextPanel"),
			"OptionContainerPanel", Prefab("OptionContainerPanel"), "PollResultPanel", Prefab("ResultPanel"), "WinnerPanel", Prefab("WinnerPanel"),
			"Option", Prefab("Option"), "Result", Prefab("Result"));
		// The right arrow brings the next question (as a swipe to the left), the left arrow the one before.
		Transform arrows = Build.Go("QuestionPanel", Build.Go("HeaderBG", bgPanel).transform).transform;
		Build.Button("LeftButton", arrows, q.MoveRight, -950);
		Build.Button("RightButton", arrows, q.MoveLeft, 950);
	}

	/// <summary>
	/// For example, Prefab("Bg") loads Prefabs/Poll/Bg, the path on the attribute of Bg() below.
	/// </summary>
	static GameObject Prefab(string name) => Resources.Load<GameObject>("Prefabs/Poll/" + name);

	[Prefab("Prefabs/Poll/Bg")] static GameObject Bg() => Build.Image("Bg", null).gameObject;
	[Prefab("Prefabs/Poll/QuestionTextPanel")] static GameObject Question() => Build.Text("QuestionTextPanel", null).gameObject;
	/// <summary>
	/// These two panels are bare objects with only a CanvasGroup.
	/// </summary>
	[Prefab("Prefabs/Poll/OptionContainerPanel")] static GameObject Options() => Build.Go<CanvasGroup>("OptionContainerPanel").gameObject;
	[Prefab("Prefabs/Poll/ResultPanel")] static GameObject Results() => Build.Go<CanvasGroup>("ResultPanel").gameObject;

	[Prefab("Prefabs/Poll/HeaderTextPanel")]
	static GameObject Header()
	{
		GameObject go = Build.Go("HeaderTextPanel");
		Build.Text("TitleText", go.transform);
		Build.Text("Description", go.transform);
		return go;
	}

	// An answer tile: its picture (a video plays on tapping the tile), caption, vote button and the vote share.
	[Prefab("Prefabs/Poll/Option")]
	static GameObject Option()
	{
		// The tile itself is the Button, and its VerticalLayoutGroup stacks children in creation
		// order: the vote Button first, then Image, VideoIcon, Caption and VotePercentage, because
		// C# evaluates the Add arguments left to right.
		Button tile = Build.Button("Option", null);
		Transform t = tile.transform;
		t.gameObject.Add<VerticalLayoutGroup>();
		Button vote = Build.Button("Button", t);
		OptionItem item = t.gameObject.Add<OptionItem>("mImage", Build.Image("Image", t), "mVideoImage", Build.Image("VideoIcon", t).gameObject,
			"mText", Build.Text("Caption", t), "mButtonText", Build.Text("Text", vote.transform), "VotePercentage", Build.Text("VotePercentage", t));
		tile.onClick.AddListener(item.PlayVideo);
		vote.onClick.AddListener(item.SendVote);
		return t.gameObject;
	}

	[Prefab("Prefabs/Poll/Result")]
	static GameObject Result()
	{
		GameObject go = Build.Go("Result");
		// Children stack as Image, Frame, Fill, Percentage, Name; the two overlay sprites come
		// from SpritesArt/Poll.
		go.Add<VerticalLayoutGroup>();
		Transform t = go.transform;
		go.Add<ResultItem>("mImage", Build.Image("Image", t), "mFrameImage", Build.Image("Frame", t), "mOverlayFill", Build.Image("Fill", t),
			"mPercentageText", Build.Text("Percentage", t), "mNameText", Build.Text("Name", t),
			"OverlayImage1", Resources.Load<Sprite>("SpritesArt/Poll/Overlay1"), "OverlayImage2", Resources.Load<Sprite>("SpritesArt/Poll/Overlay2"));
		return go;
	}

	// Inactive, as WinnerItem.OnEnable needs the answer that QuestionPanel sets after copying it.
	[Prefab("Prefabs/Poll/WinnerPanel")]
	static GameObject Winner()
	{
		GameObject go = Build.Go("WinnerPanel", null, 0, 0, false);
		go.Add<CanvasGroup>();
		Transform t = go.transform;
		// The thumbnail is a Button, so its own Image serves as mImage and tapping it plays the
		// video.
		Button thumb = Build.Button("Image", t);
		WinnerItem item = go.Add<WinnerItem>("mImage", thumb.GetComponent<Image>(), "mVideoImage", Build.Image("VideoIcon", t).gameObject,
			"mText", Build.Text("Caption", t), "mWinnerText", Build.Text("WinnerText", t), "mDescription", Build.Text("Description", t));
		thumb.onClick.AddListener(item.PlayVideo);
		return go;
	}
}
