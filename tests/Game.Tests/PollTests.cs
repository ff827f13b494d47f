// Poll tests: a poll's pages, voting and its results, vote limits, the next poll, cached votes and no connection.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Steps;

public class PollTests
{
	const string Quiz = "Canvas/Poll/Content/BGPanel/PanelWithContent/QuizContainer/", Popup = "Canvas/GeneralPopUp(Clone)";

	static GameObject Find(string path) => GameObject.Find(path);
	static string Option(int page, int i) => Quiz + "Options/OptionContainerPanel" + page + "/Option" + i;
	static bool On(int page, int i) => Find(Option(page, i) + "/Button").GetComponent<Button>().interactable;
	static string Cache => File.ReadAllText(Application.persistentDataPath + "/PollCache.JSON");

	// Hub -> Poll hotspot, then until the campaign is loaded and the first page is built.
	static void ToPoll(bool fromStart = true)
	{
		if (fromStart)
			Steps.ToHub();
		Steps.Open("Poll");
		Assert.True(Engine.RunUntil(() => Find(Quiz + "Headers/HeaderTextPanel1") != null && Find(Popup) == null, 30));
		Engine.Run(1);
	}

	// Taps an option's vote button and closes the thanks message.
	static void Vote(int page, int i)
	{
		Tap(Option(page, i) + "/Button");
		Tap(Popup + "/Ok");
		Engine.Run(1.5f);
	}

	static void Swipe() => Steps.Swipe(1500, 700, 500, 700);

	static void Leave()
	{
		InputState.KeyDown(KeyCode.Escape);
		Engine.Run(0.2f);
		Tap("Canvas/ExitPopUp(Clone)/Yes");
		Steps.Until("Hub", 10);
	}

	// The server's count for a choice (its poll is the choice id / 100).
	static int Votes(int choice)
	{
		string url = Environment.GetEnvironmentVariable("GAME_SERVER") + "/pollservice.example/polls/getpollvote";
		string json = new HttpClient().PostAsync(url, new StringContent("{\"pollId\":" + choice / 100 + "}", Encoding.UTF8)).Result.Content.ReadAsStringAsync().Result;
		return (int)JsonNode.Parse(json)["Votes"].AsArray().First(v => (int)v["choiceID"] == choice)["votes"];
	}

	// The first poll: a page per question, the second waiting to the right; a swipe or the arrows move between them, wrapping
	// around. The answers' pictures are fetched from the server.
	[Fact]
	public void LoadBuildsAPagePerQuestion() => Play.Run(() =>
	{
		ToPoll();
		Assert.Equal(("Server Poll One", "Pick your favourites"), (Label(Quiz + "Headers/HeaderTextPanel1/TitleText"), Label(Quiz + "Headers/HeaderTextPanel1/Description")));
		Assert.Equal("Which season do you like best?", Label(Quiz + "Questions/QuestionTextPanel1"));
		Assert.Equal(new[] { "Spring", "Winter" }, new[] { 0, 1 }.Select(i => Label(Option(1, i) + "/Button/Text")));
		Assert.Equal(2, Find(Quiz + "Questions").transform.childCount);
		Transform page2 = Find(Quiz + "Questions/QuestionTextPanel2").transform;
		Assert.Equal(2360, page2.localPosition.x);
		Swipe();
		Assert.Equal(0, page2.localPosition.x);
		Assert.True(Find(Option(2, 0) + "/VideoIcon") != null && Find(Option(2, 1) + "/VideoIcon") == null);
		Tap("Canvas/Poll/Content/BGPanel/HeaderBG/QuestionPanel/RightButton");
		Engine.Run(1);
		Assert.Equal(0, Find(Quiz + "Questions/QuestionTextPanel1").transform.localPosition.x);
		Tap("Canvas/Poll/Content/BGPanel/HeaderBG/QuestionPanel/LeftButton");
		Engine.Run(1);
		Assert.Equal(0, page2.localPosition.x);
		// The download runs on a thread: frames until it is done, in real time.
		Assert.True(System.Threading.SpinWait.SpinUntil(() => { Engine.Step(); return Find(Option(1, 0) + "/Image").GetComponent<Image>().sprite?.texture?.width == 320; }, 10000));
		Assert.Empty(Engine.Exceptions);
	});

	// A vote: thanks, 7 charms, the options fade to the results (shares from the server's counts) and the winner; the choice
	// waits in PollCache.JSON and is sent when the player leaves.
	[Fact]
	public void VoteShowsResultsAndIsSentOnLeaving() => Play.Run(() =>
	{
		ToPoll();
		int spring = Votes(111), winter = Votes(112);
		Tap(Option(1, 0) + "/Button");
		Assert.Equal("Thanks for voting in Server Poll One!", Label(Popup + "/Cloud/Text"));
		Assert.Equal("207", Label("Canvas/CommonPanel/Charms-TopLayer/CharmsText"));
		Tap(Popup + "/Ok");
		Engine.Run(1.5f);
		Assert.Null(Find(Quiz + "Options/OptionContainerPanel1"));
		Assert.Equal(1, Find(Quiz + "Results/ResultPanel1").GetComponent<CanvasGroup>().alpha);
		Assert.Equal(Math.Round(100.0 * spring / (spring + winter)) + "%", Label(Quiz + "Results/ResultPanel1/Result0/Percentage"));
		Assert.Equal(("Blossoms", "The favourite so far"), (Label(Quiz + "WinnerArea/Winners/WinnerPanel1/Caption"), Label(Quiz + "WinnerArea/Winners/WinnerPanel1/WinnerText")));
		Assert.Contains("\"SelectedChoice\":\"111\",\"Posted\":false", Cache);
		Leave();
		Assert.True(Engine.RunUntil(() => !File.Exists(Application.persistentDataPath + "/PollCache.JSON"), 10));
		Assert.Equal(spring + 1, Votes(111));
		Assert.Empty(Engine.Exceptions);
	});

