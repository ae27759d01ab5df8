/*
 * A set of clips, each with its own volume and loop flag, of which one is picked at random to
 * play: on the given AudioSource, or as a 2D sound through the AudioPoolManager when it is null.
 */
using System;
using UnityEngine;

public class AudioPoolRandomClip : MonoBehaviour
{
	[SerializeField] private AudioPoolClip[] m_Clips;

	/// <summary>
	/// A random entry, or null when there are none.
	/// </summary>
	public AudioPoolClip GetClip()
	{
		if (m_Clips == null || m_Clips.Length == 0)
		{
			return null;
		}
		return m_Clips[UnityEngine.Random.Range(0, m_Clips.Length)];
	}

	public void PlayClip(AudioSource pSource)
	{
		AudioPoolClip lClip = GetClip();
		if (lClip == null)
		{
			return;
		}
		if (pSource != null)
		{
			pSource.clip = lClip.m_Clip;
			pSource.volume = lClip.m_Volume;
			pSource.loop = lClip.m_Loop;
			pSource.Play();
		}
		else if (SingletonMonoBehaviour<AudioPoolManager>.Instance)
		{
			SingletonMonoBehaviour<AudioPoolManager>.Instance.PlayClip(lClip.m_Clip, lClip.m_Volume, 1.0f, lClip.m_Loop, null);
		}
	}
}

[Serializable]
public class AudioPoolClip
{
	public AudioClip m_Clip;
	public bool m_Loop;
	public float m_Volume = 1.0f;
}
