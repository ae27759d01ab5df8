// Stand-in for the Unity engine: Mathf, float maths helpers.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Float helpers; Lerp clamps its factor to 0..1 and LerpUnclamped does not, as in Unity.
	/// </summary>
	public struct Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;

		public static float Abs(float pF) { return Math.Abs(pF); }
		public static float Sin(float pF) { return (float)Math.Sin(pF); }
		public static float Min(float pA, float pB) { return pA < pB ? pA : pB; }
		public static int Min(int pA, int pB) { return pA < pB ? pA : pB; }
		public static float Max(float pA, float pB) { return pA > pB ? pA : pB; }

		public static float Clamp(float pValue, float pMin, float pMax)
		{
			return pValue < pMin ? pMin : (pValue > pMax ? pMax : pValue);
		}

		public static int Clamp(int pValue, int pMin, int pMax)
		{
			return pValue < pMin ? pMin : (pValue > pMax ? pMax : pValue);
		}

		public static float Clamp01(float pValue) { return Clamp(pValue, 0f, 1f); }
		public static float Lerp(float pA, float pB, float pT) { return pA + (pB - pA) * Clamp01(pT); }
		public static float LerpUnclamped(float pA, float pB, float pT) { return pA + (pB - pA) * pT; }

		public static bool Approximately(float pA, float pB)
		{
			return Math.Abs(pB - pA) < Math.Max(1e-6f * Math.Max(Math.Abs(pA), Math.Abs(pB)), float.Epsilon * 8f);
		}

		public static int FloorToInt(float pF) { return (int)Math.Floor(pF); }
		public static int CeilToInt(float pF) { return (int)Math.Ceiling(pF); }

		// Halves round to the even number, as in Unity.
		public static int RoundToInt(float pF) { return (int)Math.Round(pF, MidpointRounding.ToEven); }
	}
}
