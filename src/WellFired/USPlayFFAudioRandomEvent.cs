/*
 * Sequencer audio event that takes one clip from a single random pool each time it fires and plays
 * it on the affected object's AudioSource, creating one with playOnAwake off when it is missing.
 * Firing starts playback only while the sequence runs, and processing seeks a stopped source again
 * so scrubbing lines up. Pause records whether the source was playing so Resume can restart it,
 * and Stop, End and Undo all halt the source.
 */
using System;
using UnityEngine;

namespace WellFired
{
	[USequencerEventHideDuration]
	[USequencerEvent("BrivaRo/Play Audio Random")]
	[USequencerFriendlyName("FF Play Audio Random")]
	public class USPlayFFAudioRandomEvent : USEventBase
	{
		public AudioPoolRandomClip audioClip;

		private bool wasPlaying;

		private AudioPoolClip m_AudioClip;

		public void Update()
		{
			// While no clip has been picked, Duration stays -1; after that it equals the clip
			// length in seconds.
			if(this.m_AudioClip != null && this.m_AudioClip.m_Clip != null)
			{
				base.Duration = this.m_AudioClip.m_Clip.length;
			}
			else
			{
				base.Duration = -1f;
			}
		}

		public override void FireEvent()
		{
			AudioSource audioSource = AffectedObject.GetComponent<AudioSource>();
			if(!audioSource)
			{
				audioSource = base.AffectedObject.AddComponent<AudioSource>();
				audioSource.playOnAwake = false;
			}
			// GetClip runs on every fire, so the chosen entry is picked again each time the event
			// starts.
			this.m_AudioClip = this.audioClip.GetClip();
			if(this.m_AudioClip != null)
			{
				// The clip is set again only when it differs, so a source that already holds it is
				// left untouched.
				if(audioSource.clip != this.m_AudioClip.m_Clip)
				{
					audioSource.clip = this.m_AudioClip.m_Clip;
				}
				audioSource.time = 0f;
				audioSource.loop = this.m_AudioClip.m_Loop;
				audioSource.volume = this.m_AudioClip.m_Volume;
				if(!base.Sequence.IsPlaying)
				{
					return;
				}
				audioSource.Play();
			}
		}

		public override void ProcessEvent(float deltaTime)
		{
			AudioSource audioSource = AffectedObject.GetComponent<AudioSource>();
			if(!audioSource)
			{
				audioSource = base.AffectedObject.AddComponent<AudioSource>();
				audioSource.playOnAwake = false;
			}
			if(this.m_AudioClip != null)
			{
				if(audioSource.clip != this.m_AudioClip.m_Clip)
				{
					audioSource.clip = this.m_AudioClip.m_Clip;
				}
				// A source that is already playing is left alone so it is not restarted on every
				// frame.
				if(audioSource.isPlaying)
				{
					return;
				}
				if(deltaTime <= this.m_AudioClip.m_Clip.length)
				{
					audioSource.time = deltaTime;
					if(base.Sequence.IsPlaying && !audioSource.isPlaying)
					{
						audioSource.Play();
					}
				}
			}
		}

		public override void ManuallySetTime(float deltaTime)
		{
			AudioSource audioSource = AffectedObject.GetComponent<AudioSource>();
			if(!audioSource)
			{
				return;
			}
			audioSource.time = deltaTime;
		}

		public override void ResumeEvent()
		{
			AudioSource audioSource = AffectedObject.GetComponent<AudioSource>();
			if(!audioSource)
			{
				return;
			}
			// The resume position is the sequence's running time minus this event's fire time,
			// which is how far into the event playback had reached.
			audioSource.time = base.Sequence.RunningTime - base.FireTime;
			if(this.wasPlaying)
			{
				audioSource.Play();
				return;
			}
		}

		public override void PauseEvent()
		{
			AudioSource audioSource = AffectedObject.GetComponent<AudioSource>();
			this.wasPlaying = false;
			if(audioSource && audioSource.isPlaying)
			{
				this.wasPlaying = true;
			}
			if(audioSource)
			{
				audioSource.Pause();
			}
		}

		public override void StopEvent()
		{
			this.UndoEvent();
		}

		public override void EndEvent()
		{
			this.UndoEvent();
		}

		public override void UndoEvent()
		{
			if(!this.AffectedObject)
			{
				return;
			}
			AudioSource audioSource = this.AffectedObject.GetComponent<AudioSource>();
			if(audioSource)
			{
				audioSource.Stop();
			}
		}
	}
}
