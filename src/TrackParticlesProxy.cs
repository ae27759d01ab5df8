/*
 * Plays a named TrackParticleMgr effect at this object's pose when the flagged events occur, or
 * when Play is called. In world space the effect is placed at the current position and rotation;
 * otherwise it is played on this transform. RunValidation checks the name against the manager's
 * known particle names.
 */
using System;
using UnityEngine;

public class TrackParticlesProxy : MonoBehaviour, ValidationUtility.IValidatable
{
    [FlagsAttribute]
	private enum eEvent
	{
		/// <summary>
		/// Bits start at 0, so each callback has its own bit. Manual matches none of them and
		/// leaves playback to explicit Play calls.
		/// </summary>
		OnEnable = 1 << 0,
		OnTriggerEnter = 1 << 1,
		OnCollisionEnter = 1 << 2,
	    Manual = 1 << 3
	}

	private Transform m_Transform;
	[SerializeField, TrackParticleName] private string m_TrackParticleName;
	[SerializeField] private bool m_PlayInWorldSpace;
	[EnumFlags(typeof(eEvent)), SerializeField] private eEvent m_PlayEvents;

#region Unity API
	void Awake () 
	{
		m_Transform = this.transform;
	}

	virtual public void Play ()
	{
		if (m_PlayInWorldSpace) 
		{
			SingletonMonoBehaviour<TrackParticleMgr>.Instance.PlayAtPoint(m_TrackParticleName, m_Transform.position, m_Transform.rotation);
		}
		else 
		{
			SingletonMonoBehaviour<TrackParticleMgr>.Instance.PlayOnTransform(m_TrackParticleName, m_Transform, m_Transform.position, m_Transform.rotation);
		}
	}
	
	void OnCollisionEnter(Collision collision) 
	{
		if ((m_PlayEvents & eEvent.OnCollisionEnter) != 0) 
		{
			Play();
		}
	}
	
	void OnEnable() 
	{
        if ((m_PlayEvents & eEvent.OnEnable) != 0)
		{
			Play();
		}
	}
	
	void OnTriggerEnter (Collider other) 
	{
		if ((m_PlayEvents & eEvent.OnTriggerEnter) != 0) 
		{
			Play ();
		}
	}

#endregion
#region Helpers
	public void OnDrawGizmos()
    {
        TrackParticleMgr.DrawGizmoParticlePlaceholder("PFX:" + gameObject.name, transform, false);
    }

    public void OnDrawGizmosSelected()
    {
        TrackParticleMgr.DrawGizmoParticlePlaceholder("PFX:" + gameObject.name, transform, true);
    }
#endregion

    #region IValidatable

    public void RunValidation()
    {
        // Validation reaches the manager through StaticTrackServiceProvider, so the manager
        // singleton must exist when this runs.
        if (!StaticTrackServiceProvider.Get().trackParticleMgr.GetParticleNames().Contains(m_TrackParticleName))
        {
            throw new ValidationUtility.ValidationException("Unknown particles:" + m_TrackParticleName + " in TrackParticleMgr prefab ", gameObject);
        }
    }

    #endregion
}
