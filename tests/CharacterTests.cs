using System.Collections.Generic;
using BrivaRo.FFBundleManager;
using UnityEngine;
using WellFired;
using Xunit;

public class CharacterTests : SceneTest
{
	private AssetBundleManager m_Bundles;
	private CharacterManager m_Manager;
	private static readonly Color s_Red = new Color(1f, 0f, 0f, 1f);
	private Transform[] m_Bones;
	private Transform m_Mesh;
	/// <summary>
	/// Three eye and three mouth frames; the tests find the chosen frame as the mainTexture of
	/// m_Segments[1] (eyes) and m_Segments[2] (mouth).
	/// </summary>
	private Texture2D[] m_Eyes = { new Texture2D(), new Texture2D(), new Texture2D() };
	private Texture2D[] m_Mouths = { new Texture2D(), new Texture2D(), new Texture2D() };
	private Material[] m_Segments = { new Material(), new Material(), new Material(), new Material() };

	public CharacterTests()
	{
		GameObject lManagers = new GameObject("Managers");
		lManagers.AddComponent<PerformanceDetector>();
		m_Bundles = lManagers.AddComponent<AssetBundleManager>();
		m_Manager = lManagers.AddComponent<CharacterManager>();
		// FaceBoneScaleSelectsFramesAndRedrawsTheFace expects this camera's targetTexture to be
		// the texture on the body's second material.
		Set(m_Manager, "m_FaceCamera", lManagers.AddComponent<Camera>());
		// The name matches m_UVRefrenceName set in MakeCharacter.
		Set(m_Manager, "m_UVRefrences", new GameObject[] { new GameObject("FaceUV") });
		HugoController lHugo = lManagers.AddComponent<HugoController>();
		lHugo.m_FloorTransform = new GameObject("Floor").transform;
		lHugo.m_HugoTransform = new GameObject("Hugo").transform;
		// The outfit bundle: a body with a skinned mesh, its material and a face slot.
		Transform lOutfit = new GameObject("Outfit").transform;
		// The second material slot starts null; after a load the first test expects a material
		// there whose mainTexture is a RenderTexture.
		Child("Body", lOutfit).gameObject.AddComponent<SkinnedMeshRenderer>().sharedMaterials = new Material[] { new Material(), null };
		// Only "HugoRed" is registered, so ChangeItem("Missing") fails with the logged message
		// checked in the callback test.
		m_Bundles.Register("HugoRed", lOutfit.gameObject);
	}

	private static void Frame()
	{
		// One 0.1 s frame, and the tests expect a ChangeItem load to finish within it.
		PlayerLoop.RunFrame(0.1f);
	}

	private static Transform Child(string pName, Transform pParent)
	{
		Transform lChild = new GameObject(pName).transform;
		// The parent setter keeps world position; a fresh child has default values, so its local
		// values stay at the defaults.
		lChild.parent = pParent;
		return lChild;
	}

	// A rig: Root/Hip/Face bones, a mesh holder on layer 8, face textures.
	private CharacterHandler MakeCharacter()
	{
		GameObject lObject = new GameObject("Hugo");
		// The object stays inactive until every handler field is set, and is switched on only at
		// the end.
		lObject.SetActive(false);
		CharacterHandler lHandler = lObject.AddComponent<CharacterHandler>();
		// "Tail" has no bone under the rig, so the first test expects the skin's bones to be Hip,
		// Face, null.
		lObject.AddComponent<OutfitItem>().bones = new string[] { "Hip", "Face", "Tail" };
		m_Bones = new Transform[] { Child("Root", lObject.transform), null, null };
		m_Bones[1] = Child("Hip", m_Bones[0]);
		m_Bones[2] = Child("Face", m_Bones[1]);
		m_Mesh = Child("Mesh", lObject.transform);
		// The first test expects the built outfit's child to take this layer 8.
		m_Mesh.gameObject.layer = 8;
		lHandler.m_RootBoneTransform = m_Bones[0];
		lHandler.m_FaceBoneTransform = m_Bones[2];
		lHandler.m_MeshTransform = m_Mesh;
		lHandler.m_FaceMaterial = new Material();
		lHandler.m_Face = new Texture2D();
		lHandler.m_EyeTexture = m_Eyes;
		lHandler.m_MouthTexture = m_Mouths;
		lHandler.m_SegmentMaterial = m_Segments;
		lHandler.m_UVRefrenceName = "FaceUV";
		// 100 s open periods keep the eyes from blinking in short tests;
		// EyesBlinkAfterTheOpenPeriod lowers them.
		lHandler.m_EyesOpenMin = lHandler.m_EyesOpenMax = 100f;
		lHandler.m_AnimationManager = MakeAnimation(lObject);
		lObject.SetActive(true);
		return lHandler;
	}

