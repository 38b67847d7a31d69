/*
 * Shows a 0 to 1 progress value as five icons filled in order through Image.fillAmount; the
 * scene's instance is reachable through Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelProgressBarManager : MonoBehaviour 
{
	public static LevelProgressBarManager Instance;

	[SerializeField] private Image[] m_imgProgressIcons;

	void Awake()
	{
		Instance = this;
	}

	public void ResetStatus()
	{
		for(int i = 0; i < m_imgProgressIcons.Length; ++i)
		{
			m_imgProgressIcons[i].fillAmount = 0;
		}
	}

	/// <summary>
	/// p_percent is represented from 0 - 1
	/// </summary>
	/// <param name="p_percent">0 - 1</param>
	public void SetValue(float p_percent)
	{


		p_percent = Mathf.Clamp01(p_percent);
		// Example: 0.5 gives index 2, so icons 0 and 1 are full and icon 2 gets (0.5 % 0.2) × 5 ≈
		// 0.5. At 1.0 the index is 5: all five icons are full and the partial fill is skipped.
		int index = (int)(p_percent * 5);
		float restFill = (p_percent % 0.2f);

		for(int i = 0; i < 5; ++i)
		{
			m_imgProgressIcons[i].fillAmount = i < index ? 1 : 0;
		}

		if(index != 5)
		{
			
			m_imgProgressIcons[index].fillAmount = restFill * 5f;
		}
	}
}
