using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mindwave bar user interface controller.
/// </summary>
public class MindwaveBarUIController : MonoBehaviour 
{

	/// <summary>
	/// Fifteen steps of 0.067 give a full bar of about 1.005, which a fill amount treats as full.
	/// </summary>
	const float m_yBarSize = 0.067f;

	public Image m_mindwaveBar;

    [SerializeField]
	Color m_mindwaveBarColorMeditation = new Color (0.6f, 0.4392157f, 0.83137256f);

    [SerializeField]
	Color m_mindwaveBarColorAttention = new Color(0f, 0.68235296f, 0.9098039f);


	/// <summary>
	/// Sets the value of the local mindwave UI (0-100)
	/// </summary>
	/// <param name="p_level">Level.</param>
	public void SetValue(int p_level)
	{
		// Snaps the level to one of 15 steps: level 50 gives floor(7.5) = 7, so the fill is 0.469.
		m_mindwaveBar.fillAmount = Mathf.FloorToInt(p_level/100f * 15) * m_yBarSize;
	}


	/// <summary>
	/// Sets the value of the local mindwave UI (0-1)
	/// </summary>
	/// <param name="p_value">Value.</param>
	public void SetValue(float p_value)
	{
		// Same 15-step snapping for a 0..1 value: 0.5 gives 7 steps.
		m_mindwaveBar.fillAmount = Mathf.FloorToInt(p_value * 15) * m_yBarSize;
	}


	/// <summary>
    /// Sets the mindwave bar color.
    /// </summary>
    /// <param name="p_color">Color.</param>
	public void SetMindwaveBarColor(MindwaveBarColor p_color)
	{
		m_mindwaveBar.color = p_color == MindwaveBarColor.Attention ?
			                  m_mindwaveBarColorAttention : m_mindwaveBarColorMeditation;
	}
}
