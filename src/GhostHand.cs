/*
 * Ends the swipe tutorial hints, but only in scenes whose name contains DressUp. The horizontal
 * end sets both scroll-completion flags so shelf and photo scrolling can resume, hides the
 * Horizontal child and closes the tutorial. The vertical end closes it, starts the photo rolling
 * tutorial and stores PhotoTutorialCompleted as 1.
 */
using UnityEngine;

public class GhostHand : MonoBehaviour 
{
    public HorizontalScroll ScrollObject;
    public PhotoShoot PhotoObject;

    public void SideSwipeEnd()
    {
        if (Application.loadedLevelName.Contains("DressUp"))
        {
            Debug.Log("side swipe end");
            HorizontalScroll.m_bScrollCompleted = true;
            PhotoShoot.m_bScrollCompleted = true;
            transform.FindChild("Horizontal").gameObject.SetActive(false);
            transform.root.GetComponent<MirrorButtonAction>().CloseSwipeTutorial();
        }
    }

    public void VerticalSwipeEnd()
    {
        if (Application.loadedLevelName.Contains("DressUp"))
        {
            Debug.Log("vertical swipe end");
            transform.root.GetComponent<MirrorButtonAction>().CloseSwipeTutorial();
            transform.root.FindChild("DressUpPanel/PhotoShoot").GetComponent<PhotoShoot>().RollingTutorial();
            PlayerPrefs.SetInt("PhotoTutorialCompleted", 1);
        }
    }
}
