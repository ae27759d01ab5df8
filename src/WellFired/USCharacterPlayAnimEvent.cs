/*
 * Sequencer event that plays a named clip on the animation of the current or the opposing
 * character, found through the CharacterManager singleton. FireEvent looks the clip up and starts
 * it, and ProcessEvent then poses the character at the time since the event fired, so scrubbing
 * and playback agree. ProcessEvent does nothing until FireEvent has found the clip.
 */
using UnityEngine;

namespace WellFired
{
	[USequencerFriendlyName("Play Animation (Character)")]
	[USequencerEvent("BrivaRo/Play Animation")]
	public class USCharacterPlayAnimEvent : USEventBase
	{
		/// <summary>
		/// Returns null when the manager singleton or the chosen character handler is missing, so
		/// every caller checks for null before using it.
		/// </summary>
		private AnimationManager CharacterAnimationManager
		{
			get
			{
				if(SingletonMonoBehaviour<CharacterManager>.Instance != null)
				{
					if(!this.m_OppositeCharacter)
					{
						if(SingletonMonoBehaviour<CharacterManager>.Instance.CurrentCharacterHandler != null)
						{
							return SingletonMonoBehaviour<CharacterManager>.Instance.CurrentCharacterHandler.m_AnimationManager;
						}
					}
					else
					{
						if(SingletonMonoBehaviour<CharacterManager>.Instance.OppositCharacterHandler != null)
						{
							return SingletonMonoBehaviour<CharacterManager>.Instance.OppositCharacterHandler.m_AnimationManager;
						}
					}
				}
				return null;
			}
		}

		public bool m_OppositeCharacter;

		public WrapMode wrapMode;

		private AnimationClip animationClip;

		public string animationName = string.Empty;

		public float playbackSpeed = 1f;

		public void Update()
		{
			if(wrapMode != WrapMode.Loop)
			{
				if(animationClip != null)
				{
					// A non-looping event lasts as long as the clip takes at the set speed, for
					// example a 2 s clip at speed 2 gives a duration of 1 s.
					Duration = animationClip.length / playbackSpeed;
				}
			}
		}

		public override void FireEvent()
		{
			if(this.CharacterAnimationManager != null)
			{
				Animation animation = this.CharacterAnimationManager.m_Animation;
				if(!animation)
				{
					Debug.Log("Attempting to play an animation on a GameObject without an Animation Component from USCharacterPlayAnimEvent.FireEvent");
					return;
				}
				this.animationClip = this.CharacterAnimationManager.FindAnimationClip(animationName);
				// An unknown name leaves animationClip null, which also makes ProcessEvent return
				// early.
				if(!this.animationClip)
				{
					return;
				}
				animation.wrapMode = this.wrapMode;
				animation.Play(this.animationClip.name);
				AnimationState animationState = animation[this.animationClip.name];
				if(!animationState)
				{
					return;
				}
				animationState.speed = playbackSpeed;
			}
		}

		public override void ProcessEvent(float deltaTime)
		{
			Animation animation = null;
			if(this.CharacterAnimationManager != null)
			{
				animation = this.CharacterAnimationManager.m_Animation;
			}
			if(!this.animationClip)
			{
				return;
			}
			if(!animation)
			{
				return;
			}
			if(animation[this.animationClip.name] == null)
			{
				Debug.LogError("Trying to play an animation : " + this.animationClip.name + " but it isn't in the animation list. I will add it, this time, though you should add it manually.");
				animation.AddClip(this.animationClip, this.animationClip.name);
			}
			AnimationState animationState = animation[this.animationClip.name];
			if(!animation.IsPlaying(this.animationClip.name))
			{
				animation.wrapMode = this.wrapMode;
				animation.Play(this.animationClip.name);
			}
			animationState.speed = playbackSpeed;
			// Event time is scaled into clip time: 0.5 s into the event at speed 2 samples the
			// clip at 1 s.
			animationState.time = deltaTime * playbackSpeed;
			// The state is enabled only for Sample, which applies the pose at that time, and is
			// then disabled so the Animation component does not move it forward on its own and
			// only sequencer time sets the pose.
			animationState.enabled = true;
			animation.Sample();
			animationState.enabled = false;
		}

		public override void StopEvent()
		{
			if(!this.AffectedObject)
			{
				return;
			}
		}
	}
}
