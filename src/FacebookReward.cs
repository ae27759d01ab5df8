/*
 * Rewards for signing in with Facebook, as the server config lists them, and the reward grid of
 * a store item: PopulateGrid replaces the grid's tiles with one per reward, copied from a template
 * and laid out.
 */
using System;
using FuzzNetClient.MiderelTrollRace2.StoreItems;
using FuzzNetClient.Store.Core;
using UnityEngine;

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

	/// <summary>
	/// Removes the tiles an earlier call left under pGrid (pRewardTile stays), then copies
	/// pRewardTile under pGrid once per reward of pItem and repositions the grid. A gem or
	/// coin reward shows its amount and the "Gems" or "Coins" sprite, its name extended by
	/// pNameExtension.
	/// </summary>
	public void PopulateGrid(GameObject pGrid, StoreItem pItem, GameObject pRewardTile, string pNameExtension)
	{
		for (int i = pGrid.transform.childCount - 1; i >= 0; i--)
		{
			GameObject lOldTile = pGrid.transform.GetChild(i).gameObject;
			if (lOldTile != pRewardTile)
			{
				lOldTile.transform.parent = null;
				Destroy(lOldTile);
			}
		}
		foreach (StorePackage lReward in pItem.Rewards)
		{
			GameObject lTile = Instantiate(pRewardTile);
			Generic.ObjectAttach(lTile.transform, pGrid.transform);
			lTile.SetActive(true);
			if (lReward is GemPackage || lReward is CoinPackage)
			{
				GemPackage lGems = lReward as GemPackage;
				lTile.GetComponentInChildren<UILabel>(true).text = lGems != null ? lGems.decryptedGems.ToString() : (lReward as CoinPackage).decryptedCoins.ToString();
				lTile.GetComponentInChildren<UISprite>(true).spriteName = (lGems != null ? "Gems" : "Coins") + pNameExtension;
			}
		}
		pGrid.GetComponent<UIGrid>().Reposition();
	}
}
