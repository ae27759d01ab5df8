// Stand-in for the platform achievements service: records each achievement completed, nothing is sent.
using System.Collections.Generic;

public class FFAchievementManager : SingletonMonoBehaviour<FFAchievementManager>
{
	public enum Slugs
	{
		A_BlindAmbition,
	}

	public readonly List<string> m_Completed = new List<string>();

	// A triple is one challenge in three ranks; the rank key format takes the rank 1 to 3.
	public void CompleteChallengeTriple(Slugs pSlug, string pRankKeyFormat)
	{
		for (int i = 1; i <= 3; i++)
		{
			m_Completed.Add(pSlug + ":" + string.Format(pRankKeyFormat, i));
		}
	}
}
