/*
 * Models polls fetched from a web service and their questions, and converts both to and from JSON.
 * A Poll holds settings, start and end dates, and an array of Question objects, and each Question
 * holds an array of Answer objects. The property setters decode HTML characters in text and cut
 * date strings at 'T'. The JSON operators write fields directly, so they skip that decoding and
 * cutting. IsActive and ToString parse the stored dates as year-month-day split on '-', so those
 * strings must have that form before either is called.
 */
using UnityEngine;
using System.Collections.Generic;
using WyrmTale;


public class Poll
{
    private string m_title;
    private string m_subTitle;
    private string m_startDate;
    private string m_winnerMessage;
    private string m_ThanksMessage;
    private string m_brandID;
    private string m_endDate;
    private string m_accessControl;
    private string m_winnerVideoThumb;
    private string m_winnerOoyalaID;
    private int m_pollID;
    private int m_limitVote;
    private bool m_firstShowResult;
    private bool m_showVoteCount;
    private bool m_isLocked;
    private bool m_changeVote;
    private bool m_allowMultipleChoices;
    private bool m_canShow;
    private bool m_holdResults;

    private Question[] m_questions;

    /// <summary>
    /// The poll id starts at -1 and the vote limit at 1 until set. The questions array stays null,
    /// so Questions and both JSON conversions need it set first.
    /// </summary>
    public Poll()
    {
        m_title = null;
        m_startDate = null;
        m_pollID = -1;
        m_brandID = null;
        m_firstShowResult = false;
        m_showVoteCount = false;
        m_endDate = null;
        m_isLocked = false;
        m_changeVote = false;
        m_limitVote = 1;
        m_accessControl = null;
        m_allowMultipleChoices = false;
    }

    public bool CanShow
    {
        get { return m_canShow; }
        set { m_canShow = value; }
    }
    public string WinnerOoyalaID
    {
        get { return m_winnerOoyalaID; }
        set { m_winnerOoyalaID = value; }
    }

    public string WinnerVideoThumb
    {
        get { return m_winnerVideoThumb; }
        set { m_winnerVideoThumb = value; }
    }

    public string Title
    {
        get { return m_title; }
        // The value is decoded before it is stored, so the getter returns decoded text.
        set { m_title = value.DecodeHtmlChars(); }
    }

    public string SubTitle
    {
        get { return m_subTitle; }
        set { m_subTitle = value.DecodeHtmlChars(); }
    }

    public string WinnerMessage
    {
        get { return m_winnerMessage; }
        set { m_winnerMessage = value.DecodeHtmlChars(); }
    }

    public string ThanksMessage
    {
        get { return m_ThanksMessage; }
        set { m_ThanksMessage = value.DecodeHtmlChars(); }
    }

    public bool HoldResults
    {
        get { return m_holdResults; }
        set { m_holdResults = value; }
    }
    public string StartDate
    {
        get { return m_startDate; }
        set
        {
            // Keeps only the text before the first 'T', so a timestamp of the form
            // year-month-dayThh:mm:ss leaves just year-month-day.
            string[] split = value.Split('T');
            //Must be yyy-mm-dd for DataTime
            m_startDate = split[0];
        }
    }

    public int PollID
    {
        get { return m_pollID; }
        set { m_pollID = value; }
    }

    public string BrandID
    {
        get { return m_brandID; }
        set { m_brandID = value; }
    }

    // Always Show Results
    public bool FirstShowResults
    {
        get { return m_firstShowResult; }
        set { m_firstShowResult = value; }
    }

    // Show Vote Count
    public bool ShowVoteCount
    {
        get { return m_showVoteCount; }
        set { m_showVoteCount = value; }
    }

    public string EndDate
    {
        get { return m_endDate; }
        set
        {
            string[] split = value.Split('T');
            //Must be yyy-mm-dd for DataTime
            m_endDate = split[0];
        }
    }

    public bool IsLocked
    {
        get { return m_isLocked; }
        set { m_isLocked = value; }
    }

    public bool ChangeVote
    {
        get { return m_changeVote; }
        set { m_changeVote = value; }
    }

    public int LimitVote
    {
        get { return m_limitVote; }
        set { m_limitVote = value; }
    }

    public string AccessControl
    {
        get { return m_accessControl; }
        set { m_accessControl = value; }
    }
    public bool AllowMultipleChoices
    {
        get { return m_allowMultipleChoices; }
        set { m_allowMultipleChoices = value; }
    }
    /// <summary>
    /// The getter returns a new list each call, so adding to or removing from the result does not
    /// change the poll; the setter copies the list into an array.
    /// </summary>
    public List<Question> Questions
    {
        get
        {
            return new List<Question>(m_questions);
        }
        set { m_questions = value.ToArray(); }
    }