	// Poll two allows two votes per question and keeps its results back (its options show the counts); the second vote is the
	// last ("Vote_Limt_Reached" turns the question's buttons off). Poll three is locked: no button takes a vote.
	[Fact]
	public void VoteLimitsHold() => Play.Run(() =>
	{
		ToPoll();
		Vote(1, 0);
		Swipe();
		Vote(2, 0);
		Swipe();
		Tap(Popup + "/Yes");
		Engine.Run(1);
		Assert.Equal(" Votes : " + Votes(211), Label(Option(1, 0) + "/VotePercentage"));
		Tap(Option(1, 0) + "/Button");
		Assert.Equal("Thanks for voting in Server Poll Two!", Label(Popup + "/Cloud/Text"));
		Tap(Popup + "/Ok");
		Assert.True(On(1, 0) && On(1, 1));
		Vote(1, 1);
		Assert.False(On(1, 0) || On(1, 1));
		Assert.Equal("228", Label("Canvas/CommonPanel/Charms-TopLayer/CharmsText"));
		Swipe();
		Vote(2, 3);
		Swipe();
		Tap(Popup + "/Yes");
		Engine.Run(1);
		Assert.Equal("Server Poll Three", Label(Quiz + "Headers/HeaderTextPanel1/TitleText"));
		Assert.False(On(1, 0) || On(1, 1));
		Assert.Empty(Engine.Exceptions);
	});

	// Every question voted: the winner shows, and a swipe offers the next poll ("No" keeps browsing, "Yes" loads it, and
	// the first poll's tiles go with the pictures they loaded).
	[Fact]
	public void EveryQuestionVotedOffersTheNextPoll() => Play.Run(() =>
	{
		ToPoll();
		Image image = Find(Option(1, 0) + "/Image").GetComponent<Image>();
		Assert.True(System.Threading.SpinWait.SpinUntil(() => { Engine.Step(); return image.sprite?.texture?.width == 320; }, 10000));
		Texture picture = image.sprite.texture;
		Vote(1, 1);
		Swipe();
		Vote(2, 2);
		Assert.Equal("The favourite so far", Label(Quiz + "WinnerArea/Winners/WinnerPanel2/WinnerText"));
		Swipe();
		Assert.Equal("You voted on every question. See the next poll?", Label(Popup + "/Cloud/Text"));
		Tap(Popup + "/No");
		Swipe();
		Assert.Equal(0, Find(Quiz + "Questions/QuestionTextPanel1").transform.localPosition.x);
		Swipe();
		Swipe();
		Tap(Popup + "/Yes");
		Engine.Run(1);
		Assert.Equal(("Server Poll Two", "Which pet would you keep?"), (Label(Quiz + "Headers/HeaderTextPanel1/TitleText"), Label(Quiz + "Questions/QuestionTextPanel1")));
		Assert.True(picture == null);
		Assert.Empty(Engine.Exceptions);
	});

	// A vote left unsent when the game closes is still cached at the next start (here offline, so nothing sends it).
	// PollTest.OpenPoll clears the cache and asks the bulletin board to open the Poll.
	[Fact]
	public void ChoicesSurviveARestartUntilPollTestClearsThem()
	{
		string home = Play.NewHome();
		Play.Run(() => { ToPoll(); Tap(Option(1, 1) + "/Button"); }, home);
		Play.Run(() =>
		{
			Steps.ToHub();
			Assert.Contains("\"SelectedChoice\":\"112\",\"Posted\":false", Cache);
			object asked = null;
			EventHandler.AddListener(EEventID.EVENT_NAVIAGTE_FROM_BULLETIN, d => asked = d);
			Tap("Canvas/PollTest");
			Assert.Equal(EActivityType.EPoll, asked);
			Assert.False(File.Exists(Application.persistentDataPath + "/PollCache.JSON"));
			Assert.Empty(Engine.Exceptions);
		}, home, serverUp: false);
	}

	// Server down: the poll screen says there is no poll, and its Ok leads back to the Hub.
	[Fact]
	public void OfflineSaysSoAndLeaves() => Play.Run(() =>
	{
		Steps.ToHub();
		Steps.Open("Poll");
		Assert.True(Engine.RunUntil(() => Find(Popup + "/Ok") != null, 10));
		Assert.Equal("No poll right now. Come back soon!", Label(Popup + "/Cloud/Text"));
		Tap(Popup + "/Ok");
		Steps.Until("Hub", 10);
		Assert.Empty(Engine.Exceptions);
	}, serverUp: false);
}
