// Stand-in for the Unity engine: MonoBehaviour, the base of scripts (messages by name, Invoke, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Messages are found by reflection, cached per script type and name, and called with any
	/// exception they throw logged; StartCoroutine runs the routine up to its first yield before it
	/// returns, as Unity does.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

		internal bool m_Awoken;
		internal bool m_Started;

		internal void Wake()
		{
			if (!m_Awoken)
			{
				m_Awoken = true;
				RunMessage("Awake");
			}
			if (enabled && this && gameObject.activeInHierarchy)
			{
				RunMessage("OnEnable");
			}
		}

		// The script's method of that name (any access, in its class or a base) with no parameter or one; null when none.
		internal static MethodInfo FindMethod(Type pType, string pName)
		{
			MethodInfo lMethod;
			if (!s_Methods.TryGetValue((pType, pName), out lMethod))
			{
				for (Type lType = pType; lMethod == null && lType != typeof(MonoBehaviour); lType = lType.BaseType)
				{
					foreach (MethodInfo lCandidate in lType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (lCandidate.Name == pName && lCandidate.GetParameters().Length <= 1)
						{
							lMethod = lCandidate;
							break;
						}
					}
				}
				s_Methods[(pType, pName)] = lMethod;
			}
			return lMethod;
		}

		// Calls the named message; false when the script has no such method.
		internal bool RunMessage(string pName, object pValue = null)
		{
			MethodInfo lMethod = FindMethod(GetType(), pName);
			if (lMethod == null)
			{
				return false;
			}
			object lResult = Call(lMethod, lMethod.GetParameters().Length == 0 ? null : new[] { pValue });
			if (lResult is IEnumerator && pName == "Start")
			{
				StartCoroutine((IEnumerator)lResult);
			}
			return true;
		}

		// As in Unity, an exception thrown by a script is logged and the frame goes on.
		internal object Call(MethodInfo pMethod, object[] pArguments)
		{
			try
			{
				return pMethod.Invoke(this, pArguments);
			}
			catch (TargetInvocationException lException)
			{
				Debug.LogException(lException.InnerException);
				return null;
			}
		}

		public void Invoke(string methodName, float time)
		{
			if (FindMethod(GetType(), methodName) == null)
			{
				Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
				return;
			}
			PlayerLoop.AddInvoke(this, methodName, time);
		}

		public void CancelInvoke(string methodName)
		{
			PlayerLoop.CancelInvoke(this, methodName);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutine(routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo lMethod = FindMethod(GetType(), methodName);
			if (lMethod == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine((IEnumerator)Call(lMethod, null), methodName);
		}

		Coroutine StartCoroutine(IEnumerator pRoutine, string pMethodName)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			if (pRoutine == null)
			{
				return null;
			}
			var lCoroutine = new Coroutine(this, pRoutine, pMethodName);
			PlayerLoop.AddCoroutine(lCoroutine);
			lCoroutine.Step();
			return lCoroutine;
		}

		public void StopCoroutine(string methodName)
		{
			PlayerLoop.StopCoroutines(this, methodName);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
			{
				routine.m_Done = true;
			}
		}

		public void StopAllCoroutines()
		{
			PlayerLoop.StopCoroutines(this, null);
		}
	}
}
