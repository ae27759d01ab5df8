/*
 * The challenges; each run counts its own stats towards them from zero.
 */
using System.Collections.Generic;

public class ChallengeManager : SingletonMonoBehaviour<ChallengeManager>
{
	private Dictionary<string, int> m_SingleRunStats = new Dictionary<string, int>();

	public void ResetSingleRunStats()
	{
		m_SingleRunStats.Clear();
	}
}
