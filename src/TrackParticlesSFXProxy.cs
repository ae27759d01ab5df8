/*
 * Adds sound to the particle proxy: after the base effect plays, a clip from m_AudioClips plays
 * through the optional AudioSource.
 */
using UnityEngine;

public class TrackParticlesSFXProxy : TrackParticlesProxy {

	[SerializeField] private AudioPoolRandomClip m_AudioClips;
    [SerializeField, Tooltip("If null, this will be a non-3d sound")] private AudioSource m_AudioSource;

    public override void Play()
    {
        base.Play();

        if (m_AudioClips != null)
        {

            m_AudioClips.PlayClip(m_AudioSource);
        }
    }
}
