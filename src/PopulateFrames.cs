/*
 * Lays out VideoSet_NEW containers of three videos each under this object and hands each container
 * its slice of the list. Awake picks a spacing vector from the detected aspect ratio. Start resets
 * the shared frame-buffer index and moves the panel back to x = 0.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PopulateFrames : MonoBehaviour {

	public static int g_iCurrentFrameBuffer;
	public Sprite Background_2;
	public Sprite Background_3;
	EAspectRatio m_eAspectRatio;
	Vector2 m_vDynamicSpaceing;
	public float m_fScale;

	void Awake()
	{
		m_eAspectRatio = Helper.FindTheAspectRatio();
		if(m_eAspectRatio == EAspectRatio.Others)
		{
			m_vDynamicSpaceing = new Vector2(140,250);
		}else if(m_eAspectRatio == EAspectRatio.IPad)
		{
			m_vDynamicSpaceing = new Vector2(40,50);
		}else if(m_eAspectRatio == EAspectRatio.IPhone4)
		{
			m_vDynamicSpaceing = new Vector2(140,250);
		}else if(m_eAspectRatio == EAspectRatio.Android)
		{
			m_vDynamicSpaceing = new Vector2(140,250);
		}
	}
	void Start ()
	{
		g_iCurrentFrameBuffer = 0;
		Vector3 position = GetComponent<RectTransform>().localPosition;
		position.x = 0;
		GetComponent<RectTransform>().localPosition = position;
	}

	public void LoadSets(List<VideoInfo> VideoList)
	{
		// There is one set per started group of three: 7 videos give CeilToInt(7/3f) = 3 sets.
		for(int i=0 ; i < Mathf.CeilToInt(VideoList.Count/3f) ; i++)
		{
			GameObject temp = Instantiate(Resources.Load("Prefabs/WatchVideo/VideoSet_NEW")) as GameObject;
			temp.transform.SetParent(this.transform,false);
			Debug.Log("Set : " + temp.transform.parent);
			temp.name = "VideoSet_" + i;
			temp.transform.localScale = Vector3.one;
			Transform tempTrans = temp.transform.FindChild("StaticItems/Bg");
			// The last set gets Background_3 and the one before it Background_2. With a single
			// set, only Background_3 is applied.
			if(i == (Mathf.CeilToInt(VideoList.Count/3f))-1)
			{
				tempTrans.GetComponent<Image>().sprite = Background_3;
				tempTrans.GetComponent<Image>().type = Image.Type.Simple;
			}
			else if(i == (Mathf.CeilToInt(VideoList.Count/3f))-2)
			{
				tempTrans.gameObject.GetComponent<Image>().sprite = Background_2;
				tempTrans.gameObject.GetComponent<Image>().type = Image.Type.Simple;
			}
			int toPassNum;
			// Example with 7 videos: sets 0 and 1 get 3 each. Set 2 computes 9 > 7 and takes 7 % 3
			// = 1, so GetRange(6, 1) stays inside the list.
			if((VideoList.Count)%3 != 0)
			{
				toPassNum = i*3+3;
				if(toPassNum > VideoList.Count)
				{
					toPassNum = (VideoList.Count)%3;
				}
				else
				{
					toPassNum = 3;
				}
			}
			else
			{
				toPassNum = 3;
			}
			temp.GetComponent<VideoSet>().LoadFrames(VideoList.GetRange(i * 3 ,toPassNum),VideoList.Count);
		}
	}


}
