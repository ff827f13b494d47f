/*
 * Lays out one page of up to three video frames; the page's object is named "VideoSet_N".
 * LoadFrames takes the page's videos and the overall total, fills or hides the three Frame_k
 * slots, and then calls CorrectFrames to dress the last page. Start calls ChangeItems, which
 * restyles odd-numbered pages using the set number from the object name and the total stored by
 * LoadFrames. Awake caches the StaticItems child, which both styling methods use.
 */
using UnityEngine;
using System.Collections.Generic;

public class VideoSet : MonoBehaviour
{
    List<VideoInfo> m_ptrLoadList;
    GameObject m_ptrIVidoFrames;
    int m_iTotalVideos;
    Transform m_StaticItems;
    public List<VideoInfo> LoadList
    {
        set { m_ptrLoadList = value; }
    }
    void Start()
    {
        ChangeItems(name);
    }
    void Awake()
    {
        m_StaticItems = transform.FindChild("StaticItems");
    }
    void CorrectFrames ()
    {
        // The last page index is CeilToInt(total / 3) - 1. With 7 videos, ceil(2.33) = 3, so
        // "VideoSet_2" is the last page.
        if (name == "VideoSet_" + (Mathf.CeilToInt(m_iTotalVideos / 3f) -1))
        {
            
            // On the last page every static child whose name contains "object" is hidden, and then
            // the end candles are shown.
            for (int i = 0; i < m_StaticItems.childCount; i++)
            {
                if (m_StaticItems.GetChild(i).name.Contains("object"))
                {
                    m_StaticItems.GetChild(i).gameObject.SetActive(false);
                }
            }
            m_StaticItems.FindChild("Bg/EndCandles").gameObject.SetActive(true);
            
        }
    }
    void ChangeItems(string setName)
    {
        //0 is videoset 1 is set's number
        string[] tokens = setName.Split('_');
        // The name must be "VideoSet_<integer>". Without an underscore tokens[1] does not exist,
        // and a non-numeric suffix makes int.Parse throw.
        int number = int.Parse(tokens[1]);
        // Odd-numbered pages other than the last get the alternate layout; even pages and the last
        // page keep the prefab's layout. If the total is still 0, the compared name is
        // "VideoSet_-1", so no page counts as the last.
        if (number % 2 != 0 &&  setName != "VideoSet_" + (Mathf.CeilToInt(m_iTotalVideos / 3f) - 1))
        {
            // Hides object_1 to object_4 and shows object_5 and object_6; all six must exist under
            // StaticItems.
            for (int i = 1; i <= 4; i++)
            {
                m_StaticItems.FindChild("object_" + (i.ToString())).gameObject.SetActive(false);
            }
            for (int i = 5; i <= 6; i++)
            {
                m_StaticItems.FindChild("object_" + (i.ToString())).gameObject.SetActive(true);
            }
            
            // For each slot, the code swaps the frame and mask sprites from Resources, resets them
            // to native size, moves the mask and scales the thumbnail inside it.
            Transform ptrFrame1 = transform.FindChild("VideoFrames/Frame_1/Frame");
            Transform ptrFrame1Mask = transform.FindChild("VideoFrames/Frame_1/Mask");
            Transform ptrFrame2 = transform.FindChild("VideoFrames/Frame_2/Frame");
            Transform ptrFrame2Mask = transform.FindChild("VideoFrames/Frame_2/Mask");
            Transform ptrFrame3 = transform.FindChild("VideoFrames/Frame_3/Frame");
            Transform ptrFrame3Mask = transform.FindChild("VideoFrames/Frame_3/Mask");
            
            // Set Item 1
            ptrFrame1.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("SpritesArt/WatchVideos/CircleFrame2");
            ptrFrame1.GetComponent<UnityEngine.UI.Image>().SetNativeSize();
            ptrFrame1Mask.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("SpritesArt/WatchVideos/CircleMask1");
            ptrFrame1Mask.GetComponent<RectTransform>().localPosition = new Vector3(0f, 30f, 0f);
            ptrFrame1Mask.GetComponent<UnityEngine.UI.Image>().SetNativeSize();
            ptrFrame1Mask.FindChild("ThumbNail").localScale = new Vector3(1.4f, 1.4f, 1.4f);
            
            // Set Item 2
            ptrFrame2.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("SpritesArt/WatchVideos/RectFrame3");
            ptrFrame2.GetComponent<UnityEngine.UI.Image>().SetNativeSize();
            ptrFrame2Mask.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("SpritesArt/WatchVideos/RectMask1");
            ptrFrame2Mask.GetComponent<RectTransform>().localPosition = new Vector3(20f, -25f, 0f);
            ptrFrame2Mask.GetComponent<UnityEngine.UI.Image>().SetNativeSize();
            ptrFrame2Mask.FindChild("ThumbNail").localScale = new Vector3(1.4f, 1.4f, 1.4f);

            // Set Item 3
            ptrFrame3.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("SpritesArt/WatchVideos/OvalFrame4");
            ptrFrame3.GetComponent<UnityEngine.UI.Image>().SetNativeSize();
            ptrFrame3Mask.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("SpritesArt/WatchVideos/OvalMask2");
            ptrFrame3Mask.GetComponent<RectTransform>().localPosition = new Vector3(0f, 10f, 0f);
            ptrFrame3Mask.GetComponent<UnityEngine.UI.Image>().SetNativeSize();
            ptrFrame3Mask.FindChild("ThumbNail").localScale = new Vector3(1.12f, 1.12f, 1.12f);
        }
    }
    public void LoadFrames(List<VideoInfo> LoadList, int totalCount)
    {
        m_iTotalVideos = totalCount;
        if (LoadList.Count > 3)
        {
            // Debug.Break pauses the editor when more than three entries arrive; the loop still
            // uses only the first three.
            Debug.Break();
        }
        m_ptrLoadList = LoadList;
        
        Random.seed = System.DateTime.Now.Millisecond;
        for (int i = 0; i < 3; ++i)
        {
            // A slot whose list entry exists and is not null gets that VideoInfo, and a null entry
            // leaves its slot unchanged. Slots past the end of the list are deactivated: with 2
            // videos, Frame_3 is hidden.
            if (i <= m_ptrLoadList.Count-1)
            {
                if (m_ptrLoadList[i] != null)
                {
                    VideoInfo info = m_ptrLoadList[i];
                    transform.FindChild("VideoFrames/" + "Frame_" + (i + 1).ToString()).gameObject.GetComponent<VideoItem>().VideoInfo = info;
                }
            }
            else
            {
                transform.FindChild("VideoFrames/" + "Frame_" + (i + 1).ToString()).gameObject.SetActive(false);
            }
           
        }
        // Runs after the total has been stored, so the last-page test uses this page's count.
        CorrectFrames();
    }
}
