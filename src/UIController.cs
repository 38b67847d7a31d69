using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The game screen's overlay: screen fader, fading text, mindwave bar, level progress, training
/// remote HUD, health bar, vignettes and the headset-off notice. Fades run on scaled time, so they
/// stall while Time.timeScale is 0.
/// </summary>
public class UIController : MonoBehaviour
{
	public static UIController Instance;

	[Header("Screen Fader")]
	[SerializeField] private Image m_screenFader;
	[SerializeField] private Text m_fadingText;

	[Header("Mindwave Bar")]
	[SerializeField] private MindwaveBarUIController m_mindwaveBar;
	[SerializeField] private CanvasGroup m_mindwaveBarGroup;
	/// <summary>
	/// Child of the bar; its local y is the mark's fraction times m_mindwaveBarHeight.
	/// </summary>
	[SerializeField] private GameObject m_mindwaveBarMark;
	[SerializeField] private float m_mindwaveBarHeight = 200f;

	[Header("HUD")]
	[SerializeField] private LevelProgressBarManager m_levelProgress;
	[SerializeField] private BallStatsHUDManager m_trainingBallHUD;
	[SerializeField] private HealthUIController m_healthUI;

	[Header("Vignettes")]
	[SerializeField] private Image m_vignette;
	[SerializeField] private Image m_vignetteSecondary;

	[Header("No Mindwave")]
	[SerializeField] private GameObject m_noMindwavePanel;
	[SerializeField] private Text m_noMindwaveText;
	[SerializeField] private TouchController m_touchController;

