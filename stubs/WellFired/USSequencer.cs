// Stand-in for uSequencer (WellFired): a sequence that runs the USEventBase events under it on its own clock.
using UnityEngine;

namespace WellFired
{
	public class USSequencer : MonoBehaviour
	{
		public bool IsPlaying { get; private set; }

		public float RunningTime { get; private set; }

		/// <summary>
		/// Starts the clock, or resumes the running events after Pause.
		/// </summary>
		public void Play()
		{
			if (this.IsPlaying)
			{
				return;
			}
			this.IsPlaying = true;
			if (this.m_Paused)
			{
				this.m_Paused = false;
				foreach (USEventBase lEvent in this.m_Events)
				{
					if (lEvent.m_Fired && !lEvent.m_Ended)
					{
						lEvent.ResumeEvent();
					}
				}
				return;
			}
			this.Advance(this.RunningTime);
		}

		public void Pause()
		{
			if (!this.IsPlaying)
			{
				return;
			}
			this.IsPlaying = false;
			this.m_Paused = true;
			foreach (USEventBase lEvent in this.m_Events)
			{
				if (lEvent.m_Fired && !lEvent.m_Ended)
				{
					lEvent.PauseEvent();
				}
			}
		}

		/// <summary>
		/// Stops the fired events and rewinds the clock to 0.
		/// </summary>
		public void Stop()
		{
			foreach (USEventBase lEvent in this.m_Events)
			{
				if (lEvent.m_Fired)
				{
					lEvent.StopEvent();
				}
				lEvent.m_Fired = lEvent.m_Ended = false;
			}
			this.IsPlaying = false;
			this.m_Paused = false;
			this.RunningTime = 0f;
		}

		/// <summary>
		/// Jumps the clock to pTime, then seeks each running event to its own time.
		/// </summary>
		public void SetPlaybackTime(float pTime)
		{
			this.Advance(pTime);
			foreach (USEventBase lEvent in this.m_Events)
			{
				if (lEvent.m_Fired && !lEvent.m_Ended)
				{
					lEvent.ManuallySetTime(pTime - lEvent.FireTime);
				}
			}
		}

		/// <summary>
		/// Sets the clock to pTime: events fired after it are undone, then the events due at it
		/// fire, process or end; an ended event jumped back into runs again.
		/// </summary>
		private void Advance(float pTime)
		{
			this.m_Events = base.GetComponentsInChildren<USEventBase>();
			foreach (USEventBase lEvent in this.m_Events)
			{
				lEvent.Sequence = this;
				if (lEvent.m_Fired && lEvent.FireTime > pTime)
				{
					lEvent.UndoEvent();
					lEvent.m_Fired = lEvent.m_Ended = false;
				}
				else if (lEvent.m_Ended && pTime - lEvent.FireTime <= lEvent.Duration)
				{
					lEvent.m_Ended = false;
				}
			}
			this.RunningTime = pTime;
			foreach (USEventBase lEvent in this.m_Events)
			{
				if (!lEvent.m_Fired && pTime >= lEvent.FireTime)
				{
					lEvent.m_Fired = true;
					lEvent.FireEvent();
				}
				float lEventTime = pTime - lEvent.FireTime;
				if (lEvent.m_Fired && !lEvent.m_Ended && lEvent.Duration >= 0f)
				{
					if (lEventTime <= lEvent.Duration)
					{
						lEvent.ProcessEvent(lEventTime);
					}
					else
					{
						lEvent.m_Ended = true;
						lEvent.EndEvent();
					}
				}
			}
		}

		private void Update()
		{
			if (this.IsPlaying)
			{
				this.Advance(this.RunningTime + Time.deltaTime);
			}
		}

		private USEventBase[] m_Events = new USEventBase[0];

		private bool m_Paused;
	}
}
