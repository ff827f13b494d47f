/*
 * Gives Images localized sprites. Each key in TargetKeys is looked up as localized text, and that
 * text is loaded from Resources as a Sprite for the Image at the same index. Refresh runs on every
 * enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageLocalizer : MonoBehaviour, ILocalizable
{
	public  Image[]		TargetImage;

	public	string[]	TargetKeys				= new string[1];
	public	bool		SelfTarget				= true;
	public	bool		SetNativeSize			= true;

	void	Awake()
	{
		LocalizationManager.Instance.Subscribe(this);

		// Replaces any assigned array with this object's own Image, so TargetKeys then needs
		// exactly one key.
		if (this.SelfTarget) 
		{
			TargetImage		= new Image[1];
			TargetImage[0]	= GetComponent<Image>();
		}	
	}

	void	OnEnable()
	{
		this.Refresh ();
	}

	void	OnDestroy()
	{
		LocalizationManager.Instance.UnSubscribe(this);
	}

	public	void	Refresh()
	{
		if (TargetImage.Length != TargetKeys.Length) 
		{
			Debug.LogError ("Number of targets and keys should be the same...");
			return;
		}
		for (int i = 0; i < TargetImage.Length; i++) 
		{            
			TargetImage[i].sprite = Resources.Load<Sprite>(LocalizationManager.Instance.GetText(TargetKeys[i]));
            if (SetNativeSize)
            {
                TargetImage[i].SetNativeSize();
            }
		}
	}
}
