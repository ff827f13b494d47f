/*
 * Plays a sound effect when the shelf clock or the mirror is clicked, using clips loaded once from
 * Resources in Start.
 */
using UnityEngine;

public class PuzzleShelfActions : MonoBehaviour
{
    AudioClip ClockTick;
    AudioClip MirrorClip;
	// Use this for initialization
	void Start ()
    {
        ClockTick = Resources.Load<AudioClip>("Sound/SFX/clock ticks_2");
        MirrorClip = Resources.Load<AudioClip>("Sound/SFX/mirror shine");
    }

    public void OnClickClock()
    {
        SoundManager.Instance.PlayClip(ClockTick, 1.0f, false);
    }

    public void OnClickMirror()
    {
        SoundManager.Instance.PlayClip(MirrorClip, 1.0f, false);
    }
}
