/*
 * Drives one clickable hidden object in the play area. Setting Model places it, after which
 * FolderPath, MaskPath and SetGlowImage load sprites named by the model from a Resources folder.
 * FolderPath and SetGlowImage rely on the Image, the panel on "Canvas" and the glow child cached
 * in OnEnable. A click grows the item for 0.3 seconds, then destroys it and reports it to the
 * panel; a hint instead scrolls the view to the item and shows the glow for three seconds.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

public class HiddenItem : MonoBehaviour 
{
	private HiddenItemModel _model;
	public HiddenItemModel Model
	{
		get { return _model; }

		set
		{
			_model = value;
			// The model's ZOrder becomes the local z coordinate.
			this.transform.localPosition = new Vector3(_model.Location.x, _model.Location.y, _model.ZOrder);
		}
	}

	public Sprite ThumbSprite
	{
		get{ return _itemImage.sprite; }
	}

	private Image _itemImage;

	public Image _MaskImage;

	private string path;

	private HiddenObjectPanel _manager;

    private Animator GlowAnimator;
	private Image glowEffect;
    private Transform Scroll;
    private Transform Content;

	public string FolderPath
	{
		set
		{
			path = value;
			// Needs Model set and OnEnable run first; the path is the folder prefix joined with
			// the model's sprite name.
			_itemImage.sprite = Resources.Load<Sprite>(path + _model.Sprite);
			_itemImage.SetNativeSize();
			// A zero Scale means none was given, so the native size is kept.
			if(_model.Scale != Vector2.zero)
			{
				_itemImage.transform.localScale = _model.Scale;
			}
		}
	}

	public string MaskPath
	{
		set
		{
			path = value;
			_MaskImage.sprite = Resources.Load<Sprite>(path + _model.Sprite);
			_MaskImage.SetNativeSize();
		}
	}

    void OnEnable()
    {
		// Registers with the panel on its first enable; re-enabling the same item does not add it
		// to AvailableItems again.
		_itemImage = GetComponent<Image>();
        _manager = GameObject.Find("Canvas").GetComponent<HiddenObjectPanel>();
        if (!_manager.AvailableItems.Contains(this))
            _manager.AvailableItems.Add(this);
        Scroll = _manager.transform.FindChild("GamePanel/Scroll");
        Content = Scroll.FindChild("PlayArea");
        GlowAnimator = GetComponent<Animator>();
        GlowAnimator.enabled = false;
        glowEffect = this.transform.FindChild("glow").GetComponent<Image>();
        glowEffect.gameObject.SetActive(false);
    }
    
	public void SetGlowImage(string path)
	{
        glowEffect.sprite = Resources.Load<Sprite>(path + _model.Sprite);
        glowEffect.SetNativeSize();
	}

    public void OnClick()
    {
        SoundManager.Instance.PlayClip("Sound/HOG/select object", 1f, false);
        _manager.TapCount = 0;
        StartCoroutine(SelectedAnimation());
    }

    public void ActivateHintAnimation()
    {
        // Maps the item into Scroll space, then turns its offset from the parent into a 0..1
        // scroll fraction; for example offset.x 500 over a content width of 2000 gives 0.25.
        Vector3 worldPos = Content.TransformPoint(this.transform.localPosition);
		Vector3 scrollPos = Scroll.InverseTransformPoint(worldPos);
		Vector3 offset = scrollPos - this.transform.parent.localPosition;
        Vector2 contentSize = Content.GetComponent<RectTransform>().sizeDelta;
        Scroll.GetComponent<ScrollRect>().horizontalNormalizedPosition = Mathf.Clamp01(offset.x / contentSize.x);
        Scroll.GetComponent<ScrollRect>().verticalNormalizedPosition = Mathf.Clamp01(offset.y / contentSize.y);

        // Turning off the Mask lets the glow child show beyond the item's own image until StopGlow
        // turns it back on.
        if (this.GetComponent<Mask>() != null)
        {
            this.GetComponent<Mask>().enabled = false;
        }

        glowEffect.gameObject.SetActive(true);
        GlowAnimator.enabled = true;
        Invoke("StopGlow", 3f);
    }

    private void StopGlow()
    {
        glowEffect.gameObject.SetActive(false);
        GlowAnimator.enabled = false;

        if (this.GetComponent<Mask>() != null)
        {
            this.GetComponent<Mask>().enabled = true;
        }

        this.transform.localScale = Vector3.one;
		// Resets the shared static hint flag once the glow ends.
		HiddenObjectPanel.HintCliked = false;
    }

    IEnumerator SelectedAnimation()
    {
        float time = 0;
        float totalTime = 0.3f;

        if (this.GetComponent<Mask>() != null)
        {
            this.GetComponent<Mask>().enabled = false;
        }

        while (time < totalTime)
        {
            time += Time.deltaTime;
            // Lerp clamps t, so the scale stops at 1.5 even when the last frame overshoots 0.3
            // seconds.
            float tempScale = Mathf.Lerp(1f, 1.5f, time / totalTime);
            this.transform.localScale = new Vector3(tempScale, tempScale, tempScale);
            yield return true;
        }

		HiddenObjectPanel.HintCliked = false;
        // Destroy takes effect at the end of the frame, so ItemSelected still receives this
        // component.
        Destroy(this.gameObject);
        _manager.ItemSelected(this);
    }
}
