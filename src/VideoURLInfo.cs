/*
 * Parses a videos JSON document, given as a string or as a Resources text asset, into one
 * VideoInfo per entry of the "Videos" array. It also fills the static CategoryOrder when the
 * document lists one. It returns null when the text does not parse.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;

public class VideoURLInfo {

	#region  member fields
	public static VideoURLInfo Instance;
	public string m_sCategories;
	public string m_sVideoPlayerID;
	public List<VideoInfo> m_videosInfo;

	public static List<string> CategoryOrder;
	#endregion

	#region member functions
	public static VideoURLInfo GetAllVideoInfoFromJson(string _content)
	{
		JSONNode node = JSON.Parse(_content);
		if(node != null)
		{
			VideoURLInfo videoInfo = new VideoURLInfo();
			videoInfo.m_videosInfo = new List<VideoInfo>();
			JSONArray videosInfoArray = (JSONArray)node ["Videos"];
			for(int i=0 ; i < videosInfoArray.Count ; i++)
			{
				VideoInfo tempInfo = new VideoInfo();
				tempInfo.m_sCategories = videosInfoArray[i] ["categories"];
				tempInfo.m_sCharacterID = videosInfoArray[i] ["CharacterID"];
				tempInfo.m_sDescription = videosInfoArray[i] ["description"];
				tempInfo.m_sThumbnailUrl = videosInfoArray[i] ["thumbnailUrl"];
				tempInfo.m_sTitle = videosInfoArray[i] ["title"];
				// IDs are 1-based list positions, so the first entry gets 1 whatever its videoId.
				tempInfo.m_iID = i+1;
				tempInfo.m_sVideoID = videosInfoArray[i] ["videoId"];
				videoInfo.m_videosInfo.Add(tempInfo);
			}
			if (node["CategoryOrder"] != null)
			{
				JSONArray categories = (JSONArray)node["CategoryOrder"];
				string[] categoryArray = new string[categories.Count];
				for (int i = 0; i < categories.Count; i ++)
				{
					// "Order" is 1-based: an entry with Order 2 lands at index 1. An order outside
					// 1..Count throws, and a repeated order overwrites a slot and leaves another
					// null. Without the key, CategoryOrder keeps its previous value.
					categoryArray [categories[i]["Order"].AsInt - 1] = categories [i] ["Name"];
				}
				CategoryOrder = new List<string> (categoryArray);
			}
			return videoInfo;
		}
		return null;
	}
	public static VideoURLInfo GetAllVideoInfoFromLocal(string filePath)
	{
		TextAsset textAsset;
		// The path is relative to a Resources folder and has no file extension.
		textAsset = (TextAsset)Resources.Load(filePath, typeof(TextAsset));
		string content =  textAsset.text;
		return GetAllVideoInfoFromJson(content);
	}
	#endregion
}
