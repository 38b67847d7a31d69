// Stand-in for the Unity engine: audio sources and clips keep timing state only; no sound is made.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Not settable in Unity; the host sets it since no audio data exists here. Blank clips last 1 s.
		public float length = 1f;
	}

	// Plays in real time, as Unity's audio ignores Time.timeScale; only Pause/Stop halt it.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		bool m_playing, m_paused;
		float m_end, m_shotEnd, m_pausedAt;   // realtimes when the clip (after any delay) and one-shots end
		AudioClip m_shot;

		static float Now { get { return Time.realtimeSinceStartup; } }
		bool ClipOn(float time) { return m_playing && (loop || time < m_end); }
		bool Sounding(float time) { return isActiveAndEnabled && (ClipOn(time) || time < m_shotEnd); }

		public bool isPlaying { get { return !m_paused && Sounding(Now); } }
		// Host API (not Unity's): paused while sounding, and the clip heard (its own, else its last one-shot).
		public bool isPaused { get { return m_paused && Sounding(m_pausedAt); } }
		public AudioClip heardClip { get { return ClipOn(m_paused ? m_pausedAt : Now) ? clip : m_shot; } }

		public void Play() { PlayDelayed(0f); }
		public void PlayDelayed(float delay)
		{
			if (clip == null) return;
			m_playing = true; m_paused = false;
			m_end = Now + delay + clip.length;
		}
		public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
		{
			if (oneShot == null) return;
			m_shot = oneShot;
			m_shotEnd = Mathf.Max(m_shotEnd, Now + oneShot.length);
		}
		public void Stop() { m_playing = m_paused = false; m_shotEnd = 0f; }
		public void Pause()
		{
			if (m_paused) return;
			m_paused = true;
			m_pausedAt = Now;
		}
		public void UnPause()
		{
			if (!m_paused) return;
			m_paused = false;
			m_end += Now - m_pausedAt;
			m_shotEnd += Now - m_pausedAt;
		}
	}
}
