/*
 * Holds one poll choice (its media reference, type, text, caption, vote count and embed code) and
 * converts it to and from a WyrmTale JSON object using the same seven keys in both directions.
 * Array turns a JSON array into answers by casting each element through the explicit operator.
 * Percentage divides this choice's votes by AggrigateVote, which neither converter reads or
 * writes, so after loading from JSON it stays 0 until set, and Percentage returns 0 until then.
 */
using System;
using LitJson;
using UnityEngine;
using System.Collections.Generic;

using WyrmTale;

public class Answer {

	private int				m_ChoiceID;
	private int				m_VoteCount;
	private string			m_ChoiceMedia;
	private string			m_ChoiceType;
	private string			m_ChoiceText;
	private string			m_Caption;

	private string			m_OoyalaID;
	private int				m_TotalQuestionVotes;

	public Answer ()
	{
		m_ChoiceMedia 			= null;
		// ID starts at -1 and the vote counts at 0 until a setter or the JSON reader fills them.
		m_ChoiceID 				= -1;
		m_ChoiceType 			= null;
		m_Caption 				= null;
	}

	public string OoyalaID
	{
		get { return m_OoyalaID; }
		set { m_OoyalaID = value; }
	}

	public string ThumbNail
	{
		get { return m_ChoiceMedia; }
		set { m_ChoiceMedia = value; }
	}

	public int ID
	{
		get { return m_ChoiceID; }
		set { m_ChoiceID = value; }
	}

	public string Type
	{
		get { return m_ChoiceType; }
		set { m_ChoiceType = value; }
	}

	public string Text
	{
		get { return m_ChoiceText; }
		// Text and Caption pass incoming values through DecodeHtmlChars; the JSON reader assigns
		// these fields directly and skips that step.
		set { m_ChoiceText = value.DecodeHtmlChars (); }
	}

	public string Caption
	{
		get { return m_Caption; }
		set { m_Caption = value.DecodeHtmlChars (); }
	}

	public int VoteCount
	{
		get { return m_VoteCount; }
		set { m_VoteCount = value; }
	}

	public int AggrigateVote
	{
		get
		{
			return m_TotalQuestionVotes;
		}
		set
		{
			m_TotalQuestionVotes	= value;
		}
	}

	public float Percentage
	{
		get
		{
			// The guard keeps a zero total from turning the float division into NaN or infinity;
			// for example, 3 votes out of 12 gives 0.25, a fraction rather than a number out of
			// 100.
			if (AggrigateVote == 0)
			{
				return 0.0f;
			}
			return (float)m_VoteCount / AggrigateVote;
		}
	}

	#region debugging
	public override string ToString ()
	{
		return string.Format (@"
			ChoiceMedia :{0}
			ChoiceID :{1}
			ChoiceType :{2}
			ChoiceText :{3}
			Caption :{4}
			VoteCount :{5}
			OoyalaID :{6}",
			ThumbNail,
			ID,
			Type,
			Text,
			Caption,
			VoteCount,
			OoyalaID);
	}
	#endregion

	#region JSON Converter

	public static implicit operator JSON (Answer Rhs)
	{
		return new JSON {["mediaUrl"] = Rhs.m_ChoiceMedia,
			["ChoiceID"] = Rhs.m_ChoiceID,
			["mediaType"] = Rhs.m_ChoiceType,
			["choiceText"] = Rhs.m_ChoiceText,
			["mediaCaption"] = Rhs.m_Caption,
			["votes"] = Rhs.m_VoteCount,
			["ooyalaEmbedCode"] = Rhs.m_OoyalaID
		};
	}

	public static explicit operator Answer (JSON Rhs)
	{
		return new Answer
		{
			m_ChoiceMedia				= Rhs.ToString ("mediaUrl"),
			m_ChoiceID					= Rhs.ToInt ("ChoiceID"),
			m_ChoiceType				= Rhs.ToString ("mediaType"),
			m_ChoiceText				= Rhs.ToString ("choiceText"),
			m_Caption					= Rhs.ToString ("mediaCaption"),
			m_VoteCount					= Rhs.ToInt ("votes"),
			m_OoyalaID					= Rhs.ToString ("ooyalaEmbedCode")
		};
	}

	#endregion
	#region OverrideOperators

	public static Answer[] Array(JSON[] Rhs)
	{
		List<Answer> Choices		= new List<Answer>();
		for (int iChoice = 0; iChoice < Rhs.Length; iChoice++)
		{
			// Results keep the input order, and an empty input array yields an empty result.
			Choices.Add((Answer)Rhs[iChoice]);
		}
		return Choices.ToArray();
	}

	#endregion
}
