/*
 * Drives a snow particle system by overwriting every live particle's velocity each frame with one
 * shared direction. SetIntensity tweens that direction and the particle cap toward targets
 * interpolated from the serialized ranges. A flag blocks new intensity changes until the running
 * tween completes.
 */
using UnityEngine;

public class KyloRenSnowController : MonoBehaviour 
{
	/// <summary>
	/// Mathf.Lerp clamps intensity to 0..1, so intensity 0 gives a downward speed of 10 and
	/// intensity 1 gives 70.
	/// </summary>
	[SerializeField, Tooltip("Range of y speed of particles (downward) depending on intensity. Value should always be positive since it is negated in script.")]
	private FloatPair m_ySpeedBounds = new FloatPair(10.0f, 70.0f);
	[Tooltip("Range of x speed of particles depending on intensity. Randomly computed if negative or positive.")]
	[SerializeField]
	private FloatPair m_xSpeedBounds = new FloatPair(0.0f, 60.0f);
	[Tooltip("Range of number of particles depending on intensity.")]
	[SerializeField]
	private FloatPair m_maxParticlesBounds = new FloatPair(1500f, 3000f);
	
	private ParticleSystem m_ps;
	private Vector3 m_dir = new Vector3(0.0f, -10.0f, 0.0f);
	private bool m_isChangingDirection = false;
	
	

	private void Awake()
	{
		m_ps = GetComponent<ParticleSystem>();
	}

	private void Update()
	{
		
		// A new buffer sized to the live particle count is allocated every frame, and each
		// particle's own velocity is replaced, so all particles move along m_dir.
		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[m_ps.particleCount];
		int particleCount = m_ps.GetParticles(particles);
		
		for (int i = 0; i < particleCount; ++i)
		{
			particles[i].velocity = m_dir;
		}
		
		m_ps.SetParticles(particles, particleCount);
	}

	public void SetIntensity(float intensity, float transitionDuration = 0.5f, float startLifetime = 0)
	{
		// Calls that arrive while a transition runs are dropped, not queued, and the tween's
		// completion callback clears this flag.
		if (m_isChangingDirection)
			return;
		m_isChangingDirection = true;
		Vector3 _startDir = m_dir;
		// Example: intensity 0.5 gives x of 30 with a random sign, y of -40, and a random z within
		// ±60 scaled down to ±30.
		Vector3 _targetDir = new Vector3(Mathf.Lerp(m_xSpeedBounds.min, m_xSpeedBounds.max, intensity) * (Random.value >= 0.5f ? 1 : -1),
												-Mathf.Lerp(m_ySpeedBounds.min, m_ySpeedBounds.max, intensity),
												Random.Range(-m_xSpeedBounds.max, m_xSpeedBounds.max) * intensity);
		// Zero keeps the current start lifetime.
		if (startLifetime != 0)
			m_ps.startLifetime = startLifetime;
		int _currParticlesCount = m_ps.maxParticles;
		// Intensity 0.5 yields a cap of 2250 particles.
		int _targetParticlesCount = (int)(Mathf.Lerp(m_maxParticlesBounds.min, m_maxParticlesBounds.max, intensity));
		
		// Both lerps start from the values captured at call time, so each transition begins where
		// the previous one ended.
		TweenCustom.Add(gameObject, 0.0f, 1.0f, transitionDuration, 
						value => { m_dir = Vector3.Lerp(_startDir, _targetDir, value); 
									m_ps.maxParticles =(int)Mathf.Lerp(_currParticlesCount, _targetParticlesCount, value); }, 
						() => m_isChangingDirection = false, false);
	}
}
