// Stand-in for the Unity engine: Color, RGBA in 0..1.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Equals needs every channel exactly equal, unlike ==, so two colours can be == yet not
	/// Equals, as in Unity.
	/// </summary>
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float pR, float pG, float pB, float pA)
		{
			r = pR;
			g = pG;
			b = pB;
			a = pA;
		}

		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }

		public static Color Lerp(Color pA, Color pB, float pT)
		{
			pT = Mathf.Clamp01(pT);
			return new Color(pA.r + (pB.r - pA.r) * pT, pA.g + (pB.g - pA.g) * pT, pA.b + (pB.b - pA.b) * pT, pA.a + (pB.a - pA.a) * pT);
		}

		// As Unity: == is true when the channels are within about 1e-5 of each other.
		public static bool operator ==(Color pA, Color pB)
		{
			float lR = pA.r - pB.r, lG = pA.g - pB.g, lB = pA.b - pB.b, lA = pA.a - pB.a;
			return lR * lR + lG * lG + lB * lB + lA * lA < 1e-10f;
		}

		public static bool operator !=(Color pA, Color pB) { return !(pA == pB); }

		public override bool Equals(object pOther)
		{
			return pOther is Color && r.Equals(((Color)pOther).r) && g.Equals(((Color)pOther).g) && b.Equals(((Color)pOther).b) && a.Equals(((Color)pOther).a);
		}

		public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }

		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}
}
