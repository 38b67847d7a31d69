// Stand-in for the Unity engine: particle systems (and the legacy emitter) keep state only; nothing is simulated or drawn.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
		}

		/// <summary>
		/// Starts stopped, and only Play or Stop changes it in this stub. Unity plays a system on
		/// awake by default and stops a non-looping one when it finishes.
		/// </summary>
		bool m_playing;
		Particle[] m_particles = new Particle[0];
		public float startSize = 1f;
		public Color startColor = Color.white;
		public float startLifetime = 5f;
		public float emissionRate = 10f;
		public int maxParticles = 1000;

		public bool isPlaying { get { return m_playing; } }
		public int particleCount { get { return m_particles.Length; } }

		// Like Unity, Play and Stop reach the particle systems on children too.
		public void Play(bool withChildren = true) { Set(true, withChildren); }
		public void Stop(bool withChildren = true) { Set(false, withChildren); }
		void Set(bool playing, bool withChildren)
		{
			if (!withChildren) { m_playing = playing; return; }
			foreach (ParticleSystem l_ps in GetComponentsInChildren<ParticleSystem>()) l_ps.m_playing = playing;
			m_playing = playing;
		}

		public int GetParticles(Particle[] particles)
		{
			int l_n = System.Math.Min(particles.Length, m_particles.Length);
			System.Array.Copy(m_particles, particles, l_n);
			return l_n;
		}
		public void SetParticles(Particle[] particles, int size)
		{
			m_particles = new Particle[System.Math.Min(System.Math.Min(size, particles.Length), maxParticles)];
			System.Array.Copy(particles, m_particles, m_particles.Length);
		}
	}

	// Legacy particles.
	public struct Particle
	{
		public Vector3 position;
		public Vector3 velocity;
		public float size;
		public float energy;
		public Color color;
	}

	public class ParticleEmitter : Component
	{
		Particle[] m_particles = new Particle[0];
		public Particle[] particles { get { return (Particle[])m_particles.Clone(); } set { m_particles = (Particle[])value.Clone(); } }
	}

	public class ParticleRenderer : Renderer { }
}
