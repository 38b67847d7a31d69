using UnityEngine;

/// <summary>
/// Handles the quad scanning looking effect when active in a holo ring mode.
/// </summary>
public class HoloProjectionEffect : MonoBehaviour
{
    public static HoloProjectionEffect instance;

    private Renderer m_holoProjectionRenderer;

    [SerializeField]
    private ParticleSystem m_holoGlowParticles;

    [SerializeField]
    private ParticleSystem[] m_holoRaysParticles;

    //Temporary fix for Activating feature
    private bool m_bIsActivating;
    private bool m_bIsDeactivating;
    private float m_timer;

    void Awake()
    {
        // A second instance destroys its object and leaves instance on the live one.
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;

        m_holoProjectionRenderer = GetComponent<Renderer>();
    }

    public void activate()
    {
        m_holoGlowParticles.Play();

        for (int i = 0; i < m_holoRaysParticles.Length; i++)
        {
            m_holoRaysParticles[i].Play();
        }

        m_timer = 0;
        m_bIsDeactivating = false;
        m_bIsActivating = true;
    }

    public void deactivate()
    {
        m_holoGlowParticles.Stop();

        for (int i = 0; i < m_holoRaysParticles.Length; i++)
        {
            m_holoRaysParticles[i].Stop();
        }

        m_timer = 0;
        m_bIsActivating = false;
        m_bIsDeactivating = true;
    }

    public void hardDeactivate()
    {
        m_holoGlowParticles.Stop();

        for (int i = 0; i < m_holoRaysParticles.Length; i++)
        {
            m_holoRaysParticles[i].Stop();
        }
        m_timer = 0;
        m_bIsActivating = false;

        // Cutoff 1 hides the projection at once, with no fade.
        m_holoProjectionRenderer.material.SetFloat("_Cutoff", 1f);
    }

    private void phaseTo(float p_alphaCutoff)
    {
        if (m_bIsActivating)
        {
            // Activation reaches its target in at most 0.25 s, deactivation in up to 4 s.
            m_timer = Mathf.Clamp(m_timer + Time.deltaTime * 4f, 0, 1);
        }
        else
        {
            m_timer = Mathf.Clamp(m_timer + Time.deltaTime * 0.25f, 0, 1);
        }
        // Lerping from the current cutoff with a growing factor eases in; once m_timer reaches 1
        // the value equals the target exactly, which ends the phase below.
        m_holoProjectionRenderer.material.SetFloat("_Cutoff", Mathf.Lerp(m_holoProjectionRenderer.material.GetFloat("_Cutoff"), p_alphaCutoff, m_timer));

        if (m_holoProjectionRenderer.material.GetFloat("_Cutoff") == p_alphaCutoff)
        {
            m_bIsActivating = false;
            m_bIsDeactivating = false;
        }
    }

    //NOTE: Temporary fix for Activation. Issue is that if we call a coroutine and re-call it again, the first coroutine
    //does not get overridden and starts flashing between the two coroutine's phases. Setting the value seemed to work.
    void Update()
    {
        // Only one flag is set at a time by activate and deactivate, so only one phase runs.
        if (m_bIsActivating)
        {
            phaseTo(0.01f);
        }

        if (m_bIsDeactivating)
        {
            phaseTo(1f);
        }
    }
}
