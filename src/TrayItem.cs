/*
 * Shows one target of a hidden-object level in the tray. OnEnable caches the child objects and
 * resets them to the unfound look, SetThumbImage loads the picture, and MarkAsFound switches to
 * the done frame with a tick.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrayItem : MonoBehaviour {

	GameObject TickImage = null;
	Image ThumbNail = null;

	GameObject DefaultFrame=null;
	GameObject SelectedFrame=null;

	void OnEnable()
	{
		TickImage = transform.FindChild ("Tick").gameObject;
		ThumbNail = transform.FindChild ("Thumb").GetComponent<Image> ();

		DefaultFrame = transform.FindChild ("Frame-Normal").gameObject;
		SelectedFrame = transform.FindChild ("Frame-Done").gameObject;

		TickImage.SetActive (false);

		DefaultFrame.SetActive(true);
		SelectedFrame.SetActive (false);
	}

	public void MarkAsFound()
	{
		ThumbNail.material = null;
		ThumbNail.enabled = true;
		TickImage.SetActive (true);

		DefaultFrame.SetActive(false);
		SelectedFrame.SetActive (true);
	}

	public void SetThumbImage(string thumbPath)
	{
		TickImage.SetActive (false);
		ThumbNail.sprite = Resources.Load<Sprite> (thumbPath);

		// On Medium difficulty the thumbnail gets a flat colour material; MarkAsFound clears it,
		// so a found item is drawn with its normal sprite.
		if (HiddenObjectPanel.ECurrentLevelDifficulty == Level_Difficulty.Medium)
			ThumbNail.material = Resources.Load<Material> ("Materials/FlatColorMaterial");
	}
}
