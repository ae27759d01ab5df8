/*
 * Covers menu components: badge paths on buttons, counting score labels, clipped progress bars,
 * the coin display, daily challenge tiles, mission cards, tween anchoring, the screen stack with
 * its message box, and localisation. Objects come from the inherited Add and Make helpers, time
 * advances through PlayerLoop.RunFrame or RunFrames, and private state is read by member name
 * through Get. NewUI builds a UI whose named panels start inactive, so activation can be observed.
 * Badge tests follow one order: create the buttons and the manager, add paths and finalize them by
 * reflection, display the panels, then inspect the badge child placed on each button.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class UiTests : SceneTest
{
	static UI NewUI(params string[] pPanels)
	{
		// Every named panel is parented under the UI and switched off.
		UI lUI = Add<UI>("UI");
		foreach (string lName in pPanels)
			Add<UIPanel>(lName, lUI).gameObject.SetActive(false);
		return lUI;
	}

	static BadgeComponent BadgeButton(UI pUI, string pPanel, string pName)
	{
		// The button is placed under the named panel, and its identifier equals its object name,
		// which is what AddPath matches.
		BadgeComponent lButton = Add<BadgeComponent>(pName, pUI.GetPanel(pPanel));
		lButton.gameObject.AddComponent<UIWidget>();
		lButton.BadgeIdentifier = pName;
		return lButton;
	}

	/// <summary>
	/// The badge is taken to be the button's first child; null means no badge is attached.
	/// </summary>
	static GameObject BadgeOn(Component pButton) => pButton.transform.childCount > 0 ? pButton.transform.GetChild(0).gameObject : null;

	static BadgeManager.BadgePath Finalize(BadgeManager.BadgePath pPath)
	{
		// FinalizePath is non-public, so it is invoked through reflection on the given path.
		typeof(BadgeManager.BadgePath).GetMethod("FinalizePath", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pPath, null);
		return pPath;
	}

	static BadgeManager NewBadgeManager()
	{
		BadgeManager lManager = Add<BadgeManager>("Badges");
		lManager.basicBadge = new GameObject("Badge");
		PlayerLoop.RunFrame(0.02f);
		return lManager;
	}

	[Fact]
	public void BadgeManagerStoresPathsOnceAttachesBadgesAndClearsAPath()
	{
		UI lUI = NewUI("Home", "Shop");
		BadgeComponent lShop = BadgeButton(lUI, "Home", "ShopButton");
		BadgeComponent lCoins = BadgeButton(lUI, "Shop", "CoinsButton");
		BadgeManager lManager = NewBadgeManager();
		// The first two calls describe the same two steps, so only one is stored; lOther differs
		// in its second step, giving two stored paths.
		var lPath = Finalize(lManager.AddPath("Home", "ShopButton", BadgeManager.EBadgeType.BasicBadge).AddPath("Shop", "CoinsButton"));
		Finalize(lManager.AddPath("Home", "ShopButton", BadgeManager.EBadgeType.BasicBadge).AddPath("Shop", "CoinsButton"));
		var lOther = Finalize(lManager.AddPath("Home", "ShopButton", BadgeManager.EBadgeType.BasicBadge).AddPath("Shop", "GemsButton"));
		Assert.Equal(2, Get<List<BadgeManager.BadgePath>>(lManager, "_paths").Count);
		var lStep = Get<List<BadgeManager.ScreenButtonReferenceWithCallback>>(lPath, "Path")[0];
		// Paths that start at the same panel share one ScreenRef object.
		Assert.Same(lStep.ScreenRef, Get<List<BadgeManager.ScreenButtonReferenceWithCallback>>(lOther, "Path")[0].ScreenRef);

		lUI.DisplayPanel("Home", true);
		lUI.DisplayPanel("Shop", true);
		Assert.True(BadgeOn(lShop).activeSelf && BadgeOn(lCoins).activeSelf);

		// Clicking the last step removes its badge and its path, and the shared first step's
		// RefCount drops from 2 to 1.
		lCoins.gameObject.SendMessage("OnClick");
		PlayerLoop.RunFrame(0.02f);
		Assert.Null(BadgeOn(lCoins));
		Assert.Single(Get<List<BadgeManager.BadgePath>>(lManager, "_paths"));
		Assert.Equal(1, lStep.ScreenRef.RefCount);
	}

	[Fact]
	public void BadgeStepShowsOnlyWhileItAndEarlierStepsPass()
	{
		UI lUI = NewUI("Map", "Garage");
		BadgeComponent lFirst = BadgeButton(lUI, "Map", "GarageButton");
		BadgeComponent lSecond = BadgeButton(lUI, "Garage", "KartButton");
		BadgeManager lManager = NewBadgeManager();
		bool lFirstPasses = true, lSecondPasses = false;
		// Each step gets a predicate; the second badge shows only while both the first and second
		// predicates pass.
		Finalize(lManager.AddPath("Map", "GarageButton", BadgeManager.EBadgeType.BasicBadge, r => lFirstPasses).AddPath("Garage", "KartButton", r => lSecondPasses));
		lUI.DisplayPanel("Map", true);
		lUI.DisplayPanel("Garage", true);
		Assert.True(BadgeOn(lFirst).activeSelf);
		Assert.False(BadgeOn(lSecond).activeSelf);

		lSecondPasses = true;
		lManager.RefreshBadgeVisibility();
		Assert.True(BadgeOn(lSecond).activeSelf);
		lFirstPasses = false;
		lManager.RefreshBadgeVisibility();
		// Failing the first step hides both badges, even though the second predicate still passes.
		Assert.False(BadgeOn(lFirst).activeSelf || BadgeOn(lSecond).activeSelf);
	}

	[Fact]
	public void BlurCounterCountsUpDimmedThenShowsTheTarget()
	{
		UILabel lScore = Add<UILabel>("Score");
		UILabel[] lBlurs = { Add<UILabel>("Blur1"), Add<UILabel>("Blur2") };
		AudioSource lLoop = Add<AudioSource>("Loop");
		BlurCounter lCounter = Make<BlurCounter>("Counter", "m_PrimaryLabel", lScore, "m_BlurLabels", lBlurs,
			"m_AlphaNormal", 1f, "m_AlphaCounting", 0.5f, "m_ScoreCountLoop", lLoop);
		int lDone = 0;
		// Counts 0 to 100 over 1 s. After 0.2 s the text is somewhere between, the label is dimmed
		// to 0.5, and a blur label mirrors the score.
		lCounter.CountUp(0, 100, 1f, () => lDone++);
		RunFrames(10, 0.02f);
		Assert.InRange(int.Parse(lScore.text), 2, 98);
		Assert.Equal(0.5f, lScore.alpha);
		Assert.True(lBlurs[1].gameObject.activeSelf);
		Assert.Equal(lScore.text, lBlurs[1].text);
		// At 1.4 s the target 100 shows at full alpha, blurs and the loop are hidden, and the
		// callback has run once.
		RunFrames(60, 0.02f);
		Assert.Equal("100", lScore.text);
		Assert.Equal(1f, lScore.alpha);
		Assert.False(lBlurs[0].gameObject.activeSelf || lLoop.gameObject.activeSelf);
		Assert.Equal(1, lDone);

		// A zero duration finishes at once and calls back before returning.
		lCounter.CountUp(0, 40, 0f, () => lDone++);
		Assert.Equal("40", lScore.text);
		Assert.Equal(2, lDone);
		lCounter.CountUp(0, 500, 2f, () => lDone++);
		PlayerLoop.RunFrame(0.1f);
		// CompleteCountInstant(false) jumps to 500 but leaves lDone at 2, so the callback is not
		// run.
		lCounter.CompleteCountInstant(false);
		RunFrames(10, 0.1f);
		Assert.Equal("500", lScore.text);
		Assert.Equal(2, lDone);
	}

	[Fact]
	public void ClippedProgressBarPullsTheClipAnchorInByTheUnfilledShare()
	{
		UIPanel lClip = Add<UIPanel>("Clip"), lOver = Add<UIPanel>("Over");
		UIWidget lWidget = Add<UIWidget>("Bar");
		lWidget.width = 200;
		lWidget.height = 40;
		lWidget.gameObject.SetActive(false);
		ClippedProgressBar lBar = lWidget.gameObject.AddComponent<ClippedProgressBar>();
		Set(lBar, "m_ClippingPanel", lClip);
		Set(lBar, "m_NonClippingPanel", lOver);
		lWidget.gameObject.SetActive(true);
		Assert.Equal(UIDrawCall.Clipping.SoftClip, lClip.clipping);
		lBar.SetValue(0.25f);
		PlayerLoop.RunFrame(0.02f);
		// Width 200 at value 0.25 leaves 0.75 unfilled, so the right anchor moves in by 150; a
		// value of 1.5 gives 0, no further than full.
		Assert.Equal(-150, lClip.rightAnchor.absolute);
		lBar.SetValue(1.5f);
		PlayerLoop.RunFrame(0.02f);
		Assert.Equal(0, lClip.rightAnchor.absolute);

		// With timeScale 0, the 1 s change from 1.0 to 0.5 still advances: halfway (-50) after 0.5
		// s and done (-100) after 1.25 s.
		Time.timeScale = 0f;
		lBar.SetValue(0.5f, 1f);
		RunFrames(2, 0.25f);
		Assert.Equal(-50, lClip.rightAnchor.absolute);
		RunFrames(3, 0.25f);
		Assert.Equal(-100, lClip.rightAnchor.absolute);

		Set(lBar, "m_Direction", ClippedProgressBar.eDirection.Vertical);
		lBar.value = 0.25f;
		PlayerLoop.RunFrame(0.02f);
		// Vertical uses the height: 40 * (1 - 0.25) = 30 on the top anchor.
		Assert.Equal(-30, lClip.topAnchor.absolute);
		lBar.SetDepth(3);
		// SetDepth(3) keeps the clipping panel at 3 and places the non-clipping panel one above
		// it.
		Assert.Equal(4, lOver.depth);
		Assert.Equal(3, lClip.depth);
	}

	[Fact]
	public void CoinsContainerShowsAndCountsCoinsAndOpensTheCoinShop()
	{
		Add<User>("User").SetSetting("Currency_Coins", 120);
		UI lUI = NewUI("ShopMain");
		ShopMain lShop = Add<ShopMain>("Shop", lUI);
		CoinsContainer lCoins = Make<CoinsContainer>("Coins", "m_coins", Add<UILabel>("CoinsLabel"));
		Assert.Equal("120", lCoins.m_coins.text);
		// 120 plus 80 over two 1 s frames shows 160 and then 200.
		lCoins.IncrementCoinCount(80);
		PlayerLoop.RunFrame(1f);
		Assert.Equal("160", lCoins.m_coins.text);
		PlayerLoop.RunFrame(1f);
		Assert.Equal("200", lCoins.m_coins.text);

		// The callback pushes the shop screen, shows its panel and selects the coins tab.
		lCoins.AddCoinsCallback();
		Assert.Same(lShop, UIScreen.TopScreen);
		Assert.True(lUI.GetPanel("ShopMain").gameObject.activeSelf);
		Assert.Equal(ShopBase.ETabs.CurrencyCoins, lShop.CurrentTab);
	}

	[Fact]
	public void DailyChallengeTileFillsFocusedAndPlainTiles()
	{
		UILabel lDay = Add<UILabel>("Day"), lWhite = Add<UILabel>("White"), lQuantity = Add<UILabel>("Qty");
		UISprite lBack = Add<UISprite>("Bg");
		GameObject lTick = new GameObject("Tick");
		DailyChallengeTile lTile = Make<DailyChallengeTile>("Tile", "m_DayLabel", lDay, "m_DayLabelWhite", lWhite,
			"m_QuantityLabel", lQuantity, "m_BackgroundSprite", lBack, "m_Tick", lTick);
		RazzleDazzle lSparkle = Add<RazzleDazzle>("Sparkle", lTile);
		PlayerLoop.RunFrame(0.5f);
		Color lRed = new Color(1f, 0f, 0f, 1f);
		// The first call shows the dark day label, the tick, the quantity and the red background
		// at scale 1.25 with the sparkle off; the second shows the white label at scale 1 with the
		// sparkle on.
		lTile.Init("Day 3", true, 25, lRed, true, false);
		Assert.True(lDay.gameObject.activeSelf && !lWhite.gameObject.activeSelf && lTick.activeSelf);
		Assert.Equal("Day 3", lDay.text);
		Assert.Equal("25", lQuantity.text);
		Assert.Equal(lRed, lBack.color);
		Assert.Equal(1.25f, lTile.transform.localScale.x);
		Assert.Equal(Quaternion.identity, lSparkle.transform.localRotation);
		Assert.False(lSparkle.enabled || lSparkle.gameObject.activeSelf);

		lTile.Init("Day 4", false, 5, lRed, false, true);
		Assert.Equal("Day 4", lWhite.text);
		Assert.False(lDay.gameObject.activeSelf);
		Assert.Equal(1f, lTile.transform.localScale.x);
		Assert.True(lSparkle.enabled && lSparkle.gameObject.activeSelf);
	}

	static MissionCard NewCard()
	{
		UIWidget lBase = Add<UIWidget>("Base");
		UIGrid lGrid = Add<UIGrid>("Grid");
		// Five orb children; Init keeps as many as the mission has points.
		for (int i = 0; i < 5; i++)
			new GameObject("Orb").transform.parent = lGrid.transform;
		MissionCard lCard = Make<MissionCard>("Card", "m_AlphaTween", lBase.gameObject.AddComponent<TweenAlpha>(),
			"m_PositionTween", lBase.gameObject.AddComponent<TweenPosition>(), "m_CardBase", lBase, "m_CardColourSprite", Add<UISprite>("Colour"),
			"m_RareColour", new Color(0.5f, 0f, 1f, 1f), "m_GoalLabel", Add<UILabel>("Goal"), "m_ProgressLabel", Add<UILabel>("Progress"),
			"m_Sprite", Add<UISprite>("Icon"), "m_BallGrid", lGrid, "m_ProgressBar", Add<UIWidget>("Bar").gameObject.AddComponent<ClippedProgressBar>(),
			"m_SkipButton", Add<UIButton>("Skip"), "m_Darken", Add<UISprite>("Darken"), "m_RareCorner", new GameObject("Corner"));
		PlayerLoop.RunFrame(2f);
		return lCard;
	}

	[Fact]
	public void MissionCardInitFillsTheCard()
	{
		MissionCard lCard = NewCard();
		// A counter of 3.7 shows as "3/10" in text, while the bar gets the unrounded 0.37.
		Mission lMission = new Mission { m_Text = "Collect {0} coins", m_Target = 10, CurrentCounter = 3.7f, m_Points = 3, m_MissionType = Mission.EMissionType.Rare };
		EventDelegate lSkip = new EventDelegate(() => { });
		lCard.Init(lMission, lSkip);
		PlayerLoop.RunFrame(0.02f);
		Assert.Equal("Collect 10 coins", Get<UILabel>(lCard, "m_GoalLabel").text);
		Assert.Equal("3/10", Get<UILabel>(lCard, "m_ProgressLabel").text);
		Assert.Equal(0.37f, Get<ClippedProgressBar>(lCard, "m_ProgressBar").value, 4);
		Transform lGrid = Get<UIGrid>(lCard, "m_BallGrid").transform;
		Assert.Equal(3, lGrid.childCount);
		// The three remaining orbs are laid out 200 apart from 0.
		Assert.Equal(new[] { 0f, 200f, 400f }, new[] { lGrid.GetChild(0).localPosition.x, lGrid.GetChild(1).localPosition.x, lGrid.GetChild(2).localPosition.x });
		Assert.Equal(new Color(0.5f, 0f, 1f, 1f), Get<UISprite>(lCard, "m_CardColourSprite").color);
		Assert.True(Get<GameObject>(lCard, "m_RareCorner").activeSelf);
		UIButton lButton = Get<UIButton>(lCard, "m_SkipButton");
		Assert.True(lButton.gameObject.activeSelf);
		Assert.Equal(new[] { lSkip }, lButton.onClick);
		Assert.Equal(0f, Get<UIWidget>(lCard, "m_CardBase").alpha);

		lMission.m_MissionType = Mission.EMissionType.Normal;
		// Passing true as the third argument shows the mission as done (10/10, a full bar); Normal
		// type hides the rare corner, and a null delegate hides the skip button.
		lCard.Init(lMission, null, true);
		PlayerLoop.RunFrame(0.02f);
		Assert.Equal("10/10", Get<UILabel>(lCard, "m_ProgressLabel").text);
		Assert.Equal(1f, Get<ClippedProgressBar>(lCard, "m_ProgressBar").value);
		Assert.False(Get<GameObject>(lCard, "m_RareCorner").activeSelf || lButton.gameObject.activeSelf);
	}

	[Fact]
	public void MissionCardTweensRunAndTransitionOutDestroysTheCard()
	{
		MissionCard lCard = NewCard();
		UIWidget lBase = Get<UIWidget>(lCard, "m_CardBase");
		int lFaded = 0;
		// The alpha starts at 0.2, is halfway (0.5) after 1 s with no callback yet, and is 0.8
		// after 1.5 s with the callback run once.
		lCard.TweenAlpha(0.2f, 0.8f, 0.5f, new EventDelegate(() => lFaded++));
		lCard.TweenPosition(Vector3.zero, new Vector3(100f, 0f, 0f));
		Assert.Equal(0.2f, lBase.alpha, 4);
		RunFrames(2, 0.5f);
		Assert.Equal(0.5f, lBase.alpha, 4);
		Assert.Equal(0, lFaded);
		PlayerLoop.RunFrame(0.5f);
		Assert.Equal(0.8f, lBase.alpha, 4);
		Assert.Equal(1, lFaded);
		Assert.Equal(new Vector3(100f, 0f, 0f), lCard.GetCardPos());

		lCard.TransitionOut(0.1f, 0.3f, new Vector3(0f, -50f, 0f));
		// The card survives 0.2 s and is gone by 0.6 s; Unity's == treats a destroyed object as
		// null.
		PlayerLoop.RunFrame(0.2f);
		Assert.True(lCard != null);
		RunFrames(2, 0.2f);
		Assert.True(lCard == null);
	}

	[Fact]
	public void TweenPositionTransformAnchorFeedsTheTargetPositionIntoTheTween()
	{
		Transform lTarget = Add<UIWidget>("Target", Add<UIWidget>("Parent")).transform;
		lTarget.parent.position = new Vector3(10f, 0f, 0f);
		lTarget.localPosition = new Vector3(2f, 0f, 0f);
		TweenPosition lTween = Add<TweenPosition>("Tween");
		// The local position (2,0,0) plus the offset (0,1,0) becomes the tween's from value; with
		// local use off, the world position (12,0,0) plus the offset becomes its to value.
		TweenPositionTransformAnchor lAnchor = Make<TweenPositionTransformAnchor>("Anchor", "m_Tween", lTween, "m_Transform", lTarget,
			"m_SetValueFrom", true, "m_UseLocalPosition", true, "m_Offset", new Vector3(0f, 1f, 0f));
		PlayerLoop.RunFrame(0.1f);
		Assert.Equal(new Vector3(2f, 1f, 0f), lTween.from);
		Set(lAnchor, "m_SetValueFrom", false);
		Set(lAnchor, "m_UseLocalPosition", false);
		PlayerLoop.RunFrame(0.1f);
		Assert.Equal(new Vector3(12f, 1f, 0f), lTween.to);
	}

	[Fact]
	public void ScreensStackAndTheMessageBoxRunsTheChosenAnswer()
	{
		UI lUI = NewUI("Message");
		List<string> lEvents = new List<string>();
		lUI.OnPanelEnabled += p => lEvents.Add("on " + p.name);
		lUI.OnPanelDisabled += p => lEvents.Add("off " + p.name);
		Message lMessage = Make<Message>("MessageBox", "m_TitleLabel", Add<UILabel>("T"), "m_BodyLabel", Add<UILabel>("B"),
			"m_OkButton", new GameObject("Ok"), "m_YesButton", new GameObject("Yes"), "m_NoButton", new GameObject("No"));
		string lAnswer = null;
		// A yes/no message pushes the message screen, shows its panel and hides the OK button.
		Message.Instance.DisplayYesNoMessage("Title", "Body", () => lAnswer = "yes", () => lAnswer = "no", null);
		Assert.Same(lMessage, UIScreen.TopScreen);
		Assert.True(lMessage.IsScreenActive && lUI.GetPanel("Message").gameObject.activeSelf);
		Assert.False(Get<GameObject>(lMessage, "m_OkButton").activeSelf);

		// No runs only the no callback, empties the screen stack and deactivates the panel, firing
		// enabled and then disabled once each.
		lMessage.NoButton();
		Assert.Equal("no", lAnswer);
		Assert.Null(UIScreen.TopScreen);
		Assert.False(lUI.GetPanel("Message").gameObject.activeSelf);
		Assert.Equal(new[] { "on Message", "off Message" }, lEvents);
	}

	[Fact]
	public void LocalisationHasEnglishForEveryKeyAndFallsBackToTheKey()
	{
		LocalisationManager lManager = Add<LocalisationManager>("Localisation");
		// A leading newline lets the first key in the file match the "\n" + key + "=" pattern used
		// for every enum name.
		string lFile = "\n" + Resources.Load<TextAsset>("Localisation").text;
		foreach (string lKey in System.Enum.GetNames(typeof(LocalisationEnum)))
			Assert.Contains("\n" + lKey + "=", lFile);
		Assert.Equal("Hi-Score", lManager.GetLocalisation(LocalisationEnum.HiScore));
		// This entry's text holds a line break, replaced by a space before 25 is formatted in.
		Assert.Equal("Save 25%", string.Format(lManager.GetLocalisation("SavePercent").Replace('\n', ' '), 25));
		// An unknown key comes back unchanged.
		Assert.Equal("Unknown_Key", lManager.GetLocalisation("Unknown_Key", new Parameter[0]));
	}
}
