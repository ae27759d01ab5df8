// Stand-in for the Unity engine: AnimationState (one clip's playing state in an Animation) and its base TrackedReference.
namespace UnityEngine
{
	public abstract class TrackedReference
	{
		public static implicit operator bool(TrackedReference pReference)
		{
			return !ReferenceEquals(pReference, null);
		}

		public static bool operator ==(TrackedReference pA, TrackedReference pB)
		{
			return ReferenceEquals(pA, pB);
		}

		public static bool operator !=(TrackedReference pA, TrackedReference pB)
		{
			return !ReferenceEquals(pA, pB);
		}

		public override bool Equals(object pOther)
		{
			return ReferenceEquals(this, pOther);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	public class AnimationState : TrackedReference
	{
		// Seconds left of a cross-fade out; the state stops when it runs out (0 when not fading).
		internal float m_FadeOutLeft;

		internal AnimationState(AnimationClip pClip, string pName)
		{
			clip = pClip;
			name = pName;
			speed = 1f;
		}

		public AnimationClip clip { get; private set; }
		public string name { get; private set; }
		// True while the animation plays.
		public bool enabled { get; set; }
		public float time { get; set; }
		public float speed { get; set; }
		public WrapMode wrapMode { get; set; }

		public float length
		{
			get { return clip.length; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		internal AnimationState Copy()
		{
			return (AnimationState)MemberwiseClone();
		}
	}
}
