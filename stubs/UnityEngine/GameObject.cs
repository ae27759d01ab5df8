// Stand-in for the Unity engine: GameObject, a scene object holding a Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		Transform m_Transform;
		bool m_ActiveSelf = true;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = (Transform)AddComponent(typeof(Transform));
			PlayerLoop.Register(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is kept; Unity throws when the tag is not defined in the project's tag list.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		/// <summary>
		/// Any int is kept; Unity accepts only layers 0 to 31 and logs an error for other values.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get { return m_ActiveSelf && !m_Destroyed && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
			{
				return;
			}
			bool lWasActive = activeInHierarchy;
			m_ActiveSelf = value;
			ActiveChanged(lWasActive);
		}

		internal void ActiveChanged(bool pWasActive)
		{
			if (activeInHierarchy == pWasActive)
			{
				return;
			}
			if (pWasActive)
			{
				Deactivate();
			}
			else
			{
				Activate();
			}
		}

		// Awake (first time) and OnEnable on each script, then the same down the active children.
		internal void Activate()
		{
			foreach (Component lComponent in m_Components.ToArray())
			{
				MonoBehaviour lScript = lComponent as MonoBehaviour;
				if (lScript != null && lScript && activeInHierarchy)
				{
					lScript.Wake();
				}
			}
			foreach (Transform lChild in m_Transform.m_Children.ToArray())
			{
				if (lChild.gameObject.m_ActiveSelf && activeInHierarchy)
				{
					lChild.gameObject.Activate();
				}
			}
		}

		// OnDisable on each enabled script, whose coroutines stop, then the same down the active children.
		internal void Deactivate()
		{
			foreach (Component lComponent in m_Components.ToArray())
			{
				MonoBehaviour lScript = lComponent as MonoBehaviour;
				if (lScript != null && lScript.m_Awoken)
				{
					PlayerLoop.StopCoroutines(lScript, null);
					if (lScript.enabled)
					{
						lScript.RunMessage("OnDisable");
					}
				}
			}
			foreach (Transform lChild in m_Transform.m_Children.ToArray())
			{
				if (lChild.gameObject.m_ActiveSelf)
				{
					lChild.gameObject.Deactivate();
				}
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type pType)
		{
			foreach (RequireComponent lRequire in pType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type lRequired in new[] { lRequire.m_Type0, lRequire.m_Type1 })
				{
					if (lRequired != null && FindComponent(lRequired) == null)
					{
						AddComponent(lRequired);
					}
				}
			}
			Component lComponent = (Component)Activator.CreateInstance(pType, true);
			lComponent.m_GameObject = this;
			m_Components.Add(lComponent);
			MonoBehaviour lScript = lComponent as MonoBehaviour;
			if (lScript != null && activeInHierarchy)
			{
				lScript.Wake();
			}
			return lComponent;
		}

		Component FindComponent(Type pType)
		{
			foreach (Component lComponent in m_Components)
			{
				if (pType.IsInstanceOfType(lComponent) && lComponent)
				{
					return lComponent;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)FindComponent(typeof(T));
		}

		public T[] GetComponents<T>()
		{
			var lFound = new List<T>();
			Collect(lFound, false, false);
			return lFound.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] lFound = GetComponentsInChildren<T>(includeInactive);
			return lFound.Length > 0 ? lFound[0] : default(T);
		}

		// Depth first, this object first; only active objects unless includeInactive.
		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var lFound = new List<T>();
			Collect(lFound, true, includeInactive);
			return lFound.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform lTransform = m_Transform; lTransform != null; lTransform = lTransform.m_Parent)
			{
				T lFound = lTransform.gameObject.GetComponent<T>();
				if (lFound != null && lTransform.gameObject.activeInHierarchy)
				{
					return lFound;
				}
			}
			return default(T);
		}

		void Collect<T>(List<T> pFound, bool pChildren, bool pIncludeInactive)
		{
			if (pChildren && !pIncludeInactive && !activeInHierarchy)
			{
				return;
			}
			foreach (Component lComponent in m_Components)
			{
				if (lComponent is T && lComponent)
				{
					pFound.Add((T)(object)lComponent);
				}
			}
			if (pChildren)
			{
				foreach (Transform lChild in m_Transform.m_Children)
				{
					lChild.gameObject.Collect(pFound, true, pIncludeInactive);
				}
			}
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null);
		}

		// Calls the named method on every script of this object, disabled ones too; an error when none has it.
		public void SendMessage(string methodName, object value)
		{
			if (!activeInHierarchy)
			{
				return;
			}
			bool lReceived = false;
			foreach (Component lComponent in m_Components.ToArray())
			{
				MonoBehaviour lScript = lComponent as MonoBehaviour;
				if (lScript != null && lScript)
				{
					lReceived |= lScript.RunMessage(methodName, value);
				}
			}
			if (!lReceived)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}
	}
}
