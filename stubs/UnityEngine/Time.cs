// Stand-in for the Unity engine: Time, the frame's times as PlayerLoop.RunFrame sets them.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float time { get { return (float)PlayerLoop.s_Time; } }
		// The sum of the frames' unscaled delta times, so runs repeat exactly.
		public static float realtimeSinceStartup { get { return (float)PlayerLoop.s_RealTime; } }
		public static float timeScale { get; set; } = 1f;
	}
}
