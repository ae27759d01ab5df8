/*
 * Keeps birds in a looping idle until the player comes within m_TriggerDistance, then plays the
 * fly-away clip once, with optional particles and sound. The fly clip's speed is set from the
 * player's target velocity. The birds stay in the flown state until the component is re-enabled.
 */
using UnityEngine;
using static ValidationUtility;

public class TrackBirds : MonoBehaviour, ValidationUtility.IValidatable {

    [SerializeField] private Animation m_TargetAnimation;
    [SerializeField] private string m_LoopingAnimation;
    [SerializeField] private string m_FlyAnimation;
    [SerializeField] private ParticleSystem m_Particles;
    [SerializeField] private AudioPoolRandomClip m_Audio;
    [SerializeField] private AudioSource m_AudioSource;
    [SerializeField] private float m_TriggerDistance;

    [Tooltip("Animation speed at hugo's minimum speed")]
    [SerializeField] private float m_FlyAnimationSpeedMin = 1.0f;
    [Tooltip("Animation speed at hugo's maximum speed")]
    [SerializeField] private float m_FlyAnimationSpeedMax = 1.5f;


    bool m_Waiting;

    Transform m_Transform;
    HugoController m_Hugo;

    public void Awake()
    {
        m_Transform = transform;
    }

    void OnEnable()
    {
        // Re-enabling re-arms the trigger and fetches the HugoController again.
        m_Waiting = true;
        m_Hugo = SingletonMonoBehaviour<HugoController>.Instance;
    }

    void Update()
    {
        if (m_Waiting)
        {
            //Start idle
            if (!m_TargetAnimation.isPlaying)
            {
                m_TargetAnimation.Play(m_LoopingAnimation);
            }

            //Check for fly animation
            float lDistanceSqr = Vector3.SqrMagnitude(m_Hugo.GetHugoCollisionFront() - transform.position);
            // Compares squared distances, which avoids a square root; a trigger distance of 10
            // fires inside 100 squared units.
            if (lDistanceSqr < m_TriggerDistance*m_TriggerDistance)
            {
                m_Waiting = false;
                m_TargetAnimation.Play(m_FlyAnimation);
                if (m_Particles != null)
                {
                    m_Particles.Play();
                }
                if (m_Audio != null)
                {
                    m_Audio.PlayClip(m_AudioSource);
                }

                // Example: min 16, max 34 and target velocity 25 give 0.5, so the fly speed is
                // 1.25 with the defaults. Mathf.Lerp clamps, so velocities outside the range use
                // the minimum or maximum speed.
                float lAnimScale = (m_Hugo.TargetVelocity - m_Hugo.MinVelocity) / (m_Hugo.MaxVelocity - m_Hugo.MinVelocity);
                m_TargetAnimation[m_FlyAnimation].speed = Mathf.Lerp(m_FlyAnimationSpeedMin, m_FlyAnimationSpeedMax, lAnimScale);
            }
        }
    }

    public void RunValidation ()
    {
        if (m_TargetAnimation != null)
        {
            if (m_TargetAnimation.GetClip(m_LoopingAnimation) == null)
            {
                throw new ValidationException("TrackBirds component expected LoopingAnimation: " + m_LoopingAnimation + " on animation:" + m_TargetAnimation.name, gameObject);
            }

            if (m_TargetAnimation.GetClip(m_FlyAnimation) == null)
            {
                throw new ValidationException("TrackBirds component expected FlyAnimation: " + m_FlyAnimation + " on animation:" + m_TargetAnimation.name, gameObject);
            }
        }
    }
}
