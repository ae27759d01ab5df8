// Stand-in for the Unity engine: UnityEvent, a serializable list of listeners (the inspector's are added in code here).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public abstract class UnityEventBase
	{
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> m_Listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			m_Listeners.Add(call);
		}

		public void Invoke()
		{
			foreach (UnityAction lListener in m_Listeners.ToArray())
			{
				lListener();
			}
		}
	}
}
