/*
 * Samples a path's x and y offset curves, keyed over the path from 0 (start) to 1 (maxDistance).
 */
using UnityEngine;

public class TrackSplineWalker
{
	private const float kStep = 0.01f;

	// The rotation turns local forward along the curve's heading; walking backward (along -Z) the
	// slopes are reversed, as the caller turns the result round.
	public static void GetCurvePosRot(AnimationCurve pXOffsetCurve, AnimationCurve pYOffsetCurve, float pDistance, float pMaxDistance, bool pForward, out Vector2 pOffset, out Quaternion pRotation)
	{
		pOffset = SampleCurves(pXOffsetCurve, pYOffsetCurve, pDistance, pMaxDistance);
		Vector2 lSlope = (SampleCurves(pXOffsetCurve, pYOffsetCurve, pDistance + kStep, pMaxDistance) - pOffset) * (1f / kStep);
		if (!pForward)
		{
			lSlope = lSlope * -1f;
		}
		pRotation = Quaternion.LookRotation(new Vector3(lSlope.x, lSlope.y, 1f));
	}

	private static Vector2 SampleCurves(AnimationCurve pXOffsetCurve, AnimationCurve pYOffsetCurve, float pDistance, float pMaxDistance)
	{
		float lTime = pMaxDistance > 0f ? pDistance / pMaxDistance : 0f;
		return new Vector2(pXOffsetCurve.Evaluate(lTime), pYOffsetCurve.Evaluate(lTime));
	}
}
