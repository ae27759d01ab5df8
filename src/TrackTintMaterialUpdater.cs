/*
 * Keeps a list of materials coloured with the current track tint. On enable or start it applies
 * TrackTintMgr's current tint and subscribes to later changes; on disable it unsubscribes.
 */
using UnityEngine;

public class TrackTintMaterialUpdater : MonoBehaviour
{
    [SerializeField] private Material[] m_Materials = new Material[0];

    /// <summary>
    /// Both OnEnable and Start try to register, and this flag stops a second subscription. Start
    /// retries in case the manager was missing at OnEnable.
    /// </summary>
    private bool m_IsRegistered;
    
    public void OnEnable()
    {
        TryRegister();
    }

    public void Start()
    {   
        TryRegister();
    }

    void TryRegister()
    {
        if (false == m_IsRegistered && SingletonMonoBehaviour<TrackTintMgr>.Instance != null)
        {
            this.SetColour(SingletonMonoBehaviour<TrackTintMgr>.Instance.CurrentTint);
            SingletonMonoBehaviour<TrackTintMgr>.Instance.OnTintChanged += this.SetColour;
            m_IsRegistered = true;
        }
    }

    public void OnDisable()
    {   
        if (m_IsRegistered)
        {
            SingletonMonoBehaviour<TrackTintMgr>.Instance.OnTintChanged -= this.SetColour;
            m_IsRegistered = false;
        }
    }

    private void SetColour(Color lCol)
    {
        if (m_Materials != null)
        {
            for (int i = 0; i < m_Materials.Length; i++)
            {
                if (m_Materials[i] != null)
                {
                    m_Materials[i].color = lCol;
                }
            }
        }
    }
}
