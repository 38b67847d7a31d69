using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The pause panel: fades its backdrop and texts, and is the touch handler that MainScreenController
/// adds while paused: a tap resumes the game.
/// </summary>
public class PauseController : TouchHandler
{
	[SerializeField] private Image m_backdrop;
	[SerializeField] private Text[] m_texts;

	private bool m_bIsBusy;

	void Awake()
	{
		// Starts invisible, so the first fade begins from clear.
		m_backdrop.color = Color.clear;
		for (int l_i = 0; l_i < m_texts.Length; l_i++)
		{
			m_texts[l_i].color = Color.clear;
		}
	}

	/// <summary>
	/// Hiding the panel stops its fade.
	/// </summary>
	void OnDisable()
	{
		m_bIsBusy = false;
	}

	/// <summary>
	/// True while a fade runs.
	/// </summary>
	public bool IsBusy()
	{
		return m_bIsBusy;
	}

	/// <summary>
	/// Runs on scaled time: MainScreenController freezes time only after the fade.
	/// </summary>
	public void FadePauseScreen(Color p_backdropColor, Color p_textColor, float p_duration)
	{
		StopAllCoroutines();
		StartCoroutine(FadeColors(p_backdropColor, p_textColor, p_duration));
	}

	IEnumerator FadeColors(Color p_backdropColor, Color p_textColor, float p_duration)
	{
		m_bIsBusy = true;
		Color l_backdropFrom = m_backdrop.color;
		Color[] l_textFrom = new Color[m_texts.Length];
		for (int l_i = 0; l_i < m_texts.Length; l_i++)
		{
			l_textFrom[l_i] = m_texts[l_i].color;
		}

		for (float l_t = 0f; l_t < p_duration; l_t += Time.deltaTime)
		{
			SetColors(l_backdropFrom, p_backdropColor, l_textFrom, p_textColor, l_t / p_duration);
			yield return null;
		}
		SetColors(l_backdropFrom, p_backdropColor, l_textFrom, p_textColor, 1f);
		m_bIsBusy = false;
	}

	private void SetColors(Color p_backdropFrom, Color p_backdropTo, Color[] p_textFrom, Color p_textTo, float p_percent)
	{
		m_backdrop.color = Color.Lerp(p_backdropFrom, p_backdropTo, p_percent);
		for (int l_i = 0; l_i < m_texts.Length; l_i++)
		{
			m_texts[l_i].color = Color.Lerp(p_textFrom[l_i], p_textTo, p_percent);
		}
	}

	/// <summary>
	/// Ignored while the panel is still fading in, so the touch that paused cannot also resume.
	/// </summary>
	public override void TapToSelect()
	{
		if (!m_bIsBusy && MainScreenController.Instance.IsPaused())
		{
			MainScreenController.Instance.PauseGame();
		}
	}
}
