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
			pitch = 1f;
			playOnAwake = true;
		}

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; }
		public float pitch { get; set; }
		public float time { get; set; }
		public bool playOnAwake { get; set; }
		private bool m_Playing;
		private float m_OneShotTimeLeft;

		// As in Unity, a one-shot sound counts as playing until it ends.
		public bool isPlaying
		{
			get { return m_Playing || m_OneShotTimeLeft > 0f; }
			private set { m_Playing = value; }
		}

		// Plays from `time`; a source already playing starts again.
		public void Play()
		{
			if (clip == null)
			{
				return;
			}
			if (m_Playing)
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
			m_OneShotTimeLeft = Mathf.Max(m_OneShotTimeLeft, pClip.length);
		}

		// Audio runs in real time, whatever the time scale.
		internal override void EngineUpdate()
		{
			m_OneShotTimeLeft -= Time.unscaledDeltaTime;
			if (!m_Playing)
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
