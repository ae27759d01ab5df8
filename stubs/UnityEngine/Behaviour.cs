// Stand-in for the Unity engine: Behaviour, a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				MonoBehaviour lScript = this as MonoBehaviour;
				if (lScript != null && lScript.m_Awoken && gameObject.activeInHierarchy)
				{
					lScript.RunMessage(value ? "OnEnable" : "OnDisable");
				}
			}
		}
	}
}
