/*
 * Works the same way as the arrow for the ColorBox list's ScrollRect. Here the ScrollRect belongs
 * to each instance, the rotations are 180 and 0 degrees, and there is no aspect repositioning or
 * scroll on enable.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class WaterColorBoxArrow : MonoBehaviour
{
    private ScrollRect m_scroll;
    private bool m_IsOnTop;
    public float ScrollSpeed;

    // Use this for initialization
    void Start()
    {
        GameObject colorBoxGO = GameObject.Find("ColorBox");
        // A ColorBox object with a GameObject/Scroll child must exist when Start runs.
        m_scroll = colorBoxGO.transform.FindChild("GameObject/Scroll").GetComponent<ScrollRect>();
        m_IsOnTop = true;
    }

    void Update()
    {
        // Between 0.2 and 0.7 the arrow keeps its previous rotation and direction.
        if (m_scroll.verticalNormalizedPosition <= .2)
        {
            this.transform.rotation = Quaternion.Euler(0, 0, 180f);
            m_IsOnTop = false;
        }

        else if (m_scroll.verticalNormalizedPosition >= .7)
        {
            this.transform.rotation = Quaternion.Euler(0, 0, 0f);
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

    IEnumerator ScrollDown()
    {
        // Counts t down from 1 to 0 over 1 / ScrollSpeed seconds, moving from the captured
        // position to the bottom.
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
        yield return null;
    }

    IEnumerator ScrollUp()
    {
        float t = 0.0f;
        // Counts t up from 0 to 1, easing from the captured position to the top at 1.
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
