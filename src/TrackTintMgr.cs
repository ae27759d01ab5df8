/*
 * A singleton that blends the track tint from its previous value to a target over a stretch of
 * track measured by the player's z, and broadcasts each new tint through OnTintChanged. SetColor
 * starts a transition. Update samples progress every frame and notifies only when the colour
 * changes. A debug edit mode, switched off in Awake, pushes the inspector colour every frame
 * instead.
 */
using UnityEngine;

public class TrackTintMgr : SingletonMonoBehaviour<TrackTintMgr>
{
    public delegate void TintChanged(Color lColor);
    public event TintChanged OnTintChanged;

    [SerializeField, Header("-Debug-")] private bool m_EditMode = false;
    [SerializeField] private Color m_EditTint;

    private Color m_CurrentTint;
    private Color m_TargetTint;
    private Color m_StartTint;

    private float m_StartTrackDistance = 0.0f;
    private float m_TransitionLength = 0.0f;

    enum eState
    {
        Inactive,
        Animating,
    }

    public Color CurrentTint
    {
        get { return m_CurrentTint; }
    }

    public override void Awake()
    {
        base.Awake();

        m_EditMode = false;
    }

    public void SetColor(Color lNewColor, float lTrackDistance = 0)
    {
        m_StartTint = m_CurrentTint;
        m_TargetTint = lNewColor;
        m_StartTrackDistance = SingletonMonoBehaviour<HugoController>.Instance.GetHugoCollisionFront().z;
        m_TransitionLength = lTrackDistance;
        // Forced because at the start of a transition the blend equals the current tint, and
        // without forcing no change would be sent.
        UpdateColour(true);
    }

    void Update()
    {
        UpdateColour();
    }

    void UpdateColour(bool lForce = false)
    {
        if (!m_EditMode)
        {
            float lHugoZ = SingletonMonoBehaviour<HugoController>.Instance.GetHugoCollisionFront().z;
            float lColTrans;
            if (m_TransitionLength > 0)
            {
                // Example: start z 100 and length 10 with the player at z 104 give 0.4 of the way;
                // past z 110 the target holds. A length of 0 jumps straight to the target.
                lColTrans = Mathf.Clamp01((lHugoZ - m_StartTrackDistance)/m_TransitionLength);
            }
            else
            {
                lColTrans = 1;
            }

            var lColour = Color.Lerp(m_StartTint, m_TargetTint, lColTrans);

            if (lColour != m_CurrentTint || lForce)
            {
                m_CurrentTint = lColour;
                if (OnTintChanged != null)
                { 
                    OnTintChanged(m_CurrentTint);
                }
            }
        }
        else
        {
            m_CurrentTint = m_EditTint;
            if (OnTintChanged != null)
            {
                OnTintChanged(m_EditTint);
            }
        }
    }
}
