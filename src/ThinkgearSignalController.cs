using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The headset signal light; ThinkGearData sets its colour every frame from SIGNAL_COLORS.
/// </summary>
public class ThinkgearSignalController : MonoBehaviour
{
	public static ThinkgearSignalController Instance;

	[SerializeField] private Image m_signalImage;

	void Awake()
	{
		Instance = this;
	}

	public void SetColor(Color p_color)
	{
		m_signalImage.color = p_color;
	}
}
