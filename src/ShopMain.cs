/*
 * The main shop. ShowMenuWithOptions opens it on the requested tab, as a popup over the current
 * screen or as a screen of its own.
 */
public class ShopMain : ShopBaseSingleton<ShopMain>
{
	public class OpenOptions
	{
		public ShopBase.ETabs openTab;
		public bool isPopup;
	}

	protected override string m_ScreenName
	{
		get { return "ShopMain"; }
	}

	public void ShowMenuWithOptions(OpenOptions pOptions)
	{
		// A full screen replaces the one beneath it; a popup leaves it shown.
		if (!pOptions.isPopup && TopScreen != null && TopScreen != this)
		{
			TopScreen.HideMenu();
		}
		ShowMenu();
		SelectTab(pOptions.openTab, true);
	}
}
