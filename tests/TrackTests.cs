/*
 * Exercises track-side components by building GameObjects and components in code, driving time
 * with PlayerLoop.RunFrame or RunFrames, and asserting positions, active flags, playing particles,
 * counters and colours. Helpers build the kart (HugoController), tagged colliders, boss walkers
 * wired to a finish list, and a dynamite object with a particle manager. Trigger callbacks are
 * reached through SendMessage("OnTriggerEnter", collider) rather than through physics. xunit
 * creates a new TrackTests for every test, so the constructor's reset of
 * StaticTrackServiceProvider runs before each one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ResourceMan;
using UnityEngine;
using Xunit;

public class TrackTests : SceneTest
{
	static readonly Color k_White = new Color(1, 1, 1, 1), k_Blue = new Color(0, 0, 1, 1), k_Red = new Color(1, 0, 0, 1);

	public TrackTests()
	{
		// Nulls the private static m_Instance through reflection, so no provider is left over from
		// an earlier test.
		typeof(StaticTrackServiceProvider).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	/// <summary>
	/// Builds a bare transform at (0, 0, pZ), used as the explosion and fuse anchors.
	/// </summary>
	static Transform At(float pZ) { Transform lT = new GameObject("At").transform; lT.position = new Vector3(0, 0, pZ); return lT; }

	static Collider Collider(string pTag)
	{
		// The tag is what the triggers tested here react to: "Kart" is acted on and "Untagged" is
		// ignored.
		BoxCollider lCollider = new GameObject(pTag).AddComponent<BoxCollider>();
		lCollider.gameObject.tag = pTag;
		return lCollider;
	}

	// The kart with its collision front at z (Hugo rides 1 behind it).
	static HugoController Hugo(float pZ, float pVelocity = 20f)
	{
		HugoController lHugo = Make<HugoController>(null);
		lHugo.m_HugoTransform = new GameObject("Hugo").transform;
		lHugo.m_HugoTransform.SetParent(lHugo.transform);
		lHugo.CurrentVelocity = pVelocity;
		// For example, Hugo(0) puts the root at z = -1, and the tests later move this root
		// directly.
		lHugo.transform.position = new Vector3(0, 0, pZ - 1f);
		return lHugo;
	}

	static ParticleSystem Pooled(TrackParticleMgr pMgr, string pName)
	{
		// Reads the private pool dictionary keyed by prefab name and returns the first pooled
		// system; Particles() sets m_PoolSize to 1.
		return Get<Dictionary<string, ParticleSystem[]>>(pMgr, "m_Pools")[pName][0];
	}

	static BossWalkerController Walker(float pSpeed, List<BossWalkerController> pFinished)
	{
		BossWalkerController lWalker = new GameObject("Boss").AddComponent<BossWalkerController>();
		lWalker.model = new GameObject("Model").transform;
		lWalker.collision = new GameObject("Collision").AddComponent<Rigidbody>();
		// The collision body starts away from the origin, so the first assertion that it sits at
		// zero shows that Initialise moved it.
		lWalker.collision.transform.position = new Vector3(5, 5, 5);
		lWalker.speed = pSpeed;
		// xOffsetCurve rises from 0 to 1 and yOffsetCurve has no keys, so the sideways bend comes
		// only from x.
		lWalker.xOffsetCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		lWalker.yOffsetCurve = new AnimationCurve();
		// 10 matches the z = 10 (or -10) where the tests expect the walker to end; the callback
		// appends the walker to pFinished.
		lWalker.Initialise(10f, pFinished.Add);
		return lWalker;
	}

	[Fact]
	public void BossWalker_WalksTheBentPathThenFinishesOnce()
	{
		List<BossWalkerController> lFinished = new List<BossWalkerController>();
		BossWalkerController lWalker = Walker(2f, lFinished);
		Near(Vector3.zero, lWalker.collision.transform.position);

		// At speed 2, one 1 s frame puts the model at z = 2, 0.2 of the 10-unit path, so x is the
		// curve value at 0.2; a rising curve turns the heading towards +x.
		PlayerLoop.RunFrame(1f);
		Near(new Vector3(lWalker.xOffsetCurve.Evaluate(0.2f), 0, 2), lWalker.model.position);
		Vector3 lHeading = lWalker.model.rotation * Vector3.forward;
		Assert.True(lHeading.x > 0.05f && lHeading.z > 0.9f, lHeading.ToString());

		// Total time becomes 7 s, past the 5 s that 10 units take at speed 2; a single entry shows
		// that the callback fires once although frames keep running.
		RunFrames(6, 1f);
		Assert.Equal(new[] { lWalker }, lFinished);
		// x = 1 is the curve value at the end of the path, and the collision body ends on the
		// model.
		Near(new Vector3(1, 0, 10), lWalker.model.position);
		Near(lWalker.model.position, lWalker.collision.transform.position);
	}

	[Fact]
	public void BossWalker_WithoutSpeedWalksBackwardTurnedRoundAndFinishes()
	{
		List<BossWalkerController> lFinished = new List<BossWalkerController>();
		BossWalkerController lWalker = Walker(-2f, lFinished);
		// A negative speed moves the model towards -z, and the heading with z below -0.9 shows it
		// is turned to face that way.
		PlayerLoop.RunFrame(1f);
		Near(new Vector3(lWalker.xOffsetCurve.Evaluate(0.2f), 0, -2), lWalker.model.position);
		Vector3 lHeading = lWalker.model.rotation * Vector3.forward;
		Assert.True(lHeading.x > 0.05f && lHeading.z < -0.9f, lHeading.ToString());

		// 6 s in total covers the 5 s needed for 10 units at speed 2.
		RunFrames(5, 1f);
		Assert.Single(lFinished);
		Near(new Vector3(1, 0, -10), lWalker.model.position);
	}

	[Fact]
	public void DirtMound_OnTrackBreakingRestartsPanelCompletesAchievementAndCountsMission()
	{
		UIPanel lPanel = new GameObject("DirtPanel").AddComponent<UIPanel>();
		lPanel.transform.SetParent(Make<UI>(null).transform);
		FFAchievementManager lAchievements = Make<FFAchievementManager>(null);
		Mission lDirt = new Mission { m_ObjectiveType = Mission.EObjectiveType.k_dirt };
		Make<MissionManager>(null).m_CurrentMissions.Add(lDirt);

		// The panel name passed here matches the UIPanel built above, which starts inactive, so
		// its later activeSelf shows that the trigger displayed it.
		BreakableObjectModel lModel = Make<DirtMound>(null, "panelName", "DirtPanel").GetComponent<BreakableObjectModel>();
		lModel.trackObjectCollision = lModel.gameObject.AddComponent<BreakableObjectCollision>();
		lPanel.gameObject.SetActive(false);
		lModel.ApplyToTrack();

		// An untagged collider must complete nothing.
		lModel.gameObject.SendMessage("OnTriggerEnter", Collider("Untagged"));
		Assert.Empty(lAchievements.m_Completed);
		lModel.gameObject.SendMessage("OnTriggerEnter", Collider("Kart"));
		Assert.True(lPanel.gameObject.activeSelf);
		// One kart hit completes all three ranks of the achievement and adds 1 to the dirt
		// mission.
		Assert.Equal(new[] { 1, 2, 3 }.Select(i => "A_BlindAmbition:Rank" + i + "_BlindAmbition"), lAchievements.m_Completed);
		Assert.Equal(1f, lDirt.CurrentCounter);

		// After RemoveFromTrack, a further kart hit changes neither the counter nor the completed
		// list.
		lModel.RemoveFromTrack();
		lModel.gameObject.SendMessage("OnTriggerEnter", Collider("Kart"));
		Assert.Equal(1f, lDirt.CurrentCounter);
		Assert.Equal(3, lAchievements.m_Completed.Count);
	}

	static DynamiteExplosionEffect Dynamite(out TrackObjectModel pModel, out GameObject pMesh)
	{
		// Dynamite sits at z = 20, with the explosion anchor at 21 and the fuse at 22; the
		// particle names match the prefabs that Particles() registers.
		DynamiteExplosionEffect lDynamite = Make<DynamiteExplosionEffect>(null, "dynamiteMesh", pMesh = new GameObject("Mesh"), "explosionTransform", At(21),
			"explosionParticles", "Boom", "fuseTransform", At(22), "fuseParticles", "Fuse");
		lDynamite.transform.position = new Vector3(0, 0, 20);
		pModel = lDynamite.GetComponent<TrackObjectModel>();
		pModel.trackObjectCollision = pModel.gameObject.AddComponent<TrackObjectCollision>();
		return lDynamite;
	}

	static TrackParticleMgr Particles()
	{
		return Make<TrackParticleMgr>(null, "m_ParticlePrefabs", new[] { new GameObject("Boom").AddComponent<ParticleSystem>(), new GameObject("Fuse").AddComponent<ParticleSystem>() }, "m_PoolSize", 1);
	}

	[Fact]
	public void DynamiteExplosionEffect_LightsTheFuseOnceThenExplodesOnTheKart()
	{
		HugoController lHugo = Hugo(0f);
		TrackParticleMgr lParticles = Particles();
		TrackObjectModel lModel;
		GameObject lMesh;
		Dynamite(out lModel, out lMesh);
		lMesh.SetActive(false);
		lModel.ApplyToTrack();
		Assert.True(lMesh.activeSelf);

		// With the root at z = -1 the fuse stays off; at z = 13, 7 short of the dynamite, it plays
		// at the fuse anchor.
		PlayerLoop.RunFrame(0.1f);
		Assert.False(Pooled(lParticles, "Fuse").isPlaying);
		lHugo.transform.position = new Vector3(0, 0, 13);
		PlayerLoop.RunFrame(0.1f);
		ParticleSystem lFuse = Pooled(lParticles, "Fuse");
		Assert.True(lFuse.isPlaying);
		Near(new Vector3(0, 0, 22), lFuse.transform.position);
		// Moving the fuse away and seeing it stay put shows that it is placed once when lit, not
		// every frame.
		lFuse.transform.position = Vector3.zero;
		PlayerLoop.RunFrame(0.1f);
		Near(Vector3.zero, lFuse.transform.position);

		// The kart hit plays Boom at the explosion anchor and hides the mesh that ApplyToTrack
		// showed.
		lModel.gameObject.SendMessage("OnTriggerEnter", Collider("Kart"));
		Assert.True(Pooled(lParticles, "Boom").isPlaying);
		Near(new Vector3(0, 0, 21), Pooled(lParticles, "Boom").transform.position);
		Assert.False(lMesh.activeSelf);

		// Placed again, the fuse is re-armed.
		lModel.RemoveFromTrack();
		lModel.ApplyToTrack();
		PlayerLoop.RunFrame(0.1f);
		// The fuse back at z = 22 after one frame shows that removing and reapplying lets it light
		// again.
		Near(new Vector3(0, 0, 22), lFuse.transform.position);
	}

	[Fact]
	public void DynamiteExplosionEffect_ValidationRejectsMissingTransformsExplosionAndUnknownNames()
	{
		Make<GameController>(null);
		Hugo(0f);
		Particles();
		TrackObjectModel lModel;
		GameObject lMesh;
		DynamiteExplosionEffect lDynamite = Dynamite(out lModel, out lMesh);
		// The untouched setup must validate without throwing.
		lDynamite.RunValidation();

		// Pairs of member name and bad value; each loop pass builds fresh dynamite, so exactly one
		// member is broken per check.
		object[] lBroken = { "explosionTransform", null, "fuseTransform", null, "explosionParticles", "", "explosionParticles", "Smoke", "fuseParticles", "Smoke" };
		for (int i = 0; i < lBroken.Length; i += 2)
		{
			lDynamite = Dynamite(out lModel, out lMesh);
			Set(lDynamite, (string)lBroken[i], lBroken[i + 1]);
			Assert.Throws<ValidationUtility.ValidationException>(() => lDynamite.RunValidation());
		}
	}

	[Fact]
	public void StartLineModelController_LoopsTheThemesAmbienceAndLogsAMissingOne()
	{
		ResMan.Instance = new ResMan(new ResManSettings());
		AudioClip lClip = new AudioClip();
		// The clip is registered under the boss theme prefix plus the relative path that
		// m_AmbienceAudio holds.
		Resources.Register(ResManSettings.kBossTheme + "/Audio/Ambience", lClip);
		StartLineModelController lStartLine = Make<AudioSource>(null).gameObject.AddComponent<StartLineModelController>();
		lStartLine.m_AmbienceAudio = "Audio/Ambience";

		lStartLine.PlayAmbience(new Context(ResManSettings.kBossTheme));
		AudioSource lSource = lStartLine.GetComponent<AudioSource>();
		Assert.True(lSource.clip == lClip && lSource.loop && lSource.isPlaying);
		Assert.Empty(m_Errors);

		lSource.Stop();
		// The core theme has no clip at that path, so the old clip stays, nothing plays, and one
		// error naming the path and theme is logged.
		lStartLine.PlayAmbience(new Context(ResManSettings.kCoreTheme));
		Assert.True(lSource.clip == lClip && !lSource.isPlaying);
		Assert.Equal(new[] { "Expected to find audio clip at: Audio/Ambience with theme context:Core" }, m_Errors);
	}

	/// <summary>
	/// Rows: a completed day shows "Boss Unlocked!"; an incomplete "KART" with progress 2 shows
	/// "KA__"; no word shows "Boss Locked" and hides the word display.
	/// </summary>
	[Theory]
	[InlineData(true, "KART", 2, "Boss Unlocked!", null)]
	[InlineData(false, "KART", 2, null, "KA__")]
	[InlineData(false, null, 0, "Boss Locked", null)]
	public void StartLineTextController_ShowsBossTextOrTodaysWord(bool pComplete, string pWord, int pProgress, string pBossText, string pWordShown)
	{
		Make<LocalisationManager>(null);
		LetterPickupManager lLetters = Make<LetterPickupManager>(null);
		lLetters.TodayComplete = pComplete;
		lLetters.CurrentWord = pWord;
		lLetters.Progress = pProgress;
		TextMesh lWordText = new GameObject("Word").AddComponent<TextMesh>();
		DailyWord3DDisplay lDisplay = Make<DailyWord3DDisplay>(null, "m_Text", lWordText);
		TextMesh lTitle = new GameObject("Title").AddComponent<TextMesh>();
		TextMesh lBoss = new GameObject("Boss").AddComponent<TextMesh>();
		Make<StartLineTextController>(null, "dailyWordDisplay", lDisplay, "wordTitle", lTitle, "bossText", lBoss);

		PlayerLoop.RunFrame(0.1f);
		Assert.Equal(pBossText != null, lBoss.gameObject.activeSelf);
		Assert.Equal(pWordShown != null, lDisplay.gameObject.activeSelf && lTitle.gameObject.activeSelf);
		if (pBossText != null) Assert.Equal(pBossText, lBoss.text);
		else Assert.True(lWordText.text == pWordShown && lTitle.text == "Daily Word");
	}

	[Fact]
	public void TrackTint_TriggerBlendsToTheStatesTintAlongTheTrackForRegisteredMaterials()
	{
		// The kart root starts at z = 99, and the trigger's tint change waits for movement along
		// the track.
		HugoController lHugo = Hugo(100f);
		TrackTintMgr lTint = Make<TrackTintMgr>(null);
		EffectsManager lEffects = Make<EffectsManager>(null);
		lEffects.m_EffectsStates.Add(new EffectsManager.EffectsState { name = "Night", characterTint = k_Blue });
		Material lMaterial = new Material();
		TrackTintMaterialUpdater lUpdater = Make<TrackTintMaterialUpdater>(null, "m_Materials", new[] { lMaterial });
		lTint.SetColor(k_White);
		Assert.Equal(k_White, lMaterial.color);

		TrackTintTransitionTrigger lTrigger = Make<BoxCollider>(null).gameObject.AddComponent<TrackTintTransitionTrigger>();
		lTrigger.gameObject.AddComponent<TriggerRenderTransition>().m_TransitionName = "Night";
		lTrigger.gameObject.SendMessage("OnTriggerEnter", Collider("Kart"));
		Assert.Equal(k_White, lMaterial.color);

		lHugo.transform.position = new Vector3(0, 0, 104);
		PlayerLoop.RunFrame(0.1f);
		// The colour is half-blended at z = 104 and fully blue at 120 with equal 0.1 s frames, so
		// distance travelled drives the blend, not time.
		Assert.Equal(Color.Lerp(k_White, k_Blue, 0.5f), lMaterial.color);
		lHugo.transform.position = new Vector3(0, 0, 120);
		PlayerLoop.RunFrame(0.1f);
		Assert.Equal(k_Blue, lMaterial.color);

		// A disabled updater stops pushing tint changes to its materials.
		lUpdater.enabled = false;
		lTint.SetColor(k_Red);
		Assert.Equal(k_Blue, lMaterial.color);
	}

	[Fact]
	public void TrackTint_TriggerWithoutTransitionNameChangesNothing()
	{
		Hugo(100f);
		TrackTintMgr lTint = Make<TrackTintMgr>(null);
		Make<EffectsManager>(null);
		lTint.SetColor(k_White);
		// Without a TriggerRenderTransition there is no state name to look up, so the tint must
		// stay white.
		Make<BoxCollider>(null).gameObject.AddComponent<TrackTintTransitionTrigger>().gameObject.SendMessage("OnTriggerEnter", Collider("Kart"));
		PlayerLoop.RunFrame(0.1f);
		Assert.Equal(k_White, lTint.CurrentTint);
	}
}
