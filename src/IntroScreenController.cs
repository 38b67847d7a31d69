/*
 * Plays the intro as a chain of TweenCustom tweens, each step starting the next from a tween's
 * completion callback or after a CallFunction delay. The chain fades the logo materials, turns on
 * the ring and logo crossfade, then fades two texts in and out before loading the title screen.
 * m_counter makes a step wait until both of its parallel tweens finish. A tap can jump ahead to
 * the title screen, and m_exiting keeps the tap and the normal ending from both starting the exit.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntroScreenController : TouchHandler 
{
	[SerializeField] private Image m_imgHoloFX;
	[SerializeField] private Text[] m_swTexts;
	[SerializeField] private LogoFader m_SWSLogo;
	[SerializeField] private GameObject m_holoRing;
	[SerializeField] private Image m_screenfader;
	[SerializeField] private float m_SWSLogoAnimationTime = 2.0f;
	[SerializeField] private float[] m_fadeInTimes;
	[SerializeField] private float[] m_fadeOutTimes;
	[SerializeField] private TouchController m_touchController;

	private int m_counter;
	private Material m_SWSLogoClear;
	private Material m_SWSLogoHolo;
	private bool m_exiting;

	void Awake()
	{

		// The fader is sized to twice the screen in each dimension so it covers the whole view.
		m_screenfader.rectTransform.sizeDelta = new Vector2(Screen.width * 2, Screen.height * 2);

		
	}

	// Use this for initialization
	void Start () 
	{
		m_touchController.Add(this);

		m_SWSLogoClear = m_SWSLogo.GetSWSLogoClear();
		m_SWSLogoHolo = m_SWSLogo.GetSWSLogoHolo();

		StartAnim();
		PlayerPrefs.SetInt("FROM_INTRO", 1);
		PlayerPrefs.Save();
	}

	private void StartAnim()
	{
		SoundManager.instance.PlayGameplayClipAtIndex(0);


		TweenCustom.Add(gameObject, 0, 1, m_fadeInTimes[0], FadeSWSLogoClear, StartAnim2);
	}

	private void StartAnim2()
	{
		m_holoRing.SetActive(true);
		m_SWSLogo.m_crossfading = true;
		m_SWSLogo.m_time = m_SWSLogoAnimationTime;
		// The next step waits for the crossfade time plus one extra second.
		CallFunction(StartAnim3, m_SWSLogoAnimationTime + 1);


	}

	private void StartAnim3()
	{
		TweenCustom.Add(gameObject, 1, 0, m_fadeOutTimes[0], FadeSWSLogoHolo, StartAnim4);
	}

	private void StartAnim4()
	{
		// The second text starts one second after the first; both tweens end in PauseAnim4, which
		// goes on only after the second completion.
		TweenCustom.Add(m_swTexts[0].gameObject, 0, 1, m_fadeInTimes[2], FadeFTImage, PauseAnim4);
		CallFunction(delegate() 
		             {
			TweenCustom.Add(m_swTexts[1].gameObject, 0, 1, m_fadeInTimes[3], FadeHoloExpImage, PauseAnim4);
		}, 
		1f);
	}

	private void PauseAnim4()
	{
		m_counter++;
		if(m_counter < 2)
		{
			return;
		}
		// Resetting m_counter lets End reuse it to wait for the two fade-out tweens.
		m_counter = 0;
		CallFunction(StartAnim5, 1);
	}

	private void StartAnim5()
	{
		TweenCustom.Add(m_swTexts[0].gameObject, 1, 0, m_fadeOutTimes[2], FadeFTImage, End);
		TweenCustom.Add(m_swTexts[1].gameObject, 1, 0, m_fadeOutTimes[3], FadeHoloExpImage, End);
	}

	private void End()
	{
		m_counter++;
		// m_exiting also stops End when a tap has already begun the exit.
		if(m_counter < 2 || m_exiting)
		{
			return;
		}



		m_exiting = true;

		SoundManager.instance.FadeSFXSource(0, 1.5f);

		PlayerPrefs.SetInt("FROM_MAINMENU", 0);
		PlayerPrefs.Save();
		CallFunction(delegate() 
		             {
			Application.LoadLevel("TitleScreen");
		}, 
		1.5f);
	}

	public void CallFunction(System.Action p_callback, float p_delay)
	{
		// A 0 to 1 tween with no update delegate serves as a timer: p_callback runs once it
		// finishes after p_delay.
		TweenCustom.Add(gameObject, 0, 1, p_delay, null, p_callback);
	}

	private void FadeSWSLogoClear(float p_percent)
	{
		Color c = m_SWSLogoClear.GetColor("_Tint2");
		c.a = p_percent;
		m_SWSLogoClear.SetColor("_Tint2", c);
	}

	private void FadeSWSLogoHolo(float p_percent)
	{
		Color c = m_SWSLogoHolo.GetColor("_Tint1");
		c.a = p_percent;
		m_SWSLogoHolo.SetColor("_Tint1", c);
	}

	private void FadeFTImage(float p_percent)
	{
		Color c = m_swTexts[0].color;
		c.a = p_percent;
		m_swTexts[0].color = c;
	}

	private void FadeHoloExpImage(float p_percent)
	{
		Color c = m_swTexts[1].color;
		c.a = p_percent;
		m_swTexts[1].color = c;
	}

	public override void TapToSelect()
	{
		// Taps are ignored while exiting, and also while IsFirstTimeMinigameAllDifficulty for
		// TrainingRemote1 is true.
		if(m_exiting || GameData.instance.IsFirstTimeMinigameAllDifficulty(Minigames.TrainingRemote1))
		{
			return;		
		}

		m_exiting = true;

		//fade out 

		TweenCustom.Add(m_screenfader.gameObject, 0, 1, 1.5f, delegate(float value) 
		                {
			Color c = m_screenfader.color;
			c.a = value;
			m_screenfader.color = c;
		});

		SoundManager.instance.FadeSFXSource(0, 1.5f);

		PlayerPrefs.SetInt("FROM_MAINMENU", 0);
		PlayerPrefs.Save();

		CallFunction(delegate() 
		             {
			Application.LoadLevel("TitleScreen");
		}, 
		             1.5f);
	}
}
