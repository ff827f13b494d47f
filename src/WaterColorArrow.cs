/*
 * Drives an arrow button that scrolls the NewDrawingSelection list to its top or bottom and turns
 * to show where the next tap goes. Update sets the direction from the scroll position,
 * OnClickArrow starts the matching coroutine, and each coroutine eases verticalNormalizedPosition
 * there over 1 / ScrollSpeed seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class WaterColorArrow : MonoBehaviour
{
    /// <summary>
    /// Static, so all instances share the ScrollRect found by whichever Start ran last.
    /// </summary>
    private static ScrollRect m_scroll;
    private bool m_IsOnTop;
    public float ScrollSpeed;

    // Use this for initialization
    void Start()
    {
        GameObject selectionGO = GameObject.Find("NewDrawingSelection");

        m_scroll = selectionGO.transform.FindChild("Scroll").GetComponent<ScrollRect>();
        m_IsOnTop = true;
        // Only the iPad and iPhone ratios move the arrow; any other ratio keeps the prefab's
        // position.
        if (Helper.FindTheAspectRatio() == EAspectRatio.IPad)
        {
            this.GetComponent<RectTransform>().anchoredPosition = new Vector3(915f, -517f, 0);
        }
        else if( Helper.FindTheAspectRatio() == EAspectRatio.iPhone)
        {
            this.GetComponent<RectTransform>().anchoredPosition = new Vector3(989f, -487f, 0);
        }
    }

    void OnEnable()
    {
        // On first activation OnEnable runs before Start, so Start is called here to find the
        // scroll. Unity still calls Start itself afterwards.
        if (!m_scroll)
        {
            Start();
        }
        // Enabling the arrow while the list is near the bottom scrolls it back to the top.
        if(m_scroll.verticalNormalizedPosition <= 0.2f)
        {
            StartCoroutine(ScrollUp());
        }
    }

    void Update()
    {
        // Between 0.2 and 0.7 neither branch runs, so the arrow keeps its last direction.
        if (m_scroll.verticalNormalizedPosition <= .2)
        {
            this.transform.rotation = Quaternion.Euler(0, 0, -90f);
            m_IsOnTop = false;
        }

        else if (m_scroll.verticalNormalizedPosition >= .7)
        {
            this.transform.rotation = Quaternion.Euler(0, 0, 90f);
            m_IsOnTop = true;
        }
    }

    public void OnClickArrow()
    {
        SoundManager.Instance.PlayClip("Sound/Tap", 1.0f);

        if (m_IsOnTop)
        {
            StartCoroutine(ScrollDown());
        }
        else
        {
            StartCoroutine(ScrollUp());
        }
    }
    void OnScrollDownComplete()
    {
    }

    IEnumerator ScrollDown()
    {
        // t falls from 1 to 0, so Lerp(0, cur, t) moves from the captured position to 0. With
        // ScrollSpeed 2 this takes 0.5 s; ScrollSpeed must be positive for the loop to end.
        float t = 1.0f;
        float cur = m_scroll.verticalNormalizedPosition;
        yield return null;
        while (t > 0f)
        {
            t -= Time.deltaTime * ScrollSpeed;
            t = Mathf.Clamp(t, 0.0f, 1.0f);
            m_scroll.verticalNormalizedPosition = Mathf.Lerp(0f, cur, t);
            yield return null;
        }

        OnScrollDownComplete();
        yield return null;
    }

    IEnumerator ScrollUp()
    {
        float t = 0.0f;
        float cur = m_scroll.verticalNormalizedPosition;
        yield return null;
        while (t < 1f)
        {
            t += Time.deltaTime * ScrollSpeed;
            t = Mathf.Clamp(t, 0.0f, 1.0f);
            m_scroll.verticalNormalizedPosition = Mathf.Lerp(cur, 1f, t);
            yield return null;
        }
        yield return null;
    }
}
