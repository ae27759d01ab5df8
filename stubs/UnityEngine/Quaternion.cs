// Stand-in for the Unity engine: Quaternion, a rotation (Euler angles in degrees, applied Z, then X, then Y).
using System;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float pX, float pY, float pZ, float pW)
		{
			x = pX;
			y = pY;
			z = pZ;
			w = pW;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion AngleAxis(float pAngle, Vector3 pAxis)
		{
			Vector3 lAxis = pAxis.normalized;
			if (lAxis.sqrMagnitude == 0f)
			{
				return identity;
			}
			double lHalf = pAngle * Mathf.Deg2Rad * 0.5;
			float lSin = (float)Math.Sin(lHalf);
			return new Quaternion(lAxis.x * lSin, lAxis.y * lSin, lAxis.z * lSin, (float)Math.Cos(lHalf));
		}

		public static Quaternion Euler(float pX, float pY, float pZ)
		{
			return AngleAxis(pY, Vector3.up) * AngleAxis(pX, Vector3.right) * AngleAxis(pZ, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 pEuler) { return Euler(pEuler.x, pEuler.y, pEuler.z); }

		public static Quaternion Inverse(Quaternion pQ) { return new Quaternion(-pQ.x, -pQ.y, -pQ.z, pQ.w); }

		// Turns +Z to pForward with +Y as near to up as it can; identity for a zero vector.
		public static Quaternion LookRotation(Vector3 pForward)
		{
			Vector3 lF = pForward.normalized;
			// Identity comes back silently; Unity also returns identity but logs that the look
			// rotation viewing vector is zero.
			if (lF.sqrMagnitude == 0f)
			{
				return identity;
			}
			Vector3 lR = Vector3.Cross(Vector3.up, lF).normalized;
			if (lR.sqrMagnitude == 0f)
			{
				lR = Vector3.right;
			}
			Vector3 lU = Vector3.Cross(lF, lR);
			// Matrix with columns lR, lU, lF to quaternion.
			float lTrace = lR.x + lU.y + lF.z;
			if (lTrace > 0f)
			{
				float lS = (float)Math.Sqrt(lTrace + 1f) * 2f;
				return new Quaternion((lU.z - lF.y) / lS, (lF.x - lR.z) / lS, (lR.y - lU.x) / lS, lS * 0.25f);
			}
			if (lR.x > lU.y && lR.x > lF.z)
			{
				float lS = (float)Math.Sqrt(1f + lR.x - lU.y - lF.z) * 2f;
				return new Quaternion(lS * 0.25f, (lU.x + lR.y) / lS, (lF.x + lR.z) / lS, (lU.z - lF.y) / lS);
			}
			if (lU.y > lF.z)
			{
				float lS = (float)Math.Sqrt(1f + lU.y - lR.x - lF.z) * 2f;
				return new Quaternion((lU.x + lR.y) / lS, lS * 0.25f, (lF.y + lU.z) / lS, (lF.x - lR.z) / lS);
			}
			float lS2 = (float)Math.Sqrt(1f + lF.z - lR.x - lU.y) * 2f;
			return new Quaternion((lF.x + lR.z) / lS2, (lF.y + lU.z) / lS2, lS2 * 0.25f, (lR.y - lU.x) / lS2);
		}

		// Degrees, each in 0..360, such that Euler(eulerAngles) gives this rotation back.
		public Vector3 eulerAngles
		{
			get
			{
				double lX = x, lY = y, lZ = z, lW = w;
				double lM02 = 2.0 * (lX * lZ + lW * lY), lM22 = 1.0 - 2.0 * (lX * lX + lY * lY);
				double lCosX = Math.Sqrt(lM02 * lM02 + lM22 * lM22);
				double lEx = Math.Atan2(-2.0 * (lY * lZ - lW * lX), lCosX);
				double lEy;
				double lEz = 0.0;
				if (lCosX > 1e-4)
				{
					lEy = Math.Atan2(lM02, lM22);
					lEz = Math.Atan2(2.0 * (lX * lY + lW * lZ), 1.0 - 2.0 * (lX * lX + lZ * lZ));
				}
				else
				{
					// Looking straight up or down: Y and Z turn about the same axis, so Z is taken as 0.
					lEy = Math.Atan2(-2.0 * (lX * lZ - lW * lY), 1.0 - 2.0 * (lY * lY + lZ * lZ));
				}
				return new Vector3(Positive(lEx), Positive(lEy), Positive(lEz));
			}
		}

		static float Positive(double pRadians)
		{
			float lD = (float)(pRadians * (180.0 / Math.PI)) % 360f;
			if (lD < 0f)
			{
				lD += 360f;
			}
			return lD >= 360f ? 0f : lD + 0f;
		}

		public static Quaternion operator *(Quaternion pA, Quaternion pB)
		{
			return new Quaternion(
				pA.w * pB.x + pA.x * pB.w + pA.y * pB.z - pA.z * pB.y,
				pA.w * pB.y - pA.x * pB.z + pA.y * pB.w + pA.z * pB.x,
				pA.w * pB.z + pA.x * pB.y - pA.y * pB.x + pA.z * pB.w,
				pA.w * pB.w - pA.x * pB.x - pA.y * pB.y - pA.z * pB.z);
		}

		public static Vector3 operator *(Quaternion pQ, Vector3 pV)
		{
			Vector3 lU = new Vector3(pQ.x, pQ.y, pQ.z);
			Vector3 lT = Vector3.Cross(lU, pV) * 2f;
			return pV + lT * pQ.w + Vector3.Cross(lU, lT);
		}

		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}
}
