// Stand-in for uSequencer (WellFired): the base of a timeline event, driven by its USSequencer.
using UnityEngine;

namespace WellFired
{
	public abstract class USEventBase : MonoBehaviour
	{
		/// <summary>
		/// The object the event acts on, as its timeline names it.
		/// </summary>
		public GameObject AffectedObject { get; set; }

		/// <summary>
		/// The sequencer running this event, set when it starts playing.
		/// </summary>
		public USSequencer Sequence { get; internal set; }

		public float FireTime { get; set; }

		/// <summary>
		/// Seconds the event is processed after firing; below 0 it only fires.
		/// </summary>
		public float Duration { get; set; } = -1f;

		public abstract void FireEvent();

		public abstract void ProcessEvent(float deltaTime);

		public virtual void EndEvent()
		{
		}

		public virtual void StopEvent()
		{
		}

		public virtual void UndoEvent()
		{
		}

		public virtual void PauseEvent()
		{
		}

		public virtual void ResumeEvent()
		{
		}

		public virtual void ManuallySetTime(float deltaTime)
		{
		}

		internal bool m_Fired;

		internal bool m_Ended;
	}
}
