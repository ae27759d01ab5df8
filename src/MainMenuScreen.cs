/*
 * Runs the main menu screen. Each ShowMenu refreshes the video-ad button and repositions the
 * grids, queues the pop-up messages once per visit, hooks bulletin loading for gift badges, shows
 * the best score, starts the frontend cutscene and refreshes server config at most every 15
 * minutes. While the screen is active, Update re-checks ad availability every 60 seconds and keeps
 * the countdown and promo tiles current. Cloud data that arrives while the screen is in the stack
 * rebuilds the menu on the next frame. A run starts with the GameIntro cutscene. Its load callback
 * pauses the cutscene, prepares the track in a coroutine and then resumes it, and its end callback
 * starts the endless run and cleans up 1.5 seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FFAudio;
using FuzzNetClient;
using FuzzNetClient.Store;
using FuzzNetClient.Store.Core;
using BrivaRo.Adverts;
using MessageScreens;
using UnityEngine;
using UnityEngine.Serialization;

public class MainMenuScreen : UISingletonScreen<MainMenuScreen>, IMessageManagerSpace
{
	/// <summary>
	/// Holds a store front name together with the function that adds a badge for one of its items
	/// and the button name passed to that function.
	/// </summary>
	public class FreeGiftBadge
	{
		public string StoreFront;

		public Action<StoreItem, string> AddBadgeFn;

		public string ButtonName;
	}

	/// <summary>
	/// Shows or hides one notification tile from a predicate and, while the tile is visible, writes
	/// the remaining time into its label; a visibility change asks the nearest ancestor UIGrid to
	/// lay out again.
	/// </summary>
	private class CountdownTileController
	{
		private GameObject m_Tile;

		private UILabel m_Countdown;

		private UIGrid m_ParentGrid;

		private Func<bool> m_ShowFunc;

		private Func<TimeSpan> m_TimeLeftFunc;

		public CountdownTileController(GameObject lTile, Func<bool> lShouldShowFunc, Func<TimeSpan> lTimeLeftFunc)
		{
			m_Tile = lTile;
			// The true argument includes inactive children, so the label is found even when the
			// tile starts hidden.
			m_Countdown = lTile.GetComponentInChildren<UILabel>(true);
			// The search starts at the tile's parent, not the tile, and stops at the first
			// ancestor with a UIGrid; if none has one, only an error is logged.
			for (Transform transform = lTile.transform.parent; transform != null; transform = transform.parent)
			{
				m_ParentGrid = transform.GetComponent<UIGrid>();
				if (m_ParentGrid != null)
				{
					break;
				}
			}
			if (m_ParentGrid == null)
			{
				Debug.LogError("Expected UIGrid in parent of: " + m_Tile.name, m_Tile.gameObject);
			}
			m_ShowFunc = lShouldShowFunc;
			m_TimeLeftFunc = lTimeLeftFunc;
		}

		public void Update()
		{
			bool shouldShow = m_ShowFunc();
			// The tile is toggled only when its state differs, so the grid repositions once per
			// show or hide instead of every frame.
			if (shouldShow != m_Tile.activeSelf)
			{
				m_Tile.SetActive(shouldShow);
				m_ParentGrid.repositionNow = true;
			}
			// activeInHierarchy also needs every ancestor active, so the text is not rebuilt while
			// an enclosing panel is hidden.
			if (m_Tile.activeInHierarchy)
			{
				m_Countdown.text = m_TimeLeftFunc().ToReadableString(true, true);
			}
		}
	}

	[Serializable]
	private class PromoPopupNotificationTile
	{
		[SerializeField]
		private GameObject m_Root;

		[SerializeField]
		private UILabel m_Label;

		[SerializeField]
		private PromoPopup m_Popup;

		private UIGrid m_ParentGrid;

		public void Initialise()
		{
			// Unlike CountdownTileController, the search starts at the root itself, so a UIGrid on
			// the root counts.
			for (Transform transform = this.m_Root.transform; m_ParentGrid == null && transform != null; transform = transform.parent)
			{
				this.m_ParentGrid = transform.GetComponent<UIGrid>();
			}
			UIButton button = this.m_Root.GetComponentInChildren<UIButton>(true);
			// Clearing before adding leaves exactly this one click handler, which opens the popup,
			// even if Initialise runs again.
			button.onClick.Clear();
			button.onClick.Add(new EventDelegate(m_Popup.ShowMenu));
			if (this.m_ParentGrid == null)
			{
				Debug.LogError("Expected UIGrid in parent of notification tile");
			}
		}

		public void Update()
		{
			// The grid is marked for relayout only when UpdateNotification returns true.
			if (this.m_Popup.UpdateNotification(this.m_Root, this.m_Label))
			{
				this.m_ParentGrid.repositionNow = true;
			}
		}

		public void CreateMessages()
		{
			this.m_Popup.CreateMessage();
		}
	}

	[Header("-References-")]
	public GameObject m_MainContent;

	public GameObject m_FacebookLogin;

	[Header("-Button References-")]
	public GameObject m_watchVideo;

	public GameObject m_watchVideoIconGems;

	public GameObject m_watchVideoIconMysteryBox;

	[Header("- Notifications-")]
	public UIGrid m_NotificationGrid;

	[SerializeField]
	private GameObject m_DoubleCoinTimerTile;

	[SerializeField]
	private GameObject m_OutfitTimerTile;

	[SerializeField]
	private GameObject m_DailyEvent;

	/// <summary>
	/// FormerlySerializedAs keeps tile data that was saved under the old field name.
	/// </summary>
	[FormerlySerializedAs("m_SeasonalPackTiles")]
	[SerializeField]
	private PromoPopupNotificationTile[] m_PromoPopupNotifications;

	[Header("- Left Grid -")]
	[SerializeField]
	private UIGrid m_LeftGrid;

	[SerializeField]
	private GameObject m_HardDiscountPopupTile;

	[SerializeField]
	private GameObject m_ReviveDiscountPopupTile;

	[Header("- Right Grid -")]
	[SerializeField]
	private UIGrid m_RightGrid;

	[Header("- Popup Messages -")]
	[SerializeField]
	private CanAffordPopup m_CanAffordPopup;

	[SerializeField]
	private CanAffordPopup m_ItemPromoPopup;

	[SerializeField]
	private DailyRewardPopup m_DailyRewardPopup;

	[SerializeField]
	private UpdateAvailablePopup m_UpdatePopup;

	[SerializeField]
	private NewContent m_NewContentPopup;

	[SerializeField]
	private DiscountPopup m_HardDiscountPopup;

	[SerializeField]
	private DiscountPopup m_ReviveDiscountPopup;

	[Header("-Intro-")]
	public TextMesh m_ScoreTextMesh;

	public TextMesh m_ScoreTitleTextMesh;

	private UILabel m_DoubleCoinTimerLabel;

	private CountdownTileController m_HardDiscountCountdown;

	private CountdownTileController m_ReviveDiscountCountdown;

	/// <summary>
	/// Cutscene time passed to SetCutsceneTime when a first run starts, so the GameIntro cutscene
	/// does not play from its beginning.
	/// </summary>
	public float m_IntroStartTime = 2.5f;

	/// <summary>
	/// Cutscene time used instead when a run is restarted.
	/// </summary>
	public float m_IntroReStartTime = 3f;

	[SerializeField]
	[Header("-Debug-")]
	private bool m_EditorIsAdAvailable = true;

	private bool adAvailable;

	/// <summary>
	/// True means the next ShowMenu queues the menu's pop-up messages. ShowMenu clears it and
	/// HideMenu sets it again, so messages are queued once per visit.
	/// </summary>
	private bool m_ShouldResetMessageTrigger = true;

	/// <summary>
	/// Set by the cloud download handler; Update consumes it with a HideMenu and ShowMenu pair.
	/// </summary>
	private bool m_ResetMenu;

	/// <summary>
	/// Time of the last server refresh. It starts when the screen object is created, so the first
	/// refresh comes 15 minutes after that, not on the first show.
	/// </summary>
	private DateTime m_TimePassed = DateTime.Now;

	/// <summary>
	/// Keeps the server-change message to a single display per screen instance.
	/// </summary>
	private bool m_NotifiedServerChange;

	/// <summary>
	/// Badge paths from the last CreateGiftBadges call, kept so they can be removed before the
	/// badges are rebuilt.
	/// </summary>
	private BadgeManager.BadgePath[] giftBoxBadges;

	private static bool _createdBadges = false;

	/// <summary>
	/// Seconds until Update next checks ad availability; ShowMenu and Update both reset it to 60.
	/// </summary>
	private float m_AdCheckTimer = 1f;

	private FreeGiftBadge[] StoreNames = new FreeGiftBadge[1]
	{
		new FreeGiftBadge
		{
			StoreFront = "Accessory",
			AddBadgeFn = AddAccessoryBadge,
			ButtonName = "Collect"
		}
	};

	protected override string m_ScreenName
	{
		get
		{
			return "MainMenu";
		}
	}

	/// <summary>
	/// Message pop-ups are allowed only while the user has no pending cloud action.
	/// </summary>
	public bool AllowMessageManagerMessages
	{
		get
		{
			return SingletonMonoBehaviour<User>.Instance.CloudActionRequired == FFCloudUser.eCloudActionRequired.eNone;
		}
	}

	public string MessageManagerSpaceName
	{
		get
		{
			return "MainMenu";
		}
	}

	/// <summary>
	/// Builds the two discount countdown controllers from their popups' own predicates and timers
	/// and initialises the promo tiles; UpdateNotificationTiles relies on all of these.
	/// </summary>
	public override void Start()
	{
		base.Start();
		this.m_ScoreTitleTextMesh.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.HiScore.ToString());
		SingletonMonoBehaviour<User>.Instance.OnCloudDataDownloaded += OnCloudDataDownloaded;
		m_HardDiscountCountdown = new CountdownTileController(m_HardDiscountPopupTile, m_HardDiscountPopup.ShouldShowNotification, m_HardDiscountPopup.GetTimeRemaining);
		m_ReviveDiscountCountdown = new CountdownTileController(m_ReviveDiscountPopupTile, m_ReviveDiscountPopup.ShouldShowNotification, m_ReviveDiscountPopup.GetTimeRemaining);
		for (int i = 0; i < m_PromoPopupNotifications.Length; i++)
		{
			m_PromoPopupNotifications[i].Initialise();
		}
	}

	private void UpdateAdvertAvailable()
	{
		// The video button shows only when the menu ad sector is available and the mystery box
		// manager can give a reward.
		adAvailable = MenuAdAvailable() && SingletonMonoBehaviour<MysteryBox.MysteryBoxManager>.Instance.CanDisplayMysteryBoxReward();
		if (adAvailable)
		{
			m_watchVideo.SetActive(true);
		}
		else
		{
			m_watchVideo.SetActive(false);
		}
		// The right grid is repositioned because the button's visibility may have changed.
		m_RightGrid.repositionNow = true;
		SetVideoReward();
	}

	public override void ShowMenu()
	{
		UiInstance.ResetAnimators(base.gameObject);
		SetVideoReward();
		UpdateAdvertAvailable();
		m_NotificationGrid.repositionNow = true;
		// A full 60 seconds is allowed because availability was just checked.
		m_AdCheckTimer = 60f;
		m_NotificationGrid.Reposition();
		m_LeftGrid.Reposition();
		// Each visit queues the popups' messages with MessageManager, which shows them in this
		// screen's space according to AllowMessageManagerMessages.
		if (m_ShouldResetMessageTrigger)
		{
			m_ShouldResetMessageTrigger = false;
			SingletonMonoBehaviour<MessageManager>.Instance.MarkSpaceAsVisited(base.ScreenName);
			m_DailyRewardPopup.CreateMessage();
			for (int i = 0; i < m_PromoPopupNotifications.Length; i++)
			{
				m_PromoPopupNotifications[i].CreateMessages();
			}
			m_CanAffordPopup.CreateMessage();
			m_ItemPromoPopup.CreateMessage();
			m_UpdatePopup.CreateMessage();
			m_NewContentPopup.CreateMessage();
			m_HardDiscountPopup.CreateMessage();
			m_ReviveDiscountPopup.CreateMessage();
			NotificationsUpsellPopup.CreateMessage();
			MainMenuInterstitialMessage.CreateMessage();
			NewRecipeAvailable.CreateMessage();
			SingletonMonoBehaviour<MessageManager>.Instance.CreateMessage("HuntStarted");
			UISingletonScreen<CraftingTutorialPopup>.Instance.CreateMessage();
			// The tiles are refreshed at once so they are already correct on the first frame of
			// the visit.
			UpdateNotificationTiles();
		}
		if (SingletonMonoBehaviour<HugoFacebookMgr>.Instance.IsLoggedIn())
		{
			SingletonMonoBehaviour<GameController>.Instance.CheckCollectLeaderboard();
		}
		if (SingletonMonoBehaviour<BulletinManager>.Instance.giftList.Count > 0)
		{
			CreateGiftBadges();
		}
		// Removing before adding keeps a single subscription across repeated ShowMenu calls;
		// HideMenu removes it.
		SingletonMonoBehaviour<BulletinManager>.Instance.OnBulletinsLoaded -= Instance_OnBulletinsLoaded;
		SingletonMonoBehaviour<BulletinManager>.Instance.OnBulletinsLoaded += Instance_OnBulletinsLoaded;
		bool tutorialComplete = false;
		// The main content is active only when GetSetting returns true for TutorialComplete; while
		// it is hidden, Update may show the Facebook login instead.
		m_MainContent.SetActive(SingletonMonoBehaviour<User>.Instance.GetSetting("TutorialComplete", out tutorialComplete));
		SingletonMonoBehaviour<LetterPickupManager>.Instance.ResetPerRunValues();
		base.ShowMenu();
		ShowScore();
		// The frontend cutscene starts only when none is current, so a cutscene that is already
		// playing is not restarted.
		if (string.IsNullOrEmpty(SingletonMonoBehaviour<CutsceneManager>.Instance.CurrentCutscene))
		{
			SingletonMonoBehaviour<CutsceneManager>.Instance.PlayCutscene("Frontend", false, false);
		}
		// For example, a show 14 minutes after the last refresh does nothing, while one at 15
		// minutes or later refreshes the config and store data and restarts the clock.
		if ((DateTime.Now - m_TimePassed).TotalMinutes >= 15.0)
		{
			UpdateServerData();
			m_TimePassed = DateTime.Now;
		}
	}

	[ContextMenu("Update Server Data now")]
	private void UpdateServerData()
	{
		SingletonMonoBehaviour<HTR2GlobalConfig>.Instance.UpdateFromServer();
		SingletonMonoBehaviour<HTR2StaticConfig>.Instance.UpdateStaticConfig();
		SingletonMonoBehaviour<GameController>.Instance.UpdateStoreData(false);
	}

	public void ShowSettingsScreen()
	{
		UISingletonScreen<SettingsScreen>.Instance.ShowMenu();
	}

	public void ShowFacebookLogin()
	{
		UISingletonScreen<FacebookUpsellPopup>.Instance.ShowMenu();
	}

	/// <summary>
	/// Empty override, so no next-frame work runs for this screen.
	/// </summary>
	public override void ShowMenu_InvokeNextFrame()
	{
	}

	public override void HideMenu()
	{
		base.HideMenu();
		// Re-arms message queuing for the next visit.
		m_ShouldResetMessageTrigger = true;
		SingletonMonoBehaviour<BulletinManager>.Instance.OnBulletinsLoaded -= Instance_OnBulletinsLoaded;
	}

	protected override void BackButton()
	{
		UiInstance.ExitApplicationCallback();
	}

	/// <summary>
	/// All per-frame work is skipped while the screen is not active.
	/// </summary>
	public void Update()
	{
		if (!IsScreenActive)
		{
			return;
		}
		m_AdCheckTimer -= Time.deltaTime;
		if (m_AdCheckTimer <= 0f)
		{
			UpdateAdvertAvailable();
			m_AdCheckTimer = 60f;
		}
		// The Facebook login shows only while the main content is hidden and the user has no
		// Facebook account.
		m_FacebookLogin.SetActive(!m_MainContent.activeSelf && !SingletonMonoBehaviour<HugoFacebookMgr>.Instance.HasFacebookAccount());
		// The server-change notice appears only when this screen is topmost, and at most once.
		if (UIScreen.TopScreen == this && !m_NotifiedServerChange && SingletonMonoBehaviour<User>.Instance.ServerTypeHasChanged)
		{
			UISingletonScreen<Message>.Instance.DisplaySimpleMessage("Server Change", string.Format("Developer: The save data on this device was cleared as it was created pointing to a different server.\nYou are now using server:{0}\n(You will never see this if you only use app store builds)", FuzzNetterManager.Instance.ServerType));
			m_NotifiedServerChange = true;
		}
		UpdateNotificationTiles();
		// Pending cloud actions are handled only when no other screen is above the menu.
		if (UIScreen.TopScreen == this)
		{
			SingletonMonoBehaviour<User>.Instance.HandleCloudAction();
		}
		// The deferred rebuild runs HideMenu before ShowMenu. HideMenu sets
		// m_ShouldResetMessageTrigger, so the messages are queued again with the fresh cloud data.
		if (m_ResetMenu)
		{
			m_ResetMenu = false;
			HideMenu();
			ShowMenu();
		}
	}

	/// <summary>
	/// Start button handler: hides the menu, then plays the intro cutscene.
	/// </summary>
	public void Callback_StartGame()
	{
		HideMenu();
		PlayEndlessStartCallback();
	}

	private void Instance_OnBulletinsLoaded()
	{
		if (SingletonMonoBehaviour<BulletinManager>.Instance.giftList.Count > 0)
		{
			CreateGiftBadges();
		}
	}

	/// <summary>
	/// Removes the previous gift badge paths and then builds one path per gift down to GiftEntry_j
	/// in the social menu's Gifts list. With two gifts this gives GiftEntry_0 and GiftEntry_1. The
	/// main menu panel's badges are then refreshed.
	/// </summary>
	public void CreateGiftBadges()
	{
		if (giftBoxBadges != null)
		{
			for (int i = 0; i < giftBoxBadges.Length; i++)
			{
				SingletonMonoBehaviour<BadgeManager>.Instance.RemoveBadgePath(giftBoxBadges[i]);
			}
		}
		giftBoxBadges = new BadgeManager.BadgePath[SingletonMonoBehaviour<BulletinManager>.Instance.giftList.Count];
		for (int j = 0; j < SingletonMonoBehaviour<BulletinManager>.Instance.giftList.Count; j++)
		{
			giftBoxBadges[j] = SingletonMonoBehaviour<BadgeManager>.Instance.AddPath("MainMenu", "Leaderboards", BadgeManager.EBadgeType.BasicBadge).AddPath("InnerSocialMenu", "Gifts").AddPath("Gifts", $"GiftEntry_{j}");
			giftBoxBadges[j].FinalizePath();
		}
		SingletonMonoBehaviour<BadgeManager>.Instance.RefreshBadgesForScreen(GetPanel("MainMenu"));
	}

	private bool MenuAdAvailable()
	{
		return SingletonMonoBehaviour<HugoAdverts>.Instance.IsAdSectorAvailable(HugoAdverts.AdSector.MENU_OFFERS);
	}

	private void CheckForCharacterGifts()
	{
		if (_createdBadges)
		{
			return;
		}
		for (int i = 0; i < StoreNames.Length; i++)
		{
			FuzzNetClient.Store.Core.StoreFront storeFront = StoreManager.Instance.GetStoreFront(StoreNames[i].StoreFront);
			for (int j = 0; j < storeFront.Items.Length; j++)
			{
				StoreItem storeItem = storeFront.Items[j];
				for (int k = 0; k < storeItem.Rewards.Length; k++)
				{
					if (!(storeItem.Rewards[k] is FuzzNetClient.MiderelTrollRace2.StoreItems.ObjectTagRewardPackage))
					{
						continue;
					}
					FuzzNetClient.MiderelTrollRace2.StoreItems.ObjectTagRewardPackage objectTagRewardPackage = storeItem.Rewards[k] as FuzzNetClient.MiderelTrollRace2.StoreItems.ObjectTagRewardPackage;
					if (objectTagRewardPackage.decryptedTag == "Gift" && !SingletonMonoBehaviour<User>.Instance.CheckPurchase(storeItem.ItemId))
					{
						StoreNames[i].AddBadgeFn(storeItem, StoreNames[i].ButtonName);
					}
				}
			}
		}
		SingletonMonoBehaviour<BadgeManager>.Instance.RefreshBadgesForScreen(GetPanel("MainMenu"));
		_createdBadges = true;
	}

	public static void AddAccessoryBadge(StoreItem item, string buttonName = "Collect")
	{
		Character instance = UISingletonScreen<Character>.Instance;
		int underscoreIndex = item.Name.IndexOf('_');
		string characterName = item.Name.Substring(0, underscoreIndex);
		if (characterName.Contains("Character"))
		{
			characterName = characterName.Substring(0, characterName.Length - "Character".Length);
		}
		else
		{
			characterName = null;
		}
		string accessoryName = new string(characterName?.ToCharArray());
		int itemIndex = Array.IndexOf(SingletonMonoBehaviour<CharacterManager>.Instance.CharacterNames, characterName);
		StoreItem storeItem = StoreManager.Instance.GetStoreItem($"Character{itemIndex:00}", StoreManager.Instance.GetStoreFront("Character"));
	}

	private void DebugOpenRateMe()
	{
		UISingletonScreen<RateMeScreen>.Instance.ShowMenu();
	}

	public void ShowVideoAd()
	{
		if (MenuAdAvailable())
		{
			SingletonMonoBehaviour<HugoAdverts>.Instance.DisplayAdvert(HugoAdverts.AdSector.MENU_OFFERS, AdDisplayCallback);
		}
	}

	/// <summary>
	/// On failure a localised error message is shown. On success the mystery box manager gives the
	/// video reward, and the LastGemVideoCount setting is logged as a metrics event. Both paths
	/// re-check availability, so the button hides when no further ad can be shown.
	/// </summary>
	private void AdDisplayCallback(AdvertDisplayResult lResult)
	{
		if (lResult != AdvertDisplayResult.Success)
		{
			UISingletonScreen<Message>.Instance.DisplaySimpleMessage(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation("Error_Title"), SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation("NoAd"));
		}
		else
		{
			SingletonMonoBehaviour<MysteryBox.MysteryBoxManager>.Instance.RewardDailyVideoAd();
			int value = 0;
			SingletonMonoBehaviour<User>.Instance.GetSetting("LastGemVideoCount", out value);
			MetricsManager.LogGoogleEvent("DailyVideoAd", "Count", value);
		}
		UpdateAdvertAvailable();
	}

	/// <summary>
	/// FreeRewardType true shows the gems icon; otherwise the mystery box icon is shown.
	/// </summary>
	public void SetVideoReward()
	{
		if (SingletonMonoBehaviour<MysteryBox.MysteryBoxManager>.Instance.FreeRewardType())
		{
			m_watchVideoIconGems.SetActive(true);
			m_watchVideoIconMysteryBox.SetActive(false);
		}
		else
		{
			m_watchVideoIconGems.SetActive(false);
			m_watchVideoIconMysteryBox.SetActive(true);
		}
	}

	/// <summary>
	/// The tile is toggled only when its state differs, and the notification grid then lays out
	/// again.
	/// </summary>
	public void SetDoubleCoinPromoVisible(bool lEnabled)
	{
		if (m_DoubleCoinTimerTile.activeInHierarchy != lEnabled)
		{
			m_DoubleCoinTimerTile.SetActive(lEnabled);
			m_NotificationGrid.repositionNow = true;
		}
	}

	/// <summary>
	/// The double-coin label is looked up lazily, so the call that finds it only caches it and
	/// later calls write the text. The tile is hidden once the promo timer is invalid or its items
	/// have been purchased.
	/// </summary>
	public void UpdateNotificationTiles()
	{
		if (m_DoubleCoinTimerTile.activeInHierarchy)
		{
			if (m_DoubleCoinTimerLabel == null)
			{
				m_DoubleCoinTimerLabel = m_DoubleCoinTimerTile.GetComponentInChildren<UILabel>();
			}
			else if (DoubleCoinsPromoPopup.IsTimerValid() && !DoubleCoinsPromoPopup.ItemsPurchased())
			{
				m_DoubleCoinTimerLabel.text = DoubleCoinsPromoPopup.GetTimeRemainingAsString();
			}
			else
			{
				SetDoubleCoinPromoVisible(false);
			}
		}
		m_HardDiscountCountdown.Update();
		m_ReviveDiscountCountdown.Update();
		for (int i = 0; i < m_PromoPopupNotifications.Length; i++)
		{
			m_PromoPopupNotifications[i].Update();
		}
	}

	public void SetOutfitPromoVisible(bool lEnabled)
	{
		if (m_OutfitTimerTile.activeInHierarchy != lEnabled)
		{
			m_OutfitTimerTile.SetActive(lEnabled);
			m_NotificationGrid.repositionNow = true;
		}
	}

	public void OpenShopMain()
	{
		ShopMain shopMain = ShopBaseSingleton<ShopMain>.Instance;
		ShopMain.OpenOptions options = new ShopMain.OpenOptions
		{
			openTab = ShopBase.ETabs.Sales,
			isPopup = false
		};
		shopMain.ShowMenuWithOptions(options);
	}

	public void OpenDoublerPromoWindow()
	{
		UISingletonScreen<DoubleCoinsPromoPopup>.Instance.ShowMenu();
	}

	public void OpenHardDiscountPopup()
	{
		m_HardDiscountPopup.ShowMenu();
	}

	public void OpenReviveDiscountPopup()
	{
		m_ReviveDiscountPopup.ShowMenu();
	}

	/// <summary>
	/// Sets up the purchase tutorial UI and hides its blackout. It then adds a double-click handler
	/// that calls NextStep by name to the tutorial clone's UIEventTrigger and clears the click
	/// handlers of the clone's button.
	/// </summary>
	public void HideBlackout()
	{
		UISingletonScreen<PurchaseTutorial>.Instance.SetupTutorialUI();
		UISingletonScreen<PurchaseTutorial>.Instance.blackoutPrefab.SetActive(value: false);
		UIEventTrigger eventTrigger = UISingletonScreen<PurchaseTutorial>.Instance.clone.GetComponentInChildren<UIEventTrigger>();
		UIButton button = UISingletonScreen<PurchaseTutorial>.Instance.clone.GetComponentInChildren<UIButton>();
		eventTrigger.onDoubleClick.Add(new EventDelegate(UISingletonScreen<PurchaseTutorial>.Instance, "NextStep"));
		button.onClick.Clear();
	}

	/// <summary>
	/// Restores normal time scale and vehicle control, then advances the purchase tutorial.
	/// </summary>
	public void ResetTime()
	{
		Time.timeScale = 1f;
		SingletonMonoBehaviour<HugoController>.Instance.ControlState = HugoController.Control.Vehicle;
		UISingletonScreen<PurchaseTutorial>.Instance.NextStep();
	}

	/// <summary>
	/// Time scale is reset to 1 so the intro cutscene runs at normal speed from m_IntroStartTime.
	/// </summary>
	public void PlayEndlessStartCallback()
	{
		Time.timeScale = 1f;
		SingletonMonoBehaviour<CutsceneManager>.Instance.PlayCutscene("GameIntro", false, false);
		SingletonMonoBehaviour<CutsceneManager>.Instance.SetCutsceneTime(m_IntroStartTime);
	}

	/// <summary>
	/// Restart variant: it also shows the best score and starts later in the cutscene, at
	/// m_IntroReStartTime.
	/// </summary>
	public void RestartEndlessStartCallback()
	{
		Time.timeScale = 1f;
		ShowScore();
		SingletonMonoBehaviour<CutsceneManager>.Instance.PlayCutscene("GameIntro", false, false);
		SingletonMonoBehaviour<CutsceneManager>.Instance.SetCutsceneTime(m_IntroReStartTime);
	}

	/// <summary>
	/// The cutscene stays paused while PlayEndless prepares the track, and PlayEndless resumes it.
	/// </summary>
	public void IntroLoad_Callback()
	{
		SingletonMonoBehaviour<CutsceneManager>.Instance.PauseCutscene();
		StartCoroutine(PlayEndless());
	}

	private IEnumerator PlayEndless()
	{
		// The nested enumerator is stepped by hand and each of its values is yielded, so the track
		// preparation runs inside this coroutine and the game resets only after it finishes.
		IEnumerator e = SingletonMonoBehaviour<GameController>.Instance.PrepareTrackForEndless(null, null);
		while (e.MoveNext())
		{
			yield return e.Current;
		}
		// A zero-second wait still defers the rest to a later frame.
		yield return new WaitForSeconds(0f);
		UiInstance.ResetGame();
		SingletonMonoBehaviour<HugoController>.Instance.NewGame();
		SingletonMonoBehaviour<ChallengeManager>.Instance.ResetSingleRunStats();
		SingletonMonoBehaviour<GameController>.Instance.GameIntro();
		if (SingletonMonoBehaviour<GameController>.Instance.tutorialComplete)
		{
			SingletonMonoBehaviour<MissionManager>.Instance.ToastCurrentProgress();
		}
		SingletonMonoBehaviour<MessageManager>.Instance.OnNewRunStarted();
		// Three frame waits, with the asset unload, pickup preparation and dynamic font setup done
		// after the first one, so the heavy work falls between frames before the cutscene resumes.
		for (int i = 0; i < 3; i++)
		{
			if (i == 1)
			{
				Resources.UnloadUnusedAssets();
				SingletonMonoBehaviour<PickupManager>.Instance.PreparePickups();
				UiInstance.PrepareDynamicFont();
			}
			yield return new WaitForSeconds(0f);
		}
		SingletonMonoBehaviour<CutsceneManager>.Instance.ResumeCutscene();
	}

	private void ShowScore()
	{
		// The score's parent object is shown here and hidden again by IntroCleanup_Invoke.
		m_ScoreTextMesh.text = SingletonMonoBehaviour<User>.Instance.BestScore.ToString();
		m_ScoreTextMesh.transform.parent.gameObject.SetActive(true);
	}

	public void IntroCutsceneEndCallback()
	{
		// Invoke calls IntroCleanup_Invoke by name 1.5 seconds after the endless run starts, so
		// that method must keep its name.
		Invoke("IntroCleanup_Invoke", 1.5f);
		SingletonMonoBehaviour<GameController>.Instance.StartEndless();
	}

	public void IntroCleanup_Invoke()
	{
		SingletonMonoBehaviour<CutsceneManager>.Instance.StopCutscene();
		m_ScoreTextMesh.transform.parent.gameObject.SetActive(false);
	}

	public void ChangeOutfitCallback()
	{
		UISingletonScreen<Character>.Instance.ShowOutfitScreen();
	}

	public void ChangeTrolleyCallback()
	{
		UISingletonScreen<Character>.Instance.ShowTrolleyScreen();
	}

	public void BoostsCallback()
	{
		UISingletonScreen<Character>.Instance.ShowBoostScreen();
	}

	public void StoreCallback()
	{
		ShopBaseSingleton<ShopMain>.Instance.ShowMenu();
	}

	public void GoalsCallback()
	{
		UISingletonScreen<GoalsMenu>.Instance.ShowMenu();
	}

	public void IAPTestCallback()
	{
		UISingletonScreen<DoubleGemsPopup>.Instance.ShowMenu();
	}

	public void OpenFriendsLeaderboardCallback()
	{
		UISingletonScreen<FriendsLeaderboard>.Instance.ShowMenu();
	}

	public void CraftingCallback()
	{
		UISingletonScreen<CraftingPage>.Instance.ShowMenu();
	}

	/// <summary>
	/// The handler only sets a flag, and only while this screen is in the stack; Update performs
	/// the rebuild.
	/// </summary>
	private void OnCloudDataDownloaded()
	{
		if (UIScreen.IsScreenInStack(this))
		{
			m_ResetMenu = true;
		}
	}
}
