// Part of the stand-in for the Unity engine (UnityEngine): sound, silent. An AudioSource keeps its
// settings and "plays" for its clip's length in simulated time (placeholder clips last 0 s).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public sealed class AudioSource : Behaviour
	{
		[SerializeField] internal AudioClip m_Clip;
		[SerializeField] internal float m_Volume = 1f;
		[SerializeField] internal bool m_Loop, m_PlayOnAwake = true;
		float m_startedAt = -1f;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }

		float Length { get { return m_Clip != null ? m_Clip.length : 0f; } }
		public bool isPlaying
		{
			get { return m_startedAt >= 0f && (m_Loop && Length > 0f || Time.time - m_startedAt < Length); }
		}

		public void Play() { m_startedAt = Time.time; }
		public void Stop() { m_startedAt = -1f; }

		internal override void EngineEnable() { if (m_PlayOnAwake && m_Clip != null) Play(); }
		internal override void EngineDisable() { Stop(); }
	}
}
