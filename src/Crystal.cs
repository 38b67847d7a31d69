/*
 * Animates one crystal. Each frame, the halo light's range and intensity pulse on a sine wave
 * whose speed is randomized for each crystal. While a fade started by SetCrystalColor is running,
 * Update also blends the light, the material and the core particles toward the new colour.
 */
using System;
using UnityEngine;

public class Crystal : MonoBehaviour {
    private Light m_haloLight;

    private Material m_crystalMaterial;
    private ParticleSystem m_coreEffect;

    [SerializeField]
    private float m_lerpFactorFrom = 1, m_lerpFactorTo = 2, m_rangeFrom = 1.5f, m_rangeTo = 3, m_intensityFrom = 0.2f, m_intensityTo = 0.4f;

    private float m_lerpFactor;

    public int m_crystalModelIndex;
    public int m_crystalColorIndex;

    private bool m_coloring;
    private Color m_colorFrom, m_colorTo, m_currentColor;
    private float m_colorLerpTime;

    private float m_counter;

    void Awake() {
        m_haloLight = transform.FindChild("Point light").GetComponent<Light>();
        // Reading .material gives this renderer its own material instance, so colour changes made
        // here stay on this crystal.
        m_crystalMaterial = GetComponentInChildren<MeshRenderer>().material;
        m_coreEffect = GetComponentInChildren<ParticleSystem>();

        m_lerpFactor = UnityEngine.Random.Range(m_lerpFactorFrom, m_lerpFactorTo);

        m_counter = 0;

        m_crystalColorIndex = 0;
        m_currentColor = m_crystalMaterial.color;
        m_haloLight.color = Constants.CRYSTAL_COLORS[m_crystalColorIndex];

        if (m_coreEffect) {
            m_coreEffect.startSize = 0;
        }
    }

    void Update() {
        // Mathf.Lerp clamps its factor, so during the negative half of the sine the light holds at
        // the From range and intensity.
        float pulse = Mathf.Sin(m_lerpFactor * (Time.time % (Mathf.PI * 2)));

        m_haloLight.range = Mathf.Lerp(m_rangeFrom, m_rangeTo, pulse);
        m_haloLight.intensity = Mathf.Lerp(m_intensityFrom, m_intensityTo, pulse);

        if (m_coloring) {
            m_counter += Time.deltaTime;
            float colorProgress; 
            // The last step uses exactly 1, so the fade always lands on the target colour; with a
            // time of 0 this happens on the first frame.
            if (m_counter > m_colorLerpTime) {
                colorProgress = 1;
                m_coloring = false;
                m_counter = 0;
            } else {
                colorProgress = m_counter / m_colorLerpTime;
            }
            m_currentColor = Color.Lerp(m_colorFrom, m_colorTo, colorProgress);
            m_haloLight.color = m_currentColor;
            m_crystalMaterial.color = m_currentColor;

            if (m_coreEffect) {
                m_coreEffect.startColor = m_currentColor;
            }
        }
    }

    public void ToggleHalo(bool p_value) { m_haloLight.enabled = p_value; }

    public void SetCrystalColor(int p_colorIndex, float p_time) {
        // The check compares against the fade target rather than the current colour, so repeating
        // a call for the colour already being faded to does not restart the fade.
        if (m_colorTo != Constants.CRYSTAL_COLORS[p_colorIndex]) {
            m_crystalColorIndex = p_colorIndex;
            m_colorLerpTime = p_time;

            m_counter = 0;

            m_colorFrom = m_currentColor;
            m_colorTo = Constants.CRYSTAL_COLORS[m_crystalColorIndex];
            m_coloring = true;
        }
    }
}
