using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the sound effects and the one music track, on an object made on first use and kept
/// across scenes. Effects start muted when the "isSoundOn" pref is 0 and music when "isMusicOn"
/// is 0; HubMenu and the loading screen switch them with Mute/UnMute and MuteMusic/UnMuteMusic.
/// </summary>
public class SoundManager : MonoBehaviour
{
	private static SoundManager m_ptrInstance;

	private AudioSource m_ptrMusic;
	private List<AudioSource> m_pszClips = new List<AudioSource>();
	private bool m_bMute;
	private bool m_bMuteMusic;

	public static SoundManager Instance
	{
		get
		{
			if (m_ptrInstance == null)
			{
				GameObject obj = new GameObject("SoundManager");
				DontDestroyOnLoad(obj);
				m_ptrInstance = obj.AddComponent<SoundManager>();
				m_ptrInstance.m_bMute = PlayerPrefs.GetInt("isSoundOn", 1) == 0;
				m_ptrInstance.m_bMuteMusic = PlayerPrefs.GetInt("isMusicOn", 1) == 0;
			}
			return m_ptrInstance;
		}
	}

	public AudioSource PlayClip(string path, float volume = 1f, bool loop = false)
	{
		return PlayClip(Resources.Load<AudioClip>(path), volume, loop);
	}

	/// <summary>
	/// Each effect gets its own object "Audio: clip name", removed when a non-looping clip ends.
	/// </summary>
	public AudioSource PlayClip(AudioClip clip, float volume = 1f, bool loop = false)
	{
		m_pszClips.RemoveAll(source => source == null);
		GameObject obj = new GameObject(AudioName(clip.name));
		obj.transform.SetParent(transform);
		AudioSource source = obj.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.loop = loop;
		source.mute = m_bMute;
		source.Play();
		m_pszClips.Add(source);
		if (!loop)
			Destroy(obj, clip.length);
		return source;
	}

	/// <summary>
	/// One music source, renamed "Audio: clip name" (the Hub's "Audio: Bg Music New"); a new track
	/// replaces the one playing.
	/// </summary>
	public AudioSource PlayMusic(string path, float volume, bool loop)
	{
		AudioClip clip = Resources.Load<AudioClip>(path);
		if (m_ptrMusic == null)
		{
			GameObject obj = new GameObject();
			obj.transform.SetParent(transform);
			m_ptrMusic = obj.AddComponent<AudioSource>();
		}
		m_ptrMusic.gameObject.name = AudioName(clip.name);
		m_ptrMusic.clip = clip;
		m_ptrMusic.volume = volume;
		m_ptrMusic.loop = loop;
		m_ptrMusic.mute = m_bMuteMusic;
		m_ptrMusic.Play();
		return m_ptrMusic;
	}

	public void Mute()
	{
		SetMute(true);
	}

	public void UnMute()
	{
		SetMute(false);
	}

	public void MuteMusic()
	{
		SetMusicMute(true);
	}

	public void UnMuteMusic()
	{
		SetMusicMute(false);
	}

	private void SetMute(bool mute)
	{
		m_bMute = mute;
		foreach (AudioSource source in m_pszClips)
			if (source != null)
				source.mute = mute;
	}

	private void SetMusicMute(bool mute)
	{
		m_bMuteMusic = mute;
		if (m_ptrMusic != null)
			m_ptrMusic.mute = mute;
	}

	// A clip's name is its file name; the part after the last '/' also serves a path.
	private static string AudioName(string clipName)
	{
		return "Audio: " + clipName.Substring(clipName.LastIndexOf('/') + 1);
	}
}
