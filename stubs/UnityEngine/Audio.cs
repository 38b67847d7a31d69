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

		static float Now { get { return Time.realtimeSinceStartup; } }

		public bool isPlaying
		{
			get { return !m_paused && isActiveAndEnabled && ((m_playing && (loop || Now < m_end)) || Now < m_shotEnd); }
		}

		public void Play() { PlayDelayed(0f); }
		public void PlayDelayed(float delay)
		{
			if (clip == null) return;
			m_playing = true; m_paused = false;
			m_end = Now + delay + clip.length;
		}
		public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
		{
			if (oneShot != null) m_shotEnd = Mathf.Max(m_shotEnd, Now + oneShot.length);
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
