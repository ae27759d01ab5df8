// Stand-in for the Unity engine: Animation, the legacy animation player (play, queue, cross-fade, time advanced each frame).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		private const float k_CrossFadeLength = 0.3f;

		private List<AnimationState> m_States = new List<AnimationState>();
		private Queue<AnimationState> m_Queue = new Queue<AnimationState>();
		// A memberwise copy (Instantiate) still holds the original's states: it makes its own on first use.
		private int m_StatesOwnerID;
		private WrapMode m_WrapMode;

		public AnimationClip clip { get; set; }

		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set
			{
				m_WrapMode = value;
				foreach (AnimationState lState in States)
				{
					lState.wrapMode = value;
				}
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState lState in States)
				{
					if (lState.enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		public AnimationState this[string pName]
		{
			get
			{
				foreach (AnimationState lState in States)
				{
					if (lState.name == pName)
					{
						return lState;
					}
				}
				return null;
			}
		}

		private List<AnimationState> States
		{
			get
			{
				if (m_StatesOwnerID != GetInstanceID())
				{
					List<AnimationState> lStates = new List<AnimationState>();
					foreach (AnimationState lState in m_States)
					{
						lStates.Add(lState.Copy());
					}
					m_States = lStates;
					m_Queue = new Queue<AnimationState>();
					m_StatesOwnerID = GetInstanceID();
				}
				return m_States;
			}
		}

		public void AddClip(AnimationClip pClip, string pNewName)
		{
			AnimationState lOld = this[pNewName];
			if (lOld != null)
			{
				m_States.Remove(lOld);
			}
			m_States.Add(new AnimationState(pClip, pNewName));
		}

		public AnimationClip GetClip(string pName)
		{
			AnimationState lState = this[pName];
			return lState == null ? null : lState.clip;
		}

		public bool IsPlaying(string pName)
		{
			AnimationState lState = this[pName];
			return lState != null && lState.enabled;
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		// Stops the others; a state already playing goes on from its time.
		public bool Play(string pAnimation)
		{
			AnimationState lTarget = this[pAnimation];
			if (lTarget == null)
			{
				return false;
			}
			m_Queue.Clear();
			foreach (AnimationState lState in m_States)
			{
				if (lState != lTarget)
				{
					StopState(lState);
				}
			}
			lTarget.enabled = true;
			lTarget.m_FadeOutLeft = 0f;
			return true;
		}

		// Plays the animation after all others have stopped (at once when none plays).
		public AnimationState PlayQueued(string pAnimation)
		{
			AnimationState lState = this[pAnimation];
			if (lState == null)
			{
				return null;
			}
			if (isPlaying)
			{
				// The named state itself is queued and returned; Unity queues and returns a
				// duplicate state, so the original can still play on its own.
				m_Queue.Enqueue(lState);
			}
			else
			{
				StartState(lState);
			}
			return lState;
		}

		// Fades the animation in and the others out over 0.3 seconds.
		public void CrossFade(string pAnimation)
		{
			AnimationState lTarget = this[pAnimation];
			if (lTarget == null)
			{
				return;
			}
			m_Queue.Clear();
			foreach (AnimationState lState in m_States)
			{
				if (lState != lTarget && lState.enabled && lState.m_FadeOutLeft <= 0f)
				{
					lState.m_FadeOutLeft = k_CrossFadeLength;
				}
			}
			// There are no blend weights here. The target plays at full weight at once, and each
			// other state simply stops when its fade runs out, where Unity blends weights over the
			// fade.
			lTarget.enabled = true;
			lTarget.m_FadeOutLeft = 0f;
		}

		public void Stop()
		{
			m_Queue.Clear();
			foreach (AnimationState lState in States)
			{
				StopState(lState);
			}
		}

		public void Rewind()
		{
			foreach (AnimationState lState in States)
			{
				lState.time = 0f;
			}
		}

		// Applies the pose at the states' times: nothing is posed here.
		public void Sample()
		{
		}

		internal override void EngineUpdate()
		{
			float lDeltaTime = Time.deltaTime;
			foreach (AnimationState lState in States)
			{
				if (!lState.enabled)
				{
					continue;
				}
				lState.time += lDeltaTime * lState.speed;
				if (lState.m_FadeOutLeft > 0f)
				{
					lState.m_FadeOutLeft -= lDeltaTime;
					if (lState.m_FadeOutLeft <= 0f)
					{
						StopState(lState);
						continue;
					}
				}
				float lLength = lState.length;
				WrapMode lMode = lState.wrapMode != WrapMode.Default ? lState.wrapMode
					: lState.clip.wrapMode != WrapMode.Default ? lState.clip.wrapMode : m_WrapMode;
				// PingPong and ClampForever keep playing, with time running past the length; Unity
				// plays PingPong back and forth.
				if (lMode == WrapMode.Loop)
				{
					if (lLength > 0f)
					{
						lState.time -= lLength * (float)System.Math.Floor(lState.time / lLength);
					}
				}
				else if ((lMode == WrapMode.Default || lMode == WrapMode.Once) && (lState.time > lLength || lState.time < 0f))
				{
					StopState(lState);
				}
			}
			if (m_Queue.Count > 0 && !isPlaying)
			{
				StartState(m_Queue.Dequeue());
			}
		}

		private static void StartState(AnimationState pState)
		{
			pState.time = 0f;
			pState.enabled = true;
			pState.m_FadeOutLeft = 0f;
		}

		// A stopped animation is rewound.
		private static void StopState(AnimationState pState)
		{
			pState.enabled = false;
			pState.time = 0f;
			pState.m_FadeOutLeft = 0f;
		}
	}
}
