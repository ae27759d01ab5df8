/*
 * Exposes Play to trigger a random clip from the assigned audio pool, through m_AudioSource when
 * one is set.
 */
using UnityEngine;

public class AudioPoolClipTrigger : MonoBehaviour
{

    [SerializeField] private AudioPoolRandomClip m_AudioPool;
    [SerializeField] [Tooltip("If null, it will be a 2d sound")] private AudioSource m_AudioSource;

    public void Play()
    {
        m_AudioPool.PlayClip(m_AudioSource);
    }
}
