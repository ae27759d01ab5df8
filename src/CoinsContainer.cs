/*
 * Shows the balance stored under the coins setting and, when more coins are requested, opens the
 * shop on its coin tab as a popup.
 */
using UnityEngine;

public class CoinsContainer : CurrencyContainerBase
{
	protected override string m_CurrencyName { get { return "Currency_Coins"; } }

	public override void AddCoinsCallback()
	{
		ShopBaseSingleton<ShopMain>.Instance.ShowMenuWithOptions(new ShopMain.OpenOptions() { openTab = ShopBase.ETabs.CurrencyCoins, isPopup = true });
	}
}
