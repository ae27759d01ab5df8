/*
 * Rewards for the main menu's free videos. The user setting LastGemVideoCount counts the videos
 * watched; HTR2GlobalConfig's MaxFreeVideos caps them. A video gives m_VideoGems gems, or a
 * mystery box of m_VideoBoxType when m_VideoGems is 0.
 */
using UnityEngine;

namespace MysteryBox
{
	public class MysteryBoxManager : SingletonMonoBehaviour<MysteryBoxManager>
	{
		[SerializeField]
		private int m_VideoGems;

		[SerializeField]
		private EMysteryBoxType m_VideoBoxType;

		public bool CanDisplayMysteryBoxReward()
		{
			int lCount;
			SingletonMonoBehaviour<User>.Instance.GetSetting("LastGemVideoCount", out lCount);
			return lCount < SingletonMonoBehaviour<HTR2GlobalConfig>.Instance.MaxFreeVideos();
		}

		/// <summary>
		/// True when a video gives gems, false when it gives a mystery box.
		/// </summary>
		public bool FreeRewardType()
		{
			return m_VideoGems > 0;
		}

		public void RewardDailyVideoAd()
		{
			User lUser = SingletonMonoBehaviour<User>.Instance;
			if (FreeRewardType())
			{
				lUser.IncrementSettingCloud("Currency_Gems", m_VideoGems);
			}
			else
			{
				lUser.IncrementSettingCloud("MysteryBoxCount_" + m_VideoBoxType, 1);
			}
			lUser.IncrementSettingCloud("LastGemVideoCount", 1);
		}
	}
}
