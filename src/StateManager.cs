/*
 * Drives page-flip transitions between four UI panels named by OpenPanel. CallPageFlipAnim fades
 * out the current panel's descendants and disables its Logo button and the Charms button. A
 * coroutine then waits FadeTime, hides that panel, plays the forward or reverse flip animation and
 * records the target in CurrentPanel. CallPageFlipAnimEnd must be called afterwards to re-enable
 * the buttons, clear inTransition and show the new panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public enum OpenPanel
{
	YearBookPageOne,
	YearBookPageTwo,
	ScrapBookMain,
	PhotoGalleryPanel
}

public enum Direction
{
	FORWARD,
	REVERSE
}

public class StateManager : MonoBehaviour
{
	/// <summary>
	/// Static, so every StateManager shares it; it becomes the target panel only once
	/// FlippingPageAnimation has waited out the fade.
	/// </summary>
	public static OpenPanel CurrentPanel;

	/// <summary>
	/// Set by CallPageFlipAnim and cleared only by CallPageFlipAnimEnd; while set, further flip
	/// requests are ignored.
	/// </summary>
	public static bool inTransition;
	Animator PageFlipAnimator;
	Button CharmsButton;

	public Transform YearBookPageOne;
	public Transform YearBookPageTwo;	
	public Transform ScrapBookMain;
	public Transform PhotoGalleryPanel;
	
	public float FadeTime;

	private void Start()
	{
		PageFlipAnimator = GetComponent<Animator>();
		CurrentPanel = OpenPanel.YearBookPageOne;
		if (YearBookPageOne != null)
		{
			YearBookPageOne.gameObject.SetActive(true);
		}
		inTransition = false;
		CharmsButton = this.transform.root.FindChild("CommonPanel/Charms-TopLayer/CharmsText").GetComponent<Button>();
	}
	
	public void HandleCharmsButton(bool state)
	{
		CharmsButton.enabled = state;
	}
	
	public void CallPageFlipAnim(OpenPanel panelOne, OpenPanel panelTwo, Direction direction)
	{
		if(!inTransition)
		{
			HandleCharmsButton(false);		
			GetPanelFromEnum(panelOne).FindChild("Logo").GetComponent<Button>().enabled = false;	
			inTransition = true;
			FadeObjects(GetPanelFromEnum(panelOne) , true);
			StartCoroutine(FlippingPageAnimation(panelOne, panelTwo, direction));
		}	
	}
	
	/// <summary>
	/// Waits FadeTime so the fade-out started in CallPageFlipAnim can run before the panel is
	/// hidden; hiding it also starts fade-in coroutines on its descendants, which climb back toward
	/// full alpha while the panel is inactive.
	/// </summary>
	private IEnumerator FlippingPageAnimation(OpenPanel panelOne, OpenPanel panelTwo, Direction direction)
	{
		yield return new WaitForSeconds(FadeTime);
		HandlePanelState(panelOne, false);

		if(direction == Direction.FORWARD)
		{
			PageFlipAnimator.Play("pageflip");
		}
		else if(direction == Direction.REVERSE)
		{
			PageFlipAnimator.Play("pageflip_reverse");
		}	
		CurrentPanel = panelTwo;
	}

	public void HandlePanelState(OpenPanel panel, bool enabledState)
	{
		Transform panelObject = GetPanelFromEnum(panel);
		if(panelObject != null)
		{
			panelObject.gameObject.SetActive(enabledState);
		}
		FadeObjects(panelObject, false);
	}
			
	public void CallPageFlipAnimEnd()
	{
		HandleCharmsButton(true);
		GetPanelFromEnum(CurrentPanel).FindChild("Logo").GetComponent<Button>().enabled = true;
		inTransition = false;
		HandlePanelState(CurrentPanel, true);
		if(transform.GetChild(0).gameObject.activeInHierarchy)
		{
			transform.GetChild(0).gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Steps t from 1 down past 0 at 1/FadeTime per second; fading out sets alpha to t and fading
	/// in sets it to 1 - t, so at t = 0.25 alpha is 0.25 or 0.75.
	/// </summary>
	private IEnumerator FadingImages(Transform panel, bool fadeout)
	{
		if (panel != null)
		{
			Color tempColor = panel.GetComponent<Image>().color;
			// An element whose alpha is already 0 is left untouched in either direction.
			if(tempColor.a != 0f)
			{	
				float t = 1f;
				while(t > 0f)
				{
					if(fadeout)
					{
						tempColor.a = 1f - Mathf.Lerp(1f, 0f, t);
					}
					else
					{
						tempColor.a = 1f - Mathf.Lerp(0f, 1f, t);
					}	
					panel.GetComponent<Image>().color = tempColor;						
					yield return true;
					t -= Time.deltaTime/FadeTime;
				}
			}
		}	
	}
	
	private IEnumerator FadingTexts(Transform panel, bool fadeout)
	{
		Color tempColor = panel.GetComponent<Text>().color;
		if(tempColor.a != 0f)
		{	
			float t = 1f;
			while(t > 0f)
			{
				if(fadeout)
				{
					tempColor.a = 1f - Mathf.Lerp(1f, 0f, t);
				}
				else
				{
					tempColor.a = 1f - Mathf.Lerp(0f, 1f, t);
				}	
				panel.GetComponent<Text>().color = tempColor;				
				yield return true;
				t -= Time.deltaTime/FadeTime;
			}
		}
	}
	
	/// <summary>
	/// Walks the whole subtree under panel but not panel itself: a child with an Image gets
	/// FadingImages, otherwise one with a Text gets FadingTexts, and then that child's own children
	/// are visited.
	/// </summary>
	public void FadeObjects(Transform panel, bool fadeout)
	{
		if(panel.childCount > 0)
		{
			for(int iCounter = 0; iCounter < panel.childCount; iCounter++)
			{
				if(panel.GetChild(iCounter).GetComponent<Image>() != null)
				{
					StartCoroutine(FadingImages(panel.GetChild(iCounter), fadeout));
				}
				else if(panel.GetChild(iCounter).GetComponent<Text>() != null)
				{
					StartCoroutine(FadingTexts(panel.GetChild(iCounter), fadeout));
				}
				FadeObjects(panel.GetChild(iCounter), fadeout);
			}	
			return;

		}
		else return;
		
	}
	
	/// <summary>
	/// Returns null for any value outside the four cases.
	/// </summary>
	private Transform GetPanelFromEnum(OpenPanel panel)
	{
		Transform value = null;
		switch(panel)
		{
			case OpenPanel.YearBookPageOne:
				value = YearBookPageOne;
			break;
			
			case OpenPanel.YearBookPageTwo:
				value = YearBookPageTwo;
			break;

			case OpenPanel.ScrapBookMain:
				value = ScrapBookMain;
			break;

			case OpenPanel.PhotoGalleryPanel:
				value = PhotoGalleryPanel;
			break;	
		}
		return value;
	}
}
