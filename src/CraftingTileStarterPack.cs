/*
 * Fills the starter-pack tile with a localised name, a price taken from the item, and one crafting
 * tile for each specific craftable the item grants, each with its count. The grid is emptied
 * first, so calling Init again rebuilds the tiles rather than adding duplicates, and it is
 * repositioned once all tiles are in.
 */
using System;
using FuzzNetClient.Arnold.StoreItems;
using FuzzNetClient.Store.Core;
using BrivaRo.Crafting;
using HugoCraftable;
using UnityEngine;

public class CraftingTileStarterPack : MonoBehaviour
{
	[SerializeField]
	private UIGrid m_Grid;

	[SerializeField]
	private HugoCraftableTile m_TileTemplate;

	[SerializeField]
	private UILabel m_NameLabel;

	[SerializeField]
	private PriceRewardLabel m_PriceLabel;

	public void Init(StoreItem lItem)
	{
		this.m_NameLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(lItem.GetStoreNameId());
		this.m_PriceLabel.SetFromItem(lItem);
		Generic.DestroyChildren(this.m_Grid.transform);
		for(int i = 0; i < lItem.Rewards.Length; i++)
		{
			if(lItem.Rewards[i] is CraftableSpecificRewardPackage)
			{
				CraftableSpecificRewardPackage craftableSpecificRewardPackage = lItem.Rewards[i] as CraftableSpecificRewardPackage;
				for(int j = 0; j < craftableSpecificRewardPackage.Parts.Length; j++)
				{
					HugoCraftableTile hugoCraftableTile = UnityEngine.Object.Instantiate<HugoCraftableTile>(this.m_TileTemplate);
					// Each part names its craftable, and the crafting manager turns that name into
					// the definition the tile displays.
					BrivaRo.Crafting.Craftable lCraftable = HugoCraftingManager.Instance.FindCraftable(craftableSpecificRewardPackage.Parts[j].CraftableName);
					hugoCraftableTile.Init(lCraftable, craftableSpecificRewardPackage.Parts[j].Count, false);
					// The copy takes the grid's layer so it renders together with the rest of the
					// grid.
					Generic.ForceLayer(hugoCraftableTile.gameObject, this.m_Grid.gameObject.layer);
					Generic.ObjectAttach(hugoCraftableTile.transform, this.m_Grid.transform);
					hugoCraftableTile.gameObject.SetActive(true);
				}
			}
		}
		this.m_Grid.Reposition();
	}
}
