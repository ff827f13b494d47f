// Stands in for the ScreenCapture plugin component: writes a blank PNG of screen size at the path.
using System.IO;
using UnityEngine;

public enum CaptureMethod { ReadPixels_Asynch }

public class ScreenCapture : MonoBehaviour
{
	public void SaveScreenshot(CaptureMethod method, string path, string tag)
	{
		File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
		Debug.Log("ScreenCapture saved " + path);
	}
}
