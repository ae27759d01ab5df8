/*
 * Tests of the main menu screen against a scene the constructor builds in code: a UI root, the
 * user, config, a message manager, adverts, cutscenes, a message box and the menu itself. Private
 * fields are wired by reflection through Set and the Fields helper. Server data is read from a
 * per-instance temp JSON file that FuzzNetServer.StaticDataFile points at. Config rewrites that
 * file and reloads it, and Dispose clears the static pointer. Because the menu's Start runs on the
 * first frame, ShowMenu runs one frame before showing the menu. Tests then drive menu callbacks
 * and check screen activity, user settings and the captured logs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using FuzzNet;
using FuzzNetClient.Store.Core;
using MessageScreens;
using UnityEngine;
using WellFired;
using Xunit;

public class MenuTests : SceneTest
{
	GameObject m_UI;
	MainMenuScreen m_Menu;
	User m_User;
	HugoAdverts m_Ads;
	CutsceneManager m_Cuts;
	Message m_Box;
	UILabel m_Toast;
	/// <summary>
	/// Each instance gets its own empty temp file, created when Path.GetTempFileName runs during
	/// construction.
	/// </summary>
	string m_Config = Path.GetTempFileName();

	/// <summary>
	/// Creates an empty object, parented under pParent's transform when one is given; null leaves
	/// it at the scene root.
	/// </summary>
	static GameObject Go(string pName, Component pParent)
	{
		GameObject lObject = new GameObject(pName);
		if (pParent != null)
		{
			lObject.transform.parent = pParent.transform;
		}
		return lObject;
	}

	/// <summary>
	/// For every field name, pMake builds a value and Set stores it. Because pMake receives the
	/// name, it can name the created object after the field.
	/// </summary>
	static void Fields(Component pTarget, Func<string, object> pMake, params string[] pFields)
	{
		foreach (string lField in pFields)
		{
			Set(pTarget, lField, pMake(lField));
		}
	}

	/// <summary>
	/// Counts the captured log lines that contain pText, which lets a test see how many times a
	/// message type was queued.
	/// </summary>
	int Count(string pText) { return m_Logs.FindAll(l => l.Contains(pText)).Count; }

	/// <summary>
	/// Writing the file alone changes nothing; UpdateFromServer must run for HTR2GlobalConfig to
	/// read it. Tests that write the file directly leave the reload to the menu.
	/// </summary>
	void Config(string pJson)
	{
		File.WriteAllText(m_Config, pJson);
		HTR2GlobalConfig.Instance.UpdateFromServer();
	}

	/// <summary>
	/// Both times are Unix milliseconds, the same scale as DateTimeOffset.ToUnixTimeMilliseconds
	/// used by the seasonal test.
	/// </summary>
	void Seasonal(long pStart, long pEnd)
	{
		Config("{\"SeasonalPromoStartTime\": " + pStart + ", \"SeasonalPromoEndTime\": " + pEnd + "}");
	}

	// The main menu with every manager and screen it calls, no message types known; its Start runs on the first frame.
	public MenuTests()
	{
		// Time.timeScale is global and several tests set it to 0, so each instance starts from 1.
		Time.timeScale = 1f;
		m_UI = Go("UI", null);
		m_UI.AddComponent<UI>();
		m_User = Add<User>("User");
		Add<LocalisationManager>("Loc");
		Add<HTR2GlobalConfig>("Config");
		// The pointer must be set before the first Config call so that UpdateFromServer reads this
		// instance's file.
		FuzzNetServer.StaticDataFile = m_Config;
		Config("""{"MaxFreeVideos": 1}""");
		MessageManager lMessages = Add<MessageManager>("Messages");
		// The manager knows one space, MainMenu, and no message types, so every type the menu
		// queues is logged as unknown instead of shown.
		lMessages.m_MsgSpaceData = new[] { new MessageManager.MessageSpaceData { m_SpaceName = "MainMenu" } };
		lMessages.MessagePriorities = new List<MessageManager.MessageTypeData>();
		m_Ads = Add<HugoAdverts>("Ads");
		// Each listed component type gets its own object under the UI root.
		foreach (Type lType in new[] { typeof(HTR2StaticConfig), typeof(StoreManager), typeof(HugoFacebookMgr), typeof(MysteryBox.MysteryBoxManager), typeof(BulletinManager), typeof(BadgeManager), typeof(LetterPickupManager), typeof(GameController), typeof(HugoController), typeof(ChallengeManager), typeof(PickupManager), typeof(CraftingTutorialPopup), typeof(SettingsScreen), typeof(FacebookUpsellPopup), typeof(ShopMain), typeof(DoubleCoinsPromoPopup), typeof(GoalsMenu), typeof(DoubleGemsPopup), typeof(FriendsLeaderboard), typeof(CraftingPage) })
		{
			Go(lType.Name, m_UI.transform).AddComponent(lType);
		}
		m_Cuts = Add<CutsceneManager>("Cutscenes");
		// Both sequencers sit under the cutscene manager, and the tests play and look them up by
		// these names.
		Add<USSequencer>("Frontend", m_Cuts);
		Add<USSequencer>("GameIntro", m_Cuts);
		m_Toast = Add<UILabel>("Toast");
		Set(Add<MissionManager>("Missions"), "m_ProgressToast", m_Toast);
		m_Box = Add<Message>("Box", m_UI.transform);
		// The box's title and body are UILabels beneath it, while its three buttons are bare
		// objects.
		Fields(m_Box, f => Add<UILabel>(f, m_Box), "m_TitleLabel", "m_BodyLabel");
		Fields(m_Box, f => Go(f, m_Box), "m_OkButton", "m_YesButton", "m_NoButton");
		Add<UIPanel>("InnerSocialMenu", m_UI.transform);
		Add<UIPanel>("Gifts", m_UI.transform);
		m_Menu = Add<MainMenuScreen>("Menu", m_UI.transform);
		Add<UIPanel>("MainMenu", m_Menu);
		Fields(m_Menu, f => Go(f, m_Menu), "m_MainContent", "m_FacebookLogin", "m_watchVideo", "m_watchVideoIconGems", "m_watchVideoIconMysteryBox");
		UIGrid lGrid = Add<UIGrid>("Grid", m_Menu);
		// All three grid fields share the same UIGrid.
		Fields(m_Menu, f => lGrid, "m_NotificationGrid", "m_LeftGrid", "m_RightGrid");
		// Each tile is an object under the grid that carries a child UILabel named Label. The
		// lambda returns the label's parent, which is the tile itself.
		Fields(m_Menu, f => Add<UILabel>("Label", Go(f, lGrid).transform).transform.parent.gameObject, "m_DoubleCoinTimerTile", "m_OutfitTimerTile", "m_HardDiscountPopupTile", "m_ReviveDiscountPopupTile");
		Fields(m_Menu, f => Add<CanAffordPopup>(f, m_UI.transform), "m_CanAffordPopup", "m_ItemPromoPopup");
		Fields(m_Menu, f => Add<DiscountPopup>(f, m_UI.transform), "m_HardDiscountPopup", "m_ReviveDiscountPopup");
		Set(m_Menu, "m_DailyRewardPopup", Add<DailyRewardPopup>("Daily", m_UI.transform));
		Set(m_Menu, "m_UpdatePopup", Add<UpdateAvailablePopup>("Update", m_UI.transform));
		Set(m_Menu, "m_NewContentPopup", Add<NewContent>("New", m_UI.transform));
		// The nested tile type is not public, so reflection builds an empty array of it, leaving
		// the menu with no promo tiles to walk.
		Set(m_Menu, "m_PromoPopupNotifications", Array.CreateInstance(typeof(MainMenuScreen).GetNestedType("PromoPopupNotificationTile", BindingFlags.NonPublic), 0));
		// The score text sits under its own ScoreRoot, and the tests read that root's activeSelf
		// to tell whether the score is shown.
		Set(m_Menu, "m_ScoreTextMesh", Add<TextMesh>("Score", Go("ScoreRoot", m_Menu).transform));
		Set(m_Menu, "m_ScoreTitleTextMesh", Add<TextMesh>("Title", m_Menu));
	}

	public override void Dispose()
	{
		FuzzNetServer.StaticDataFile = null;
		base.Dispose();
	}

	void ShowMenu()
	{
		// This one frame lets the menu's Start run before ShowMenu is called.
		RunFrames(1, 0.1f);
		m_Menu.ShowMenu();
	}

	[Fact]
	public void ShowMenuQueuesMessagesOncePerVisitAndShowsTheMenu()
	{
		m_User.SetSetting("TutorialComplete", 1);
		m_User.BestScore = 42;
		// The bulletins start after the menu shows: the gifts of the server data arrive with OnBulletinsLoaded.
		File.WriteAllText(m_Config, """{"MaxFreeVideos": 1, "Gifts": ["a", "b"]}""");
		GameObject lBulletins = BulletinManager.Instance.gameObject;
		lBulletins.SetActive(false);
		ShowMenu();
		// A second ShowMenu in the same visit must not queue again, so the unknown-type log for
		// DailyReward appears only once.
		m_Menu.ShowMenu();
		Assert.True(m_Menu.m_watchVideo.activeSelf);
		Assert.True(m_Menu.m_watchVideoIconMysteryBox.activeSelf);
		foreach (string lType in new[] { "DailyReward", "CanAfford", "UpdateAvailable", "NewContent", "StarterPackPromo", "NotificationsUpsell", "MainMenuInterstitial", "NewRecipeAvailable", "HuntStarted", "CraftingTutorial" })
		{
			Assert.Contains("[MessageManager] Unknown messageType: " + lType, m_Logs);
		}
		Assert.Equal(1, Count("messageType: DailyReward"));
		// There are no gift badges until the bulletins load. One frame after they are enabled
		// there is one badge per gift, two here.
		Assert.Null(Get<Array>(m_Menu, "giftBoxBadges"));
		Assert.True(m_Menu.m_MainContent.activeSelf);
		// BestScore 42 is shown as the text "42", and because the tutorial is complete the content
		// and score root are visible.
		Assert.Equal("42", m_Menu.m_ScoreTextMesh.text);
		Assert.True(m_Menu.m_ScoreTextMesh.transform.parent.gameObject.activeSelf);
		Assert.Equal("Frontend", m_Cuts.CurrentCutscene);

		lBulletins.SetActive(true);
		RunFrames(1, 0.1f);
		Assert.Equal(2, Get<Array>(m_Menu, "giftBoxBadges").Length);
		Add<CharacterManager>("Characters");
		MainMenuScreen.AddAccessoryBadge(new StoreItem { Name = "Hat_Red" });
		m_Menu.HideMenu();
		// HideMenu must unsubscribe from OnBulletinsLoaded, leaving that delegate null.
		Assert.Null(Get<Action>(BulletinManager.Instance, "OnBulletinsLoaded"));
	}

	[Fact]
	public void ShowMenuKeepsAPlayingCutsceneHidesContentBeforeTheTutorialAndRefreshesServerDataAfter15Minutes()
	{
		// A cutscene that is already playing is kept, so the menu does not switch to Frontend.
		m_Cuts.PlayCutscene("GameIntro", false, false);
		Config("""{"MaxFreeVideos": 0}""");
		File.WriteAllText(m_Config, """{"MaxFreeVideos": 5}""");
		// At 14 minutes since the last refresh the menu keeps the loaded MaxFreeVideos of 0 even
		// though the file now says 5. At 15 minutes ShowMenu reloads and reads 5.
		Set(m_Menu, "m_TimePassed", DateTime.Now.AddMinutes(-14));
		ShowMenu();
		Assert.Equal("GameIntro", m_Cuts.CurrentCutscene);
		// With the tutorial not marked complete, the main content stays hidden.
		Assert.False(m_Menu.m_MainContent.activeSelf);
		Assert.Equal(0, HTR2GlobalConfig.Instance.MaxFreeVideos());
		Set(m_Menu, "m_TimePassed", DateTime.Now.AddMinutes(-15));
		m_Menu.ShowMenu();
		Assert.Equal(5, HTR2GlobalConfig.Instance.MaxFreeVideos());
	}

	[Fact]
	public void UpdateWhileActiveChecksAdsLoginServerChangeAndCloudData()
	{
		// A changed server type makes the menu raise the box titled "Server Change", which becomes
		// the top screen.
		m_User.ServerTypeHasChanged = true;
		ShowMenu();
		RunFrames(1, 0.1f);
		Assert.True(m_Menu.m_FacebookLogin.activeSelf);
		Assert.Equal("Server Change", Get<UILabel>(m_Box, "m_TitleLabel").text);
		Assert.Same(m_Box, UIScreen.TopScreen);
		// While the box is up, a pending cloud download is left alone. Once the box is hidden, the
		// next frame resolves it to eNone and DailyReward is logged a second time.
		m_User.CloudActionRequired = FFCloudUser.eCloudActionRequired.eDownload;
		RunFrames(1, 0.1f);
		Assert.Equal(FFCloudUser.eCloudActionRequired.eDownload, m_User.CloudActionRequired);
		m_Box.HideMenu();
		RunFrames(1, 0.1f);
		Assert.Equal(FFCloudUser.eCloudActionRequired.eNone, m_User.CloudActionRequired);
		Assert.Equal(2, Count("messageType: DailyReward"));
		Assert.False(UIScreen.IsScreenInStack(m_Box));
		// With adverts unavailable, the watch-video button is still shown after a 59 s frame and
		// hidden only after a further 1.5 s.
		m_Ads.m_Available = false;
		RunFrames(1, 59f);
		Assert.True(m_Menu.m_watchVideo.activeSelf);
		RunFrames(1, 1.5f);
		Assert.False(m_Menu.m_watchVideo.activeSelf);
		// The login button hides once an account exists. After HideMenu, clearing the account
		// leaves it hidden, so the menu no longer updates it.
		HugoFacebookMgr.Instance.m_HasAccount = true;
		RunFrames(1, 0.1f);
		Assert.False(m_Menu.m_FacebookLogin.activeSelf);
		m_Menu.HideMenu();
		HugoFacebookMgr.Instance.m_HasAccount = false;
		RunFrames(1, 0.1f);
		Assert.False(m_Menu.m_FacebookLogin.activeSelf);
	}

	[Fact]
	public void StartingARunPlaysTheIntroPreparesTheRunAndStartsTheEndlessRun()
	{
		// Both tutorials are marked complete, which
		// OnNewRunStartedCountsARunOnceBothTutorialsAreComplete shows is needed before a run
		// counts.
		GameController.Instance.tutorialComplete = true;
		m_User.SetSetting("PurchaseTutorialComplete", 1);
		Add<PurchaseTutorial>("Tutorial", m_UI.transform);
		GameObject lPickup = Go("Pickup", PickupManager.Instance);
		lPickup.SetActive(false);
		// The player starts away from the origin so that the reset to Vector3.zero during run
		// preparation can be seen.
		HugoController.Instance.transform.position = new Vector3(1.5f, 0f, 80f);
		ShowMenu();
		m_Menu.Callback_StartGame();
		Assert.False(m_Menu.IsScreenActive);
		USSequencer lIntro = m_Cuts.transform.Find("GameIntro").GetComponent<USSequencer>();
		Assert.Equal("GameIntro", m_Cuts.CurrentCutscene);
		// Starting the game hides the menu and plays GameIntro from 2.5 s of running time.
		Assert.Equal(2.5f, lIntro.RunningTime);
		// IntroLoad_Callback pauses the intro, and it resumes within six frames. By then the
		// player is at the origin under cutscene control, the progress toast is shown,
		// NumberOfRuns is 1 and the inactive pickup has been enabled.
		m_Menu.IntroLoad_Callback();
		Assert.False(lIntro.IsPlaying);
		RunFrames(6, 0.1f);
		Assert.True(lIntro.IsPlaying);
		Assert.Equal(Vector3.zero, HugoController.Instance.transform.position);
		Assert.Equal(HugoController.Control.Cutscene, HugoController.Instance.ControlState);
		Assert.True(m_Toast.gameObject.activeSelf);
		int lRuns;
		m_User.GetSetting("NumberOfRuns", out lRuns);
		Assert.Equal(1, lRuns);
		Assert.True(lPickup.activeSelf);
		// IntroCutsceneEndCallback hands control to the vehicle. After 1.7 s more, no cutscene is
		// current and the score root is hidden.
		m_Menu.IntroCutsceneEndCallback();
		Assert.Equal(HugoController.Control.Vehicle, HugoController.Instance.ControlState);
		RunFrames(1, 1.6f);
		RunFrames(1, 0.1f);
		Assert.Equal("", m_Cuts.CurrentCutscene);
		Assert.False(m_Menu.m_ScoreTextMesh.transform.parent.gameObject.activeSelf);
		// RestartEndlessStartCallback sets the intro to 3 s and shows the score again.
		m_Menu.RestartEndlessStartCallback();
		Assert.Equal(3f, lIntro.RunningTime);
		Assert.True(m_Menu.m_ScoreTextMesh.transform.parent.gameObject.activeSelf);
	}

	[Fact]
	public void VideoAdRewardsOnSuccessAndShowsNoAdOnFailure()
	{
		ShowMenu();
		// A failed advert puts a "No video" body in the box and keeps the button.
		m_Ads.m_Result = BrivaRo.Adverts.AdvertDisplayResult.Failed;
		m_Menu.ShowVideoAd();
		Assert.StartsWith("No video", Get<UILabel>(m_Box, "m_BodyLabel").text);
		Assert.True(m_Menu.m_watchVideo.activeSelf);
		// A successful advert grants one Tier0 mystery box and logs the metric. The constructor's
		// config allows one free video, so the button is then hidden.
		m_Ads.m_Result = BrivaRo.Adverts.AdvertDisplayResult.Success;
		m_Menu.ShowVideoAd();
		int lBoxes;
		m_User.GetSetting("MysteryBoxCount_Tier0", out lBoxes);
		Assert.Equal(1, lBoxes);
		Assert.Contains("[Metrics] DailyVideoAd {Count:1}", m_Logs);
		Assert.False(m_Menu.m_watchVideo.activeSelf);
	}

	[Fact]
	public void MenuButtonsOpenTheirScreens()
	{
		ShowMenu();
		m_Menu.OpenShopMain();
		Assert.Equal(ShopBase.ETabs.Sales, ShopMain.Instance.CurrentTab);
		Character lCharacter = Add<Character>("Character", m_UI.transform);
		// Character needs its three page objects first. ChangeTrolleyCallback then shows the
		// screen with the trolley page on and the outfit page off.
		Fields(lCharacter, f => Go(f, lCharacter), "m_OutfitPage", "m_TrolleyPage", "m_BoostPage");
		m_Menu.ChangeTrolleyCallback();
		Assert.True(lCharacter.IsScreenActive);
		Assert.True(Get<GameObject>(lCharacter, "m_TrolleyPage").activeSelf);
		Assert.False(Get<GameObject>(lCharacter, "m_OutfitPage").activeSelf);
		m_Menu.ShowSettingsScreen();
		m_Menu.ShowFacebookLogin();
		m_Menu.OpenDoublerPromoWindow();
		m_Menu.GoalsCallback();
		m_Menu.IAPTestCallback();
		m_Menu.OpenFriendsLeaderboardCallback();
		m_Menu.CraftingCallback();
		m_Menu.OpenHardDiscountPopup();
		Assert.True(Get<UIScreen>(m_Menu, "m_HardDiscountPopup").IsScreenActive);
		foreach (UIScreen lScreen in new UIScreen[] { SettingsScreen.Instance, FacebookUpsellPopup.Instance, DoubleCoinsPromoPopup.Instance, GoalsMenu.Instance, DoubleGemsPopup.Instance, FriendsLeaderboard.Instance, CraftingPage.Instance })
		{
			Assert.True(lScreen.IsScreenActive);
		}
		m_Menu.SetOutfitPromoVisible(false);
		Assert.False(Get<GameObject>(m_Menu, "m_OutfitTimerTile").activeSelf);
		// BackButton sent to the main menu ends in Application.Quit, which is seen through the
		// log.
		m_Menu.SendMessage("BackButton", null);
		Assert.Contains("Application.Quit", m_Logs);
	}

	[Fact]
	public void PurchaseTutorialStepsOnDoubleClickAndResetTime()
	{
		PurchaseTutorial lTutorial = Add<PurchaseTutorial>("Tutorial", m_UI.transform);
		lTutorial.blackoutPrefab = Go("Blackout", lTutorial);
		GameObject lButton = Go("Button", null);
		lButton.AddComponent<UIButton>().onClick.Add(new EventDelegate(() => { }));
		lButton.AddComponent<UIEventTrigger>();
		Set(lTutorial, "m_TutorialButton", lButton);
		GameObject[] lSteps = { Go("Step0", lTutorial), Go("Step1", lTutorial) };
		Set(lTutorial, "m_Steps", lSteps);
		// HideBlackout on the menu hides the tutorial's blackout. The clone of the tutorial button
		// has its onClick cleared, so only the double-click trigger advances the step, turning
		// step 1 on and step 0 off.
		m_Menu.HideBlackout();
		Assert.False(lTutorial.blackoutPrefab.activeSelf);
		Assert.Empty(lTutorial.clone.GetComponent<UIButton>().onClick);
		EventDelegate.Execute(lTutorial.clone.GetComponent<UIEventTrigger>().onDoubleClick);
		Assert.True(lSteps[1].activeSelf && !lSteps[0].activeSelf);
		Time.timeScale = 0f;
		// ResetTime restores time scale 1 and vehicle control, and completes the purchase
		// tutorial.
		m_Menu.ResetTime();
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(HugoController.Control.Vehicle, HugoController.Instance.ControlState);
		Assert.True(lTutorial.IsTutorialComplete());
	}

	[Fact]
	public void SeasonalPackFollowsItsStartAndEndTimesAndAPaidPurchaseEquipsIt()
	{
		string lStore = Path.GetTempFileName();
		// The store holds one BoostIAP item named Santa with item id StarterPack and a
		// coin-package cost.
		File.WriteAllText(lStore, """[{"Name": "BoostIAP", "Items": [{"Name": "Santa", "ItemId": "StarterPack", "Costs": [{"Type": "CoinPackage", "decryptedCoins": 5}], "Rewards": []}]}]""");
		Set(StoreManager.Instance, "m_StoreDataFile", lStore);
		Add<CharacterManager>("Characters");
		SeasonalPackPromoPopup lPack = Add<SeasonalPackPromoPopup>("Pack", m_UI.transform);
		Set(lPack, "m_BuyButton", Go("Buy", lPack));
		long lNow = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		// A start of 0 with an end of -1 shows the notification with zero time remaining. A start
		// one minute ahead hides it.
		Seasonal(0, -1);
		Assert.True(lPack.ShouldShowNotification());
		Assert.Equal(TimeSpan.Zero, lPack.GetTimeRemaining());
		Seasonal(lNow + 60000, -1);
		Assert.False(lPack.ShouldShowNotification());
		// The end lies exactly 2 h ahead, and a little time has passed by the check, so the
		// remaining time formats as "1h 59m".
		Seasonal(lNow - 60000, lNow + 7200000);
		Assert.True(lPack.ShouldShowNotification());
		GameObject lRoot = Go("Tile", null);
		UILabel lLabel = Add<UILabel>("Label", lRoot.transform);
		lPack.UpdateNotification(lRoot, lLabel);
		Assert.Equal("1h 59m", lLabel.text);
		// Once the end has passed the notification is off, and UpdateNotification returns true and
		// deactivates the tile root.
		Seasonal(lNow - 60000, lNow - 1000);
		Assert.False(lPack.ShouldShowNotification());
		Assert.True(lPack.UpdateNotification(lRoot, lLabel));
		Assert.False(lRoot.activeSelf);
		Seasonal(0, -1);
		ShowMenu();
		lPack.ShowMenu();
		// A paid purchase closes the popup, logs the metric, hides the double-coin tile and equips
		// Santa. Once the user owns StarterPack, the notification stays off.
		StoreManager.Instance.PurchasesPay = true;
		lPack.PurchaseProduct();
		Assert.False(lPack.IsScreenActive);
		Assert.Contains("[Metrics] Purchase {Pack:Santa}", m_Logs);
		Assert.False(Get<GameObject>(m_Menu, "m_DoubleCoinTimerTile").activeSelf);
		Assert.Equal("Santa", CharacterManager.Instance.CurrentOutfit);
		m_User.AddPurchase("StarterPack");
		Assert.False(lPack.ShouldShowNotification());
	}
}
