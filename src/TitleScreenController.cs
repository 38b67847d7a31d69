/*
 * Runs the title screen: a menu ring driven by taps and swipes, two presentation modes (a
 * horizontally mirrored holo view and a standard view) with a one-second animated switch between
 * them, the user and profile panels, credits, and a per-profile display of lightsaber parts. Start
 * picks the first menu entry from saved preferences, builds one crystal and part pool per profile,
 * records the holo-side tween values and then calls InitTitleScreen, which fades the canvases in
 * and adds touch input only when the title fade ends. The panel fades go through TweenCustom,
 * starting from the panel's current alpha, and several of them switch input flags before starting
 * or after finishing. Update polls orientation and the keyboard, LateUpdate applies deferred menu
 * label refreshes, and resuming after a long pause reloads the device check scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Touch-driven title menu: overrides TapToSelect, SwipeLeft and SwipeRight from TouchHandler, and
/// its registration with m_touchController is switched on and off as panels fade.
/// </summary>
public class TitleScreenController : TouchHandler 
{
	// -----------------------------------------------------------

	#region VARIABLES

	// ----------------

	#region Singleton

	public static TitleScreenController Instance;

	#endregion

	/// <summary>
	/// Receives this handler through AddTouchInput and drops it through RemoveTouchInput;
	/// FadeOutCanvas removes it at once, while re-adding happens in fade callbacks.
	/// </summary>
	public TouchController m_touchController;

	[SerializeField] private CanvasGroup m_noMindwaveCanvasGroup;
	[SerializeField] private CanvasGroup m_userCanvasGroup;
	/// <summary>
	/// Blocker over the user panel; it catches raycasts from the start of its fade-in until the end
	/// of its fade-out, and Update fades it by device orientation while the user panel is open.
	/// </summary>
	[SerializeField] private CanvasGroup m_usersBlockerPanel;
	/// <summary>
	/// Its interactable flag is set only at the end of FadeInPlaceOnBasePanel and cleared at the
	/// start of FadeOutPlaceOnBasePanel.
	/// </summary>
	[SerializeField] private CanvasGroup m_placeOnBasePanel;
	[SerializeField] private CanvasGroup m_titleCanvasGroup;
	[SerializeField] private CanvasGroup m_creditsCanvasGroup;
	/// <summary>
	/// The three holo progress canvases fade together; the tween is keyed on the center one and its
	/// alpha is the starting point for all three.
	/// </summary>
	[SerializeField] private CanvasGroup m_progressPanelHoloCanvasCenter;
	[SerializeField] private CanvasGroup m_progressPanelHoloCanvasLeft;
	[SerializeField] private CanvasGroup m_progressPanelHoloCanvasRight;
	[SerializeField] private CanvasGroup m_progressPanelStandardCanvas;
	[SerializeField] private CanvasGroup m_generalCanvas;
	[SerializeField] private CanvasGroup m_loadingCanvas;

	public Text m_menuLabel;
	/// <summary>
	/// Entry the menu label currently shows; taps act on it and swipes move to its m_prev or
	/// m_next.
	/// </summary>
	public MenuEntry m_currentMenu;
	/// <summary>
	/// Entry chosen in Start, either the user selection entry or the act start entry, and restored
	/// by SetHighlightToStart.
	/// </summary>
	private MenuEntry m_startMenu;

	/// <summary>
	/// Label color for a reachable entry; the disabled color is used for Locked entries, and
	/// HighlightMenuEntry can replace either for difficulty and user entries.
	/// </summary>
	[SerializeField] private Color m_enabledMenuEntryColor = new Color(0.28627452f, 0.8352941f, 0.93333334f, 1.0f);
	[SerializeField] private Color m_disabledMenuEntryColor = new Color(0.078431375f, 0.25490198f, 0.28627452f, 1.0f);

	/// <summary>
	/// Mirrors the interactable state of the user name fields set by BlockUserPanelInput; the user
	/// panel fade methods set it to true without touching the fields.
	/// </summary>
	[HideInInspector]
	public bool m_bUserPanelInputIsBlocked = true;

	/// <summary>
	/// Set by BlockProfilePanelInput; ToggleScreenView sets it at the start of a switch and clears
	/// it when the holo progress panel fade ends.
	/// </summary>
	[HideInInspector]
	public bool m_bProfilePanelInputIsBlocked = true;

	public MenuEntry m_userSelectionMenu;
	public MenuEntry m_actStartMenu;
	[SerializeField] private ToggleSelections m_bgm;
	[SerializeField] private ToggleSelections m_sfx;
	[SerializeField] private ToggleSelections m_hud;
	[SerializeField] private ToggleSelections m_currentLanguage;
	[SerializeField] private ToggleSelections m_debugUnlockAll;
	[SerializeField] private ToggleSelections m_debugUseMindwave;
	[SerializeField] private ToggleSelections m_debugShowMindwaveValues;
	[SerializeField] private ToggleSelections m_debugMindwaveDisconnectUI;
	[SerializeField] private ToggleSelections m_debugBallMove;
	[SerializeField] private ToggleSelections m_debugDifficulty;
	[SerializeField] private Text m_connectYourHeadset;
	[SerializeField] private GameObject m_generalInformation;
	[SerializeField] private GameObject m_forceTrainerIILink;
	[SerializeField] private GameObject m_tapToStart;
	[SerializeField] private CreditsController m_creditsController;
	[SerializeField] private GameObject m_btnContinueToTitleScreen;

	/// <summary>
	/// Label i, for i of 1 or more, pairs with input field i - 1 and with player profile i; label 0
	/// is not touched by this class.
	/// </summary>
	public Text[] m_userTexts;
	public InputField[] m_userTextInputFields;

	/// <summary>
	/// True while the user panel is shown; Update fades the blocker by orientation only while it is
	/// set.
	/// </summary>
	[HideInInspector]
	public bool m_bUserPanelInputIsOpen = false;

	/// <summary>
	/// Orientation seen on the previous frame, so Update reacts to a change rather than to every
	/// face-down frame.
	/// </summary>
	private bool m_bIsFacingDown = true;

	/// <summary>
	/// When true, resuming after a long pause does not reload the device check scene.
	/// </summary>
	[HideInInspector]
	public bool m_isMoviePlaying = false;

	// -----------------

	#region View Switching Related Variables

	public Transform m_swImage;
    public Text m_profileText;
	public Text[] m_trialsCompleted;
	public Text[] m_trainingRemote;
	public Text[] m_rank;
	public Text m_switchViewText;

	public Light m_menuSpotlight;

	/// <summary>
	/// Rects whose x scale ReverseUI negates on each view switch; two switches put them back.
	/// </summary>
	public RectTransform[] m_rtReverse;

	public Transform m_crystalHolderHolo;
	public Transform m_crystalHolderStandard;

	public Transform m_lightsaberHolderHolo;
	public Transform m_lightsaberHolderStandard;

	/// <summary>
	/// Holder i - 1 receives lightsaber part i from the pool, for parts 1 to 4.
	/// </summary>
	public Transform[] m_partsHolderHolo;
	public Transform[] m_partsHolderStandard;

	/// <summary>
	/// Layer numbers from LayerMask.NameToLayer, stored in LayerMask fields and assigned directly
	/// to GameObject.layer.
	/// </summary>
	private LayerMask m_crystalLayer;
	private LayerMask m_lightsaberPartsLayer;

	/// <summary>
	/// Indexed [profile][slot]: slot 0 is the crystal, slots 1 to 4 are parts, and a slot stays
	/// null when that profile's progress has not unlocked it. The holo and standard pools hold
	/// separate instances at the same indices.
	/// </summary>
	private GameObject[][] m_partsPoolHolo;
	private GameObject[][] m_partsPoolStandard;
	/// <summary>
	/// Materials of the current profile's pool slots, filled by SelectLightsaberParts and faded by
	/// the alpha setters; null where the slot is empty.
	/// </summary>
	private Material[] m_partsMaterialsHolo = new Material[5];
	private Material[] m_partsMaterialsStandard = new Material[5];

	#endregion

	// ----------------

	// Initial values on tween
	private Vector3 m_initHoloRingScale;
	/// <summary>
	/// Holo-side values recorded once by InitializeTweenPositions; ToggleScreenView tweens back to
	/// them when returning to the holo view.
	/// </summary>
	private Vector3 m_initSWImageScale;
	private Vector3 m_initSWImagePos;
	private Vector3 m_initRootCamPos;
	private Vector3 m_holoInitMenuLabelPos;
	private int m_initMenuLabelFontSize;
	private float m_initMenuSpotlightAngle;

	// Target values on tween
	private Vector3 m_targetHoloRingScale = new Vector3(0.45f, 0.45f, 0.45f);
	/// <summary>
	/// Fixed standard-view targets; ToggleScreenView forces the x sign of both scales, so only
	/// their magnitudes matter there.
	/// </summary>
	private Vector3 m_targetSWImageScale = new Vector3(2, 2, 3);
	private Vector3 m_targetSWImagePos = new Vector3(0f, 1.7f, -43.3f);
	private Vector3 m_targetRootCamPos = new Vector3(0f, -2f, -100);
	private Vector3 m_stdInitMenuLabelPos = new Vector3(0f, -75f, 0f);
	private int m_targetMenuLabelFontSize = 50;
	private float m_targetMenuSpotlightAngle = 80;

	// -----------------

	[HideInInspector]
	public bool m_bIsBusySwitching;

	/// <summary>
	/// Current presentation mode; starts as holo and is flipped at the start of ToggleScreenView,
	/// before any tween runs.
	/// </summary>
	private bool m_bViewIsHolo = true;
	/// <summary>
	/// True while the profile panel is meant to be visible; ToggleScreenView uses it to choose
	/// between cross-fading the panels into the new view and fading both out.
	/// </summary>
	private bool m_bIsViewingProfile = false;
	/// <summary>
	/// Set by UpdateMenuLabel and consumed in LateUpdate, so several requests in one frame cause
	/// one label refresh.
	/// </summary>
	private bool m_bUpdateMenuLabel = false;

	/// <summary>
	/// While false, Update polls ThinkGearData.IsConnected and re-runs InitTitleScreen on
	/// connection; Start and InitTitleScreen both set it to true.
	/// </summary>
	private bool m_bMindwaveIsConnected = false;

	/// <summary>
	/// Menu entries with m_menuIndex of 3 or more are checked against the difficulty setting, and
	/// of 6 or more against the player profile; HighlightMenuEntry has a worked case.
	/// </summary>
	private const int m_difficultyMenuIndexStart = 3;
	private const int m_userMenuIndexStart = 6;

	/// <summary>
	/// Wall-clock time of the last pause; seeded in Awake so a value exists before any pause.
	/// </summary>
	private DateTime m_timeOnAppPaused;

	#endregion

	// -----------------------------------------------------------

	#region INITIAL METHODS

	// ----------------

	private void Awake()
	{
		// Set in Awake so other objects can reach this controller through Instance from their own
		// Start.
		TitleScreenController.Instance = this;

		// Keep device awake
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		m_timeOnAppPaused = DateTime.Now;
	}

	private void Start()
	{
		// Seeds the previous-frame orientation so Update does not treat the first frame as a
		// change.
		m_bIsFacingDown = Input.deviceOrientation == DeviceOrientation.FaceDown;

		// A nonzero FROM_MAINMENU flag opens the menu on the user selection entry; the flag is
		// cleared and saved so the next load starts at the act start entry.
		if (PlayerPrefs.GetInt("FROM_MAINMENU", 0) != 0) 
		{
			Debug.Log("From main menu");
			m_currentMenu = m_userSelectionMenu;
			HighlightMenuEntry(m_currentMenu);
			PlayerPrefs.SetInt("FROM_MAINMENU", 0);
			PlayerPrefs.Save();
		}
		else 
		{
			Debug.Log("Not from main menu");
			// The act start entry becomes current without HighlightMenuEntry, so the label text
			// and color are not set here.
			m_currentMenu = m_actStartMenu;
		}

		// Remembered for SetHighlightToStart.
		m_startMenu = m_currentMenu;

		// -----------------

		m_crystalLayer = LayerMask.NameToLayer("Alternative");
		m_lightsaberPartsLayer = LayerMask.NameToLayer("Holo");

		// One inner array per profile, 0 to 4; InitializeLightsaberAndCrystal fills them and must
		// run after this allocation.
		m_partsPoolHolo = new GameObject[5][];
		m_partsPoolStandard = new GameObject[5][];
		m_lightsaberPartsLayer = LayerMask.NameToLayer("Holo");

		// Order matters: the pools are built before ToggleLightsaberHolo, ToggleLightsaberStandard
		// and InitTitleScreen read them, and the tween start values are captured before any view
		// switch.
		InitializeLightsaberAndCrystal();
		InitializeSettingsLabels ();
		InitializeTweenPositions ();
		ToggleLightsaberHolo(true);
		ToggleLightsaberStandard(true);
		HoloMirrorCombiner.instance.SelectRenderingForMinigame(Minigames.None);

		// ------------------

		InitTitleScreen ();
		// initial m_bMindwaveIsConnected set to true turn getting stuck in title screen off 
		m_bMindwaveIsConnected = true;
		// With the connection flag forced to true, m_noMindwaveCanvasGroup is hidden outright
		// rather than faded.
		m_noMindwaveCanvasGroup.gameObject.SetActive (false);

		DifficultySetting l_difficulty = GameData.instance.GetDifficultySetting ();

		// Voice lines play only when arriving from the intro. A player with progress hears a
		// returning phrase, unless on Padawan. A new player hears only the Knight or Master
		// greeting.
		if(PlayerPrefs.GetInt("FROM_INTRO") == 1)
		{
			if(GameData.instance.GetProgressForDifficulty (l_difficulty) > 0)
			{
				if(l_difficulty != DifficultySetting.Padawan)
				{
					// The coroutine plays the difficulty greeting itself before the returning
					// phrase.
					StartCoroutine(returningPhrasePlay());
				}
			}
			else
			{
				if(l_difficulty == DifficultySetting.JediKnight)
				{
					SoundManager.instance.PlayGameplayClipAtIndex(7, 0f, 1f, 1f, false, 0);
				}
				else if(l_difficulty == DifficultySetting.JediMaster)
				{
					SoundManager.instance.PlayGameplayClipAtIndex(8, 0f, 1f, 1f, false, 0);
				}
			}
		}

		// Cleared on every start, so the voice lines play only on the first arrival after the
		// intro.
		PlayerPrefs.SetInt("FROM_INTRO", 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Plays the Knight or Master greeting (clip 7 or 8), waits 3.04 seconds, then plays a
	/// returning phrase chosen from a pair per difficulty. Random.Range with int bounds excludes 2,
	/// so the base pick is 0 or 1; Knight adds 2 and Master adds 4. Example: Master with pick 1
	/// gives 5, so clip 6 plays. Any other difficulty plays no greeting and then clip 1 or 2.
	/// </summary>
	private IEnumerator returningPhrasePlay()
	{
		DifficultySetting l_difficulty = GameData.instance.GetDifficultySetting();

		int l_pick = UnityEngine.Random.Range(0, 2);

		if(l_difficulty == DifficultySetting.JediKnight)
		{
			l_pick += 2;
		}
		else if(l_difficulty == DifficultySetting.JediMaster)
		{
			l_pick += 4;
		}

		if(l_difficulty == DifficultySetting.JediKnight)
		{
			SoundManager.instance.PlayGameplayClipAtIndex(7, 0f, 1f, 1f, false, 0);
		}
		else if(l_difficulty == DifficultySetting.JediMaster)
		{
			SoundManager.instance.PlayGameplayClipAtIndex(8, 0f, 1f, 1f, false, 0);
		}

		yield return new WaitForSeconds(3.04f);

		SoundManager.instance.PlayGameplayClipAtIndex(1 + l_pick, 0f, 1f, 1f, false, 0);
		yield return null;
	}

	#endregion

	// -----------------------------------------------------------

	#region OPERATIONAL METHODS

	// ----------------

	public void InitTitleScreen()
	{
		// Important to set this to true because in First_Intro the 
		// constant is set to true / false depending on mindwave 
		// connection for other minigames
		Constants.HAS_MINDWAVE = true;
		
		// Also set the local bool so scene have wave function 
		// waiting on connection regardless of stationary or wireless 
		m_bMindwaveIsConnected = true;
		
		// -----------------
		
		m_noMindwaveCanvasGroup.interactable = false;
		m_noMindwaveCanvasGroup.blocksRaycasts = false;
		
		// Caches the current profile's part materials so the lightsaber fades act on that
		// profile's objects.
		SelectLightsaberParts();

		HoloRingAnimator.Instance.gameObject.SetActive (true);
		
		// The user name fields stay non-interactive until BlockUserPanelInput(false) is called.
		BlockUserPanelInput(true);
		FadeInGeneralCanvas(3.0f);
		
		// This handler is added to the touch controller only when the three-second title fade
		// completes.
		FadeInCanvas(3.0f, delegate
		             {
			Instance.AddTouchInput();
		});
		
		SoundManager.instance.PlayGameplayClipAtIndex(0, 1f, 1f, 0.25f, true, -1);
	}

    	/// <summary>
    	/// Captures the holo-side values ToggleScreenView returns to, so it has to run while the
    	/// scene is still in the holo view, before the first switch. The root camera position is
    	/// read in world space here.
    	/// </summary>
    	private void InitializeTweenPositions()
	{
		m_initRootCamPos = CamerasController.Instance.GetRootCameraTransform().position;

		m_initHoloRingScale = HoloRingAnimator.Instance.transform.localScale;

		m_initSWImagePos = m_swImage.localPosition;
		m_initSWImageScale = m_swImage.localScale;

		m_holoInitMenuLabelPos = m_menuLabel.rectTransform.localPosition;

		m_initMenuLabelFontSize = m_menuLabel.fontSize;

		m_initMenuSpotlightAngle = m_menuSpotlight.spotAngle;
	}

	/// <summary>
	/// Switches between the holo and standard views in three steps: relabel and mirror the UI,
	/// start a one-second eased tween of ring, camera, image, label and spotlight, then fade the
	/// progress panel and lightsaber across. Calls made while a switch is running return at once.
	/// </summary>
	public void ToggleScreenView()
	{
		if(m_bIsBusySwitching)
		{
			return;
		}

		// Profile input stays blocked until the holo progress panel fade finishes.
		BlockProfilePanelInput(true);

		m_bViewIsHolo = !m_bViewIsHolo;

		m_bIsBusySwitching = true;

		// Step 1
		{
			// The button names the mode it would switch to next: after switching to holo it shows
			// the standard label.
			m_switchViewText.text = TextLocalization.Get(m_bViewIsHolo ? "MENUMODE_STANDARD" : "MENUMODE_HOLO");
			ReverseUI ();
		}

		// Step 2
		{
            		Transform l_tHoloRing = HoloRingAnimator.Instance.transform;
			Transform l_tRootCam = CamerasController.Instance.GetRootCameraTransform();
			RectTransform l_rtLabel = m_menuLabel.rectTransform;

			// Each tween starts from the current value rather than the recorded one, so a switch
			// animates from wherever the scene is now.
			Vector3 l_initHoloRingScale = l_tHoloRing.localScale;
			Vector3 l_targetHoloRingScale = m_bViewIsHolo ? m_initHoloRingScale : m_targetHoloRingScale;

			Vector3 l_initRootCamPos = l_tRootCam.localPosition;
			Vector3 l_targetRootCamPos = m_bViewIsHolo ? m_initRootCamPos : m_targetRootCamPos;

			Vector3 l_initSWImageScale = m_swImage.localScale;
			Vector3 l_targetSWImageScale = m_bViewIsHolo ? m_initSWImageScale : m_targetSWImageScale;

			Vector3 l_initSWImagePos = m_swImage.localPosition;
			Vector3 l_targetSWImagePos = m_bViewIsHolo ? m_initSWImagePos : m_targetSWImagePos;

			Vector3 l_initMenuLabelPos = l_rtLabel.localPosition;
			Vector3 l_targetMenuLabelPos = m_bViewIsHolo ? m_holoInitMenuLabelPos : m_stdInitMenuLabelPos;

			int l_initMenuFontSize = m_menuLabel.fontSize;
			int l_targetMenuFontSize = m_bViewIsHolo ? m_initMenuLabelFontSize : m_targetMenuLabelFontSize;

			float l_initMenuSpotlightAngle = m_menuSpotlight.spotAngle;
			float l_targetMenuSpotlightAngle = m_bViewIsHolo ? m_initMenuSpotlightAngle : m_targetMenuSpotlightAngle;

			Action l_callback = null;

			// Going to standard, the camera components swap at once; going to holo, they swap in
			// the completion callback, so the holo renderer takes over only after the tween ends.
			if (!m_bViewIsHolo)
			{
				HoloMirrorCombiner.instance.enabled = false;
				StandardCameraView.Instance.enabled = true;
				// Standard forces a positive x scale on ring and image and holo forces a negative
				// one, so holo is mirrored whatever sign was recorded. Example: a recorded ring
				// scale of (-1, 1, 1) tweens to (0.45, 0.45, 0.45) in standard and back to (-1, 1,
				// 1) in holo.
				l_initHoloRingScale.x = Mathf.Abs(l_initHoloRingScale.x);
				l_targetHoloRingScale.x = Mathf.Abs(l_targetHoloRingScale.x);
				l_initSWImageScale.x = Mathf.Abs(l_initSWImageScale.x);
				l_targetSWImageScale.x = Mathf.Abs(l_targetSWImageScale.x);
			}
			else // tween to Holo View
			{
				l_callback = delegate
				{
					HoloMirrorCombiner.instance.enabled = true;
					StandardCameraView.Instance.enabled = false;
				};

				l_initHoloRingScale.x = -Mathf.Abs(l_initHoloRingScale.x);
				l_targetHoloRingScale.x = -Mathf.Abs(l_targetHoloRingScale.x);
				l_initSWImageScale.x = -Mathf.Abs(l_initSWImageScale.x);
				l_targetSWImageScale.x = -Mathf.Abs(l_targetSWImageScale.x);
			}


			// Runs from 0 to 1 over one second, so p_percent is the eased fraction used to lerp
			// each value; the font size is truncated to an int at each step.
			TweenCustom.Add(gameObject, 0.0f, 1.0f, 1.0f, 
				delegate(float p_percent)
				{
					l_tHoloRing.localScale = Vector3.Lerp(l_initHoloRingScale, l_targetHoloRingScale, p_percent);
					l_tRootCam.position = Vector3.Lerp(l_initRootCamPos, l_targetRootCamPos, p_percent);
					m_swImage.localPosition = Vector3.Lerp(l_initSWImagePos, l_targetSWImagePos, p_percent);
					m_swImage.localScale = Vector3.Lerp(l_initSWImageScale, l_targetSWImageScale, p_percent);
					l_rtLabel.localPosition = Vector3.Lerp(l_initMenuLabelPos, l_targetMenuLabelPos, p_percent);
					m_menuLabel.fontSize = (int)Mathf.Lerp(l_initMenuFontSize, l_targetMenuFontSize, p_percent);
					m_menuSpotlight.spotAngle = Mathf.Lerp(l_initMenuSpotlightAngle, l_targetMenuSpotlightAngle, p_percent);
				}, 
				GGEaseFunctions.CircularEaseInOut, 
				delegate 
				{ 
					// Clearing the flag lets taps, swipes and view switches through again once the
					// tween ends.
					m_bIsBusySwitching = false; 

					if (l_callback != null)
					{
						l_callback();
					}
				});

		}

		// Step 3
		{
			// The flag was set above, so this is false only if the tween's completion has already
			// run by this point.
			if(m_bIsBusySwitching)
			{
				// With the profile showing, the panels and lightsaber copies cross-fade into the
				// new view.
				if(m_bIsViewingProfile)
				{
					if(m_bViewIsHolo)
					{
						FadeInProgressPanelHolo(1.0f, delegate(){ BlockProfilePanelInput(false); });
						FadeInLightsaberAndCrystalHolo(1.0f);
						FadeOutProgressPanelStandard(1.0f);
						FadeOutLightsaberAndCrystalStandard(1.0f);
					}
					else
					{
						FadeOutProgressPanelHolo(1.0f, delegate(){ BlockProfilePanelInput(false); });
						FadeOutLightsaberAndCrystalHolo(1.0f);
						FadeInProgressPanelStandard(1.0f);
						FadeInLightsaberAndCrystalStandard(1.0f);

						m_bIsViewingProfile = true;
					}
				}
				else
				{
					// No profile showing: both panel copies fade out, and touch input is added
					// again when the standard panel fade ends.
					FadeOutProgressPanelHolo(1, delegate { BlockProfilePanelInput(false); });
					FadeOutLightsaberAndCrystalHolo(1);

					FadeOutProgressPanelStandard(1, delegate { AddTouchInput(); });
					FadeOutLightsaberAndCrystalStandard(1);
				}
			}
			else
			{
				if (m_bViewIsHolo)
				{
					FadeInProgressPanelHolo(1, delegate { BlockProfilePanelInput(false); });
					FadeInLightsaberAndCrystalHolo(1);
					FadeOutProgressPanelStandard(1);
					FadeOutLightsaberAndCrystalStandard(1);
				}
				else
				{
					FadeOutProgressPanelHolo(1, delegate { BlockProfilePanelInput(false); });
					FadeOutLightsaberAndCrystalHolo(1);
					FadeInProgressPanelStandard(1);
					FadeInLightsaberAndCrystalStandard(1);
				}
			}

			// The logo floats only in the holo view.
			LogoAnimator.instance.isFloating = m_bViewIsHolo;
		}
	}

	/// <summary>
	/// Shows or hides each filled slot of the current profile in the holo pool.
	/// </summary>
	public void ToggleLightsaberHolo(bool p_bIsActive)
	{
		int l_currentProfile = GameData.instance.GetPlayerProfile();

		for (int i = 0; i < 5; i++) 
		{
			if(m_partsPoolHolo[l_currentProfile][i] != null)
			{
				m_partsPoolHolo[l_currentProfile][i].SetActive(p_bIsActive);
			}
		}	
	}

	public void ToggleLightsaberStandard(bool p_bIsActive)
	{
		int l_currentProfile = GameData.instance.GetPlayerProfile();
		
		for (int i = 0; i < 5; i++) 
		{
			// The null check reads the holo pool; InitializeLightsaberAndCrystal fills both pools
			// at the same indices, so it agrees with the standard slot.
			if(m_partsPoolHolo[l_currentProfile][i] != null)
			{
				m_partsPoolStandard[l_currentProfile][i].SetActive(p_bIsActive);
			}
		}
	}

	private void ReverseUI()
	{
		for(int i = 0; i < m_rtReverse.Length; i++)
		{
			Vector3 l_vScale = m_rtReverse[i].localScale;
			l_vScale.x = -l_vScale.x;
			m_rtReverse[i].localScale = l_vScale;
		}
	}

	/// <summary>
	/// Refreshes the user panel from saved names: a profile with an empty name shows a cleared
	/// input field, a named one shows a label with the name. Profiles are rearranged first so the
	/// loop reads them in their new order.
	/// </summary>
	private void InitializeUserLabels()
	{
		GameData.instance.RearrangeProfiles();

		for(int i = 0; i < m_userTexts.Length; i++)
		{
			if(i > 0)
			{
				InputField l_inputField = m_userTextInputFields[i - 1];
				Text l_label = m_userTexts[i];
				
				if(GameData.instance.GetPlayerName(i) == string.Empty)
				{
					l_inputField.gameObject.SetActive(true);
					l_inputField.text = string.Empty;
					l_label.gameObject.SetActive(false);
				}
				else
				{
					l_inputField.gameObject.SetActive(false);
					l_label.gameObject.SetActive(true);
					l_label.text = GameData.instance.GetPlayerName(i);
				}
			}
		}
	}

	//Called by input field
	public bool SwitchUser(int p_index)
	{
		// Input field p_index belongs to label p_index + 1 and profile p_index + 1; for example,
		// field 2 sets profile 3.
		InputField l_currentInputField = m_userTextInputFields[p_index];
		Text l_currentLabel = m_userTexts[p_index + 1];

		string l_name = l_currentInputField.text;
		bool l_result = false;

		// Only spaces are trimmed, so a name of nothing but spaces is rejected, the field cleared
		// and false returned; other whitespace counts as a name.
		if(l_name == string.Empty || l_name.Trim(' ') == string.Empty)
		{
			l_currentInputField.text = string.Empty;
			l_result = false;
		}
		else
		{
			l_currentLabel.gameObject.SetActive(true);
			l_currentInputField.gameObject.SetActive(false);

			l_currentLabel.text = l_name;

			// SetPlayerName takes no index, so the profile is selected first.
			GameData.instance.SetPlayerProfile(p_index + 1);
			GameData.instance.SetPlayerName(l_name);

			l_result = true;
		}

		return l_result;
	}

	/// <summary>
	/// Maps each boolean setting to toggle index 0 for true and 1 for false; difficulty and
	/// language use their enum values as the index.
	/// </summary>
	private void InitializeSettingsLabels()
	{
		SettingsData l_settings = GameData.GetSettings();

		m_bgm.SetIndex (l_settings.bgm ? 0 : 1);
		m_sfx.SetIndex (l_settings.sfx ? 0 : 1);
		m_hud.SetIndex (l_settings.hud ? 0 : 1);
		m_debugUnlockAll.SetIndex (l_settings.debug_unlockAll ? 0 : 1);
		m_debugUseMindwave.SetIndex (l_settings.debug_useMindWave ? 0 : 1);
		m_debugShowMindwaveValues.SetIndex(l_settings.debug_showMinWavevalues ? 0 : 1);
		m_debugMindwaveDisconnectUI.SetIndex (l_settings.debug_mindwaveDisconnectUI ? 0 : 1);
		m_debugBallMove.SetIndex (l_settings.debug_ballGravityMove ? 0 : 1);
		m_debugDifficulty.SetIndex ((int)GameData.instance.GetDifficultySetting ());
		m_currentLanguage.SetIndex((int)l_settings.current_language);
	}

    	/// <summary>
    	/// Builds the profile panel texts from GameData: total wins, ball score and rank label,
    	/// each written to every copy of its text across the views.
    	/// </summary>
    	private void SetProfileTexts()
	{
		int l_trial = 0;
        
		for(int i = 1; i < (int)Minigames.LENGTH; i++) // minigame 0 is not registered in win count nor minigame list
		{
			l_trial += GameData.instance.GetWinCount(i);
		}

		string l_sFormat = TextLocalization.Get("PROFILE_USER") + " : " + GameData.instance.GetPlayerName();
		m_profileText.text = l_sFormat;

		l_sFormat = TextLocalization.Get("PROFILE_TRIALS") + " : " + l_trial.ToString();
		for(int i = 0; i < m_trialsCompleted.Length; i++)
		{
			m_trialsCompleted[i].text = l_sFormat;
		}

		l_sFormat = TextLocalization.Get("PROFILE_REMOTE") + " : " + GameData.instance.GetBallScore().ToString();
		for(int i = 0; i < m_trainingRemote.Length; i++)
		{
			m_trainingRemote[i].text = l_sFormat;
		}

		// The current progress enum value indexes RANK_LABELS directly, so the array needs an
		// entry for each progress value.
		l_sFormat = TextLocalization.Get("PROFILE_RANK") + " : " + GameData.RANK_LABELS[(int)GameData.instance.GetCurrentProgress()];
		for(int i = 0; i < m_rank.Length; i++)
		{
			m_rank[i].text = l_sFormat;
		}
	}

    	/// <summary>
    	/// Either waits for a connection or, once connected, spins the ring by touch movement,
    	/// toggles the view on the Q key and tracks device orientation.
    	/// </summary>
    	private void Update()
	{
		//check mindwave connection
		if (!m_bMindwaveIsConnected)
		{
			// On connection the title screen is initialized again and m_noMindwaveCanvasGroup
			// faded out.
			if(ThinkGearData.IsConnected)
			{
				InitTitleScreen();
				FadeOutNoMindwaveUI(1);
			}
		}
		else
		{
			HoloRingAnimator.RotateRingOne(touchMove, 1);

			if(Input.GetKeyDown(KeyCode.Q))
			{
				ToggleScreenView();
			}

			bool l_bNowIsFacingDown = Input.deviceOrientation == DeviceOrientation.FaceDown;

			// Orientation changes matter only while the user panel is open: turning face down
			// fades the blocker in, turning away fades it out.
			if(m_bUserPanelInputIsOpen)
			{
				if((m_bIsFacingDown && Input.deviceOrientation != DeviceOrientation.FaceDown) ||
				   (!m_bIsFacingDown && Input.deviceOrientation == DeviceOrientation.FaceDown))
				{
					if(l_bNowIsFacingDown)
					{
						FadeInUsersBlockerPanel(0.5f);
					}
					else
					{
						FadeOutUsersBlockerPanel(0.5f);
					}
				}
			}
			

			// Updated every frame, even with the panel closed, so opening the panel while already
			// face down does not fire a fade.
			m_bIsFacingDown = l_bNowIsFacingDown;
		}
	}

	/// <summary>
	/// Applies a refresh requested by UpdateMenuLabel after the frame's Update calls, so the label
	/// shows the entry's state at the end of the frame.
	/// </summary>
	private void LateUpdate()
	{
		if(m_bUpdateMenuLabel)
		{
			m_menuLabel.text = m_currentMenu.GetLabel();
			m_bUpdateMenuLabel = false;
		}
	}

	/// <summary>
	/// Records when the app is paused; on resume, more than 10 seconds away with no movie playing
	/// reloads DeviceCheckScreen. Example: 12 seconds away reloads, 8 seconds away keeps the scene.
	/// </summary>
	private void OnApplicationPause(bool p_state)
	{
		if(p_state == true) // application paused
		{
			m_timeOnAppPaused = DateTime.Now;
		}
		else
		{
			TimeSpan l_elapsedTimeOnPause = DateTime.Now - m_timeOnAppPaused;
			
			if(l_elapsedTimeOnPause.TotalSeconds > 10 && m_isMoviePlaying == false)
			{
                        	m_loadingCanvas.alpha = 1.0f;
				// Restores normal time before loading, as Time.timeScale is not reset by a scene
				// load.
				Time.timeScale = 1.0f;
				Application.LoadLevel("DeviceCheckScreen");
			}
		}
	}

	//This method is called once on initialize.
	public void InitializeLightsaberAndCrystal()
	{
		// The current profile is saved because the loop switches GameData to each profile in turn
		// to read its progress; it is restored after the loop.
		int l_currentProfile = GameData.instance.GetPlayerProfile();
		
		Shader l_partShader = Shader.Find("Particles/Additive");

		for(int j = 0; j <= 4; j++) // For each profiles
		{
			m_partsPoolHolo[j] = new GameObject[5];
			m_partsPoolStandard[j] = new GameObject[5];

			GameData.instance.SetPlayerProfile(j);

			// The crystal goes in slot 0 from Awakened progress onward, one copy per view; its
			// material gets the Particles/Additive shader with tint alpha 0, so it starts
			// invisible.
			if(GameData.instance.GetCurrentProgress() >= DifficultyProgress.Awakened)
			{
				m_partsPoolHolo[j][0] = 
					GameObject.Instantiate(GameData.instance.m_crystalPrefabs[GameData.instance.GetLightsaberCrystal()]);
				m_partsPoolHolo[j][0].transform.parent = m_crystalHolderHolo;
				m_partsPoolHolo[j][0].transform.localPosition = Vector3.zero;
				m_partsPoolHolo[j][0].transform.rotation = Quaternion.identity;
				m_partsPoolHolo[j][0].transform.localScale = Vector3.one;
				m_partsPoolHolo[j][0].layer = m_crystalLayer;

				m_partsPoolStandard[j][0] = 
					GameObject.Instantiate(GameData.instance.m_crystalPrefabs[GameData.instance.GetLightsaberCrystal()]);
				m_partsPoolStandard[j][0].transform.parent = m_crystalHolderStandard;
				m_partsPoolStandard[j][0].transform.localPosition = Vector3.zero;
				m_partsPoolStandard[j][0].transform.rotation = Quaternion.identity;
				m_partsPoolStandard[j][0].transform.localScale = Vector3.one;
				m_partsPoolStandard[j][0].layer = m_crystalLayer;

				// Renderer.material returns a per-renderer instance, so tinting one copy leaves
				// the prefab and the other copy unchanged.
				Material l_crystalMaterialHolo = m_partsPoolHolo[j][0].GetComponentInChildren<Renderer>().material;
				l_crystalMaterialHolo.shader = l_partShader;
				l_crystalMaterialHolo.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f,0));

				Material l_crystalMaterialStandard = m_partsPoolStandard[j][0].GetComponentInChildren<Renderer>().material;
				l_crystalMaterialStandard.shader = l_partShader;
				l_crystalMaterialStandard.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0));
			}

			// Parts 1 to 4 appear from FinalSwingUnlocked onward; GetLightsaberParts gives the
			// prefab index for each part in order.
			if(GameData.instance.GetCurrentProgress() >= DifficultyProgress.FinalSwingUnlocked)
			{
				int[] l_lightsaberParts = GameData.instance.GetLightsaberParts();

				m_partsPoolHolo[j][1] = 
					GameObject.Instantiate(GameData.instance.m_part1Prefabs[l_lightsaberParts[0]]);
				m_partsPoolHolo[j][2] = 
					GameObject.Instantiate(GameData.instance.m_part2Prefabs[l_lightsaberParts[1]]);
				m_partsPoolHolo[j][3] = 
					GameObject.Instantiate(GameData.instance.m_part3Prefabs[l_lightsaberParts[2]]);
				m_partsPoolHolo[j][4] = 
					GameObject.Instantiate(GameData.instance.m_part4Prefabs[l_lightsaberParts[3]]);

				m_partsPoolStandard[j][1] = 
					GameObject.Instantiate(GameData.instance.m_part1Prefabs[l_lightsaberParts[0]]);
				m_partsPoolStandard[j][2] = 
					GameObject.Instantiate(GameData.instance.m_part2Prefabs[l_lightsaberParts[1]]);
				m_partsPoolStandard[j][3] = 
					GameObject.Instantiate(GameData.instance.m_part3Prefabs[l_lightsaberParts[2]]);
				m_partsPoolStandard[j][4] = 
					GameObject.Instantiate(GameData.instance.m_part4Prefabs[l_lightsaberParts[3]]);

				for (int i = 1; i < 5; i++) 
				{
					m_partsPoolHolo[j][i].transform.parent = m_partsHolderHolo[i-1];
					m_partsPoolHolo[j][i].transform.localPosition = Vector3.zero;
					m_partsPoolHolo[j][i].transform.rotation = Quaternion.identity;
					m_partsPoolHolo[j][i].transform.localScale = Vector3.one;

					// Iterating a Transform visits only its direct children, so deeper descendants
					// keep their layer.
					foreach(Transform t in m_partsPoolHolo[j][i].transform)
					{
						t.gameObject.layer = m_lightsaberPartsLayer;
					}

					m_partsPoolStandard[j][i].transform.parent = m_partsHolderStandard[i-1];
					m_partsPoolStandard[j][i].transform.localPosition = Vector3.zero;
					m_partsPoolStandard[j][i].transform.rotation = Quaternion.identity;
					m_partsPoolStandard[j][i].transform.localScale = Vector3.one;

					foreach(Transform t in m_partsPoolStandard[j][i].transform)
					{
						t.gameObject.layer = m_lightsaberPartsLayer;
					}

					// Only the first child renderer found gets alpha 0.
					Material l_partMaterial = m_partsPoolHolo[j][i].GetComponentInChildren<Renderer>().material;
					Color color = l_partMaterial.color;
					color.a = 0;
					l_partMaterial.color = color;

					l_partMaterial = m_partsPoolStandard[j][i].GetComponentInChildren<Renderer>().material;
					color = l_partMaterial.color;
					color.a = 0;
					l_partMaterial.color = color;
				}
			}
		}

		// Restored before SelectLightsaberParts, which reads GameData's current profile.
		GameData.instance.SetPlayerProfile(l_currentProfile);

		SelectLightsaberParts();

		// Every instance starts hidden; Start then shows the current profile's set.
		for(int j = 0; j <= 4; j++) // For each profiles
		{
			for (int i = 0; i < 5; i++) 
			{
				if(m_partsPoolHolo[j][i] != null)
				{
					m_partsPoolHolo[j][i].SetActive(false);
				}

				if(m_partsPoolStandard[j][i] != null)
				{
					m_partsPoolStandard[j][i].SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Sets one alpha on each filled slot of the current profile's holo materials: the crystal
	/// through _TintColor with gray fixed at 0.5, the parts through their main color. Called on
	/// each step of the holo fade tweens.
	/// </summary>
	public void SetLightsaberHoloAlpha(float p_alpha)
	{
		for(int i = 0; i < 5; i++)
		{
			if(m_partsMaterialsHolo[i] != null)
			{
				if(i == 0) //crystal
				{
					m_partsMaterialsHolo[i].SetColor("_TintColor", 
						                          new Color(0.5f, 0.5f, 0.5f, p_alpha));
				}
				else
				{
					Color color = m_partsMaterialsHolo[i].color;
					color.a = p_alpha;
					m_partsMaterialsHolo[i].color = color;
				}
			}
		}
	}

	/// <summary>
	/// Same as SetLightsaberHoloAlpha, for the standard copies.
	/// </summary>
	public void SetLightsaberStandardAlpha(float p_alpha)
	{
		for(int i = 0; i < 5; i++)
		{
			if(m_partsMaterialsStandard[i] != null)
			{
				if(i == 0) //crystal
				{
					m_partsMaterialsStandard[i].SetColor("_TintColor", 
						                          new Color(0.5f, 0.5f, 0.5f, p_alpha));
				}
				else
				{
					Color color = m_partsMaterialsStandard[i].color;
					color.a = p_alpha;
					m_partsMaterialsStandard[i].color = color;
				}
			}
		}
	}

	/// <summary>
	/// Points the material caches at the current profile's pool and clears slots it has not
	/// unlocked; it needs to run after a profile change so the alpha setters reach the right
	/// objects.
	/// </summary>
	public void SelectLightsaberParts()
	{
		int l_currentProfile = GameData.instance.GetPlayerProfile();
		
		for(int i = 0; i < 5; i++)
		{
			if(m_partsPoolHolo[l_currentProfile][i] != null)
			{
				m_partsMaterialsHolo[i] = m_partsPoolHolo[l_currentProfile][i].GetComponentInChildren<Renderer>().material;

				// The holo slot's presence decides both caches, since the pools are filled in
				// pairs.
				m_partsMaterialsStandard[i] = m_partsPoolStandard[l_currentProfile][i].GetComponentInChildren<Renderer>().material;
				
			}
			else
			{
				m_partsMaterialsHolo[i] = null;
				m_partsMaterialsStandard[i] = null;
			}
		}
	}

	public void UpdateMenuLabel()
	{
		// Defers the refresh to LateUpdate.
		m_bUpdateMenuLabel = true;
	}

	public void AddTouchInput()
	{
		m_touchController.Add(this);
	}

	public void RemoveTouchInput()
	{
		m_touchController.Remove(this);
	}

	/// <summary>
	/// Expects at least four user input fields; all four get the opposite of the blocked flag.
	/// </summary>
	public void BlockUserPanelInput(bool p_bIsBlocked)
	{
		m_bUserPanelInputIsBlocked = p_bIsBlocked;

		for(int i = 0; i < 4; i++)
		{
			m_userTextInputFields[i].interactable = !p_bIsBlocked;
		}
	}

	public void BlockProfilePanelInput(bool p_bIsBlocked)
	{
		// Only records the flag; no panel state changes here.
		m_bProfilePanelInputIsBlocked = p_bIsBlocked;
	}

	// called by Punch_Bag_First_Tutorial after finishing its tutorial.
	public void SetHighlightToStart()
	{
		HighlightMenuEntry(m_startMenu);
	}

	public void ToggleCreditsController(bool p_bIsActive)
	{
		m_creditsController.enabled = p_bIsActive;
	}

	public void RollCredits()
	{
		// The controller is enabled before being asked to roll.
		m_creditsController.enabled = true;
		m_creditsController.RollCredits();
	}

	#endregion

	// -----------------------------------------------------------

	#region FADE METHODS

	public void FadeOutNoMindwaveUI(float p_duration, Action p_callBack = null)
	{
		// The tween runs from the current alpha to 0 and its value is written straight to alpha,
		// so a fade cut short earlier continues from where it stopped.
		TweenCustom.Add(m_noMindwaveCanvasGroup.gameObject, m_noMindwaveCanvasGroup.alpha, 0, p_duration, 
		delegate(float p_percent)
		{
			m_noMindwaveCanvasGroup.alpha = p_percent;
		},GGEaseFunctions.CircularEaseInOut, p_callBack);
	}

	public void FadeInProgressPanel(float p_duration, Action p_callBack = null)
	{
		// Marks the profile as viewed and refreshes its texts before fading in the panel for the
		// current view.
		m_bIsViewingProfile  = true;

        	SetProfileTexts();
		if(m_bViewIsHolo)
		{
			FadeInProgressPanelHolo(p_duration, p_callBack);
		}
		else
		{
			FadeInProgressPanelStandard(p_duration, p_callBack);
		}
	}

	public void FadeOutProgressPanel(float p_duration, Action p_callBack = null)
	{
		// Clearing the flag makes a later view switch fade both panels out instead of
		// cross-fading.
		m_bIsViewingProfile  = false;

		if(m_bViewIsHolo)
		{
			FadeOutProgressPanelHolo(p_duration, p_callBack);
		}
		else
		{
			FadeOutProgressPanelStandard(p_duration, p_callBack);
		}
	}

	private void FadeInProgressPanelHolo(float p_duration, Action p_callBack = null)
	{
		// One tween on the center canvas drives all three holo canvases, starting from the
		// center's alpha.
		TweenCustom.Add(m_progressPanelHoloCanvasCenter.gameObject, m_progressPanelHoloCanvasCenter.alpha, 1, p_duration, 
		delegate(float p_percent)
		{
			m_progressPanelHoloCanvasCenter.alpha = p_percent;
			m_progressPanelHoloCanvasLeft.alpha = p_percent;
			m_progressPanelHoloCanvasRight.alpha = p_percent;
		}, p_callBack);
	}

	private void FadeOutProgressPanelHolo(float p_duration, Action p_callBack = null)
	{
		TweenCustom.Add(m_progressPanelHoloCanvasCenter.gameObject, m_progressPanelHoloCanvasCenter.alpha, 0, p_duration, 
		delegate(float p_percent)
		{
			m_progressPanelHoloCanvasCenter.alpha = p_percent;
			m_progressPanelHoloCanvasLeft.alpha = p_percent;
			m_progressPanelHoloCanvasRight.alpha = p_percent;
		}, p_callBack);
	}

	private void FadeInProgressPanelStandard(float p_duration, Action p_callBack = null)
	{
		TweenCustom.Add(m_progressPanelStandardCanvas.gameObject, m_progressPanelStandardCanvas.alpha, 1, p_duration, 
		delegate(float p_percent)
		{
			m_progressPanelStandardCanvas.alpha = p_percent;
		}, p_callBack);
	}

	private void FadeOutProgressPanelStandard(float p_duration, Action p_callBack = null)
	{
		TweenCustom.Add(m_progressPanelStandardCanvas.gameObject, m_progressPanelStandardCanvas.alpha, 0, p_duration, 
		delegate(float p_percent)
		{
			m_progressPanelStandardCanvas.alpha = p_percent;
		}, p_callBack);
	}

	public void FadeInForProgressView(float p_duration, Action p_callBack = null)
	{
		// Brings the ring, logo and menu label back after the progress view; the label fades
		// through the alpha of its text color.
		HoloRingAnimator.Instance.FadeIn(false);
		LogoAnimator.instance.Fade(true, p_duration);
		TweenCustom.Add(m_menuLabel.gameObject, m_menuLabel.color.a, 1, p_duration, 
		                delegate(float p_percent)
		                {
			Color l_color = m_menuLabel.color;
			l_color.a = p_percent;
			m_menuLabel.color = l_color;
		}, p_callBack);
	}

	public void FadeOutForProgressView(float p_duration, Action p_callBack = null)
	{
		// The ring fade-out always takes one second, whatever p_duration is.
		HoloRingAnimator.Instance.FadeOut(1f);
		LogoAnimator.instance.Fade(false, p_duration);
		TweenCustom.Add(m_menuLabel.gameObject, m_menuLabel.color.a, 0, p_duration, 
		                delegate(float p_percent)
		                {
			Color l_color = m_menuLabel.color;
			l_color.a = p_percent;
			m_menuLabel.color = l_color;
		}, p_callBack);
	}

	public void FadeInCanvas(float p_duration, Action p_callBack = null)
	{
		HoloRingAnimator.Instance.FadeIn(true);
		LogoAnimator.instance.Fade(true, p_duration);
		TweenCustom.Add(m_titleCanvasGroup.gameObject, m_titleCanvasGroup.alpha, 1, p_duration, 
		delegate(float p_percent)
		{
			m_titleCanvasGroup.alpha = p_percent;
		}, p_callBack);
	}

	public void FadeOutCanvas(float p_duration, Action p_callBack = null)
	{
		LogoAnimator.instance.Fade(false, p_duration);
		// Touch input is dropped at the start of the fade; FadeInCanvas does not add it back, so a
		// caller supplies that in its callback, as InitTitleScreen does.
		RemoveTouchInput();
		TweenCustom.Add(m_titleCanvasGroup.gameObject, m_titleCanvasGroup.alpha, 0, p_duration, 
		delegate(float p_percent)
		{
			m_titleCanvasGroup.alpha = p_percent;
		}, p_callBack);
	}

	public void FadeInGeneralCanvas(float p_duration, Action p_callBack = null)
	{
        	TweenCustom.Add(m_generalCanvas.gameObject, m_generalCanvas.alpha, 1, p_duration, 
		delegate(float p_percent)
		{
			m_generalCanvas.alpha = p_percent;
		}, p_callBack);
	}

	public void FadeOutGeneralCanvas(float p_duration, Action p_callBack = null)
	{
        	TweenCustom.Add(m_generalCanvas.gameObject, m_generalCanvas.alpha, 0, p_duration, 
		delegate(float p_percent)
		{
			m_generalCanvas.alpha = p_percent;
		}, p_callBack);
	}

	public void FadeInUsersBlockerPanel(float p_duration, Action p_callBack = null)
	{
		// Raycasts are blocked from the start of the fade-in and released only when the fade-out
		// ends, after the caller's callback.
		m_usersBlockerPanel.blocksRaycasts = true;
		TweenCustom.Add(m_usersBlockerPanel.gameObject, m_usersBlockerPanel.alpha, 1, p_duration,
		delegate(float p_percent)
		{
			m_usersBlockerPanel.alpha = p_percent;
		}, p_callBack);
	}

	public void FadeOutUsersBlockerPanel(float p_duration, Action p_callBack = null)
	{
		TweenCustom.Add(m_usersBlockerPanel.gameObject, m_usersBlockerPanel.alpha, 0, p_duration, 
		delegate(float p_percent)
		{
			m_usersBlockerPanel.alpha = p_percent;
		}, delegate
		{
			if (p_callBack != null)
			{
				p_callBack();
			}
			m_usersBlockerPanel.blocksRaycasts = false;
		});
	}


    	public void FadeInPlaceOnBasePanel(float p_duration, Action p_callBack = null)
	{
		// Raycasts block at once, but the panel becomes interactable only when the fade-in
		// completes, after the caller's callback.
		m_placeOnBasePanel.blocksRaycasts = true;
		TweenCustom.Add(m_placeOnBasePanel.gameObject, m_placeOnBasePanel.alpha, 1, p_duration,
		delegate(float p_percent)
		{
			m_placeOnBasePanel.alpha = p_percent;
		}, delegate
		{
			if (p_callBack != null)
			{
				p_callBack();
			}
			m_placeOnBasePanel.interactable = true;
		});
	}

    	public void FadeOutPlaceOnBasePanel(float p_duration, Action p_callBack = null)
	{
		// Interaction stops at once, while raycasts stay blocked until the fade-out ends.
		m_placeOnBasePanel.interactable = false;
		TweenCustom.Add(m_placeOnBasePanel.gameObject, m_placeOnBasePanel.alpha, 0, p_duration, 
		delegate(float p_percent)
		{
			m_placeOnBasePanel.alpha = p_percent;
		}, delegate
		{
			if (p_callBack != null)
			{
				p_callBack();
			}
			m_placeOnBasePanel.blocksRaycasts = false;
		});
	}

	public void FadeInUserPanel(float p_duration, Action p_callBack = null)
	{
		// Opening the panel makes Update watch orientation, and the labels are refreshed from
		// saved names before fading in.
		m_bUserPanelInputIsOpen = true;
		m_bUserPanelInputIsBlocked = true;
		InitializeUserLabels();

        	TweenCustom.Add(m_userCanvasGroup.gameObject, m_userCanvasGroup.alpha, 1, p_duration, 
		delegate(float p_percent)
		{
			m_userCanvasGroup.alpha = p_percent;
		}, p_callBack);
	}

    	public void FadeOutUserPanel(float p_duration, Action p_callBack = null)
	{
		// Closing the panel stops the orientation watch in Update.
		m_bUserPanelInputIsOpen = false;
		m_bUserPanelInputIsBlocked = true;
        	TweenCustom.Add(m_userCanvasGroup.gameObject, m_userCanvasGroup.alpha, 0, p_duration, 
		delegate(float p_percent)
		{
			m_userCanvasGroup.alpha = p_percent;
		}, p_callBack);
	}

	public void FadeInLightsaberAndCrystal(float p_duration, Action p_callBack = null)
	{
		if(m_bViewIsHolo)
		{
			FadeInLightsaberAndCrystalHolo(p_duration, p_callBack);
		}
		else
		{
			FadeInLightsaberAndCrystalStandard(p_duration, p_callBack);
		}
	}

	public void FadeOutLightsaberAndCrystal(float p_duration, Action p_callBack = null)
	{
		// Clears the profile flag, as FadeOutProgressPanel does.
		m_bIsViewingProfile = false;

		if(m_bViewIsHolo)
		{
			FadeOutLightsaberAndCrystalHolo(p_duration, p_callBack);
		}
		else
		{
			FadeOutLightsaberAndCrystalStandard(p_duration, p_callBack);
		}
	}

	private void FadeInLightsaberAndCrystalHolo(float p_duration, Action p_callBack = null)
	{
		//	Don't fade when default (No Lightsaber), 
		//	because it will fade in the No lightsaber default holder
		if(GameData.instance.GetPlayerProfile() == PlayerProfile.New)
		{
			return;
		}

		Material l_material = null;
		float l_currAlpha = 0;

		// The starting alpha comes from the crystal tint if the profile has a crystal, otherwise
		// from part 1; with neither, nothing fades and the callback is not called.
		if(m_partsMaterialsHolo[0] != null)
		{
			l_material = m_partsMaterialsHolo[0];
			l_currAlpha = l_material.GetColor("_TintColor").a;
		}
		else if(m_partsMaterialsHolo[1] != null)
		{
			l_material = m_partsMaterialsHolo[1];
			l_currAlpha = l_material.color.a;
		}

		if(l_material == null)
		{
			return;
		}
		
        	TweenCustom.Add(m_lightsaberHolderHolo.gameObject, l_currAlpha, 1, p_duration, 
		delegate(float p_percent)
		{
			SetLightsaberHoloAlpha(p_percent);
		}, p_callBack);
	}

	private void FadeOutLightsaberAndCrystalHolo(float p_duration, Action p_callBack = null)
	{
		//	Don't fade when default (No Lightsaber), 
		//	because it will fade in the No lightsaber default holder
		if(GameData.instance.GetPlayerProfile() == PlayerProfile.New)
		{
			return;
		}

		Material l_material = null;
		float l_currAlpha = 1;

		if(m_partsMaterialsHolo[0] != null)
		{
			l_material = m_partsMaterialsHolo[0];
			l_currAlpha = l_material.GetColor("_TintColor").a;
		}
		else if(m_partsMaterialsHolo[1] != null)
		{
			l_material = m_partsMaterialsHolo[1];
			l_currAlpha = l_material.color.a;
		}

		if(l_material == null)
		{
			return;
		}
		
        	TweenCustom.Add(m_lightsaberHolderHolo.gameObject, l_currAlpha, 0, p_duration, 
		delegate(float p_percent)
		{
			SetLightsaberHoloAlpha(p_percent);
		}, p_callBack);
	}

	private void FadeInLightsaberAndCrystalStandard(float p_duration, Action p_callBack = null)
	{
		//	Don't fade when default (No Lightsaber), 
		//	because it will fade in the No lightsaber default holder
		if(GameData.instance.GetPlayerProfile() == PlayerProfile.New)
		{
			return;
		}

		Material l_material = null;
		float l_currAlpha = 0;

		// Presence is checked in the holo cache, which SelectLightsaberParts fills together with
		// the standard one, and the value is read from the standard material.
		if(m_partsMaterialsHolo[0] != null)
		{
			l_material = m_partsMaterialsStandard[0];
			l_currAlpha = l_material.GetColor("_TintColor").a;
		}
		else if(m_partsMaterialsHolo[1] != null)
		{
			l_material = m_partsMaterialsStandard[1];
			l_currAlpha = l_material.color.a;
		}
		
		if(l_material == null)
		{
			return;
		}

        	TweenCustom.Add(m_lightsaberHolderStandard.gameObject, l_currAlpha, 1, p_duration, 
		delegate(float p_percent)
		{
			SetLightsaberStandardAlpha(p_percent);
		}, p_callBack);
	}

	private void FadeOutLightsaberAndCrystalStandard(float p_duration, Action p_callBack = null)
	{
		//	Don't fade when default (No Lightsaber), 
		//	because it will fade in the No lightsaber default holder
		if(GameData.instance.GetPlayerProfile() == PlayerProfile.New)
		{
			return;
		}

		Material l_material = null;
		float l_currAlpha = 1;
		
		if(m_partsMaterialsHolo[0] != null)
		{
			l_material = m_partsMaterialsStandard[0];
			l_currAlpha = l_material.GetColor("_TintColor").a;
		}
		else if(m_partsMaterialsHolo[1] != null)
		{
			l_material = m_partsMaterialsStandard[1];
			l_currAlpha = l_material.color.a;
		}
		
		if(l_material == null)
		{
			return;
		}

        	TweenCustom.Add(m_lightsaberHolderStandard.gameObject, l_currAlpha, 0, p_duration, 
		delegate(float p_percent)
		{
			SetLightsaberStandardAlpha(p_percent);
		}, p_callBack);
	}

	public void FadeInCreditsPanel(float p_duration, Action p_callBack = null)
	{
		// Appending to the caller's delegate runs the caller's callback first and then enables
		// interaction; with no callback, only the enabling runs.
		p_callBack += delegate
                {
			m_creditsCanvasGroup.interactable = true;
            		m_creditsCanvasGroup.blocksRaycasts = true;
		};

        	TweenCustom.Add(m_creditsCanvasGroup.gameObject, m_creditsCanvasGroup.alpha, 1, p_duration, 
		delegate(float p_percent)
		{
			m_creditsCanvasGroup.alpha = p_percent;
		}, p_callBack);
	}

	public void FadeOutCreditsPanel(float p_duration, Action p_callBack = null)
	{
		// Input is disabled before the fade starts, so the panel takes no taps while fading out.
		m_creditsCanvasGroup.interactable = false;
		m_creditsCanvasGroup.blocksRaycasts = false;
        	TweenCustom.Add(m_creditsCanvasGroup.gameObject, m_creditsCanvasGroup.alpha, 0, p_duration, 
		delegate(float p_percent)
		{
			m_creditsCanvasGroup.alpha = p_percent;
		}, p_callBack);
	}


	#endregion

	// -----------------------------------------------------------

	#region TOUCH METHODS

	public override void TapToSelect()
	{
		// Taps are ignored during a view switch or while time is paused.
		if(m_bIsBusySwitching || Time.timeScale == 0)
		{
			return;
		}

	   	switch(m_currentMenu.m_menuType)
		{
		case MenuType.Parent:

			// A parent entry is activated and the highlight moves to its child.
			m_currentMenu.ButtonActivate();
			HighlightMenuEntry(m_currentMenu.m_child);
		
			break;
		
		case MenuType.Toggle:

			// A toggle entry receives the menu label along with the activation.
			m_currentMenu.ButtonActivate(m_menuLabel);
			break;
		
		case MenuType.Activatable:
			m_currentMenu.ButtonActivate();
			break;
			
		// Locked entries ignore taps.
		case MenuType.Locked:
		
			break;
		}
	}

	public override void SwipeLeft()
	{
		if(m_bIsBusySwitching)
		{
			return;
		}

		// A left swipe spins the ring with false and moves to the previous entry; a right swipe
		// uses true and the next entry.
		HoloRingAnimator.Instance.StartRotation(false);
		HighlightMenuEntry(m_currentMenu.m_prev);
	}

	public override void SwipeRight()
	{
		if(m_bIsBusySwitching)
		{
			return;
		}

		HoloRingAnimator.Instance.StartRotation(true);
		HighlightMenuEntry(m_currentMenu.m_next);
	}

	/// <summary>
	/// Makes p_menuEntry current and colors the label: locked entries get the disabled color and
	/// others the enabled one, unless an index range check below replaces it.
	/// </summary>
	private void HighlightMenuEntry(MenuEntry p_menuEntry)
	{
		m_menuLabel.color = (p_menuEntry.m_menuType == MenuType.Locked ? m_disabledMenuEntryColor : m_enabledMenuEntryColor);
		m_currentMenu = p_menuEntry;
		m_menuLabel.text = m_currentMenu.GetLabel();

		// Entries from index 3 compare their offset with the difficulty setting; entries from
		// index 6 are checked again against the player profile, and that second check sets the
		// final color. Example: index 7 first compares offset 4 with the difficulty, then offset 1
		// with the profile, and the profile result wins.
		if(m_currentMenu.m_menuIndex >= m_difficultyMenuIndexStart)
		{
			int l_currentIndex = m_currentMenu.m_menuIndex - m_difficultyMenuIndexStart;
			
			if(l_currentIndex != (int)GameData.instance.GetDifficultySetting())
			{
				m_menuLabel.color = Constants.FONT_UNSELECTED;
			}
			else
			{
				m_menuLabel.color = Constants.FONT_COLOR;
			}
		}
		
		if(m_currentMenu.m_menuIndex >= m_userMenuIndexStart)
		{
			int l_currentIndex = m_currentMenu.m_menuIndex - m_userMenuIndexStart;
			
			if(l_currentIndex != GameData.instance.GetPlayerProfile())
			{
				m_menuLabel.color = Constants.FONT_UNSELECTED;
			}
			else
			{
				m_menuLabel.color = Constants.FONT_COLOR;
			}
		}
	}

	#endregion
}
