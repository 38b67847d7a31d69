using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One rank's panel on the profile screen; its labels are lit for the selected rank of an
/// existing profile.
/// </summary>
public class DifficultySelectPanel : MonoBehaviour
{
	[SerializeField] private Text[] m_labels;

	public void resetDifficultyPanelColors()
	{
		for (int l_i = 0; l_i < m_labels.Length; l_i++)
		{
			m_labels[l_i].color = Constants.FONT_UNSELECTED;
		}
	}

	public void updateLabelColors()
	{
		for (int l_i = 0; l_i < m_labels.Length; l_i++)
		{
			m_labels[l_i].color = Constants.FONT_COLOR;
		}
	}
}
