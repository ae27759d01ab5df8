// Stand-in for the Unity engine: Object, the base of every engine object (name, null when destroyed, Destroy, Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextID;

		string m_Name = string.Empty;
		int m_InstanceID = ++s_NextID;
		internal bool m_Destroyed;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public int GetInstanceID()
		{
			return m_InstanceID;
		}

		public static implicit operator bool(Object pObject)
		{
			return !ReferenceEquals(pObject, null) && !pObject.m_Destroyed;
		}

		public static bool operator ==(Object pA, Object pB)
		{
			bool lAliveA = pA;
			bool lAliveB = pB;
			if (!lAliveA || !lAliveB)
			{
				return lAliveA == lAliveB;
			}
			return ReferenceEquals(pA, pB);
		}

		public static bool operator !=(Object pA, Object pB)
		{
			return !(pA == pB);
		}

		public override bool Equals(object pOther)
		{
			return pOther is Object ? this == (Object)pOther : pOther == null && !this;
		}

		public override int GetHashCode()
		{
			return m_InstanceID;
		}

		/// <summary>
		/// Gives only the name; Unity adds the type in brackets, as in "Enemy
		/// (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString()
		{
			return name;
		}

		// Takes effect at the end of the current frame.
		public static void Destroy(Object pObject)
		{
			PlayerLoop.Destroy(pObject);
		}

		public static T Instantiate<T>(T pOriginal) where T : Object
		{
			GameObject lGameObject = pOriginal as GameObject;
			Component lComponent = pOriginal as Component;
			if (lComponent != null)
			{
				lGameObject = lComponent.gameObject;
			}
			if (lGameObject == null)
			{
				Object lCopy = (Object)pOriginal.MemberwiseClone();
				lCopy.m_InstanceID = ++s_NextID;
				lCopy.m_Name = pOriginal.m_Name + "(Clone)";
				return (T)lCopy;
			}
			var lMap = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			CopyHierarchy(lGameObject, lMap);
			foreach (Object lCopy in lMap.Values)
			{
				lCopy.m_InstanceID = ++s_NextID;
				PointAtCopies(lCopy, lMap);
				MonoBehaviour lScript = lCopy as MonoBehaviour;
				if (lScript != null)
				{
					lScript.m_Awoken = false;
					lScript.m_Started = false;
				}
			}
			GameObject lRoot = (GameObject)lMap[lGameObject];
			lRoot.m_Name = lGameObject.m_Name + "(Clone)";
			Transform lTransform = lRoot.transform;
			lTransform.m_Parent = null;
			lTransform.m_LocalPosition = lGameObject.transform.position;
			lTransform.m_LocalRotation = lGameObject.transform.rotation;
			foreach (Object lCopy in lMap.Values)
			{
				if (lCopy is GameObject)
				{
					PlayerLoop.Register((GameObject)lCopy);
				}
			}
			if (lRoot.activeInHierarchy)
			{
				lRoot.Activate();
			}
			return (T)lMap[pOriginal];
		}

		static void CopyHierarchy(GameObject pOriginal, Dictionary<Object, Object> pMap)
		{
			// Every field is copied, private and non-serialized ones too; Unity copies only
			// serialized fields and leaves the others as a newly made object has them.
			pMap[pOriginal] = (Object)pOriginal.MemberwiseClone();
			foreach (Component lComponent in pOriginal.m_Components)
			{
				pMap[lComponent] = (Object)lComponent.MemberwiseClone();
			}
			foreach (Transform lChild in pOriginal.transform.m_Children)
			{
				CopyHierarchy(lChild.gameObject, pMap);
			}
		}

		// References to objects inside the copied hierarchy, also in arrays and lists, are pointed at the copies.
		static void PointAtCopies(Object pCopy, Dictionary<Object, Object> pMap)
		{
			for (Type lType = pCopy.GetType(); lType != null; lType = lType.BaseType)
			{
				foreach (FieldInfo lField in lType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object lValue = lField.GetValue(pCopy);
					Object lObject = lValue as Object;
					Array lArray = lValue as Array;
					Type lFieldType = lField.FieldType;
					if (lObject != null && pMap.ContainsKey(lObject))
					{
						lField.SetValue(pCopy, pMap[lObject]);
					}
					else if (lArray != null && typeof(Object).IsAssignableFrom(lFieldType.GetElementType()))
					{
						Array lNew = (Array)lArray.Clone();
						for (int i = 0; i < lNew.Length; i++)
						{
							lNew.SetValue(CopyOf(lNew.GetValue(i), pMap), i);
						}
						lField.SetValue(pCopy, lNew);
					}
					else if (lValue is IList && lFieldType.IsGenericType && lFieldType.GetGenericTypeDefinition() == typeof(List<>)
						&& typeof(Object).IsAssignableFrom(lFieldType.GetGenericArguments()[0]))
					{
						IList lNew = (IList)Activator.CreateInstance(lFieldType);
						foreach (object lItem in (IList)lValue)
						{
							lNew.Add(CopyOf(lItem, pMap));
						}
						lField.SetValue(pCopy, lNew);
					}
				}
			}
		}

		static object CopyOf(object pItem, Dictionary<Object, Object> pMap)
		{
			Object lCopy;
			return pItem is Object && pMap.TryGetValue((Object)pItem, out lCopy) ? lCopy : pItem;
		}
	}
}
