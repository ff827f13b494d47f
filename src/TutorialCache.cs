/*
 * Keeps the tutorial prompt records (TutorialData) and stores them as WyrmTale JSON in
 * TutorialCache.JSON under persistentDataPath. Converting to JSON writes the list under
 * "Tutorials", and the explicit conversion reads it back through TutorialData's own conversions.
 * Load reads the file if present and may then append the update entries through PushNewUpdates,
 * which saves. PopulateDefault rebuilds the whole list and also ends in PushNewUpdates, so both
 * paths write the file.
 */
using UnityEngine;
using WyrmTale;
using System.Collections.Generic;
using System;
using System.IO;

public class TutorialCache {

	/// <summary>
	/// Entries stay in insertion order. Entries are identified by m_sID, as in Load's check for
	/// "h_10".
	/// </summary>
	public List<TutorialData> m_pszTutorials;

	public TutorialCache() {
		m_pszTutorials = new List<TutorialData>();
	}

	public static implicit operator JSON(TutorialCache Rhs) {

		JSON output	= new JSON();
		// The array is sized to the list count, so an empty list serializes as an empty
		// "Tutorials" array.
		output["Tutorials"]	= new JSON[Rhs.m_pszTutorials.Count];

		for (int i = 0; i < Rhs.m_pszTutorials.Count; i++) {
			(output["Tutorials"] as JSON[])[i] = Rhs.m_pszTutorials[i];
		}

		return output;
	}

	public static explicit operator TutorialCache(JSON Rhs) {
		
		TutorialCache output = new TutorialCache();
		
		// ToArray is evaluated for the loop bound on each pass and again for the element. Element
		// i becomes a TutorialData through that type's explicit conversion.
		for (int i = 0; i < Rhs.ToArray<JSON>("Tutorials").Length; i++) {
			TutorialData data = (TutorialData)Rhs.ToArray<JSON>("Tutorials")[i];
			output.m_pszTutorials.Add(data);
		}

		return output;
	}



	
	/// <summary>
	/// Converts each JSON object into its own TutorialCache, keeping the input order. An empty
	/// input gives an empty array.
	/// </summary>
	public static TutorialCache[] Array(JSON[] Rhs){
		List<TutorialCache> output = new List<TutorialCache>();
		
		for (int i = 0; i < Rhs.Length; i++) {
			output.Add((TutorialCache)Rhs[i]);
		}
		
		return output.ToArray ();
	}

	public void Save() {
		// Check if we have anything to save.

		JSON json = (JSON)this;
		// The list is converted once for this check and converted again for the text that is
		// written. Both conversions come from the same in-memory list.
		string serializedData = json.serialized;
		if (serializedData != string.Empty) {

			// WriteAllText creates the file or overwrites it completely.
			File.WriteAllText(Application.persistentDataPath + "/TutorialCache.JSON", ((JSON)this).serialized);

		}
	}

	public void Load() {
		// Check if we have anything to load.
		if (File.Exists (Application.persistentDataPath + "/TutorialCache.JSON")) {
			JSON json = new JSON();
			
			// When the file exists, the loaded list replaces whatever was in memory. When it is
			// missing, the current list stays, which is empty right after construction.
			json.serialized = File.ReadAllText (Application.persistentDataPath + "/TutorialCache.JSON");

			m_pszTutorials = ((TutorialCache)json).m_pszTutorials;
		}

		// A file saved by PopulateDefault holds 35 entries and skips this. A list of 23 or fewer,
		// including an empty one or a missing file, gets the update entries appended and saved,
		// once: a list that already holds them is left as it is.
		if (m_pszTutorials.Count <= 23 && !m_pszTutorials.Exists(pData => pData.m_sID == "h_10")) {
			// For example, a saved list of 23 entries without h_10 grows to 30 and is written
			// back.
			PushNewUpdates();
		}

	}

