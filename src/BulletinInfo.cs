/*
 * Parses bulletin JSON with SimpleJSON into one BulletinInfo per element of "BulletinBoard". It
 * also sets BulletinManager.g_bCanShowBulletin from the "ShowBulletin" field. The local variant
 * loads a TextAsset from Resources and passes its text to the same parser.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;

public class BulletinInfo {

	public string m_sID;
	public string m_sLayout;
	public string m_sTitle;
	public string m_sSubTitle;
	public string m_sContent;
	public string m_sThumbnailUrl;
	
	public string m_sSceneName;
	public string m_sVideoId;
	
	public string m_sUrl;
	
	public static List<BulletinInfo>  GetAllBulletinInfoFromServer(string jsonText){

		List<BulletinInfo> allBulletinInfo 	= new List<BulletinInfo>();
		JSONNode rootNode 	= JSONNode.Parse(jsonText);
		// If parsing yields null, an empty list is returned and the show flag keeps its previous
		// value.
		if (rootNode != null){
			if (rootNode["ShowBulletin"] != null) {
				// Only the exact string "1" enables the bulletin. Any other value, or a missing
				// field, disables it.
				if ( (string)rootNode["ShowBulletin"] == "1") {
					BulletinManager.g_bCanShowBulletin = true;
				}
				else {
					BulletinManager.g_bCanShowBulletin = false;
				}
			} else {
					BulletinManager.g_bCanShowBulletin = false;
			}
			JSONArray bulletinBoard 	= (JSONArray)rootNode["BulletinBoard"];

			for( int i = 0; i < bulletinBoard.Count; i++ ){
				BulletinInfo bulletinInfo 	= new BulletinInfo();

				bulletinInfo.m_sID 					= (string)bulletinBoard[i]["Id"];
				bulletinInfo.m_sLayout 				= (string)bulletinBoard[i]["Layout"];
				// Title, subtitle and content are passed through DecodeHtmlChars. The id, layout,
				// URL, scene and video fields are kept exactly as sent.
				bulletinInfo.m_sTitle 				= ((string)bulletinBoard[i]["Title"]).DecodeHtmlChars();
				bulletinInfo.m_sSubTitle			= ((string)bulletinBoard[i]["Subtitle"]).DecodeHtmlChars();
				bulletinInfo.m_sContent				= ((string)bulletinBoard[i]["Content"]).DecodeHtmlChars();
				bulletinInfo.m_sThumbnailUrl 		= (string)bulletinBoard[i]["ThumbnailUrl"];
				bulletinInfo.m_sSceneName			= (string)bulletinBoard[i]["Scene"];
				bulletinInfo.m_sVideoId 			= (string)bulletinBoard[i]["VideoId"];

				bulletinInfo.m_sUrl 				= (string)bulletinBoard[i]["Url"];

				allBulletinInfo.Add(bulletinInfo);
			}
		}

		return allBulletinInfo;
	}

	public static List<BulletinInfo> GetAllBulletinInfoFromLocal(string filePath)
	{
		// filePath is relative to a Resources folder and has no file extension, as Resources.Load
		// expects.
		TextAsset data = (TextAsset)Resources.Load(filePath, typeof(TextAsset));

		string fileContent = data.text;
		return GetAllBulletinInfoFromServer(fileContent);
	}


}
