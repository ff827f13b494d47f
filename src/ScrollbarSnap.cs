/*
 * Snaps a scrollbar to evenly spaced stops when its value lands near one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI; 
 
public class ScrollbarSnap : MonoBehaviour
{
	public int screenSize;
	private int snapValue = 5;
	public Scrollbar mainScrollbar; 
	private float screenSteps; 
	private float[] screenScrollValue;

	public void OnEnable()
	{
		// With screenSize 5 the step is 0.25, giving stops 0, 0.25, 0.5, 0.75 and 1.
		screenSteps = 1f / (screenSize - 1f);
		screenScrollValue = new float[screenSize]; 
		for (int i = 0; i < screenScrollValue.Length; i++)
		{
			screenScrollValue[i] = i * screenSteps;
		}
	}
	
	public void ScreenSnap()
	{ 
		for(int i = 0; i < screenScrollValue.Length; i++)
		{
			// The window is a fifth of a step: with step 0.25, values within ±0.05 snap, so 0.53
			// becomes 0.5 and 0.6 stays.
			if(mainScrollbar.value <= screenScrollValue[i] + (screenSteps / snapValue) && mainScrollbar.value >= screenScrollValue[i] - (screenSteps / snapValue))
			{
				mainScrollbar.value = screenScrollValue[i];
			}       
		}
	}
	
	public void SnapTheItems(Vector2 val)
	{
		ScreenSnap();
	}
}
