// Stand-in for the Unity engine: ParticleSystem (keeps its playing state; emits nothing).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		// Plays this system and the systems under it.
		public void Play()
		{
			foreach (ParticleSystem lSystem in GetComponentsInChildren<ParticleSystem>())
			{
				lSystem.isPlaying = true;
			}
		}
	}
}
