/*
 * Loading-transition object. OnEnable sizes and places it for the screen's aspect ratio, using a
 * larger set of scales for the "Puzzle" level; ratios not listed keep their current scale. Start
 * adds IgnoreRaycast to Canvas (and to Hub_Panel in the Hub scene), removes those components after
 * 2 s and destroys this object after 5 s. PlayForward sets HubMenu.gLoadingInProgress and plays
 * ForwardAnimation; SwipeEnableItems clears the flag and, 1.5 s later, Okay hides the skinned mesh
 * if a MainSwipeLoad sits under Canvas.
 */
using UnityEngine;
public class PageLoad : MonoBehaviour {

	public PageLoad ()
    {
	}

    public void OnEnable()
    {
        EAspectRatio aspectRatio = Helper.FindTheAspectRatio();
       // "Puzzle" places the object at the origin with depth scale 26; any other level lifts it by
       // 1 on y and uses 25.
       if(PersistantInfo.g_sLevelInLoading == "Puzzle")
        {
            transform.localPosition = Vector3.zero;
            if(aspectRatio == EAspectRatio.IPad)
            transform.localScale = new Vector3(27.721f,1f,26.0f);
            else if(aspectRatio == EAspectRatio.IPhone4)
            transform.localScale = new Vector3(31.25f,1f,26.0f);
            else if(aspectRatio == EAspectRatio.IPhone5)
            transform.localScale = new Vector3(36.99f,1f,26.0f);
            else if(aspectRatio == EAspectRatio.Android)
            transform.localScale = new Vector3(33.24f,1f,26.0f);
        }else
        {
            transform.localPosition = new Vector3(0.0f,1.0f,0.0f);
            if(aspectRatio == EAspectRatio.IPad)
            transform.localScale = new Vector3(26.65f,1f,25.0f);
            else if(aspectRatio == EAspectRatio.IPhone4)
            transform.localScale = new Vector3(30.0f,1f,25.0f);
            else if(aspectRatio == EAspectRatio.IPhone5)
            transform.localScale = new Vector3(35.55f,1f,25.0f);
            else if(aspectRatio == EAspectRatio.Android)
            transform.localScale = new Vector3(31.96f,1f,25.0f);
        }
    }
    // Use this for initialization
    void Start () 
	{
		// Invoke finds the parameterless public Destroy below by name, which then destroys the
		// whole object through the inherited Object.Destroy.
		Invoke("Destroy",5.0f);
		Invoke("AllowRayCast",2f);
		if(Application.loadedLevelName == "Hub")
		{
			GameObject.Find("Hub_Panel").AddComponent<IgnoreRaycast>();
		}
		GameObject.Find("Canvas").AddComponent<IgnoreRaycast>();
	}

	public void PlayReverseNew()
	{
		GetComponent<Animator>().speed = 1.0f;
		GetComponent<Animator>().Play("ReverseAnimation");
	}

	public void SwipeEnableItems()
	{
		// Clears the loading flag that PlayForward set.
		HubMenu.gLoadingInProgress = false;
		Invoke("Okay",1.5f);
	}

	public void Okay()
	{
		if(GameObject.Find("Canvas") != null)
			if(GameObject.Find("Canvas").GetComponentInChildren<MainSwipeLoad>() != null)
				transform.GetComponentInChildren<SkinnedMeshRenderer> ().enabled = false;
	}

	public void PlayForward()
	{
		HubMenu.gLoadingInProgress = true;
		GetComponent<Animator>().speed = 1.0f;
		GetComponent<Animator>().Play("ForwardAnimation");
	}

	public void Destroy()
	{
		Destroy(this.gameObject);
	}

	void AllowRayCast()
	{
		if(GameObject.Find("Canvas").GetComponent<IgnoreRaycast>()!=null)
		{
			Destroy(GameObject.Find("Canvas").GetComponent<IgnoreRaycast>());	
		}
	
		if(Application.loadedLevelName == "Hub")
		{
			Destroy(GameObject.Find("Hub_Panel").GetComponent<IgnoreRaycast>());	
		}
	}
}
