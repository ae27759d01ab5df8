/*
 * Store tile that shows one of two layouts for an item and passes purchase success on to a
 * callback supplied by the caller. Init must run before the buy button is used, because that sets
 * StoreItem.
 */
using FuzzNetClient.Store.Core;
using UnityEngine;

public class HugoCraftingStoreTile : MonoBehaviour
{
	public StoreItem StoreItem { get; private set; }

	[SerializeField]
	private CraftingTileRegular m_RegularLayout;

	[SerializeField]
	private CraftingTileStarterPack m_StarterPackLayout;

	private PurchaseCallback m_PurchaseCallback;

	public void Init(StoreItem lItem, PurchaseCallback lPurchaseCallback)
	{
		this.StoreItem = lItem;
		this.m_PurchaseCallback = lPurchaseCallback;
		// Only an exact, case-sensitive name match picks the starter-pack layout; every other item
		// uses the regular layout.
		if(lItem.Name.Equals("CraftingStarterPack"))
		{
			this.m_RegularLayout.gameObject.SetActive(false);
			this.m_StarterPackLayout.gameObject.SetActive(true);
			this.m_StarterPackLayout.Init(lItem);
		}
		else
		{
			this.m_StarterPackLayout.gameObject.SetActive(false);
			this.m_RegularLayout.gameObject.SetActive(true);
			this.m_RegularLayout.Init(lItem);
		}
	}

	public void BuyButtonPressed()
	{
		StoreManager.Instance.Purchase(this.StoreItem, new StoreManager.PurchaseSuccessHandler(this._OnPurchaseSuccess), null);
	}

	private void _OnPurchaseSuccess(StoreItem lStoreItem)
	{
		if(this.m_PurchaseCallback != null)
		{
			// The callback receives the tile's own item, not the one passed to the handler; with
			// no callback set, success is ignored here.
			this.m_PurchaseCallback(this.StoreItem);
		}
	}

	public delegate void PurchaseCallback(StoreItem item);
}
