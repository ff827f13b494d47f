#region Using
using UnityEngine;
using UnityEngine.UI;
#endregion

/// <summary>
/// @brief Gives the ability to raycast the Image depending on the Sprite.
/// </summary>
[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class RaycastMask : MonoBehaviour, ICanvasRaycastFilter
{
	#region Private Attributes
	// From getting the Sprite.
	private Image _image;
	// The Sprite we want to test against.
	private Sprite _sprite;
	#endregion
	
	// Use this for initialization
	void Start()
	{
		_image = GetComponent<Image>();
	}
	
	/// <summary>
	/// @brief IsRayCastLocationValid calculates if the raycast hits the Sprite.
	/// </summary>
	/// <returns><c>true</c> if is raycast location valid the specified sp eventCamera; otherwise, <c>false</c>.</returns>
	/// <param name="sp">Sp.</param>
	/// <param name="eventCamera">Event camera.</param>
	public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
	{
		// Read on every call so a swapped sprite is honoured.
		_sprite = _image.sprite;
		// From hitting a Sprite, to get the UV coordinate.
		RectTransform t = (RectTransform)transform;
		
		Vector2 localPos;
		RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)transform, sp, eventCamera, out localPos);
		// Shifts the pivot-relative point to the bottom-left corner. With width 200 and pivot 0.5,
		// local x -100 becomes 0.
		Vector2 p = new Vector2(localPos.x + t.pivot.x * t.rect.width, localPos.y + t.pivot.y * t.rect.height);
		
		Rect spriteRect = _sprite.textureRect;
		Rect rect = t.rect;

		int x = 0;
		int y = 0;
		// Depending on the way the Image displays the Sprite, calculate the UV a little bit different.
		switch (_image.type)
		{
		// The Sliced type stretches the Image.
		case Image.Type.Sliced:
			Vector4 b = _sprite.border;
			
			if (p.x < b.x)
			{
				x = Mathf.FloorToInt(spriteRect.x + p.x);
			}
			else if (p.x > rect.width - b.z)
			{
				x = Mathf.FloorToInt(spriteRect.x + spriteRect.width - (rect.width - p.x));
			}
			else
			{
				// Borders map one to one in pixels and the centre stretches. With width 300,
				// borders 10, sprite width 100 and p.x 155, this gives spriteRect.x + 51.
				x = Mathf.FloorToInt(spriteRect.x + b.x + ((p.x - b.x) / (rect.width - b.x - b.z) * (spriteRect.width - b.x - b.z)));
			}
			
			if (p.y < b.y)
			{
				y = Mathf.FloorToInt(spriteRect.y + p.y);
			}
			else if (p.y > rect.height - b.w)
			{
				y = Mathf.FloorToInt(spriteRect.y + spriteRect.height - (rect.height - p.y));
			}
			else
			{
				y = Mathf.FloorToInt(spriteRect.y + b.y + ((p.y - b.y) / (rect.height - b.y - b.w) * (spriteRect.height - b.y - b.w)));
			}
			break;
			
		// By default it is the Simple type.
		case Image.Type.Simple:
		// Tiled and Filled images fall through here and are sampled as Simple.
		default:
			x = Mathf.FloorToInt(spriteRect.x + (spriteRect.width * p.x / rect.width));
			y = Mathf.FloorToInt(spriteRect.y + (spriteRect.height * p.y / rect.height));	
			break;
		}
		
		// GetPixel throws UnityException when the texture is not readable.
		try
		{
			// From getting the Sprite and the UV, from the Alpha of the pixel see if the Raycast hit.
			Color hit = _sprite.texture.GetPixel(x, y);
			return hit.a > 0.00f;
		}
		catch (UnityException)
		{
			// On error, the Mask will turn off.
			Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'");
			// Removing the filter makes later raycasts hit the whole rect.
			Destroy(this);
			return false;
		}
	}
}
