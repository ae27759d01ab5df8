/*
 * Tests of MessageManager and of the screens and config it uses. Probe is a message screen whose
 * readiness the test sets and which records its setups and data. Space is an always-open message
 * space named Menu. Messages(pMax) builds a user, config, the Menu space, probes for PanelA and
 * PanelB, and a manager with types A then B in priority order, shows the space and runs a frame.
 * Tests then queue messages and step frames to see which probe becomes active. Server data comes
 * from temp JSON files set on FuzzNetServer and cleared in Dispose. The remaining tests cover
 * global and static config, the rate screen and the last-played helper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FuzzNet;
using MessageScreens;
using UnityEngine;
using Xunit;

public class MessagesTests : SceneTest
{
	// A message screen whose readiness the test sets; it keeps the data it was set up with.
	class Probe : UIScreen, IMessage
	{
		/// <summary>
		/// NewProbe sets this to the panel name, which the type's messagePanelName ("Panel" plus
		/// the type name) must match.
		/// </summary>
		public string m_Name;
		public bool m_Ready = true;
		public int m_Setups;
		public object m_Data;
		protected override string m_ScreenName { get { return m_Name; } }
		/// <summary>
		/// Counts each setup and keeps the latest messageData.
		/// </summary>
		public void MessageSetup(MessageManager.MessageData pMsg) { m_Setups++; m_Data = pMsg.messageData; }
		public bool ReadyToDisplayMessage() { return m_Ready; }
		public void OnMessageManagerWillShow() { }
		/// <summary>
		/// Supplies "test" as the data when TestMessage forces this type.
		/// </summary>
		public void OnTestMessage(out object pData) { pData = "test"; }
		bool IMessage.IsScreenActive { get { return IsScreenActive; } }
	}

	class Space : UIScreen, IMessageManagerSpace
	{
		protected override string m_ScreenName { get { return "Menu"; } }
		public bool AllowMessageManagerMessages { get { return true; } }
		public string MessageManagerSpaceName { get { return "Menu"; } }
	}

	GameObject m_UI;
	User m_User;
	MessageManager m_Mgr;
	Probe m_A, m_B;

	public MessagesTests()
	{
		// HasRated is static, so it is cleared to keep the rate screen ready in every test.
		RateThisApp.HasRated = false;
		m_UI = new GameObject("UI");
		m_UI.AddComponent<UI>();
	}

	public override void Dispose()
	{
		FuzzNetServer.StaticDataFile = FuzzNetServer.StaticConfigFile = null;
		base.Dispose();
	}

	// A screen under the UI root with its panel (named pPanel) beneath it.
	T Screen<T>(string pPanel) where T : UIScreen
	{
		// The panel goes under a parent named pPanel plus "Screen", which sits under the UI root.
		// The panel starts inactive, and the screen component goes on the parent.
		GameObject lPanel = new GameObject(pPanel);
		lPanel.AddComponent<UIPanel>();
		lPanel.transform.parent = new GameObject(pPanel + "Screen").transform;
		lPanel.transform.parent.parent = m_UI.transform;
		lPanel.SetActive(false);
		return lPanel.transform.parent.gameObject.AddComponent<T>();
	}

	Probe NewProbe(string pPanel)
	{
		Probe lProbe = Screen<Probe>(pPanel);
		lProbe.m_Name = pPanel;
		return lProbe;
	}

	static MessageManager.MessageTypeData Type(string pName)
	{
		// Each type gets one enabled screen entry in the Menu space whose panel is "Panel" plus
		// the name; for example, A gives PanelA.
		return new MessageManager.MessageTypeData { typeName = pName, screenData = { new MessageManager.ScreenData { enabled = true, presentationSpaceName = "Menu", messagePanelName = "Panel" + pName } } };
	}

	/// <summary>
	/// These look up by typeName on every access because server overrides can reorder the list.
	/// </summary>
	MessageManager.MessageTypeData A { get { return m_Mgr.MessagePriorities.Find(t => t.typeName == "A"); } }
	MessageManager.MessageTypeData B { get { return m_Mgr.MessagePriorities.Find(t => t.typeName == "B"); } }

	// The menu (a message space) on top, message types A before B shown on probes, a space limit of pMax.
	void Messages(int pMax)
	{
		m_User = new GameObject("User").AddComponent<User>();
		new GameObject("Config").AddComponent<HTR2GlobalConfig>();
		Space lSpace = Screen<Space>("Menu");
		m_A = NewProbe("PanelA");
		m_B = NewProbe("PanelB");
		m_Mgr = new GameObject("Messages").AddComponent<MessageManager>();
		// pMax caps messages per visit to Menu. With 0, only a type with ignoreMessageLimit gets
		// through.
		m_Mgr.m_MsgSpaceData = new[] { new MessageManager.MessageSpaceData { m_SpaceName = "Menu", m_MaxMessagesPerSpace = pMax } };
		m_Mgr.MessagePriorities = new List<MessageManager.MessageTypeData> { Type("A"), Type("B") };
		m_Mgr.SetTutorialComplete(true);
		lSpace.ShowMenu();
		RunFrames(1, 0.1f);
	}

	static string Json(string pJson)
	{
		string lFile = Path.GetTempFileName();
		File.WriteAllText(lFile, pJson);
		return lFile;
	}

	static long NowMs { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); } }

	[Fact]
	public void CreateMessageQueuesAKnownTypeOnceAndSetsUpItsPanels()
	{
		Messages(5);
		// Each CreateMessage of a known type runs MessageSetup, twice here. The unknown type is
		// only logged.
		m_Mgr.CreateMessage("A", 7);
		m_Mgr.CreateMessage("A", 8);
		m_Mgr.CreateMessage("Nope");
		Assert.Equal(2, m_A.m_Setups);
		Assert.Contains("[MessageManager] Unknown messageType: Nope", m_Logs);
		RunFrames(1, 0.1f);
		Assert.True(m_A.IsScreenActive);
		// After the shown probe is hidden, it does not come back on the next frame.
		m_A.HideMenu();
		RunFrames(1, 0.1f);
		Assert.False(m_A.IsScreenActive);
	}

	[Fact]
	public void UpdateShowsTheHighestPriorityMessageAndHidingItsPanelClosesIt()
	{
		// With a limit of 1, A shows ahead of B even though A was queued second.
		Messages(1);
		m_Mgr.CreateMessage("B");
		m_Mgr.CreateMessage("A");
		RunFrames(1, 0.1f);
		Assert.True(m_A.IsScreenActive);
		Assert.False(m_B.IsScreenActive);
		// Hiding A stores its close time in ms under MM_A, checked to be within 5 s of now. B
		// shows only after MarkSpaceAsVisited.
		m_A.HideMenu();
		long lClosed;
		Assert.True(m_User.GetSetting("MM_A", out lClosed));
		Assert.InRange(NowMs - lClosed, 0, 5000);
		RunFrames(1, 0.1f);
		Assert.False(m_B.IsScreenActive);
		m_Mgr.MarkSpaceAsVisited("Menu");
		RunFrames(1, 0.1f);
		Assert.True(m_B.IsScreenActive);
	}

	[Theory, InlineData("entry"), InlineData("limit"), InlineData("blackout"), InlineData("runs"),
		InlineData("hours"), InlineData("firstVisit"), InlineData("tutorial"), InlineData("notReady")]
	public void EachRuleHoldsBackTheMessageAndTheNextOneShows(string pRule)
	{
		// Each case makes A ineligible while B, second in priority, still shows. The cases are:
		// A's screen entry is disabled; the limit is 0 with B exempt; A's blackout of 2 is set
		// with A closed an hour ago; A needs 3 runs when only 2 were made; A needs 2 hours; A is
		// barred on first visit; the tutorial is incomplete with only B allowed before it; A's
		// probe is not ready.
		Messages(pRule == "limit" ? 0 : 5);
		switch (pRule)
		{
			case "entry": A.screenData[0].enabled = false; break;
			case "limit": B.ignoreMessageLimit = true; break;
			case "blackout": A.displayBlackout = 2; m_User.SetSetting("MM_A", NowMs - 3600000L); break;
			case "runs": A.firstShownRuns = 3; m_User.SetSetting("NumberOfRuns", 2); break;
			case "hours": A.firstShownHours = 2; break;
			case "firstVisit": A.screenData[0].showOnFirstVisit = false; break;
			case "tutorial": m_Mgr.SetTutorialComplete(false); B.allowBeforeTutorial = true; break;
			case "notReady": m_A.m_Ready = false; break;
		}
		m_Mgr.CreateMessage("A");
		m_Mgr.CreateMessage("B");
		RunFrames(1, 0.1f);
		Assert.False(m_A.IsScreenActive);
		Assert.True(m_B.IsScreenActive);
	}

	[Fact]
	public void AShowDelayShowsTheMessageLaterOrPutsItBackAtTheFront()
	{
		Messages(5);
		// With a delay of 2 and time scale 0, A is not shown after 1 s but is after 3 s.
		A.screenData[0].showDelay = 2;
		Time.timeScale = 0;
		m_Mgr.CreateMessage("A");
		RunFrames(1, 1f);
		Assert.False(m_A.IsScreenActive);
		RunFrames(2, 1f);
		Assert.True(m_A.IsScreenActive);
		m_A.HideMenu();
		m_Mgr.CreateMessage("A");
		RunFrames(1, 1f);
		// A screen covering the space after the delay has started holds A back. Once the cover
		// hides, A shows within three frames.
		Probe lCover = NewProbe("Cover");
		lCover.ShowMenu();
		RunFrames(2, 1f);
		Assert.False(m_A.IsScreenActive);
		lCover.HideMenu();
		RunFrames(3, 1f);
		Assert.True(m_A.IsScreenActive);
	}

	[Fact]
	public void RemoveIfNotReadyDropsAMessageThatIsNotReady()
	{
		Messages(5);
		// A's not-ready frame drops it because of removeIfNotReady. B, without that flag, stays
		// queued and shows once ready.
		A.removeIfNotReady = true;
		m_A.m_Ready = m_B.m_Ready = false;
		m_Mgr.CreateMessage("A");
		m_Mgr.CreateMessage("B");
		RunFrames(1, 0.1f);
		m_A.m_Ready = m_B.m_Ready = true;
		RunFrames(1, 0.1f);
		Assert.False(m_A.IsScreenActive);
		Assert.True(m_B.IsScreenActive);
	}

	[Fact]
	public void MarkSpaceAsVisitedAppliesServerOverridesOncePerUpdate()
	{
		Messages(5);
		FuzzNetServer.StaticDataFile = Json("""
			{"MessageManagement":{"MessageSpaceData":[{"SpaceName":"Menu","MaxMessagesPerSpace":2}],"MessageData":[{"MessageType":"b","MinRuns":3,"IgnoreMessageLimit":true,"ScreenData":[{"SpaceName":"Menu","ShowDelay":1.5}]}]}}
			""");
		HTR2GlobalConfig.Instance.UpdateFromServer();
		m_Mgr.MarkSpaceAsVisited("Menu");
		// The override's "b" matches type B, which moves ahead of A. A, which is absent from the
		// server data, is disabled. The space limit becomes 2, and B takes min runs 3, the limit
		// exemption, delay 1.5 and an enabled entry.
		Assert.Equal(new[] { "B", "A" }, m_Mgr.MessagePriorities.Select(t => t.typeName));
		Assert.True(A.disabled);
		Assert.Equal(2, m_Mgr.m_MsgSpaceData[0].m_MaxMessagesPerSpace);
		Assert.Equal(3f, B.firstShownRuns);
		Assert.True(B.ignoreMessageLimit);
		Assert.Equal(1.5f, B.screenData[0].showDelay);
		Assert.True(B.screenData[0].enabled);
		// A hand re-enable survives the next visit. The overrides are applied again, disabling A,
		// only after another UpdateFromServer.
		A.disabled = false;
		m_Mgr.MarkSpaceAsVisited("Menu");
		Assert.False(A.disabled);
		HTR2GlobalConfig.Instance.UpdateFromServer();
		m_Mgr.MarkSpaceAsVisited("Menu");
		Assert.True(A.disabled);
	}

	[Fact]
	public void TestMessageForcesOneTypeThroughTheRules()
	{
		Messages(1);
		// A closed just now is inside its blackout. Even so, TestMessage hides the showing B, sets
		// A up with the probe's "test" data, shows it on the next frame and clears the pending
		// flag.
		A.displayBlackout = 5;
		m_User.SetSetting("MM_A", NowMs);
		m_Mgr.CreateMessage("B");
		RunFrames(1, 0.1f);
		m_Mgr.TestMessage("A");
		Assert.False(m_B.IsScreenActive);
		Assert.Equal("test", m_A.m_Data);
		RunFrames(1, 0.1f);
		Assert.True(m_A.IsScreenActive);
		Assert.False(m_Mgr.IsDebugMessagePending);
	}

	[Fact]
	public void TryPrepareNextMessageScreenHandsBackTheScreen()
	{
		Messages(5);
		m_Mgr.CreateMessage("B");
		UIScreen lScreen;
		// An unknown space returns false. For Menu, B's probe comes back but is not activated.
		Assert.False(m_Mgr.TryPrepareNextMessageScreen("Nowhere", out lScreen));
		Assert.True(m_Mgr.TryPrepareNextMessageScreen("Menu", out lScreen));
		Assert.Same(m_B, lScreen);
		Assert.False(m_B.IsScreenActive);
	}

	[Fact]
	public void OnNewRunStartedCountsARunOnceBothTutorialsAreComplete()
	{
		Messages(5);
		new GameObject("Game").AddComponent<GameController>().tutorialComplete = true;
		Screen<PurchaseTutorial>("PurchaseTutorial");
		// The purchase tutorial is not yet complete, so this run is not counted. After the setting
		// is set the second call counts, giving NumberOfRuns 1.
		m_Mgr.OnNewRunStarted();
		m_User.SetSetting("PurchaseTutorialComplete", 1);
		m_Mgr.OnNewRunStarted();
		int lRuns;
		m_User.GetSetting("NumberOfRuns", out lRuns);
		Assert.Equal(1, lRuns);
	}

	[Fact]
	public void GlobalConfigReadsEachKeyOrGivesItsDefault()
	{
		HTR2GlobalConfig lConfig = new GameObject("Config").AddComponent<HTR2GlobalConfig>();
		Func<object[]> lRead = () => new object[] { lConfig.MaxFreeVideos(), lConfig.MaxSaveMeVideos(), lConfig.SeasonalPromoStartTime(), lConfig.SeasonalPromoEndTime(), lConfig.NewContentVersion(),
			lConfig.GoldOnCraftingFail(), lConfig.GetMysteryBoxRewards().Count, lConfig.FacebookRewards().Length, lConfig.DailyRewardList().Length, lConfig.ItempPromoList()?.Count, lConfig.MessageManagementData == null };
		Assert.Null(lConfig.GetScoreProgressLevels());
		// Before any server data each getter gives its default, listed in lRead order; for
		// example, -1 for both promo times, null for ItempPromoList and no MessageManagementData.
		Assert.Equal(new object[] { 0, 1, -1L, -1L, 0, -1, 0, 0, 0, null, true }, lRead());
		int lUpdates = 0;
		lConfig.OnValuesUpdated += () => lUpdates++;
		FuzzNetServer.StaticDataFile = Json("""
			{"ScoreProgressLevels":[{"targetPoints":100,"mysteryBoxType":"Tier2"},{"targetPoints":200,"mysteryBoxType":"Gold"}],"MysteryBox_Tier1":[{"id":"Coins","quantityMin":1,"quantityMax":5,"probability":1},{"id":"Gems","quantityMin":2,"quantityMax":3,"probability":3.0}],"FacebookRewards":[{"quantity":50,"rewardType":"gems"}],"MaxFreeVideos":3,"MaxSaveMeVideos":2,"SeasonalPromoStartTime":1000,"SeasonalPromoEndTime":2000,"DailyRewards":["Coins","Kart"],"ItemPromo":[4,5],"NewContentVersion":7,"GoldOnCraftingFail":25,"MessageManagement":{}}
			""");
		// OnValuesUpdated fires once for this UpdateFromServer.
		lConfig.UpdateFromServer();
		Assert.Equal(1, lUpdates);
		HTR2GlobalConfig.ScoreProgressLevel[] lLevels = lConfig.GetScoreProgressLevels();
		Assert.Equal(new[] { 100, 200 }, lLevels.Select(l => l.targetPoints));
		// "Gold" is not a known box type, so it is logged and read as Tier0.
		Assert.Equal(new[] { MysteryBox.EMysteryBoxType.Tier2, MysteryBox.EMysteryBoxType.Tier0 }, lLevels.Select(l => l.mysteryBoxType));
		Assert.Contains(m_Logs, l => l.StartsWith("Could not parse mysteryBoxType: Gold"));
		MysteryBox.BoxData lBox = lConfig.GetMysteryBoxRewards().Single();
		Assert.Equal(MysteryBox.EMysteryBoxType.Tier1, lBox.type);
		// The probabilities 1 and 3.0 are normalised by their sum of 4 into weights 0.25 and 0.75.
		// Lower-case "gems" maps to Gems.
		Assert.Equal(new[] { 0.25f, 0.75f }, lBox.prizes.Select(p => p.probabilityWeight));
		Assert.Equal(FacebookReward.ERewardType.Gems, lConfig.FacebookRewards().Single().rewardType);
		Assert.Equal(new object[] { 3, 2, 1000L, 2000L, 7, 25, 1, 1, 2, 2, false }, lRead());
		Assert.Equal(new[] { "Coins", "Kart" }, lConfig.DailyRewardList());
		Assert.Equal(new List<int> { 4, 5 }, lConfig.ItempPromoList());
	}

	[Fact]
	public void UpdatePopupIsReadyOnlyWhenTheRequiredVersionIsNewer()
	{
		HTR2StaticConfig lConfig = new GameObject("Static").AddComponent<HTR2StaticConfig>();
		UpdateAvailablePopup lPopup = Screen<UpdateAvailablePopup>("UpdateAvailable");
		Screen<RateMeScreen>("RateThisApp").m_RatingGooglePlayURL = "market://htr2";
		FuzzNetServer.StaticConfigFile = Json("""{"requiredServerVersion":"1.0.0"}""");
		// The popup is not ready when the required version is 1.0.0 but is ready at 1.0.1.
		// Clicking update logs the URL taken from the rate screen's field.
		lConfig.UpdateStaticConfig();
		Assert.False(lPopup.ReadyToDisplayMessage());
		FuzzNetServer.StaticConfigFile = Json("""{"requiredServerVersion":"1.0.1"}""");
		lConfig.UpdateStaticConfig();
		Assert.True(lPopup.ReadyToDisplayMessage());
		lPopup.OnUpdateClicked();
		Assert.Contains("market://htr2", m_Logs);
	}

	[Fact]
	public void RateButtonsCloseTheScreenLogAndMarkRated()
	{
		new GameObject("Metrics").AddComponent<MetricsManager>();
		RateMeScreen lRate = Screen<RateMeScreen>("RateThisApp");
		lRate.m_RatingGooglePlayURL = "market://htr2";
		Assert.True(lRate.ReadyToDisplayMessage());
		lRate.ShowMenu();
		// Later closes the screen without marking it rated. Yes logs the URL and a Close metric,
		// keeps the screen up for one frame, then closes it and marks it rated.
		lRate.RateLaterCallback();
		Assert.False(lRate.IsScreenActive || RateThisApp.HasRated);
		lRate.ShowMenu();
		lRate.RateYesCallback();
		Assert.Equal(new[] { "[Metrics] Rate {Later:1}", "market://htr2", "[Metrics] Rate {Close:1}" }, m_Logs);
		Assert.True(lRate.IsScreenActive);
		RunFrames(1, 0.1f);
		Assert.False(lRate.IsScreenActive);
		Assert.True(RateThisApp.HasRated);
		RateThisApp.HasRated = false;
		lRate.ShowMenu();
		// No closes the screen and marks it rated at once. The Yes and No metrics are logged after
		// the first three lines.
		lRate.RateNoCallback();
		Assert.False(lRate.IsScreenActive);
		Assert.True(RateThisApp.HasRated);
		Assert.Equal(new[] { "[Metrics] Rate {Yes:1}", "[Metrics] Rate {No:1}" }, m_Logs.Skip(3));
	}

	[Fact]
	public void LastPlayedHelperLogsGapsOverFiveMinutes()
	{
		// The helper exists before User and MetricsManager, and once they appear a frame stores a
		// tick.
		LastPlayedHelper lHelper = new GameObject("LastPlayed").AddComponent<LastPlayedHelper>();
		RunFrames(2, 0.1f);
		User lUser = new GameObject("User").AddComponent<User>();
		new GameObject("Metrics").AddComponent<MetricsManager>();
		RunFrames(1, 0.1f);
		long lTick;
		Assert.True(lUser.GetSetting("LastPlayHelperTick", out lTick));
		// A resume 4 minutes after the stored tick logs nothing and leaves the tick as it was.
		long lShort = DateTime.Now.AddMinutes(-4).Ticks;
		lUser.SetSetting("LastPlayHelperTick", lShort);
		lHelper.SendMessage("OnApplicationPause", false);
		lUser.GetSetting("LastPlayHelperTick", out lTick);
		Assert.Equal(lShort, lTick);
		// A resume 30 hours later logs the "Within 2 Days" bucket and resets the tick to now,
		// checked to within one second.
		lUser.SetSetting("LastPlayHelperTick", DateTime.Now.AddHours(-30).Ticks);
		lHelper.SendMessage("OnApplicationPause", false);
		Assert.Equal(new[] { "[Metrics] TimeBetweenSessions {Within 2 Days:1}" }, m_Logs);
		lUser.GetSetting("LastPlayHelperTick", out lTick);
		Assert.InRange(DateTime.Now.Ticks - lTick, 0, TimeSpan.TicksPerSecond);
	}
}
