/*
 * Popup whose close handler plays a tap sound and hides its own object.
 */
using UnityEngine;

public class NoInternetPopup : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
	}

	public void OnClickClose()
	{
		SoundManager.Instance.PlayClip("Sound/Tap", 1f, false);
		gameObject.SetActive(false);
	}
}
