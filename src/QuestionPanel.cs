/*
 * Drives a swipeable poll screen. Once PollAPI reports a loaded poll, it builds one header,
 * question, option, winner and result panel per question, spaced 2360 units apart on x, and keeps
 * the set for CurrentIndex at x = 0. Swipes seen in Update, or direct calls to MoveLeft/MoveRight,
 * pick the neighbouring question with wrap-around and slide both sets with the Move coroutine.
 * Voting fades the options out and the results and winner in, then shows a thanks popup and grants
 * charms. When a poll is finished, NukeThemAll clears every generated panel before the next poll
 * is built. Panels are found again by name, so the 1-based suffix given at creation must match
 * CurrentIndex.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Linq;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

public class QuestionPanel : MonoBehaviour {

	public GameObject HeaderParent;
	public GameObject QuestionParent;
	public GameObject ContainerParent;
	public GameObject WinnerParent;
	public GameObject ResultParent;
	public GameObject BGParent;

	/// <summary>
	/// Panels of the question on screen (x = 0). CatchCurrent sets them, and Move replaces them
	/// with the Next* panels when a slide ends.
	/// </summary>
	private GameObject CurrentHeader;
	private GameObject CurrentQuestion;
	private GameObject CurrentContainer;
	private GameObject CurrentWinner;
	private GameObject CurrentResult;


	/// <summary>
	/// Panels of the question being slid in. MoveLeft/MoveRight set them, and SetPos and Move read
	/// them.
	/// </summary>
	private GameObject NextHeader;
	private GameObject NextQuestion;
	private GameObject NextContainer;
	private GameObject NextWinner;
	private GameObject NextResult;

	private GameObject HeaderBG;

	public GameObject BG;
	public GameObject HeaderTextPanel;
	public GameObject QuestionTextPanel;
	public GameObject OptionContainerPanel;
	public GameObject WinnerPanel;
	public GameObject PollResultPanel;
	public GameObject Option;

	public RectTransform ScrollContentRect;
	public RectTransform BGPanelRect;

	public GameObject Result;
	private GameObject LoadingPopUp;

	private Poll CurrentPoll;
	/// <summary>
	/// 1-based index of the question on screen. It matches the numeric suffix of the panel names,
	/// so question 0 in the list is "…1".
	/// </summary>
	private int CurrentIndex=1;

	/// <summary>
	/// Vote count per question, indexed like CurrentPoll.Questions. Poppulate reallocates it and
	/// MultipleVotePopUp reads it.
	/// </summary>
	private int[] IsVotedCount;

	/// <summary>
	/// Slide direction: -1 for MoveLeft (the next panel enters from the right), +1 for MoveRight
	/// (it enters from the left).
	/// </summary>
	private int MultiplicationFactor;
	public float Speed;
	/// <summary>
	/// CanMove is set to true when the "completed poll" prompt is declined. MoveQuestionIndex
	/// records the question where that happened, and CanMove falls back to false once a slide lands
	/// on that question again.
	/// </summary>
	private bool CanMove;
	private int MoveQuestionIndex;
	private int NextIndex;

	private Vector2 DragStartPos;
	private Vector2 DragEndPos;
	/// <summary>
	/// Horizontal swipe distance in viewport units (0..1). It stays set until a move is started, so
	/// a swipe made during a slide is still acted on later.
	/// </summary>
	private float DeltaPos;
	private bool DragCompleted;
	/// <summary>
	/// False while a Move coroutine runs. MoveFinished sets it back to true.
	/// </summary>
	private bool CanDrag;

	/// <summary>
	/// Number of answer slots the BG rows can hold, in steps of two. PoppulateBGs grows it, and
	/// Poppulate sizes the option and result parents from it.
	/// </summary>
	private int MaxOptionCount;
	private GameObject mSwipeTutorial;

	public int currentIndex
	{
		get
		{
			return CurrentIndex;
		}
	}

	// Use this for initialization
	void Start () {

		// Resets PollAPI's poll index so the first loaded poll is used. The result arrives through
		// OnApiQueryCompleted or HandleOnApiError, both subscribed here before the request is
		// sent.
		PollAPI.Instance.CurrentPoll = 0;


		PollAPI.OnApiError += HandleOnApiError;
		PollAPI.OnApiQueryCompleted += OnApiQueryCompleted;

		LoadingPopUp = Instantiate(Resources.Load("Prefabs/GeneralPopUp")) as GameObject;
		LoadingPopUp.transform.SetParent(GameObject.Find("Canvas").transform, false);
		LoadingPopUp.GetComponent<GeneralPopup>().ShowPopUp("Loading...", null, null);

		mSwipeTutorial = transform.FindChild("SwipeTutorial").gameObject;
		mSwipeTutorial.SetActive(false);


		PollAPI.Instance.RequestCampaign();

		MaxOptionCount = 2;
		CanMove = false;
		MoveQuestionIndex = 0;
		CanDrag = true;
		// Creates an empty choice cache file on first run only. An existing file is left
		// untouched.
		if( File.Exists( Application.persistentDataPath + "/PollCache.JSON" ) == false )
		{
			UserChoiceCache tempCache = new UserChoiceCache();
			tempCache.SaveToFile(Application.persistentDataPath+"/PollCache.JSON");


		}

	}

	/// <summary>
	/// The vote-response subscription follows the enabled state, while the API subscriptions last
	/// from Start to OnDestroy.
	/// </summary>
	void OnEnable()
	{
		Helper.CheckConnectivity();
		PollAPI.OnVoteResponseCompleted += HandleOnVoteResponseCompleted;
	}

	void OnDisable()
	{
		PollAPI.OnVoteResponseCompleted -= HandleOnVoteResponseCompleted;
	}

	/// <summary>
	/// Acts only on the vote-exceeded result, and only for the poll and the question on screen
	/// (CurrentIndex - 1 converts to a list index).
	/// </summary>
	void HandleOnVoteResponseCompleted (string result, string pollId, string questionId)
	{
		if(result==PollAPI.RESULT_VOTE_EXCEEDED)
		{
			if( pollId == CurrentPoll.PollID.ToString()  )
			{
				if( questionId == CurrentPoll.Questions[CurrentIndex - 1].PQID.ToString() )
				{
				}
			}

		}
	}

	public void OnApplicationPause( bool pause )
	{
		if( pause == false )
		{

			Debug.Log("Checking Connectivity...");
			Helper.CheckConnectivity();

		}
	}

	/// <summary>
	/// Commits PollAPI state and unsubscribes from the static events, so they no longer call into
	/// this destroyed component.
	/// </summary>
	void OnDestroy()
	{
		PollAPI.Instance.Commit();
		PollAPI.OnApiError -= HandleOnApiError;
		PollAPI.OnApiQueryCompleted -= OnApiQueryCompleted;
	}

	void OnApiQueryCompleted ()
	{
		// StartCoroutine runs Poppulate right away up to its first yield, so the panels named "…1"
		// already exist when CatchCurrent runs on the next line.
		CurrentPoll = PollAPI.Instance.LoadedPolls[PollAPI.Instance.CurrentPoll];

		StartCoroutine( Poppulate() );
		CatchCurrent();

		DestroyImmediate( LoadingPopUp );
		// A single-question poll plays the "OnlyOneQuestion" animation and hides the tutorial
		// after 3 s. Otherwise the tutorial shows for 4.4 s.
		if(CurrentPoll.Questions.Count==1)
		{
			mSwipeTutorial.SetActive(true);
			mSwipeTutorial.GetComponent<Animator>().SetTrigger("OnlyOneQuestion");

			Invoke("RemoveTutorial",3f);
		}
		else
		{
			mSwipeTutorial.SetActive(true);
			Invoke("RemoveTutorial", 4.4f);
		}
	}

	public void RemoveTutorial()
	{
		mSwipeTutorial.SetActive(false);
	}

	/// <summary>
	/// Replaces the loading popup with an OK popup whose action leaves the scene through the Logo's
	/// BacktoHub.
	/// </summary>
	void HandleOnApiError ()
	{
		Debug.LogError("Destroying Loading Pop Up");
		DestroyImmediate( LoadingPopUp );

		LoadingPopUp = Instantiate(Resources.Load("Prefabs/GeneralPopUp")) as GameObject;
		LoadingPopUp.transform.SetParent(GameObject.Find("Canvas").transform, false);
		LoadingPopUp.GetComponent<GeneralPopup>().ShowOkay(LocalizationManager.Instance.GetText("no_poll"), new UnityEngine.Events.UnityAction(ExitFromPollScene));
	}

	/// <summary>
	/// Looks up the five panels for CurrentIndex by name. It must run after Poppulate has created
	/// them and whenever CurrentIndex changes outside Move.
	/// </summary>
	public void CatchCurrent()
	{
		CurrentHeader = HeaderParent.transform.FindChild("HeaderTextPanel" + CurrentIndex).gameObject;
		CurrentQuestion = QuestionParent.transform.FindChild("QuestionTextPanel" + CurrentIndex).gameObject;
		CurrentContainer = ContainerParent.transform.FindChild("OptionContainerPanel" + CurrentIndex).gameObject;

		CurrentWinner = WinnerParent.transform.FindChild("WinnerPanel"+CurrentIndex).gameObject;
		CurrentResult = ResultParent.transform.FindChild("ResultPanel"+CurrentIndex).gameObject;

	}


	public void ExitFromPollScene()
	{
		transform.FindChild("Logo").GetComponent<BacktoHub>().BackToPrevious();
	}
	/// <summary>
	/// Builds every question's panels in one pass, then waits a frame before sizing. A null poll
	/// gets the "no_poll" OK popup instead.
	/// </summary>
	IEnumerator Poppulate()
	{
		if(CurrentPoll != null)
		{
			IsVotedCount = new int[CurrentPoll.Questions.Count];
			for (int i = 0; i < CurrentPoll.Questions.Count; i++)
			{
				// PoppulateBGs runs first for each question, so MaxOptionCount reflects the
				// largest question built so far.
				PoppulateBGs(i);
				PoppulateHeader(i);
				PoppulateQuestion(i, CurrentPoll.Questions[i]);
				PoppulateWinners(i);
				PoppulateOptions(i);
				PoppulateResults(i);
			}

			// Height is 1000 per pair of slots. Example: MaxOptionCount 6 gives a height of 3000.
			ContainerParent.GetComponent<RectTransform>().sizeDelta = new Vector2(2000, (1000 * (MaxOptionCount / 2)));
			ResultParent.GetComponent<RectTransform>().sizeDelta = new Vector2(2000, (1000 * (MaxOptionCount / 2)));

			// Objects passed to Destroy by NukeThemAll are gone by the end of the frame. After
			// this wait, the name lookups in CatchCurrent find only the new panels.
			yield return new WaitForEndOfFrame();

			ScrollContentRect.sizeDelta = new Vector2(2360, BGPanelRect.sizeDelta.y);

			CatchCurrent();

			DisableArrows();

			//for first Time
			if(CurrentPoll.IsActive)
			{
				// The IgnoreRaycast component on WinnerParent's parent is removed when the current
				// winner is fully visible (alpha 1) and added otherwise. MoveFinished applies the
				// same rule.
				if(CurrentWinner.transform.GetComponent<CanvasGroup>().alpha==1)
				{
					if(WinnerParent.transform.parent.GetComponent<IgnoreRaycast>()!= null)
					{
						Destroy(WinnerParent.transform.parent.GetComponent<IgnoreRaycast>());
					}
				}
				else
				{
					if(WinnerParent.transform.parent.GetComponent<IgnoreRaycast>()== null)
					{
						WinnerParent.transform.parent.gameObject.AddComponent<IgnoreRaycast>();
					}
				}
			}
		}
		else
		{
			LoadingPopUp = Instantiate(Resources.Load("Prefabs/GeneralPopUp")) as GameObject;
			LoadingPopUp.transform.SetParent(GameObject.Find("Canvas").transform, false);
			LoadingPopUp.GetComponent<GeneralPopup>().ShowOkay(LocalizationManager.Instance.GetText("no_poll"), new UnityEngine.Events.UnityAction(ExitFromPollScene));
		}
	}

	/// <summary>
	/// Every header shows the poll title and subtitle. Panel n sits at x = n·2360, y = 137, and
	/// panel 0 keeps its prefab position.
	/// </summary>
	public void PoppulateHeader( int Index )
	{
		GameObject go = Instantiate(HeaderTextPanel);
		go.name = "HeaderTextPanel" + (Index + 1);
		go.transform.FindChild("TitleText").GetComponent<Text>().text = CurrentPoll.Title;
		go.transform.FindChild("Description").GetComponent<Text>().text = CurrentPoll.SubTitle;
		go.transform.SetParent(HeaderParent.transform, false);

		if (Index != 0)
		{
			go.transform.localPosition = new Vector3( (Index * 2360), 137f, 0f);
		}
	}

	public void PoppulateQuestion(int Index, Question Q)
	{
		GameObject go = Instantiate(QuestionTextPanel);
		go.name = "QuestionTextPanel" + (Index + 1);
		// The question text is set only while PollAPI reports votes remaining for this question.
		// Otherwise the prefab's text stays.
		if(PollAPI.Instance.GetRemainingVotes(CurrentPoll.PollID.ToString(), CurrentPoll.Questions[Index].PQID.ToString())<=0)
		{
		}
		else
		{
			go.transform.GetComponent<Text>().text = Q.QuestionDesc;

		}
		go.transform.SetParent(QuestionParent.transform, false);

		if (Index != 0)
		{
			go.transform.localPosition = new Vector3((Index * 2360), 0f, 0f);
		}
	}

	/// <summary>
	/// Each option gets its answer, question and poll id, then Init runs after the vote-percentage
	/// and interactability settings. Locked polls get non-interactable buttons. Every option's
	/// Button also calls Vote on click.
	/// </summary>
	public void PoppulateOptions(int Index)
	{
		GameObject go = Instantiate(OptionContainerPanel);
		go.name = "OptionContainerPanel" + (Index+1);
		go.transform.SetParent(ContainerParent.transform, false);

		//For Options is Created
		for (int i = 0; i < CurrentPoll.Questions[Index].Answers.Count; i++)
		{
			GameObject option = Instantiate(Option);
			option.name = "Option"+i;
			option.transform.SetParent(go.transform, false);
			option.GetComponent<OptionItem>().mAnswer = CurrentPoll.Questions[Index].Answers[i];
			option.GetComponent<OptionItem>().mQuestion = CurrentPoll.Questions[Index];
			option.GetComponent<OptionItem>().mPollId = CurrentPoll.PollID;
			option.GetComponent<OptionItem>().ShowVotePercentage( CurrentPoll.FirstShowResults, CurrentPoll.ShowVoteCount );
			option.GetComponent<OptionItem>().SetButtonInteractability(!CurrentPoll.IsLocked);
			option.GetComponent<OptionItem>().Init();
			option.transform.FindChild("Button").GetComponent<Button>().onClick.AddListener(Vote);
			// Only the last option of an odd count is padded: with 5 answers, i = 4 is last and
			// even, so its left padding becomes 1000.
			if( (i == (CurrentPoll.Questions[Index].Answers.Count-1) ) && i%2==0 )
			{

				option.GetComponent<VerticalLayoutGroup>().padding.left = 1000;
			}
		}

		if (Index != 0)
		{
			go.transform.localPosition = new Vector3((Index * 2360),0f,0f);
		}

		// Options are visible only for an active poll. Inactive polls show winners and results
		// instead.
		if (CurrentPoll.IsActive)
		{
			go.SetActive(true);
			go.GetComponent<CanvasGroup>().alpha = 1f;
		}
		else
		{
			go.SetActive(false);
			go.GetComponent<CanvasGroup>().alpha = 0f;
		}
	}

	/// <summary>
	/// Winner panels start hidden. For an inactive poll they are shown at full alpha and the
	/// IgnoreRaycast component is removed.
	/// </summary>
	public void PoppulateWinners(int Index)
	{
		GameObject go = Instantiate(WinnerPanel);
		go.name = "WinnerPanel" + (Index + 1);
		WinnerItem WinPanel = go.GetComponent<WinnerItem>();
		WinPanel.mAnswer = CurrentPoll.Questions[Index].Winner;

		WinPanel.mWinnerText.text = CurrentPoll.WinnerMessage;
		WinPanel.WinnerVideoID = CurrentPoll.WinnerOoyalaID;
		go.transform.SetParent(WinnerParent.transform, false);
		go.SetActive( false );

		if (Index != 0)
		{
			go.transform.localPosition = new Vector3((Index * 2360), 137f,0f);
		}

		if(!CurrentPoll.IsActive)
		{
			go.SetActive( true );
			go.GetComponent<CanvasGroup>().alpha = 1f;
			if(WinnerParent.transform.parent.GetComponent<IgnoreRaycast>()!= null)
			{
				Destroy(WinnerParent.transform.parent.GetComponent<IgnoreRaycast>());
			}
		}
		else
		{
			go.SetActive( false );
			go.GetComponent<CanvasGroup>().alpha = 0f;
		}
	}

	/// <summary>
	/// Result items mirror the options: the same odd-last padding and the same answer order.
	/// </summary>
	public void PoppulateResults(int Index)
	{
		GameObject go = Instantiate( PollResultPanel );
		go.name = "ResultPanel" + (Index + 1);
		go.transform.SetParent(ResultParent.transform, false);

		//For Results are Created
		for (int i = 0; i < CurrentPoll.Questions[Index].Answers.Count; i++)
		{

			GameObject option = Instantiate(Result);
			option.name = "Result" + i;
			option.transform.SetParent(go.transform, false);
			option.GetComponent<ResultItem>().mAnswer = CurrentPoll.Questions[Index].Answers[i];
			option.GetComponent<ResultItem>().mShowVoteCount = CurrentPoll.ShowVoteCount;
			// Alternates colours: i = 0 gives 1, i = 1 gives 0, i = 2 gives 1.
			option.GetComponent<ResultItem>().ColorIndex = ( i + 1 ) % 2;
			option.GetComponent<ResultItem>().Init();

			if ((i == (CurrentPoll.Questions[Index].Answers.Count-1)) && i%2==0)
			{

				option.GetComponent<VerticalLayoutGroup>().padding.left = 1000;
			}

			// The visibility is set on every pass of the loop. With no answers the panel keeps the
			// prefab's active state and alpha.
			if (!CurrentPoll.IsActive)
			{
				go.SetActive(true);
				go.GetComponent<CanvasGroup>().alpha = 1f;
			}
			else
			{
				go.SetActive(false);
				go.GetComponent<CanvasGroup>().alpha = 0f;
			}
		}

		if (Index != 0)
		{
			go.transform.localPosition = new Vector3((Index * 2360), 137f, 0f);
		}

			
	}

	/// <summary>
	/// Each pair of answers beyond MaxOptionCount adds one BG row, rounded up. MaxOptionCount
	/// becomes the largest even capacity seen so far. Example: 5 answers with Max 2 gives extraOptions 3
	/// and VerticalCount 2, so two BGs are added and Max becomes 6.
	/// </summary>
	public void PoppulateBGs(int Index)
	{
		if (CurrentPoll.Questions[Index].Answers.Count  > MaxOptionCount)
		{
			int extraOptions = CurrentPoll.Questions[Index].Answers.Count - MaxOptionCount;

			// Ceiling of extraOptions / 2: 3 gives 2, and 4 gives 2.
			int VerticalCount = extraOptions % 2 == 0? extraOptions/2: (extraOptions+1)/2;
			for (int i = 0; i < VerticalCount; i++)
			{
				GameObject go = Instantiate(BG);
				go.transform.SetParent(BGParent.transform, false);
			}
			MaxOptionCount += VerticalCount * 2;
		}
	}

	/// <summary>
	/// Finds the question through the current container's child "Option1", so the question needs at
	/// least two answers. Example with 3 answers: the first two calls show the "vote again?" popup,
	/// and the third reaches Vote directly.
	/// </summary>
	public void MultipleVotePopUp()
	{
		int ID = CurrentContainer.transform.FindChild("Option1").GetComponent<OptionItem>().mQuestion.PQID;
		int index = CurrentPoll.Questions.FindIndex( pdata => pdata.PQID == ID );
		IsVotedCount[index] +=1;
		if ( CurrentPoll.Questions[index].Answers.Count  != IsVotedCount[index])
		{
			GameObject go = Instantiate(Resources.Load("Prefabs/GeneralPopUp")) as GameObject;
			go.transform.SetParent(GameObject.Find("Canvas").transform, false);
			// ShowResult is passed as the popup's second action and leads to Vote.
			go.GetComponent<GeneralPopup>().ShowYesNo("Thanks for Voting! Do you want to vote again?", null, ShowResult);
		}
		else
		{
			Vote();
		}



	}

	public void ShowResult()
	{
		Vote();
	}


	public void DisableArrows()
	{
		// The arrows are hidden only when there is one question and no further poll. Otherwise
		// both are shown.
		if( CurrentPoll.Questions.Count == 1 &&  !PollAPI.Instance.HaveMorePolls() )
		{
			BGPanelRect.transform.FindChild("HeaderBG/QuestionPanel/RightButton").gameObject.SetActive(false);
			BGPanelRect.transform.FindChild("HeaderBG/QuestionPanel/LeftButton").gameObject.SetActive(false);
		}
		else
		{
			BGPanelRect.transform.FindChild("HeaderBG/QuestionPanel/RightButton").gameObject.SetActive(true);
			BGPanelRect.transform.FindChild("HeaderBG/QuestionPanel/LeftButton").gameObject.SetActive(true);
		}
	}

	public void Vote()
	{
		// When results aren't held, the options fade out over 1 s. At the halfway point the result
		// and winner panels are activated and faded in. The callbacks read the Current* fields
		// when they run, not when Vote was called.
		if(!CurrentPoll.HoldResults)	//if Voting Begins Here
		{
			SoundManager.Instance.PlayClip("Sound/Puzzle Game Select", 1f, false);
			StartCoroutine( FadeOutCanvasGroup( CurrentContainer, 1f, () =>
				{
					CurrentContainer.SetActive(false);
				},
				()=>
				{
					CurrentResult.SetActive(true);
					CurrentWinner.SetActive(true);
					BGParent.transform.parent.FindChild("PanelWithContent/QuizContainer").GetComponent<LayoutElement>().ignoreLayout = true;
					if(WinnerParent.transform.parent.GetComponent<IgnoreRaycast>()!= null)
					{
						Destroy(WinnerParent.transform.parent.GetComponent<IgnoreRaycast>());
					}
					StartCoroutine( FadeInCanvasGroup(CurrentWinner, 1f, null));
					StartCoroutine( FadeInCanvasGroup(CurrentResult, 1f, null));
				} ) );


		}
		// The thanks popup and the 7-charm reward happen whether or not results are held. The
		// reward is tagged with the scene name and the poll id.
		GameObject go = Instantiate(Resources.Load("Prefabs/GeneralPopUp")) as GameObject;
		go.transform.SetParent(GameObject.Find("Canvas").transform, false);
		go.GetComponent<GeneralPopup>().ShowOkay(CurrentPoll.ThanksMessage, null);
		GameEconomyManager.Instance.AddCharms( 7, Application.loadedLevelName, "Poll_" + CurrentPoll.PollID + "_Completed" );
		
	}


	/// <summary>
	/// Clears the old panels before building the new poll's panels. Poppulate runs synchronously up
	/// to its yield, then the navigation state is reset to question 1.
	/// </summary>
	public void ShowNextPoll()
	{
		NukeThemAll();

		//Request from API for Next
		CurrentPoll = PollAPI.Instance.GetNextPoll();

		StartCoroutine( Poppulate() );

		//Set Everything here to restart
		MaxOptionCount = 2;
		CanMove = false;
		MoveQuestionIndex = 0;
		CurrentIndex = 1;
		CatchCurrent();
	}

	/// <summary>
	/// Called when the "completed poll" prompt is declined. It allows free swiping until a slide
	/// lands back on this question.
	/// </summary>
	public void ResetMoveForShowingResult()
	{
		CanMove = true;
		MoveQuestionIndex = CurrentIndex;
	}

	public void NukeThemAll()
	{
		foreach (Transform HTP in HeaderParent.transform)
		{
			Destroy( HTP.gameObject );
		}

		foreach (Transform QTP in QuestionParent.transform)
		{
			Destroy( QTP.gameObject );
		}

		foreach (Transform OCP in ContainerParent.transform)
		{
			Destroy( OCP.gameObject );
		}

		foreach (Transform OWP in WinnerParent.transform)
		{
			Destroy( OWP.gameObject );
		}

		foreach (Transform PRP in ResultParent.transform)
		{
			Destroy( PRP.gameObject );
		}

		// The first three BG children are kept, and every added row from index 3 on is destroyed.
		// Destroy is deferred, so childCount stays fixed during the loop: with 6 children, indices
		// 3, 4 and 5 go.
		for (int i = 0; i < BGParent.transform.childCount - 3; i++)
		{
			Destroy( BGParent.transform.GetChild(i + 3).gameObject );
		}

		IsVotedCount = null;
		MaxOptionCount = 2;
		CanMove = false;
		MoveQuestionIndex = 0;
	}

	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			// Swipe positions are in viewport space, so 0.2 is a fifth of the screen width
			// whatever the resolution.
			DragStartPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);	
		}
		if(Input.GetMouseButtonUp(0))
		{
			DragEndPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);	
			DeltaPos = DragStartPos.x - DragEndPos.x;
		}
		if( Mathf.Abs(DeltaPos) >= 0.2f)
		{
			// A leftward finger motion (start right of end) calls MoveLeft, bringing in the next
			// question. A rightward motion calls MoveRight.
			if(DragStartPos.x > DragEndPos.x)
			{	
				if( CanDrag == true)
				{
					MoveLeft();
					DeltaPos = 0;
					DragCompleted = false;
				}

			}
			else if(DragStartPos.x < DragEndPos.x)
			{
				if( CanDrag == true)
				{
					MoveRight();
					DeltaPos = 0;
					DragCompleted = false;
				}

			}

		}

		// Escape is ignored while a general popup is shown. It closes the charm panel if that is
		// open, otherwise it returns to the hub.
		if(Input.GetKeyDown(KeyCode.Escape) && GeneralPopup.InDisplay == false)
		{
			if(CharmsUpdater.isOpen)
			{
				EventHandler.TriggerEvent(EEventID.EVENT_CLOSE_CHARM, null);
			}
			else
			{
				transform.FindChild("Logo").GetComponent<BacktoHub>().BackToHub();	
			}

		}

	}

	public void MoveLeft()
	{
		// Any of these popup clones under the root blocks navigation, and no sound plays.
		if(transform.root.FindChild("ExitPopUp(Clone)") != null||
			transform.root.FindChild("GeneralPopUp(Clone)") != null||
			transform.root.FindChild("ShowCharmPopUp(Clone)")!= null)
		{
			return;
		}
		else
		{
			SoundManager.Instance.PlayClip("Sound/SFX/Tap_4", 1f, false);
		}

		// True when moving past the last question.
		bool NextPollCheck =  ( currentIndex+1 ) > CurrentPoll.Questions.Count;

		// Once every question is voted on in an active poll with more polls waiting, the move is
		// replaced by the "completed poll" prompt. Unless CanMove was set by declining it, the
		// prompt appears on each swipe.
		if( CurrentPoll.Questions.FindIndex(pdata => pdata.IsVoted == false) == -1 && CanMove == false && PollAPI.Instance.HaveMorePolls() && CurrentPoll.IsActive)
		{
			GameObject go = Instantiate(Resources.Load("Prefabs/GeneralPopUp")) as GameObject;
			go.transform.SetParent(GameObject.Find("Canvas").transform, false);
			go.GetComponent<GeneralPopup>().ShowYesNo(LocalizationManager.Instance.GetText("completed_poll"), new UnityEngine.Events.UnityAction(ShowNextPoll), new UnityEngine.Events.UnityAction(ResetMoveForShowingResult));
		}
		else if( NextPollCheck && !CurrentPoll.IsActive && PollAPI.Instance.HaveMorePolls())
		{
			// An inactive poll skips directly to the next poll when swiped past its end.
			ShowNextPoll();
		}		
		else
		{
			if( CurrentPoll.Questions.Count == 1 )
			{
				CanMove = false;
				return;
			}

			if (DragCompleted)
			{
				DragCompleted = false;
			}
			if (DragCompleted == false && CanDrag)
			{
				CanDrag = false;
				MultiplicationFactor = -1 ;

				// Wraps forward: with 3 questions, moving left from 3 brings in question 1.
				NextIndex = CurrentIndex + 1;
				if (NextIndex > CurrentPoll.Questions.Count)
				{
					NextIndex = 1;
				}

				NextHeader = HeaderParent.transform.FindChild("HeaderTextPanel" + NextIndex).gameObject;
				NextQuestion = QuestionParent.transform.FindChild("QuestionTextPanel" + NextIndex).gameObject;
				NextContainer = ContainerParent.transform.FindChild("OptionContainerPanel" + NextIndex).gameObject;
				NextWinner = WinnerParent.transform.FindChild("WinnerPanel"+NextIndex).gameObject;
				NextResult = ResultParent.transform.FindChild("ResultPanel"+NextIndex).gameObject;

				// SetPos puts the incoming panels one width to the right (factor -1 gives +2360),
				// and Move slides them to 0.
				SetPos();
				StartCoroutine( Move( MoveFinished ) );
				// Example: declined at question 2 of 3. The slides to 3 and to 1 keep CanMove
				// true, and the slide to 2 clears it, so the next swipe prompts again.
				if (NextIndex == MoveQuestionIndex)
				{
					CanMove = false;
				}
			}
		}
	}

	public void MoveFinished()
	{
		CanDrag = true;
		if(CurrentWinner.transform.GetComponent<CanvasGroup>().alpha==1)
		{
			if(WinnerParent.transform.parent.GetComponent<IgnoreRaycast>()!= null)
			{
				Destroy(WinnerParent.transform.parent.GetComponent<IgnoreRaycast>());
			}
		}
		else
		{
			if(WinnerParent.transform.parent.GetComponent<IgnoreRaycast>()== null)
			{
				WinnerParent.transform.parent.gameObject.AddComponent<IgnoreRaycast>();
			}
		}
	}

	public void MoveRight()
	{
		if(transform.root.FindChild("ExitPopUp(Clone)") != null||
			transform.root.FindChild("GeneralPopUp(Clone)") != null||
			transform.root.FindChild("ShowCharmPopUp(Clone)")!= null)
		{
			return;
		}
		else
		{
			SoundManager.Instance.PlayClip("Sound/SFX/Tap_4", 1f, false);
		}

		bool NextPollCheck =  ( currentIndex-1 ) <= 0;
		//Check if Polls Ended here


		if( CurrentPoll.Questions.FindIndex(pdata => pdata.IsVoted == false) == -1 && CanMove == false && PollAPI.Instance.HaveMorePolls() && CurrentPoll.IsActive)
		{
			GameObject go = Instantiate(Resources.Load("Prefabs/GeneralPopUp")) as GameObject;
			go.transform.SetParent(GameObject.Find("Canvas").transform, false);
			go.GetComponent<GeneralPopup>().ShowYesNo(LocalizationManager.Instance.GetText("completed_poll"), new UnityEngine.Events.UnityAction(ShowNextPoll), new UnityEngine.Events.UnityAction(ResetMoveForShowingResult));

		}
		else if( NextPollCheck && !CurrentPoll.IsActive && PollAPI.Instance.HaveMorePolls())
		{
			ShowNextPoll();
		}
		else
		{
			if( CurrentPoll.Questions.Count == 1 )
			{
				CanMove = false;
				return;
			}

			if (DragCompleted)
			{
				DragCompleted = false;
			}

			if (DragCompleted == false && CanDrag)
			{
				CanDrag = false;
				MultiplicationFactor = 1;

				// Wraps backward: from question 1 the last question comes in.
				NextIndex = CurrentIndex - 1;
				if (NextIndex <= 0)
				{
					NextIndex = CurrentPoll.Questions.Count;
				}
				NextHeader = HeaderParent.transform.FindChild("HeaderTextPanel" + NextIndex).gameObject;
				NextQuestion = QuestionParent.transform.FindChild("QuestionTextPanel" + NextIndex).gameObject;
				NextContainer = ContainerParent.transform.FindChild("OptionContainerPanel" + NextIndex).gameObject;

				NextWinner = WinnerParent.transform.FindChild("WinnerPanel"+NextIndex).gameObject;
				NextResult = ResultParent.transform.FindChild("ResultPanel"+NextIndex).gameObject;

				SetPos();
				StartCoroutine( Move( MoveFinished ) );
				if (NextIndex == MoveQuestionIndex)
				{
					CanMove = false;
				}
			}
		}
	}

	public void SetPos()
	{
		// Places the incoming set one panel width on the side it enters from: +2360 for MoveLeft
		// and -2360 for MoveRight. The header keeps its y offset, scaled by the same factor.
		NextHeader.transform.localPosition = new Vector3(2360f, 137f,0f) * -MultiplicationFactor;
		NextQuestion.transform.localPosition = new Vector3(2360f, 0f, 0f) * -MultiplicationFactor;
		NextContainer.transform.localPosition = new Vector3(2360f, 0f, 0f) * -MultiplicationFactor;
		NextWinner.transform.localPosition = new Vector3(2360f, 0f, 0f) * -MultiplicationFactor;
		NextResult.transform.localPosition = new Vector3(2360f, 0f, 0f) * -MultiplicationFactor;
	}

	/// <summary>
	/// Each frame moves tempPos toward 0 by Speed·deltaTime, and the outgoing panels follow one
	/// width behind. Example: Speed 4720 at 60 fps moves about 78.7 units per frame, so a slide
	/// takes about 0.5 s.
	/// </summary>
	IEnumerator Move(Action completionHandler)
	{
		var TargetPos = 0f;
		var tempPos = NextQuestion.transform.localPosition.x;
		bool loop = true;


		while (loop)
		{
			tempPos += Speed * Time.deltaTime * MultiplicationFactor;
			// The clamp lands exactly on 0, so the equality test below is reached.
			if (MultiplicationFactor == 1)
			{
				if (tempPos >= 0)
				{
					tempPos = 0;
				}
			}
			else
			{
				if (tempPos <= 0)
				{
					tempPos = 0;
				}
			}

			NextHeader.transform.localPosition = new Vector3(tempPos, 137f, 0f);
			NextQuestion.transform.localPosition = new Vector3(tempPos, 0f, 0f);
			NextContainer.transform.localPosition = new Vector3(tempPos, 0f, 0f);
			NextWinner.transform.localPosition = new Vector3(tempPos, 0f, 0f);
			NextResult.transform.localPosition = new Vector3(tempPos, 0f, 0f);


		
			CurrentHeader.transform.localPosition = new Vector3( tempPos + 2360 *  MultiplicationFactor , 137f, 0f);
			CurrentQuestion.transform.localPosition = new Vector3(tempPos + 2360 * MultiplicationFactor, 0f, 0f);
			CurrentContainer.transform.localPosition = new Vector3(tempPos + 2360 * MultiplicationFactor, 0f, 0f);
			CurrentResult.transform.localPosition = new Vector3(tempPos + 2360 * MultiplicationFactor, 0f, 0f);
			CurrentWinner.transform.localPosition = new Vector3(tempPos + 2360 * MultiplicationFactor, 0f, 0f);


			if (tempPos == TargetPos)
			{

				// The outgoing set is parked at x = NextIndex·2360 before the references swap. The
				// new current set is then pinned to exactly 0.
				CurrentHeader.transform.localPosition = new Vector3(NextIndex * 2360, 137f, 0f);
				CurrentQuestion.transform.localPosition = new Vector3(NextIndex * 2360, 0f, 0f);
				CurrentContainer.transform.localPosition = new Vector3(NextIndex * 2360, 0f, 0f);
				CurrentWinner.transform.localPosition = new Vector3(NextIndex * 2360, 0f, 0f);
				CurrentResult.transform.localPosition = new Vector3(NextIndex * 2360, 0f, 0f);

				CurrentIndex = NextIndex;
				CurrentHeader = NextHeader;
				CurrentQuestion = NextQuestion;
				CurrentContainer = NextContainer;
				CurrentWinner = NextWinner;
				CurrentResult = NextResult;


				CurrentHeader.transform.localPosition = new Vector3(0f, 137f, 0f);
				CurrentQuestion.transform.localPosition = new Vector3(0f, 0f, 0f);
				CurrentContainer.transform.localPosition = new Vector3(0f, 0f, 0f);
				CurrentWinner.transform.localPosition = new Vector3(0f, 0f, 0f);
				CurrentResult.transform.localPosition = new Vector3(0f, 0f, 0f);


				DragCompleted = true;
				loop = false;
				completionHandler();
			}

			yield return null;
		}
	}

	/// <summary>
	/// Alpha follows SmoothStep from 1 to 0. SmoothStep clamps t, so the last frame gives exactly
	/// 0. The halfway callback fires once, on the first frame past half the time. With time ≤ 0 the
	/// loop is skipped: halfway never fires and the completion callback runs at once.
	/// </summary>
	public IEnumerator FadeOutCanvasGroup( GameObject Go, float time , Action completionHandler, Action halfwayComplete)
	{
		float tempTime = 0;
		float Totaltime = time;
		bool halfwayDone = false;
		var CG = Go.GetComponent<CanvasGroup>();

		while (tempTime < Totaltime)
		{
			tempTime += Time.deltaTime;
			CG.alpha = Mathf.SmoothStep(1f, 0f, tempTime / Totaltime);

			if(tempTime / Totaltime > 0.5f && halfwayDone == false)
			{
				if( halfwayComplete != null )
					halfwayComplete();

				halfwayDone =true;
			}
			yield return null;
		}
		if( completionHandler!= null )
			completionHandler();

	}

	/// <summary>
	/// Mirrors the fade-out from 0 to 1. The final frame gives alpha exactly 1, which the alpha ==
	/// 1 checks in Poppulate and MoveFinished rely on.
	/// </summary>
	public IEnumerator FadeInCanvasGroup( GameObject Go, float time , Action completionHandler)
	{
		float tempTime = 0;
		float Totaltime = time;
		var CG = Go.GetComponent<CanvasGroup>();

		while (tempTime < Totaltime)
		{
			tempTime += Time.deltaTime;
			CG.alpha = Mathf.SmoothStep(0f, 1f, tempTime / Totaltime);
			yield return null;
		}
		if( completionHandler!= null )
			completionHandler();
	}




}
