// Stand-in for Unity: AudioClip, AudioSource and AudioListener. Nothing is heard: a source
// plays silently for its clip's length (a placeholder's length is 0) on the frame clock.
namespace UnityEngine
{
	public partial class AudioClip : Object
	{
		public float m_length;
		public float length { get { return m_length; } }
		public int samples { get { return (int)(m_length * frequency); } }
		/// <summary>
		/// Fixed at 44100 Hz here, and channels at 2, unlike Unity, where both come from the clip's
		/// data.
		/// </summary>
		public int frequency { get { return 44100; } }
		public int channels { get { return 2; } }
		public bool isReadyToPlay { get { return true; } }
	}

	public partial class AudioSource : Behaviour
	{
		private float m_start_time = -1f;
		private bool m_paused;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public int priority = 128;
		public float pan;
		public float panStereo;
		public bool ignoreListenerVolume;
		public bool ignoreListenerPause;

		public bool isPlaying
		{
			get
			{
				if (m_start_time < 0f || m_paused || clip == null) return false;
				if (loop) return true;
				if (time > clip.length) m_start_time = -1f;	// a clip started this frame plays until the next
				return m_start_time >= 0f;
			}
		}

		public float time
		{
			get { return m_start_time < 0f ? 0f : (Time.time - m_start_time) * pitch; }
			set { m_start_time = Time.time - (pitch == 0f ? 0f : value / pitch); }
		}

		public void Play() { m_start_time = Time.time; m_paused = false; }
		/// <summary>
		/// Both delays are ignored and play starts at once, unlike Unity.
		/// </summary>
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		public void Stop() { m_start_time = -1f; m_paused = false; }
		public void Pause() { m_paused = true; }
		public void UnPause() { m_paused = false; }
		/// <summary>
		/// Does nothing here, whereas Unity plays the clip once.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public partial class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}
}
