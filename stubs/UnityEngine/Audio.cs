// Stands in for the Unity engine API: AudioSource and AudioClip (no sound; playing lasts the clip's length).
using StandIn;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1;
	}

	public class AudioSource : Behaviour
	{
		double from = double.NaN;
		public AudioClip clip;
		public float volume = 1;
		public bool loop, mute;
		public bool isPlaying => clip != null && !double.IsNaN(from) && (loop || Engine.time - from < clip.length);
		public void Play() => from = Engine.time;
		public void Stop() => from = double.NaN;
		public void Pause() => Stop();
	}
}
