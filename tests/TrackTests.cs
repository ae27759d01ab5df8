using System.Collections.Generic;
using ResourceMan;
using UnityEngine;
using Xunit;

public class TrackTests : SceneTest
{
	static T Add<T>(string pName) where T : Component
	{
		return new GameObject(pName).AddComponent<T>();
	}

	static void Near(Vector3 pExpected, Vector3 pActual)
	{
		Assert.True((pExpected - pActual).magnitude < 1e-3f, "expected " + pExpected + " got " + pActual);
	}

	static Collider Kart()
	{
		BoxCollider lKart = Add<BoxCollider>("Kart");
		lKart.gameObject.tag = "Kart";
		return lKart;
	}

	// Hugo's collision front at z, moving at pVelocity.
	static HugoController Hugo(float pZ, float pVelocity = 20f)
	{
		HugoController lHugo = Add<HugoController>("Hugo");
		MoveHugo(lHugo, pZ, pVelocity);
		return lHugo;
	}

	static void MoveHugo(HugoController pHugo, float pZ, float pVelocity = 20f)
	{
		pHugo.transform.position = new Vector3(0f, 0f, pZ);
		pHugo.CurrentVelocity = pVelocity;
	}

	static BossWalkerController Walker(float pSpeed)
	{
		BossWalkerController lWalker = Add<BossWalkerController>("Boss");
		lWalker.model = new GameObject("Model").transform;
		lWalker.collision = Add<Rigidbody>("Collision");
		lWalker.speed = pSpeed;
		lWalker.xOffsetCurve = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
		lWalker.yOffsetCurve = new AnimationCurve();
		return lWalker;
	}

	[Fact]
	public void BossWalkerWalksTheCurvedPathThenFinishesOnce()
	{
		BossWalkerController lWalker = Walker(2f);
		lWalker.collision.transform.position = new Vector3(5f, 5f, 5f);
		int lFinished = 0;
		lWalker.Initialise(10f, pWalker => lFinished++);
		Near(Vector3.zero, lWalker.collision.transform.position);

		PlayerLoop.RunFrame(1f);
		Near(new Vector3(lWalker.xOffsetCurve.Evaluate(0.2f), 0f, 2f), lWalker.model.position);
		Vector3 lHeading = lWalker.model.rotation * Vector3.forward;
		Assert.True(lHeading.x > 0.05f && lHeading.z > 0.9f);

		for (int i = 0; i < 6; i++)
		{
			PlayerLoop.RunFrame(1f);
		}
		Assert.Equal(1, lFinished);
		Near(new Vector3(1f, 0f, 10f), lWalker.model.position);
		Near(lWalker.model.position, lWalker.collision.transform.position);
	}

	[Fact]
	public void BossWalkerWithoutSpeedWalksBackwardTurnedRound()
	{
		BossWalkerController lWalker = Walker(-2f);
		int lFinished = 0;
		lWalker.Initialise(10f, pWalker => lFinished++);
		PlayerLoop.RunFrame(1f);
		Near(new Vector3(lWalker.xOffsetCurve.Evaluate(0.2f), 0f, -2f), lWalker.model.position);
		Vector3 lHeading = lWalker.model.rotation * Vector3.forward;
		Assert.True(lHeading.x > 0.05f && lHeading.z < -0.9f);

		for (int i = 0; i < 5; i++)
		{
			PlayerLoop.RunFrame(1f);
		}
		Assert.Equal(1, lFinished);
		Near(new Vector3(1f, 0f, -10f), lWalker.model.position);
	}
}
