// Stand-in for the Unity engine: AudioSource (keeps clip, time, volume, loop and playing state; nothing is heard), AudioBehaviour, AudioClip.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Set by the host, as the imported clip has it.
		public float length { get; set; }
	}

	public class AudioBehaviour : Behaviour
	{
	}

	public class AudioSource : AudioBehaviour
	{
		public AudioSource()
		{
			volume = 1f;
			playOnAwake = true;
		}

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; }
		public float time { get; set; }
		public bool playOnAwake { get; set; }
		public bool isPlaying { get; private set; }

		// Plays from `time`; a source already playing starts again.
		public void Play()
		{
			if (clip == null)
			{
				return;
			}
			if (isPlaying)
			{
				time = 0f;
			}
			isPlaying = true;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void Stop()
		{
			isPlaying = false;
			time = 0f;
		}

		public void PlayOneShot(AudioClip pClip)
		{
		}

		// Audio runs in real time, whatever the time scale.
		internal override void EngineUpdate()
		{
			if (!isPlaying)
			{
				return;
			}
			if (clip == null)
			{
				Stop();
				return;
			}
			time += Time.unscaledDeltaTime;
			if (time < clip.length)
			{
				return;
			}
			if (loop && clip.length > 0f)
			{
				time %= clip.length;
			}
			else
			{
				Stop();
			}
		}
	}
}
