/*
 * Runs the coin shop pop-up. While it is shown the store location is Results_Store, and after
 * hiding it is Unknown. On the next frame it opens the coins tab, or shows an error when no store
 * data has loaded.
 */
using FuzzNetClient;
using FuzzNetClient.Store.Core;
using FuzzyFullInspector;
using Stores;

public class MiniShopPopup : ShopBaseSingleton<MiniShopPopup>
{
	protected override string m_ScreenName => "MiniShop";

	public override void ShowMenu()
	{
		base.ShowMenu();
		StoreManager.Instance.ActiveStoreLocation = StoreManager.StoreLocation.Results_Store;
	}

	public override void ShowMenu_InvokeNextFrame()
	{
		base.ShowMenu_InvokeNextFrame();
		// A null store front list means no store data, so the error message is shown instead of a
		// tab.
		if (StoreManager.Instance.StoreFrontList == null)
		{
			UISingletonScreen<Message>.Instance.DisplaySimpleMessage(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Error_Title.ToString()), SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Error_NoStoreData.ToString()));
		}
		else
		{
			SelectTab(ShopBase.ETabs.CurrencyCoins, true);
		}
	}

	public override void HideMenu()
	{
		base.HideMenu();
		StoreManager.Instance.ActiveStoreLocation = StoreManager.StoreLocation.Unknown;
	}
}