	// An Animation with a looping 2 s "Idle" and a 0.5 s "Twitch".
	private static AnimationManager MakeAnimation(GameObject pObject)
	{
		AnimationManager lManager = pObject.AddComponent<AnimationManager>();
		lManager.m_Animation = pObject.AddComponent<Animation>();
		lManager.m_Animation.AddClip(new AnimationClip { name = "Idle", length = 2f, wrapMode = WrapMode.Loop }, "Idle");
		lManager.m_Animation.AddClip(new AnimationClip { name = "Twitch", length = 0.5f }, "Twitch");
		return lManager;
	}

	private CharacterHandler LoadedCharacter()
	{
		CharacterHandler lHandler = MakeCharacter();
		lHandler.ChangeItem("HugoRed");
		Frame();
		return lHandler;
	}

	private static T AddEvent<T>(USSequencer pSequencer, float pFireTime) where T : USEventBase
	{
		// The event sits under the sequencer because Advance collects its events with
		// GetComponentsInChildren.
		T lEvent = Child("Event", pSequencer.transform).gameObject.AddComponent<T>();
		lEvent.FireTime = pFireTime;
		// The audio character test reads its AudioSource from this object without adding one.
		lEvent.AffectedObject = new GameObject("Affected");
		return lEvent;
	}

	[Fact]
	public void ChangeItemWithoutCallbackBuildsTheOutfitOnTheRig()
	{
		CharacterHandler lHandler = MakeCharacter();
		lHandler.ChangeItem("HugoRed");
		// The load completes only on the next frame.
		Assert.False(lHandler.Loaded);
		Frame();

		Assert.True(lHandler.Loaded);
		// The built outfit is the mesh holder's first child.
		Transform lOutfit = m_Mesh.GetChild(0);
		Assert.Equal(8, lOutfit.GetChild(0).gameObject.layer);
		SkinnedMeshRenderer lSkin = lOutfit.GetComponentInChildren<SkinnedMeshRenderer>();
		Assert.Same(m_Bones[0], lSkin.rootBone);
		Assert.Equal(new Transform[] { m_Bones[1], m_Bones[2], null }, lSkin.bones);
		Assert.IsType<RenderTexture>(lSkin.sharedMaterials[1].mainTexture);
		// Progress reads 1 in the frame the load finished and 0 one frame later.
		Assert.Equal(1f, m_Bundles.GetLoadingProgress("HugoRed"));
		Frame();
		Assert.Equal(0f, m_Bundles.GetLoadingProgress("HugoRed"));
	}

	[Fact]
	public void ChangeItemWithCallbackReportsTheLoadAndLeavesBuildingToTheCaller()
	{
		CharacterHandler lHandler = MakeCharacter();
		List<string> lLog = new List<string>();
		Application.LogCallback lListener = (pText, pStack, pType) => lLog.Add(pText);
		Application.logMessageReceived += lListener;
		lHandler.ChangeItem("Missing", (pCharacter, pSuccess) => lLog.Add("Missing " + pSuccess));
		Frame();
		lHandler.ChangeItem("HugoRed", (pCharacter, pSuccess) => lLog.Add("HugoRed " + pSuccess));
		Frame();
		Application.logMessageReceived -= lListener;
		Assert.Equal(new[] { "OnItemLoadComplete = No asset bundle named Missing", "Missing False", "HugoRed True" }, lLog);
		// With a callback the outfit is not built; CreateCharacter(true) builds it below.
		Assert.Equal(0, m_Mesh.childCount);

		lHandler.CreateCharacter(true);
		Assert.True(lHandler.Loaded);
		Assert.Equal(1, m_Mesh.childCount);
	}

