/*
 * Plays the Animation on a linked object when anything enters this trigger or collides with it.
 * Each enable stops and rewinds that animation and randomly mirrors a modifier object, so repeated
 * placements look different.
 */
using UnityEngine;
using System;

public class TrackAnimationTrigger : MonoBehaviour
{
    private Transform m_Transform;
    public GameObject m_TrackAnimationObject;
    public GameObject m_AnimationModfierObject;
	
    private Animation m_TrackAnimation;

	void Start () 
	{
        m_Transform = this.transform;
	}

    void OnCollisionEnter(Collision collision)
    {   
        m_TrackAnimation.Play();
    }

    void OnEnable()
    {
        // The x and z scales each become -1 or 1 independently, giving one of four mirrorings,
        // while y keeps its value.
        var scales = new int[] { -1, 1 };
        m_TrackAnimation.Stop();
        m_TrackAnimation.Rewind();

        if (m_AnimationModfierObject != null)
            m_AnimationModfierObject.transform.localScale = new Vector3(
                scales[UnityEngine.Random.Range(0, scales.Length)],
                m_AnimationModfierObject.transform.localScale.y,
                scales[UnityEngine.Random.Range(0, scales.Length)]);
            

    }

    public void Awake()
    {
        // Awake runs before OnEnable on an active object, so the Animation is cached before
        // OnEnable stops and rewinds it.
        m_TrackAnimation = m_TrackAnimationObject.GetComponent<Animation>();
    }

    void OnTriggerEnter(Collider other)
    {
        m_TrackAnimation.Play();
    }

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
}
