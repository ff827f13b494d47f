/*
 * Builds a catalogue of every scene image and character sprite and saves it as MakeSceneData.JSON
 * under the persistent data path, but only when that file does not exist yet. Awake resets the id
 * counter, and PopulateJSON then walks the inspector sprite arrays in a fixed order. For each
 * sprite it creates one MakeSceneData entry with a sequential Id, an element type, a scene label,
 * IsNew 0 and the sprite's name, and adds it to the static MakeSceneDataCollection.m_pszData list.
 * The collection is then saved to the same path.
 */
using UnityEngine;
using System.IO;

public class MakeSceneJsonWriter : MonoBehaviour {

	/// <summary>
	/// Background image sprites for each scene, assigned in the inspector. Each array must be
	/// assigned, though it may be empty. An empty array adds no entries, and a null one stops
	/// PopulateJSON at its .Length check.
	/// </summary>
	public Sprite[] m_pszRavenImages;
	public Sprite[] m_pszWonderImages;
	public Sprite[] m_pszStudyImages;
	public Sprite[] m_pszAppleImages;
	public Sprite[] m_pszSugarImages;
	public Sprite[] m_pszFairestImages;
	public Sprite[] m_pszCookieImages;
	public Sprite[] m_pszDragonImages;
	public Sprite[] m_pszEpicOneImages;
	public Sprite[] m_pszEpicTwoImages;


	/// <summary>
	/// Character sprites for each scene. They are catalogued after every non-epic image array, so
	/// their ids come after all those image ids.
	/// </summary>
	public Sprite[] m_pszRavenChars;
	public Sprite[] m_pszWonderChars;
	public Sprite[] m_pszStudyChars;
	public Sprite[] m_pszAppleChars;
	public Sprite[] m_pszSugarChars;
	public Sprite[] m_pszFairestChars;
	public Sprite[] m_pszCookieChars;
	public Sprite[] m_pszDragonChars;
	public Sprite[] m_pszEpicOneChars;
	public Sprite[] m_pszEpicTwoChars;

	/// <summary>
	/// Running id shared by all the loops in PopulateJSON. Each entry gets the current value and
	/// then increments it, so ids run from 0 with no gaps in loop order.
	/// </summary>
	private int m_DataId;

	/// <summary>
	/// Its SaveToFile is used to write the catalogue, while the entries themselves go into the
	/// static m_pszData list.
	/// </summary>
	private MakeSceneDataCollection m_Collection;

	private void Awake()
	{
		m_DataId = 0; // start at zero

		m_Collection = new MakeSceneDataCollection();
		// The catalogue is generated only on first run. If the file already exists, later changes
		// to the sprite arrays do not reach it, because nothing here rewrites it.
		if(!System.IO.File.Exists(Application.persistentDataPath + "/" + "MakeSceneData.JSON"))
		{
			PopulateJSON ();
			m_Collection.SaveToFile(Application.persistentDataPath + "/" + "MakeSceneData.JSON");
		}
	}

