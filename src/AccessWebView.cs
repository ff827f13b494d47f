using UnityEngine;

/// <summary>
/// Shows the privacy policy and licence from local HTML files in an in-app UniWebView, and sends
/// outgoing links through the parental gate.
/// </summary>
public class AccessWebView : MonoBehaviour {

	private UniWebView webView;
	private ParentGateInfo pgInfo;
	private UniWebViewMessage Message;
	private string m_sPrivacyURL;
	private string m_sEulaURL;
	private string m_sEulaNotUS;
	private string m_sLastURL;
	private bool m_bWasInDisplay;
	/// <summary>
	/// Static guard against opening a second page while one is on screen; every path that closes or
	/// destroys the view must reset it.
	/// </summary>
	private static bool m_bWebViewOpened;
	/// <summary>
	/// Shared with the parental gate so only one gate request is raised at a time.
	/// </summary>
	public static bool m_bIsGateOpen;

	private void Start()
	{
		m_bWasInDisplay = false;
		m_bWebViewOpened = false;
		m_sPrivacyURL = "file:///" + Application.persistentDataPath + "/Privacy.html";
		m_sEulaURL = "file:///" + Application.persistentDataPath + "/Android_EULA.html";
		m_sEulaNotUS = "file:///" + Application.persistentDataPath + "/EulaNotUS.html";
		m_bIsGateOpen = false;
		
		webView = GetComponent<UniWebView>();
		
		if(webView != null)
		{		
			webView.OnReceivedMessage += OnReceivedMessage;
			webView.OnWebViewShouldClose += HandleOnWebViewShouldClose; // This event fires when the back button is pressed and the web view is shown
			webView.OnReceivedKeyCode += HandleOnReceivedKeyCode; // Android Only: Fires when the key events (up/down) is not handled by the web view		
		}
	}
	
	private void HandleOnReceivedKeyCode(UniWebView webView, int keyCode)
	{
		// 4 is the Android back key code; after it the page is no longer treated as shown, so
		// resume will not recreate it.
		if (keyCode == 4)
		{
			m_bWasInDisplay = false;
		}
	}
		
	private bool HandleOnWebViewShouldClose(UniWebView webView)
	{
		m_bWasInDisplay = false;
		m_bWebViewOpened = false;
		
		return true; // Returns true to let the web view close.
	}

