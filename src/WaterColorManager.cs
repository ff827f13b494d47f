using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Art Club activity, on "WaterColorPanel". A tool button opens its panel in the kit; with the
/// pad (paint) tool a tap on the drawing fills the region under the pointer in the chosen colour,
/// with the glitter tool the glitter follows the pointer while it is held down.
/// </summary>
public class WaterColorManager : MonoBehaviour
{
	// Tool buttons: 0 pad, 1 glitter, 2 stamp, 3 sticker.
	public GameObject M_ptrPad;
	public GameObject M_ptrGlitter;
	public GameObject M_ptrStamp;
	public GameObject M_ptrSticker;
	public Animator M_ptrKitAnimator;
	public Animator M_ptrRollAnimator;
	public AudioClip ToolBoxOpen;
	public AudioClip ToolBoxClose;

	public GameObject[] Panels;			// the kit's panel for each tool, in tool order
	public ScrollRect[] ScrollRects;	// the panels' lists, put back to the top when the kit closes
	public GameObject[] GUI;			// what ShowGUI shows and hides
	public Image Drawing;				// the drawing being coloured; its pivot is its centre
	public DummyParticleTest Glitter;
	public Color M_Color;

	private Texture2D m_ptrTexture;
	private int m_iTool;
	private bool m_bShowGUI = true;

	public bool IsDrawingPadOpen { get; set; }

	void Start()
	{
		// The drawing selection starts on "1.Apple1".
		UpdateDrawingImage("Apple1");
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0) && m_bShowGUI && !IsDrawingPadOpen)
		{
			Vector3 pos = Drawing.transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
			Vector2 size = Drawing.rectTransform.sizeDelta;
			int x = Mathf.FloorToInt((pos.x / size.x + 0.5f) * m_ptrTexture.width);
			int y = Mathf.FloorToInt((pos.y / size.y + 0.5f) * m_ptrTexture.height);
			if (x >= 0 && y >= 0 && x < m_ptrTexture.width && y < m_ptrTexture.height)
			{
				if (m_iTool == 0)
				{
					m_ptrTexture.FloodFillArea(x, y, M_Color);
					m_ptrTexture.Apply();
				}
				else if (m_iTool == 1)
				{
					Glitter.Shade = M_Color;
					Glitter.Tracking = true;
				}
			}
		}
		if (Input.GetMouseButtonUp(0) && Glitter.Tracking)
			Glitter.Tracking = false;
	}

	/// <summary>
	/// Tool button: opens that tool's panel and rolls the tools out (the roll's "NewRollOut" state,
	/// whose events bring the kit up).
	/// </summary>
	public void OnClickTool(int tool)
	{
		SoundManager.Instance.PlayClip("Sound/Tap", 1f, false);
		m_iTool = tool;
		HideAllPanels();
		Panels[tool].SetActive(true);
		M_ptrRollAnimator.Play("NewRollOut");
	}

	/// <summary>
	/// Colour box button: its Image's colour becomes the paint and glitter colour.
	/// </summary>
	public void OnClickColor(Image swatch)
	{
		M_Color = swatch.color;
	}

	public void HideAllPanels()
	{
		foreach (GameObject panel in Panels)
			panel.SetActive(false);
	}

	public void ResetScrollRects()
	{
		foreach (ScrollRect scroll in ScrollRects)
			scroll.verticalNormalizedPosition = 1f;
	}

	public void ShowGUI(bool show)
	{
		m_bShowGUI = show;
		foreach (GameObject obj in GUI)
			obj.SetActive(show);
	}

	/// <summary>
	/// Shows the chosen drawing on a copy of its texture, which the fills then paint.
	/// </summary>
	public void UpdateDrawingImage(string name)
	{
		Texture2D source = Resources.Load<Sprite>("SpritesArt/WaterColor/" + name).texture;
		m_ptrTexture = new Texture2D(source.width, source.height);
		m_ptrTexture.SetPixels(source.GetPixels());
		m_ptrTexture.Apply();
		Drawing.sprite = Sprite.Create(m_ptrTexture, new Rect(0, 0, source.width, source.height), new Vector2(0.5f, 0.5f), 100f);
	}
}
