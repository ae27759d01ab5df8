/*
 * Handles dynamite on the track: a fuse effect plays when the player is about to reach it, and it
 * explodes on contact. Each time the TrackObjectModel is applied to the track, the mesh is shown,
 * the fuse is re-armed and the collision event is hooked; removal unhooks it. Update estimates
 * time to impact as distance over current velocity and plays the pooled fuse particles once that
 * time drops below fuseTriggerTime. All effects play at placeholder transforms through
 * TrackParticleMgr.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using static ValidationUtility;

[RequireComponent(typeof (TrackObjectModel))]
public class DynamiteExplosionEffect : MonoBehaviour, ValidationUtility.IValidatable
{
    /// <summary>
    /// Seconds before impact at which the fuse effect plays.
    /// </summary>
    [SerializeField] private float fuseTriggerTime = 0.5f;

    [SerializeField] private GameObject dynamiteMesh;
    [SerializeField] [Tooltip("A placeholder position for the pooled track particles to play")] private Transform explosionTransform;
    [TrackParticleName] [SerializeField] private string explosionParticles;
    [SerializeField] [TrackParticleName] private string fuseParticles;
    [SerializeField] [Tooltip("A placeholder position for the pooled track particles to play")] private Transform fuseTransform;

    /// <summary>
    /// True once the fuse has played for the current placement; it is cleared again in
    /// OnAppliedToTrack.
    /// </summary>
    [SerializeField] [Header("- Debug Internal -")] private bool isFuseTriggered;

    private Transform _transform;

    private void OnHugoCollision(TrackObjectCollision sender, Collider collider)
    {
        SingletonMonoBehaviour<TrackParticleMgr>.Instance.PlayAtPoint(explosionParticles, explosionTransform.position, explosionTransform.rotation);
        // Only the mesh is hidden; it is shown again the next time the object is applied to the
        // track.
        dynamiteMesh.SetActive(false);
    }

    public void Awake()
    {
        TrackObjectModel lTrackObjectModel = GetComponent<TrackObjectModel>();
        // Subscribed once in Awake; the per-placement collision hook is managed by these two
        // handlers.
        lTrackObjectModel.OnAppliedToTrack += OnAppliedToTrack;
        lTrackObjectModel.OnRemovedFromTrack += OnRemovedFromTrack;
        _transform = transform;
    }

    private void OnAppliedToTrack (TrackObjectModel pModel)
    {    
        dynamiteMesh.SetActive(true);
        pModel.trackObjectCollision.OnTriggerBreakEvent += OnHugoCollision;
        isFuseTriggered = false;
    }
     
    private void OnRemovedFromTrack (TrackObjectModel pModel)
    {
        pModel.trackObjectCollision.OnTriggerBreakEvent -= OnHugoCollision;
    }

    public void OnDrawGizmos()
    {
        if (explosionTransform && !TrackSystemHelper.hideTrackGizmos)
        {
            TrackParticleMgr.DrawGizmoParticlePlaceholder("Explosion", explosionTransform, false);
        }
    }

    public void OnDrawGizmosSelected()
    {
        if (explosionTransform && !TrackSystemHelper.hideTrackGizmos)
        {
            TrackParticleMgr.DrawGizmoParticlePlaceholder("Explosion", explosionTransform);
        }
        if (fuseTransform && !TrackSystemHelper.hideTrackGizmos)
        {
            TrackParticleMgr.DrawGizmoParticlePlaceholder("Fuse", fuseTransform);
        }

            
    }

    public void RunValidation()
    {
        // The checks run in order and the first failure throws, so only one problem is reported
        // per run.
        if (explosionTransform == null)
        {
            throw new ValidationException("You haven't setup the dynamite explosion transform", gameObject);
        }
        if (fuseTransform == null)
        {
            throw new ValidationException("You haven't setup the fuse particles transform", gameObject);
        }

        // Dynamite Explosion checks
        if (string.IsNullOrEmpty(explosionParticles))
        {
            throw new ValidationException("No track particles set to be used on dynamite", gameObject);
        }

        // Both particle names must be registered with the track particle manager; Contains here
        // comes from System.Linq.
        if (!StaticTrackServiceProvider.Get().trackParticleMgr.GetParticleNames().Contains(explosionParticles))
        {
            throw new ValidationException ("Unknown Track Particle name for explosionParticles: " + explosionParticles, gameObject);
        }

        if (!StaticTrackServiceProvider.Get().trackParticleMgr.GetParticleNames().Contains(fuseParticles))
        {
            throw new ValidationException ("Unknown Track Particle name for fuseParticles: " + fuseParticles, gameObject);

        }
    }

    public void Update()
    {
        if (!isFuseTriggered)
        {
            // Positive while the dynamite is ahead of the player's collision front. For example, 6
            // units ahead at velocity 20 is 0.3 s away, below the default 0.5, so the fuse plays.
            // Once the player has passed, the ratio turns negative, which also triggers the fuse.
            float lDistance = _transform.position.z - SingletonMonoBehaviour<HugoController>.Instance.GetHugoCollisionFront().z;
            if ((lDistance/SingletonMonoBehaviour<HugoController>.Instance.CurrentVelocity) < fuseTriggerTime)
            {
                SingletonMonoBehaviour<TrackParticleMgr>.Instance.PlayAtPoint(fuseParticles, fuseTransform.position, fuseTransform.rotation);
                isFuseTriggered = true;
            }
        }
    }
}
