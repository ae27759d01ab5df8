// Stand-in for the Unity engine: Vector2, a point or direction in 2D.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's Vector2, this stub has no == or != operators; values compare only through the
	/// default Equals.
	/// </summary>
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float pX, float pY)
		{
			x = pX;
			y = pY;
		}

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

		public Vector2 normalized
		{
			get
			{
				float lMag = magnitude;
				return lMag > 1e-5f ? new Vector2(x / lMag, y / lMag) : zero;
			}
		}

		public static Vector2 operator +(Vector2 pA, Vector2 pB) { return new Vector2(pA.x + pB.x, pA.y + pB.y); }
		public static Vector2 operator -(Vector2 pA, Vector2 pB) { return new Vector2(pA.x - pB.x, pA.y - pB.y); }
		public static Vector2 operator *(Vector2 pA, float pD) { return new Vector2(pA.x * pD, pA.y * pD); }

		public static implicit operator Vector3(Vector2 pV) { return new Vector3(pV.x, pV.y, 0f); }
		public static implicit operator Vector2(Vector3 pV) { return new Vector2(pV.x, pV.y); }

		public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
	}
}
