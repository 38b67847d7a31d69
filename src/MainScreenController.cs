/*
 * Drives the hub menu and moves between it and the minigames, acting as the menu's own touch
 * handler. Menu entries form a linked list walked through m_next and m_prev. UpdateMenuEntries
 * gives each entry an index and a locked or activatable type from saved progress and difficulty,
 * and swipes or taps move m_currentMenu along the list or activate it. While m_bInMenu is set, the
 * labels and the blocker run a repeating chain of tweens, where each completion callback starts
 * the next fade. Switching to a minigame fades the canvas out, then a Load method builds a
 * container object whose loader component becomes m_currentTouchHandler; switching back destroys
 * it and re-adds this handler. The pause and end-of-game panels freeze Time.timeScale after a
 * short delay and add their own touch handlers to the shared TouchController.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MainScreenController : TouchHandler 
{
	/// <summary>
	/// Set in Awake, so other scripts reading it before this object's Awake has run see null.
	/// </summary>
	public static MainScreenController Instance;

	/// <summary>
	/// Used as the duration passed to each step of the repeating label and blocker fade chain, not
	/// as a rate.
	/// </summary>
	[SerializeField] private float m_fadeSpeed = 5f;

	[Header ("General")]
	[SerializeField] private TouchController m_touchController;

	[Header ("UI Texts")]
	[SerializeField] private Text m_menuLabelCenter;
	[SerializeField] private Text m_menuLabelLeft;
	[SerializeField] private Text m_menuLabelRight;
	[SerializeField] private Text m_lockedLabelCenter;
	[SerializeField] private Text m_lockedLabelLeft;
	[SerializeField] private Text m_lockedLabelRight;
	[SerializeField] private Text m_instructionsLabelCenter;
	[SerializeField] private Text m_instructionsLabelLeft;
	[SerializeField] private Text m_instructionsLabelRight;

	[Header ("Menu Entries")]
	[SerializeField] private MenuEntry m_tr1Entry;
	/// <summary>
	/// Currently highlighted node of the menu list; swipes, taps, SetLabels and the fade chain all
	/// read it.
	/// </summary>
	[SerializeField] private MenuEntry m_currentMenu;
	[SerializeField] private MenuEntry m_backToTitleMenu;
	[SerializeField] private MenuEntry m_backTR;
	[SerializeField] private MenuEntry m_menuDroidArmy;

	[Header ("UI Groups")]
	[SerializeField] private CanvasGroup m_mainCanvasGroup;
	[SerializeField] private CanvasGroup m_loadingCanvasGroup;
	[SerializeField] private CanvasGroup m_standardLoadingCanvasGroup;

	[Header ("Blocker")]
	[SerializeField] private MenuObjectsManager m_menuObjectsManager;
	[SerializeField] private MenuBlocker m_menuBlocker;

    [Header("Pause Panel")]
    [SerializeField]
    private GameObject m_goPausePanel;
    [SerializeField]
    private Color m_pauseBackdropColorTo;
    [SerializeField]
    private Color m_pauseTextColorTo;

	/// <summary>
	/// Taken from the pause panel in Start; PauseGame and PauseIsBusy use it, so they must not run
	/// before Start.
	/// </summary>
	private PauseController m_pauseController;

    [Header("End Of Game")]
    [SerializeField]
    private GameObject m_goEndOfGamePanel;
    [SerializeField]
    private Color m_endOfGameTextColorTo;

	private EndOfGameController m_endOfGameController;

	[Header ("Audio")]
	[SerializeField] private AudioSource m_sourceHum;
	[SerializeField] private AudioSource m_sourceVO;			// Training Remote VO
	[SerializeField] private AudioSource m_sourceVOWelcome;		// Welcome Knight and Master

	[Header ("Credits")]
	[SerializeField] private GameObject m_goCredits;
	[SerializeField] private TouchHandler m_creditsTouchHandler;
	[SerializeField] private CreditsController m_creditsController;

	[Header ("Logos")]
	[SerializeField] private Image m_logoEmpire;
	[SerializeField] private Image m_logoSith;

	[SerializeField] private CanvasGroup m_holoBlockers;

	/// <summary>
	/// Gates the label and blocker fade chain: every fade method returns at once when this is
	/// false, which is how SwitchToGame stops the loop.
	/// </summary>
	[HideInInspector]
	public bool m_bInMenu = true;
	[Header ("States")]
	[HideInInspector]
	public bool m_bAllowPause;
	/// <summary>
	/// Flipped by PauseGame on each accepted call; it decides whether the call shows or hides the
	/// pause panel.
	/// </summary>
	[HideInInspector]
	public bool m_bIsPaused;

	/// <summary>
	/// True from the start of a scene switch until the switch finishes; OnApplicationPause skips
	/// the scene reload while it is set.
	/// </summary>
	private bool m_bIsLoading = false;
	/// <summary>
	/// Holds the most recent delayed step started by PauseGame so a later toggle can stop it.
	/// </summary>
	private Coroutine m_pauseDelayedAction;

	private Material m_hologramProjectionMaterial;

	private TouchHandler m_pauseTouchHandler;
	private TouchHandler m_endOfGameTouchHandler;
	/// <summary>
	/// Handler that currently owns touches: this object in the menu, a minigame loader while one
	/// runs, and null between SwitchToMainScreen and the end of its canvas fade.
	/// </summary>
	private TouchHandler m_currentTouchHandler;
	/// <summary>
	/// True when the highlighted entry has no menu object; it stops the fade chain after the labels
	/// fade in, leaving them visible.
	/// </summary>
	private bool m_bNoHighlightCenter = false;
	private bool m_bIsAtEndOfMinigame = false;
	
	private int m_currentProgress;

	/// <summary>
	/// Time of the last app suspension; set in Awake too, so the first resume has a value to
	/// compare against.
	/// </summary>
	[System.NonSerialized]
	private System.DateTime m_timeOnAppPaused;

	[SerializeField] private AudioClip m_welcomeKnight;
	[SerializeField] private AudioClip m_welcomeMaster;
	[SerializeField] private Text m_lblSkillLevel;

	private string[] m_difficultyStrings;

	/// <summary>
	/// Found by scene object name in Awake and used as the head of the menu list by
	/// UpdateMenuEntries, ChangeDifficulty and HighlightTR1MenuEntry.
	/// </summary>
	private MenuEntry m_menuTR1;

	/// <summary>
	/// Builds the label key by appending a letter offset from 'B': difficulty 0 gives a key ending
	/// in B, 1 in C, 2 in D. The int is cast straight to DifficultySetting, so values outside the
	/// enum are stored as they are.
	/// </summary>
	public void ChangeDifficulty (int p_difficulty)
	{
		m_menuDroidArmy.m_label = TextLocalization.Get ("TITLECARD_DROIDARMY" + (char)('B' + p_difficulty));
		GameData.instance.SetDifficultySetting ((DifficultySetting)p_difficulty);
	}

	/// <summary>
	/// Besides setting the label and the stored difficulty, this moves the highlight to the entry
	/// that matches saved progress: it starts at the first entry and steps m_next once per progress
	/// level, so progress 3 lands on the fourth entry.
	/// </summary>
	public void ChangeDifficulty(DifficultySetting p_difficulty)
	{
		m_menuDroidArmy.m_label = TextLocalization.Get ("TITLECARD_DROIDARMY" + (char)('B' + (int)p_difficulty));
		GameData.instance.SetDifficultySetting(p_difficulty);

        m_currentMenu = m_menuTR1;

        for (int i = 0; i < (int)GameData.instance.GetCurrentProgress(); ++i)
		{
			m_currentMenu = m_currentMenu.m_next;
		}
	}
	
	/// <summary>
	/// Walks twelve m_next steps from the first entry, giving entries 2 through 13 their index and
	/// type; the first entry is always made activatable. The debug setting unlocks every entry. The
	/// last entry reached is linked back from the back-to-title entry, so swiping backwards from it
	/// returns to entry 13.
	/// </summary>
	void UpdateMenuEntries ()
	{
        bool debugUnlockAll = GameData.GetSettings().debug_unlockAll;

        // A new profile counts as progress 0 whatever is stored, which leaves every entry from 2
        // to 11 locked.
        m_currentProgress = (GameData.instance.GetPlayerProfile() == PlayerProfile.New) ? 0 : (int)GameData.instance.GetCurrentProgress();

        MenuEntry iterator = m_menuTR1;
        iterator.m_menuType = MenuType.Activatable;
        for (int i = 2; i <= 13; ++i)
        {
            iterator = iterator.m_next;
            iterator.m_menuType = (!debugUnlockAll && IsMenuEntryLocked(i)) ? MenuType.Locked : MenuType.Activatable;
            iterator.m_menuIndex = i;
        }
        
        m_backToTitleMenu.m_prev = iterator;
	}

    /// <summary>
    /// Entries 12 and up are never locked. Padawan locks everything above 9 and Jedi Knight
    /// everything above 10. Otherwise entry i unlocks once progress reaches i - 1: with progress 5,
    /// entry 6 is open (5 &lt; 5 is false) and entry 7 is locked (5 &lt; 6).
    /// </summary>
    private bool IsMenuEntryLocked(int p_index)
    {
        DifficultySetting difficulty = GameData.instance.GetDifficultySetting();
        if (IsExtraChallenge(p_index)) { return false; }
        if ((difficulty != DifficultySetting.Padawan || p_index <= 9) && (difficulty != DifficultySetting.JediKnight || p_index <= 10))
        {
            return (m_currentProgress < p_index - 1) && !(m_currentProgress >= 3 && p_index == 4);
        }

        return true;
    }

    private bool IsExtraChallenge(int index)
    {
        return index >= 12;
    }

	/// <summary>
	/// Awake runs before Start, so m_menuTR1 is found here before Start's ChangeDifficulty walks
	/// the list from it. The no-sleep timeout keeps the screen on during play.
	/// </summary>
	void Awake ()
	{
		Instance = this;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		HoloMirrorCombiner.instance.SelectRenderingForMinigame(Minigames.None);
		m_timeOnAppPaused = System.DateTime.Now;
		m_menuTR1 = GameObject.Find ("ActTrainingRemote1").GetComponent<MenuEntry> ();
	}

	/// <summary>
	/// Order matters here. ChangeDifficulty moves the highlight to the progress entry, but the
	/// following assignment puts it back on the first entry. UpdateMenuEntries must run before
	/// SetLabels so the lock state shown is current. Touch input is added only when the 0.1 s
	/// canvas fade completes.
	/// </summary>
	void Start () 
	{
		m_difficultyStrings = new string[3] {TextLocalization.Get ("RANK_PADAWAN"), TextLocalization.Get ("RANK_JEDI"), TextLocalization.Get ("RANK_MASTER")};
		ChangeDifficulty (GameData.instance.GetDifficultySetting ());
		m_pauseTouchHandler = m_goPausePanel.GetComponent<TouchHandler> ();
        m_pauseController = m_goPausePanel.GetComponent<PauseController>();
        m_endOfGameTouchHandler = m_goEndOfGamePanel.GetComponent<TouchHandler>();
		m_endOfGameController = m_goEndOfGamePanel.GetComponent<EndOfGameController> ();
		// The hologram projection material is fetched here; both main-canvas fades write its
		// alpha, so they cannot run before Start.
		m_hologramProjectionMaterial = GameObject.Find ("HologramProjection").GetComponent<Renderer>().material;

		HoloMirrorCombiner.instance.LightColorTo (Constants.HOLO_COLOR, 1f);

		m_currentMenu = m_menuTR1;

		UpdateMenuEntries ();

		SetHighlightBooleans (m_currentMenu);
		m_bAllowPause = true;
		FadeInMainCanvas (0.1f, AddTouchInput);
		SetLabels (m_currentMenu);
		// Starts the repeating label and blocker fade cycle for the menu.
		FadeInLabel (m_fadeSpeed);
		m_menuBlocker.SetAlpha (1f);
		m_sourceHum.PlayDelayed (1f);
		// Stores a flag in PlayerPrefs and saves it immediately so it survives a scene change or
		// an app kill.
		PlayerPrefs.SetInt ("FROM_MAINMENU", 1);
		PlayerPrefs.Save ();
	}

    /// <summary>
    /// Makes this object the current touch handler, the state SwitchToGame checks to tell the menu
    /// apart from a running minigame.
    /// </summary>
    public void AddTouchInput()
    {
        m_touchController.Add (this);
        m_currentTouchHandler = this;
    }

    public void RemoveTouchInput()
    {
        m_touchController.Remove(this);
    }

	/// <summary>
	/// Removes whichever handler is current, which may be a minigame loader rather than this menu.
	/// </summary>
	public void RemoveCurrentTouchInput()
	{
		m_touchController.Remove(m_currentTouchHandler);
	}

	public bool IsAtEndOfMinigame()
	{
		return m_bIsAtEndOfMinigame;
	}

	public bool PauseIsBusy()
	{
		return m_pauseController.IsBusy ();
	}
    
    public void ToggleCreditsCanvas(bool p_bIsActive)
    {
        m_goCredits.SetActive (p_bIsActive);
    }

	/// <summary>
	/// Tweens the canvas alpha from its present value to 1. The hologram alpha is the tweened value
	/// doubled, clamped to 1 and scaled by 0.45, so it reaches its 0.45 peak halfway: at 0.25 it is
	/// 0.225, and from 0.5 on it stays at 0.45.
	/// </summary>
	public void FadeInMainCanvas (float p_duration, System.Action p_callBack = null)
	{
        HoloRingAnimator.Instance.gameObject.SetActive(true);
        HoloRingAnimator.Instance.FadeIn(true);
		TweenCustom.Add (m_mainCanvasGroup.gameObject, m_mainCanvasGroup.alpha, 1f, p_duration,
		                 delegate (float p_percent)
		                 {
							m_mainCanvasGroup.alpha = p_percent;
							Color materialColor = m_hologramProjectionMaterial.color;
							materialColor.a = Mathf.Clamp01 (p_percent * 2f) * 0.45f;
							m_hologramProjectionMaterial.color = materialColor;
						}, p_callBack);
	}

	/// <summary>
	/// Unlike the fade-in, the hologram alpha here follows the canvas alpha linearly: a value of
	/// 0.5 gives 0.225, and 0 gives 0. The ring fades over a fixed 0.5 s whatever p_duration is.
	/// </summary>
	public void FadeOutMainCanvas  (float p_duration, System.Action p_callBack = null)
	{
        HoloRingAnimator.Instance.FadeOut(0.5f);
        TweenCustom.Add(m_mainCanvasGroup.gameObject, m_mainCanvasGroup.alpha, 0f, p_duration, 
                         delegate(float p_percent)
                         {
							m_mainCanvasGroup.alpha = p_percent;
							Color materialColor = m_hologramProjectionMaterial.color;
							materialColor.a = Mathf.Clamp01 (p_percent) * 0.45f;
							m_hologramProjectionMaterial.color = materialColor;
						}, p_callBack);
	}

	/// <summary>
	/// Used when leaving for a minigame: it cancels any running label tweens so the fade chain
	/// cannot restart, then drives the blocker to full. Only once it is opaque does it disable the
	/// menu objects and the blocker object itself.
	/// </summary>
	private void FadeInBlockers (float p_duration)
	{
		TweenCustom.Remove (m_menuLabelCenter.gameObject);
		TweenCustom.Remove (m_menuLabelLeft.gameObject);
		TweenCustom.Remove (m_menuLabelRight.gameObject);
		TweenCustom.Remove (m_lockedLabelCenter.gameObject);
		TweenCustom.Remove (m_lockedLabelLeft.gameObject);
		TweenCustom.Remove (m_lockedLabelRight.gameObject);
		TweenCustom.Remove (m_instructionsLabelCenter.gameObject);
		TweenCustom.Remove (m_instructionsLabelLeft.gameObject);
		TweenCustom.Remove (m_instructionsLabelRight.gameObject);
		
		// The tween runs from 0 to 1 as progress and is lerped from the blocker's current alpha,
		// so an interrupted fade continues from where it stands instead of jumping.
		float l_initAlphaCenter = m_menuBlocker.GetAlphaCenter ();
		m_menuBlocker.gameObject.SetActive (true);
		
		TweenCustom.Add (m_menuBlocker.gameObject, 0f, 1f, p_duration,
		                 delegate (float p_alpha)
		                 {
							m_menuBlocker.SetAlpha(Mathf.Lerp (l_initAlphaCenter, 1f, p_alpha));
		                 },
						 GGEaseFunctions.CubicEaseInOut,
						 delegate
						 {
			DisableMenuObjects ();
						 	m_menuObjectsManager.OnToggleMenuObjects (false);
						 });
	}

	/// <summary>
	/// First link of the fade chain: the labels fade up to full, then FadeOutLabel is started.
	/// Every tween in the chain is keyed on the center label's object, and all nine label texts
	/// share one alpha.
	/// </summary>
	public void FadeInLabel (float p_duration)
	{
		if (!m_bInMenu)
		{
			return;
		}
		
		// The starting alpha is captured once, so the lerp runs from the present opacity to 1
		// however the tween was interrupted.
		float l_initLabelAlphaCenter = m_menuLabelCenter.color.a;
		
		TweenCustom.Add (m_menuLabelCenter.gameObject, 0f, 1f, p_duration,
		                 delegate (float p_alpha)
		                 {
							float l_alpha = Mathf.Lerp (l_initLabelAlphaCenter, 1f, p_alpha);
							
							Color l_color = m_menuLabelCenter.color;
							l_color.a = l_alpha;
							m_menuLabelCenter.color = l_color;
							l_color = m_menuLabelLeft.color;
							l_color.a = l_alpha;
							m_menuLabelLeft.color = l_color;
							l_color = m_menuLabelRight.color;
							l_color.a = l_alpha;
							m_menuLabelRight.color = l_color;
							l_color = m_lockedLabelCenter.color;
							l_color.a = l_alpha;
							m_lockedLabelCenter.color = l_color;
							l_color = m_lockedLabelLeft.color;
							l_color.a = l_alpha;
							m_lockedLabelLeft.color = l_color;
							l_color = m_lockedLabelRight.color;
							l_color.a = l_alpha;
							m_lockedLabelRight.color = l_color;
							l_color = m_instructionsLabelCenter.color;
							l_color.a = l_alpha;
							m_instructionsLabelCenter.color = l_color;
							l_color = m_instructionsLabelLeft.color;
							l_color.a = l_alpha;
							m_instructionsLabelLeft.color = l_color;
							l_color = m_instructionsLabelRight.color;
							l_color.a = l_alpha;
							m_instructionsLabelRight.color = l_color;
						},
						GGEaseFunctions.CubicEaseOut,
						delegate
						{
							FadeOutLabel (m_fadeSpeed);
						});
	}

	/// <summary>
	/// Second link: it fades the labels out and then starts FadeOutBlocker. When the entry has no
	/// menu object, the tween still runs but leaves the alpha alone and has no callback, so the
	/// chain ends here with the labels showing.
	/// </summary>
	public void FadeOutLabel (float p_duration)
	{
		if (!m_bInMenu)
		{
			return;
		}

		System.Action l_callBack = null;
		
		float l_initLabelAlphaCenter = m_menuLabelCenter.color.a;

		if (!m_bNoHighlightCenter)
		{
			l_callBack = delegate
			{
				FadeOutBlocker (m_fadeSpeed);
			};
		}

		TweenCustom.Add (m_menuLabelCenter.gameObject, 0f, 1f, p_duration,
		                 delegate (float p_alpha)
		                 {
							if (!m_bNoHighlightCenter)
							{
								float l_alpha = Mathf.Lerp (l_initLabelAlphaCenter, 0f, p_alpha);

								Color l_color = m_menuLabelCenter.color;
								l_color.a = l_alpha;
								m_menuLabelCenter.color = l_color;
								l_color = m_menuLabelLeft.color;
								l_color.a = l_alpha;
								m_menuLabelLeft.color = l_color;
								l_color = m_menuLabelRight.color;
								l_color.a = l_alpha;
								m_menuLabelRight.color = l_color;
								l_color = m_lockedLabelCenter.color;
								l_color.a = l_alpha;
								m_lockedLabelCenter.color = l_color;
								l_color = m_lockedLabelLeft.color;
								l_color.a = l_alpha;
								m_lockedLabelLeft.color = l_color;
								l_color = m_lockedLabelRight.color;
								l_color.a = l_alpha;
								m_lockedLabelRight.color = l_color;
								l_color = m_instructionsLabelCenter.color;
								l_color.a = l_alpha;
								m_instructionsLabelCenter.color = l_color;
								l_color = m_instructionsLabelLeft.color;
								l_color.a = l_alpha;
								m_instructionsLabelLeft.color = l_color;
								l_color = m_instructionsLabelRight.color;
								l_color.a = l_alpha;
								m_instructionsLabelRight.color = l_color;
							}
						}, GGEaseFunctions.CubicEaseIn, l_callBack);
	}

	/// <summary>
	/// Fourth link: the blocker fades back to full. The menu-objects toggle is appended to the
	/// caller's callback, so it runs after that callback; += on a null delegate simply gives the
	/// appended one.
	/// </summary>
	public void FadeInBlocker (float p_duration, System.Action p_callback = null)
	{
		if (!m_bInMenu) { return; }
		float l_initBlockerAlphaCenter = m_menuBlocker.GetAlphaCenter ();
		p_callback += delegate { m_menuObjectsManager.OnToggleMenuObjects (false);};
		TweenCustom.Add (m_menuBlocker.gameObject, 0f, 1f, p_duration,
		                 delegate (float p_alpha)
						{
							m_menuBlocker.SetAlpha(Mathf.Lerp (l_initBlockerAlphaCenter, 1f, p_alpha));
						}, GGEaseFunctions.CubicEaseInOut, p_callback);
	}
	
	/// <summary>
	/// Third link: it reveals the highlighted entry's object by fading the blocker out. With a menu
	/// object present, completion starts FadeInBlocker, whose callback is FadeInLabel, which closes
	/// the loop. The object is enabled before the tween starts so it is already in place when the
	/// blocker clears.
	/// </summary>
	public void FadeOutBlocker (float p_duration)
	{
		if (!m_bInMenu) { return; }
		System.Action l_callBack = null;
		float l_initBlockerAlphaCenter = m_menuBlocker.GetAlphaCenter();

		EnableCurrentMenuObject ();
		m_menuBlocker.gameObject.SetActive (true);
		
		if (!m_bNoHighlightCenter)
		{
			l_callBack = delegate
			{
				FadeInBlocker (m_fadeSpeed, delegate { FadeInLabel (m_fadeSpeed); });
			};
		}

		m_menuObjectsManager.OnToggleMenuObjects (true);
		
		TweenCustom.Add (m_menuBlocker.gameObject, 0f, 1f, p_duration,
						delegate (float p_alpha)
						{
							if (!m_bNoHighlightCenter)
							{
								m_menuBlocker.SetAlpha(Mathf.Lerp (l_initBlockerAlphaCenter, 0f, p_alpha));
							}
						}, GGEaseFunctions.CubicEaseInOut, l_callBack);
	}

	/// <summary>
	/// Waits p_delay seconds in a coroutine and then tweens the holo blockers fully from 0 to 1 or
	/// from 1 to 0, starting from the endpoint rather than from the current alpha.
	/// </summary>
	public void FadeHoloBlocker (bool p_fadeIn, float p_duration, float p_delay = 0f)
	{
		StartCoroutine (AnimateFadeHoloBlocker (p_fadeIn, p_duration, p_delay));
	}

	IEnumerator AnimateFadeHoloBlocker (bool p_fadeIn, float p_duration, float p_delay)
	{
		yield return new WaitForSeconds (p_delay);
		TweenCustom.Add (m_holoBlockers.gameObject, p_fadeIn ? 0 : 1, p_fadeIn ? 1 : 0, p_duration, delegate (float p_alpha)
		{
			m_holoBlockers.alpha = p_alpha;
		}, GGEaseFunctions.CubicEaseInOut);
	}

	/// <summary>
	/// Sets the holo blockers' alpha at once, with no tween.
	/// </summary>
	public void SetHoloBlocker (bool p_value)
	{
			m_holoBlockers.alpha = p_value ? 1 : 0;
	}

	/// <summary>
	/// p_vader picks the Empire logo; false picks the Sith logo. The tween starts from the
	/// endpoint, not from the current alpha.
	/// </summary>
	public void FadeLogo (bool p_vader, bool p_fadeIn, float p_duration)
	{
		if (p_vader)
		{
			TweenCustom.Add (m_logoEmpire.gameObject, p_fadeIn ? 0 : 1, p_fadeIn ? 1 : 0, p_duration, delegate (float p_alpha)
	       	{
	       		Color color = m_logoEmpire.color;
	       		color.a = p_alpha;
	       		m_logoEmpire.color = color;
	       	}, GGEaseFunctions.CubicEaseInOut);
		}
		else
		{
			TweenCustom.Add (m_logoSith.gameObject, p_fadeIn ? 0 : 1, p_fadeIn ? 1 : 0, p_duration, delegate (float p_alpha)
	       	{
	       		Color color = m_logoSith.color;
	       		color.a = p_alpha;
	       		m_logoSith.color = color;
	       	}, GGEaseFunctions.CubicEaseInOut);
		}
	}

	/// <summary>
	/// Hides both logos at once. Every return to the menu calls this, so a logo shown during a
	/// minigame does not carry over.
	/// </summary>
	private void ResetLogos ()
	{
		Color color = m_logoEmpire.color;
		color.a = 0f;
		m_logoEmpire.color = color;
		color = m_logoSith.color;
		color.a = 0f;
		m_logoSith.color = color;
	}

	/// <summary>
	/// touchMove comes from the TouchHandler base and is passed every frame to spin the first holo
	/// ring.
	/// </summary>
	void Update ()
	{
		HoloRingAnimator.RotateRingOne (touchMove);
	}

	/// <summary>
	/// Both suspend and resume move the highlight back to the first entry. On resume, if more than
	/// 10 s have passed and no scene switch is running, the app reloads through the device check
	/// scene; after 9 s it just continues.
	/// </summary>
	void OnApplicationPause (bool p_state)
	{
		HighlightTR1MenuEntry ();
		if (p_state)
		{
			m_timeOnAppPaused = System.DateTime.Now;
		}
		else
		{
			double l_secondsSinceLastPause = (System.DateTime.Now - m_timeOnAppPaused).TotalSeconds;
			if (!m_bIsLoading && l_secondsSinceLastPause > 10d)
			{
				LoadMainMenuScene ();
			}
		}
	}

    #region TouchHandler Override
    /// <summary>
    /// A parent entry opens into its child and restarts the fades. An activatable entry removes
    /// this handler, so further swipes are ignored while the activation runs. A locked entry does
    /// nothing.
    /// </summary>
    public override void TapToSelect()
    {
		switch (m_currentMenu.m_menuType)
		{
			case MenuType.Parent:
				m_currentMenu.ButtonActivate ();
				HighlightMenuEntry (m_currentMenu.m_child);
				SetHighlightBooleans (m_currentMenu);
				FadeInBlocker (1f);
				FadeInLabel (1f);
				break;
			case MenuType.Activatable:
				m_currentMenu.ButtonActivate ();
				RemoveTouchInput ();
				break;
			case MenuType.Locked:
                break;
		}
    }

    /// <summary>
    /// Left swipe moves forward along m_next and right swipe moves back along m_prev. Each updates
    /// the no-highlight flag before restarting the fades, so the chain knows whether to stop.
    /// </summary>
    public override void SwipeLeft()
    {
		HoloRingAnimator.Instance.StartRotation(false);
		HighlightMenuEntry (m_currentMenu.m_next);
		SetHighlightBooleans (m_currentMenu);
		FadeInBlocker (1f);
		FadeInLabel (1f);
    }

    public override void SwipeRight()
    {
		HoloRingAnimator.Instance.StartRotation(true);
		HighlightMenuEntry (m_currentMenu.m_prev);
		SetHighlightBooleans (m_currentMenu);
		FadeInBlocker (1f);
		FadeInLabel (1f);
    }
    #endregion

	/// <summary>
	/// Picks label colors and the instruction text for the new entry: Padawan above 9 or Jedi
	/// Knight above 10, excluding entries 12 and up, are grayed and given the advance text. For
	/// example, Padawan on entry 10 is grayed, while Jedi Knight on entry 10 is not.
	/// </summary>
	private void HighlightMenuEntry (MenuEntry p_menuEntry)
	{
		m_currentMenu = p_menuEntry;

		string l_unlockLabel = string.Empty;

        DifficultySetting difficulty = GameData.instance.GetDifficultySetting();
        int index = p_menuEntry.m_menuIndex;
        if (((difficulty == DifficultySetting.Padawan && index > 9) || (difficulty == DifficultySetting.JediKnight && index > 10)) && !IsExtraChallenge(index))
        {
            {
                l_unlockLabel = TextLocalization.Get ("MENU_ADVANCE");
            }

            // Each color keeps the center label's current alpha, so recoloring mid-fade does not
            // break the running alpha tween.
            Color l_disabledColor = Constants.FONT_DISABLED;
            l_disabledColor.a = m_menuLabelCenter.color.a;
            m_menuLabelCenter.color = l_disabledColor;
            m_menuLabelLeft.color = l_disabledColor;
            m_menuLabelRight.color = l_disabledColor;
            m_lockedLabelCenter.color = l_disabledColor;
            m_lockedLabelLeft.color = l_disabledColor;
            m_lockedLabelRight.color = l_disabledColor;
            m_instructionsLabelCenter.color = l_disabledColor;
            m_instructionsLabelLeft.color = l_disabledColor;
            m_instructionsLabelRight.color = l_disabledColor;
        }
        else
        {
            Color l_activeColor = Constants.FONT_COLOR;
            l_activeColor.a = m_menuLabelCenter.color.a;
            m_menuLabelCenter.color = l_activeColor;
            m_menuLabelLeft.color = l_activeColor;
            m_menuLabelRight.color = l_activeColor;
            m_lockedLabelCenter.color = l_activeColor;
            m_lockedLabelLeft.color = l_activeColor;
            m_lockedLabelRight.color = l_activeColor;
            m_instructionsLabelCenter.color = l_activeColor;
            m_instructionsLabelLeft.color = l_activeColor;
            m_instructionsLabelRight.color = l_activeColor;
        }

        SetLabels(m_currentMenu, l_unlockLabel);
	}
	
	public void EnableNextMenuEntry ()
	{
	}

	/// <summary>
	/// Follows m_next2 rather than m_next, and changes only the labels, not the fade state.
	/// </summary>
	public void HighlightNextMenuEntry ()
	{
		m_currentMenu = m_currentMenu.m_next2;
		SetLabels (m_currentMenu);
	}

	/// <summary>
	/// Steps m_next from the serialized first entry. Enum values below 4 take one step less than
	/// their value and the rest take exactly their value: value 2 takes 1 step, value 5 takes 5
	/// steps.
	/// </summary>
	public void HighlightMenu (Minigames minigame)
	{
		MenuEntry l_menu = m_tr1Entry;
		int l_minigame = (int)minigame;
		l_minigame = l_minigame < 4 ? l_minigame - 1 : l_minigame;
		for (int i= 0; i < l_minigame; ++i)
		{
			l_menu = l_menu.m_next;
		}
		m_currentMenu = l_menu;
		SetLabels (m_currentMenu);
	}

	public void HighlightTR1MenuEntry ()
	{
		HighlightMenuEntry (m_menuTR1);
		FadeInBlocker (1f);
		FadeInLabel (1f);
	}

    public bool IsPaused()
    {
        return m_bIsPaused;
    }

    /// <summary>
    /// End of game counts as active while its panel object is active.
    /// </summary>
    public bool IsEndOfGame()
    {
        return m_goEndOfGamePanel.activeSelf;
    }

	/// <summary>
	/// Uses a tween with no update callback as a timer: p_callback runs when the p_delay-long tween
	/// finishes.
	/// </summary>
	public void CallFunction (System.Action p_callback, float p_delay)
	{
		TweenCustom.Add (gameObject, 0f, 1f, p_delay, null, p_callback);
	}
    
    #region Menu Switches
    /// <summary>
    /// Disables the menu fade chain and marks a load in progress. If a minigame handler is current,
    /// it is exited, removed and destroyed before the canvas fades. After the 1 s fade-out, the
    /// loading overlay is shown and p_callback, usually a Load method, runs 2.5 s later. Coming
    /// from the menu also covers it with the blocker.
    /// </summary>
    public void SwitchToGame (System.Action p_callback, bool p_bIsFromMainMenu = true)
    {
		m_bAllowPause = true;
		m_bInMenu = false;
		m_bIsLoading = true;
		UIController.Instance.ToggleTrainingBallHUD (false);
		UIController.Instance.ToggleLevelProgress (false);
		m_sourceHum.Stop ();
		if (m_currentTouchHandler != null && m_currentTouchHandler != this)
		{
			m_currentTouchHandler.ExitScreen ();
			RemoveCurrentTouchInput();
			Destroy (m_currentTouchHandler.gameObject);
		}
        FadeOutMainCanvas(1f,
                        delegate
                        {
                            HoloMirrorCombiner.instance.DoDistortionPulse(0.2f, 100f, 110f, 0.02f);
							SetLoadingAlpha (1f);
							CallFunction (p_callback, 2.5f);
                        });

        if (p_bIsFromMainMenu)
        {
			FadeInBlockers (1f);
        }
    }

	// Credits Touch Handler
	// This is in the scene so that the MainScreenController can inherit from TouchHandler
	public void AddCreditsTouchHandler ()
	{
		m_touchController.Add (m_creditsTouchHandler);
	}

	public void RemoveCreditsTouchHandler ()
	{
		m_touchController.Remove (m_creditsTouchHandler);
	}

	public void RollCredits (System.Action p_action)
	{
		m_creditsController.RollCredits (p_action);
	}

    /// <summary>
    /// Tears down the current minigame handler and sets it to null; AddTouchInput restores this
    /// object as the handler only after 1 s plus the 1 s canvas fade. The loading flag clears at
    /// that same point. Menu entries are recomputed first, because progress may have changed during
    /// the minigame.
    /// </summary>
    public void SwitchToMainScreen()
    {
		m_bAllowPause = true;
		m_bInMenu = true;
		m_bIsLoading = true;
		ThinkGearData.ShowUI (false);
		UIController.Instance.ToggleTrainingBallHUD (false);
		UIController.Instance.ToggleLevelProgress (false);
		ResetLogos ();
		// ExitScreen is called before the null check below, so this path expects a handler to be
		// current.
		m_currentTouchHandler.ExitScreen ();
        HoloMirrorCombiner.instance.DoDistortionPulse(0.2f, 100f, 110f, 0.02f);
		SetLoadingAlpha (1f);
		RemoveCurrentTouchInput ();
		if (m_currentTouchHandler != null)
		{
			Destroy (m_currentTouchHandler.gameObject);
		}
		m_currentTouchHandler = null;
		UpdateMenuEntries ();
		SetLabels (m_currentMenu);
		CallFunction (delegate {
            SetLoadingAlpha (0f);
			FadeInMainCanvas (1f, delegate {HoloMirrorCombiner.instance.SelectRenderingForMinigame(Minigames.None); AddTouchInput(); m_bIsLoading = false; m_sourceHum.PlayDelayed (0.5f);});
		}, 1f);
		// m_bInMenu is already true here, so the label fade chain starts again while the canvas is
		// still hidden.
		FadeInLabel (1f);
    }

	/// <summary>
	/// Same teardown and timing as SwitchToMainScreen. When the canvas returns, it also plays a
	/// welcome clip for Jedi Knight or Jedi Master; Padawan gets none.
	/// </summary>
	public void SwitchToMainScreenWithWelcome ()
	{
        m_bAllowPause = true;
		m_bInMenu = true;
		m_bIsLoading = true;
		ThinkGearData.ShowUI (false);
		UIController.Instance.ToggleTrainingBallHUD (false);
		UIController.Instance.ToggleLevelProgress (false);
		ResetLogos ();
        m_currentTouchHandler.ExitScreen();
		HoloMirrorCombiner.instance.DoDistortionPulse(0.2f, 100f, 110f, 0.02f);
		SetLoadingAlpha (1f);
		RemoveCurrentTouchInput ();
		if (m_currentTouchHandler != null)
		{
			Destroy (m_currentTouchHandler.gameObject);
		}
		m_currentTouchHandler = null;
		UpdateMenuEntries ();
		SetLabels (m_currentMenu);
		CallFunction (delegate {
			if (GameData.instance.GetDifficultySetting() == DifficultySetting.JediKnight)
			{
				m_sourceVOWelcome.PlayOneShot (m_welcomeKnight);
			}
			else if (GameData.instance.GetDifficultySetting() == DifficultySetting.JediMaster)
			{
				m_sourceVOWelcome.PlayOneShot (m_welcomeMaster);
			}
            SetLoadingAlpha (0f);
            FadeInMainCanvas(1f, delegate { HoloMirrorCombiner.instance.SelectRenderingForMinigame(Minigames.None);AddTouchInput();m_bIsLoading = false; m_sourceHum.PlayDelayed (0.5f); });
		}, 1f);
		FadeInLabel (1f);
	}

    /// <summary>
    /// Restores the time scale, which pause or end-of-game may have set to 0, and shows the
    /// standard loading overlay before reloading through the device check scene. The current
    /// handler is destroyed only when it is a minigame loader, since in the menu the current
    /// handler is this object.
    /// </summary>
    public void LoadMainMenuScene()
    {
		ThinkGearData.ShowUI (false);
		UIController.Instance.ToggleTrainingBallHUD (false);
		UIController.Instance.ToggleLevelProgress (false);
		ResetLogos ();
        m_currentTouchHandler.ExitScreen();
		m_sourceHum.Stop ();
		RemoveCurrentTouchInput ();
		if (m_currentTouchHandler != null && !m_bInMenu)
		{
			Destroy (m_currentTouchHandler.gameObject);
		}
		Time.timeScale = 1f;
		m_standardLoadingCanvasGroup.alpha = 1f;

        Application.LoadLevel("DeviceCheckScreen");
    }

	/// <summary>
	/// Clears all menu objects first so the previous entry's object does not stay visible beside
	/// the current one.
	/// </summary>
	public void EnableCurrentMenuObject ()
	{
		m_menuObjectsManager.DisableMenuObjects ();
		m_currentMenu.EnableMenuObject ();
	}

    /// <summary>
    /// Also deactivates the blocker object; FadeInBlockers calls this once the blocker is opaque.
    /// </summary>
    public void DisableMenuObjects()
    {
		m_menuObjectsManager.DisableMenuObjects();
		m_menuBlocker.gameObject.SetActive (false);
    }
	
	private void SetHighlightBooleans (MenuEntry p_currentMenu)
	{
		m_bNoHighlightCenter = p_currentMenu.m_goMenuObject == null;
	}
	
	/// <summary>
	/// The menu label, locked marker and instructions each exist as center, left and right copies
	/// that are set to the same values. The locked marker shows only for locked entries, and the
	/// empty default instruction clears any earlier text.
	/// </summary>
	private void SetLabels (MenuEntry p_currentMenu, string p_instructionLabel = "")
	{
		p_currentMenu.LocalizeLabel ();
		string l_menuLabel = p_currentMenu.GetLabel ();
		m_menuLabelCenter.text = l_menuLabel;
		m_menuLabelLeft.text = l_menuLabel;
		m_menuLabelRight.text = l_menuLabel;

		if (p_currentMenu.m_menuType == MenuType.Locked)
		{
			m_lockedLabelCenter.enabled = true;
			m_lockedLabelLeft.enabled = true;
			m_lockedLabelRight.enabled = true;
		}
		else
		{
			m_lockedLabelCenter.enabled = false;
			m_lockedLabelLeft.enabled = false;
			m_lockedLabelRight.enabled = false;
		}

		m_instructionsLabelCenter.text = p_instructionLabel;
		m_instructionsLabelLeft.text = p_instructionLabel;
		m_instructionsLabelRight.text = p_instructionLabel;
	}

	public void SetLoadingAlpha (float p_alpha)
	{
		m_loadingCanvasGroup.alpha = p_alpha;
	}

	/// <summary>
	/// WaitForSeconds counts scaled time, so this never finishes while Time.timeScale is 0; that is
	/// why callers restore the time scale when they start a step meant to run on resume.
	/// </summary>
	IEnumerator DelayedAction (float p_delay, System.Action p_action)
	{
		yield return new WaitForSeconds (p_delay);
		p_action ();
	}

	/// <summary>
	/// Ignored when pausing is disallowed, or when a screen fade or the pause controller is busy
	/// and the game is not yet paused. Unpausing is therefore still accepted while the controller
	/// is busy.
	/// </summary>
	public void PauseGame ()
    {
        if (!m_bAllowPause || ((UIController.Instance.IsScreenFaderActive || m_pauseController.IsBusy()) && !m_bIsPaused))
        {
            return;
        }

		m_bIsPaused = !m_bIsPaused;
		// Stops any pending delayed action from the previous toggle, so a quick pause and unpause
		// cannot freeze time after the unpause. A minigame's load sequence keeps running.
		if (m_pauseDelayedAction != null)
		{
			StopCoroutine (m_pauseDelayedAction);
		}
        
        // Any screen tint other than black is cleared, so the pause backdrop is drawn over a clear
        // screen.
        if (UIController.Instance.GetScreenColor() != Color.black)
        {
            UIController.Instance.SetScreenColor(Color.clear);
        }

        HoloMirrorCombiner.instance.SetRedColor(1f);
		if (m_bIsPaused)
		{
			m_goPausePanel.gameObject.SetActive (true);
			m_pauseController.FadePauseScreen (m_pauseBackdropColorTo, m_pauseTextColorTo, 0.5f);

			// The 0.55 s delay is just longer than the 0.5 s backdrop fade, so the fade finishes
			// before time is frozen.
			m_pauseDelayedAction = StartCoroutine (DelayedAction (0.55f, 
			                               delegate
			                               {
				Time.timeScale = 0f;
				
				if (SoundManager.instance != null)
				{
					SoundManager.instance.PauseAllAudio ();
				}
			                               }));
		}
		else
		{
			// Time is restored before the delayed hide can count down, so the panel is deactivated
			// 0.55 s later, after its 0.5 s fade-out.
			m_pauseDelayedAction = this.StartCoroutine (DelayedAction (0.55f, delegate { m_goPausePanel.gameObject.SetActive (false); }));
			m_pauseController.FadePauseScreen (Color.clear, Color.clear, 0.5f);
			Time.timeScale = 1f;

			if (SoundManager.instance != null)
			{
				SoundManager.instance.ResumeAllAudio ();
			}
		}

		// While paused, the pause panel's handler is added to the shared controller so the panel
		// can receive touches.
		if (m_bIsPaused)
		{
			m_touchController.Add (m_pauseTouchHandler);
		}
		else
		{
			m_touchController.Remove (m_pauseTouchHandler);
		}
	}

	public bool FaderIsFading ()
	{
		return m_endOfGameController.IsFading ();
	}

    // Program the end-of-game screen to open
    public void EndOfGame(Minigames p_played, Minigames p_next, bool p_won = false, bool p_willLoad = true)
    {
		// Pausing is disallowed, and every HUD element and both vignettes are hidden before the
		// panel fades in.
		m_bIsAtEndOfMinigame = true;
        m_bAllowPause = false;
        UIController.Instance.ToggleScreenFader(false);
        UIController.Instance.ToggleVignette(false, false);
        UIController.Instance.ToggleVignette(false, true);
        UIController.Instance.ToggleLevelProgress(false);
        UIController.Instance.ToggleTrainingBallHUD(false);

		ThinkGearData.ShowUI (false);
        m_goEndOfGamePanel.SetActive(true);
		m_endOfGameController.SetupEndGameScreen (p_played, p_next, p_won, p_willLoad);
        m_endOfGameController.FadeEndOfGameScreen(m_endOfGameTextColorTo, 0.5f, true, 0.25f);

		// Audio is paused only for a loss; after a win, sound keeps playing under the panel.
		if (!p_won && SoundManager.instance != null)
		{
			SoundManager.instance.PauseAllAudio();
		}

		// After the 0.5 s panel fade, time is frozen and the panel's touch handler is added, so it
		// cannot be tapped mid-fade.
		StartCoroutine (DelayedAction (0.55f, delegate 
		{
			Time.timeScale = 0f;
			m_endOfGameController.ToggleIsFading (false);
			m_touchController.Add (m_endOfGameTouchHandler);
		}));
    }

    /// <summary>
    /// The delayed cleanup waits the fade time plus 0.05 s: with the default 0.5 it fires at 0.55
    /// s. Only then are the panel hidden, the screen fader restored and pausing allowed again.
    /// </summary>
    public void ClosingEndOfGame(float p_time = 0.5f)
    {
		m_bAllowPause = false;
		StartCoroutine (DelayedAction (p_time + 0.05f, delegate { m_endOfGameController.ToggleIsFading (false); m_goEndOfGamePanel.SetActive (false); UIController.Instance.ToggleScreenFader(true); m_bAllowPause = true; m_bIsAtEndOfMinigame = false;}));
		m_endOfGameController.FadeEndOfGameScreen (Color.clear, p_time, false, p_time);
		// Restored right after the cleanup is scheduled so its WaitForSeconds can advance.
		Time.timeScale = 1f;
		m_touchController.Remove (m_endOfGameTouchHandler);

    }

	/// <summary>
	/// Maps the stored current minigame to its load method so it can be replayed; any unlisted
	/// value falls back to returning to the menu.
	/// </summary>
	public System.Action GetCurrentGame ()
	{
		switch(GameData.instance.currentMinigame)
		{
			case Minigames.TrainingRemote1:
				return LoadTrainingRemote1;
			case Minigames.TrainingRemote2:
				return LoadTrainingRemote2;
			case Minigames.TrainingRemote3:
				return LoadTrainingRemote3;
			case Minigames.TrainingRemote4:
				return LoadTrainingRemote4;
			case Minigames.CrystalCave:
				return LoadLightsaberCrystal;
			case Minigames.LightsaberParts:
				return LoadLightsaberParts;
			case Minigames.LightsaberAssembly:
				return LoadLightsaberAssembly;
			case Minigames.DroidArmy:
				return LoadDroidArmy;
			case Minigames.Dagobah:
				return LoadDagobah;
			case Minigames.Vader:
				return LoadVader;
			case Minigames.Emperor:
				return LoadEmperor;
			case Minigames.BB8:
				return LoadBB8;
			case Minigames.KyloRen:
				return LoadKyloRen;
			default:
				return SwitchToMainScreen;
		} 
	}

    #endregion

	#region LoadMinigame

	/// <summary>
	/// Scheduled 1 s after each load through CallFunction, ending the loading state that
	/// OnApplicationPause checks.
	/// </summary>
	private void SetFlagLoadingDone ()
	{
		m_bIsLoading = false;
	}

    /// <summary>
    /// Each load method follows the same pattern: record the minigame, create a named container,
    /// attach its loader as the current touch handler and add it to the controller. The training
    /// remote loaders also show the training ball HUD.
    /// </summary>
    public void LoadTrainingRemote1()
    {
        GameData.instance.currentMinigame = Minigames.TrainingRemote1;
        GameObject l_screen = new GameObject("TR1-Container");
		UIController.Instance.ToggleLevelProgress (false);
        UIController.Instance.ToggleTrainingBallHUD(true);
        ThinkGearData.Instance.SetType(ThinkgearType.Attention);
        m_currentTouchHandler = l_screen.AddComponent<GameScreenLoader>();
		m_touchController.Add (m_currentTouchHandler);
		CallFunction (SetFlagLoadingDone, 1f);
    }

    public void LoadTrainingRemote2()
    {
        GameObject l_screen = new GameObject("TR2-Container");
        GameData.instance.currentMinigame = Minigames.TrainingRemote2;
        UIController.Instance.ToggleTrainingBallHUD(true);
        ThinkGearData.Instance.SetType(ThinkgearType.Attention);
        m_currentTouchHandler = l_screen.AddComponent<GameScreenLoader>();
		m_touchController.Add (m_currentTouchHandler);
		CallFunction (SetFlagLoadingDone, 1f);
    }

    public void LoadTrainingRemote3()
    {
        GameObject l_screen = new GameObject("TR3Container");
        GameData.instance.currentMinigame = Minigames.TrainingRemote3;
		UIController.Instance.ToggleLevelProgress (false);
        UIController.Instance.ToggleTrainingBallHUD(true);
        ThinkGearData.Instance.SetType(ThinkgearType.Attention);
        m_currentTouchHandler = l_screen.AddComponent<GameScreenLoader>();
		m_touchController.Add (m_currentTouchHandler);
		CallFunction (SetFlagLoadingDone, 1f);
    }

    public void LoadTrainingRemote4()
    {
        GameObject l_screen = new GameObject("TR3Endless-Container");
        GameData.instance.currentMinigame = Minigames.TrainingRemote4;
        UIController.Instance.ToggleLevelProgress(false);
        UIController.Instance.ToggleTrainingBallHUD(true);
        ThinkGearData.Instance.SetType(ThinkgearType.Attention);
        m_currentTouchHandler = l_screen.AddComponent<GameScreenLoader>();
		m_touchController.Add (m_currentTouchHandler);
		CallFunction (SetFlagLoadingDone, 1f);
    }

    /// <summary>
    /// The only loader shown here that sets the headset type to meditation rather than attention.
    /// </summary>
    public void LoadLightsaberCrystal()
    {
        GameObject l_screen = new GameObject("LightsaberCrystal-Container");
        GameData.instance.currentMinigame = Minigames.CrystalCave;
        UIController.Instance.ToggleLevelProgress(false);
        ThinkGearData.Instance.SetType(ThinkgearType.Meditation);
        m_currentTouchHandler = l_screen.AddComponent<CaveScreenLoader>();
		m_touchController.Add (m_currentTouchHandler);
		CallFunction (SetFlagLoadingDone, 1f);
    }

    public void LoadLightsaberParts()
    {
        GameData.instance.currentMinigame = Minigames.LightsaberParts;
        StartCoroutine(LoadLightsaberPartsSequence());
    }

    /// <summary>
    /// Plays the voice-over, waits 6 s, then plays the full-screen movie. A new profile may skip
    /// the movie with a tap; others get hidden controls. The container and loader are created only
    /// after the movie call returns, so the 1 s loading timer starts from there.
    /// </summary>
    IEnumerator LoadLightsaberPartsSequence()
    {
        m_sourceVO.Play();
        yield return new WaitForSeconds(6.0f);

        Handheld.PlayFullScreenMovie("huyang_lightsaber_parts.mp4", Color.black, ((GameData.instance.GetPlayerProfile() == PlayerProfile.New) ? FullScreenMovieControlMode.CancelOnInput : FullScreenMovieControlMode.Hidden));
        Debug.Log("Play movie");

        GameObject l_screen = new GameObject("LightsaberParts-Container");
        UIController.Instance.ToggleLevelProgress(false);
        ThinkGearData.Instance.SetType(ThinkgearType.Attention);
        m_currentTouchHandler = l_screen.AddComponent<LightSaberPartsScreenLoader>();
		m_touchController.Add (m_currentTouchHandler);
		CallFunction (SetFlagLoadingDone, 1f);
    }

    public void LoadLightsaberAssembly()
    {
        GameData.instance.currentMinigame = Minigames.LightsaberAssembly;
        GameObject l_screen = new GameObject("LightsaberAssembly-Container");
        UIController.Instance.ToggleLevelProgress(false);
        ThinkGearData.Instance.SetType(ThinkgearType.Attention);
        m_currentTouchHandler = l_screen.AddComponent<LightSaberAssemblyScreenLoader>();
		m_touchController.Add (m_currentTouchHandler);
		CallFunction (SetFlagLoadingDone, 1f);
    }

    public void LoadDroidArmy()
    {
        GameObject l_screen = new GameObject("DroidArmy-Container");
        GameData.instance.currentMinigame = Minigames.DroidArmy;
        UIController.Instance.ToggleLevelProgress(false);
        ThinkGearData.Instance.SetType(ThinkgearType.Attention);
        m_currentTouchHandler = l_screen.AddComponent<DroidArmyScreenLoader>();
		m_touchController.Add (m_currentTouchHandler);
		CallFunction (SetFlagLoadingDone, 1f);
    }

    public void LoadDagobah()
    {
        GameObject l_screen = new GameObject("Dagobah-Container");
        GameData.instance.currentMinigame = Minigames.Dagobah;
        UIController.Instance.ToggleLevelProgress(false);
        ThinkGearData.Instance.SetType(ThinkgearType.Attention);
        m_currentTouchHandler = l_screen.AddComponent<DagobahScreenLoader>();
		m_touchController.Add (m_currentTouchHandler);
		CallFunction (SetFlagLoadingDone, 1f);
    }
    
    public void LoadVader()
    {
        GameObject l_screen = new GameObject("Vader-Container");
        GameData.instance.currentMinigame = Minigames.Vader;
        UIController.Instance.ToggleLevelProgress(false);
        ThinkGearData.Instance.SetType(ThinkgearType.Attention);
        m_currentTouchHandler = l_screen.AddComponent<VaderScreenLoader>();
		m_touchController.Add (m_currentTouchHandler);
		CallFunction (SetFlagLoadingDone, 1f);
    }

    public void LoadEmperor()
    {
        GameObject l_screen = new GameObject("Emperor-Container");
        GameData.instance.currentMinigame = Minigames.Emperor;
        UIController.Instance.ToggleLevelProgress(false);
        ThinkGearData.Instance.SetType(ThinkgearType.Attention);
        m_currentTouchHandler = l_screen.AddComponent<EmperorScreenLoader>();
		m_touchController.Add (m_currentTouchHandler);
		CallFunction (SetFlagLoadingDone, 1f);
    }

    public void LoadBB8()
    {
        GameObject l_screen = new GameObject("BB8-Container");
        GameData.instance.currentMinigame = Minigames.BB8;
        UIController.Instance.ToggleLevelProgress(false);
        ThinkGearData.Instance.SetType(ThinkgearType.Attention);
        m_currentTouchHandler = l_screen.AddComponent<BB8ScreenLoader>();
		m_touchController.Add (m_currentTouchHandler);
		CallFunction (SetFlagLoadingDone, 1f);
    }

    public void LoadKyloRen()
    {
        GameObject l_screen = new GameObject("KyloRen-Container");
        GameData.instance.currentMinigame = Minigames.KyloRen;
        UIController.Instance.ToggleLevelProgress(false);
        ThinkGearData.Instance.SetType(ThinkgearType.Attention);
        m_currentTouchHandler = l_screen.AddComponent<KyloRenScreenLoader>();
		m_touchController.Add (m_currentTouchHandler);
		CallFunction (SetFlagLoadingDone, 1f);
    }


    #endregion
}
