using UnityEngine;
using UnityEngine.UI;

public class LayeredPainting : MonoBehaviour 
{

	public Image WaterColorLayer;	// Water Colour image
	public Image LineDrawings;		// Line drawing image

	Texture2D mTexWaterColor ;		// Water Colour render target texture
	Sprite mTestSprite ;

	void Start () 
	{

		// The watercolour target matches the line drawing's texture size so the two layers line
		// up.
		mTexWaterColor = new Texture2D(LineDrawings.sprite.texture.width, LineDrawings.sprite.texture.height) ;	// Create target

		Color[] clearPixels = new Color[mTexWaterColor.width * mTexWaterColor.height];
		for(var i = 0; i < mTexWaterColor.width * mTexWaterColor.height; i++)
		{
			// Starts fully transparent so only the line drawing shows until colour is painted in.
			clearPixels[i] = Color.clear ;
		}
		
		mTexWaterColor.SetPixels(clearPixels);
		mTexWaterColor.Apply();

		// The 200 is the sprite's pixels-per-unit.
		WaterColorLayer.sprite = Sprite.Create (mTexWaterColor, new Rect (0, 0, mTexWaterColor.width, mTexWaterColor.height), new Vector2 (0.5f, 0.5f),200);
	}

	// Update is called once per frame
	void Update () 
	{
		if (Input.GetMouseButtonDown(0)) 
		{
			Vector3 pos = LineDrawings.transform.InverseTransformPoint( Camera.main.ScreenToWorldPoint( Input.mousePosition ) );

			// Offsets the point by half the image size, moving the origin from the centre to the
			// bottom-left corner, where the texture's pixels start.
			Vector3 localPos = new Vector3(pos.x + LineDrawings.rectTransform.sizeDelta.x / 2, pos.y + LineDrawings.rectTransform.sizeDelta.y / 2,0);
		}

	}
}
