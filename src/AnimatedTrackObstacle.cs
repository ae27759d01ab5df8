/*
 * Scrubs an obstacle's animation by the player's distance instead of by time, so the obstacle
 * reaches a chosen point of its clip just as the player arrives. Within range, the distance to the
 * HugoController collision front is turned into clip cycles using the player's target velocity and
 * a speed scale. The clip is then frozen at that normalised time, and an event timeline moves to
 * the matching clip time. Out of range, it plays an optional looping idle clip while the player
 * approaches and parks the event timeline at the clip's start or end.
 */
using UnityEngine;
using UnityEngine.Serialization;
using static ValidationUtility;

public class AnimatedTrackObstacle : MonoBehaviour, ValidationUtility.IValidatable
{
    [Header( "Setup" )]
    [SerializeField] private Animation m_TargetAnimation;
    [SerializeField] private string m_ClipName;
    [Tooltip("At hugo's minimum speed, how fast should the animation play.")]
    [SerializeField] private float m_AnimationSpeedScaleMin = 1.0f;
    [Tooltip("At hugo's max speed - at what speed should the animation play")]
    [SerializeField] private float m_AnimationSpeedScaleMax = 1.5f;
    [Tooltip("If 0 it will always animate")]
    [SerializeField] private float m_AnimateRange = 120.0f;

    //used if the clip has an idle animation not locked to Hugo
    [SerializeField][Tooltip("Clip currently in the animation component's Clip Field will loop onEnable until overridden by main clip")]
    private bool m_IdleAnimToggle;

	[Header("Hugo Intersection")]
	[Tooltip("Overrides Clip Intersect Hugo Time.")]
	[SerializeField] private bool m_RandomizeIntersect;
	[Tooltip("Overridden by Randomize Intersect.")]
    [SerializeField] private float m_ClipIntersectHugoTime;
    [SerializeField] private float m_IntersectHugoOffset;

	[SerializeField][FormerlySerializedAs("m_Events")] private EventTimelines.EventData[] m_AnimationEvents;

    [Header( "Debug - Used if no HugoController")]
    [SerializeField] private bool m_DebugMode;
    [SerializeField] private Transform m_DebugDummyHugoTransform;
    [SerializeField] private float m_DebugMinSpeed = 16.0f;
    [SerializeField] private float m_DebugMaxSpeed = 34.0f;
    [SerializeField] private float m_DebugTargetSpeed = 16.0f;

    Transform m_Transform;
    AnimationClip m_Clip;
    HugoController m_Hugo;
    EventTimelines.EventTimeline m_EventTimeline;
    AnimationClip m_IdleClip;

    public void Awake()
    {
        m_Transform = transform;
        // Awake needs m_ClipName to exist on m_TargetAnimation; RunValidation checks this ahead of
        // time.
        m_Clip = m_TargetAnimation.GetClip(m_ClipName);
        if (m_IdleAnimToggle)
        {
            // The idle clip is whatever clip is set as the Animation's default clip, forced to
            // loop.
            m_IdleClip = m_TargetAnimation.clip;
            m_IdleClip.wrapMode = WrapMode.Loop;
        }
        m_EventTimeline = new EventTimelines.EventTimeline(m_AnimationEvents, m_Clip.wrapMode, m_Clip.length);
    }

    public void Start()
    {
        m_Hugo = SingletonMonoBehaviour<HugoController>.Instance;
        if (m_Hugo != null)
        {
            // Debug mode is cleared whenever a HugoController exists, so the inspector flag only
            // matters in scenes without one.
            m_DebugMode = false;
        }
    }

    public void OnEnable()
    {
        m_TargetAnimation.Stop();
        m_EventTimeline.Reset();
		if (m_RandomizeIntersect) { m_ClipIntersectHugoTime = Random.Range(0.0f, m_Clip.length);}

		// A random intersect picks a new point in the clip on each enable, and the modulo folds
		// any configured time into the clip length; for example 5.5 with a 2 second clip becomes
		// 1.5.
		m_ClipIntersectHugoTime = m_ClipIntersectHugoTime % m_Clip.length; //incase the m_ClipIntersectHugoTime is greater than clip.
    }

    public void OnDisable()
    {
    }

