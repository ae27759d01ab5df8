using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BrivaRo.Crafting;
using FuzzNetClient.Store.Core;
using MessageScreens;
using UnityEngine;
using Xunit;

public class StoreTests : SceneTest
{
	const string Data = @"[{""Name"":""BoostIAP"",""Items"":[
{""Name"":""StarterPack"",""ItemId"":""SP"",""Costs"":[{""Type"":""InAppPurchaseCost"",""PriceLabel"":""$4.99""}],""Rewards"":[{""Type"":""GemPackage"",""decryptedGems"":50},{""Type"":""CoinPackage"",""decryptedCoins"":900}]},
{""Name"":""Gems"",""ItemId"":""G"",""Costs"":[{""Type"":""GemPackage"",""decryptedGems"":30}],""Rewards"":[]},
{""Name"":""Coins"",""ItemId"":""C"",""Costs"":[{""Type"":""CoinPackage"",""decryptedCoins"":500}],""Rewards"":[]},
{""Name"":""NoPrice"",""ItemId"":""N"",""Costs"":[{""Type"":""InAppPurchaseCost""}],""Rewards"":[]},
{""Name"":""CraftingStarterPack"",""ItemId"":""CSP"",""Costs"":[{""Type"":""GemPackage"",""decryptedGems"":100}],""Rewards"":[{""Type"":""CraftableSpecificRewardPackage"",""Parts"":[{""CraftableName"":""Wheel"",""Count"":2},{""CraftableName"":""Engine"",""Count"":1}]}]},
{""Name"":""Crate"",""ItemId"":""CR"",""Costs"":[{""Type"":""InAppPurchaseCost"",""PriceLabel"":""$1.99""}],""Rewards"":[{""Type"":""CraftableRewardPackage"",""Parts"":[{""Rarity"":""Rare"",""RewardCount"":3},{""Rarity"":""Shiny"",""RewardCount"":1},{""Rarity"":""Common"",""RewardCount"":2}]}]}]}]";

	static List<string> m_Logs = new List<string>();
	static string s_DataFile = Path.GetTempFileName();
	UI m_UI;
	User m_User;
	StoreManager m_Store;
	Message m_Message;
	MessageManager m_Messages;

	static StoreTests()
	{
		File.WriteAllText(s_DataFile, Data);
		Application.logMessageReceived += (pText, pStack, pType) => m_Logs.Add(pText);
	}

	public StoreTests()
	{
		m_Logs.Clear();
		m_UI = Add<UI>("UI");
		m_User = Add<User>("User");
		Add<LocalisationManager>("Loc");
		Add<FacebookReward>("Fb");
		m_Store = Build<StoreManager>("Store", "m_StoreDataFile", s_DataFile);
		m_Message = Screen<Message>("Message", "m_TitleLabel", Add<UILabel>("T"), "m_BodyLabel", Add<UILabel>("B"), "m_OkButton", new GameObject("Ok"), "m_YesButton", new GameObject("Y"), "m_NoButton", new GameObject("N"));
		m_Messages = Add<MessageManager>("Messages");
		m_Messages.MessagePriorities = new List<MessageManager.MessageTypeData> { new MessageManager.MessageTypeData { typeName = "StarterPackPromo" }, new MessageManager.MessageTypeData { typeName = "CraftingComplete" } };
	}

	static T Add<T>(string pName, Component pParent = null) where T : Component
	{
		GameObject lObject = new GameObject(pName);
		lObject.transform.parent = pParent ? pParent.transform : null;
		return lObject.AddComponent<T>();
	}

	// Adds T on an inactive object, sets its fields, then activates it.
	static T Build<T>(string pName, params object[] pFields) where T : Component
	{
		GameObject lObject = new GameObject(pName);
		lObject.SetActive(false);
		T lComponent = lObject.AddComponent<T>();
		for (int i = 0; i < pFields.Length; i += 2)
			Set(lComponent, (string)pFields[i], pFields[i + 1]);
		lObject.SetActive(true);
		return lComponent;
	}

	// A screen with its hidden panel pPanel under the UI root.
	T Screen<T>(string pPanel, params object[] pFields) where T : UIScreen
	{
		Add<UIPanel>(pPanel, m_UI).gameObject.SetActive(false);
		return Build<T>(pPanel + "Screen", pFields);
	}

	List<string> Queued => ((System.Collections.IEnumerable)typeof(MessageManager).GetField("_messageQueue", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_Messages)).Cast<MessageManager.MessageData>().Select(m => m.messageTypeName).ToList();

	StoreItem Item(string pName) => m_Store.GetStoreFront("BoostIAP").Items.First(i => i.Name == pName);

	static string[] Texts(Component pParent) => pParent.GetComponentsInChildren<UILabel>(true).Select(l => l.text).ToArray();

	StarterPackPromoPopup Promo(string pItemId = "SP", bool pEnabled = true, float pHours = 4)
	{
		GameObject lTile = new GameObject("Tile");
		lTile.AddComponent<UILabel>();
		Add<UISprite>("Icon", lTile.transform);
		GameObject lBuy = new GameObject("Buy");
		lBuy.SetActive(false);
		return Screen<StarterPackPromoPopup>("Promo", "m_PanelName", "Promo", "m_PromoItemID", pItemId, "m_PromoEnabled", pEnabled, "m_PromoHours", pHours,
			"m_PriceLabel", Add<UILabel>("Price"), "m_ABLabel", Add<UILabel>("AB"), "m_TimerLabel", Add<UILabel>("Timer"), "m_TitleLabel", Add<UILabel>("Title"),
			"m_Grid", Add<UIGrid>("Grid"), "m_BuyButton", lBuy, "m_RewardTile", lTile);
	}

	static T Get<T>(object pTarget, string pField)
	{
		for (Type lType = pTarget.GetType(); ; lType = lType.BaseType)
		{
			FieldInfo lField = lType.GetField(pField, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (lField != null)
				return (T)lField.GetValue(pTarget);
		}
	}

	static UILabel Label(Component pTarget, string pField) => Get<UILabel>(pTarget, pField);

	[Theory]
	[InlineData("SP", true, false, true)]
	[InlineData("SP", true, true, false)]
	[InlineData("SP", false, false, false)]
	[InlineData("Nope", true, false, false)]
	public void PromoIsReadyWhenEnabledFoundAndNotOwnedAndANewDayDeletesTheRevealTick(string pItemId, bool pEnabled, bool pOwned, bool pReady)
	{
		StarterPackPromoPopup lPromo = Promo(pItemId, pEnabled);
		if (pOwned)
			m_User.AddPurchase("SP");
		m_User.SetSetting("StarterPromoRevealTick", DateTime.Now.Ticks);
		m_User.SetSetting("StarterPromoLastMenuDay", DateTime.Now.DayOfYear - 1);
		Assert.Equal(pReady, lPromo.ReadyToDisplayMessage());
		long lTick;
		Assert.Equal(!pEnabled, m_User.GetSetting("StarterPromoRevealTick", out lTick));
		lPromo.CreateMessage();
		Assert.Equal(pEnabled ? new[] { "StarterPackPromo" } : new string[0], Queued);
	}

	[Fact]
	public void ShowMenuStampsTheRevealOnceFillsThePopupRunsTheCountdownAndHideRestoresTheLocationOnce()
	{
		StarterPackPromoPopup lPromo = Promo();
		m_Store.ActiveStoreLocation = StoreManager.StoreLocation.Results_Store;
		lPromo.ShowMenu();
		long lTick, lAgain;
		m_User.GetSetting("StarterPromoRevealTick", out lTick);
		Assert.Equal("$4.99", Label(lPromo, "m_PriceLabel").text);
		Assert.Equal(new[] { "50", "900" }, Texts(Get<UIGrid>(lPromo, "m_Grid")));
		Assert.Equal("Save 80%", Label(lPromo, "m_ABLabel").text);
		Assert.Equal("StarterPackPromo", Label(lPromo, "m_TitleLabel").text);
		Assert.Equal(StoreManager.StoreLocation.Popup, m_Store.ActiveStoreLocation);
		RunFrames(1, 0.1f);
		Assert.Equal("3h 59m", Label(lPromo, "m_TimerLabel").text);
		lPromo.HideMenu();
		Assert.Equal(StoreManager.StoreLocation.Results_Store, m_Store.ActiveStoreLocation);
		m_Store.ActiveStoreLocation = StoreManager.StoreLocation.Popup;
		lPromo.HideMenu();
		Assert.Equal(StoreManager.StoreLocation.Popup, m_Store.ActiveStoreLocation);
		Label(lPromo, "m_TimerLabel").text = "stopped";
		RunFrames(2, 0.1f);
		Assert.Equal("stopped", Label(lPromo, "m_TimerLabel").text);
		lPromo.ShowMenu();
		m_User.GetSetting("StarterPromoRevealTick", out lAgain);
		Assert.Equal(lTick, lAgain);
	}

	[Theory]
	[InlineData("Gems", "30", true)]
	[InlineData("Coins", "500", true)]
	[InlineData("NoPrice", "", false)]
	public void PriceShowsGemsOrCoinsAndAnInvalidPriceShowsTheConnectivityErrorInsteadOfBuying(string pItemId, string pPrice, bool pValid)
	{
		StarterPackPromoPopup lPromo = Promo(Item(pItemId).ItemId);
		m_Store.PurchasesPay = true;
		lPromo.ShowMenu();
		Assert.Equal(pPrice, Label(lPromo, "m_PriceLabel").text);
		lPromo.OnPurchasePressed();
		Assert.Equal(pValid, m_User.CheckPurchase(Item(pItemId).ItemId));
		Assert.Equal(!pValid, Label(m_Message, "m_BodyLabel").text.Equals("Could not connect. Please check your connection and try again."));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void APaidPurchaseHidesThePopupAndLogsItAndAnUnpaidOneChangesNothing(bool pPays)
	{
		StarterPackPromoPopup lPromo = Promo();
		m_Store.PurchasesPay = pPays;
		lPromo.ShowMenu();
		lPromo.OnPurchasePressed();
		Assert.Equal(!pPays, lPromo.IsScreenActive);
		Assert.Equal(pPays, m_User.CheckPurchase("SP"));
		Assert.Equal(pPays, m_Logs.Contains("[Metrics] Purchase {Pack:StarterPack}"));
	}

	[Fact]
	public void NotificationFollowsTheTimerAndOwnership()
	{
		Assert.True(Promo(pHours: 0).ShouldShowNotification());
		StarterPackPromoPopup lPromo = Promo();
		GameObject lRoot = new GameObject("Badge");
		Assert.False(lPromo.ShouldShowNotification());
		Assert.True(lPromo.UpdateNotification(lRoot, null));
		Assert.False(lRoot.activeSelf);
		Assert.False(lPromo.UpdateNotification(lRoot, null));
		lPromo.ShowMenu();
		Assert.True(lPromo.UpdateNotification(lRoot, null));
		Assert.True(lRoot.activeSelf);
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
		Assert.Equal("Special Offer", Label(m_Message, "m_TitleLabel").text);
		m_Message.NoButton();
		Assert.True(lPopup.IsScreenActive);
		Assert.NotNull(lSales.activeSale);
		lPopup.TryHideMenu();
		m_Message.YesButton();
		Assert.False(lPopup.IsScreenActive);
		Assert.Null(lSales.activeSale);
		Assert.True(m_User.GetSetting("PushSaleSeen_G", out long lSeen));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void MiniShopOpensTheCoinsTabOrTheNoStoreDataErrorAndHidingClearsTheLocation(bool pHasData)
	{
		Set(m_Store, "m_StoreDataFile", pHasData ? s_DataFile : null);
		MiniShopPopup lShop = Screen<MiniShopPopup>("MiniShop");
		lShop.ShowMenu();
		Assert.Equal(StoreManager.StoreLocation.Results_Store, m_Store.ActiveStoreLocation);
		RunFrames(1, 0.1f);
		Assert.Equal(pHasData ? ShopBase.ETabs.CurrencyCoins : ShopBase.ETabs.Sales, lShop.CurrentTab);
		Assert.Equal(!pHasData, m_Message.IsScreenActive);
		lShop.HideMenu();
		Assert.Equal(StoreManager.StoreLocation.Unknown, m_Store.ActiveStoreLocation);
	}

	HugoCraftingManager Crafting(params DateTime[] pPending)
	{
		return Build<HugoCraftingManager>("Crafting", "m_Craftables", new List<Craftable> { new Craftable { Name = "Wheel" }, new Craftable { Name = "Engine" } },
			"m_PendingCrafts", pPending.Select(t => new HugoCraftingManager.PendingCraft { EndTime = t }).ToList());
	}

	HugoCraftingStoreTile StoreTile()
	{
		Crafting();
		GameObject lRow = new GameObject("Row");
		Add<UILabel>("Text", lRow.transform);
		UILabel lName = Add<UILabel>("Name"), lCount = Add<UILabel>("Count");
		HugoCraftableTile lTile = Build<HugoCraftableTile>("Craftable", "m_NameLabel", lName, "m_CountLabel", lCount);
		lName.transform.parent = lTile.transform;
		lCount.transform.parent = lTile.transform;
		CraftingTileRegular lRegular = Build<CraftingTileRegular>("Regular", "m_Table", Add<UITable>("Table"), "m_LabelTemplate", lRow, "m_NameLabel", Add<UILabel>("Name"),
			"m_Sprite", Add<UISprite>("Sprite"), "m_Widget", Add<UIWidget>("W"), "m_IapLabel", Add<UILabel>("Iap"), "m_IapGroup", new GameObject("IapGroup"), "m_SoftPrice", SoftPrice());
		CraftingTileStarterPack lStarter = Build<CraftingTileStarterPack>("Starter", "m_Grid", Add<UIGrid>("Grid"), "m_TileTemplate", lTile, "m_NameLabel", Add<UILabel>("Name"), "m_PriceLabel", SoftPrice());
		return Build<HugoCraftingStoreTile>("StoreTile", "m_RegularLayout", lRegular, "m_StarterPackLayout", lStarter);
	}

	static PriceRewardLabel SoftPrice() => Build<PriceRewardLabel>("Soft", "m_Label", Add<UILabel>("Amount"), "m_Icon", Add<UISprite>("Currency"));

	[Fact]
	public void StoreTileShowsTheStarterPackLayoutOnlyForCraftingStarterPackAndTheRegularTileItsPriceAndRows()
	{
		HugoCraftingStoreTile lTile = StoreTile();
		CraftingTileRegular lRegular = Get<CraftingTileRegular>(lTile, "m_RegularLayout");
		CraftingTileStarterPack lStarter = Get<CraftingTileStarterPack>(lTile, "m_StarterPackLayout");
		lTile.Init(Item("Crate"), null);
		Assert.True(lRegular.gameObject.activeSelf);
		Assert.False(lStarter.gameObject.activeSelf);
		Assert.Equal("Store_Crate", Label(lRegular, "m_NameLabel").text);
		Assert.Equal("Crate", Get<UISprite>(lRegular, "m_Sprite").spriteName);
		Assert.Equal("$1.99", Label(lRegular, "m_IapLabel").text);
		Assert.False(Get<PriceRewardLabel>(lRegular, "m_SoftPrice").gameObject.activeSelf);
		Assert.Equal(new[] { "3 x Rare ingredients", "2 x Common ingredients" }, Texts(Get<UITable>(lRegular, "m_Table")));
		Assert.Contains(m_Logs, l => l.Contains("Shiny"));
		lTile.Init(Item("Gems"), null);
		Assert.False(Get<GameObject>(lRegular, "m_IapGroup").activeSelf);
		Assert.Equal("30", Label(Get<PriceRewardLabel>(lRegular, "m_SoftPrice"), "m_Label").text);
		lTile.Init(Item("CraftingStarterPack"), null);
		Assert.False(lRegular.gameObject.activeSelf);
		Assert.True(lStarter.gameObject.activeSelf);
	}

	[Fact]
	public void StarterPackTileShowsOneCraftableTilePerPartWithItsCountRebuiltOnEachInit()
	{
		HugoCraftingStoreTile lTile = StoreTile();
		CraftingTileStarterPack lStarter = Get<CraftingTileStarterPack>(lTile, "m_StarterPackLayout");
		lTile.Init(Item("CraftingStarterPack"), null);
		lTile.Init(Item("CraftingStarterPack"), null);
		RunFrames(1, 0.1f);
		Assert.Equal(new[] { "Wheel", "x2", "Engine", "x1" }, Texts(Get<UIGrid>(lStarter, "m_Grid")));
		Assert.Equal("100", Label(Get<PriceRewardLabel>(lStarter, "m_PriceLabel"), "m_Label").text);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void BuyPurchasesTheTileItemAndOnlyAPaidPurchaseCallsBack(bool pPays)
	{
		HugoCraftingStoreTile lTile = StoreTile();
		StoreItem lBought = null;
		lTile.Init(Item("Crate"), i => lBought = i);
		m_Store.PurchasesPay = pPays;
		lTile.BuyButtonPressed();
		Assert.Equal(pPays ? Item("Crate") : null, lBought);
	}

	CraftingMenuTimer Timer() => Build<CraftingMenuTimer>("Timer", "m_ToggleRoot", new GameObject("Toggle"), "m_TimerLabel", Add<UILabel>("Time"));

	[Fact]
	public void TimerCountsDownThenShowsCollectAndRaisesTheCompleteMessage()
	{
		HugoCraftingManager lCrafting = Crafting(DateTime.UtcNow.AddHours(1));
		CraftingCompletePopup.NeedToSee = true;
		CraftingMenuTimer lTimer = Timer();
		GameObject lToggle = Get<GameObject>(lTimer, "m_ToggleRoot");
		Assert.True(lToggle.activeSelf);
		Assert.Equal("59m 59s", Label(lTimer, "m_TimerLabel").text);
		lCrafting.NextPending.EndTime = DateTime.UtcNow;
		RunFrames(1, 0.1f);
		Assert.Equal("Collect", Label(lTimer, "m_TimerLabel").text);
		Assert.Equal(new[] { "CraftingComplete" }, Queued);
		Assert.False(lToggle.activeSelf);
	}

	[Fact]
	public void ADueCraftRaisesTheMessageAtOnceForcingNeedToSeeOnlyOnTheFirstEnable()
	{
		Crafting(DateTime.UtcNow.AddMinutes(-1));
		CraftingCompletePopup.NeedToSee = false;
		CraftingMenuTimer lTimer = Timer();
		Assert.Equal(new[] { "CraftingComplete" }, Queued);
		Assert.False(Get<GameObject>(lTimer, "m_ToggleRoot").activeSelf);
		m_Messages.MessagePriorities.Clear();
		CraftingCompletePopup.NeedToSee = false;
		lTimer.gameObject.SetActive(false);
		lTimer.gameObject.SetActive(true);
		Assert.DoesNotContain(m_Logs, l => l.Contains("Unknown messageType"));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TheToggleRootIsHiddenWithNothingPendingOrWhenDisabled(bool pPending)
	{
		Crafting(pPending ? new[] { DateTime.UtcNow.AddHours(1) } : new DateTime[0]);
		CraftingMenuTimer lTimer = Timer();
		GameObject lToggle = Get<GameObject>(lTimer, "m_ToggleRoot");
		Assert.Equal(pPending, lToggle.activeSelf);
		lTimer.enabled = false;
		Assert.False(lToggle.activeSelf);
	}
}
