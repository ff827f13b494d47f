// Stands in for the native video player binding: plays nothing and reports a normal end to the Loader on the next frame, as the device does when a video finishes.
using System.Collections;
using UnityEngine;

public static class UnityYoutubeBinding
{
	public static void CheckAndroidVersion()
	{
		GameObject loader = GameObject.Find("Loader");
		if (loader != null) loader.SendMessage("AndroidVersionCheck", "True");
	}

	public static void PlayOOyalaVideo(string videoId)
	{
		Debug.Log("UnityYoutubeBinding playing video " + videoId);
		GameObject loader = GameObject.Find("Loader");
		if (loader != null) loader.GetComponent<MonoBehaviour>().StartCoroutine(Ended(loader));
	}

	static IEnumerator Ended(GameObject loader)
	{
		yield return null;
		if (loader != null) loader.SendMessage("Callback", "NormallyEnded");
	}
}
