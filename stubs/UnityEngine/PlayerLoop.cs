// Stand-in for the Unity engine: PlayerLoop, the host's part (runs frames, clears the scene) and the engine's lists of objects, invokes and coroutines.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal const double c_Tolerance = 1e-5;

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Object> s_ToDestroy = new List<Object>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour m_Target, string m_Method, double m_Due)> s_Invokes = new List<(MonoBehaviour, string, double)>();
		internal static int s_Frame;
		internal static double s_Time;
		internal static double s_RealTime;
		static double s_FixedTime;

		// The live GameObjects in creation order.
		internal static IEnumerable<GameObject> Objects { get { return s_Objects.ToArray(); } }

		internal static void Register(GameObject pObject)
		{
			s_Objects.Add(pObject);
		}

		// One frame: Start, FixedUpdate steps, Update, Invokes, coroutines, engine updates, LateUpdate, then end-of-frame destroys.
		public static void RunFrame(float pDeltaTime)
		{
			s_Frame++;
			Time.unscaledDeltaTime = pDeltaTime;
			// Not capped here; Unity limits deltaTime to Time.maximumDeltaTime, which also bounds
			// how many FixedUpdate steps one frame runs.
			Time.deltaTime = pDeltaTime * Time.timeScale;
			s_Time += Time.deltaTime;
			s_RealTime += pDeltaTime;

			foreach (MonoBehaviour lScript in Running<MonoBehaviour>(true))
			{
				if (!lScript.m_Started)
				{
					lScript.m_Started = true;
					lScript.RunMessage("Start");
				}
			}

			float lDeltaTime = Time.deltaTime;
			Time.deltaTime = Time.fixedDeltaTime;
			while (s_FixedTime + Time.fixedDeltaTime <= s_Time + c_Tolerance)
			{
				s_FixedTime += Time.fixedDeltaTime;
				Send("FixedUpdate");
				foreach (Component lComponent in Running<Component>(true))
				{
					lComponent.EngineFixedUpdate();
				}
			}
			Time.deltaTime = lDeltaTime;

			Send("Update");

			foreach (var lInvoke in s_Invokes.ToArray())
			{
				if (lInvoke.m_Due <= s_Time + c_Tolerance && s_Invokes.Remove(lInvoke) && lInvoke.m_Target)
				{
					lInvoke.m_Target.Call(MonoBehaviour.FindMethod(lInvoke.m_Target.GetType(), lInvoke.m_Method), null);
				}
			}

			foreach (Coroutine lCoroutine in s_Coroutines.ToArray())
			{
				if (!lCoroutine.m_Done && lCoroutine.m_Owner && lCoroutine.Ready)
				{
					lCoroutine.Step();
				}
			}
			s_Coroutines.RemoveAll(lCoroutine => lCoroutine.m_Done || !lCoroutine.m_Owner);

			foreach (Component lComponent in Running<Component>(true))
			{
				lComponent.EngineUpdate();
			}

			Send("LateUpdate");

			while (s_ToDestroy.Count > 0)
			{
				Object lObject = s_ToDestroy[0];
				s_ToDestroy.RemoveAt(0);
				DestroyNow(lObject);
			}
		}

		// Destroys every object at once and resets time and the placed assets, for a fresh scene.
		public static void ClearScene()
		{
			foreach (GameObject lObject in s_Objects.ToArray())
			{
				if (lObject.transform.m_Parent == null)
				{
					DestroyNow(lObject);
				}
			}
			s_Objects.Clear();
			s_ToDestroy.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Frame = 0;
			s_Time = 0;
			s_RealTime = 0;
			s_FixedTime = 0;
			Time.deltaTime = 0f;
			Time.unscaledDeltaTime = 0f;
			Time.timeScale = 1f;
			Resources.Clear();
		}

		// The components of type T on active objects, for a Behaviour only when enabled (for a script only once started, unless pAll).
		static IEnumerable<T> Running<T>(bool pAll) where T : Component
		{
			foreach (GameObject lObject in s_Objects.ToArray())
			{
				if (!lObject.activeInHierarchy)
				{
					continue;
				}
				foreach (Component lComponent in lObject.m_Components.ToArray())
				{
					Behaviour lBehaviour = lComponent as Behaviour;
					MonoBehaviour lScript = lComponent as MonoBehaviour;
					if (lComponent is T && lComponent && lObject.activeInHierarchy && (lBehaviour == null || lBehaviour.enabled)
						&& (pAll || lScript == null || lScript.m_Started))
					{
						yield return (T)lComponent;
					}
				}
			}
		}

		static void Send(string pMessage)
		{
			foreach (MonoBehaviour lScript in Running<MonoBehaviour>(false))
			{
				lScript.RunMessage(pMessage);
			}
		}

		internal static void AddInvoke(MonoBehaviour pTarget, string pMethod, float pTime)
		{
			s_Invokes.Add((pTarget, pMethod, s_Time + pTime));
		}

		internal static void CancelInvoke(MonoBehaviour pTarget, string pMethod)
		{
			s_Invokes.RemoveAll(lInvoke => lInvoke.m_Target == pTarget && lInvoke.m_Method == pMethod);
		}

		internal static void AddCoroutine(Coroutine pCoroutine)
		{
			s_Coroutines.Add(pCoroutine);
		}

		// Stops the script's coroutines started under that method name, or all of them for null.
		internal static void StopCoroutines(MonoBehaviour pOwner, string pMethodName)
		{
			foreach (Coroutine lCoroutine in s_Coroutines)
			{
				if (lCoroutine.m_Owner == pOwner && (pMethodName == null || lCoroutine.m_MethodName == pMethodName))
				{
					lCoroutine.m_Done = true;
				}
			}
		}

		internal static void Destroy(Object pObject)
		{
			if (pObject && !s_ToDestroy.Contains(pObject))
			{
				s_ToDestroy.Add(pObject);
			}
		}

		// OnDisable and OnDestroy on the scripts that were awake, then the object and, for a GameObject, its children are gone.
		static void DestroyNow(Object pObject)
		{
			if (!pObject)
			{
				return;
			}
			GameObject lObject = pObject as GameObject;
			Component lComponent = pObject as Component;
			if (lComponent is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + lComponent.name + "'.");
				return;
			}
			if (lObject != null)
			{
				if (lObject.activeInHierarchy)
				{
					lObject.Deactivate();
				}
				foreach (Component lPart in lObject.GetComponentsInChildren<Component>(true))
				{
					MonoBehaviour lScript = lPart as MonoBehaviour;
					if (lScript != null && lScript.m_Awoken)
					{
						lScript.RunMessage("OnDestroy");
					}
				}
				foreach (Component lPart in lObject.GetComponentsInChildren<Component>(true))
				{
					lPart.m_Destroyed = true;
					if (lPart is Transform)
					{
						lPart.gameObject.m_Destroyed = true;
						s_Objects.Remove(lPart.gameObject);
					}
				}
				Transform lParent = lObject.transform.m_Parent;
				if (lParent != null)
				{
					lParent.m_Children.Remove(lObject.transform);
				}
				return;
			}
			MonoBehaviour lOwnScript = pObject as MonoBehaviour;
			if (lOwnScript != null && lOwnScript.m_Awoken)
			{
				if (lOwnScript.enabled && lOwnScript.gameObject.activeInHierarchy)
				{
					lOwnScript.RunMessage("OnDisable");
				}
				lOwnScript.RunMessage("OnDestroy");
			}
			if (lComponent != null)
			{
				lComponent.gameObject.m_Components.Remove(lComponent);
			}
			pObject.m_Destroyed = true;
		}
	}
}
