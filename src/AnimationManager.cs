/*
 * Plays a character's animation clips by name on its Animation component.
 */
using UnityEngine;

public class AnimationManager : MonoBehaviour
{
	/// <summary>
	/// Adds the clips the Animation lacks, so they play by name; null adds none.
	/// </summary>
	public void PreLoadAnimation(AnimationClip[] pClips)
	{
		if (pClips != null)
		{
			foreach (AnimationClip lClip in pClips)
			{
				if (this.m_Animation.GetClip(lClip.name) == null)
				{
					this.m_Animation.AddClip(lClip, lClip.name);
				}
			}
		}
	}

	/// <summary>
	/// Null for a name the Animation lacks.
	/// </summary>
	public AnimationClip FindAnimationClip(string pName)
	{
		return (this.m_Animation != null) ? this.m_Animation.GetClip(pName) : null;
	}

	public bool IsPlaying(string pName)
	{
		return this.m_Animation.IsPlaying(pName);
	}

	public void PlayAnimation(string pName, bool pCrossFade)
	{
		if (pCrossFade)
		{
			this.m_Animation.CrossFade(pName);
		}
		else
		{
			this.m_Animation.Play(pName);
		}
	}

	public void PlayAnimationQueued(string pName)
	{
		this.m_Animation.PlayQueued(pName);
	}

	/// <summary>
	/// The clip's length in seconds, 0 for a name the Animation lacks.
	/// </summary>
	public float AnimationTime(string pName)
	{
		AnimationClip lClip = this.FindAnimationClip(pName);
		return (lClip != null) ? lClip.length : 0f;
	}

	public Animation m_Animation;
}
