/*
 * Unit tests for small scene components and plain classes. Each test builds its objects in code,
 * advances simulated frames with RunFrames, and asserts on transforms, audio, particles, materials
 * or fired events. Private fields are filled with Set while the host is inactive, so Awake and
 * OnEnable run with those values already in place. Linear supplies a straight-line curve and
 * AddInactive a disabled host. Timeline builds an EventTimeline whose events append their own
 * times to a shared list, which the timeline tests compare in firing order.
 */
using System.Collections.Generic;
using EventTimelines;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class EngineTests : SceneTest
{
	/// <summary>
	/// The keys (0,0) and (1,1) get tangent 1 on the sides that face each other, so the curve
	/// returns its input across [0,1]; for example, Evaluate(0.5) gives 0.5.
	/// </summary>
	static AnimationCurve Linear()
	{
		Keyframe lStart = new Keyframe(0f, 0f);
		Keyframe lEnd = new Keyframe(1f, 1f);
		lStart.outTangent = 1f;
		lEnd.inTangent = 1f;
		return new AnimationCurve(lStart, lEnd);
	}

	/// <summary>
	/// The object is deactivated before the component is added, so Awake and OnEnable are held back
	/// until the test reactivates it after setting the fields.
	/// </summary>
	static T AddInactive<T>(GameObject pObject) where T : Component
	{
		pObject.SetActive(false);
		return pObject.AddComponent<T>();
	}

	[Fact]
	public void CrackTakesANewRandomScaleAndSpinOnEveryEnable()
	{
		GameObject lObject = new GameObject("Crack");
		lObject.AddComponent<Crack>();
		Transform lTransform = lObject.transform;
		float lFirstScale = lTransform.localScale.x;
		// The random scale must fall within [1.5, 3] and be equal on x and z.
		Assert.InRange(lFirstScale, 1.5f, 3f);
		Assert.Equal(lFirstScale, lTransform.localScale.z);
		// Whatever spin is drawn, the rotated forward axis must point down -Z.
		Vector3 lForward = lTransform.localRotation * Vector3.forward;
		Assert.Equal(-1f, lForward.z, 4);

		// Toggling active runs OnEnable again, which is expected to draw a new scale, with y held
		// to the same range.
		lObject.SetActive(false);
		lObject.SetActive(true);
		Assert.NotEqual(lFirstScale, lTransform.localScale.x);
		Assert.InRange(lTransform.localScale.y, 1.5f, 3f);
	}

	[Fact]
	public void MountainTakesAWholeDegreeYawAndAHeightOnAwake()
	{
		// Twenty fresh objects sample the random draw. Each yaw must be a whole degree from 0 to
		// 359, where the 0.01 slack absorbs float error in eulerAngles. The y scale must lie in
		// [0.6, 1] and the x scale must stay 1.
		for (int i = 0; i < 20; i++)
		{
			Transform lTransform = new GameObject("Mountain").AddComponent<MountainTallCentreStartRotation>().transform;
			float lYaw = lTransform.rotation.eulerAngles.y;
			Assert.InRange(lYaw, 0f, 359.01f);
			Assert.Equal(System.MathF.Round(lYaw), lYaw, 2);
			Assert.InRange(lTransform.localScale.y, 0.6f, 1f);
			Assert.Equal(1f, lTransform.localScale.x);
		}
	}

	[Fact]
	public void CopyTransformFollowsTheSourceWorldPoseWhileSet()
	{
		Transform lParent = new GameObject("Parent").transform;
		lParent.rotation = Quaternion.Euler(0f, 90f, 0f);
		lParent.position = new Vector3(1f, 2f, 3f);
		Transform lSource = new GameObject("Source").transform;
		lSource.SetParent(lParent, false);
		lSource.localPosition = new Vector3(0f, 0f, 5f);
		CopyTransform lCopy = new GameObject("Copy").AddComponent<CopyTransform>();
		lCopy.m_SourceTransform = lSource;

		// The source's local (0,0,5) is turned 90° about Y to (5,0,0), then offset by the parent's
		// (1,2,3), giving the world position (6,2,3) that the copy must reach.
		RunFrames(1, 0.1f);
		Assert.True(lCopy.transform.position == new Vector3(6f, 2f, 3f));
		Assert.Equal(90f, lCopy.transform.rotation.eulerAngles.y, 3);

		lSource.localPosition = Vector3.zero;
		RunFrames(1, 0.1f);
		Assert.True(lCopy.transform.position == lParent.position);

		// With the source cleared, the copy stops following and keeps its last pose, (1,2,3), even
		// after the parent moves to the origin.
		lCopy.m_SourceTransform = null;
		lParent.position = Vector3.zero;
		RunFrames(1, 0.1f);
		Assert.True(lCopy.transform.position == new Vector3(1f, 2f, 3f));
	}

	[Fact]
	public void LoopAnimationRestartsTheDefaultClipWhenItStops()
	{
		GameObject lObject = new GameObject("Loop");
		Animation lAnimation = lObject.AddComponent<Animation>();
		AnimationClip lClip = new AnimationClip { name = "Spin", length = 0.45f };
		lAnimation.AddClip(lClip, "Spin");
		lAnimation.clip = lClip;
		lObject.AddComponent<LoopAnimation>();

		// Five 0.1 s frames pass the end of the 0.45 s clip, so it has stopped. On the next frame
		// LoopAnimation must start "Spin" again.
		RunFrames(5, 0.1f);
		Assert.False(lAnimation.isPlaying);
		RunFrames(1, 0.1f);
		Assert.True(lAnimation.IsPlaying("Spin"));
	}

	[Fact]
	public void RotatingDoorSwingsOnceTriggeredAndResetRearmsIt()
	{
		GameObject lObject = new GameObject("Door");
		RotatingDoor lDoor = AddInactive<RotatingDoor>(lObject);
		Transform lLeft = new GameObject("Left").transform;
		lLeft.localRotation = Quaternion.Euler(0f, 30f, 0f);
		Transform lRight = new GameObject("Right").transform;
		AudioClip lClip = new AudioClip { length = 2f };
		Set(lDoor, "leftDoor", lLeft);
		Set(lDoor, "rightDoor", lRight);
		Set(lDoor, "animLeftDoor", Linear());
		Set(lDoor, "animRightDoor", Linear());
		Set(lDoor, "totalRotation", 90f);
		Set(lDoor, "sfx", lClip);
		lObject.SetActive(true);
		AudioSource lAudio = lObject.GetComponent<AudioSource>();

		// Before any trigger, the frames leave the left door at its starting 30° yaw and no sound
		// plays.
		RunFrames(5, 0.1f);
		Assert.Equal(30f, lLeft.localRotation.eulerAngles.y, 3);
		Assert.False(lAudio.isPlaying);

		// Time scale is zeroed before the trigger, yet the doors are still expected to move over
		// the following five frames.
		Time.timeScale = 0f;
		lObject.SendMessage("OnTriggerEnter", new GameObject("Kart").AddComponent<BoxCollider>());
		RunFrames(5, 0.1f);
		Assert.True(lAudio.isPlaying);
		// Each door has turned 45° of the 90° total, in opposite directions: the left from 30° to
		// 75°, the right from 0° to 315° (that is, -45°).
		Assert.Equal(75f, lLeft.localRotation.eulerAngles.y, 2);
		Assert.Equal(315f, lRight.localRotation.eulerAngles.y, 2);

		// Reset puts the left door back to 30° immediately. The right door reads 0° after three
		// more frames.
		lDoor.Reset();
		Assert.Equal(30f, lLeft.localRotation.eulerAngles.y, 3);
		RunFrames(3, 0.1f);
		Assert.Equal(0f, lRight.localRotation.eulerAngles.y, 3);
	}

	[Fact]
	public void FloaterDriftsAtConstantSpeedAndBouncesOffTheContactNormal()
	{
		// The fixed seed makes the random speed and heading repeatable from run to run.
		UnityEngine.Random.InitState(7);
		GameObject lObject = new GameObject("Floater");
		Rigidbody2D lBody = lObject.AddComponent<Rigidbody2D>();
		Physics2dFloater lFloater = lObject.AddComponent<Physics2dFloater>();
		lFloater.m_ForwardSpeedMin = 1f;
		lFloater.m_ForwardSpeedMax = 2f;

		RunFrames(1, 0.02f);
		float lSpeed = lBody.velocity.magnitude;
		Assert.InRange(lSpeed, 1f, 2f);
		Vector2 lHeading = lBody.velocity;
		RunFrames(10, 0.02f);
		// The speed stays the same to four places while the heading changes, so the floater turns
		// without speeding up or slowing down.
		Assert.Equal(lSpeed, lBody.velocity.magnitude, 4);
		Assert.NotEqual(lHeading, lBody.velocity);
		Assert.True(lObject.transform.position != Vector3.zero);

		Vector2 lMoving = lBody.velocity;
		// The contact normal opposes the x motion. The bounce must flip the sign of x, keep the
		// sign of y and keep the speed, which is a reflection about that normal.
		Collision2D lCollision = new Collision2D { contacts = new[] { new ContactPoint2D { normal = new Vector2(-System.MathF.Sign(lMoving.x), 0f) } } };
		lObject.SendMessage("OnCollisionEnter2D", lCollision);
		Assert.Equal(lSpeed, lBody.velocity.magnitude, 4);
		Assert.Equal(-System.MathF.Sign(lMoving.x), System.MathF.Sign(lBody.velocity.x));
		Assert.Equal(System.MathF.Sign(lMoving.y), System.MathF.Sign(lBody.velocity.y));
	}

	[Fact]
	public void FogCapFadesItsOwnCopyByCameraDistance()
	{
		Material lReference = new Material { color = new Color(0.2f, 0.4f, 0.6f, 1f) };
		GameObject lObject = new GameObject("Cap");
		MeshRenderer lRenderer = lObject.AddComponent<MeshRenderer>();
		PipeFogCapFader lFader = lObject.AddComponent<PipeFogCapFader>();
		lFader.referenceMaterial = lReference;
		lFader.alphaCurve = Linear();
		lFader.maxDistance = 50f;
		lFader.minDistance = 10f;
		Camera lTestCamera = new GameObject("TestCamera").AddComponent<Camera>();
		lTestCamera.transform.position = new Vector3(0f, 0f, 30f);
		lFader.testCamera = lTestCamera;

		// The test camera is 30 away. The asserted alpha fits (50-30)/(50-10) = 0.5 fed through
		// the linear curve. The colour copies the reference's rgb, and the reference itself stays
		// untouched.
		RunFrames(1, 0.1f);
		Material lCopy = lRenderer.sharedMaterials[0];
		Assert.NotSame(lReference, lCopy);
		Assert.Equal(0.5f, lCopy.color.a, 3);
		Assert.Equal(0.4f, lCopy.color.g, 3);
		Assert.Equal(1f, lReference.color.a);

		// Once a camera tagged MainCamera exists, its distance of 10 is used even though
		// testCamera is still set: (50-10)/40 = 1.
		GameObject lMain = new GameObject("Main") { tag = "MainCamera" };
		lMain.AddComponent<Camera>().transform.position = new Vector3(0f, 0f, 10f);
		RunFrames(1, 0.1f);
		Assert.Equal(1f, lCopy.color.a, 3);

		// Destroying the fader must also destroy its material copy, which then compares false.
		Object.Destroy(lFader);
		RunFrames(1, 0.1f);
		Assert.False(lCopy);
	}

	[Fact]
	public void FallParticlesPlayOnceUntilAKartHasLeft()
	{
		GameObject lObject = new GameObject("Fall");
		TrackFallParticles lFall = lObject.AddComponent<TrackFallParticles>();
		ParticleSystem lFirst = new GameObject("Dust").AddComponent<ParticleSystem>();
		ParticleSystem lChild = new GameObject("Bits").AddComponent<ParticleSystem>();
		lChild.transform.SetParent(lFirst.transform);
		// The null entry must be skipped without stopping the play of the real system and its
		// child.
		lFall.trackParticles = new[] { lFirst, null };
		GameObject lKart = new GameObject("Kart") { tag = "Kart" };
		BoxCollider lKartCollider = lKart.AddComponent<BoxCollider>();

		// A collider not tagged Kart plays nothing.
		lObject.SendMessage("OnTriggerEnter", new GameObject("Rock").AddComponent<BoxCollider>());
		Assert.False(lFirst.isPlaying);
		lObject.SendMessage("OnTriggerEnter", lKartCollider);
		Assert.True(lFirst.isPlaying);
		Assert.True(lChild.isPlaying);

		// The array is swapped to a fresh system so that later plays can be seen. While the kart
		// is still inside, a second enter plays nothing. Only after OnTriggerExit does the next
		// enter play again.
		ParticleSystem lSecond = new GameObject("Dust2").AddComponent<ParticleSystem>();
		lFall.trackParticles = new[] { lSecond };
		lObject.SendMessage("OnTriggerEnter", lKartCollider);
		Assert.False(lSecond.isPlaying);
		lObject.SendMessage("OnTriggerExit", lKartCollider);
		lObject.SendMessage("OnTriggerEnter", lKartCollider);
		Assert.True(lSecond.isPlaying);
	}

	/// <summary>
	/// Each listener captures its own lTime, which is declared inside the loop, and appends it to
	/// pFired, so the list records firing order. The times are passed unsorted. The final 5 is the
	/// length the loop test wraps at.
	/// </summary>
	static EventTimeline Timeline(WrapMode pMode, List<float> pFired, params float[] pTimes)
	{
		EventData[] lEvents = new EventData[pTimes.Length];
		for (int i = 0; i < pTimes.Length; i++)
		{
			float lTime = pTimes[i];
			lEvents[i] = new EventData { m_Time = lTime, m_Event = new UnityEvent() };
			lEvents[i].m_Event.AddListener(() => pFired.Add(lTime));
		}
		return new EventTimeline(lEvents, pMode, 5f);
	}

	[Fact]
	public void TimelineFiresInOrderForwardAndInReverseBackward()
	{
		List<float> lFired = new List<float>();
		// The first UpdateTime after construction, or after Reset, only seeds the position.
		// Nothing fires, even though the event at 1 lies before 1.5, and likewise the events up to
		// 4 after the reset.
		EventTimeline lTimeline = Timeline(WrapMode.Once, lFired, 3f, 1f, 2f, 4.5f);
		lTimeline.UpdateTime(1.5f);
		Assert.Empty(lFired);
		// Going from 1.5 to 3 fires 2 then 3 in ascending order, though the times were given as 3,
		// 1, 2. Going from 3 to 9 fires 3 again, then 4.5. Going back from 9 to 0.5 fires in
		// descending order.
		lTimeline.UpdateTime(3f);
		Assert.Equal(new[] { 2f, 3f }, lFired);
		lFired.Clear();
		lTimeline.UpdateTime(9f);
		Assert.Equal(new[] { 3f, 4.5f }, lFired);
		lFired.Clear();
		lTimeline.UpdateTime(0.5f);
		Assert.Equal(new[] { 4.5f, 3f, 2f, 1f }, lFired);

		lFired.Clear();
		lTimeline.Reset();
		lTimeline.UpdateTime(4f);
		Assert.Empty(lFired);
	}

	[Fact]
	public void TimelineLoopWrapsBothWaysAndPingPongFiresNothing()
	{
		List<float> lFired = new List<float>();
		EventTimeline lLoop = Timeline(WrapMode.Loop, lFired, 1f, 4f);
		// Going from 3 to 7 passes 4, wraps at 5 and passes 1, while TotalTime keeps the unwrapped
		// 7. Going back from 7 (position 2) to 3.5 passes 1, wraps below 0 to the end, then passes
		// 4.
		lLoop.UpdateTime(3f);
		lLoop.UpdateTime(7f);
		Assert.Equal(new[] { 4f, 1f }, lFired);
		Assert.Equal(7f, lLoop.TotalTime);
		lFired.Clear();
		lLoop.UpdateTime(3.5f);
		Assert.Equal(new[] { 1f, 4f }, lFired);

		lFired.Clear();
		EventTimeline lPingPong = Timeline(WrapMode.PingPong, lFired, 1f, 4f);
		// In PingPong mode the same crossing fires nothing.
		lPingPong.UpdateTime(0f);
		lPingPong.UpdateTime(5f);
		Assert.Empty(lFired);
	}

	[Fact]
	public void MetricStatsCountAndWriteUnderTheirNames()
	{
		MetricStatInt lInt = new MetricStatInt("Coins");
		lInt.Increment(5);
		lInt.Decrement(2);
		MetricStatFloat lFloat = new MetricStatFloat("Distance");
		lFloat.Increment(1f);
		lFloat.Decrement(2.5f);
		Dictionary<string, string> lMetric = new Dictionary<string, string>();
		// Metric writes each stat as a string under the name it was built with; for example, Coins
		// ends at 5 - 2 = 3.
		lInt.Metric(lMetric);
		lFloat.Metric(lMetric);
		Assert.Equal("3", lMetric["Coins"]);
		Assert.Equal("-1", lMetric["Distance"]);
	}

	[Fact]
	public void TwitchDelayLiesBetweenItsBounds()
	{
		TwitchInfo lTwitch = new TwitchInfo { m_MinTime = 2f, m_MaxTime = 4f };
		// Twenty draws sample RandomTIme, and each must lie within [m_MinTime, m_MaxTime].
		for (int i = 0; i < 20; i++)
		{
			Assert.InRange(lTwitch.RandomTIme(), 2f, 4f);
		}
	}
}
