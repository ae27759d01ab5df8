/*
 * Keeps a 2D rigidbody drifting at a constant random speed in a wandering direction. Start picks a
 * random heading and speed. Each physics step turns the velocity by a sine-varying twist and
 * rescales it to that speed. Collisions bounce the heading off the contact normal.
 */
using UnityEngine;

public class Physics2dFloater : MonoBehaviour
{
    [SerializeField]
    public float m_ForwardSpeedMin = 0.2f;
    [SerializeField]
    public float m_ForwardSpeedMax = 0.15f;
    public float m_TwistSpeed = 40.0f;

    private float m_ForwardSpeed;
    private Vector2 m_Velocity;
    private Vector2 m_LastPos;

    private Rigidbody2D m_RigidBody;
    private float m_TwistTimeOffset;

    void Start()
    {
        m_RigidBody = GetComponent<Rigidbody2D>();

        ResetVelocity();
    }

    [ContextMenu("Reset Velocity")]
    void ResetVelocity()
    {
        m_ForwardSpeed = Random.Range(m_ForwardSpeedMin, m_ForwardSpeedMax);

        m_RigidBody.velocity = (Random.insideUnitCircle.normalized * m_ForwardSpeed);

        m_TwistTimeOffset = Random.Range(-Mathf.PI, Mathf.PI);
    }

    void FixedUpdate()
    {
        Vector3 lThisPos = transform.position;
        var lThisPos2d = new Vector2(lThisPos.x, lThisPos.y);
        // Displacement over the last physics step. The collision handler reflects this measured
        // motion, not the rigidbody's velocity.
        m_Velocity = lThisPos2d - m_LastPos;
        m_LastPos = lThisPos2d;
        
        // AngleAxis reads the amount in degrees. With twist 40, a step of 0.02 and a sine of 1,
        // the heading turns 0.8 degrees this step.
        var lTwistAmount = m_TwistSpeed * Time.fixedDeltaTime * Mathf.Sin(Time.realtimeSinceStartup + m_TwistTimeOffset);

        m_RigidBody.velocity = RotateVector2(
            lTwistAmount, m_RigidBody.velocity).normalized * m_ForwardSpeed;
    }

    Vector2 RotateVector2(float lRadians, Vector2 lDir)
    {
        return Quaternion.AngleAxis(lRadians, Vector3.forward) * lDir;
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        Vector3 lNormal = col.contacts[0].normal;
        Vector3 lIncident = m_Velocity.normalized;
        var lNewVell = Vector3.Reflect(lIncident, lNormal).normalized;

        m_RigidBody.velocity = new Vector2(lNewVell.x, lNewVell.y) * m_ForwardSpeed;
    }
}
