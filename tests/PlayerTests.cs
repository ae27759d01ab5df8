using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class PlayerTests : SceneTest
{
	const BindingFlags k_Private = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
	readonly List<string> m_Errors = new List<string>();

	public PlayerTests()
	{
		typeof(StaticTrackServiceProvider).GetField("m_Instance", k_Private).SetValue(null, null);
		Application.logMessageReceived += OnLog;
	}

	public override void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		base.Dispose();
	}

	void OnLog(string pCondition, string pStack, LogType pType)
	{
		if (pType == LogType.Error) m_Errors.Add(pCondition);
	}

	// Adds T to a new object, sets its serialized fields (name, value pairs), then activates it.
	static T Make<T>(params object[] pFields) where T : Component
	{
		GameObject lObject = new GameObject(typeof(T).Name);
		lObject.SetActive(false);
		T lComponent = lObject.AddComponent<T>();
		for (int i = 0; i < pFields.Length; i += 2) Set(lComponent, (string)pFields[i], pFields[i + 1]);
		lObject.SetActive(true);
		return lComponent;
	}

	static T At<T>(T pComponent, float pX, float pY, float pZ) where T : Component
	{
		pComponent.transform.position = new Vector3(pX, pY, pZ);
		return pComponent;
	}

	// The kart at z with Hugo and his floor shadow on it; his collision front is 1 ahead of him.
	static HugoController Hugo(float pZ)
	{
		HugoController lHugo = Make<HugoController>();
		lHugo.m_HugoTransform = new GameObject("Hugo").transform;
		lHugo.m_FloorTransform = new GameObject("Floor").transform;
		lHugo.m_HugoTransform.SetParent(lHugo.transform);
		lHugo.m_FloorTransform.SetParent(lHugo.transform);
		return At(lHugo, 0, 0, pZ);
	}

	static Animation Anim(params string[] pClips)
	{
		Animation lAnimation = new GameObject("Anim").AddComponent<Animation>();
		foreach (string lName in pClips) lAnimation.AddClip(new AnimationClip { name = lName, length = 2 }, lName);
		return lAnimation;
	}

	static AudioPoolRandomClip Clips(AudioClip pClip)
	{
		return Make<AudioPoolRandomClip>("m_Clips", new[] { new AudioPoolClip { m_Clip = pClip, m_Volume = 0.5f } });
	}

	static TrackParticleMgr Particles(string pName)
	{
		return Make<TrackParticleMgr>("m_ParticlePrefabs", new[] { new GameObject(pName).AddComponent<ParticleSystem>() });
	}

	static ParticleSystem Pooled(TrackParticleMgr pMgr, string pName, int pIndex)
	{
		return ((Dictionary<string, ParticleSystem[]>)typeof(TrackParticleMgr).GetField("m_Pools", k_Private).GetValue(pMgr))[pName][pIndex];
	}

	static void Near(Vector3 pExpected, Vector3 pActual)
	{
		Assert.True(Vector3.Distance(pExpected, pActual) < 0.01f, pExpected + " != " + pActual);
	}

	[Fact]
	public void AnimatedTrackObstacle_FreezesClipByHugoDistanceOnceTrackIsReady()
	{
		GameController lGame = Make<GameController>();
		HugoController lHugo = Hugo(89);
		lHugo.TargetVelocity = 25;
		Animation lAnim = Anim("Swing", "Idle");
		lAnim.clip = lAnim.GetClip("Idle");
		int lFired = 0;
		UnityEvent lEvent = new UnityEvent();
		lEvent.AddListener(() => lFired++);
		AnimatedTrackObstacle lObstacle = At(Make<AnimatedTrackObstacle>("m_TargetAnimation", lAnim, "m_ClipName", "Swing", "m_IdleAnimToggle", true,
			"m_ClipIntersectHugoTime", 0.5f, "m_AnimationEvents", new[] { new EventTimelines.EventData { m_Time = 0.4f, m_Event = lEvent } }), 0, 0, 100);
		RunFrames(1, 0.02f);
		Assert.False(lAnim.isPlaying);
		IEnumerator lPrepare = lGame.PrepareTrackForEndless(null, null);
		while (lPrepare.MoveNext()) { }
		RunFrames(1, 0.02f);
		// 10 short of the obstacle, speed 1.25: offset 25 * 0.5 / 1.25 = 10, 40 units per cycle.
		Assert.True(lAnim.IsPlaying("Swing"));
		Assert.Equal(0, lAnim["Swing"].normalizedTime, 3);
		At(lHugo, 0, 0, 99);
		RunFrames(1, 0.02f);
		Assert.Equal(0.25f, lAnim["Swing"].normalizedTime, 3);
		Assert.Equal(0, lAnim["Swing"].speed);
		Assert.Equal(1, lFired);
		At(lHugo, 0, 0, -101);
		RunFrames(1, 0.02f);
		Assert.True(lAnim.IsPlaying("Idle"));
		Assert.Equal(1, lFired);
		Set(lObstacle, "m_ClipName", "Missing");
		Assert.Throws<ValidationUtility.ValidationException>(() => lObstacle.RunValidation());
	}

	[Fact]
	public void AudioPoolClipTriggerAndSFXProxy_PlayOnSourceOrAs2D()
	{
		AudioPoolManager lPool = Make<AudioPoolManager>();
		AudioClip lClip = new AudioClip { length = 1 };
		AudioPoolRandomClip lClips = Clips(lClip);
		AudioSource lSource = new GameObject().AddComponent<AudioSource>();
		Make<AudioPoolClipTrigger>("m_AudioPool", lClips, "m_AudioSource", lSource).Play();
		Assert.True(lSource.isPlaying);
		Assert.Same(lClip, lSource.clip);
		Assert.Equal(0.5f, lSource.volume);
		TrackParticleMgr lMgr = Particles("Smoke");
		Make<TrackParticlesSFXProxy>("m_AudioClips", lClips, "m_TrackParticleName", "Smoke").Play();
		Assert.True(Pooled(lMgr, "Smoke", 0).isPlaying);
		AudioSource lPooled = lPool.GetComponent<AudioSource>();
		Assert.True(lPooled.isPlaying);
		Assert.Same(lClip, lPooled.clip);
	}

	[Fact]
	public void AudioTrigger_PlaysOnFlaggedEventsAndValidates()
	{
		AudioSource lSource = new GameObject().AddComponent<AudioSource>();
		AudioTrigger lTrigger = Make<AudioTrigger>("m_AudioSource", lSource, "m_RandomSFX", new[] { new AudioClip { length = 1 } }, "m_PlayEvents", 2);
		lTrigger.SendMessage("OnTriggerEnter", (Collider)null);
		Assert.False(lSource.isPlaying);
		lTrigger.SendMessage("OnCollisionEnter", new Collision());
		Assert.True(lSource.isPlaying);
		lTrigger.RunValidation();
		Set(lTrigger, "m_AudioSource", null);
		Assert.Throws<ValidationUtility.ValidationException>(() => lTrigger.RunValidation());
		Set(lTrigger, "m_RandomSFX", new AudioClip[] { null });
		Assert.Throws<ValidationUtility.ValidationException>(() => lTrigger.RunValidation());
	}

	[Fact]
	public void CrocoTrolley_LeansTowardHugosLaneInRange()
	{
		HugoController lHugo = Hugo(0);
		Animation lAnim = Anim("Trolley_Cycle", "Trolley_RightCycle_In", "Trolley_RightCycle", "Trolley_RightCycle_Out", "Trolley_LeftCycle_In", "Trolley_LeftCycle", "Trolley_LeftCycle_Out");
		CrocoTrolleyHandler lCroco = At(Make<CrocoTrolleyHandler>("m_CrocoAnimation", lAnim), 0, 0, 50);
		lHugo.ChangeLane(1);
		RunFrames(3, 0.1f);
		Assert.True(lAnim.IsPlaying("Trolley_Cycle"));
		At(lHugo, 1.5f, 0, 30);
		RunFrames(1, 0.1f);
		Assert.True(lAnim.IsPlaying("Trolley_RightCycle_In"));
		lHugo.ChangeLane(-1);
		RunFrames(2, 0.1f);
		Assert.True(lAnim.IsPlaying("Trolley_RightCycle_Out"));
		RunFrames(20, 0.1f);
		Assert.True(lAnim.IsPlaying("Trolley_Cycle"));
		At(lCroco, 1, 0, 50);
		lHugo.ChangeLane(-1);
		RunFrames(2, 0.1f);
		Assert.True(lAnim.IsPlaying("Trolley_LeftCycle_In"));
		lCroco.gameObject.SetActive(false);
		lCroco.gameObject.SetActive(true);
		Assert.True(lAnim.IsPlaying("Trolley_Cycle"));
		Assert.False(lAnim.IsPlaying("Trolley_LeftCycle_In"));
	}

	[Fact]
	public void CutsceneCharacterAndLookAtHugo_FollowAndAim()
	{
		HugoController lHugo = Hugo(0);
		At(Make<CutsceneCharacter>(), 3, 0, 7);
		LookAtHugo lLook = At(Make<LookAtHugo>(), 3, 0, 20);
		LookAtHugoLateUpdate lLate = At(Make<LookAtHugoLateUpdate>("y", false), 0, 5, 0);
		RunFrames(1, 0.02f);
		Near(new Vector3(3, 0, 7), lHugo.m_HugoTransform.position);
		Near(new Vector3(0, 0, -1), lLook.transform.rotation * Vector3.forward);
		Near(new Vector3(3, 0, 7).normalized, lLate.transform.rotation * Vector3.forward);
	}

	[Fact]
	public void IntroController_TurnsGatesRestoresThemAndScrollsMaterials()
	{
		AudioPoolManager lPool = Make<AudioPoolManager>();
		Type lDoorType = typeof(IntroController).GetNestedType("Door", k_Private);
		Array lDoors = Array.CreateInstance(lDoorType, 2);
		Transform[] lGates = { new GameObject().transform, new GameObject().transform };
		for (int i = 0; i < 2; i++)
		{
			object lDoor = Activator.CreateInstance(lDoorType);
			Set(lDoor, "Transform", lGates[i]);
			Set(lDoor, "MaxRotation", 90f);
			Set(lDoor, "Direction", i == 0 ? 1f : -1f);
			lDoors.SetValue(lDoor, i);
		}
		lGates[1].localRotation = Quaternion.Euler(0, 10, 0);
		// Flat end tangents: 0.25 gives 0.15625 (14.06 degrees of 90), 0.6 gives 0.648.
		AnimationCurve lEase = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		Material[] lMaterials = { new Material(), new Material() };
		IntroController lIntro = Make<IntroController>("m_Doors", lDoors, "m_RotationAnimation", lEase, "m_DoorMaterials", lMaterials,
			"m_DoorMaterialProgressCurve", lEase, "m_SfxClips", Clips(new AudioClip { length = 1 }));
		lIntro.Animate(true);
		RunFrames(1, 0.25f);
		Assert.Equal(14.06f, lGates[0].localRotation.eulerAngles.y, 2);
		Assert.Equal(355.94f, lGates[1].localRotation.eulerAngles.y, 2);
		Assert.True(lPool.GetComponent<AudioSource>().isPlaying);
		lIntro.Animate(false);
		Assert.Equal(0, lGates[0].localRotation.eulerAngles.y, 2);
		Assert.Equal(10, lGates[1].localRotation.eulerAngles.y, 2);
		lIntro.SetDoorMaterialProgress(0.6f);
		Assert.Equal(0, lMaterials[0].mainTextureOffset.x, 3);
		Assert.Equal(0.704f, lMaterials[1].mainTextureOffset.x, 3);
	}

	[Fact]
	public void ScreenShakeTrigger_ShakesOnlyAheadAndInRange()
	{
		Hugo(0);
		CameraController lCamera = Make<CameraController>();
		ScreenShakeTrigger lShake = At(Make<ScreenShakeTrigger>(), 0, 0, -5);
		lShake.Shake();
		RunFrames(1, 0.1f);
		Near(Vector3.zero, lCamera.transform.position);
		At(lShake, 0, 0, 45);
		lShake.Shake();
		RunFrames(1, 0.1f);
		Vector3 lOffset = lCamera.transform.position;
		Assert.True(lOffset != Vector3.zero && Mathf.Abs(lOffset.x) <= 0.1f && Mathf.Abs(lOffset.y) <= 0.1f);
		RunFrames(5, 0.1f);
		Near(Vector3.zero, lCamera.transform.position);
	}

	[Fact]
	public void SlidingDoor_OpensOnTriggerWithSoundAndResets()
	{
		AudioPoolManager lPool = Make<AudioPoolManager>();
		Transform lTop = new GameObject().transform, lBottom = new GameObject().transform;
		SlidingDoor lDoor = Make<SlidingDoor>("sfx", new AudioClip { length = 1 }, "anim", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)), "top", lTop, "bottom", lBottom);
		RunFrames(1, 0.5f);
		Assert.Equal(0, lTop.localPosition.y);
		lDoor.SendMessage("OnTriggerEnter", (Collider)null);
		Assert.True(lPool.GetComponent<AudioSource>().isPlaying);
		RunFrames(1, 0.5f);
		Assert.Equal(2.5f, lTop.localPosition.y, 3);
		Assert.Equal(-2.5f, lBottom.localPosition.y, 3);
		lDoor.Reset();
		Assert.Equal(0, lTop.localPosition.y);
	}

	[Fact]
	public void StaticTrackServiceProvider_FindsManagersAndLogsMissingOnes()
	{
		GameController lGame = Make<GameController>();
		HugoController lHugo = Hugo(0);
		TrackParticleMgr lParticles = Particles("Smoke");
		StaticTrackServiceProvider lProvider = StaticTrackServiceProvider.Get();
		Assert.Same(lGame, lProvider.gameController);
		Assert.Same(lHugo, lProvider.playerController);
		Assert.Same(lParticles, lProvider.trackParticleMgr);
		Assert.Null(lProvider.pickupManager);
		Assert.Equal(new[] { "Expected pickupManager to be created by now" }, m_Errors);
		Assert.Same(lProvider, StaticTrackServiceProvider.Get());
	}

	[Fact]
	public void TrackAnimationTrigger_RewindsMirrorsAndPlays()
	{
		Animation lAnim = Anim("Roll");
		lAnim.clip = lAnim.GetClip("Roll");
		lAnim.Play();
		GameObject lModifier = new GameObject();
		lModifier.transform.localScale = new Vector3(1, 2, 1);
		TrackAnimationTrigger lTrigger = Make<TrackAnimationTrigger>("m_TrackAnimationObject", lAnim.gameObject, "m_AnimationModfierObject", lModifier);
		Assert.False(lAnim.isPlaying);
		HashSet<float> lScales = new HashSet<float>();
		for (int i = 0; i < 20; i++)
		{
			lTrigger.gameObject.SetActive(false);
			lTrigger.gameObject.SetActive(true);
			Vector3 lScale = lModifier.transform.localScale;
			Assert.True(Mathf.Abs(lScale.x) == 1 && lScale.y == 2 && Mathf.Abs(lScale.z) == 1);
			lScales.Add(lScale.x);
		}
		Assert.Equal(2, lScales.Count);
		lTrigger.SendMessage("OnTriggerEnter", (Collider)null);
		Assert.True(lAnim.IsPlaying("Roll"));
	}

	[Fact]
	public void TrackBirds_IdleThenFlyAtHugosSpeed()
	{
		HugoController lHugo = Hugo(0);
		lHugo.TargetVelocity = 25;
		Animation lAnim = Anim("Idle", "Fly");
		ParticleSystem lParticles = new GameObject().AddComponent<ParticleSystem>();
		AudioSource lSource = new GameObject().AddComponent<AudioSource>();
		TrackBirds lBirds = At(Make<TrackBirds>("m_TargetAnimation", lAnim, "m_LoopingAnimation", "Idle", "m_FlyAnimation", "Fly", "m_Particles", lParticles,
			"m_Audio", Clips(new AudioClip { length = 1 }), "m_AudioSource", lSource, "m_TriggerDistance", 10f), 0, 0, 30);
		RunFrames(1, 0.02f);
		Assert.True(lAnim.IsPlaying("Idle"));
		At(lHugo, 0, 0, 25);
		RunFrames(1, 0.02f);
		Assert.True(lAnim.IsPlaying("Fly"));
		Assert.Equal(1.25f, lAnim["Fly"].speed, 3);
		Assert.True(lParticles.isPlaying && lSource.isPlaying);
		lBirds.RunValidation();
		Set(lBirds, "m_FlyAnimation", "Missing");
		Assert.Throws<ValidationUtility.ValidationException>(() => lBirds.RunValidation());
	}

	[Fact]
	public void TrackParticlesProxy_PlaysNamedEffectInWorldOrOnTransform()
	{
		TrackParticleMgr lMgr = Particles("Spark");
		TrackParticlesProxy lProxy = Make<TrackParticlesProxy>("m_TrackParticleName", "Spark", "m_PlayInWorldSpace", true, "m_PlayEvents", 1 | 4);
		Assert.True(Pooled(lMgr, "Spark", 0).isPlaying);
		At(lProxy, 1, 2, 3);
		lProxy.SendMessage("OnCollisionEnter", new Collision());
		Near(new Vector3(1, 2, 3), Pooled(lMgr, "Spark", 1).transform.position);
		Assert.Null(Pooled(lMgr, "Spark", 1).transform.parent);
		Set(lProxy, "m_PlayInWorldSpace", false);
		lProxy.Play();
		Assert.Same(lProxy.transform, Pooled(lMgr, "Spark", 2).transform.parent);
		lProxy.RunValidation();
		Set(lProxy, "m_TrackParticleName", "Missing");
		Assert.Throws<ValidationUtility.ValidationException>(() => lProxy.RunValidation());
	}

	[Fact]
	public void HugoController_DrivesInVehicleAndChangesLaneWithinEdges()
	{
		HugoController lHugo = Hugo(0);
		List<HugoController.eAction> lActions = new List<HugoController.eAction>();
		lHugo.CharacterActionCallback += lActions.Add;
		RunFrames(1, 0.1f);
		Assert.Equal(0, lHugo.FloorPosition.z);
		lHugo.ControlState = HugoController.Control.Vehicle;
		lHugo.ChangeLane(-1);
		RunFrames(1, 0.1f);
		Near(new Vector3(-0.75f, 0, 1.6f), lHugo.FloorPosition);
		Assert.Empty(lActions);
		RunFrames(1, 0.1f);
		Near(new Vector3(-1.5f, 0, 4.2f), lHugo.GetHugoCollisionFront());
		Assert.Equal(new[] { HugoController.eAction.LaneChangeComplete }, lActions);
		lHugo.ChangeLane(-1);
		RunFrames(3, 0.1f);
		Assert.Equal(-1.5f, lHugo.FloorPosition.x);
		Assert.Single(lActions);
	}

	[Fact]
	public void Pools_UnknownParticleLogsAndEmptyClipSetPlaysNothing()
	{
		TrackParticleMgr lMgr = Particles("Smoke");
		lMgr.PlayAtPoint("Fog", Vector3.zero, Quaternion.identity);
		Assert.Equal(new[] { "Unknown track particles: Fog" }, m_Errors);
		Assert.False(Pooled(lMgr, "Smoke", 0).isPlaying);
		AudioPoolRandomClip lEmpty = Make<AudioPoolRandomClip>();
		Assert.Null(lEmpty.GetClip());
		Clips(new AudioClip { length = 1 }).PlayClip(null);
		AudioPoolManager lPool = Make<AudioPoolManager>();
		lEmpty.PlayClip(null);
		Assert.False(lPool.GetComponent<AudioSource>().isPlaying);
	}
}