    /// <summary>
    /// Builds start and end at midnight from the year, month and day parts and compares them with
    /// the current UTC time. The poll counts as active from the start of the start day through
    /// exactly midnight at the start of the end day; any later time on the end day gives false.
    /// </summary>
    public bool IsActive
    {
        get
        {
            System.DateTime UtcTime = System.DateTime.UtcNow;
            string[] splitString = m_startDate.Split('-');
            System.DateTime startDate = new System.DateTime(int.Parse(splitString[0]), int.Parse(splitString[1]), int.Parse(splitString[2]));

            splitString = m_endDate.Split('-');
            System.DateTime endDate = new System.DateTime(int.Parse(splitString[0]), int.Parse(splitString[1]), int.Parse(splitString[2]));

            if (System.DateTime.Compare(startDate, UtcTime) <= 0 && System.DateTime.Compare(UtcTime, endDate) <= 0)
                return true;

            return false;
        }
    }
    /// <summary>
    /// Parses both dates again the same way as IsActive, so their ToString output includes the
    /// midnight time and follows the current culture.
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        
        foreach (Question question in Questions)
        {
            builder.AppendFormat("{0}", question.ToString());
        }

        string[] splitString = m_startDate.Split('-');
        System.DateTime startDate = new System.DateTime(int.Parse(splitString[0]), int.Parse(splitString[1]), int.Parse(splitString[2]));

        splitString = m_endDate.Split('-');
        System.DateTime endDate = new System.DateTime(int.Parse(splitString[0]), int.Parse(splitString[1]), int.Parse(splitString[2]));

        string szRtnString = string.Format(
            "\tDescription :{0}\n" +
            "\tStartDate :{1}\n" +
            "\tPollID :{2}\n" +
            "\tBrandID :{3}\n" +
            "\tAlwaysShowResult :{4}\n" +
            "\tShowVoteCount :{5}\n" +
            "\tEndDate :{6}\n" +
            "\tIsLocked :{7}\n" +
            "\tChangeVote :{8}\n" +
            "\tLimitVote :{9}\n" +
            "\tAccessControl :{10}\n" +
            "\tAllowMultipleChoices :{11}\n" +
            "\tQuestions :{12}",
                Title,
                startDate.ToString(),
                PollID,
                BrandID,
                FirstShowResults,
                ShowVoteCount,
                endDate.ToString(),
                IsLocked,
                ChangeVote,
                LimitVote,
                AccessControl,
                AllowMultipleChoices,
                builder.ToString()
                );

        return szRtnString;
    }

    public static implicit operator JSON(Poll Rhs)
    {
        JSON Lhs = new JSON();

        //Parsers
        Lhs["title"] = Rhs.m_title;
        Lhs["subTitle"] = Rhs.m_subTitle;
        Lhs["pollWinnerMsg"] = Rhs.m_winnerMessage;
        Lhs["pollThanksMsg"] = Rhs.m_ThanksMessage;
        Lhs["holdResults"] = Rhs.m_holdResults;
        Lhs["StartDate"] = Rhs.m_startDate;
        Lhs["pollId"] = Rhs.m_pollID;
        Lhs["BrandID"] = Rhs.m_brandID;
        Lhs["AlwaysShowResult"] = Rhs.m_firstShowResult;
        Lhs["ShowVoteCount"] = Rhs.m_showVoteCount;
        Lhs["EndDate"] = Rhs.m_endDate;
        Lhs["IsLocked"] = Rhs.m_isLocked;
        Lhs["ChangeVote"] = Rhs.m_changeVote;
        Lhs["LimitVote"] = Rhs.m_limitVote;
        Lhs["AccessControl"] = Rhs.m_accessControl;
        Lhs["AllowMultipleChoices"] = Rhs.m_allowMultipleChoices;

        // Sized from the stored array; each slot gets the implicit Question conversion of the
        // matching question.
        Lhs["Questions"] = new JSON[Rhs.m_questions.Length];
        for (int i = 0; i < Rhs.m_questions.Length; ++i)
        {
            (Lhs["Questions"] as JSON[])[i] = Rhs.Questions[i];
        }

        return Lhs;

    }

    /// <summary>
    /// Assigns fields directly, so titles and messages stay HTML-encoded and dates keep any 'T'
    /// part, unlike values set through the properties.
    /// </summary>
    public static explicit operator Poll(JSON Rhs)
    {
        Poll Lhs = new Poll();

        Lhs.m_title = Rhs.ToString("title");
        Lhs.m_subTitle = Rhs.ToString("subTitle");
        Lhs.m_winnerMessage = Rhs.ToString("pollWinnerMsg");
        Lhs.m_ThanksMessage = Rhs.ToString("pollThanksMsg");
        Lhs.m_holdResults = Rhs.ToBoolean("holdResults");
        Lhs.m_startDate = Rhs.ToString("StartDate");
        Lhs.m_pollID = Rhs.ToInt("pollId");
        Lhs.m_brandID = Rhs.ToString("BrandID");
        Lhs.m_firstShowResult = Rhs.ToBoolean("AlwaysShowResult");
        Lhs.m_showVoteCount = Rhs.ToBoolean("ShowVoteCount");
        Lhs.m_endDate = Rhs.ToString("EndDate");
        Lhs.m_isLocked = Rhs.ToBoolean("IsLocked");
        Lhs.m_changeVote = Rhs.ToBoolean("ChangeVote");
        Lhs.m_limitVote = Rhs.ToInt("LimitVote");
        Lhs.m_accessControl = Rhs.ToString("AccessControl");
        Lhs.m_allowMultipleChoices = Rhs.ToBoolean("AllowMultipleChoices");

        List<Question> questions = new List<Question>();
        // Each question element is converted with the explicit Question operator, keeping file
        // order.
        for (int i = 0; i < Rhs.ToArray<JSON>("Questions").Length; ++i)
        {
           questions.Add((Question)Rhs.ToArray<JSON>("Questions")[i]);
        }
        Lhs.m_questions = questions.ToArray();

        return Lhs;

    }
    public static Poll[] Array(JSON[] Rhs)
    {
        List<Poll> items = new List<Poll>();

        for (int i = 0; i < Rhs.Length; ++i)
        {
            items.Add((Poll)Rhs[i]);
        }

        return items.ToArray();
    }

}

