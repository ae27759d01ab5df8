using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrivaRo.Crafting;
using FuzzNetClient.Store.Core;
using MessageScreens;
using UnityEngine;
using Xunit;
using Loc = FuzzNetClient.Store.Core.StoreManager.StoreLocation;

public class StoreTests : SceneTest
{
	static readonly string Data = @"[{'Name':'BoostIAP','Items':[
{'Name':'SP','ItemId':'SP','Costs':[{'Type':'InAppPurchaseCost','PriceLabel':'$4.99'}],'Rewards':[{'Type':'GemPackage','decryptedGems':50},{'Type':'CoinPackage','decryptedCoins':900}]},
{'Name':'Gems','ItemId':'Gems','Costs':[{'Type':'GemPackage','decryptedGems':30}],'Rewards':[{'Type':'CoinPackage','decryptedCoins':200}]},
{'Name':'Coins','ItemId':'Coins','Costs':[{'Type':'CoinPackage','decryptedCoins':500}],'Rewards':[]},
{'Name':'NoPrice','ItemId':'NoPrice','Costs':[{'Type':'InAppPurchaseCost'}],'Rewards':[]},
{'Name':'CraftingStarterPack','ItemId':'CSP','Costs':[{'Type':'GemPackage','decryptedGems':100}],'Rewards':[{'Type':'CraftableSpecificRewardPackage','Parts':[{'CraftableName':'Wheel','Count':2},{'CraftableName':'Engine','Count':1}]}]},
{'Name':'Crate','ItemId':'Crate','Costs':[{'Type':'InAppPurchaseCost','PriceLabel':'$1.99'}],'Rewards':[{'Type':'CraftableRewardPackage','Parts':[{'Rarity':'Rare','RewardCount':3},{'Rarity':'Shiny','RewardCount':1},{'Rarity':'Common','RewardCount':2}]}]}]}]".Replace('\'', '"');

	static string s_File = Path.GetTempFileName();
	UI m_UI;
	User m_User;
	StoreManager m_Store;
	Message m_Message;
	MessageManager m_Messages;

	static StoreTests()
	{
		File.WriteAllText(s_File, Data);
	}

	public StoreTests()
	{
		m_UI = Add<UI>("UI");
		m_User = Add<User>("User");
		Add<LocalisationManager>("Loc");
		Add<FacebookReward>("Fb");
		m_Store = Make<StoreManager>("Store", "m_StoreDataFile", s_File);
		m_Message = Screen<Message>("Message", "m_TitleLabel", Add<UILabel>("T"), "m_BodyLabel", Add<UILabel>("B"), "m_OkButton", new GameObject(), "m_YesButton", new GameObject(), "m_NoButton", new GameObject());
		m_Messages = Add<MessageManager>("Messages");
		m_Messages.MessagePriorities = new[] { "StarterPackPromo", "CraftingComplete" }.Select(n => new MessageManager.MessageTypeData { typeName = n }).ToList();
	}

	// A screen with its hidden panel pPanel under the UI root.
	T Screen<T>(string pPanel, params object[] pFields) where T : UIScreen
	{
		Add<UIPanel>(pPanel, m_UI).gameObject.SetActive(false);
		return Make<T>(pPanel + "Screen", pFields);
	}

	static string Text(object pTarget, string pField) => Get<UILabel>(pTarget, pField).text;

	static string[] Texts(Component pParent) => pParent.GetComponentsInChildren<UILabel>(true).Select(l => l.text).ToArray();

	List<MessageManager.MessageData> Queue => Get<List<MessageManager.MessageData>>(m_Messages, "_messageQueue");

	string[] Queued => Queue.Select(m => m.messageTypeName).ToArray();

	StoreItem Item(string pId) => m_Store.GetStoreItem(pId, m_Store.GetStoreFront("BoostIAP"));

	StarterPackPromoPopup Promo(string pItemId = "SP", bool pEnabled = true, float pHours = 4)
	{
		UILabel lTile = Add<UILabel>("Tile");
		Add<UISprite>("Icon", lTile);
		return Screen<StarterPackPromoPopup>("Promo", "m_PanelName", "Promo", "m_PromoItemID", pItemId, "m_PromoEnabled", pEnabled, "m_PromoHours", pHours,
			"m_PriceLabel", Add<UILabel>("P"), "m_ABLabel", Add<UILabel>("AB"), "m_TimerLabel", Add<UILabel>("T"), "m_TitleLabel", Add<UILabel>("Title"),
			"m_Grid", Add<UIGrid>("Grid"), "m_BuyButton", new GameObject("Buy"), "m_RewardTile", lTile.gameObject);
	}

	[Theory]
	[InlineData("SP", true, false, true)]
	[InlineData("SP", true, true, false)]
	[InlineData("SP", false, false, false)]
	[InlineData("Nope", true, false, false)]
	public void PromoReadyWhenEnabledFoundNotOwned_NewDayDeletesTick_CreateMessageQueues(string pItemId, bool pEnabled, bool pOwned, bool pReady)
	{
		StarterPackPromoPopup lPromo = Promo(pItemId, pEnabled);
		if (pOwned)
			m_User.AddPurchase("SP");
		m_User.SetSetting("StarterPromoRevealTick", DateTime.Now.Ticks);
		m_User.SetSetting("StarterPromoLastMenuDay", DateTime.Now.DayOfYear - 1);
		Assert.Equal(pReady, lPromo.ReadyToDisplayMessage());
		Assert.Equal(!pEnabled, m_User.GetSetting("StarterPromoRevealTick", out long lTick));
		lPromo.CreateMessage();
		Assert.Equal(pEnabled ? new[] { "StarterPackPromo" } : new string[0], Queued);
	}

	[Fact]
	public void PromoShowStampsOnceFillsAndCountsDown_HideRestoresLocationOnce()
	{
		StarterPackPromoPopup lPromo = Promo();
		m_Store.ActiveStoreLocation = Loc.Results_Store;
		lPromo.ShowMenu();
		m_User.GetSetting("StarterPromoRevealTick", out long lTick);
		Assert.Equal("$4.99", Text(lPromo, "m_PriceLabel"));
		Assert.Equal(new[] { "50", "900" }, Texts(Get<UIGrid>(lPromo, "m_Grid")));
		Assert.Equal("Save 80%", Text(lPromo, "m_ABLabel"));
		Assert.Equal("Starter Pack", Text(lPromo, "m_TitleLabel"));
		Assert.Equal(Loc.Popup, m_Store.ActiveStoreLocation);
		RunFrames(1, 0.1f);
		Assert.Equal("3h 59m", Text(lPromo, "m_TimerLabel"));
		lPromo.HideMenu();
		Assert.Equal(Loc.Results_Store, m_Store.ActiveStoreLocation);
		m_Store.ActiveStoreLocation = Loc.Popup;
		lPromo.HideMenu();
		Assert.Equal(Loc.Popup, m_Store.ActiveStoreLocation);
		lPromo.ShowMenu();
		m_User.GetSetting("StarterPromoRevealTick", out long lAgain);
		Assert.Equal(lTick, lAgain);
		Assert.Equal(new[] { "50", "900" }, Texts(Get<UIGrid>(lPromo, "m_Grid")));
	}

	[Theory]
	[InlineData("Gems", "30", true)]
	[InlineData("Coins", "500", false)]
	[InlineData("NoPrice", "", true)]
	public void PromoPriceInGemsOrCoins_PaidPurchaseHidesAndLogs_UnpaidOrInvalidPriceDoesNot(string pItemId, string pPrice, bool pPays)
	{
		StarterPackPromoPopup lPromo = Promo(pItemId);
		m_Store.PurchasesPay = pPays;
		m_User.SetSetting("Currency_Gems", 100);
		lPromo.ShowMenu();
		Assert.Equal(pPrice, Text(lPromo, "m_PriceLabel"));
		lPromo.OnPurchasePressed();
		bool lBought = pPays && pPrice != "";
		Assert.Equal(!lBought, lPromo.IsScreenActive);
		Assert.Equal(lBought, m_User.CheckPurchase(pItemId));
		m_User.GetSetting("Currency_Gems", out int lGems);
		m_User.GetSetting("Currency_Coins", out int lCoins);
		Assert.Equal(lBought ? new[] { 70, 200 } : new[] { 100, 0 }, new[] { lGems, lCoins });
		Assert.Equal(lBought, m_Logs.Contains("[Metrics] Purchase {Pack:StarterPack}"));
		Assert.Equal(pPrice == "", Text(m_Message, "m_BodyLabel") == "Could not connect. Please check your connection and try again.");
	}

	[Fact]
	public void PromoNotificationFollowsTheTimerAndOwnership()
	{
		Assert.True(Promo(pHours: 0).ShouldShowNotification());
		StarterPackPromoPopup lPromo = Promo();
		GameObject lRoot = new GameObject("Badge");
		Assert.True(lPromo.UpdateNotification(lRoot, null) && !lRoot.activeSelf);
		Assert.False(lPromo.UpdateNotification(lRoot, null));
		lPromo.ShowMenu();
		Assert.True(lPromo.UpdateNotification(lRoot, null) && lRoot.activeSelf);
		Assert.True(lPromo.ReadyToDisplayMessage());
		m_User.SetSetting("StarterPromoRevealTick", DateTime.Now.AddHours(-5).Ticks);
		Assert.False(lPromo.ReadyToDisplayMessage());
		m_User.AddPurchase("SP");
		Assert.False(lPromo.ShouldShowNotification());
	}

	[Fact]
	public void PushSaleClosesOnlyOnYesAndClosingMarksTheSaleSeen()
	{
		PushSaleMgr lSales = Add<PushSaleMgr>("Sales");
		lSales.activeSale = Item("Gems");
		PushSalePopup lPopup = Screen<PushSalePopup>("PushSale");
		lPopup.ShowMenu();
		lPopup.TryHideMenu();
		Assert.Equal("Special Offer", Text(m_Message, "m_TitleLabel"));
		m_Message.NoButton();
		Assert.True(lPopup.IsScreenActive && lSales.activeSale != null);
		lPopup.TryHideMenu();
		m_Message.YesButton();
		Assert.False(lPopup.IsScreenActive || lSales.activeSale != null);
		Assert.True(m_User.GetSetting("PushSaleSeen_Gems", out long lSeen));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void MiniShopOpensCoinsOrTheNoDataError_HidingClearsTheLocation(bool pHasData)
	{
		Set(m_Store, "m_StoreDataFile", pHasData ? s_File : null);
		MiniShopPopup lShop = Screen<MiniShopPopup>("MiniShop");
		lShop.ShowMenu();
		Assert.Equal(Loc.Results_Store, m_Store.ActiveStoreLocation);
		RunFrames(1, 0.1f);
		Assert.Equal(pHasData ? ShopBase.ETabs.CurrencyCoins : ShopBase.ETabs.Sales, lShop.CurrentTab);
		Assert.Equal(!pHasData, m_Message.IsScreenActive);
		lShop.HideMenu();
		Assert.Equal(Loc.Unknown, m_Store.ActiveStoreLocation);
	}

	HugoCraftingManager Crafting(params DateTime[] pPending)
	{
		return Make<HugoCraftingManager>("Crafting", "m_Craftables", new List<Craftable> { new Craftable { Name = "Wheel" }, new Craftable { Name = "Engine" } },
			"m_PendingCrafts", pPending.Select(t => new HugoCraftingManager.PendingCraft { EndTime = t }).ToList());
	}

	static PriceRewardLabel SoftPrice() => Make<PriceRewardLabel>("Soft", "m_Label", Add<UILabel>("Amount"), "m_Icon", Add<UISprite>("Currency"));

	HugoCraftingStoreTile StoreTile()
	{
		Crafting();
		UILabel lName = Add<UILabel>("Name"), lCount = Add<UILabel>("Count");
		HugoCraftableTile lTile = Make<HugoCraftableTile>("Craftable", "m_NameLabel", lName, "m_CountLabel", lCount);
		lName.transform.parent = lTile.transform;
		lCount.transform.parent = lTile.transform;
		CraftingTileRegular lRegular = Make<CraftingTileRegular>("Regular", "m_Table", Add<UITable>("Table"), "m_LabelTemplate", Add<UILabel>("Row").gameObject, "m_NameLabel", Add<UILabel>("Name"),
			"m_Sprite", Add<UISprite>("Sprite"), "m_Widget", Add<UIWidget>("W"), "m_IapLabel", Add<UILabel>("Iap"), "m_IapGroup", new GameObject("IapGroup"), "m_SoftPrice", SoftPrice());
		CraftingTileStarterPack lStarter = Make<CraftingTileStarterPack>("Starter", "m_Grid", Add<UIGrid>("Grid"), "m_TileTemplate", lTile, "m_NameLabel", Add<UILabel>("Name"), "m_PriceLabel", SoftPrice());
		return Make<HugoCraftingStoreTile>("StoreTile", "m_RegularLayout", lRegular, "m_StarterPackLayout", lStarter);
	}

	[Fact]
	public void StoreTileLayoutByName_RegularTileShowsNameSpritePriceAndOneRowPerKnownRarity()
	{
		HugoCraftingStoreTile lTile = StoreTile();
		CraftingTileRegular lRegular = Get<CraftingTileRegular>(lTile, "m_RegularLayout");
		CraftingTileStarterPack lStarter = Get<CraftingTileStarterPack>(lTile, "m_StarterPackLayout");
		lTile.Init(Item("Crate"), null);
		Assert.False(lStarter.gameObject.activeSelf);
		Assert.Equal("Store_Crate", Text(lRegular, "m_NameLabel"));
		Assert.Equal("Crate", Get<UISprite>(lRegular, "m_Sprite").spriteName);
		Assert.Equal("$1.99", Text(lRegular, "m_IapLabel"));
		Assert.False(Get<PriceRewardLabel>(lRegular, "m_SoftPrice").gameObject.activeSelf);
		Assert.Equal(new[] { "3 x Rare ingredients", "2 x Common ingredients" }, Texts(Get<UITable>(lRegular, "m_Table")));
		Assert.Contains(m_Logs, l => l.Contains("Shiny"));
		lTile.Init(Item("Gems"), null);
		Assert.False(Get<GameObject>(lRegular, "m_IapGroup").activeSelf);
		Assert.Equal("30", Text(Get<PriceRewardLabel>(lRegular, "m_SoftPrice"), "m_Label"));
		lTile.Init(Item("CSP"), null);
		Assert.False(lRegular.gameObject.activeSelf);
	}

	[Fact]
	public void StarterPackTileShowsOneCraftableTilePerPartWithItsCount_RebuiltOnEachInit()
	{
		HugoCraftingStoreTile lTile = StoreTile();
		CraftingTileStarterPack lStarter = Get<CraftingTileStarterPack>(lTile, "m_StarterPackLayout");
		lTile.Init(Item("CSP"), null);
		lTile.Init(Item("CSP"), null);
		RunFrames(1, 0.1f);
		Assert.Equal(new[] { "Wheel", "x2", "Engine", "x1" }, Texts(Get<UIGrid>(lStarter, "m_Grid")));
		Assert.Equal("100", Text(Get<PriceRewardLabel>(lStarter, "m_PriceLabel"), "m_Label"));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void StoreTileBuyCallsBackOnlyOnAPaidPurchase(bool pPays)
	{
		HugoCraftingStoreTile lTile = StoreTile();
		StoreItem lBought = null;
		lTile.Init(Item("Crate"), i => lBought = i);
		m_Store.PurchasesPay = pPays;
		lTile.BuyButtonPressed();
		Assert.Equal(pPays ? Item("Crate") : null, lBought);
	}

	static bool Shown(CraftingMenuTimer pTimer) => Get<GameObject>(pTimer, "m_ToggleRoot").activeSelf;

	CraftingMenuTimer Timer() => Make<CraftingMenuTimer>("Timer", "m_ToggleRoot", new GameObject("Toggle"), "m_TimerLabel", Add<UILabel>("Time"));

	[Fact]
	public void CraftTimerCountsDownWhileEnabledThenShowsCollectAndRaisesTheMessage()
	{
		HugoCraftingManager lCrafting = Crafting(DateTime.UtcNow.AddMinutes(90));
		CraftingCompletePopup.NeedToSee = true;
		CraftingMenuTimer lTimer = Timer();
		Assert.True(Shown(lTimer));
		Assert.Equal("1h 29m", Text(lTimer, "m_TimerLabel"));
		lTimer.enabled = false;
		Assert.False(Shown(lTimer));
		lTimer.enabled = true;
		lCrafting.NextPending.EndTime = DateTime.UtcNow;
		RunFrames(1, 0.1f);
		Assert.Equal("Collect", Text(lTimer, "m_TimerLabel"));
		Assert.Equal(new[] { "CraftingComplete" }, Queued);
		Assert.False(Shown(lTimer));
	}

	[Fact]
	public void ADueCraftRaisesTheMessageAtOnce_NeedToSeeForcedOnlyOnTheFirstEnable_NothingPendingHides()
	{
		HugoCraftingManager lCrafting = Crafting(DateTime.UtcNow.AddMinutes(-1));
		CraftingCompletePopup.NeedToSee = false;
		CraftingMenuTimer lTimer = Timer();
		Assert.Equal(new[] { "CraftingComplete" }, Queued);
		Assert.False(Shown(lTimer));
		Queue.Clear();
		CraftingCompletePopup.NeedToSee = false;
		lTimer.enabled = false;
		lTimer.enabled = true;
		Assert.Empty(Queued);
		Get<List<HugoCraftingManager.PendingCraft>>(lCrafting, "m_PendingCrafts").Clear();
		CraftingCompletePopup.NeedToSee = true;
		lTimer.enabled = false;
		Get<GameObject>(lTimer, "m_ToggleRoot").SetActive(true);
		lTimer.enabled = true;
		Assert.False(Shown(lTimer));
		Assert.Empty(Queued);
	}
}
