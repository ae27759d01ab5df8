/*
 * One mission: a goal text with {0} for its target, the player's progress toward the target, the
 * points it is worth and its sprite.
 */
using UnityEngine;

public class Mission
{
	public enum EMissionType
	{
		Normal,
		Rare
	}

	public enum EObjectiveType
	{
		k_dirt
	}

	public EMissionType m_MissionType;
	public EObjectiveType m_ObjectiveType;
	public string m_Text;
	public int m_Target;
	public float m_TargetScale = 1f;
	public int m_Points;
	public string m_SpriteName;
	public float CurrentCounter;

	public int GetScaledTarget()
	{
		return Mathf.CeilToInt(m_Target * m_TargetScale);
	}

	public string GetMissionText()
	{
		return string.Format(m_Text, GetScaledTarget());
	}

	public int GetPoints()
	{
		return m_Points;
	}

	public string GetSpriteName()
	{
		return m_SpriteName;
	}
}
