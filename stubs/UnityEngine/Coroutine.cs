// Stand-in for the Unity engine: coroutines and what they yield (YieldInstruction, Coroutine, WaitForSeconds, WaitForSecondsRealtime, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public class WaitForSecondsRealtime
	{
		internal float m_Seconds;

		public WaitForSecondsRealtime(float time)
		{
			m_Seconds = time;
		}
	}

	// Nothing loads in the background here: an operation is done at once.
	public class AsyncOperation : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal string m_MethodName;
		internal bool m_Done;
		readonly Stack<IEnumerator> m_Routines = new Stack<IEnumerator>();
		object m_Wait;
		double m_ResumeAt;
		int m_Frame;

		internal Coroutine(MonoBehaviour pOwner, IEnumerator pRoutine, string pMethodName)
		{
			m_Owner = pOwner;
			m_MethodName = pMethodName;
			m_Routines.Push(pRoutine);
		}

		// Resumes at a later frame: after yield null at once, after a wait once its time has come, after a coroutine once it has ended.
		internal bool Ready
		{
			get
			{
				if (m_Frame == PlayerLoop.s_Frame)
				{
					return false;
				}
				if (m_Wait is WaitForSeconds)
				{
					return PlayerLoop.s_Time >= m_ResumeAt - PlayerLoop.c_Tolerance;
				}
				if (m_Wait is WaitForSecondsRealtime)
				{
					return PlayerLoop.s_RealTime >= m_ResumeAt - PlayerLoop.c_Tolerance;
				}
				return !(m_Wait is Coroutine) || ((Coroutine)m_Wait).m_Done;
			}
		}

		// Runs to the next yield; a yielded IEnumerator runs nested, and the outer one goes on when it ends.
		internal void Step()
		{
			m_Frame = PlayerLoop.s_Frame;
			while (!m_Done)
			{
				IEnumerator lRoutine = m_Routines.Peek();
				bool lMore;
				try
				{
					lMore = lRoutine.MoveNext();
				}
				catch (Exception lException)
				{
					Debug.LogException(lException);
					m_Done = true;
					return;
				}
				if (!lMore)
				{
					m_Routines.Pop();
					m_Done = m_Done || m_Routines.Count == 0;
					continue;
				}
				m_Wait = lRoutine.Current;
				if (m_Wait is IEnumerator)
				{
					m_Routines.Push((IEnumerator)m_Wait);
					continue;
				}
				if (m_Wait is WaitForSeconds)
				{
					m_ResumeAt = PlayerLoop.s_Time + ((WaitForSeconds)m_Wait).m_Seconds;
				}
				else if (m_Wait is WaitForSecondsRealtime)
				{
					m_ResumeAt = PlayerLoop.s_RealTime + ((WaitForSecondsRealtime)m_Wait).m_Seconds;
				}
				return;
			}
		}
	}
}