	/// <summary>
	/// Appends h_10 and m_01–m_06 without checking for duplicates, so each call adds all seven
	/// again. Load's h_10 check is what limits this to one push. Save runs at the end, so every
	/// call writes the file.
	/// </summary>
	public void PushNewUpdates() {

		// Push only the latest update.
		TutorialData data_h_10 = new TutorialData();
		data_h_10.m_sID			= "h_10";
		data_h_10.m_sDpCharacter	= "Apple";
		// Every update entry uses frequency 999, as do a_01–a_04, h_08 and h_09. All other default
		// entries use 90.
		data_h_10.m_fFrequency		= 999;
		data_h_10.m_sText			= "Are you ready to set the scene ?";
		// h_10, m_05 and m_06 show at TOP, and m_01–m_04 show at BOTTOM.
		data_h_10.m_fPosition		= EPosition.TOP;
		m_pszTutorials.Add(data_h_10);
		
		
		TutorialData data_m01 = new TutorialData();
		data_m01.m_sID				= "m_01";
		data_m01.m_sDpCharacter		= "Ashlynn";
		data_m01.m_fFrequency		= 999;
		data_m01.m_sText			= "Select your scene by swiping side to side.";
		data_m01.m_fPosition		= EPosition.BOTTOM;
		m_pszTutorials.Add(data_m01);
		
		TutorialData data_m02 = new TutorialData();
		data_m02.m_sID				= "m_02";
		data_m02.m_sDpCharacter		= "Ashlynn";
		data_m02.m_fFrequency		= 999;
		data_m02.m_sText			= "Select either objects or friends. Scroll to see more items.";
		data_m02.m_fPosition		= EPosition.BOTTOM;
		m_pszTutorials.Add(data_m02);
		
		TutorialData data_m03 = new TutorialData();
		data_m03.m_sID				= "m_03";
		data_m03.m_sDpCharacter		= "Ashlynn";
		data_m03.m_fFrequency		= 999;
		data_m03.m_sText			= "Tap the item to make it appear on scene, then drag to place.";
		data_m03.m_fPosition		= EPosition.BOTTOM;
		m_pszTutorials.Add(data_m03);
		
		TutorialData data_m04 = new TutorialData();
		data_m04.m_sID				= "m_04";
		data_m04.m_sDpCharacter		= "Ashlynn";
		data_m04.m_fFrequency		= 999;
		data_m04.m_sText			= "Change your mind ? To delete an item, tap and hold, then press the X.";
		data_m04.m_fPosition		= EPosition.BOTTOM;
		m_pszTutorials.Add(data_m04);
		
		TutorialData data_m05 = new TutorialData();
		data_m05.m_sID				= "m_05";
		data_m05.m_sDpCharacter		= "Ashlynn";
		data_m05.m_fFrequency		= 999;
		data_m05.m_sText			= "Tap the camera button to capture the scene.";
		data_m05.m_fPosition		= EPosition.TOP;
		m_pszTutorials.Add(data_m05);
		
		TutorialData data_m06 = new TutorialData();
		data_m06.m_sID				= "m_06";
		data_m06.m_sDpCharacter		= "Ashlynn";
		data_m06.m_fFrequency		= 999;
		data_m06.m_sText			= "Win charms for every photo!";
		data_m06.m_fPosition		= EPosition.TOP;
		m_pszTutorials.Add(data_m06);
		
		Save ();

	}

	void Exam () {
	}

