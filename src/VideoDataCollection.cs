/*
 * Keeps a list of VideoData and saves or loads it as a JSON array under "VideoArray" in the given
 * file. LoadFromFile returns false only when the file is missing. An empty file leaves the list
 * untouched but still returns true.
 */
using UnityEngine;
using WyrmTale;
using System;
using System.IO;
using System.Collections.Generic;

public class VideoDataCollection : ISeralizable {


	public List<VideoData> m_pszVideoData;

	public VideoDataCollection() {
		m_pszVideoData 	= new List<VideoData>();
	}

	/// <summary>
	/// Clears only the favourite flags. Ids and unlocked flags stay as they are.
	/// </summary>
	public void Reset() {
		foreach (VideoData data in m_pszVideoData) {
			data.m_bFavourite = false;
		}
	}
	
	
	/** 
	 * Load to save file
	 */ 
	public bool LoadFromFile(string filename) {	
		
		
		if (!File.Exists(filename)) {
			return false;
		}
		
		
		
		string pszJSON = File.ReadAllText (filename);
		
		if (pszJSON != String.Empty) {
			
			JSON json = new JSON();
			json.serialized = pszJSON;
			
			VideoData[] output = VideoData.Array (json.ToArray<JSON>("VideoArray"));
			
			// The list is cleared only after the parsed array has been built, so it is replaced by
			// the file's entries in their saved order.
			m_pszVideoData.Clear ();
			
			for (int i = 0; i < output.Length; i++) {
				m_pszVideoData.Add (output[i]);
			}
			
			
		}
		
		return true;
	}
	
	/**
	 * Save to local dir.
	 */ 
	public bool SaveToFile(string filename) {
		// Force overwrite.
		
		JSON json = new JSON();
		
		// The array is sized to the list count, so an empty list is saved as an empty
		// "VideoArray". SaveToFile returns true on every path.
		json["VideoArray"] 	= new JSON[m_pszVideoData.Count];
		
		for (int i = 0; i < m_pszVideoData.Count; i++) {
			(json["VideoArray"] as JSON[])[i] = m_pszVideoData[i];
		}
		
		if (json.serialized != string.Empty) {
			// Create file if does not exist
			if (!File.Exists(filename)) {
				FileStream fileStream = File.Create(filename);
				fileStream.Close();
				fileStream.Dispose();
			}
			
			
			
			File.WriteAllText(filename, json.serialized);
		}
		return true;
	}
}
