using UnityEngine;

/// <summary>
/// Candle Flame small script for controlling Flame animation
/// So that they are not flickering in sync.
/// </summary>

public class CandleFlame : MonoBehaviour {

	private Animator mPtrIFlameAnimator;
	private Animator mPtrIHaloAnimator;

	// Use this for initialization
	void Start () 
	{
		// Delay in seconds, from 0 to 1, before this candle starts animating.
		float fStartDelay = UnityEngine.Random.Range (0f, 1f);
		
		mPtrIFlameAnimator = transform.FindChild("Flame").GetComponent<Animator>();
		mPtrIHaloAnimator = transform.FindChild("Halo").GetComponent<Animator>();

		// Both animators are frozen until the delay passes, so candles created together start out
		// of phase.
		mPtrIFlameAnimator.speed = 0; 
		mPtrIHaloAnimator.speed = 0; 

		Invoke ("StartFlicker", fStartDelay);
	}

	private void StartFlicker()
	{
		mPtrIFlameAnimator.speed = 1; 
		mPtrIHaloAnimator.speed = 1; 
	}
}
