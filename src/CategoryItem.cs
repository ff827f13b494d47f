/*
 * Builds one scrolling category panel of video tiles and keeps it up to date as videos are added.
 * PopulateCategory fills the panel once. Up to three tiles go into the Header's "Videos" row. The
 * rest go into VideoSet containers of nine under Content, with a last partial set for any
 * remainder. AddVideo later appends one tile by checking which container is last and whether it is
 * full. Every tile gets its VideoInfo, this object's parent as its main panel, and a favourite
 * check against the shared video collection.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class CategoryItem : MonoBehaviour {

	GameObject m_ptrContent;

	GameObject m_ptrHeader;

	Text m_ptrTitle;

	/// <summary>
	/// Later methods rely on these child paths, so the prefab must contain them exactly. The scroll
	/// area is then sized to match the whole Canvas.
	/// </summary>
	void Awake()
	{
		m_ptrContent = transform.FindChild("ScrollRect/Content").gameObject;
		m_ptrHeader = transform.FindChild("ScrollRect/Content/Header").gameObject;
		m_ptrTitle = transform.FindChild("ScrollRect/Content/Header/CategoryTitle/Text").GetComponent<Text>();

		Vector2 s = GameObject.Find("Canvas").GetComponent<RectTransform>().sizeDelta;
		transform.FindChild("ScrollRect").GetComponent<RectTransform>().sizeDelta = s;

		EventHandler.AddListener(EEventID.EVENT_VIDEO_CHANGE_CATEGORY, new Callback(OnCategoryChange));
	}
	void OnDestroy()
	{
		EventHandler.RemoveListener(EEventID.EVENT_VIDEO_CHANGE_CATEGORY, new Callback(OnCategoryChange));
	}

	/// <summary>
	/// Example with 25 videos: indexes 0–2 fill the header. (25 − 3) / 9 = 2 full sets take indexes
	/// 3–20. The remaining 22 % 9 = 4 videos (21–24) go into a final set. With three or fewer
	/// videos only the header is filled. name must be non-null because it is upper-cased.
	/// </summary>
	public void PopulateCategory(List<VideoInfo> VideoList,string name)
	{
		m_ptrTitle.text = name.ToUpper ();
		GameObject temp;
		int startFromNumber;
		if(VideoList.Count > 3)
		{
			startFromNumber = 3;
		}else
		{
			startFromNumber = VideoList.Count;
		}
		for (int i=0; i < startFromNumber ; i++) 
		{
			temp = Instantiate(Resources.Load("Prefabs/WatchVideos_New/VidoeItem")) as GameObject;
			temp.transform.SetParent(m_ptrHeader.transform.FindChild("Videos"),false);
			Debug.Log("1");
			temp.transform.localScale = Vector3.one;
			temp.GetComponent<VideoItem>().VideoInfo = VideoList[i];
			temp.GetComponent<VideoItem>().SetMainPanel(this.transform.parent.gameObject);
			CheckFavourites(temp.GetComponent<VideoItem>());
		}
		if(VideoList.Count <= 3)
		{
			return;
		}
		// startIndex carries across both set loops, so each video after the header is placed once,
		// in list order.
		int startIndex = 3;
		// Integer division counts only complete groups of nine; the leftover is handled after this
		// loop.
		for (int j= 0; j< (VideoList.Count - 3)/9 ; j++) 
		{
			GameObject SetContainer = Instantiate(Resources.Load("Prefabs/WatchVideos_New/VideoSet")) as GameObject;
			SetContainer.name = "VideoSet_"+j;
			SetContainer.transform.SetParent(m_ptrContent.transform,false);
			Debug.Log("2");
			SetContainer.transform.localScale = Vector3.one;
			RectTransform rect = (SetContainer.transform.FindChild("Videos")).GetComponent<RectTransform>();
			// The grid is moved down by 84.6 and uses the same vertical gap, so rows line up below
			// the header.
			rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -84.6f);
			rect.gameObject.GetComponent<GridLayoutGroup>().spacing = new Vector2(-5f, 84.6f);
			for(int k=0; k<9; k++)
			{
				GameObject temp1 = Instantiate(Resources.Load("Prefabs/WatchVideos_New/VidoeItem")) as GameObject;
				temp1.transform.SetParent(SetContainer.transform.FindChild("Videos"),false);
				Debug.Log("3");
				temp1.transform.localScale = Vector3.one;
				temp1.GetComponent<VideoItem>().VideoInfo = VideoList[startIndex];
				temp1.GetComponent<VideoItem>().SetMainPanel(this.transform.parent.gameObject);
				CheckFavourites(temp1.GetComponent<VideoItem>());
				startIndex++;
			}
		}
		// When the videos after the header divide evenly into nines, no partial set is needed.
		if((VideoList.Count - 3)%9 == 0)
		{
			return;
		}
		GameObject FinalSetContainer = Instantiate(Resources.Load("Prefabs/WatchVideos_New/VideoSet")) as GameObject;
		FinalSetContainer.name = "VideoSet_Final";
		FinalSetContainer.transform.SetParent(m_ptrContent.transform,false);
		Debug.Log("4");
		FinalSetContainer.transform.localScale = Vector3.one;
		RectTransform rectT = (FinalSetContainer.transform.FindChild("Videos")).GetComponent<RectTransform>();
		rectT.anchoredPosition = new Vector2(rectT.anchoredPosition.x, -84.6f);
		rectT.gameObject.GetComponent<GridLayoutGroup>().spacing = new Vector2(-5f, 84.6f);
		// l only bounds the loop; each element is read through startIndex, which advances in step
		// with it.
		for (int l=startIndex; l<VideoList.Count; l++) 
		{
			GameObject temp2 = Instantiate(Resources.Load("Prefabs/WatchVideos_New/VidoeItem")) as GameObject;
			temp2.transform.SetParent((FinalSetContainer.transform.FindChild("Videos")).transform,false);
			Debug.Log("5");
			temp2.transform.localScale = Vector3.one;
			temp2.GetComponent<VideoItem>().VideoInfo = VideoList[startIndex];
			temp2.GetComponent<VideoItem>().SetMainPanel(this.transform.parent.gameObject);
			CheckFavourites(temp2.GetComponent<VideoItem>());
			startIndex++;
		}
	}

	/// <summary>
	/// The target is the header while it holds fewer than three tiles. Otherwise it is the last
	/// child of Content, the newest container, since containers are always appended. A full
	/// container (three for the header, nine for a set) gets a new VideoSet holding the new tile.
	/// That set keeps its prefab name, grid position and spacing.
	/// </summary>
	public void AddVideo(VideoInfo newVideo)
	{
		GameObject go;
		GameObject Scrollviewcontent = transform.FindChild("ScrollRect/Content").gameObject;
		go = Scrollviewcontent.transform.GetChild(Scrollviewcontent.transform.childCount-1).gameObject;
		if(Scrollviewcontent.transform.FindChild("Header/Videos").childCount < 3)
			go = Scrollviewcontent.transform.FindChild("Header").gameObject;

		// Only the header is named "Header", so this check picks between the capacities of three
		// and nine.
		if(go.name == "Header")
		{
			if(go.transform.FindChild("Videos").childCount < 3)
			{
				GameObject temp1 = Instantiate(Resources.Load("Prefabs/WatchVideos_New/VidoeItem")) as GameObject;
				temp1.transform.SetParent((go.transform.FindChild("Videos")).transform,false);
				temp1.transform.localScale = Vector3.one;
				temp1.GetComponent<VideoItem>().VideoInfo = newVideo;
				temp1.GetComponent<VideoItem>().SetMainPanel(this.transform.parent.gameObject);
				CheckFavourites(temp1.GetComponent<VideoItem>());
			}
			else
			{
				GameObject SetContainer = Instantiate(Resources.Load("Prefabs/WatchVideos_New/VideoSet")) as GameObject;
				SetContainer.transform.SetParent(Scrollviewcontent.transform,false);
				Debug.Log("6");
				SetContainer.transform.localScale = Vector3.one;
				GameObject temp1 = Instantiate(Resources.Load("Prefabs/WatchVideos_New/VidoeItem")) as GameObject;
				temp1.transform.SetParent(SetContainer.transform.FindChild("Videos"),false);
				Debug.Log("7");
				temp1.transform.localScale = Vector3.one;
				temp1.GetComponent<VideoItem>().VideoInfo = newVideo;
				temp1.GetComponent<VideoItem>().SetMainPanel(this.transform.parent.gameObject);
				CheckFavourites(temp1.GetComponent<VideoItem>());
			}
		}
		else
		{
			if(go.transform.FindChild("Videos").childCount < 9)
			{
				GameObject temp1 = Instantiate(Resources.Load("Prefabs/WatchVideos_New/VidoeItem")) as GameObject;
				temp1.transform.SetParent((go.transform.FindChild("Videos")).transform,false);
				Debug.Log("8");
				temp1.transform.localScale = Vector3.one;
				temp1.GetComponent<VideoItem>().VideoInfo = newVideo;
				temp1.GetComponent<VideoItem>().SetMainPanel(this.transform.parent.gameObject);
				CheckFavourites(temp1.GetComponent<VideoItem>());
			}
			else
			{
				GameObject SetContainer = Instantiate(Resources.Load("Prefabs/WatchVideos_New/VideoSet")) as GameObject;
				SetContainer.transform.SetParent(Scrollviewcontent.transform,false);
				Debug.Log("9");
				SetContainer.transform.localScale = Vector3.one;
				GameObject temp1 = Instantiate(Resources.Load("Prefabs/WatchVideos_New/VidoeItem")) as GameObject;
				temp1.transform.SetParent(SetContainer.transform.FindChild("Videos"),false);
				Debug.Log("10");
				temp1.transform.localScale = Vector3.one;
				temp1.GetComponent<VideoItem>().VideoInfo = newVideo;
				temp1.GetComponent<VideoItem>().SetMainPanel(this.transform.parent.gameObject);
				CheckFavourites(temp1.GetComponent<VideoItem>());
			}
		}
	}

	/// <summary>
	/// Scans the whole stored video list and only ever sets Favourited to true. The setter writes
	/// to the tile's favourite image, so the item must already be initialized.
	/// </summary>
	void CheckFavourites(VideoItem item)
	{
		foreach (VideoData data in CategoryHandler.m_ptrVideoCollection.m_pszVideoData)
		{
			if (data.m_sVideoId == item.VideoInfo.m_sVideoID  && data.m_bFavourite == true)
			{
				item.Favourited = true;
			}
		}
	}

	public void OnCategoryChange(object data)
	{
		// A value of 1 is the top of a vertical ScrollRect, so a category switch shows the list
		// from its start.
		transform.FindChild("ScrollRect").GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
	}
}
