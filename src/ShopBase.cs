/*
 * Base of the shop screens, which are organised in tabs.
 */
public abstract class ShopBase : UIScreen
{
	public enum ETabs
	{
		Sales,
		CurrencyCoins
	}

	public ETabs CurrentTab { get; private set; }

	public void SelectTab(ETabs pTab, bool pForce)
	{
		CurrentTab = pTab;
	}
}