	/// <summary>
	/// Clears the list and rebuilds it in a fixed order, then appends the update entries, so the
	/// result always holds 28 + 7 = 35 entries and is saved.
	/// </summary>
	public void PopulateDefault() {
		// Override existing tutorials with new ones.
		m_pszTutorials.Clear();

		// DEXTER
		// 1
		TutorialData data_v_01 = new TutorialData();
		// The entries from here down are only built at this point. Their place in the list comes
		// from the Add calls near the end, not from the order they are created in.
		data_v_01.m_sID				= "v_01";
		data_v_01.m_sDpCharacter	= "Dexter";
		data_v_01.m_fFrequency		= 90;
		data_v_01.m_sText			= "Swipe side to side to browse other chapters.";
		data_v_01.m_fPosition		= EPosition.BOTTOM;

		// 2
		TutorialData data_v_02 = new TutorialData();
		data_v_02.m_sID				= "v_02";
		data_v_02.m_sDpCharacter	= "Dexter";
		data_v_02.m_fFrequency		= 90;
		data_v_02.m_sText			= "Tap to watch videos. Give your favorites a thumbs up.";
		data_v_02.m_fPosition		= EPosition.BOTTOM;
		
		// 3
		TutorialData data_v_03 = new TutorialData();
		data_v_03.m_sID				= "v_03";
		data_v_03.m_sDpCharacter	= "Dexter";
		data_v_03.m_fFrequency		= 90;
		data_v_03.m_sText			= "Win charms for watching videos! Spend charms on Puzzles and Mirror, Mirror.";
		data_v_03.m_fPosition		= EPosition.BOTTOM;

		// CEDAR
		// 4
		TutorialData data_b_01 = new TutorialData();
		data_b_01.m_sID				= "b_01";
		data_b_01.m_sDpCharacter	= "Cedar";
		data_b_01.m_fFrequency		= 90;
		data_b_01.m_sText			= "Who do you want to meet?";
		data_b_01.m_fPosition		= EPosition.TOP;

		// 5
		TutorialData data_b_02 = new TutorialData();
		data_b_02.m_sID				= "b_02";
		data_b_02.m_sDpCharacter	= "Cedar";
		data_b_02.m_fFrequency		= 90;
		data_b_02.m_sText			= "Discover their secrets — tap any object.";
		data_b_02.m_fPosition		= EPosition.TOP;

		// MADDY (SOCIAL MEDIA)
		// 6
		TutorialData data_ps_01 = new TutorialData();
		data_ps_01.m_sID			= "ps_01";
		data_ps_01.m_sDpCharacter	= "Madeline";
		data_ps_01.m_fFrequency	= 90;
		data_ps_01.m_sText		= "Ready to play? Choose any box.";
		data_ps_01.m_fPosition	= EPosition.TOP;

		// 7
		TutorialData data_ps_02 = new TutorialData();
		data_ps_02.m_sID			= "ps_02";
		data_ps_02.m_sDpCharacter	= "Madeline";
		data_ps_02.m_fFrequency	= 90;
		data_ps_02.m_sText		= "Choose your level of difficulty.";
		data_ps_02.m_fPosition	= EPosition.TOP;

		// 8
		TutorialData data_ps_03 = new TutorialData();
		data_ps_03.m_sID			= "ps_03";
		data_ps_03.m_sDpCharacter	= "Madeline";
		data_ps_03.m_fFrequency	= 90;
		data_ps_03.m_sText		= "Win charms for every puzzle completed! Spend charms to unlock new puzzles or levels..";
		data_ps_03.m_fPosition	= EPosition.TOP;

		TutorialData data_a_01 = new TutorialData();
		data_a_01.m_sID				= "a_01";
		data_a_01.m_sDpCharacter	= "Raven";
		data_a_01.m_fFrequency		= 999;
		data_a_01.m_sText			= "Ready to paint? Tap the notepad to choose your drawing. ";
		data_a_01.m_fPosition		= EPosition.TOP;
		// The a_01–a_04 entries are added as soon as they are built, so they sit at indices 0–3
		// ahead of v_01 at index 4. The numbered comments skip 9 because these entries carry no
		// number.
		m_pszTutorials.Add(data_a_01);

		TutorialData data_a_02 = new TutorialData();
		data_a_02.m_sID				= "a_02";
		data_a_02.m_sDpCharacter	= "Raven";
		data_a_02.m_fFrequency		= 999;
		data_a_02.m_sText			= "Tap the brush or pencil, then select the color. Drag your finger around the paper to paint or draw. ";
		data_a_02.m_fPosition		= EPosition.TOP;
		m_pszTutorials.Add(data_a_02);
		
		TutorialData data_a_03 = new TutorialData();
		data_a_03.m_sID				= "a_03";
		data_a_03.m_sDpCharacter	= "Raven";
		data_a_03.m_fFrequency		= 999;
		data_a_03.m_sText			= "Made a mistake? Tap the eraser.";
		data_a_03.m_fPosition		= EPosition.TOP;
		m_pszTutorials.Add(data_a_03);
		
		TutorialData data_a_04 = new TutorialData();
		data_a_04.m_sID				= "a_04";
		data_a_04.m_sDpCharacter	= "Raven";
		data_a_04.m_fFrequency		= 999;
		data_a_04.m_sText			= "For more drawing fun, add additional drawings, colors, glitter, stamps and stickers with the Art Pack!";
		data_a_04.m_fPosition		= EPosition.TOP;
		m_pszTutorials.Add(data_a_04);


		// BRIA (DRESS UP)
		// 10
		TutorialData data_d_01 = new TutorialData();
		data_d_01.m_sID				= "d_01";
		data_d_01.m_sDpCharacter	= "Briar";
		data_d_01.m_fFrequency		= 90;
		data_d_01.m_sText			= "Choose your BFF - best fairy friend.";
		data_d_01.m_fPosition		= EPosition.BOTTOM;

		// 11
		TutorialData data_d_02 = new TutorialData();
		data_d_02.m_sID				= "d_02";
		data_d_02.m_sDpCharacter	= "Briar";
		data_d_02.m_fFrequency		= 90;
		data_d_02.m_sText			= "Tap to try anything on. ";
		data_d_02.m_fPosition		= EPosition.BOTTOM;

		// 12
		TutorialData data_d_03 = new TutorialData();
		data_d_03.m_sID				= "d_03";
		data_d_03.m_sDpCharacter	= "Briar";
		data_d_03.m_fFrequency		= 90;
		data_d_03.m_sText			= "Flip the backdrop by swiping up and down.";
		data_d_03.m_fPosition		= EPosition.BOTTOM;

		// 13
		TutorialData data_d_04 = new TutorialData();
		data_d_04.m_sID				= "d_04";
		data_d_04.m_sDpCharacter	= "Briar";
		data_d_04.m_fFrequency		= 90;
		data_d_04.m_sText			= "Win charms for every fashionable photo! Spend charms to unlock hexciting new fashions.";
		data_d_04.m_fPosition		= EPosition.BOTTOM;

		// MADDY
		// 14
		TutorialData data_p_01 = new TutorialData();
		data_p_01.m_sID				= "p_01";
		data_p_01.m_sDpCharacter	= "Madeline";
		data_p_01.m_fFrequency		= 90;
		data_p_01.m_sText			= "Tap any piece, drag and drop it in place.";
		// p_01–p_03 are the only entries in this cache placed at TOP_FRONT.
		data_p_01.m_fPosition		= EPosition.TOP_FRONT;
		
		// 15
		TutorialData data_p_02 = new TutorialData();
		data_p_02.m_sID				= "p_02";
		data_p_02.m_sDpCharacter	= "Madeline";
		data_p_02.m_fFrequency		= 90;
		data_p_02.m_sText			= "Stuck? Tap the hint bag.";
		data_p_02.m_fPosition		= EPosition.TOP_FRONT;

		// 16
		TutorialData data_p_03 = new TutorialData();
		data_p_03.m_sID				= "p_03";
		data_p_03.m_sDpCharacter	= "Madeline";
		data_p_03.m_fFrequency		= 90;
		data_p_03.m_sText			= "Tap to rotate pieces.";
		data_p_03.m_fPosition		= EPosition.TOP_FRONT;

		// 17
		TutorialData data_h_01 = new TutorialData();
		data_h_01.m_sID				= "h_01";
		data_h_01.m_sDpCharacter	= "Apple";
		data_h_01.m_fFrequency		= 90;
		data_h_01.m_sText			= "Watch these charming videos!";
		data_h_01.m_fPosition		= EPosition.TOP;

		// 18
		TutorialData data_h_02 = new TutorialData();
		data_h_02.m_sID				= "h_02";
		data_h_02.m_sDpCharacter	= "Apple";
		data_h_02.m_fFrequency		= 90;
		data_h_02.m_sText			= "My best friends forever after have a wicked awesome sense of style!";
		data_h_02.m_fPosition		= EPosition.TOP;

		// 19
		TutorialData data_h_03 = new TutorialData();
		data_h_03.m_sID				= "h_03";
		data_h_03.m_sDpCharacter	= "Apple";
		data_h_03.m_fFrequency		= 90;
		data_h_03.m_sText			= "Get to know my best friends forever after!";
		data_h_03.m_fPosition		= EPosition.BOTTOM;

		// 20
		TutorialData data_h_04 = new TutorialData();
		data_h_04.m_sID				= "h_04";
		data_h_04.m_sDpCharacter	= "Apple";
		data_h_04.m_fFrequency		= 90;
		data_h_04.m_sText			= "They love riddles and puzzles in Wonderland. That's why Madeline Hatter is the puzzle master. Want to play?";
		data_h_04.m_fPosition		= EPosition.TOP;
		
		// 21
		TutorialData data_h_05 = new TutorialData();
		data_h_05.m_sID				= "h_05";
		data_h_05.m_sDpCharacter	= "Apple";
		data_h_05.m_fFrequency		= 90;
		data_h_05.m_sText			= "Welcome to Ever After High™, the high school for the next generation of fairytales legends! Swipe to the left or right to move around the school. Tap to explore.";
		data_h_05.m_fPosition		= EPosition.TOP;
		
		// 22
		TutorialData data_h_06 = new TutorialData();
		data_h_06.m_sID				= "h_06";
		data_h_06.m_sDpCharacter	= "Apple";
		data_h_06.m_fFrequency		= 90;
		data_h_06.m_sText			= "Book End Boutique is my fairy favorite place to go. Tap the shopping icon.";
		data_h_06.m_fPosition		= EPosition.TOP;
		
		// 23
		TutorialData data_h_07 = new TutorialData();
		data_h_07.m_sID				= "h_07";
		data_h_07.m_sDpCharacter	= "Apple";
		data_h_07.m_fFrequency		= 90;
		data_h_07.m_sText			= "Something isn't just right? Tap the EAH locket to go to Settings.";
		data_h_07.m_fPosition		= EPosition.TOP;

		// 24
		TutorialData data_h_08 = new TutorialData();
		data_h_08.m_sID				= "h_08";
		data_h_08.m_sDpCharacter	= "Apple";
		data_h_08.m_fFrequency		= 999;
		data_h_08.m_sText			= "Welcome to Ever After High™, the high school for the next generation of fairytale legends!";
		data_h_08.m_fPosition		= EPosition.TOP;

		// 25
		TutorialData data_h_09 = new TutorialData();
		data_h_09.m_sID				= "h_09";
		data_h_09.m_sDpCharacter	= "Raven";
		data_h_09.m_fFrequency		= 999;
		data_h_09.m_sText			= "Ready to make your mark? Join the Art Club!";
		data_h_09.m_fPosition		= EPosition.TOP;

		// 1
		m_pszTutorials.Add (data_v_01);
		// 2
		m_pszTutorials.Add (data_v_02);
		// 3
		m_pszTutorials.Add (data_v_03);
		
		// 4
		m_pszTutorials.Add (data_b_01);
		// 5
		m_pszTutorials.Add (data_b_02);
		
		// 6
		m_pszTutorials.Add (data_ps_01);
		// 7
		m_pszTutorials.Add (data_ps_02);
		// 8
		m_pszTutorials.Add (data_ps_03);

		// 10
		m_pszTutorials.Add (data_d_01);
		// 11
		m_pszTutorials.Add (data_d_02);
		// 12
		m_pszTutorials.Add (data_d_03);
		// 13
		m_pszTutorials.Add (data_d_04);

		// 14
		m_pszTutorials.Add (data_p_01);
		// 15
		m_pszTutorials.Add (data_p_02);
		// 16
		m_pszTutorials.Add (data_p_03);

		// 17
		m_pszTutorials.Add (data_h_01);
		// 18
		m_pszTutorials.Add (data_h_02);
		// 19
		m_pszTutorials.Add (data_h_03);
		// 20
		m_pszTutorials.Add (data_h_04);
		// 21
		m_pszTutorials.Add (data_h_05);
		// 22
		m_pszTutorials.Add (data_h_06);
		// 23
		m_pszTutorials.Add (data_h_07);
		// 24
		m_pszTutorials.Add (data_h_08);
		// 25
		m_pszTutorials.Add (data_h_09);

		// Because PushNewUpdates ends in Save, the rebuilt list is written to disk. It contains
		// h_10, so a later Load appends nothing.
		PushNewUpdates ();
	}
}
