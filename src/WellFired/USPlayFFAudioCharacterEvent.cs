/*
 * Sequencer audio event that picks a clip from one of two random pools, chosen by the current or
 * the opposing character index, and plays it on the affected object's AudioSource, adding a source
 * with playOnAwake off when none exists. Fire prepares and starts the clip, Process seeks it again
 * while scrubbing, Pause and Resume keep its playing state, and Stop, End and Undo all stop the
 * source.
 */
using UnityEngine;

namespace WellFired
{
	[USequencerEventHideDuration]
	[USequencerEvent("BrivaRo/Play Audio Character")]
	[USequencerFriendlyName("FF Play Audio Character")]
	public class USPlayFFAudioCharacterEvent : USEventBase
	{
		public AudioPoolRandomClip m_HugoAudioClip;

		public AudioPoolRandomClip m_HugolinaAudioClip;

		public bool m_Opposite;

		private bool wasPlaying;

		private AudioPoolClip m_AudioClip;

		public void Update()
		{
			// Duration follows the length of the picked clip once FireEvent has chosen one; before
			// that it is -1.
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
			int idx = this.m_Opposite ? SingletonMonoBehaviour<CharacterManager>.Instance.OpposingCharacterIndex : SingletonMonoBehaviour<CharacterManager>.Instance.CharacterIndex;
			// Index 0 uses the Hugo pool and index 1 the Hugolina pool; any other index leaves
			// m_AudioClip as it was after an earlier fire, or null.
			switch(idx)
			{
				case 0:
					this.m_AudioClip = this.m_HugoAudioClip.GetClip();
					break;
				case 1:
					this.m_AudioClip = this.m_HugolinaAudioClip.GetClip();
					break;
			}
			if(this.m_AudioClip != null)
			{
				if(audioSource.clip != this.m_AudioClip.m_Clip)
				{
					audioSource.clip = this.m_AudioClip.m_Clip;
				}
				audioSource.time = 0f;
				audioSource.loop = this.m_AudioClip.m_Loop;
				audioSource.volume = this.m_AudioClip.m_Volume;
				// When the sequence is not running, firing only sets up the source at time zero
				// and does not start it.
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
				if(audioSource.isPlaying)
				{
					return;
				}
				// The source seeks to the event-relative time only while that time lies inside the
				// clip: with a 2 s clip, 1.5 plays from 1.5 s and 2.5 does nothing.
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
			// The playback position is worked out from the sequence clock, for example running
			// time 5.2 and fire time 4 give 1.2 s into the clip; playback restarts only if
			// PauseEvent saw the source playing.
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
