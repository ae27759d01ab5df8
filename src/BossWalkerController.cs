/*
 * Moves a boss model along the object's local forward axis, bent sideways and vertically by two
 * offset curves sampled through TrackSplineWalker, until a maximum distance is reached and a
 * callback fires. Update advances the travelled distance each frame and places the visual model.
 * FixedUpdate moves the rigidbody to the same pose, so physics follows the model. Initialise
 * resets the distance and teleports the rigidbody to the start pose. Gizmos preview the path in
 * the editor.
 */
using UnityEngine;
using System;

public class BossWalkerController : MonoBehaviour {
	public const float maxOffsetX = 1.5f;
	public const float maxOffsetY = 15f;

    public Transform model;
	public Rigidbody collision;
	public float speed;
	public float maxDistance;
	public bool useOffsetCurveRot = true;
	public Vector2 offsetPos = Vector2.zero;
	public Vector3 offsetRot = Vector3.zero;
	[HideInInspector] public AnimationCurve xOffsetCurve;
	[HideInInspector] public AnimationCurve yOffsetCurve;

	/// <summary>
	/// Distance along the path. UpdateDistance clamps it to maxDistance and leaves it unchanged
	/// from then on.
	/// </summary>
	protected float totalDistanceTravelled;

	private Action<BossWalkerController> OnMaxDistanceReached;

	/// <summary>
	/// Model is zero, so passing it alone moves only the visual model. The two collision bits also
	/// choose how the rigidbody follows.
	/// </summary>
	[Flags]
	public enum UpdateFlags {
		Model				= 0,
		CollisionMove		= 1 << 0,
		CollisionTeleport	= 1 << 1,
	};

	private ICurvyBaked GetCachedSpline(TrackRefSpline spline) {
		return spline.owner.owner.GetCachedSpline((CurvySpline)spline);
	}

	void OnDrawGizmos() {
		DrawGizmos(false);
	}

	void OnDrawGizmosSelected() {
		DrawGizmos(true);
	}

	private void DrawGizmos(bool selected) {
		if (maxDistance <= 0) {
			return;
		}
		float sampleDistance = 0f;
		// Takes ten samples per unit of maxDistance. For example, maxDistance 2 gives 21 samples
		// joined by 20 line segments.
		int count = (int)(maxDistance * 10);
		Vector3 lastPos = Vector3.zero;

		for (int i = 0; i <= count; i++) {
			Vector2 curPos;
			Quaternion curRot;

			TrackSplineWalker.GetCurvePosRot(xOffsetCurve, yOffsetCurve,
				sampleDistance, maxDistance, speed > 0.0f, out curPos, out curRot);

			Vector3 finalPos = curPos + offsetPos;
			Quaternion finalRot = Quaternion.Euler(offsetRot);
			
			if (useOffsetCurveRot) {
				finalRot = curRot * finalRot;
			}

			Vector3 curWorldPos = transform.TransformPoint(Vector3.forward * sampleDistance + finalPos);
			if (i>0) {
				Gizmos.DrawLine(lastPos, curWorldPos);
			}

			float progress = maxDistance / count;
			sampleDistance += progress;
			lastPos = curWorldPos;
		}
	}

	public virtual void Initialise(float pMaxDistance, Action<BossWalkerController> pOnMaxDistanceReached) {
		totalDistanceTravelled = 0f;
		maxDistance = pMaxDistance;
		OnMaxDistanceReached = pOnMaxDistanceReached;
		UpdateDistance(0f);
		// Teleport writes the rigidbody's transform directly, so it starts at the path pose
		// instead of sweeping there from its old place.
		UpdatePositions(UpdateFlags.CollisionTeleport);
	}

	public virtual void Update() {
		if (maxDistance < 0f) {
			maxDistance = 0f;
		}
		UpdateDistance(Time.deltaTime);
		// The model is placed per frame here, while the rigidbody is moved only in FixedUpdate
		// through MovePosition and MoveRotation.
		UpdatePositions(UpdateFlags.Model);
	}

	public void FixedUpdate() {
		UpdatePositions(UpdateFlags.CollisionMove);
	}
	
	public virtual void Finish() {
		OnMaxDistanceReached(this);
	}

	private void UpdatePositions(UpdateFlags flags) {
		Vector2 curPos;
		Quaternion curRot;
		TrackSplineWalker.GetCurvePosRot(xOffsetCurve, yOffsetCurve, totalDistanceTravelled,
			maxDistance, speed > 0.0f, out curPos, out curRot);
		
		// When speed is not positive the pose is turned 180 degrees about Y and the distance is
		// negated below, so the boss walks along local -Z.
		Quaternion reverseRot = speed > 0.0f ? Quaternion.identity : Quaternion.Euler(0f, 180f, 0f);
		
		curPos = curPos + offsetPos;
		curRot = curRot * Quaternion.Euler(offsetRot) * reverseRot;
		
		Vector3 worldPos = transform.TransformPoint(Vector3.forward *
		                                            (speed > 0.0f ? totalDistanceTravelled : -totalDistanceTravelled) + (Vector3)curPos);
		Quaternion worldRot = transform.rotation * curRot;
		
        model.position = worldPos;
        model.rotation = worldRot;

		// Teleport is tested first, so it wins when both collision bits are set.
		if ((flags & UpdateFlags.CollisionTeleport) == UpdateFlags.CollisionTeleport) {
			Transform collTransform = collision.transform;
			collTransform.position = worldPos;
			collTransform.rotation = worldRot;
		} else if ((flags & UpdateFlags.CollisionMove) == UpdateFlags.CollisionMove) {
			collision.MovePosition(worldPos);
			collision.MoveRotation(worldRot);
		}
	}

	public void UpdateDistance(float timeDelta) {
		if (totalDistanceTravelled >= maxDistance) {
			return;
		}

		bool reachedMax = false;
		float distMod = timeDelta * speed;
		// Example: max 10, travelled 9, speed 4, delta 0.5 gives distMod 2. Since 9 + 2 >= 10, the
		// distance clamps to 10 and Finish runs. Later calls return early, so the callback fires
		// once.
		if (totalDistanceTravelled + Mathf.Abs(distMod) >= maxDistance) {
			distMod = maxDistance - totalDistanceTravelled;
			totalDistanceTravelled = maxDistance;
			reachedMax = true;
		} else {
			totalDistanceTravelled += Mathf.Abs(distMod);
		}

		// Finish invokes the callback without checking it, so this test is what keeps a missing
		// callback from being called.
		if (reachedMax && OnMaxDistanceReached != null) {
			Finish();
		}
	}
}
