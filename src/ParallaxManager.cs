/*
 * Moves this object along local x as RefObject's world x moves, using different limits and scale
 * factors on each side of zero.
 */
using UnityEngine;

public class ParallaxManager : MonoBehaviour {

	public GameObject RefObject;
	public float MaxValueRefObject;
	public float MinValueRefObject;
	public float MaxValueTransformObject;
	public float MinValueTransformObject;
	// Update is called once per frame
	void Update () 
	{
		// Unity's InverseLerp gives (0 − x) / (Max − x), clamped to 0…1. For x = -2 and
		// MaxValueRefObject = 8 that is 0.2, so local x becomes 0.4 × MaxValueTransformObject.
		// When x is exactly 0, neither branch moves the object.
		if(RefObject.transform.position.x < 0)
		{
			if(RefObject.transform.position.x > MinValueRefObject)
			{
				float fValue = Mathf.InverseLerp(RefObject.transform.position.x, MaxValueRefObject, 0);
				transform.localPosition = new Vector3(fValue * 2f * MaxValueTransformObject, transform.localPosition.y,transform.localPosition.z);
			}
		}

		if(RefObject.transform.position.x > 0)
		{
			if(RefObject.transform.position.x < MaxValueRefObject)
			{
				float fValue = Mathf.InverseLerp(RefObject.transform.position.x, MinValueRefObject, 0);
				transform.localPosition = new Vector3(fValue * 2f * MinValueTransformObject, transform.localPosition.y,transform.localPosition.z);
			}
		}
	}
}
