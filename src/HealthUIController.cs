/*
 * Drives a filled health bar image, found as child FGBar on Start, setting its fill and blending
 * its color between the empty and full tints.
 */
using UnityEngine;

public class HealthUIController : MonoBehaviour {

    /// <summary>
    /// Scale for the banded blend: the ratio is floored to one of 16 steps from 0 to 15, then
    /// multiplied by this. Example: 0.5 gives step 7 and blend 0.469; 1.0 gives 15 and 1.005, which
    /// Lerp clamps to full.
    /// </summary>
    const float m_yBarSize = 0.067f;
    public Color m_fullHealthColor;
    public Color m_emptyHealthColor;

    UnityEngine.UI.Image m_healthBar;

	// Use this for initialization
	void Start () {
        m_healthBar = transform.FindChild("FGBar").GetComponent<UnityEngine.UI.Image>();	
	}

    public void ResetHealth()
    {
        if (m_healthBar == null) return;
        m_healthBar.fillAmount = 1f;
        m_healthBar.color = m_fullHealthColor;
    }
	
	public void SetHealth(float p_percent){
        m_healthBar.fillAmount = p_percent;
        m_healthBar.color = Color.Lerp(m_emptyHealthColor, m_fullHealthColor, Mathf.FloorToInt(p_percent * 15) * m_yBarSize);
	}

    public void SetHealth(int p_currHealth, int p_maxHealth)
    {
        // Clamping keeps the fill and the blend within 0 to 1 when current health is negative or
        // above the maximum.
        float ratio = Mathf.Clamp((float)p_currHealth / (float)p_maxHealth, 0f, 1f);
        m_healthBar.fillAmount = ratio;
        m_healthBar.color = Color.Lerp(m_emptyHealthColor, m_fullHealthColor, Mathf.FloorToInt(ratio * 15) * m_yBarSize);
    }

    public void SetHealth(float p_currHealth, float p_maxHealth)
    {
        float ratio = Mathf.Clamp(p_currHealth / p_maxHealth, 0f, 1f);
        m_healthBar.fillAmount = ratio;
        m_healthBar.color = Color.Lerp(m_emptyHealthColor, m_fullHealthColor, Mathf.FloorToInt(ratio * 15) * m_yBarSize);
    }
}