	private void PopulateJSON()
	{
		// Ids depend on array lengths and loop order. With 3 Raven images and 2 Wonder images,
		// Raven gets ids 0–2 and Wonder gets 3–4. Adding a sprite to an earlier array shifts the
		// id of every later entry by one.
		for(int i=0; i<m_pszRavenImages.Length; i++)
		{
			MakeSceneData data = new MakeSceneData();
			data.Id = m_DataId;
			data.EElementTypes = ElementTypes.IMAGE;
			data.SceneName = "RAVEN";
			data.IsNew = 0; // false
			data.Name = m_pszRavenImages[i].name;
			m_DataId ++;
			MakeSceneDataCollection.m_pszData.Add(data);
		}

		for(int i=0; i<m_pszWonderImages.Length; i++)
		{
			MakeSceneData data = new MakeSceneData();
			data.Id = m_DataId;
			data.EElementTypes = ElementTypes.IMAGE;
			data.SceneName = "WONDER";
			data.IsNew = 0; // false
			data.Name = m_pszWonderImages[i].name;
			m_DataId ++;
			MakeSceneDataCollection.m_pszData.Add(data);
		}

		for(int i=0; i<m_pszStudyImages.Length; i++)
		{
			MakeSceneData data = new MakeSceneData();
			data.Id = m_DataId;
			data.EElementTypes = ElementTypes.IMAGE;
			data.SceneName = "STUDY";
			data.IsNew = 0; // false
			data.Name = m_pszStudyImages[i].name;
			m_DataId ++;
			MakeSceneDataCollection.m_pszData.Add(data);
		}

		for(int i=0; i<m_pszAppleImages.Length; i++)
		{
			MakeSceneData data = new MakeSceneData();
			data.Id = m_DataId;
			data.EElementTypes = ElementTypes.IMAGE;
			data.SceneName = "APPLE";
			data.IsNew = 0; // false
			data.Name = m_pszAppleImages[i].name;
			m_DataId ++;
			MakeSceneDataCollection.m_pszData.Add(data);
		}
		
		for(int i=0; i<m_pszSugarImages.Length; i++)
		{
			MakeSceneData data = new MakeSceneData();
			data.Id = m_DataId;
			data.EElementTypes = ElementTypes.IMAGE;
			data.SceneName = "SUGAR";
			data.IsNew = 0; // false
			// SUGAR, FAIREST and COOKIE entries get storeCost 1. The RAVEN, WONDER, STUDY and
			// APPLE loops never assign storeCost, so those entries keep whatever MakeSceneData
			// starts with.
			data.storeCost = 1;
			data.Name = m_pszSugarImages[i].name;
			m_DataId ++;
			MakeSceneDataCollection.m_pszData.Add(data);
		}

		for(int i=0; i<m_pszFairestImages.Length; i++)
		{
			MakeSceneData data = new MakeSceneData();
			data.Id = m_DataId;
			data.EElementTypes = ElementTypes.IMAGE;
			data.SceneName = "FAIREST";
			data.IsNew = 0; // false
			data.storeCost = 1;
			data.Name = m_pszFairestImages[i].name;
			m_DataId ++;
			MakeSceneDataCollection.m_pszData.Add(data);
		}

		for(int i=0; i<m_pszCookieImages.Length; i++)
		{
			MakeSceneData data = new MakeSceneData();
			data.Id = m_DataId;
			data.EElementTypes = ElementTypes.IMAGE;
			data.SceneName = "COOKIE";
			data.IsNew = 0; // false
			data.storeCost = 1;
			data.Name = m_pszCookieImages[i].name;
			m_DataId ++;
			MakeSceneDataCollection.m_pszData.Add(data);
		}

		for(int i=0; i<m_pszDragonImages.Length; i++)
		{
			MakeSceneData data = new MakeSceneData();
			data.Id = m_DataId;
			data.EElementTypes = ElementTypes.IMAGE;
			data.SceneName = "DRAGON";
			data.IsNew = 0; // false
			// DRAGON entries are explicitly given storeCost 0, unlike the first four scenes, which
			// leave it unset.
			data.storeCost = 0;
			data.Name = m_pszDragonImages[i].name;
			m_DataId ++;
			MakeSceneDataCollection.m_pszData.Add(data);
		}


		//CHARRRR
		for(int i=0; i<m_pszRavenChars.Length; i++)
		{
			// The character loops repeat the scene order and storeCost pattern of the image loops,
			// but use ElementTypes.CHARACTER.
			MakeSceneData data = new MakeSceneData();
			data.Id = m_DataId;
			data.EElementTypes = ElementTypes.CHARACTER;
			data.SceneName = "RAVEN";
			data.IsNew = 0; // false
			data.Name = m_pszRavenChars[i].name;
			m_DataId ++;
			MakeSceneDataCollection.m_pszData.Add(data);
		}
		
		for(int i=0; i<m_pszWonderChars.Length; i++)
		{
			MakeSceneData data = new MakeSceneData();
			data.Id = m_DataId;
			data.EElementTypes = ElementTypes.CHARACTER;
			data.SceneName = "WONDER";
			data.IsNew = 0; // false
			data.Name = m_pszWonderChars[i].name;
			m_DataId ++;
			MakeSceneDataCollection.m_pszData.Add(data);
		}
		
		for(int i=0; i<m_pszStudyChars.Length; i++)
		{
			MakeSceneData data = new MakeSceneData();
			data.Id = m_DataId;
			data.EElementTypes = ElementTypes.CHARACTER;
			data.SceneName = "STUDY";
			data.IsNew = 0; // false
			data.Name = m_pszStudyChars[i].name;
			m_DataId ++;
			MakeSceneDataCollection.m_pszData.Add(data);
		}
		
		for(int i=0; i<m_pszAppleChars.Length; i++)
		{
			MakeSceneData data = new MakeSceneData();
			data.Id = m_DataId;
			data.EElementTypes = ElementTypes.CHARACTER;
			data.SceneName = "APPLE";
			data.IsNew = 0; // false
			data.Name = m_pszAppleChars[i].name;
			m_DataId ++;
			MakeSceneDataCollection.m_pszData.Add(data);
		}
		
		for(int i=0; i<m_pszSugarChars.Length; i++)
		{
			MakeSceneData data = new MakeSceneData();
			data.Id = m_DataId;
			data.EElementTypes = ElementTypes.CHARACTER;
			data.SceneName = "SUGAR";
			data.IsNew = 0; // false
			data.storeCost = 1;
			data.Name = m_pszSugarChars[i].name;
			m_DataId ++;
			MakeSceneDataCollection.m_pszData.Add(data);
		}
		
		for(int i=0; i<m_pszFairestChars.Length; i++)
		{
			MakeSceneData data = new MakeSceneData();
			data.Id = m_DataId;
			data.EElementTypes = ElementTypes.CHARACTER;
			data.SceneName = "FAIREST";
			data.IsNew = 0; // false
			data.storeCost = 1;
			data.Name = m_pszFairestChars[i].name;
			m_DataId ++;
			MakeSceneDataCollection.m_pszData.Add(data);
		}
		
		for(int i=0; i<m_pszCookieChars.Length; i++)
		{
			MakeSceneData data = new MakeSceneData();
			data.Id = m_DataId;
			data.EElementTypes = ElementTypes.CHARACTER;
			data.SceneName = "COOKIE";
			data.IsNew = 0; // false
			data.storeCost = 1;
			data.Name = m_pszCookieChars[i].name;
			m_DataId ++;
			MakeSceneDataCollection.m_pszData.Add(data);
		}
		
		for(int i=0; i<m_pszDragonChars.Length; i++)
		{
			MakeSceneData data = new MakeSceneData();
			data.Id = m_DataId;
			data.EElementTypes = ElementTypes.CHARACTER;
			data.SceneName = "DRAGON";
			data.IsNew = 0; // false
			data.storeCost = 0;
			data.Name = m_pszDragonChars[i].name;
			m_DataId ++;
			MakeSceneDataCollection.m_pszData.Add(data);
		}

		//epic Ones rawr
		for(int i=0; i<m_pszEpicOneChars.Length; i++)
		{
			// The epic scenes are labelled EPIC1 and EPIC2 and all get storeCost 0. EPIC1 adds
			// characters before images, while EPIC2 adds images before characters, so reordering
			// these loops changes their ids.
			MakeSceneData data = new MakeSceneData();
			data.Id = m_DataId;
			data.EElementTypes = ElementTypes.CHARACTER;
			data.SceneName = "EPIC1";
			data.IsNew = 0; // false
			data.storeCost = 0;
			data.Name = m_pszEpicOneChars[i].name;
			m_DataId ++;
			MakeSceneDataCollection.m_pszData.Add(data);
		}

		for(int i=0; i<m_pszEpicOneImages.Length; i++)
		{
			MakeSceneData data = new MakeSceneData();
			data.Id = m_DataId;
			data.EElementTypes = ElementTypes.IMAGE;
			data.SceneName = "EPIC1";
			data.IsNew = 0; // false
			data.storeCost = 0;
			data.Name = m_pszEpicOneImages[i].name;
			m_DataId ++;
			MakeSceneDataCollection.m_pszData.Add(data);
		}

		for(int i=0; i<m_pszEpicTwoImages.Length; i++)
		{
			MakeSceneData data = new MakeSceneData();
			data.Id = m_DataId;
			data.EElementTypes = ElementTypes.IMAGE;
			data.SceneName = "EPIC2";
			data.IsNew = 0; // false
			data.storeCost = 0;
			data.Name = m_pszEpicTwoImages[i].name;
			m_DataId ++;
			MakeSceneDataCollection.m_pszData.Add(data);
		}

		for(int i=0; i<m_pszEpicTwoChars.Length; i++)
		{
			MakeSceneData data = new MakeSceneData();
			data.Id = m_DataId;
			data.EElementTypes = ElementTypes.CHARACTER;
			data.SceneName = "EPIC2";
			data.IsNew = 0; // false
			data.storeCost = 0;
			data.Name = m_pszEpicTwoChars[i].name;
			m_DataId ++;
			MakeSceneDataCollection.m_pszData.Add(data);
		}
	}
}