/// <summary>
/// One question with its answers. Winner, ToString and CalculateVotesTotal all read the answer
/// array, so it must be set first.
/// </summary>
public class Question
{
    private Answer[] m_Answers;
    
    private int m_ID;
    private bool m_Voted;

    private string m_questionDesc;

    public Question()
    {
        m_Answers = null;
        m_ID = -1;
        m_questionDesc = null;
    }

    /// <summary>
    /// Returns a fresh list on each get, but the list holds the same Answer objects, so changes to
    /// an answer's fields reach the stored answers.
    /// </summary>
    public List<Answer> Answers
    {
        get
        {
            return new List<Answer>(m_Answers);
        }
        set
        {
            m_Answers = value.ToArray();
        }
    }
    public int PQID
    {
        get { return m_ID; }
        set { m_ID = value; }
    }

    public string QuestionDesc
    {
        get { return m_questionDesc; }
        set { m_questionDesc = value.DecodeHtmlChars(); }
    }

    /// <summary>
    /// Uses &gt;= so that on a tie the last answer with the top count wins. With counts 3, 5, 5 the
    /// third answer is returned. When every count is 0, the last answer is returned. An empty
    /// answer array leaves winnerIndex at -1, and the index then throws.
    /// </summary>
    public Answer Winner
    {
        get
        {
            int voteCount = 0;
            int winnerIndex = -1;
            for (int i = 0; i < m_Answers.Length; ++i)
            {
                if (m_Answers[i].VoteCount >= voteCount)
                {
                    voteCount = m_Answers[i].VoteCount;
                    winnerIndex = i;
                }
            }

            return m_Answers[winnerIndex];
        }
    }

    public bool IsVoted
    {
        get { return m_Voted; }
        set { m_Voted = value; }
    }

    public override string ToString()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        foreach (Answer answer in Answers)
        {
            builder.AppendFormat("{0}", answer.ToString());
        }

        // The arguments are numbered out of order so that PQID and the description print first and
        // the answers print last.
        string szRtnString = string.Format(
            "\n\t\tPQID :{1}\n" +
            "\t\tQuestionDesc :{2}\n" +
            "\t\tAnswers :{0}",
                builder.ToString(),
                PQID,
                QuestionDesc
                );

        return szRtnString;
    }

    /// <summary>
    /// Sums every answer's VoteCount, then stores that same sum in each answer. For example, counts
    /// 2, 3 and 5 give each answer an aggregate of 10, and an empty answer list changes nothing.
    /// </summary>
    public void CalculateVotesTotal()
    {
        int Total = 0;
        
        foreach (Answer answer in Answers)
        {
            Total += answer.VoteCount;
        }

        foreach (Answer answer in Answers)
        {
            answer.AggrigateVote = Total;
        }
    }

    /// <summary>
    /// Writes the description under "Question" and the id under "questionId", then converts each
    /// answer in order.
    /// </summary>
    public static implicit operator JSON(Question Rhs)
    {
        JSON Lhs = new JSON();

        Lhs["Question"] = Rhs.m_questionDesc;
        Lhs["questionId"] = Rhs.m_ID;

        Lhs["Answers"] = new JSON[Rhs.m_Answers.Length];
        for (int i = 0; i < Rhs.m_Answers.Length; ++i)
        {
            (Lhs["Answers"] as JSON[])[i] = Rhs.Answers[i];
        }

        return Lhs;

    }

    /// <summary>
    /// Sets the fields directly, so the description keeps any HTML encoding that the QuestionDesc
    /// setter would otherwise decode.
    /// </summary>
    public static explicit operator Question(JSON Rhs)
    {
        Question Lhs = new Question();

        Lhs.m_questionDesc = Rhs.ToString("Question");
        Lhs.m_ID = Rhs.ToInt("questionId");

        List<Answer> answers = new List<Answer>();
        for (int i = 0; i < Rhs.ToArray<JSON>("Answers").Length; ++i)
        {
            answers.Add((Answer)Rhs.ToArray<JSON>("Answers")[i]);
        }
        Lhs.m_Answers = answers.ToArray();

        return Lhs;

    }
    public static Question[] Array(JSON[] Rhs)
    {
        List<Question> items = new List<Question>();

        for (int i = 0; i < Rhs.Length; ++i)
        {
            items.Add((Question)Rhs[i]);
        }

        return items.ToArray();
    }
}
