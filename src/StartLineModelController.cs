/*
 * Loads a theme-specific ambience clip through ResMan and loops it on the attached AudioSource; if
 * the clip cannot be found it logs an error and plays nothing.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class StartLineModelController : MonoBehaviour
{
    [ResourceMan.ResManAsset("Audio", "", null, null, null)]
    public string m_AmbienceAudio;
    private AudioSource m_AudioSource;

    public void PlayAmbience( ResourceMan.Context lThemeContext )
    {
        m_AudioSource = GetComponent<AudioSource>();
        AudioClip clip = ResourceMan.ResMan.Instance.LoadObjectWithContext<AudioClip>(lThemeContext, m_AmbienceAudio);
        if (clip == null)
        {
            Debug.LogError("Expected to find audio clip at: " + m_AmbienceAudio + " with theme context:" + lThemeContext, gameObject);
            // On failure the AudioSource keeps whatever clip and play state it already had.
            return;
        }

        m_AudioSource.clip = clip;
        m_AudioSource.loop = true;
        m_AudioSource.Play();
    }
}