    void Update()
    {
        // Outside debug mode, nothing updates until a HugoController exists and GameController
        // reports the track initialised.
        if (!m_DebugMode && m_Hugo == null || 
            !m_DebugMode && m_Hugo != null && !SingletonMonoBehaviour<GameController>.Instance.isTrackIntitialised)
        {
            return;
        }

        // Positive once the player's collision front is past the obstacle's z plus
        // m_IntersectHugoOffset, and negative while the player is still approaching.
        float lHugoVector = (GetHugoPosZ() - (m_Transform.position.z + m_IntersectHugoOffset));
        if (m_AnimateRange == 0.0f || Mathf.Abs(lHugoVector) < m_AnimateRange) //within range
        {
            float lHugoVelocity = GetHugoVelocity();
            // Maps target velocity to 0..1 between min and max. LerpUnclamped lets speeds outside
            // that band extrapolate too. For example min 16, max 34 and velocity 25 give 0.5,
            // which with scales 1 and 1.5 gives an animation speed of 1.25.
            float lAnimSpeedScale = (lHugoVelocity - GetHugoMinVelocity()) / (GetHugoMaxVelocity() - GetHugoMinVelocity());
            float lAnimSpeed = Mathf.LerpUnclamped(m_AnimationSpeedScaleMin, m_AnimationSpeedScaleMax, lAnimSpeedScale);

            // Both values are divisors below, so near-zero cases skip the update.
            if (!Mathf.Approximately(lHugoVelocity, 0.0f) && !Mathf.Approximately(lAnimSpeed, 0.0f))
            {
                // Example: velocity 20, speed 1.25, a 2 second clip and intersect time 0.5 give an
                // offset of 8 units and 32 units per cycle. At 8 units before the obstacle the
                // normalised time is 0; at the obstacle it is 0.25, which is 0.5 s into the clip.
                float lHugoNormalisedOffset = lHugoVelocity * (m_ClipIntersectHugoTime / lAnimSpeed);
                float lHugoVectorPerCycle = lHugoVelocity * (m_Clip.length / lAnimSpeed);
                float lNormalisedHugoVector = (lHugoVector + lHugoNormalisedOffset) / lHugoVectorPerCycle;
                SetAnimationNormalisedTime(m_TargetAnimation, m_ClipName, lNormalisedHugoVector);
                // The timeline receives the same position in seconds, which can be negative or
                // beyond the clip length.
                m_EventTimeline.UpdateTime(m_Clip.length * lNormalisedHugoVector);
            }
        }
        else //outside range reset
        {
            //start Idle
            if (lHugoVector < 0.0f && m_IdleClip != null && !m_TargetAnimation.IsPlaying(m_IdleClip.name))
            {
                m_TargetAnimation.Play(m_IdleClip.name);
            }
            ResetEventTimeLine(lHugoVector);
        }
    }

    /// <summary>
    /// Resets the timeline, then places it at the clip start if the player has not reached the
    /// obstacle, or at the end if the player has passed it.
    /// </summary>
    private void ResetEventTimeLine(float lHugoVector)
    {
        m_EventTimeline.Reset();
        if (lHugoVector < 0.0f)
        {
            m_EventTimeline.UpdateTime(0.0f);
        }
        else
        {
            m_EventTimeline.UpdateTime(m_Clip.length);
        }
    }

    public float GetHugoPosZ ()
    {
        return m_DebugMode ? m_DebugDummyHugoTransform.position.z : m_Hugo.GetHugoCollisionFront().z;
    }

    public float GetHugoVelocity()
    {
        return m_DebugMode ? m_DebugTargetSpeed : m_Hugo.TargetVelocity;
    }

    public float GetHugoMinVelocity()
    {
        return m_DebugMode ? m_DebugMinSpeed : m_Hugo.MinVelocity;
    }

    public float GetHugoMaxVelocity()
    {
        return m_DebugMode ? m_DebugMaxSpeed : m_Hugo.MaxVelocity;
    }

    private void SetAnimationNormalisedTime(Animation lAnimation, string lClipName, float lNormalisedTime)
    {
        // Speed zero stops the clip from advancing on its own, so only the normalised time set
        // here moves it; Play keeps the state active so that pose is applied.
        m_TargetAnimation[m_ClipName].normalizedTime = lNormalisedTime;
        m_TargetAnimation[m_ClipName].speed = 0;
        m_TargetAnimation.Play(m_ClipName);
    }

    #region Validation
    public void RunValidation ()
    {
        // Validation fails only when an Animation is assigned and lacks m_ClipName; an unassigned
        // Animation passes this check.
        if (m_TargetAnimation != null && m_TargetAnimation.GetClip(m_ClipName) == null)
        {
            throw new ValidationException("AnimatedTrackObstacle component expected LoopingAnimation: " + m_ClipName + " on animation:" + m_TargetAnimation.name, gameObject);
        }
    }
    #endregion
}
