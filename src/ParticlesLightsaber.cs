/*
 * Drives a blade made of ParticleEmitter particles laid out along local up. CreateParticles
 * allocates m_resolution particles spaced evenly over m_bladeLength, all at the origin with size
 * 0, and applies the material for the chosen colour. Ignition gives them size and starts a
 * coroutine that moves them out one by one, while turning off collapses them back from the tip.
 * Update pushes the array to the emitter every frame, so those changes become visible.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Particles lightsaber.
/// </summary>
public class ParticlesLightsaber : MonoBehaviour
{
    public enum BladeColor {Red, Blue, Green, White, Purple};
    enum BladeState {Idle, On, Off};

    [Range(10, 100)]
    public int m_resolution = 10;
    public float m_particleSize = 0.5f;
    public float m_bladeLength = 1f;
    public int m_speedFactor = 15;
    public Color32 m_bladeCustomColor = Color.white;

    public BladeColor m_bladeColor;
    public Material m_particleLightsaberRed;
    public Material m_particleLightsaberGreen;
    public Material m_particleLightsaberBlue;
    public Material m_particleLightsaberWhite;
    public Material m_particleLightsaberPurple;

    public bool m_ignitesOnStart;

    float m_increment;
    float m_timer;
    Particle[] m_points;
    BladeState m_bladeState;

    [SerializeField] ParticleEmitter m_emitter;
    [SerializeField] ParticleRenderer m_renderer;

    void Awake ()
    {
        CreateParticles();
    }


    void Start()
    {
        if(m_ignitesOnStart)
        {
            Ignition(true);
        }
    }
	
	// Update is called once per frame
	void Update () {
        if(m_points == null) CreateParticles();
        m_emitter.particles = m_points;
	}

    IEnumerator AnimateIgnition()
    {
        for(int i=0; i < m_points.Length; i++)
        {
            // With 10 particles over length 1 the increment is 1/9, so particle 9 lands at the
            // tip, at height 1.
            m_points[i].position = Vector3.up * i * m_increment;

            // Calculate speed
            if(i % m_speedFactor == 0)
            {
                // Yields one frame whenever the index is a multiple of m_speedFactor. With 15 that
                // is indices 0, 15, 30 and so on, so larger values extend the blade faster.
                yield return null;
            }
        }
    }

    IEnumerator AnimateTurnOff()
    {
        for(int i= m_points.Length - 1; i >= 0; i--)
        {
            m_points[i].size = 0;
            m_points[i].position = Vector3.zero;

            // Calculate speed
            if(i % m_speedFactor == 0)
            {
                yield return null;
            }
        }
    }

    public void SetMaterial(BladeColor p_bladeColor)
    {
        m_bladeColor = p_bladeColor;

        switch(p_bladeColor)
        {
            case BladeColor.Blue: 
                // Only Blue also replaces the custom colour, and that colour reaches the particles
                // only when CreateParticles runs again.
                m_bladeCustomColor = new Color32(80, 89, 184, 255);
                m_renderer.material = m_particleLightsaberBlue;
                break;
            case BladeColor.Green:  m_renderer.material = m_particleLightsaberGreen;
                break;
            case BladeColor.Red:  m_renderer.material = m_particleLightsaberRed;
                 break;
            case BladeColor.White:  m_renderer.material = m_particleLightsaberWhite;
                 break;
            case BladeColor.Purple:  m_renderer.material = m_particleLightsaberPurple;
                 break;
            default:
                break;
        }
    }

    public void CreateParticles()
    {
        m_points = new Particle[m_resolution];
        // Divides by resolution minus one so that the first and last particles sit at both ends.
        // The Range attribute keeps resolution at 10 or more in the inspector.
        m_increment = m_bladeLength/(m_resolution-1);

        for(int i=0; i < m_points.Length; i++)
        {
            m_points[i].position = Vector3.zero;
            m_points[i].color = m_bladeCustomColor;
            m_points[i].size = 0;
            m_points[i].energy = 1;
        }

        SetMaterial(m_bladeColor);
    }

    public void Ignition(bool p_value)
    {
        m_timer = 0;
        if(p_value)
        {
            for(int i=0; i < m_points.Length; i++)
            {
                m_points[i].size = m_particleSize;
            }

            StartCoroutine(AnimateIgnition());
        }
        else
        {
            StartCoroutine(AnimateTurnOff());
        }
    }
}