	[Fact]
	public void FaceBoneScaleSelectsFramesAndRedrawsTheFace()
	{
		CharacterHandler lHandler = LoadedCharacter();
		// At the default bone scale (1, 1, 1) both eyes and mouth show frame 2.
		Frame();
		Assert.Same(m_Eyes[2], m_Segments[1].mainTexture);
		Assert.Same(m_Mouths[2], m_Segments[2].mainTexture);
		Assert.Same(lHandler.m_SkinnedMeshRenderer.sharedMaterials[1].mainTexture, m_Manager.GetComponent<Camera>().targetTexture);

		// z 0.2 gives eye frame 1 and y 0.1 mouth frame 0, committed once the scale holds still.
		m_Bones[2].localScale = new Vector3(1f, 0.1f, 0.2f);
		Frame();
		Assert.Same(m_Eyes[2], m_Segments[1].mainTexture);
		Frame();
		Assert.Same(m_Eyes[1], m_Segments[1].mainTexture);
		Assert.Same(m_Mouths[0], m_Segments[2].mainTexture);
	}

	[Fact]
	public void EyesBlinkAfterTheOpenPeriod()
	{
		CharacterHandler lHandler = LoadedCharacter();
		lHandler.m_EyesOpenMin = lHandler.m_EyesOpenMax = 1f;
		lHandler.m_EyesBlinkMin = lHandler.m_EyesBlinkMax = 0.2f;
		lHandler.ResetFace();
		// 11 frames of 0.1 s pass the 1 s open period, so the closed frame 0 shows; 3 more pass
		// the 0.2 s blink and eye frame 1 shows.
		RunFrames(11, 0.1f);
		Assert.Same(m_Eyes[0], m_Segments[1].mainTexture);
		RunFrames(3, 0.1f);
		Assert.Same(m_Eyes[1], m_Segments[1].mainTexture);
	}

	[Fact]
	public void TwitchesPlayOverTheIdleUntilEnded()
	{
		CharacterHandler lHandler = MakeCharacter();
		Animation lAnimation = lHandler.m_AnimationManager.m_Animation;
		lAnimation.Play("Idle");
		lHandler.Begin_Twitch(new TwitchInfo { m_MinTime = 1f, m_MaxTime = 1f, m_TwitchList = new[] { "Twitch" }, m_IdleAnimation = "Idle" });
		// 1.1 s passes the 1 s twitch wait; 0.6 s more outlasts the 0.5 s Twitch clip, so Idle
		// plays again.
		RunFrames(11, 0.1f);
		Assert.True(lAnimation.IsPlaying("Twitch"));
		RunFrames(6, 0.1f);
		Assert.True(lAnimation.IsPlaying("Idle"));

		lHandler.End_Twitch();
		// After End_Twitch, 3 s bring no further twitch.
		RunFrames(30, 0.1f);
		Assert.True(lAnimation.IsPlaying("Idle"));
		Assert.False(lAnimation.IsPlaying("Twitch"));
	}

	[Fact]
	public void TintReachesEveryMaterial()
	{
		CharacterHandler lHandler = LoadedCharacter();
		lHandler.CharacterAdditiveColour(s_Red);
		lHandler.CharacterTint(s_Red);
		// materials gives the renderer's own instances, so this checks the copies the handler
		// changed.
		Assert.All(lHandler.m_SkinnedMeshRenderer.materials, pMaterial => Assert.Equal(s_Red, pMaterial.color));
	}

	[Fact]
	public void CharacterIndexComesFromTheName()
	{
		CharacterHandler lHandler = new GameObject("Character").AddComponent<CharacterHandler>();
		string[] lNames = { "HugolinaRed", "HugoBlue", "Troll" };
		// Expected: "HugolinaRed" maps to 1, while "HugoBlue" and "Troll" map to 0.
		Assert.Equal(new[] { 1, 0, 0 }, System.Array.ConvertAll(lNames, pName => { lHandler.CharacterName = pName; return lHandler.CharacterIndex; }));
	}

