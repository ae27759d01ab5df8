// Stand-in for the Unity engine: Vector3, a point or direction in 3D.
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float pX, float pY, float pZ)
		{
			x = pX;
			y = pY;
			z = pZ;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }

		public Vector3 normalized
		{
			get
			{
				float lMag = magnitude;
				return lMag > 1e-5f ? new Vector3(x / lMag, y / lMag, z / lMag) : zero;
			}
		}

		public static float SqrMagnitude(Vector3 pV) { return pV.sqrMagnitude; }
		public static float Distance(Vector3 pA, Vector3 pB) { return (pA - pB).magnitude; }
		public static float Dot(Vector3 pA, Vector3 pB) { return pA.x * pB.x + pA.y * pB.y + pA.z * pB.z; }

		public static Vector3 Cross(Vector3 pA, Vector3 pB)
		{
			return new Vector3(pA.y * pB.z - pA.z * pB.y, pA.z * pB.x - pA.x * pB.z, pA.x * pB.y - pA.y * pB.x);
		}

		public static Vector3 Scale(Vector3 pA, Vector3 pB) { return new Vector3(pA.x * pB.x, pA.y * pB.y, pA.z * pB.z); }

		public static Vector3 Reflect(Vector3 pInDirection, Vector3 pInNormal)
		{
			return pInDirection + pInNormal * (-2f * Dot(pInNormal, pInDirection));
		}

		public static Vector3 operator +(Vector3 pA, Vector3 pB) { return new Vector3(pA.x + pB.x, pA.y + pB.y, pA.z + pB.z); }
		public static Vector3 operator -(Vector3 pA, Vector3 pB) { return new Vector3(pA.x - pB.x, pA.y - pB.y, pA.z - pB.z); }
		public static Vector3 operator *(Vector3 pA, float pD) { return new Vector3(pA.x * pD, pA.y * pD, pA.z * pD); }

		// As Unity: == is true when the two are within 1e-5 of each other.
		public static bool operator ==(Vector3 pA, Vector3 pB) { return (pA - pB).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 pA, Vector3 pB) { return !(pA == pB); }

		public override bool Equals(object pOther)
		{
			return pOther is Vector3 && x.Equals(((Vector3)pOther).x) && y.Equals(((Vector3)pOther).y) && z.Equals(((Vector3)pOther).z);
		}

		/// <summary>
		/// Unlike Unity, whose hash is built only from the three components, HashCode.Combine is
		/// seeded once per process, so the same vector hashes differently from one run to the next.
		/// </summary>
		public override int GetHashCode() { return HashCode.Combine(x, y, z); }

		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}
}
