/*
 * Shows a locally stored HTML mini-game in a UniWebView on this object and passes the page's
 * messages back into the app. Start clears PersistantInfo.HTMLGameCompletedLevel and renders the
 * page. While the page runs, "level=" messages record the completed level there, and an "exit"
 * message or the device back key goes to OnPressYes, which returns to the hub. Pausing the app
 * sets bConnectionBroke, so a later OnPressNo rebuilds the view through DestroyWebView and
 * RenderWebView instead of just showing it again.
 */
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip; 
using System;

public class MiniGameWebView : MonoBehaviour 
{
	UniWebView uniWebView;
	private string m_sIndexURL;
	public GameObject MainGameObject;
	bool bConnectionBroke;
	void Start()
	{
		PersistantInfo.HTMLGameCompletedLevel = 0;
		// Points at index.html in the release_dg folder under Application.persistentDataPath, so
		// the page has to be present there before Start runs.
		m_sIndexURL = "file:///" + Application.persistentDataPath + "/release_dg/index.html";
		RenderWebView();
	}

	public void DestroyWebView()
	{
		// The handlers are detached before DestroyImmediate removes the component at once, so a
		// RenderWebView straight after finds no UniWebView and takes its add-component branch.
		if(GetComponent<UniWebView>())
		{
			uniWebView = GetComponent<UniWebView>();
			uniWebView.OnReceivedMessage -= HandleOnReceivedMessage;
			uniWebView.OnReceivedKeyCode -= HandleOnReceivedKeyCode;
			uniWebView.OnLoadComplete -= HandleOnLoadComplete;
			DestroyImmediate(uniWebView);
			uniWebView = null;
		}
	}

	// Render the webview
	public void RenderWebView()
	{
		// A fresh render clears the pause flag. Both branches below wire the same handlers, URL,
		// insets and display options; they differ only in whether the UniWebView component is
		// reused or added first.
		bConnectionBroke = false;
		
		// there is already one uni web view present
		if(GetComponent<UniWebView>())
		{
			Debug.Log("Uni Web view is already there");
			
			uniWebView = GetComponent<UniWebView>();
			uniWebView.OnReceivedMessage += HandleOnReceivedMessage;

			uniWebView.OnReceivedKeyCode += HandleOnReceivedKeyCode;
			uniWebView.OnLoadComplete += HandleOnLoadComplete;
			
			uniWebView.AddUrlScheme("http");
			uniWebView.url = m_sIndexURL;
			uniWebView.backButtonEnable = false;
			
			UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
			insets.bottom = 0;
			insets.right = 0;
			insets.left = 0;
			insets.top = 0;	
			
			// IPad and Android ratios inset every side. For a 1536-pixel screen height, top = 1536
			// × 0.4 / 2 × 0.5 = 153 after truncation, and for a width of 2048, left = 128, so the
			// page covers 80% of the height and 87.5% of the width. Other ratios keep zero insets
			// and fill the screen.
			if(Helper.FindTheAspectRatio() == EAspectRatio.IPad)
			{	insets.top	= (int) (UniWebViewHelper.screenHeight * 0.4 / 2d * 0.5);
				insets.left	= (int) (UniWebViewHelper.screenWidth * 0.25 / 2d * 0.5);
				insets.bottom	= insets.top;
				insets.right = insets.left;
			}
			else if(Helper.FindTheAspectRatio() == EAspectRatio.Android)
			{
				insets.top	= (int) (UniWebViewHelper.screenHeight * 0.4 / 2d * 0.5);
				insets.left	= (int) (UniWebViewHelper.screenWidth * 0.25 / 2d * 0.5);
				insets.bottom	= insets.top;
				insets.right = insets.left;
			}
			uniWebView.insets = insets;
			uniWebView.Load();
			uniWebView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
			uniWebView.HideToolBar(true);

			
		}
		// we do not have any uni web view
		else
		{
			Debug.Log("Uni Web view is not there");
			
			gameObject.AddComponent<UniWebView>();
			uniWebView = GetComponent<UniWebView>();
			
			uniWebView.OnReceivedMessage += HandleOnReceivedMessage;
			uniWebView.OnReceivedKeyCode += HandleOnReceivedKeyCode;
			uniWebView.OnLoadComplete += HandleOnLoadComplete;
			
			uniWebView.AddUrlScheme("http");
			uniWebView.url = m_sIndexURL;
			
			UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
			insets.bottom = 0;
			insets.right = 0;
			insets.left = 0;
			insets.top = 0;		
			
			if(Helper.FindTheAspectRatio() == EAspectRatio.IPad)
			{
				insets.top	= (int) (UniWebViewHelper.screenHeight * 0.4 / 2d * 0.5);
				insets.left	= (int) (UniWebViewHelper.screenWidth * 0.25 / 2d * 0.5);
				insets.bottom	= insets.top;
				insets.right = insets.left;
			}
			else if(Helper.FindTheAspectRatio() == EAspectRatio.Android)
			{
				insets.top	= (int) (UniWebViewHelper.screenHeight * 0.4 / 2d * 0.5);
				insets.left	= (int) (UniWebViewHelper.screenWidth * 0.25 / 2d * 0.5);
				insets.bottom	= insets.top;
				insets.right = insets.left;
			}
			
			uniWebView.insets = insets;
			uniWebView.Load();
			uniWebView.backButtonEnable = false;
			uniWebView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
			uniWebView.HideToolBar(true);
		}
	}
	
	void HandleOnLoadComplete (UniWebView webView, bool success, string errorMessage) 
	{

	}
	
	void HandleOnReceivedKeyCode (UniWebView webView, int keyCode) 
	{

		Debug.Log("pressed device back button");
		if(keyCode == 4) // pressed device  back button
		{
			OnPressYes();
		}
		
	}
	
	void HandleOnReceivedMessage (UniWebView webView, UniWebViewMessage message) 
	{
		Debug.Log("OnMessageRecived");
		if(message.rawMessage.Contains("exit")) // user pressed X on web view
		{
			OnPressYes();
			Debug.Log(message.rawMessage);
			MyUpsightPlugin.FireUpsightEvent("exit_spring_unsprung",Constant.UPSIGHTUSER, "from_main_menu");
		}
		else if(message.rawMessage.Contains("level=")) // the page completed a level: "uniwebview://level=N"
			PersistantInfo.HTMLGameCompletedLevel = int.Parse(message.rawMessage.Split('=')[1]);
	}
	
	/// <summary>
	/// Removes the web view component, calls BackToHub on the BacktoHub component of the object
	/// named Canvas, and destroys this whole object 0.25 s later.
	/// </summary>
	public void OnPressYes()
	{
		SoundManager.Instance.PlayClip("Sound/Tap", 1f, false);
		Destroy(uniWebView);
		GameObject.Find("Canvas").GetComponent<BacktoHub>().BackToHub();
		Destroy(gameObject,0.25f);
	}

	public void OnPressNo()
	{
		SoundManager.Instance.PlayClip("Sound/Tap", 1f, false);
		// True only if the app was paused since the last render, in which case the view is torn
		// down and built again from the file URL.
		if(bConnectionBroke)
		{
			Debug.Log("On Press No : Connection Broken");
			DestroyWebView();
			RenderWebView();
		}
		else
		{
			Debug.Log("On Press No : Connection Fine");
			uniWebView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
		}
	}
	
	void OnApplicationPause(bool pause)
	{
		// Resuming leaves the flag set; only the next RenderWebView clears it.
		if(pause)
		{
			Debug.Log("Connection lost ...");
			bConnectionBroke = true;
		}
		else
		{
			Debug.Log("pause = false");
		}

	}

}
