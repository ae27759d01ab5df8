/*
 * Shows an item's price from its first cost: the store's price label for a real-money cost, else
 * the gem or coin amount with that currency's icon.
 */
using FuzzNetClient.MiderelTrollRace2.StoreItems;
using FuzzNetClient.Store.Core;
using UnityEngine;

public class PriceRewardLabel : MonoBehaviour
{
	[SerializeField]
	private UILabel m_Label;

	[SerializeField]
	private UISprite m_Icon;

	public void SetFromItem( StoreItem pItem )
	{
		string lText = string.Empty;
		string lIcon = string.Empty;
		StorePackage lCost = pItem.Costs[ 0 ];
		if ( lCost is InAppPurchaseCost )
		{
			StoreManager.GetLabelCostOfItem( lCost as InAppPurchaseCost, out lText );
		}
		else if ( lCost is GemPackage )
		{
			lText = ( lCost as GemPackage ).decryptedGems.ToString();
			lIcon = "Gem";
		}
		else if ( lCost is CoinPackage )
		{
			lText = ( lCost as CoinPackage ).decryptedCoins.ToString();
			lIcon = "Coin";
		}
		m_Label.text = lText;
		m_Icon.gameObject.SetActive( lIcon.Length > 0 );
		if ( lIcon.Length > 0 )
		{
			UI.Instance.SetSprite( m_Icon, lIcon );
		}
	}
}
