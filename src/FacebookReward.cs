/*
 * Rewards for signing in with Facebook, as the server config lists them.
 */
using System;

public class FacebookReward : SingletonMonoBehaviour<FacebookReward>
{
	/// <summary> Names match the config's "rewardType" strings, ignoring case. </summary>
	public enum ERewardType
	{
		Coins,
		Gems
	}

	[Serializable]
	public class FacebookSigninRewards
	{
		public int quantity;
		public FacebookReward.ERewardType rewardType;
	}
}
