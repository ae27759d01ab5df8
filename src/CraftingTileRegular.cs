/*
 * Fills one crafting-store tile for a store item: its localised name, its sprite, a price shown
 * either as an in-app-purchase label or as a soft-currency label, and one text row for each random
 * ingredient part the item grants. Rows are copied from a template into the table, and the table
 * is laid out once after all of them are added.
 */
using System;
using FuzzNetClient.Arnold.StoreItems;
using FuzzNetClient.Store.Core;
using HugoCraftable;
using UnityEngine;

public class CraftingTileRegular : MonoBehaviour
{
	public StoreItem StoreItem { get; private set; }

	[SerializeField]
	private UITable m_Table;

	[SerializeField]
	private GameObject m_LabelTemplate;

	[SerializeField]
	private UILabel m_NameLabel;

	[SerializeField]
	private UISprite m_Sprite;

	[SerializeField]
	private UIWidget m_Widget;

	[SerializeField]
	private int m_BaseHeight;

	[SerializeField]
	private UILabel m_IapLabel;

	[SerializeField]
	private GameObject m_IapGroup;

	[SerializeField]
	private PriceRewardLabel m_SoftPrice;

	public void Init(StoreItem lItem)
	{
		this.StoreItem = lItem;
		this.m_NameLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(lItem.GetStoreNameId());
		SingletonMonoBehaviour<UI>.Instance.SetSprite(this.m_Sprite, lItem.GetSpriteName());
		// Only the first cost decides which price display is shown, so Costs must hold at least
		// one entry; any other cost type uses the soft-price label.
		if(lItem.Costs[0] is InAppPurchaseCost)
		{
			this.m_IapGroup.SetActive(true);
			this.m_SoftPrice.gameObject.SetActive(false);
			string lPriceString;
			StoreManager.GetLabelCostOfItem(lItem.Costs[0] as InAppPurchaseCost, out lPriceString);
			this.m_IapLabel.text = lPriceString;
		}
		else
		{
			this.m_IapGroup.SetActive(false);
			this.m_SoftPrice.gameObject.SetActive(true);
			this.m_SoftPrice.SetFromItem(lItem);
		}
		int lExtraHeight = 0;
		// Only CraftableRewardPackage rewards produce rows; other reward types add nothing to the
		// tile.
		for(int i = 0; i < lItem.Rewards.Length; i++)
		{
			if(lItem.Rewards[i] is CraftableRewardPackage)
			{
				this.m_Table.columns = 1;
				CraftableRewardPackage craftableRewardPackage = lItem.Rewards[i] as CraftableRewardPackage;
				for(int j = 0; j < craftableRewardPackage.Parts.Length; j++)
				{
					try
					{
						// Enum.Parse is case-sensitive here, so a rarity string that names no
						// Rarity member throws; the catch logs it and drops only that part, and
						// the other parts still get rows.
						Rarity lRarity = (Rarity)Enum.Parse(typeof(Rarity), craftableRewardPackage.Parts[j].Rarity);
						this._AddRandomDisplay(lRarity, craftableRewardPackage.Parts[j].RewardCount);
					}
					catch(Exception exception)
					{
						Debug.LogException(exception);
					}
				}
			}
		}
		if(lExtraHeight > 0)
		{
			this.m_Widget.height = this.m_BaseHeight + lExtraHeight;
		}
		this.m_Table.Reposition();
	}

	private void _AddRandomDisplay(Rarity lRarity, int lCount)
	{
		GameObject lLabelObject = UnityEngine.Object.Instantiate<GameObject>(this.m_LabelTemplate);
		Generic.ObjectAttach(lLabelObject.transform, this.m_Table.transform);
		UILabel lLabel = lLabelObject.GetComponentInChildren<UILabel>();
		lLabel.text = HugoCraftingManager.Instance.GetIngredientsRarityString(lCount, lRarity.ToString(), false);
		// The copy is activated explicitly, so the template itself can stay inactive in the scene.
		lLabelObject.SetActive(true);
	}
}
