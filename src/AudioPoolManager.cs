/*
 * A pool of AudioSources on this object for sounds that have no source of their own (2D sounds).
 * PlayClip plays a clip on the given source, or, when it is null, on the pooled source used longest
 * ago.
 */
using UnityEngine;

public class AudioPoolManager : SingletonMonoBehaviour<AudioPoolManager>
{
	[SerializeField] private int m_PoolSize = 8;

	private AudioSource[] m_Sources;
	private int m_NextIndex;

	public override void Awake()
	{
		base.Awake();
		m_Sources = new AudioSource[m_PoolSize];
		for (int i = 0; i < m_PoolSize; i++)
		{
			m_Sources[i] = gameObject.AddComponent<AudioSource>();
		}
	}

	public void PlayClip(AudioClip pClip, float pVolume, float pPitch, bool pLoop, AudioSource pSource)
	{
		AudioSource lSource = pSource;
		if (lSource == null)
		{
			lSource = m_Sources[m_NextIndex];
			m_NextIndex = (m_NextIndex + 1) % m_Sources.Length;
		}
		lSource.clip = pClip;
		lSource.volume = pVolume;
		lSource.pitch = pPitch;
		lSource.loop = pLoop;
		lSource.Play();
	}
}
