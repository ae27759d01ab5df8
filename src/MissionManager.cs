/*
 * Holds the player's current missions and counts progress towards them; at the start of a run a
 * toast shows how far each has come.
 */
using System.Collections.Generic;
using UnityEngine;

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

	[SerializeField]
	private UILabel m_ProgressToast;

	/// <summary>
	/// Shows the toast with each current mission's text and progress, one a line.
	/// </summary>
	public void ToastCurrentProgress()
	{
		string lText = string.Empty;
		for (int i = 0; i < m_CurrentMissions.Count; i++)
		{
			lText += string.Format("{0} {1}/{2}\n", m_CurrentMissions[i].GetMissionText(), (int)m_CurrentMissions[i].CurrentCounter, m_CurrentMissions[i].GetScaledTarget());
		}
		m_ProgressToast.text = lText.TrimEnd('\n');
		m_ProgressToast.gameObject.SetActive(true);
	}
}