	/// <summary>
	/// The web view is destroyed on pause and rebuilt at the saved URL on resume, but only if it
	/// was showing and no gate is open.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if(pause == true && GetComponent<UniWebView>() != null)
		{
			if(m_bWasInDisplay == true)
			{
				m_sLastURL = webView.currentUrl;
				webView.OnReceivedMessage -= OnReceivedMessage;
				webView.OnWebViewShouldClose -= HandleOnWebViewShouldClose; // This event fires when the back button is pressed and the web view is shown
				webView.OnReceivedKeyCode -= HandleOnReceivedKeyCode; // Android Only: Fires when the key events (up/down) is not handled by the web view		
				// Handlers are removed before destroying so the dead component leaves no callbacks
				// into this script.
				DestroyImmediate(webView);
				m_bWebViewOpened = false;
				webView = null;		
			}
		}
		else if(pause == false && m_bWasInDisplay == true && m_bIsGateOpen == false)
		{
			gameObject.AddComponent<UniWebView>();
			webView = GetComponent<UniWebView>();
			
			webView.OnReceivedMessage += OnReceivedMessage;
			webView.OnReceivedKeyCode += HandleOnReceivedKeyCode; // Android Only: Fires when the key events (up/down) is not handled by the web view		
			webView.OnWebViewShouldClose += HandleOnWebViewShouldClose; // This event fires when the back button is pressed and the web view is shown

			webView.url = m_sLastURL;
			webView.Load();
			webView.Show(false);
			
			// Registering http and https as schemes makes tapped web links arrive as messages in
			// OnReceivedMessage instead of loading in the view, so they can pass the gate.
			webView.AddUrlScheme("http");
			webView.AddUrlScheme("https");
			webView.ShowToolBar(false);
			m_bWebViewOpened = true;
		}
	}

	public void OnClickShopForDoll()
	{
		if (m_bIsGateOpen == false)
		{
			m_bIsGateOpen = true;
			pgInfo = default(ParentGateInfo);
			pgInfo.SuccessDelegate = PGSuccessShopForDoll;
			pgInfo.FailureDelegate = PGFailureShopForDoll;
			EventHandler.TriggerEvent(EEventID.EVENT_SHOW_PARENT_GATE, pgInfo);
		}
	}

	public void PGSuccessPrivacy()
	{
		if(m_bWebViewOpened == false)
		{
			m_bWebViewOpened = true;
			SoundManager.Instance.PlayClip("Sound/SFX/Tap_4", 1, false);			
			MyUpsightPlugin.FireUpsightEvent("privacy", Constant.UPSIGHTUSER, "from_main_menu", string.Empty, 0);
			MyTreasureDataPlugin.FireTreasureDataEvent("opened_privacy", string.Empty, string.Empty, string.Empty);
			if(GetComponent<UniWebView>() != null)
			{
				webView.url = m_sPrivacyURL;
				webView.Load();
				webView.Show(false);
				
				webView.AddUrlScheme("http");
				webView.AddUrlScheme("https");
				webView.ShowToolBar(false);
				m_bWasInDisplay = true;
			}
			else
			{
				gameObject.AddComponent<UniWebView>();
				webView = GetComponent<UniWebView>();
			
				webView.OnReceivedMessage += OnReceivedMessage;
				webView.OnReceivedKeyCode += HandleOnReceivedKeyCode; // Android Only: Fires when the key events (up/down) is not handled by the web view		
				webView.OnWebViewShouldClose += HandleOnWebViewShouldClose; // This event fires when the back button is pressed and the web view is shown
				
				webView.url = m_sPrivacyURL;
				webView.Load();
				webView.Show(false);
				
				webView.AddUrlScheme("http");
				webView.AddUrlScheme("https");
				webView.ShowToolBar(false);
				m_bWasInDisplay = true;
			}
		}
	}

	public void PGSuccessEula()
	{	
		if(m_bWebViewOpened == false)
		{
			m_bWebViewOpened = true;
			SoundManager.Instance.PlayClip("Sound/SFX/Tap_4", 1, false);
			string sEULA;
			// Country defaults to US when never stored, which selects the US licence.
			if(PlayerPrefs.GetString("Country", "US") == "US")
			{
				sEULA = m_sEulaURL;
			}
			else
			{
				sEULA = m_sEulaNotUS;
			}
			MyUpsightPlugin.FireUpsightEvent("eula", Constant.UPSIGHTUSER, "from_main_menu", string.Empty, 0);
			MyTreasureDataPlugin.FireTreasureDataEvent("opened_eula", string.Empty, string.Empty, string.Empty);
			if(GetComponent<UniWebView>() != null)
			{
				webView.url = sEULA;
				webView.Load();
				webView.Show(false);
				
				webView.AddUrlScheme("http");
				webView.AddUrlScheme("https");
				webView.ShowToolBar(false);
				m_bWasInDisplay = true;
			}
			else
			{
				gameObject.AddComponent<UniWebView>();
				webView = GetComponent<UniWebView>();
			
				webView.OnReceivedMessage += OnReceivedMessage;
				webView.OnReceivedKeyCode += HandleOnReceivedKeyCode; // Android Only: Fires when the key events (up/down) is not handled by the web view		
				webView.OnWebViewShouldClose += HandleOnWebViewShouldClose; // This event fires when the back button is pressed and the web view is shown
				
				webView.url = sEULA;
				webView.Load();
				webView.Show(false);
				
				webView.AddUrlScheme("http");
				webView.AddUrlScheme("https");
				webView.ShowToolBar(false);
				m_bWasInDisplay = true;
			}
		}
	}

	public void PGFailurePrivacy()
	{
	}

	public void PGFailureEula()
	{
	}
	
	public void PGSuccessShopForDoll()
	{
		Application.OpenURL("http://www.amazon.com/b/ref=sr_1_1_acs_h_1i_7879236011&node=7879236011?ie=UTF8&qid=1412636361&sr=8-1-acs");
				
		transform.parent.GetComponent<TabHandler>().OnClickTab(1);
		NewUpsightPlugin.FireNewUpsiteEvent("Web_Doll_Shop", "External_Navigation", null);
		MyTreasureDataPlugin.FireTreasureDataEvent("Web_Doll_Shop", "External_Navigation");
	}
	
	public void PGFailureShopForDoll()
	{
	}
	
	/// <summary>
	/// A tapped link closes and destroys the view, remembers the message, then asks the parental
	/// gate before opening it externally.
	/// </summary>
	private void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
	{
		Message = message;
		webView.Hide(false);
		
		m_sLastURL = webView.currentUrl;

		webView.OnReceivedMessage -= OnReceivedMessage;
		webView.OnWebViewShouldClose -= HandleOnWebViewShouldClose; // This event fires when the back button is pressed and the web view is shown
		webView.OnReceivedKeyCode -= HandleOnReceivedKeyCode; // Android Only: Fires when the key events (up/down) is not handled by the web view		
		
		Destroy(webView);
		m_bWebViewOpened = false;
		m_bWasInDisplay = false;
		webView = null;
		
		// If a gate is already open, the link is dropped.
		if(m_bIsGateOpen == false)
		{
			m_bIsGateOpen = true;
			pgInfo = default(ParentGateInfo);
			pgInfo.SuccessDelegate = PGSuccessPrivacyEULA;
			pgInfo.FailureDelegate = PGFailurePrivacy;
			EventHandler.TriggerEvent(EEventID.EVENT_SHOW_PARENT_GATE, pgInfo);
		}
	}

	private void RestoreLoadedPage(string page)
	{
		if(GetComponent<UniWebView>() == null)
		{
			gameObject.AddComponent<UniWebView>();
			webView = GetComponent<UniWebView>();
			
			webView.OnReceivedMessage += OnReceivedMessage;
			webView.OnReceivedKeyCode += HandleOnReceivedKeyCode; // Android Only: Fires when the key events (up/down) is not handled by the web view		
			webView.OnWebViewShouldClose += HandleOnWebViewShouldClose; // This event fires when the back button is pressed and the web view is shown
		}
		webView.url = page;
		webView.Load();
		webView.Show(false);
		
		webView.AddUrlScheme("http");
		webView.AddUrlScheme("https");
		webView.ShowToolBar(false);
	}	
	
	private void PGSuccessPrivacyEULA()
	{
		// Uses the message saved in OnReceivedMessage, since the view that received it is gone.
		// The page counts as shown again, so resume brings it back at m_sLastURL after the browser.
		m_bWasInDisplay = true;
		Application.OpenURL(Message.rawMessage);
	}
}
