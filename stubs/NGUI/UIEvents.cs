// Stand-in for NGUI: EventDelegate, and UIButton and UIEventTrigger running their delegate lists on clicks.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	private Callback m_Callback;
	private MonoBehaviour m_Target;
	private string m_MethodName;

	public EventDelegate(Callback call)
	{
		m_Callback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		m_Target = target;
		m_MethodName = methodName;
	}

	public void Execute()
	{
		if (m_Callback != null)
		{
			m_Callback();
			return;
		}
		if (m_Target == null)
		{
			return;
		}
		for (System.Type lType = m_Target.GetType(); lType != null; lType = lType.BaseType)
		{
			// Only a method with no parameters is looked up, from the target's own type down its
			// base types; NGUI's EventDelegate can also pass parameters to the method.
			MethodInfo lMethod = lType.GetMethod(m_MethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
			if (lMethod != null)
			{
				lMethod.Invoke(m_Target, null);
				return;
			}
		}
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		// A copy, so a delegate may change the list it runs from.
		foreach (EventDelegate lDelegate in list.ToArray())
		{
			if (lDelegate != null)
			{
				lDelegate.Execute();
			}
		}
	}
}

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		if (enabled)
		{
			EventDelegate.Execute(onClick);
		}
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onDoubleClick = new List<EventDelegate>();

	void OnDoubleClick()
	{
		EventDelegate.Execute(onDoubleClick);
	}
}
