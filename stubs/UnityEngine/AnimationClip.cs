// Stand-in for the Unity engine: AnimationClip, its base Motion and WrapMode.
namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public class Motion : Object
	{
	}

	public class AnimationClip : Motion
	{
		// Set by the host, as the imported clip has it.
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}
}
