// Stand-in for the Unity engine: Transform, position, rotation and scale of a GameObject, local to its parent.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value); }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		// With worldPositionStays the object keeps its world position and rotation, else its local values.
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_Parent)
			{
				return;
			}
			Vector3 lPosition = position;
			Quaternion lRotation = rotation;
			bool lWasActive = gameObject.activeInHierarchy;
			if (m_Parent != null)
			{
				m_Parent.m_Children.Remove(this);
			}
			m_Parent = parent;
			if (parent != null)
			{
				parent.m_Children.Add(this);
			}
			if (worldPositionStays)
			{
				position = lPosition;
				rotation = lRotation;
			}
			gameObject.ActiveChanged(lWasActive);
		}

		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int index)
		{
			return m_Children[index];
		}

		// A child by name, or a path of names through children split by '/'; null if absent.
		public Transform Find(string name)
		{
			Transform lFound = this;
			foreach (string lName in name.Split('/'))
			{
				lFound = lFound.m_Children.Find(lChild => lChild.name == lName);
				if (lFound == null)
				{
					return null;
				}
			}
			return lFound;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 lLocal = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
			return m_Parent == null ? lLocal : m_Parent.TransformPoint(lLocal);
		}

		internal Vector3 InverseTransformPoint(Vector3 pPosition)
		{
			Vector3 lLocal = (m_Parent == null ? pPosition : m_Parent.InverseTransformPoint(pPosition)) - m_LocalPosition;
			lLocal = Quaternion.Inverse(m_LocalRotation) * lLocal;
			return new Vector3(lLocal.x / m_LocalScale.x, lLocal.y / m_LocalScale.y, lLocal.z / m_LocalScale.z);
		}

		// Turns the forward axis toward the point, with the up axis kept as near world up as it can be.
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 lDirection = worldPosition - position;
			if (lDirection.sqrMagnitude > 0f)
			{
				rotation = Quaternion.LookRotation(lDirection);
			}
		}
	}
}
