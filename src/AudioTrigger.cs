/*
 * Plays one randomly picked clip from a serialized list through a single AudioSource when a
 * trigger or collision event selected in a flags field fires. Play can also be called directly.
 * RunValidation rejects null clips, or clips without a source, before runtime.
 */
using System;
using UnityEngine;

public class AudioTrigger : MonoBehaviour, ValidationUtility.IValidatable {
	[FlagsAttribute]
	private enum eEvent {
		OnEnable = 0,
		OnTriggerEnter = 1 << 0,
		OnCollisionEnter = 1 << 1,
	}

	[SerializeField] private AudioSource m_AudioSource;
	[SerializeField] private AudioClip[] m_RandomSFX;
	[SerializeField] private eEvent m_PlayEvents;

	public void Play() {
		// The int overload of Random.Range excludes its upper bound, so any index from 0 to
		// Length-1 can be chosen. An empty array leaves no valid index.
		m_AudioSource.PlayOneShot(m_RandomSFX[UnityEngine.Random.Range(0, m_RandomSFX.Length)]);
	}

	void OnCollisionEnter(Collision collision) {
		if ((m_PlayEvents & eEvent.OnCollisionEnter) != 0) {
			Play();
		}
	}

	void OnEnable() {
	}

	void OnTriggerEnter(Collider other) {
		if ((m_PlayEvents & eEvent.OnTriggerEnter) != 0) {
			Play();
		}
	}

	public void RunValidation() {
		// A null clip array passes validation, and the source is only required once clips exist.
		if (m_RandomSFX != null) {
			for (int i = 0; i < m_RandomSFX.Length; i++) {
				if (m_RandomSFX[i] == null) {
					throw new ValidationUtility.ValidationException("Expected non-null SFX in AudioTrigger for:" + name, gameObject);
				}
			}
			if (m_AudioSource == null) {
				throw new ValidationUtility.ValidationException(name + " has sounds but no audio source on AudioTrigger!", gameObject);
			}
		}
	}
}
