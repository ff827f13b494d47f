/*
 * Holds one video's id and its unlocked and favourite flags. The class converts these to and from
 * a WyrmTale JSON object with the keys "VideoId", "Unlocked" and "Favourite". Array maps a JSON
 * array to VideoData objects in the same order.
 */
using UnityEngine;
using WyrmTale;
using System.Collections.Generic;


public class VideoData  {
	#region Members

	public string 	m_sVideoId;		// The Youtube video ID, requested from main server
	public bool		m_bUnlocked;	// If the video is unlocked
	public bool		m_bFavourite;	// Favourited

	#endregion // Members


	#region Implicit and Explicit Operators

	public static implicit operator JSON(VideoData Rhs) {
		
		JSON data 			= new JSON();
		
		data["VideoId"] 	= Rhs.m_sVideoId;
		data["Favourite"] 	= Rhs.m_bFavourite;
		data["Unlocked"] 	= Rhs.m_bUnlocked;
		return data;
	}
	
	public static explicit operator VideoData(JSON Rhs) {

		
		VideoData data = new VideoData();
		// These keys must match the ones written by the implicit conversion. Renaming either side
		// stops existing save files from loading those fields.
		data.m_sVideoId = Rhs.ToString("VideoId");
		data.m_bUnlocked = Rhs.ToBoolean("Unlocked");
		data.m_bFavourite = Rhs.ToBoolean("Favourite");


		return data;
	}

	public static VideoData[] Array(JSON[] Rhs) {
		
		List<VideoData> output =new List<VideoData>();
		
		for (int i = 0; i < Rhs.Length; i++) {
			
			output.Add((VideoData)Rhs[i]);
		}
		
		return output.ToArray ();
	}
	#endregion Implicit and Explicit Operators
}
