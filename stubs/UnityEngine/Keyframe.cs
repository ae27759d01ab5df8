// Stand-in for the Unity engine: Keyframe, one key of an AnimationCurve.
namespace UnityEngine
{
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		// Tangents are 0, as in Unity.
		public Keyframe(float pTime, float pValue)
		{
			time = pTime;
			value = pValue;
			inTangent = 0f;
			outTangent = 0f;
		}
	}
}
