/*
 * Starter pack promo that buys the configured item through StoreManager and logs a fixed
 * StarterPack purchase metric after the base popup closes.
 */
using UnityEngine;
using FuzzNetClient.Store.Core;
public class StarterPackPromoPopup : PromoPopup, MessageScreens.IMessage
{
	/// <summary>
	/// Exposes the player-pref reset in the component's Inspector context menu.
	/// </summary>
	[ContextMenu( "StarterPackPromoPopup : Reset" ) ]
	protected override void DebugResetPlayerPrefs()
	{
		base.DebugResetPlayerPrefs();
	}

	public override void PurchaseProduct()
	{
		StoreManager.Instance.Purchase( m_PromoItem, OnPurchaseComplete );
    }

    protected override void OnPurchaseComplete( StoreItem item )
    {
        base.OnPurchaseComplete( item );
		MetricsManager.LogEventWithParameters( "Purchase" , new System.Collections.Generic.Dictionary< string, string >(){ { "Pack", "StarterPack" } } );
	}
}