	private Coroutine m_screenFade;
	private Coroutine m_textFade;
	private Coroutine m_barFade;
	private Coroutine m_preventInput;
	private bool m_bIsScreenFading;
	private bool m_bMindwaveInputPrevented;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		StartCoroutine(HideHUD());
	}

	/// <summary>
	/// The HUD pieces start active so that their Awake and Start run (BallStatsHUDManager and
	/// LevelProgressBarManager set their instance, HealthUIController finds its bar); they are
	/// hidden one frame later, once every Start has run.
	/// </summary>
	IEnumerator HideHUD()
	{
		yield return null;
		ToggleTrainingBallHUD(false);
		ToggleLevelProgress(false);
		ToggleHealthUI(false);
		ToggleMindwaveBar(false);
		m_noMindwavePanel.SetActive(false);
	}

	#region Screen Fader
	/// <summary>
	/// True while a screen fade is moving (not while it waits for its delay).
	/// </summary>
	public bool IsScreenFaderActive
	{
		get { return m_bIsScreenFading; }
	}

	public void ToggleScreenFader(bool p_show)
	{
		m_screenFader.enabled = p_show;
	}

	public Color GetScreenColor()
	{
		return m_screenFader.color;
	}

	public void SetScreenColor(Color p_color)
	{
		m_screenFader.color = p_color;
	}

	/// <summary>
	/// Replaces any fade in progress or waiting.
	/// </summary>
	public void FadeScreenToColor(Color p_color, float p_duration, float p_delay = 0f)
	{
		StopScreenFader();
		m_screenFade = StartCoroutine(FadeScreen(p_color, p_duration, p_delay));
	}

	/// <summary>
	/// Stops the fade where it is; the colour stays as it is now.
	/// </summary>
	public void StopScreenFader()
	{
		if (m_screenFade != null)
		{
			StopCoroutine(m_screenFade);
			m_screenFade = null;
		}
		m_bIsScreenFading = false;
	}

	IEnumerator FadeScreen(Color p_color, float p_duration, float p_delay)
	{
		if (p_delay > 0f)
		{
			yield return new WaitForSeconds(p_delay);
		}

		m_bIsScreenFading = true;
		Color l_from = m_screenFader.color;
		for (float l_t = 0f; l_t < p_duration; l_t += Time.deltaTime)
		{
			m_screenFader.color = Color.Lerp(l_from, p_color, l_t / p_duration);
			yield return null;
		}
		m_screenFader.color = p_color;
		m_bIsScreenFading = false;
		m_screenFade = null;
	}

	/// <summary>
	/// Shows p_text after p_delay: it fades in over the first half of p_duration and out over the
	/// second.
	/// </summary>
	public void FadeTextInOut(float p_duration, float p_delay, string p_text = "")
	{
		if (m_textFade != null)
		{
			StopCoroutine(m_textFade);
		}
		m_textFade = StartCoroutine(FadeText(p_duration, p_delay, p_text));
	}

	IEnumerator FadeText(float p_duration, float p_delay, string p_text)
	{
		m_fadingText.text = p_text;
		SetTextAlpha(0f);
		if (p_delay > 0f)
		{
			yield return new WaitForSeconds(p_delay);
		}

		for (float l_t = 0f; l_t < p_duration; l_t += Time.deltaTime)
		{
			SetTextAlpha(1f - Mathf.Abs(2f * l_t / p_duration - 1f));
			yield return null;
		}
		SetTextAlpha(0f);
		m_textFade = null;
	}

	private void SetTextAlpha(float p_alpha)
	{
		Color l_color = m_fadingText.color;
		l_color.a = p_alpha;
		m_fadingText.color = l_color;
	}
	#endregion

	#region Mindwave Bar
	/// <summary>
	/// Shows or hides the bar at once. p_barMark (0-1) places the target mark; -1 hides it.
	/// </summary>
	public void ToggleMindwaveBar(bool p_show, float p_barMark = -1f)
	{
		StopBarFade();
		m_mindwaveBarGroup.alpha = 1f;
		m_mindwaveBar.gameObject.SetActive(p_show);
		if (p_show)
		{
			// The crystal cave is the one minigame that reads meditation.
			m_mindwaveBar.SetMindwaveBarColor(GameData.instance.currentMinigame == Minigames.CrystalCave ?
			                                  MindwaveBarColor.Meditation : MindwaveBarColor.Attention);
		}

		m_mindwaveBarMark.SetActive(p_barMark >= 0f);
		if (p_barMark >= 0f)
		{
			Vector3 l_pos = m_mindwaveBarMark.transform.localPosition;
			l_pos.y = p_barMark * m_mindwaveBarHeight;
			m_mindwaveBarMark.transform.localPosition = l_pos;
		}
	}

	public void FadeMindwaveBar(bool p_show, float p_duration)
	{
		StopBarFade();
		if (p_show)
		{
			m_mindwaveBar.gameObject.SetActive(true);
		}
		m_barFade = StartCoroutine(FadeBar(p_show, p_duration));
	}

	IEnumerator FadeBar(bool p_show, float p_duration)
	{
		float l_from = m_mindwaveBarGroup.alpha;
		float l_to = p_show ? 1f : 0f;
		for (float l_t = 0f; l_t < p_duration; l_t += Time.deltaTime)
		{
			m_mindwaveBarGroup.alpha = Mathf.Lerp(l_from, l_to, l_t / p_duration);
			yield return null;
		}
		m_mindwaveBarGroup.alpha = l_to;
		if (!p_show)
		{
			m_mindwaveBar.gameObject.SetActive(false);
			m_mindwaveBarGroup.alpha = 1f;
		}
		m_barFade = null;
	}

	private void StopBarFade()
	{
		if (m_barFade != null)
		{
			StopCoroutine(m_barFade);
			m_barFade = null;
		}
	}

	/// <summary>
	/// The headset level (0-1) of the reading the game uses; ThinkGearHUD passes it on.
	/// </summary>
	public void SetMindwaveLevel(float p_level)
	{
		if (!m_bMindwaveInputPrevented)
		{
			m_mindwaveBar.SetValue(p_level);
		}
	}

	/// <summary>
	/// From p_delay on, for p_duration, headset readings no longer move the bar (the end of a
	/// minigame). A new call replaces the previous one.
	/// </summary>
	public void PreventMindwaveInput(float p_delay, float p_duration)
	{
		if (m_preventInput != null)
		{
			StopCoroutine(m_preventInput);
		}
		m_bMindwaveInputPrevented = false;
		m_preventInput = StartCoroutine(PreventInput(p_delay, p_duration));
	}

	IEnumerator PreventInput(float p_delay, float p_duration)
	{
		yield return new WaitForSeconds(p_delay);
		m_bMindwaveInputPrevented = true;
		yield return new WaitForSeconds(p_duration);
		m_bMindwaveInputPrevented = false;
		m_preventInput = null;
	}
	#endregion

	#region HUD
	public void ToggleTrainingBallHUD(bool p_show)
	{
		m_trainingBallHUD.gameObject.SetActive(p_show);
	}

	public void ToggleLevelProgress(bool p_show)
	{
		m_levelProgress.gameObject.SetActive(p_show);
	}

	public void ToggleHealthUI(bool p_show)
	{
		m_healthUI.gameObject.SetActive(p_show);
	}

	public void ResetHealth()
	{
		m_healthUI.ResetHealth();
	}

	/// <summary>
	/// p_percent is 0-1.
	/// </summary>
	public void SetHealth(float p_percent)
	{
		m_healthUI.SetHealth(p_percent);
	}

	public void SetHealth(int p_current, int p_max)
	{
		m_healthUI.SetHealth(p_current, p_max);
	}
	#endregion

	#region Vignettes
	public void SetVignetteColor(Color32 p_color)
	{
		m_vignette.color = p_color;
		m_vignetteSecondary.color = p_color;
	}

	/// <summary>
	/// p_bPrimary picks the vignette: the primary one (default) or the secondary one.
	/// </summary>
	public void ToggleVignette(bool p_show, bool p_bPrimary = true)
	{
		(p_bPrimary ? m_vignette : m_vignetteSecondary).enabled = p_show;
	}
	#endregion

	#region No Mindwave
	/// <summary>
	/// While the notice is up, a tap on it (MindwaveDisconnectionController on the panel) tells
	/// the headset data it is back on.
	/// </summary>
	public void ShowNoMindwaveUI(bool p_show)
	{
		m_noMindwavePanel.SetActive(p_show);
		MindwaveDisconnectionController l_handler = m_noMindwavePanel.GetComponent<MindwaveDisconnectionController>();
		if (l_handler == null)
		{
			return;
		}

		l_handler.CanResume(p_show);
		if (p_show)
		{
			m_touchController.Add(l_handler);
		}
		else
		{
			m_touchController.Remove(l_handler);
		}
	}

	public void SetNoMindwaveUIText(string p_text)
	{
		m_noMindwaveText.text = p_text;
	}
	#endregion
}
