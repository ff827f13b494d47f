/*
 * Configures a popup through one of three Show methods. Each calls Init to find the Yes, No and Ok
 * buttons and the message text among its children. ShowOkay shows only Ok, which runs an optional
 * callback and then Okay. ShowYesNo shows Yes and No and stores their delegates. ShowPopUp hides
 * all three buttons and only stores the delegates. Static InDisplay is set on show and cleared on
 * every close and on destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GeneralPopup : MonoBehaviour
{
	public UnityAction YesDelegate;
    public UnityAction NoDelegate;
	Button btnYes;
	Button btnNo;
	Button btnOk;
	Text txtMessage;

	bool bSimpleOkay = false;

    /// <summary>
    /// Static, so it reflects the most recent popup shown or closed, not a particular instance.
    /// </summary>
    public static bool InDisplay = false;

    void Init()
    {
		bSimpleOkay = false;
        btnYes = transform.FindChild("Yes").gameObject.GetComponent<Button>();
        btnNo = transform.FindChild("No").gameObject.GetComponent<Button>();
        btnOk = transform.FindChild("Ok").gameObject.GetComponent<Button>();

        txtMessage = transform.FindChild("Cloud/Text").gameObject.GetComponent<Text>();
    }

    public void OnClickYes() 
	{
        SoundManager.Instance.PlayClip("Sound/Tap",1,false);
        if (YesDelegate != null) 
		{
			YesDelegate();
		}
        InDisplay = false;
        Destroy(gameObject);
    }
    public void OnClickNo() 
	{
        SoundManager.Instance.PlayClip("Sound/Tap",1,false);
        if (NoDelegate != null) 
		{
			NoDelegate();
		}
        InDisplay = false;
        DestroyImmediate(gameObject);
    }

	public void ShowOkay(string msg, UnityAction Yes = null)
	{
		Init();
		bSimpleOkay = true;
        InDisplay = true;
        btnYes.gameObject.SetActive(false);
        btnNo.gameObject.SetActive(false);
        btnOk.gameObject.SetActive(true);
		if (Yes != null) 
		{
			// UnityEvent listeners run in the order they were added, so the caller's callback runs
			// before Okay destroys the popup.
			btnOk.onClick.AddListener (Yes);			
		}

		btnOk.onClick.AddListener (Okay);
		txtMessage.text = msg;
	}

    public void ShowYesNo (string msg, UnityAction Yes, UnityAction No)
    {
        Init();
        btnYes.gameObject.SetActive(true);
        btnNo.gameObject.SetActive(true);
        btnOk.gameObject.SetActive(false);
        YesDelegate = Yes;
        if (No != null) 
		{
			NoDelegate = No;
        }
        else
        {
            // If no No callback is given, Okay stands in, so declining still plays the tap sound
            // and unlocks the category scroll.
            NoDelegate = Okay;
        }
        InDisplay = true;
        txtMessage.text = msg;
    }

    public void ShowPopUp(string msg, UnityAction Yes, UnityAction No)
    {
        Init();
        btnYes.gameObject.SetActive(false);
        btnNo.gameObject.SetActive(false);
        btnOk.gameObject.SetActive(false);

        YesDelegate = Yes;
        if (No != null) 
		{
			NoDelegate = No;
        }
        else
        {
            NoDelegate = Okay;
        }
        InDisplay = true;
        txtMessage.text = msg;
    }

    void Okay()
    {
        SoundManager.Instance.PlayClip("Sound/Tap",1,false);
        InDisplay = false;
        Destroy(this.gameObject);
        // Destroy is deferred to the end of the frame, so transform can still be used here.
        if(transform.root.FindChild("PanelMain/Category") !=null)
        {
            
            transform.root.FindChild("PanelMain/Category").GetComponent<CategoryHandler>().ScrollLock = false;
        }
    }

    void OnDestroy()
    {
        InDisplay = false;
    }
}
