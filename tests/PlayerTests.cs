using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class PlayerTests : SceneTest
{
	const BindingFlags k_Private = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	public PlayerTests()
	{
		typeof(StaticTrackServiceProvider).GetField("m_Instance", k_Private).SetValue(null, null);
	}

	static T At<T>(T pComponent, float pX, float pY, float pZ) where T : Component { pComponent.transform.position = new Vector3(pX, pY, pZ); return pComponent; }

	// The kart at z with Hugo and his floor shadow on it; his collision front is 1 ahead of him.
	static HugoController Hugo(float pZ)
	{
		var lHugo = Make<HugoController>(null);
		(lHugo.m_HugoTransform = new GameObject("Hugo").transform).SetParent(lHugo.transform);
		(lHugo.m_FloorTransform = new GameObject("Floor").transform).SetParent(lHugo.transform);
		return At(lHugo, 0, 0, pZ);
	}

	static Animation Anim(params string[] pClips)
	{
		var lAnim = new GameObject().AddComponent<Animation>();
		foreach (string lName in pClips) lAnim.AddClip(new AnimationClip { name = lName, length = 2 }, lName);
		return lAnim;
	}

	static AudioClip Clip() { return new AudioClip { length = 1 }; }
	static AudioSource Source() { return new GameObject().AddComponent<AudioSource>(); }
	static AudioPoolRandomClip Clips(AudioClip pClip) { return Make<AudioPoolRandomClip>(null, "m_Clips", new[] { new AudioPoolClip { m_Clip = pClip, m_Volume = 0.5f } }); }
	static TrackParticleMgr Particles() { return Make<TrackParticleMgr>(null, "m_ParticlePrefabs", new[] { new GameObject("Fx").AddComponent<ParticleSystem>() }); }
	static ParticleSystem Pooled(TrackParticleMgr pMgr, int pIndex) { return Get<Dictionary<string, ParticleSystem[]>>(pMgr, "m_Pools")["Fx"][pIndex]; }
	static bool Playing(AudioPoolManager pPool) { return pPool.GetComponent<AudioSource>().isPlaying; }
	static void Invalid(object pTarget, string pField, object pValue)
	{
		Set(pTarget, pField, pValue);
		Assert.Throws<ValidationUtility.ValidationException>(() => ((ValidationUtility.IValidatable)pTarget).RunValidation());
	}

	[Fact]
	public void AnimatedTrackObstacle_FreezesClipByHugoDistanceOnceTrackIsReady()
	{
		var lGame = Make<GameController>(null);
		var lHugo = Hugo(89);
		lHugo.TargetVelocity = 25;
		var lAnim = Anim("Swing", "Idle");
		lAnim.clip = lAnim.GetClip("Idle");
		int lFired = 0;
		var lEvent = new UnityEvent();
		lEvent.AddListener(() => lFired++);
		var lObstacle = At(Make<AnimatedTrackObstacle>(null, "m_TargetAnimation", lAnim, "m_ClipName", "Swing", "m_IdleAnimToggle", true,
			"m_ClipIntersectHugoTime", 0.5f, "m_AnimationEvents", new[] { new EventTimelines.EventData { m_Time = 0.4f, m_Event = lEvent } }), 0, 0, 100);
		RunFrames(1, 0.02f);
		Assert.False(lAnim.isPlaying);
		var lPrepare = lGame.PrepareTrackForEndless(null, null);
		while (lPrepare.MoveNext()) { }
		RunFrames(1, 0.02f);
		// 10 short of the obstacle at speed 1.25: offset 25 * 0.5 / 1.25 = 10 of 40 units per cycle.
		Assert.True(lAnim.IsPlaying("Swing") && lAnim["Swing"].normalizedTime == 0);
		At(lHugo, 0, 0, 99);
		RunFrames(1, 0.02f);
		Assert.Equal(0.25f, lAnim["Swing"].normalizedTime, 3);
		Assert.True(lAnim["Swing"].speed == 0 && lFired == 1);
		At(lHugo, 0, 0, -101);
		RunFrames(1, 0.02f);
		Assert.True(lAnim.IsPlaying("Idle") && lFired == 1);
		Invalid(lObstacle, "m_ClipName", "Missing");
	}

	[Fact]
	public void AudioPoolClipTriggerAndSFXProxy_PlayOnSourceOrAs2D()
	{
		var lPool = Make<AudioPoolManager>(null);
		var lClip = Clip();
		var lClips = Clips(lClip);
		var lSource = Source();
		Make<AudioPoolClipTrigger>(null, "m_AudioPool", lClips, "m_AudioSource", lSource).Play();
		Assert.True(lSource.isPlaying && lSource.clip == lClip && lSource.volume == 0.5f);
		var lMgr = Particles();
		Make<TrackParticlesSFXProxy>(null, "m_AudioClips", lClips, "m_TrackParticleName", "Fx").Play();
		Assert.True(Pooled(lMgr, 0).isPlaying && Playing(lPool) && lPool.GetComponent<AudioSource>().clip == lClip);
	}

	[Fact]
	public void AudioTrigger_PlaysOnFlaggedEventsAndValidates()
	{
		var lSource = Source();
		var lTrigger = Make<AudioTrigger>(null, "m_AudioSource", lSource, "m_RandomSFX", new[] { Clip() }, "m_PlayEvents", 2);
		lTrigger.SendMessage("OnTriggerEnter", (Collider)null);
		Assert.False(lSource.isPlaying);
		lTrigger.SendMessage("OnCollisionEnter", new Collision());
		Assert.True(lSource.isPlaying);
		lTrigger.RunValidation();
		Invalid(lTrigger, "m_AudioSource", null);
		Invalid(lTrigger, "m_RandomSFX", new AudioClip[] { null });
	}

	[Fact]
	public void CrocoTrolley_LeansTowardHugosLaneInRange()
	{
		var lHugo = Hugo(0);
		var lAnim = Anim("Trolley_Cycle", "Trolley_RightCycle_In", "Trolley_RightCycle", "Trolley_RightCycle_Out", "Trolley_LeftCycle_In", "Trolley_LeftCycle", "Trolley_LeftCycle_Out");
		var lCroco = At(Make<CrocoTrolleyHandler>(null, "m_CrocoAnimation", lAnim), 0, 0, 50);
		RunFrames(1, 0.1f);
		Assert.True(lAnim.IsPlaying("Trolley_Cycle"));
		At(lHugo, 1.5f, 0, 30);
		RunFrames(1, 0.1f);
		Assert.True(lAnim.IsPlaying("Trolley_RightCycle_In"));
		lHugo.ChangeLane(-1);
		RunFrames(2, 0.1f);
		Assert.True(lAnim.IsPlaying("Trolley_RightCycle_Out"));
		RunFrames(20, 0.1f);
		Assert.True(lAnim.IsPlaying("Trolley_LeftCycle_In"));
		lCroco.gameObject.SetActive(false);
		lCroco.gameObject.SetActive(true);
		Assert.True(lAnim.IsPlaying("Trolley_Cycle") && !lAnim.IsPlaying("Trolley_LeftCycle_In"));
		UnityEngine.Object.Destroy(lCroco.gameObject);
		RunFrames(1, 0.1f);
		lHugo.ChangeLane(1);
		RunFrames(30, 0.1f);
		Assert.True(lAnim.IsPlaying("Trolley_LeftCycle"));
	}

	[Fact]
	public void CutsceneCharacterAndLookAtHugo_FollowAndAim()
	{
		var lHugo = Hugo(0);
		At(Make<CutsceneCharacter>(null), 3, 0, 7);
		var lLook = At(Make<LookAtHugo>(null), 3, 0, 20);
		var lLate = At(Make<LookAtHugoLateUpdate>(null, "y", false), 0, 5, 0);
		RunFrames(1, 0.02f);
		Near(new Vector3(3, 0, 7), lHugo.m_HugoTransform.position);
		Near(new Vector3(0, 0, -1), lLook.transform.rotation * Vector3.forward);
		Near(new Vector3(3, 0, 7).normalized, lLate.transform.rotation * Vector3.forward);
	}

	[Fact]
	public void IntroController_TurnsGatesRestoresThemAndScrollsMaterials()
	{
		var lPool = Make<AudioPoolManager>(null);
		Type lDoorType = typeof(IntroController).GetNestedType("Door", k_Private);
		Array lDoors = Array.CreateInstance(lDoorType, 2);
		var lGate = new GameObject().transform;
		lGate.localRotation = Quaternion.Euler(0, 10, 0);
		for (int i = 0; i < 2; i++)
		{
			object lDoor = Activator.CreateInstance(lDoorType);
			Set(lDoor, "Transform", i == 0 ? lGate : new GameObject().transform);
			Set(lDoor, "MaxRotation", 90f);
			Set(lDoor, "Direction", -1f);
			lDoors.SetValue(lDoor, i);
		}
		// Flat end tangents: 0.25 gives 0.15625 (14.06 of 90 degrees, turned back from 10), 0.6 gives 0.648.
		var lEase = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		Material[] lMaterials = { new Material(), new Material() };
		var lIntro = Make<IntroController>(null, "m_Doors", lDoors, "m_RotationAnimation", lEase, "m_DoorMaterials", lMaterials,
			"m_DoorMaterialProgressCurve", lEase, "m_SfxClips", Clips(Clip()));
		lIntro.Animate(true);
		RunFrames(1, 0.25f);
		Assert.Equal(355.94f, lGate.localRotation.eulerAngles.y, 2);
		Assert.True(Playing(lPool));
		lIntro.Animate(false);
		Assert.Equal(10, lGate.localRotation.eulerAngles.y, 2);
		lIntro.SetDoorMaterialProgress(0.6f);
		Assert.Equal(0, lMaterials[0].mainTextureOffset.x);
		Assert.Equal(0.704f, lMaterials[1].mainTextureOffset.x, 3);
	}

	[Fact]
	public void ScreenShakeTrigger_ShakesOnlyAheadAndInRange()
	{
		Hugo(0);
		var lCamera = Make<CameraController>(null).transform;
		var lShake = At(Make<ScreenShakeTrigger>(null), 0, 0, -5);
		lShake.Shake();
		RunFrames(1, 0.1f);
		Near(Vector3.zero, lCamera.position);
		At(lShake, 0, 0, 45).Shake();
		RunFrames(1, 0.1f);
		// Intensity 1 * (1 - 45 / 50).
		Assert.True(lCamera.position != Vector3.zero && Mathf.Abs(lCamera.position.x) <= 0.1f && Mathf.Abs(lCamera.position.y) <= 0.1f);
		RunFrames(5, 0.1f);
		Near(Vector3.zero, lCamera.position);
	}

	[Fact]
	public void SlidingDoor_OpensOnTriggerWithSoundAndResets()
	{
		var lPool = Make<AudioPoolManager>(null);
		Transform lTop = new GameObject().transform, lBottom = new GameObject().transform;
		var lDoor = Make<SlidingDoor>(null, "sfx", Clip(), "anim", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)), "top", lTop, "bottom", lBottom);
		RunFrames(1, 0.5f);
		Assert.Equal(0, lTop.localPosition.y);
		lDoor.SendMessage("OnTriggerEnter", (Collider)null);
		Assert.True(Playing(lPool));
		RunFrames(1, 0.5f);
		Assert.True(lTop.localPosition.y == 2.5f && lBottom.localPosition.y == -2.5f);
		lDoor.Reset();
		Assert.Equal(0, lTop.localPosition.y);
	}

	[Fact]
	public void StaticTrackServiceProvider_FindsManagersAndLogsMissingOnes()
	{
		var lGame = Make<GameController>(null);
		var lHugo = Hugo(0);
		var lParticles = Particles();
		var lProvider = StaticTrackServiceProvider.Get();
		Assert.True(lProvider.gameController == lGame && lProvider.playerController == lHugo && lProvider.trackParticleMgr == lParticles && lProvider.pickupManager == null);
		Assert.Equal(new[] { "Expected pickupManager to be created by now" }, m_Errors);
	}

	[Fact]
	public void TrackAnimationTrigger_RewindsMirrorsAndPlays()
	{
		var lAnim = Anim("Roll");
		lAnim.clip = lAnim.GetClip("Roll");
		lAnim.Play();
		var lModifier = new GameObject().transform;
		lModifier.localScale = new Vector3(1, 2, 1);
		var lTrigger = Make<TrackAnimationTrigger>(null, "m_TrackAnimationObject", lAnim.gameObject, "m_AnimationModfierObject", lModifier.gameObject);
		Assert.False(lAnim.isPlaying);
		UnityEngine.Random.InitState(1);
		var lScales = new HashSet<Vector3>();
		for (int i = 0; i < 40; i++, lTrigger.gameObject.SetActive(false), lTrigger.gameObject.SetActive(true)) lScales.Add(lModifier.localScale);
		Assert.Equal(4, lScales.Count);
		Assert.All(lScales, s => Assert.True(Mathf.Abs(s.x) == 1 && s.y == 2 && Mathf.Abs(s.z) == 1));
		lTrigger.SendMessage("OnTriggerEnter", (Collider)null);
		Assert.True(lAnim.IsPlaying("Roll"));
	}

	[Fact]
	public void TrackBirds_IdleThenFlyAtHugosSpeed()
	{
		var lHugo = Hugo(0);
		lHugo.TargetVelocity = 25;
		var lAnim = Anim("Idle", "Fly");
		var lParticles = new GameObject().AddComponent<ParticleSystem>();
		var lSource = Source();
		var lBirds = At(Make<TrackBirds>(null, "m_TargetAnimation", lAnim, "m_LoopingAnimation", "Idle", "m_FlyAnimation", "Fly", "m_Particles", lParticles,
			"m_Audio", Clips(Clip()), "m_AudioSource", lSource, "m_TriggerDistance", 10f), 0, 0, 30);
		RunFrames(1, 0.02f);
		Assert.True(lAnim.IsPlaying("Idle"));
		At(lHugo, 0, 0, 25);
		RunFrames(1, 0.02f);
		Assert.True(lAnim.IsPlaying("Fly") && lParticles.isPlaying && lSource.isPlaying);
		Assert.Equal(1.25f, lAnim["Fly"].speed, 3);
		lBirds.RunValidation();
		Invalid(lBirds, "m_FlyAnimation", "Missing");
	}

	[Fact]
	public void TrackParticlesProxy_PlaysNamedEffectInWorldOrOnTransform()
	{
		var lMgr = Particles();
		var lProxy = Make<TrackParticlesProxy>(null, "m_TrackParticleName", "Fx", "m_PlayInWorldSpace", true, "m_PlayEvents", 1 | 4);
		Assert.True(Pooled(lMgr, 0).isPlaying);
		At(lProxy, 1, 2, 3).SendMessage("OnCollisionEnter", new Collision());
		Near(new Vector3(1, 2, 3), Pooled(lMgr, 1).transform.position);
		Assert.Null(Pooled(lMgr, 1).transform.parent);
		Set(lProxy, "m_PlayInWorldSpace", false);
		lProxy.Play();
		Assert.Same(lProxy.transform, Pooled(lMgr, 2).transform.parent);
		lProxy.RunValidation();
		Invalid(lProxy, "m_TrackParticleName", "Missing");
	}

	[Fact]
	public void HugoController_DrivesInVehicleAndChangesLaneWithinEdges()
	{
		var lHugo = Hugo(0);
		var lActions = new List<HugoController.eAction>();
		lHugo.CharacterActionCallback += lActions.Add;
		RunFrames(1, 0.1f);
		Assert.Equal(0, lHugo.FloorPosition.z);
		lHugo.ControlState = HugoController.Control.Vehicle;
		lHugo.ChangeLane(-1);
		RunFrames(1, 0.1f);
		Near(new Vector3(-0.75f, 0, 1.603f), lHugo.FloorPosition);
		Assert.Empty(lActions);
		RunFrames(1, 0.1f);
		Near(new Vector3(-1.5f, 0, 4.209f), lHugo.GetHugoCollisionFront());
		Assert.Equal(new[] { HugoController.eAction.LaneChangeComplete }, lActions);
		lHugo.ChangeLane(-1);
		RunFrames(3, 0.1f);
		Assert.True(lHugo.FloorPosition.x == -1.5f && lActions.Count == 1);
		// The speed rises over the run up to the maximum.
		RunFrames(100, 1f);
		Assert.Equal(lHugo.MaxVelocity, lHugo.CurrentVelocity);
	}

	[Fact]
	public void UnknownParticleLogsAndPlaysNothing()
	{
		var lMgr = Particles();
		lMgr.PlayAtPoint("Fog", Vector3.zero, Quaternion.identity);
		Assert.Equal(new[] { "Unknown track particles: Fog" }, m_Errors);
		Assert.False(Pooled(lMgr, 0).isPlaying);
		Clips(Clip()).PlayClip(null); // no pool manager, no sound
	}
}
