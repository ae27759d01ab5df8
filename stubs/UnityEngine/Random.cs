// Stand-in for the Unity engine: Random, the static random number source (InitState for repeatable runs).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_Source = new System.Random();

		public static void InitState(int pSeed)
		{
			s_Source = new System.Random(pSeed);
		}

		// 0..1, both ends included.
		public static float value { get { return s_Source.Next(16777217) / 16777216f; } }

		public static float Range(float pMin, float pMax)
		{
			return pMin + (pMax - pMin) * value;
		}

		// pMax excluded; pMin when they are equal.
		public static int Range(int pMin, int pMax)
		{
			return pMin <= pMax ? pMin + s_Source.Next(pMax - pMin) : pMin - s_Source.Next(pMin - pMax);
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				float lRadius = (float)System.Math.Sqrt(value);
				double lAngle = value * 2.0 * System.Math.PI;
				return new Vector2(lRadius * (float)System.Math.Cos(lAngle), lRadius * (float)System.Math.Sin(lAngle));
			}
		}
	}
}
