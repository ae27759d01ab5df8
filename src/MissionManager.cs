/*
 * Holds the player's current missions and counts progress towards them.
 */
using System.Collections.Generic;

public class MissionManager : SingletonMonoBehaviour<MissionManager>
{
	public List<Mission> m_CurrentMissions = new List<Mission>();

	public void IncrementMissionScore(Mission.EObjectiveType pObjective, int pAmount)
	{
		for (int i = 0; i < m_CurrentMissions.Count; i++)
		{
			if (m_CurrentMissions[i].m_ObjectiveType == pObjective)
			{
				m_CurrentMissions[i].CurrentCounter += pAmount;
			}
		}
	}
}