	// The current or opposite character, with its animation on an active object.
	private AnimationManager MakeActor(string pField, string pName)
	{
		GameObject lObject = new GameObject(pName);
		// The handler's object is never activated; only the separate "Animated" object carries the
		// Animation.
		lObject.SetActive(false);
		CharacterHandler lHandler = lObject.AddComponent<CharacterHandler>();
		lHandler.CharacterName = pName;
		lHandler.m_AnimationManager = MakeAnimation(new GameObject("Animated"));
		Set(m_Manager, pField, lHandler);
		return lHandler.m_AnimationManager;
	}

	[Fact]
	public void PlayAnimEventPlaysAndPosesTheChosenCharactersClip()
	{
		Animation lCurrent = MakeActor("m_CurrentCharacterHandler", "Hugo").m_Animation;
		Animation lOpposite = MakeActor("m_OppositCharacterHandler", "Hugolina").m_Animation;
		USSequencer lSequencer = new GameObject("Sequence").AddComponent<USSequencer>();
		USCharacterPlayAnimEvent lEvent = AddEvent<USCharacterPlayAnimEvent>(lSequencer, 0f);
		lEvent.m_OppositeCharacter = true;
		lEvent.animationName = "Idle";
		lEvent.playbackSpeed = 2f;
		lEvent.wrapMode = WrapMode.Once;
		// A second event for the current character asks for "Dance", which was never added, so the
		// current Animation stays idle.
		AddEvent<USCharacterPlayAnimEvent>(lSequencer, 0f).animationName = "Dance";
		lSequencer.Play();
		Assert.True(lOpposite.IsPlaying("Idle"));
		Assert.False(lCurrent.isPlaying);
		Assert.Equal(2f, lOpposite["Idle"].speed);
		Assert.Equal(WrapMode.Once, lOpposite["Idle"].wrapMode);

		PlayerLoop.RunFrame(0f);
		// Event time 0.25 s at speed 2 gives clip time 0.5; the 2 s Idle at speed 2 gives the 1 s
		// Duration.
		lSequencer.SetPlaybackTime(0.25f);
		Assert.Equal(0.5f, lOpposite["Idle"].time);
		Assert.Equal(1f, lEvent.Duration);
	}

	private static AudioPoolRandomClip MakePool(AudioClip pClip, bool pLoop = false)
	{
		AudioPoolRandomClip lPool = new GameObject("Pool").AddComponent<AudioPoolRandomClip>();
		Set(lPool, "m_Clips", new AudioPoolClip[] { new AudioPoolClip { m_Clip = pClip, m_Volume = 0.5f, m_Loop = pLoop } });
		return lPool;
	}

	[Fact]
	public void AudioCharacterEventPlaysTheCharactersClipWithTheSequence()
	{
		MakeActor("m_CurrentCharacterHandler", "Hugo");
		// After this equip the Hugolina pool is expected even though the current handler is named
		// Hugo.
		m_Manager.EquipStoreItem(new FuzzNetClient.Store.Core.StoreItem { Name = "HugolinaRed" });
		AudioClip lHugolina = new AudioClip { length = 2f };
		USSequencer lSequencer = new GameObject("Sequence").AddComponent<USSequencer>();
		USPlayFFAudioCharacterEvent lEvent = AddEvent<USPlayFFAudioCharacterEvent>(lSequencer, 1f);
		lEvent.m_HugoAudioClip = MakePool(new AudioClip { length = 2f });
		lEvent.m_HugolinaAudioClip = MakePool(lHugolina);
		lSequencer.Play();
		// Three 0.5 s frames take the clock to 1.5 s, past the 1 s fire time; volume 0.5 comes
		// from the pool entry.
		RunFrames(3, 0.5f);
		AudioSource lSource = lEvent.AffectedObject.GetComponent<AudioSource>();
		Assert.Same(lHugolina, lSource.clip);
		Assert.Equal(0.5f, lSource.volume);
		Assert.True(lSource.isPlaying);
		// A jump seeks the running sound.
		lSequencer.SetPlaybackTime(1.8f);
		// 1.8 − 1 = 0.8 s into the clip.
		Assert.Equal(0.8f, lSource.time, 4);

		lSequencer.Pause();
		Assert.False(lSource.isPlaying);
		// While paused, a seek still moves the sound: 2.2 − 1 = 1.2 s, and it stays stopped until
		// Play.
		lSequencer.SetPlaybackTime(2.2f);
		Assert.Equal(1.2f, lSource.time, 4);
		lSequencer.Play();
		Assert.True(lSource.isPlaying);
		// Back before the fire time: undone.
		lSequencer.SetPlaybackTime(0.5f);
		Assert.False(lSource.isPlaying);
	}

