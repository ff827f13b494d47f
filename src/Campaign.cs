/*
 * Groups a brand's polls under one campaign record with a description, time stamp and locale, and
 * converts it to and from WyrmTale JSON. Writing builds an object of five string keys plus a
 * "Polls" array made by converting each Poll to JSON. Reading reverses this, casting each element
 * of "Polls" back to a Poll. Array applies the read conversion to each element of a JSON array in
 * order.
 */
using WyrmTale;
using UnityEngine;
using System.Text;
using LitJson;
using System.Collections.Generic;

public class Campaign {

	private string m_brandID;
	private string m_description;
	private string m_timeStamp;
	private string m_campaignID;
	private Poll[] m_polls;
	private string m_locale;

	public Campaign ()
	{
		m_brandID 				= null;
		m_description 			= null;
		m_timeStamp 			= null;
		m_campaignID 			= null;
		m_polls 				= null;
		m_locale 				= null;
	}

	public string BrandID
	{
		get
		{ return m_brandID; }
		set
		{ m_brandID = value; }
	}

	public string Description
	{
		get
		{ return m_description; }
		// Only the property setter decodes; the JSON reader assigns m_description directly.
		set
		{ m_description = value.DecodeHtmlChars(); }
	}

	public string TimeStamp
	{
		get
		{ return m_timeStamp; }
		set
		{ m_timeStamp = value; }
	}

	public string CampaignID
	{
		get
		{ return m_campaignID; }
		set
		{ m_campaignID = value; }
	}

	/// <summary>
	/// The getter returns a fresh list on each call, so adding or removing items on it leaves the
	/// campaign unchanged; the setter likewise stores its own array snapshot of the given list.
	/// </summary>
	public List<Poll> Polls
	{
		get
		{ return new List<Poll>(m_polls); }
		set
		{ m_polls = value.ToArray(); }
	}

	public string Locale
	{
		get
		{ return m_locale; }
		set
		{ m_locale = value; }
	}

	public override string ToString ()
	{
		StringBuilder PollString 			= new StringBuilder ();
		foreach (Poll poll in Polls) 
		{
			// Each poll is labelled by its PollID and followed by its own ToString text, so the
			// output nests poll details under the campaign fields.
			PollString.AppendFormat ("\n  Poll_{0}:\n{1}", poll.PollID, poll.ToString ());
		}

		return string.Format (@"BrandID :{0}
Description :{1}
TimeStamp :{2}
CampaignID :{3}
Polls :
{4}
Locale :{5}", BrandID, Description, TimeStamp, CampaignID, PollString.ToString (), Locale);
	}

	#region JSON Converter

	public static implicit operator JSON(Campaign Rhs)
	{
		JSON 								Campaign;
		JSON[]								Polls;
		Poll[]								camPolls;

		Campaign 							= new JSON ();
		Campaign ["CampaignID"]				= Rhs.CampaignID;
		Campaign ["TimeStamp"]				= Rhs.m_timeStamp;
		Campaign ["Description"]			= Rhs.m_description;
		Campaign ["BrandID"]				= Rhs.m_brandID;
		Campaign ["Locale"]					= Rhs.m_locale;

		camPolls	 						= Rhs.Polls.ToArray();
		Polls 								= new JSON[camPolls.Length];
		for (int iIndex = 0; iIndex < camPolls.Length; iIndex++)
		{
			// Each Poll goes through its own JSON conversion, so the "Polls" entries take whatever
			// keys Poll writes.
			Polls[iIndex] 					= (JSON)camPolls[iIndex];
		}

		Campaign ["Polls"]					= Polls;
		
		return Campaign;
	}

	public static explicit operator Campaign(JSON Rhs)
	{
		Campaign Campaign 					= new Campaign ();

		Campaign.m_campaignID 				= Rhs.ToString ("CampaignID");
		Campaign.m_timeStamp 				= Rhs.ToString ("TimeStamp");
		Campaign.m_description 				= Rhs.ToString ("Description");
		Campaign.m_brandID 					= Rhs.ToString ("BrandID");
		Campaign.m_locale 					= Rhs.ToString ("Locale");

		List<Poll> Polls					= new List<Poll>();
		// Each element of the "Polls" array is converted with Poll's explicit JSON operator and
		// kept in source order.
		for (int iIndex = 0; iIndex < Rhs.ToArray<JSON>("Polls").Length; iIndex++)
		{
			Poll poll 						= (Poll)Rhs.ToArray<JSON>("Polls")[iIndex];
			Polls.Add(poll);
		}
		// The polls are stored as an array, and the Polls getter wraps them in a new list on every
		// read.
		Campaign.m_polls 					= Polls.ToArray();

		return Campaign;
	}

	#endregion
	#region OverrideOperators

	public static Campaign[] Array(JSON[] Rhs)
	{
		List<Campaign> Campaigns 				= new List<Campaign>();

		// Campaigns come out in input order, and an empty input yields an empty array.
		for (int iChoice = 0; iChoice < Rhs.Length; iChoice++)
		{
			Campaigns.Add((Campaign)Rhs[iChoice]);
		}

		return Campaigns.ToArray();
	}

	#endregion
}
