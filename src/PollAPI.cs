/*
 * Talks to a remote poll service with Unity WWW POST requests, each run as a coroutine on a
 * MonoBehaviour found under the "Loader" object. Init loads or creates the local vote cache file
 * and then authenticates; a successful authentication stores the access key and commits any cached
 * votes that are still unposted. RequestCampaign fetches the campaign list, then each visible
 * poll's details and, when needed, its vote counts, keeps the polls whose start date has passed,
 * and raises OnApiQueryCompleted or OnApiError. Vote records choices in the cache against each
 * poll's vote limit, and Commit posts the unposted ones. Callers step through the loaded polls
 * with HaveMorePolls and GetNextPoll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using SimpleJSON;
using WyrmTale;
using JSON = WyrmTale.JSON;

using System;
using System.Text;

using System.Security.Cryptography;

/// <summary>
/// Lazily created singleton. Init must run before any other call, because it sets the
/// MonoBehaviour, the cache and the base URL that every request uses.
/// </summary>
public class PollAPI
{
	public delegate void ApiErrorDelegate();

	public delegate void ApiQuerySuccessResponse();
	
	public delegate void VoteResponseDelegate(string result, string pollId, string questionId);
	
	/// <summary>
	/// These strings are passed as the first argument of OnVoteResponseCompleted so that listeners
	/// can tell the outcomes apart.
	/// </summary>
	public const string RESULT_VOTE_EXCEEDED = "Vote_Limt_Reached";
	
	public const string RESULT_VOTE_QUEUED = "Vote_Queued_For_Commit";
	
	public const string RESULT_VOTE_COMMITED = "Vote_Queued_Commited";
	
	/// <summary>
	/// Index into mLoadedPolls of the last poll handed out. Init sets it to -1, so the first
	/// GetNextPoll returns index 0.
	/// </summary>
	private int m_CurrentPoll;
	
	/// <summary>
	/// Request methods set this to Requesting, and TimeOut acts only while it has that value.
	/// </summary>
	private EApiState m_CurrentState;
	
	private MonoBehaviour m_Mono;
	
	private string m_apiURL;
	
	private string m_apiVoteURL;

	/// <summary>
	/// Key returned by the authentication call and sent as the x-access-token header when votes are
	/// cast. It is emptied when authentication fails and replaced after a 401 response.
	/// </summary>
	private static string m_apiKey;


	private static PollAPI m_Instance;
	
	private UserChoiceCache m_Cache;
	
	/// <summary>
	/// Null until a poll load finishes. HaveMorePolls, GetNextPoll and GetRemainingVotes read it
	/// directly, so calling them before the load completes throws NullReferenceException.
	/// </summary>
	private List<Poll> mLoadedPolls;
	
	
	public static event PollAPI.ApiQuerySuccessResponse OnApiQueryCompleted;
	
	public static event PollAPI.VoteResponseDelegate OnVoteResponseCompleted;
	
	public static event PollAPI.ApiErrorDelegate OnApiError;
	
	/// <summary>
	/// Set to true only right after OnApiQueryCompleted fires. Each reset to false sits inside an
	/// OnApiError null check, so with no error listener it keeps its old value.
	/// </summary>
	public bool isApiQueryCompleted = false;
	
	public List<Poll> LoadedPolls
	{
		get
		{
			return this.mLoadedPolls;
		}
	}
	
	
	public static PollAPI Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new PollAPI();
			}
			return m_Instance;
		}
	}
	
	
	public int CurrentPoll
	{
		get
		{
			return this.m_CurrentPoll;
		}
		set
		{
			this.m_CurrentPoll = value;
		}
	}
	
	private PollAPI()
	{
	}
	
	public void Init()
	{
		this.m_CurrentPoll = -1;
		// The first MonoBehaviour on Loader or its children hosts every coroutine here, so
		// deactivating or destroying that object stops all pending requests.
		this.m_Mono = GameObject.Find("Loader").GetComponentInChildren<MonoBehaviour>();
		m_CurrentState = EApiState.None;
		this.m_Cache = new UserChoiceCache();
		// On first run an empty cache file is written so that later loads find one. Otherwise the
		// votes from an earlier session come back, and the Commit made after authentication posts
		// any that are still unposted.
		if (!File.Exists(Application.persistentDataPath + "/PollCache.JSON"))
		{
			this.m_Cache.SaveToFile(Application.persistentDataPath + "/PollCache.JSON");
		}
		else
		{
			this.m_Cache.LoadFromFile(Application.persistentDataPath + "/PollCache.JSON");
		}
        m_apiURL = "https://pollservice.example/polls/";
        
		m_Mono.StartCoroutine(this.GetAuthentication());
	}
	
	public void RequestCampaign()
	{
		this.m_Mono.StartCoroutine(this.GetAllPolls());
	
	}
	
	public bool HaveMorePolls()
	{
		// Example: with 3 polls loaded and m_CurrentPoll at 1, the check is 2 < 3, so it returns
		// true.
		return this.m_CurrentPoll + 1 < this.mLoadedPolls.Count;
	}
	
	public Poll GetNextPoll()
	{
		// The index keeps advancing past the end, so once GetNextPoll returns null, later calls
		// also return null and HaveMorePolls stays false.
		this.m_CurrentPoll++;
		if (this.m_CurrentPoll < this.mLoadedPolls.Count)
		{
			return this.mLoadedPolls[this.m_CurrentPoll];
		}
		return null;
	}
	
	/// <summary>
	/// Ids are turned into strings because cache entries and all id comparisons use strings.
	/// </summary>
	public void Vote(int PollID, int PqID, int ChoiceID, Question VoteQuestion)
	{
		this.Vote(PollID.ToString(), PqID.ToString(), ChoiceID.ToString(), VoteQuestion);
	}
	
	
	public void Vote(string PollID, string PqID, string ChoiceID, Question VoteQuestion)
	{
		// The result is the poll's limit minus the cached choices for this question. With a limit
		// of 3: two cached choices give 1, so this vote is cached and RESULT_VOTE_EXCEEDED is
		// raised because it uses the last slot. No cached choices give 3, and the vote is cached
		// silently. Three cached choices give 0, which fails the second test, so the vote is only
		// logged as an error and is not cached.
		int remaining_votes = GetRemainingVotes(PollID, PqID);
		Debug.Log("Remaining vote count : " + (remaining_votes - 1).ToString());
		if (remaining_votes == 1)
		{
			Debug.Log("Vote limit reached with this vote : Cannot vote");
			this.CacheVote(PollID, PqID, ChoiceID);
			if( OnVoteResponseCompleted != null )
			{
				// The question id reported here comes from VoteQuestion.PQID, not from the PqID
				// argument.
				OnVoteResponseCompleted(RESULT_VOTE_EXCEEDED, PollID, VoteQuestion.PQID.ToString());
			}
			
		}
		else if ((remaining_votes - 1) >= 0)
		{
			Debug.Log("Under vote limit : Can vote");
			this.CacheVote(PollID, PqID, ChoiceID);
		}
		else
		{
			Debug.LogError("Vote limit exceeded : Cannot vote");
		}
		// The question is marked as voted in every branch, including when the vote was refused.
		VoteQuestion.IsVoted = true;
	}
	
	public void Commit()
	{
		Debug.Log("Commiting votes...");
		// Only choices that are not yet posted are sent. With none pending, no request is made.
		List<UserChoice> posts = this.m_Cache.mChoices.FindAll((UserChoice pData) => {
			return pData.Posted == false;
		});
		if ( posts.Count > 0)
		{
			this.m_Mono.StartCoroutine( this.CastVote( posts.ToArray()));
		}
	}
	
	
	/// <summary>
	/// Loads campaigns, then waits on each visible poll's detail request one at a time.
	/// mLoadedPolls is replaced only after every poll has been handled.
	/// </summary>
	private IEnumerator GetAllPolls()
	{
		this.m_CurrentState = EApiState.Requesting;
		
		
		StringBuilder urlBuilder = new StringBuilder(this.m_apiURL);
		urlBuilder.Append("getpolls");
		
		
		string contentURL = urlBuilder.ToString();
		
		Debug.LogFormat("Calling API : {0}", contentURL);
		
		
		Dictionary<string, string> postHeader = new Dictionary<string, string>();
		postHeader.Add("Content-Type", "application/json");
		
		JSON body = new JSON();
		body["campaignId"] = null;
		body["brandId"] = "EverAfterHigh";
		// The locale comes from the current UI language through GetLocale.
		body["locale"] = GetLocale();
		string jString = body.serialized;
		
		System.Text.UTF8Encoding encoder = new System.Text.UTF8Encoding();
		
		WWW webRequest = new WWW(contentURL, encoder.GetBytes(jString), postHeader);
		
		yield return webRequest;
		
		// After the yield the request has finished, so the error string alone decides between the
		// success path and the error path.
		if (webRequest.isDone && string.IsNullOrEmpty(webRequest.error))
		{
			
			Debug.LogFormat("API Response : \n{0}", webRequest.text);
			
			m_CurrentState = EApiState.Requesting;
			var node = JSONNode.Parse(webRequest.text);
			
			if (node != null)
			{
				JSONArray jCampaignsArray = null;
				bool isError = false;
				try
				{
					// A Campaigns value that is not an array makes this cast throw. The catch then
					// raises OnApiError and ends the coroutine without touching mLoadedPolls.
					jCampaignsArray = (JSONArray)node["Campaigns"];   
				}
				catch(Exception e)
				{
					Debug.Log(e.Message);
					isError = true ;
					if( OnApiError != null )
					{
						OnApiError();
						isApiQueryCompleted = false;
					}
					yield break;
				}
				
				List<Poll> PollList = new List<Poll>();
				for (int i = 0 ; i < jCampaignsArray.Count ; i++)
				{
					JSONArray jPollArray = (JSONArray)jCampaignsArray[i]["Campaign"]["Polls"];
					
					for (int pollIter = 0 ; pollIter < jPollArray.Count ; pollIter++)
					{
						string id = (string)jPollArray[pollIter]["pollId"];
						
						
						// Polls whose showPoll flag is false are skipped before any detail request
						// is made.
						bool canShow = jPollArray[pollIter]["PollOptions"]["showPoll"].AsBool;
						if (!canShow)
						{
							continue;
						}
						
						// Each campaign's start and end dates are passed down, and GetPollData
						// copies them onto the poll.
						var pollRoutine = m_Mono.StartCoroutine<Poll>(GetPollData(id, (string)jCampaignsArray[i]["Campaign"]["startDate"], (string)jCampaignsArray[i]["Campaign"]["endDate"]));
					   
						
						yield return pollRoutine.coroutine;
						
						Debug.Log(pollRoutine.Result);
						
						
						// This try covers reading the result and parsing the date. StartDate is
						// split on '-' into year, month and day, so any part that int.Parse
						// rejects lands in the catch.
						try
						{
							if( pollRoutine.Result != null)
							{
								Poll pollResult = pollRoutine.Result;
								pollResult.BrandID = (string)jCampaignsArray[i]["Campaign"]["brandId"];
								DateTime CurrentDate = DateTime.UtcNow;

								string[] sDate = pollResult.StartDate.Split('-');
								DateTime PollStartDate = new DateTime(int.Parse(sDate[0]), int.Parse(sDate[1]), int.Parse(sDate[2]));
								
								// A poll is kept only if it may be shown and the current UTC time
								// is later than midnight of its start date. The end date is not
								// checked here.
								if (pollResult.CanShow && DateTime.Compare(CurrentDate, PollStartDate) > 0)
								{
									PollList.Add(pollResult);
									Debug.Log(PollList.Count);
								}
					  
							}
							
						}
						catch( Exception e)
						{
							Debug.Log(e.Message);
							// The coroutine stops only when an error listener exists. With no
							// listener, the loop goes on to the next poll.
							if( OnApiError != null )
							{
								OnApiError();
								isApiQueryCompleted = false;
								yield break;
							}
						}
					   
						
					}
				}

				mLoadedPolls = PollList;

				// An empty list is reported through OnApiError. The error path is also taken when
				// no completion listener is attached.
				if (OnApiQueryCompleted != null && mLoadedPolls.Count > 0)
				{
					OnApiQueryCompleted();
					isApiQueryCompleted = true;
				}
				else if ( OnApiError != null)
				{
					OnApiError();
					isApiQueryCompleted = false;
				}

			}
			else
			{   
				if( OnApiError != null)
				{
					OnApiError();
					isApiQueryCompleted = false;
				}
			}
			
		}
		else if (!string.IsNullOrEmpty(webRequest.error))
		{
			if(OnApiError != null )
			{
				OnApiError();
				isApiQueryCompleted = false;
			}
		}
		
	}
	
	
	/// <summary>
	/// Builds a full Poll from the detail response and hands it back as the coroutine's last
	/// yielded value rather than as a return value. Failures are thrown instead of being reported
	/// through OnApiError.
	/// </summary>
	private IEnumerator GetPollData(string pollID, string start, string end)
	{
		
		
		StringBuilder urlBuilder = new StringBuilder(this.m_apiURL);
		this.m_CurrentState = EApiState.Requesting;
		
		urlBuilder.Append("getpolldetails");
		
		string contentURL = urlBuilder.ToString();
		
		Debug.LogFormat("Requesting for poll : {0} using {1}", pollID, contentURL);
		
	
		Dictionary<string, string> postHeader = new Dictionary<string, string>();
		postHeader.Add("Content-Type", "application/json");
		
		
		JSON body = new JSON();
		body["pollId"] = pollID;
		string jString = body.serialized;
		
		System.Text.UTF8Encoding encoder = new System.Text.UTF8Encoding();
		
		WWW webRequest = new WWW(contentURL, encoder.GetBytes(jString), postHeader);

		yield return webRequest;
		
		Poll resultPoll = new Poll();
		if (webRequest.isDone && string.IsNullOrEmpty(webRequest.error))
		{
			
			Debug.LogFormat("Question Request :\n{0}", webRequest.text);
			
			var root = JSONNode.Parse(webRequest.text);
			// The detail response holds a single poll object under "Polls".
			var node = root["Polls"];
			
			if (node != null)
			{

				resultPoll.StartDate = start;
				resultPoll.EndDate = end;

				resultPoll.PollID = node["pollId"].AsInt;
				resultPoll.Title = (string)node["title"];
				resultPoll.SubTitle = (string)node["subTitle"];
				resultPoll.AccessControl = (string)node["accessControl"];
				resultPoll.FirstShowResults = node["firstShowresults"].AsBool;
				resultPoll.ThanksMessage = (string)node["pollThanksMsg"];
				resultPoll.WinnerMessage = (string)node["pollWinnerMsg"];
				resultPoll.WinnerVideoThumb = (string)node["pollWinnerVideoThumb"];
				resultPoll.WinnerOoyalaID = (string)node["pollWinnerVideoId"];
				
				resultPoll.IsLocked = node["PollOptions"]["lockVotes"].AsBool;
				resultPoll.ChangeVote = node["PollOptions"]["changeVotes"].AsBool ;
				resultPoll.ShowVoteCount = node["PollOptions"]["showVoteCount"].AsBool;
				resultPoll.AllowMultipleChoices = node["PollOptions"]["allowMultiChoice"].AsBool;
				resultPoll.LimitVote = node["PollOptions"]["limitVotes"].AsInt;
				resultPoll.CanShow = node["PollOptions"]["showPoll"].AsBool;
				resultPoll.HoldResults = node["PollOptions"]["holdResults"].AsBool;
				// This assignment overrides the top-level firstShowresults value read above, so
				// the PollOptions flag is the one that takes effect.
				resultPoll.FirstShowResults = node["PollOptions"]["firstShowresults"].AsBool;
								   
				JSONArray questionsNode = (JSONArray)node["Questions"];
				List<Question> questionList = new List<Question>();
				
				for (int i = 0 ; i < questionsNode.Count ; i++)
				{
					Question newQuestion = new Question();
					
					newQuestion.PQID = questionsNode[i]["questionId"].AsInt;
					
					newQuestion.QuestionDesc = (string)questionsNode[i]["questionText"];
					
					JSONArray answerNodes = (JSONArray)questionsNode[i]["Choices"];
					
					List<Answer> answerList = new List<Answer>();
					for (int j = 0 ; j < answerNodes.Count ; j++)
					{
						Answer newAnswer = new Answer();
						
						newAnswer.ID = answerNodes[j]["choiceID"].AsInt;
						newAnswer.Text = (string)answerNodes[j]["choiceText"];
						newAnswer.ThumbNail = (string)answerNodes[j]["mediaUrl"];
						
						newAnswer.Type = (string)answerNodes[j]["mediaType"];
						newAnswer.Caption = (string)answerNodes[j]["mediaCaption"];
						newAnswer.OoyalaID = (string)answerNodes[j]["ooyalaEmbedCode"];
						
						// A question counts as voted if any cached choice matches its question id
						// and this answer id. The poll id is not compared.
						int cachedChoiceIndex = m_Cache.mChoices.FindIndex((UserChoice pData) => {
							return pData.QuestionID == newQuestion.PQID.ToString() && pData.SelectedAnswer == newAnswer.ID.ToString();
						});
						if( cachedChoiceIndex > -1)
						{
							newQuestion.IsVoted = true;
						}
						
						answerList.Add(newAnswer);
					}
					newQuestion.Answers = answerList;
					questionList.Add(newQuestion);
				}
				
				resultPoll.Questions = questionList;

				// Vote counts are fetched unless the poll is active, holds its results and does
				// not show results first.
				if (resultPoll.IsActive == false || resultPoll.HoldResults == false || resultPoll.FirstShowResults == true)
				{
					var voteCountRoutine = m_Mono.StartCoroutine<Poll>(UpdateVoteCounts(resultPoll));

					yield return voteCountRoutine.coroutine;


					try
					{
						if( voteCountRoutine.Result != null )
						{

							// When the vote-count result is null, resultPoll keeps its details
							// without counts and is still returned.
							resultPoll = voteCountRoutine.Result;

							//Set total 
							foreach( Question q in resultPoll.Questions )
							{
								q.CalculateVotesTotal();
							}

						}
					}
					catch (Exception e)
					{
						Debug.Log(e.Message);
						if (OnApiError != null)
						{
							OnApiError();
							isApiQueryCompleted = false;
							yield break;
						}
					}
				}

				
				yield return resultPoll;
				
				
				
			}
			else
			{
				 
				throw new APIException("GetPollData : Unable to parse Json.");
			}
			
		}
		else if(!string.IsNullOrEmpty(webRequest.error))
		{
			
			throw new APIException("GetPollData : Cannot retreive Json");
			
			
		}
	}
	
	/// <summary>
	/// Posts the given choices in one request. On success it marks them posted, saves the cache and
	/// raises RESULT_VOTE_COMMITED.
	/// </summary>
	private IEnumerator CastVote(UserChoice[] Votes)
	{
		Debug.Log("Casting Votes");
		
		StringBuilder urlBuilder = new StringBuilder(this.m_apiURL);
		urlBuilder.Append("v1/");
		urlBuilder.Append("updatepollvote");
		
		
		string contentURL = urlBuilder.ToString();
		
		Debug.Log(contentURL);

		JSON body = new JSON();
		List<JSON> voteList = new List<JSON>();
		for (int i = 0 ; i < Votes.Length ; i++ )
		{
			JSON singleVote = new JSON();
			singleVote["pollId"] = Votes[i].PollID;
			singleVote["questionId"] = Votes[i].QuestionID;
			singleVote["choiceID"] = Votes[i].SelectedAnswer;
			// Each cached choice counts as exactly one vote.
			singleVote["voteCount"] = 1;
			voteList.Add(singleVote);
		}
		
		
		body["Votes"] = voteList.ToArray();
		string jString = body.serialized;
		Debug.Log(jString);
		
		
		
		Dictionary<string, string> postHeader = new Dictionary<string, string>();
		postHeader.Add("Content-Type", "application/json");
		// After a failed authentication this key is empty.
		postHeader.Add("x-access-token", m_apiKey);

		System.Text.UTF8Encoding encoder = new System.Text.UTF8Encoding();
		
		WWW webRequest = new WWW(contentURL, encoder.GetBytes(jString), postHeader);
		
		yield return webRequest;
		
		if (webRequest.isDone && string.IsNullOrEmpty(webRequest.error))
		{
			List<UserChoice> posts = this.m_Cache.mChoices.FindAll((UserChoice pData) => {
				return pData.Posted == false && Array.IndexOf(Votes, pData) > -1;
			});
			
			
			// Only the choices in the request body are marked posted; choices cached during the
			// request stay pending for the next Commit.
			foreach (UserChoice choice in posts)
			{
				choice.Posted = true;
			}
			// The cache is saved before DeleteLocalVotes runs, so the file is left in place if any
			// choice is still pending, and otherwise removed.
			m_Cache.SaveToFile(Application.persistentDataPath + "/PollCache.JSON");
			if( OnVoteResponseCompleted != null)
			{
				OnVoteResponseCompleted(RESULT_VOTE_COMMITED, string.Empty, string.Empty);
			}
			// delete local voting if there is no pending posting.
			DeleteLocalVotes();
			
		}
		// 401 : Unatuhorized access
		else if (webRequest.isDone && webRequest.error.Contains("401"))
		{
			var authenticationRoutine = m_Mono.StartCoroutine<string>(GetAuthentication());
		
			yield return authenticationRoutine.coroutine;

			try
			{
				
				m_apiKey = authenticationRoutine.Result;         
			}
			catch( Exception e)
			{
				Debug.Log(e.Message);
			}
		}
	}
	
	/// <summary>
	/// Removes both the file and the in-memory choices, posted or not. If the file is already gone,
	/// the list in memory is left as it is.
	/// </summary>
	public void HardDeleteVotes()
	{
		if (File.Exists(Application.persistentDataPath + "/PollCache.JSON"))
		{
			File.Delete(Application.persistentDataPath + "/PollCache.JSON");
			m_Cache.mChoices.Clear();
		}
	}
	
	
	/// <summary>
	/// Clears only when no choice is waiting to be posted. After a failed authentication, any
	/// unposted votes therefore stay in the cache and in the file.
	/// </summary>
	public void DeleteLocalVotes()
	{
		Debug.Log("deleting local cache");
		List<UserChoice> posts = m_Cache.mChoices.FindAll((UserChoice pData) => {
			return pData.Posted == false;
		});
		if ( posts.Count == 0 )
		{
			if (File.Exists(Application.persistentDataPath + "/PollCache.JSON"))
			{
				File.Delete(Application.persistentDataPath + "/PollCache.JSON");
				m_Cache.mChoices.Clear();
			}
		}
	}
	
	/// <summary>
	/// Sends a fresh random client id with its signature as a form body. On success the response
	/// text becomes the access key and pending votes are committed.
	/// </summary>
	private IEnumerator GetAuthentication()
	{

		StringBuilder urlBuilder = new StringBuilder( this.m_apiURL );
		urlBuilder.Append("v1/");
		urlBuilder.Append("authpoll");
		
		string contentURL = urlBuilder.ToString();
		
		// The id is 16 digits, each a random byte modulo 9, so every digit is in 0 to 8. For
		// example, a byte of 200 gives 200 % 9 = 2.
		string sClientID = GenerateClientID();
		// The signature is an HMAC-SHA256 over the decimal client ID string; the server gets the
		// same digits in the form body and can recompute it. Its key comes from the
		// GAME_POLL_SECRET setting, so none is built into the client.
		string hash = CreateToken( sClientID, Environment.GetEnvironmentVariable("GAME_POLL_SECRET"));
		
		long clientID;
		// A leading zero is lost here, e.g. "0123" gives 123, so the form body takes sClientID.
		long.TryParse(sClientID, out clientID);

		Debug.LogFormat("Calling API : {0}", contentURL );
		
		Dictionary<string, string> postHeader = new Dictionary<string, string>();
		postHeader.Add("Content-Type", "application/x-www-form-urlencoded");
		postHeader.Add("x-signature", hash );
		

		JSON body = new JSON();
		body["clientId"] = clientID;

		StringBuilder builder = new StringBuilder();
		builder.Append("clientId");
		builder.Append("=");
		builder.Append(sClientID);


		string jString = body.serialized;
		
		System.Text.UTF8Encoding encoder = new System.Text.UTF8Encoding();
		WWW ApiWebRequest = new WWW(contentURL, encoder.GetBytes(builder.ToString() ), postHeader);
		
		// The loop keeps yielding until the request reports that it is done.
		while (!ApiWebRequest.isDone)
		{
				Debug.Log("ApiWebRequest.isDone : " + ApiWebRequest.isDone);
				yield return ApiWebRequest;             
		}

		
		Debug.Log(" ApiWebRequest.error :  " + ApiWebRequest.error);

		if( ApiWebRequest.isDone && string.IsNullOrEmpty(ApiWebRequest.error))
		{  
			Debug.Log("API KEY received");
					
			// The key is the raw response text, stored without parsing.
			m_apiKey = ApiWebRequest.text;
			
					 // call commit after authentication
			this.Commit();       
		}
		else
		{
			Debug.Log("Authorization Failed!");
			m_apiKey = string.Empty;

			//Delete local votes since authorization failed
			DeleteLocalVotes();
		}

		
	}
	
	
	/// <summary>
	/// Fills in each answer's VoteCount from the vote response and yields the poll only on success.
	/// On failure it yields nothing.
	/// </summary>
	private IEnumerator UpdateVoteCounts(Poll poll)
	{
		Debug.Log("Updating vote count");
		
		StringBuilder urlBuilder = new StringBuilder( this.m_apiURL );
		urlBuilder.Append("getpollvote");
		
		string contentURL = urlBuilder.ToString();
		
		Debug.LogFormat("Calling API : {0}", contentURL );
		
		
		Dictionary<string, string> postHeader = new Dictionary<string, string>();
		postHeader.Add("Content-Type", "application/json");
		


		JSON body = new JSON();
		body["pollId"] = poll.PollID.ToString() ;
		
		string jString = body.serialized;
		
		System.Text.UTF8Encoding encoder = new System.Text.UTF8Encoding();
		
		WWW VoteCountWebRequest = new WWW(contentURL, encoder.GetBytes(jString), postHeader);
		
		while (!VoteCountWebRequest.isDone)
		{
			yield return VoteCountWebRequest;
		}
			

					  
		if (VoteCountWebRequest.isDone && string.IsNullOrEmpty(VoteCountWebRequest.error))
		{
							   
			Debug.LogFormat("API RESPONSE : \n{0}", VoteCountWebRequest.text );  
					
			// All answers of all questions are flattened into one list, so a choiceID is matched
			// across the whole poll. The first answer with that id gets the count.
			List<Answer> answerList = new List<Answer>();
			
			foreach (Question pollQuestion in poll.Questions)
			{
				foreach (Answer pollAnswer in pollQuestion.Answers)
				{
					answerList.Add(pollAnswer);
				}
			}
			
			var root = JSONNode.Parse(VoteCountWebRequest.text);
			var votesNode = (JSONArray)root["Votes"];
			
			for (int i = 0 ; i < votesNode.Count ; i++)
			{
				Answer result = answerList.Find((Answer pData) => {
					// Find runs synchronously inside the loop, so the lambda reads the current
					// value of i.
					return pData.ID == votesNode[i]["choiceID"].AsInt ;
				});
				
				if( result != null )
				{
					// Example: the entry {choiceID: 7, votes: 12} sets answer 7 to 12. Answers
					// without an entry keep their earlier count.
					result.VoteCount = votesNode[i]["votes"].AsInt;
					Debug.LogFormat("Answer : {0} \n Votes : {1}", result.ID, result.VoteCount);
				}
				else
				{
					Debug.LogError("Cannot find matching id");
				}
			}

			yield return poll;
			
		}
		else
		{
			Debug.Log("Dint go inside the loop");
		}
	}
	
	/// <summary>
	/// Each vote is appended and written to disk at once, so it survives a restart until it is
	/// posted.
	/// </summary>
	private void CacheVote(string PollID, string PqID, string ChoiceID)
	{
		UserChoice newChoice = new UserChoice();
		newChoice.PollID = PollID;
		newChoice.QuestionID = PqID;
		newChoice.SelectedAnswer = ChoiceID;
		newChoice.Posted = false;
		
		m_Cache.mChoices.Add(newChoice);
		
		m_Cache.SaveToFile(Application.persistentDataPath + "/PollCache.JSON");
	}
	
	private string GetLocale()
	{
		Debug.Log(LocalizationManager.Instance.GetCurrentLanguage());
		// The language code is lowercased first, so "FR" maps to "fr-fr". Any code not listed
		// falls back to "en-us".
		switch (LocalizationManager.Instance.GetCurrentLanguage().ToLower())
		{
			case "en": return "en-us";
			case "fr": return "fr-fr";
			case "it": return "it-it";
			case "es": return "es-lam";
			case "br": return "pt-br";
			case "de": return "de-de";
			case "ru": return "ru-ru";
			case "tr": return "tr-tr";
			case "pl": return "pl-pl";
		}
		
		return "en-us";
	} 
	
	private void TimeOut()
	{
		if (this.m_CurrentState == EApiState.Requesting)
		{
			this.m_CurrentState = EApiState.Ready;
			// StopAllCoroutines stops every coroutine on the shared MonoBehaviour, not only the
			// one that is currently requesting.
			this.m_Mono.StopAllCoroutines();
			if( OnApiError != null )
			{
				OnApiError();
				isApiQueryCompleted = false;
			}
		}
	}
	
	//generation of client ID
	
	private string GenerateClientID()
	{
		StringBuilder builder = new StringBuilder();
		using (RandomNumberGenerator random = RandomNumberGenerator.Create())
		{
			byte[] digit = new byte[1];
			for (int i = 0; i < 16; i++)
			{
				random.GetBytes(digit);
				builder.Append(digit[0] % 9);
			}
		}
		return builder.ToString();
	}
	
	//@CreateToken(String message, String secret)
	//encodeing using HMAC SHA256
	
	private string CreateToken(string message, string secret)
	{
		secret = secret ?? "";
		var encoding = new ASCIIEncoding();
		byte[] keyByte = encoding.GetBytes(secret);
		byte[] messageBytes = encoding.GetBytes(message);
		using (var hmacsha256 = new HMACSHA256(keyByte))
		{
			byte[] hashmessage = hmacsha256.ComputeHash(messageBytes);
			return Convert.ToBase64String(hashmessage);
		}
	}
	/// <summary>
	/// Counts the cached choices for this poll and question, whether posted or not. Example: a
	/// limit of 3 with 1 cached choice gives 2. If no loaded poll has this id, poll is null and the
	/// subtraction throws.
	/// </summary>
	public int GetRemainingVotes(string PollID, string QuestionID)
	{
		List<UserChoice> posts = m_Cache.mChoices.FindAll((UserChoice pData) => { return pData.PollID == PollID && pData.QuestionID == QuestionID;});
		
		Poll poll =  mLoadedPolls.Find((Poll pData)=>{ return pData.PollID.ToString() == PollID;});
		
		return (poll.LimitVote - posts.Count);
		
		
	}
	/// <summary>
	/// Marks every unposted choice as posted and saves the cache without any network call, then
	/// raises RESULT_VOTE_COMMITED with "dummy" ids.
	/// </summary>
	private void Dummy_Commit()
	{
		List<UserChoice> posts = this.m_Cache.mChoices.FindAll((UserChoice pData) => {
			return pData.Posted == false;
		});

		if (posts.Count > 0)
		{
			List<UserChoice> dummyposts = this.m_Cache.mChoices.FindAll((UserChoice pData) => {
				return pData.Posted == false;
			});
			
			
			foreach (UserChoice choice in dummyposts)
			{
				choice.Posted = true;
			}
			m_Cache.SaveToFile(Application.persistentDataPath + "/PollCache.JSON");			
			if (OnVoteResponseCompleted != null)
			{
				OnVoteResponseCompleted(RESULT_VOTE_COMMITED, "dummy", "dummy");
			}
		}
	}
	
	/// <summary>
	/// Issues a GET on the base URL and parses a "Polls" array that includes per-answer vote
	/// counts. Fixed start and end strings are set on every poll.
	/// </summary>
	private IEnumerator RequestDummyJSON(string campaingId)
	{
		
		mLoadedPolls = new List<Poll>();
		
		WWW NetStream = new WWW(m_apiURL);
		yield return NetStream;
		
		if (NetStream.isDone)
		{
			var root = JSONNode.Parse(NetStream.text);
			var pollArray = (JSONArray)root["Polls"];
			
			
			for (int i = 0 ; i < pollArray.Count ; i++)
			{
				Poll newPoll = new Poll();
				
				var node = pollArray[i];
				if (node != null)
				{
					newPoll.PollID = node["pollId"].AsInt;
					newPoll.Title = (string)node["title"];
					newPoll.SubTitle = (string)node["subTitle"];
					newPoll.AccessControl = (string)node["accessControl"];
					newPoll.FirstShowResults = node["firstShowresults"].AsBool;
					newPoll.ThanksMessage = (string)node["pollThanksMsg"];
					newPoll.WinnerMessage = (string)node["pollWinnerMsg"];
					newPoll.WinnerVideoThumb = (string)node["pollWinnerVideoThumb"];
					newPoll.WinnerOoyalaID = (string)node["pollWinnerVideoId"];
					
					newPoll.IsLocked = node["PollOptions"]["lockVotes"].AsBool;
					newPoll.ChangeVote = node["PollOptions"]["changeVotes"].AsBool ;
					newPoll.ShowVoteCount = node["PollOptions"]["showVoteCount"].AsBool;
					newPoll.AllowMultipleChoices = node["PollOptions"]["allowMultiChoice"].AsBool;
					newPoll.LimitVote = node["PollOptions"]["limitVotes"].AsInt;
					newPoll.CanShow = node["PollOptions"]["showPoll"].AsBool;
					newPoll.HoldResults = node["PollOptions"]["holdResults"].AsBool;
					
					
					
					JSONArray questionsNode = (JSONArray)node["Questions"];
					List<Question> questionList = new List<Question>();
					
					for (int j = 0 ; j < questionsNode.Count ; j++)
					{
						Question newQuestion = new Question();
						
						newQuestion.PQID = questionsNode[j]["questionId"].AsInt;
						
						newQuestion.QuestionDesc = (string)questionsNode[j]["questionText"];
						
						JSONArray answerNodes = (JSONArray)questionsNode[j]["Choices"];
						
						List<Answer> answerList = new List<Answer>();
						
						// The per-question total is summed from the answers and copied to each
						// answer. For example, answers with 3 and 5 votes each get an
						// AggrigateVote of 8.
						int totalVotes = 0;
						
						for (int k = 0 ; k < answerNodes.Count ; k++)
						{
							Answer newAnswer = new Answer();
							
							newAnswer.ID = answerNodes[k]["choiceID"].AsInt;
							newAnswer.Text = (string)answerNodes[k]["choiceText"];
							newAnswer.ThumbNail = (string)answerNodes[k]["mediaUrl"];
							newAnswer.VoteCount = answerNodes[k]["votes"].AsInt;
							
							newAnswer.Type = (string)answerNodes[k]["mediaType"];
							newAnswer.Caption = (string)answerNodes[k]["mediaCaption"];
							newAnswer.OoyalaID = (string)answerNodes[k]["ooyalaEmbedCode"];
							
							totalVotes += newAnswer.VoteCount;
							
							int cachedChoiceIndex = m_Cache.mChoices.FindIndex((UserChoice pData) => {
							return pData.QuestionID == newQuestion.PQID.ToString() && pData.SelectedAnswer == newAnswer.ID.ToString();
		});
							if( cachedChoiceIndex > -1)
							{
								newQuestion.IsVoted = true;
							}
							
							answerList.Add(newAnswer);
						}
						
						for(int k = 0 ; k < answerList.Count ; k++)
						{
							answerList[k].AggrigateVote = totalVotes;
						}
						
						newQuestion.Answers = answerList;
						questionList.Add(newQuestion);
					}
					
					newPoll.Questions = questionList;
					
					newPoll.StartDate = "2016-02-01T17:03:54";
					newPoll.EndDate = "2016-03-29T17:03:59";
					Debug.Log(newPoll);
					mLoadedPolls.Add(newPoll);
				}
			}

			// Completion fires even when the list is empty, and no error event is raised on this
			// path.
			if (OnApiQueryCompleted != null)
			{
				OnApiQueryCompleted();
				isApiQueryCompleted = true;
				Debug.LogError("API QUERY COMPLETED SUCCESSFULLY");
			}
		}
	}
	
	/// <summary>
	/// Only RESULT_VOTE_QUEUED is raised with "dummy" ids. The arguments are not read and nothing
	/// is cached.
	/// </summary>
	private void DummyVote(string PollID, string PqID, string[] choices, int[] counts)
	{
		if( OnVoteResponseCompleted != null)
		{
			OnVoteResponseCompleted(RESULT_VOTE_QUEUED, "dummy", "dummy");
		}
	}
}
