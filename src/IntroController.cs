/*
 * Rotates a pair of intro gates along a shared curve while animation is enabled, plays a throttled
 * sound as they move, and scrolls door material textures to show progress. Awake records each
 * door's starting rotation. Animate either switches on the per-frame rotation or restores those
 * starting rotations. Update adds capped time and drives every door from the same curve, each with
 * its own time offset. SetDoorMaterialProgress does not depend on the rotation state.
 */
using UnityEngine;

public class IntroController : MonoBehaviour
{
	[SerializeField]
	private AnimationCurve m_RotationAnimation;

    [SerializeField]
    private Door[] m_Doors = new Door[2];

    [SerializeField]
    private Material[] m_DoorMaterials;

    [SerializeField]
    private AnimationCurve m_DoorMaterialProgressCurve;

    [SerializeField]
    private AudioPoolRandomClip m_SfxClips;

    /// <summary>
    /// Caps the time added per frame, so a long stall does not make the gates jump far along their
    /// curve.
    /// </summary>
    [SerializeField]
    private float MaxDeltaTime = 0.3f;

    float m_Time = 0.0f;
    float m_SfxLastPlayTime;

    bool m_Animate = false;

    public void Awake()
    {
        m_Doors[0].Initialise();
        m_Doors[1].Initialise();
    }

    public void Animate(bool lEnabled)
    {
        m_Animate = lEnabled;

        if (m_Animate)
        {   
            for (int i = 0; i < m_Doors.Length; ++i)
            {
                m_Doors[i].LastAnim = 0;
            }
            // Setting the last play time far in the past lets the first gate movement play a sound
            // immediately; after that, sounds are at least half a second apart.
            m_SfxLastPlayTime = -1000.0f;
        }
        else
        {
            for (int i = 0; i < m_Doors.Length; ++i)
            {
                m_Doors[i].Reset();
            }
        }
    }

    public void SetDoorMaterialProgress(float lProgress)
    {
        float lEval = m_DoorMaterialProgressCurve.Evaluate(lProgress);
        // Forces exactly zero at progress zero, whatever the curve returns there.
        if (lProgress == 0.0f)
        {
            lEval = 0.0f;
        }
        for ( int i = 0; i < m_DoorMaterials.Length; i++ )
        {
            // Each material covers an equal slice of the curve value. With 4 materials and lEval
            // 0.6, material 2 gets (0.6 - 0.5) / 0.25 = 0.4 and an offset of 0.6, while material 3
            // gets a negative progress clamped to 0, so its offset is 1.
            float gap = 1.0f / m_DoorMaterials.Length;
            float progress = (lEval - (i * gap))/gap;
            m_DoorMaterials[i].mainTextureOffset = new Vector2(1.0f-Mathf.Clamp01(progress),0);
        }
    }

    void Update()
    {
        if(m_Animate == true)
        {
            m_Time += Mathf.Min(MaxDeltaTime, Time.deltaTime);

            for (int i = 0; i < m_Doors.Length; ++i)
            {
                Door d = m_Doors[i];

                float lEval = m_RotationAnimation.Evaluate(m_Time + d.TimeOffset);

                // Play audio if gate has just moved
                if (lEval > d.LastAnim && Time.realtimeSinceStartup - m_SfxLastPlayTime > 0.5f)
                {
                    m_SfxClips.PlayClip(null);
                    m_SfxLastPlayTime = Time.realtimeSinceStartup;
                }

                d.LastAnim = lEval;

                // A curve value of 0 gives MinRotation and 1 gives MaxRotation; Direction scales
                // the result, for example -1 to turn the other way, and it is added to the
                // starting yaw.
                float lRotation = d.InitialRotation.y + Mathf.Lerp(d.MinRotation, d.MaxRotation, lEval) * d.Direction;

                d.Transform.localRotation = Quaternion.Euler(d.InitialRotation.x, lRotation, d.InitialRotation.z);

            }
        }
    }

    /// <summary>
    /// InitialRotation is not serialized and is only set by Initialise, so Reset and the rotation
    /// maths rely on Awake having run.
    /// </summary>
    [System.Serializable]
    private class Door
    {
        public Transform Transform;
        public float MinRotation;
        public float MaxRotation;
        public float Direction;
        public float TimeOffset;

        [System.NonSerialized] public Vector3 InitialRotation;
        [System.NonSerialized] public float LastAnim;

        public void Initialise()
        {
            InitialRotation = Transform.localRotation.eulerAngles;
        }

        public void Reset()
        {
            Transform.localRotation = Quaternion.Euler(InitialRotation);
        }
    }
}
