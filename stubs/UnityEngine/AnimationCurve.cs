// Stand-in for the Unity engine: AnimationCurve, Hermite keys with the ends clamped.
using System;

namespace UnityEngine
{
	[Serializable]
	public class AnimationCurve
	{
		Keyframe[] m_Keys;

		public AnimationCurve(params Keyframe[] pKeys)
		{
			m_Keys = (Keyframe[])pKeys.Clone();
			Array.Sort(m_Keys, (pA, pB) => pA.time.CompareTo(pB.time));
		}

		public float Evaluate(float pTime)
		{
			if (m_Keys.Length == 0)
			{
				return 0f;
			}
			// Outside the keys, the ends always clamp; Unity curves can also loop or ping-pong
			// there by their wrap modes.
			if (pTime <= m_Keys[0].time)
			{
				return m_Keys[0].value;
			}
			int lLast = m_Keys.Length - 1;
			if (pTime >= m_Keys[lLast].time)
			{
				return m_Keys[lLast].value;
			}
			int lI = 0;
			while (pTime > m_Keys[lI + 1].time)
			{
				lI++;
			}
			Keyframe lK0 = m_Keys[lI];
			Keyframe lK1 = m_Keys[lI + 1];
			float lDt = lK1.time - lK0.time;
			float lS = (pTime - lK0.time) / lDt;
			float lS2 = lS * lS;
			float lS3 = lS2 * lS;
			return (2f * lS3 - 3f * lS2 + 1f) * lK0.value + (lS3 - 2f * lS2 + lS) * lDt * lK0.outTangent
				+ (-2f * lS3 + 3f * lS2) * lK1.value + (lS3 - lS2) * lDt * lK1.inTangent;
		}
	}
}
