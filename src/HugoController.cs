/*
 * The player's kart. Hugo (m_HugoTransform) and his shadow on the floor (m_FloorTransform) ride
 * with it. While ControlState is Vehicle it moves forward along z at CurrentVelocity, which follows
 * TargetVelocity as it rises by m_Acceleration per second up to m_MaxVelocity. A lane change,
 * which the host calls for the player's swipe, slides it one lane sideways over m_LaneChangeTime
 * and raises CharacterActionCallback with LaneChangeComplete when it ends.
 */
using System;
using UnityEngine;

public class HugoController : SingletonMonoBehaviour<HugoController>
{
	public enum Control
	{
		Cutscene,
		Vehicle,
	}

	public enum eAction
	{
		LaneChangeComplete,
	}

	public Transform m_HugoTransform;
	public Transform m_FloorTransform;

	[SerializeField] private float m_MinVelocity = 16.0f;
	[SerializeField] private float m_MaxVelocity = 34.0f;
	[Tooltip("Units per second by which TargetVelocity rises each second of a run.")]
	[SerializeField] private float m_Acceleration = 0.3f;
	[Tooltip("Distance of the front of Hugo's collision ahead of him along z.")]
	[SerializeField] private float m_CollisionFrontOffset = 1.0f;
	[SerializeField] private float m_LaneWidth = 1.5f;
	[SerializeField] private int m_LaneCount = 3;
	[SerializeField] private float m_LaneChangeTime = 0.2f;

	private int m_Lane;
	private float m_LaneFromX;
	private float m_LaneChangeTimer = -1.0f;

	public event Action<eAction> CharacterActionCallback;

	public Control ControlState { get; set; }
	public float TargetVelocity { get; set; }
	public float CurrentVelocity { get; set; }
	public float MinVelocity { get { return m_MinVelocity; } }
	public float MaxVelocity { get { return m_MaxVelocity; } }
	public Vector3 FloorPosition { get { return m_FloorTransform.position; } }

	public override void Awake()
	{
		base.Awake();
		TargetVelocity = m_MinVelocity;
		CurrentVelocity = m_MinVelocity;
	}

	public Vector3 GetHugoCollisionFront()
	{
		return m_HugoTransform.position + Vector3.forward * m_CollisionFrontOffset;
	}

	/// <summary>
	/// The player's swipe: -1 left, 1 right. The edge lanes go no further.
	/// </summary>
	public void ChangeLane(int pDirection)
	{
		int lLane = Mathf.Clamp(m_Lane + pDirection, -(m_LaneCount / 2), m_LaneCount / 2);
		if (lLane == m_Lane)
		{
			return;
		}
		m_Lane = lLane;
		m_LaneFromX = transform.position.x;
		m_LaneChangeTimer = 0.0f;
	}

	private void Update()
	{
		Vector3 lPosition = transform.position;
		if (ControlState == Control.Vehicle)
		{
			TargetVelocity = Mathf.Min(TargetVelocity + m_Acceleration * Time.deltaTime, m_MaxVelocity);
			CurrentVelocity = TargetVelocity;
			lPosition.z += CurrentVelocity * Time.deltaTime;
		}
		if (m_LaneChangeTimer >= 0.0f)
		{
			m_LaneChangeTimer += Time.deltaTime;
			lPosition.x = Mathf.Lerp(m_LaneFromX, m_Lane * m_LaneWidth, m_LaneChangeTimer / m_LaneChangeTime);
		}
		transform.position = lPosition;
		if (m_LaneChangeTimer >= m_LaneChangeTime)
		{
			m_LaneChangeTimer = -1.0f;
			if (CharacterActionCallback != null)
			{
				CharacterActionCallback(eAction.LaneChangeComplete);
			}
		}
	}

	/// <summary>
	/// Back to the start for a new run: the middle lane at the start of the track, at the lowest
	/// speed.
	/// </summary>
	public void NewGame()
	{
		m_Lane = 0;
		m_LaneChangeTimer = -1.0f;
		transform.position = new Vector3(0.0f, transform.position.y, 0.0f);
		TargetVelocity = m_MinVelocity;
		CurrentVelocity = m_MinVelocity;
	}
}
