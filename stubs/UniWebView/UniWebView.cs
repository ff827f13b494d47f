// Stands in for the UniWebView plugin: loads nothing, reports the load, and takes the page's messages and keys from the host.
using System;
using System.IO;
using UnityEngine;

public enum UniWebViewTransitionEdge { None, Top, Left, Bottom, Right }

public struct UniWebViewEdgeInsets
{
	public int top, left, bottom, right;
	public UniWebViewEdgeInsets(int top, int left, int bottom, int right) { this.top = top; this.left = left; this.bottom = bottom; this.right = right; }
}

public class UniWebViewMessage
{
	public readonly string rawMessage;
	public UniWebViewMessage(string raw) { rawMessage = raw; }
}

public static class UniWebViewHelper
{
	public static int screenWidth { get { return Screen.width; } }
	public static int screenHeight { get { return Screen.height; } }
}

public class UniWebView : MonoBehaviour
{
	public event Action<UniWebView, bool, string> OnLoadComplete;
	public event Action<UniWebView, UniWebViewMessage> OnReceivedMessage;
	public event Action<UniWebView, int> OnReceivedKeyCode;
	public event Func<UniWebView, bool> OnWebViewShouldClose;

	public string url;
	public bool backButtonEnable = true;
	public UniWebViewEdgeInsets insets;
	public string currentUrl { get; private set; }
	public bool shown { get; private set; }

	public void Load()
	{
		currentUrl = url;
		Debug.Log("UniWebView loaded " + url);
		string path = url != null && url.StartsWith("file://") ? url.Substring(7) : null;
		bool found = path != null && File.Exists(path);
		OnLoadComplete?.Invoke(this, found, found ? null : "Cannot load " + url);
	}

	public void Show(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null) { shown = true; }
	public void Hide(bool fade = false) { shown = false; }
	public void AddUrlScheme(string scheme) { }
	public void ShowToolBar(bool animate) { }
	public void HideToolBar(bool animate) { }

	// Host entry: the page sends a message (e.g. "uniwebview://exit").
	public void ReceiveMessage(string raw) { OnReceivedMessage?.Invoke(this, new UniWebViewMessage(raw)); }

	// Host entry: a device key while the view shows; with the back button enabled, back (4) asks to close the view.
	public void ReceiveKeyCode(int keyCode)
	{
		if (keyCode == 4 && backButtonEnable && shown)
		{
			if (OnWebViewShouldClose == null || OnWebViewShouldClose(this)) Hide();
		}
		else OnReceivedKeyCode?.Invoke(this, keyCode);
	}
}
