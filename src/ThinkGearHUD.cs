using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The headset readout beside ThinkGearData: one bar per wave band, the level meter of the reading
/// in use, the debug slider panel and the spectrum panel.
/// </summary>
public class ThinkGearHUD : MonoBehaviour
{
	/// <summary>
	/// One bar per WAVE_TYPE, in enum order (5).
	/// </summary>
	[SerializeField] private Image[] m_waveBars;
	[SerializeField] private Image m_levelBar;
	[SerializeField] private GameObject m_slider;
	[SerializeField] private GameObject m_spectrum;

	/// <summary>
	/// p_value is the band as a fraction of its highest value so far (NaN before any reading).
	/// </summary>
	public void SetValue(WAVE_TYPE p_type, float p_value)
	{
		m_waveBars[(int)p_type].fillAmount = float.IsNaN(p_value) ? 0f : Mathf.Clamp01(p_value);
	}

	/// <summary>
	/// p_level is 0-1. The game screen's mindwave bar shows it too.
	/// </summary>
	public void OnLevelUpdate(float p_level)
	{
		m_levelBar.fillAmount = p_level;
		if (UIController.Instance)
		{
			UIController.Instance.SetMindwaveLevel(p_level);
		}
	}

	public void ShowSlider(bool p_show)
	{
		m_slider.SetActive(p_show);
	}

	public void ShowSpectrum(bool p_show)
	{
		m_spectrum.SetActive(p_show);
	}
}
