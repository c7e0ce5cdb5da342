// Part of the stand-in for the Unity engine (UnityEngine): sound, silent. An AudioSource keeps its
// settings and "plays" for its clip's length in simulated time (placeholder clips last 0 s).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; internal set; }
		public int samples { get { return (int)(length * frequency); } }
		public int frequency { get { return 44100; } }
		public int channels { get { return 2; } }
	}

	public sealed class AudioSource : Behaviour
	{
		[SerializeField] internal AudioClip m_Clip;
		[SerializeField] internal float m_Volume = 1f, m_Pitch = 1f;
		[SerializeField] internal bool m_Loop, m_Mute, m_PlayOnAwake = true;
		float m_startedAt = -1f, m_pausedAt = -1f;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

		float Length { get { return m_Clip != null ? m_Clip.length : 0f; } }
		public bool isPlaying
		{
			get { return m_startedAt >= 0f && m_pausedAt < 0f && (m_Loop && Length > 0f || Time.time - m_startedAt < Length); }
		}
		public float time
		{
			get { return m_startedAt < 0f ? 0f : Length > 0f ? ((m_pausedAt >= 0f ? m_pausedAt : Time.time) - m_startedAt) % Length : 0f; }
			set { m_startedAt = Time.time - value; }
		}

		public void Play() { m_startedAt = Time.time; m_pausedAt = -1f; }
		public void Play(ulong delay) { Play(); }
		public void Stop() { m_startedAt = -1f; m_pausedAt = -1f; }
		public void Pause() { if (m_startedAt >= 0f && m_pausedAt < 0f) m_pausedAt = Time.time; }
		public void UnPause() { if (m_pausedAt >= 0f) { m_startedAt += Time.time - m_pausedAt; m_pausedAt = -1f; } }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }

		internal override void EngineEnable() { if (m_PlayOnAwake && m_Clip != null) Play(); }
		internal override void EngineDisable() { Stop(); }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
