/*
 * Plays short effect clips and looping background music through two AudioSources, reached via the
 * static Instance set in Awake. Awake indexes the inspector clip list by clip name, so
 * PlayAudioSource finds clips by asset name and plays nothing for an unknown name. The static Play
 * helpers do nothing until an instance exists. MusicFlag records whether the background track was
 * last started or stopped, and SwitchMusic toggles on it.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	public AudioSource m_AudioSourceNormal;
	public AudioSource m_AudioSourceBGM;
	public List<AudioClip> m_AudioClipArr;
	private Dictionary<string, AudioClip> m_AudioClipMap = new Dictionary<string, AudioClip>();
	private bool m_MusicFlag = true;
	public static AudioManager Instance;
	public bool MusicFlag
	{
		get
		{
			return m_MusicFlag;
		}

		set
		{
			m_MusicFlag = value;
		}
	}

	public static void PlayClickItemAudio()
	{
		if (Instance)
		{
			Instance.PlayAudioSource("Click_da");
		}
	}

	public static void PlaySuccessAudio()
	{
		if (Instance)
		{
			Instance.PlayAudioSource("Success_happy");
		}
	}

	public static void PlayFailureAudio()
	{
		if (Instance)
		{
			Instance.PlayAudioSource("Failure_beng");
		}
	}

	public static void PlayBGMAudio()
	{
		if (Instance)
		{
			Instance._PlayBGMAudio();
		}
	}

	public void PlayAudioSource(string name)
	{
		AudioClip clip;
		if (m_AudioClipMap.TryGetValue(name, out clip))
		{
			if (m_AudioSourceNormal.isPlaying)
			{
				m_AudioSourceNormal.Stop();
			}
			m_AudioSourceNormal.clip = clip;
			m_AudioSourceNormal.Play();
			// The click clip plays at full volume and every other effect at 0.4; the effect source
			// is shared, so a new effect cuts off the one playing.
			float volume = name == "Click_da" ? 1.0f : 0.4f;
			m_AudioSourceNormal.volume = volume;
		}
	}

	public void SwitchMusic()
	{
		if (m_MusicFlag)
		{
			StopBGMAudio();
		}
		else
		{
			PlayBGMAudio();
		}
	}

	public void StopBGMAudio()
	{
		if (Instance)
		{
			Instance._StopBGMAudio();
		}
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		Instance = this;

		for (int ii = 0; ii < m_AudioClipArr.Count; ++ii)
		{
			m_AudioClipMap.Add(m_AudioClipArr[ii].name, m_AudioClipArr[ii]);
		}
	}

	void _PlayBGMAudio()
	{
		StopBGMAudio();
		m_AudioSourceBGM.Play();
		m_AudioSourceBGM.loop = true;
		m_AudioSourceBGM.volume = 1f;

		m_MusicFlag = true;
	}

	void _StopBGMAudio()
	{
		if (m_AudioSourceBGM.isPlaying)
		{
			m_AudioSourceBGM.Stop();
		}

		m_MusicFlag = false;
	}
}