	[Fact]
	public void AudioRandomEventUsesItsPoolAndStopsWithTheSequence()
	{
		AudioClip lClip = new AudioClip { length = 1f };
		USSequencer lSequencer = new GameObject("Sequence").AddComponent<USSequencer>();
		USPlayFFAudioRandomEvent lEvent = AddEvent<USPlayFFAudioRandomEvent>(lSequencer, 0f);
		// A looping clip, so only Stop or the event's end silences it.
		lEvent.audioClip = MakePool(lClip, true);
		AudioSource lSource = lEvent.AffectedObject.AddComponent<AudioSource>();
		lSequencer.Play();
		Assert.Same(lClip, lSource.clip);
		Assert.True(lSource.isPlaying);

		lSequencer.Stop();
		Assert.False(lSource.isPlaying);
		// Past its duration the event ends, which stops the source.
		lSequencer.Play();
		// Two 0.6 s frames put the clock at 1.2 s, beyond the 1 s clip.
		RunFrames(2, 0.6f);
		Assert.False(lSource.isPlaying);
	}

	[Fact]
	public void FadeScreenEventFadesTheFlashPanelByItsCurve()
	{
		UIPanel lPanel = Child("CutsceneFlash", new GameObject("UI").AddComponent<UI>().transform).gameObject.AddComponent<UIPanel>();
		lPanel.gameObject.SetActive(false);
		// The panel is found as "CutsceneFlash" and the sprite as "ManagedSprite CutsceneFlash";
		// the panel starts inactive.
		UISprite lSprite = Child("ManagedSprite CutsceneFlash", lPanel.transform).gameObject.AddComponent<UISprite>();
		USSequencer lSequencer = new GameObject("Sequence").AddComponent<USSequencer>();
		USNGUIFadeScreenEvent lEvent = AddEvent<USNGUIFadeScreenEvent>(lSequencer, 1f);
		lEvent.Duration = 4f;
		lEvent.fadeColour = s_Red;
		// The curve rises from 0 at time 0 to 2 at time 2; the event fires at 1 s and lasts 4 s.
		lEvent.fadeCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(2f, 2f));
		lSequencer.SetPlaybackTime(1f);
		Assert.True(lPanel.gameObject.activeSelf);
		Assert.Equal(s_Red, lSprite.color);
		// At the fire time the panel is shown, tinted red, with alpha from the curve at 0.
		Assert.Equal(0f, lPanel.alpha);

		lSequencer.SetPlaybackTime(1.5f);
		Assert.Equal(lEvent.fadeCurve.Evaluate(0.5f), lPanel.alpha);
		lSequencer.SetPlaybackTime(3f);
		// The curve gives 2 at event time 2, yet the alpha is expected to be 1.
		Assert.Equal(1f, lPanel.alpha);
		lSequencer.SetPlaybackTime(5.5f);
		// 5.5 − 1 = 4.5 exceeds the 4 s Duration, so Advance ends the event and the panel is
		// hidden.
		Assert.False(lPanel.gameObject.activeSelf);
		lSequencer.SetPlaybackTime(2f);
		// Event time 1 lies within the Duration, so Advance clears the ended flag and the event
		// runs again.
		Assert.True(lPanel.gameObject.activeSelf);
		lSequencer.SetPlaybackTime(0f);
		// 0 is before the 1 s fire time, so the event is undone.
		Assert.False(lPanel.gameObject.activeSelf);
	}
}
