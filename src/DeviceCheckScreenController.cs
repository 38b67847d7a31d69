using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

public class DeviceCheckScreenController : TouchHandler {
	/// <summary>
	/// Set in Awake so other scripts can reach this controller without a reference; the last
	/// instance to wake wins.
	/// </summary>
	public static DeviceCheckScreenController Instance;

	public TouchController m_touchController;
	public HoloMirrorCombiner m_holoMirrorCombiner;
	public StandardCameraView m_standardCameraView;
	/// <summary>
	/// Active while a connection-driven transition runs, so taps can't start a second panel change;
	/// CheckMindwave turns it off when its fade completes.
	/// </summary>
	[SerializeField] private GameObject m_inputBlockerPanel;

	[Header("CanvasGroups")]
	[SerializeField] private CanvasGroup 	m_bgPanel;
	[SerializeField] private CanvasGroup 	m_copyrightPanel;
	[SerializeField] private CanvasGroup 	m_swsLogoPanel;
	[SerializeField] private CanvasGroup 	m_noHeadsetConnectedPanel;
	[SerializeField] private CanvasGroup 	m_setupPanel;
	[SerializeField] private CanvasGroup	m_pairingPanel;
	[SerializeField] private CanvasGroup 	m_usingTheHeadsetPanel;
	[SerializeField] private CanvasGroup	m_properHeadsetFitPanel;
	[SerializeField] private CanvasGroup	m_gameKeyPanel;
	[SerializeField] private CanvasGroup	m_navigationPanel;
	[SerializeField] private CanvasGroup	m_learnMorePanel;
	[SerializeField] private CanvasGroup	m_headsetConnectedPanel;
	[SerializeField] private CanvasGroup	m_userPanel;
	[SerializeField] private CanvasGroup 	m_userProfilePanel;
	[SerializeField] private CanvasGroup 	m_difficultyPanel;
	[SerializeField] private CanvasGroup 	m_deleteUserPromptPanel;
	[SerializeField] private CanvasGroup 	m_deleteFeedbackPromptPanel;
	[SerializeField] private CanvasGroup 	m_calibrationPanel;
	[SerializeField] private CanvasGroup 	m_placeOnBasePanel;
	[SerializeField] private CanvasGroup[] 	m_tabletPositionSequencesPanel;
	[SerializeField] private CanvasGroup[] 	m_tutorialSequencesPanel;
	[SerializeField] private CanvasGroup 	m_languagePanel;
	/// <summary>
	/// Panel most recently faded in by a Fade function that records it. Fading a panel out does not
	/// clear this field, so it can still point at a hidden panel.
	/// </summary>
	private CanvasGroup 					m_currentPanel;

	[SerializeField] private RectTransform 	m_pairingButton;
	[SerializeField] private RectTransform	m_rtUpperSidebar;
	[SerializeField] private RectTransform 	m_rtLowerSidebar;
	[SerializeField] private Image 			m_imgPyramid;
	/// <summary>
	/// Null means no button is framed, which forces the next SetSidebarUIs call to run its tween
	/// instead of returning early.
	/// </summary>
	private RectTransform 					m_rtCurrentHighlightedSidebarButton;
	private RectTransform					m_rtSetupPanel;


	private Color m_disabledColor 					= new Color(0.7f, 0.7f, 0.7f, 1f);
	[SerializeField] private Color m_selectedDifficultyColor 		= new Color(1f, 1f, 1f, 0.4f);
	[SerializeField] private Color m_nonSelectedDifficultyColor 	= new Color(0f, 0f, 1f, 0.86f);
		

	[Header("SidebarParameters")]
	[SerializeField] private float m_setupButtonOffset				= 22.5f;

	#region ProperHeadsetFitPanel
    [Header("ProperHeadsetFitPanel")]
	[SerializeField] private Image m_imgProperHeadsetFitPanelSignal;
	[SerializeField] private Text m_lblProperHeadsetFitPanelSignal;
	/// <summary>
	/// Ordered good, poor, no connection; Update indexes it with the same signal index it uses for
	/// Constants.SIGNAL_COLORS.
	/// </summary>
	private string[] m_signalLabels;

	#endregion

	#region NavigationPanel
	[Header("NavigationPanel")]
	[SerializeField] private NavigationAnimationController m_navigationAnimationController;
	#endregion

	#region UserPanel
	[Header("UserPanel")]
	[SerializeField] private Text[] 	m_userTexts;
	[SerializeField] private GameObject[] m_newUserButtons;
    #endregion

    #region UserProfilePanel
    [Header("UserProfilePanel")]
    [SerializeField] private Text 		    m_userProfileText;
    [SerializeField] private Text 		    m_playerSkillLevel;
    [SerializeField] private InputField 	m_userProfileInputField;
    [SerializeField] private Button 		m_userProfileDone;
    [SerializeField] private Button 		m_userProfileDeleteProfile;
    [SerializeField] private Text[] 		m_skillProgress;
	[SerializeField] private RectTransform[]m_rtCompletionBar;
	[SerializeField] private GameObject		m_goSkillLevelAchievements;
    private Text 					        m_userInputText;
    /// <summary>
    /// Profile slot chosen on the user panel; SetUserName makes this slot the active profile before
    /// writing to it.
    /// </summary>
    private int 					        m_currentUserIndex;
    /// <summary>
    /// Read by SelectDifficulty, so it must be set before that call, as both profile initializers
    /// do.
    /// </summary>
    private bool 					        m_bIsNewUser;

	#endregion

	#region DifficultyPanel
	[Header("DifficultyPanel")]
	[SerializeField] private Image[] 				m_difficultyBackgrounds;
	[SerializeField] private DifficultySelectPanel[]m_difficultySelectPanels;
	private int 					m_selectedDifficulty;
	/// <summary>
	/// Indexed by the integer value of the difficulty setting, so its order must match that enum: 0
	/// is the first rank string, 2 the last.
	/// </summary>
	private string[] 				m_difficultyStrings;
	#endregion

	#region DeleteFeedbackPromptPanel
	[Header("DeleteFeedbackPromptPanel")]
	[SerializeField] private Text 	m_deleteFeedbackPromptLabel;
    #endregion

    #region PlaceOnBasePanel
	[Header("PlaceOnBasePanel")]
    [SerializeField] private Text 			m_rankAndUserLabel;
    #endregion

	[Header("")]
	#region HoloRing
	[SerializeField] private HoloRingAnimator m_holoRingAnimator;
	#endregion

	#region TutorialSequences
	[SerializeField] private MenuBlocker m_menuBlocker;
	[SerializeField] private GameObject m_trainingBall;
	/// <summary>
	/// Tutorial step from 0 to 5. A swipe left moves it 0→1, a swipe right moves it 1→2, taps move
	/// it 2→5, and a tap at 5 leaves for the SplashScreen scene.
	/// </summary>
	private int m_tutorialSequenceCounter;
	#endregion

	#region Booleans
	private bool m_bHasHeadsetConnected;
	private bool m_bHasProceededToNoMinwaveScreen;
	/// <summary>
	/// Set by ToggleIsInCalibrationScreen; Update acts on the first mouse press while it is true
	/// and then clears it, so calibration ends only once.
	/// </summary>
	private bool m_bIsInCalibrationPanel;
	/// <summary>
	/// Input lock while a tutorial fade runs: each touch handler returns at once while it is set,
	/// and the fade callbacks clear it.
	/// </summary>
	private bool m_bIsFadingToPause;
	private bool m_bIsInTutorialSequence;
	#endregion

	void Awake() {
		Instance = this;
		// Keeps the device screen awake during setup and calibration, when the user may not touch
		// it for a while.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
        GameData createGameData = GameData.instance;
    }

	void Start() {
		// Starts the headset data stream before Update begins polling ThinkGearData for the
		// connection state.
		UnityThinkGear.StartStream();

		m_rtSetupPanel 	= m_setupPanel.GetComponent<RectTransform>();
        m_userInputText = m_userProfileInputField.GetComponent<Text>();

        // Built here and rebuilt by updateDifficultyStrings, so the labels follow the current
        // language.
        m_signalLabels 				= new string[3] {TextLocalization.Get("UI_GAME_KEY_GOOD_SIGNAL"), 
													     TextLocalization.Get("UI_GAME_KEY_POOR_SIGNAL"), 
													     TextLocalization.Get("UI_GAME_KEY_NO_CONNECTION")};

		m_difficultyStrings = new string[3] {TextLocalization.Get("RANK_PADAWAN"), 
											 TextLocalization.Get("RANK_JEDI"),
											 TextLocalization.Get("RANK_MASTER")};

		FadeInSWLogoCopyrightPanel(4, delegate{
			FadePanel(m_copyrightPanel, 0, 1, CheckMindwave);
			ToggleInputBlocker(false);
		});

		AddTouchInput();
	}

	void Update() {
		// Pressing Space asks TweenCustom to end the tweens keyed on this object, which covers
		// every FadePanel and logo fade.
		if (Input.GetKeyDown(KeyCode.Space)) {
            TweenCustom.End(this.gameObject);
		}

		// While the fit panel is visible at all, its signal swatch and label follow the headset
		// live; with no headset connected, index 2 (no connection) is forced.
		if (m_properHeadsetFitPanel.alpha > 0) {
			int l_signalIndex = m_bHasHeadsetConnected ? ThinkGearData.SignalIndex : 2;
			m_imgProperHeadsetFitPanelSignal.color = Constants.SIGNAL_COLORS[l_signalIndex];
			m_lblProperHeadsetFitPanelSignal.text  = m_signalLabels[l_signalIndex];
		}

		if (m_bIsInTutorialSequence) {
			HoloRingAnimator.RotateRingOne(touchMove, 1);
		}

		if (m_bIsInCalibrationPanel && Input.GetMouseButtonDown(0)) {
			m_bIsInCalibrationPanel = false;

			SwapShader(1);
			FadeBGPanel(0, 1);
			// A first-time player is one with no current progress who has never played
			// TrainingRemote1 on any difficulty. That player sees tutorial sequence 0, which
			// enables the tutorial touch handling once its fade ends; everyone else goes to the
			// SplashScreen scene after the place-on-base panel fades out.
			if (GameData.instance.GetCurrentProgress() == Minigames.None &&
				GameData.instance.IsFirstTimeMinigameAllDifficulty(Minigames.TrainingRemote1)) {
				FadePlaceOnBasePanel(0, 1);
				FadeTutorialSequence(0, 1, 1, delegate {
					ToggleIsInTutorialSequenceScreen(true);
				});
				ToggleHoloRing(true);
			} else {
				FadePlaceOnBasePanel(0, 1, delegate {
					Application.LoadLevel("SplashScreen");
				});
			}
		}

		// A headset that reports as connected but turned off counts as disconnected.
		bool l_bIsNotConnected = !ThinkGearData.IsConnected || ThinkGearData.Instance.bIsTurnedOff;

		// Rising edge: the headset has just connected. Input is blocked until CheckMindwave's
		// panel finishes fading in. If the no-headset screen was never reached (for example,
		// during the intro), only the flags change, and the intro's own CheckMindwave call handles
		// routing.
		if (!m_bHasHeadsetConnected && !l_bIsNotConnected) {
			m_bHasHeadsetConnected = true;
			ToggleInputBlocker(true);

			// Rapid disconnect and connect
			if (m_bHasProceededToNoMinwaveScreen) {
				FadePanel(m_currentPanel, 0, 1, delegate {
					TogglePanelInteractable(m_currentPanel, false);
				});

				// The learn-more panel replaced the background, which comes back under the
				// connection panels as LearnMoreBack brings it; the delete prompt sits over the
				// profile panel, which is faded out as well.
				if (m_currentPanel == m_learnMorePanel) {
					FadeBGPanel(1, 1);
				} else
				if (m_currentPanel == m_deleteUserPromptPanel) {
					FadeUserProfilePanel(0, 1);
				}

				// The sidebar framing is cleared along with the setup panel, so
				// InitializeSidebarUIs can frame the pairing button again on the next first-run
				// pass.
				if (m_setupPanel.alpha != 0) {
					m_rtCurrentHighlightedSidebarButton = null;
					FadePanel(m_setupPanel, 0, 1);
				}

				CheckMindwave();
			}
		}

		// Falling edge: the headset has just disconnected. The panels are swapped only on the two
		// connection screens. Any other panel stays up until the headset reconnects, when the
		// rising-edge branch fades it out and routes again.
		if (m_bHasHeadsetConnected && l_bIsNotConnected) {
			m_bHasHeadsetConnected = false;
			m_bHasProceededToNoMinwaveScreen = true;

			if (m_currentPanel == m_headsetConnectedPanel || m_currentPanel == m_noHeadsetConnectedPanel) {
				FadeHeadsetConnectedPanel(0, 1);
				FadeNoHeadsetConnectionPanel(1, 1);
			}
		}
	}

	#region TouchFunctions
	public void AddTouchInput() {
		m_touchController.Add(this);
	}

	public void RemoveTouchInput() {
		m_touchController.Remove(this);
	}
	#endregion


	#region Booleans
	public bool HasHeadsetConnected() { return m_bHasHeadsetConnected; }
	public void ToggleHasHeadsetConnected(bool p_bToggle) { m_bHasHeadsetConnected = p_bToggle; }

	public bool IsInTutorialSequenceScreen() { return m_bIsInTutorialSequence; }
	public void ToggleIsInTutorialSequenceScreen(bool p_bToggle) { m_bIsInTutorialSequence = p_bToggle; }

	public bool IsInCalibrationScreen() { return m_bIsInCalibrationPanel; }
	public void ToggleIsInCalibrationScreen(bool p_bToggle) { m_bIsInCalibrationPanel = p_bToggle; }

	public bool IsNewUser() { return m_bIsNewUser; }
	public void ToggleIsNewUser(bool p_bToggle) { m_bIsNewUser = p_bToggle; }

	public void ToggleSkillLevelAchievementsGameObject(bool p_bIsActive) {
		m_goSkillLevelAchievements.SetActive(p_bIsActive);
	}
	#endregion


	/// <summary>
	/// Index 1 switches rendering to the holo mirror combiner set up for TrainingRemote1; any other
	/// value restores the standard camera view. Exactly one of the two components is left enabled.
	/// </summary>
	public void SwapShader(int p_shaderIndex) {
		if (p_shaderIndex == 1) {
			m_holoMirrorCombiner.enabled = true;
			HoloMirrorCombiner.instance.SelectRenderingForMinigame(Minigames.TrainingRemote1);
			m_standardCameraView.enabled = false;
			
		}
		else {
			m_holoMirrorCombiner.enabled = false;
			m_standardCameraView.enabled = true;
		}
	}

	private void ToggleInputBlocker(bool p_bIsActive) {
		m_inputBlockerPanel.SetActive(p_bIsActive);
	}

	/// <summary>
	/// Picks the panel after the intro or after a reconnection. With no headset, the no-headset
	/// panel is shown. On a first run (the preference key is not 1, which includes a key never set,
	/// since GetInt then returns 0), the key is saved and setup runs. Otherwise the
	/// headset-connected panel is shown. Every branch unblocks input when its fade completes.
	/// </summary>
	public void CheckMindwave() {
		if (!m_bHasHeadsetConnected) {
			m_bHasProceededToNoMinwaveScreen = true;

			FadeSWLogo(1, 1);
			FadeNoHeadsetConnectionPanel(1, 1, delegate{
				ToggleInputBlocker(false);
			});
		} else if (PlayerPrefs.GetInt(Constants.PLAYERPREFSKEY_FIRST_TIME_OPENED) != 1) {
			FadeSWLogo(0, 1);

			PlayerPrefs.SetInt(Constants.PLAYERPREFSKEY_FIRST_TIME_OPENED, 1);
			PlayerPrefs.Save();

			InitializeSidebarUIs();
			FadeSetupPanel(1, 1, delegate {
				ToggleInputBlocker(false);
			});

			// FadeSetupPanel has just recorded the setup panel, so this sets m_currentPanel back
			// to the pairing panel that InitializeSidebarUIs faded in; later FadeCurrentPanel
			// calls then target the pairing content.
			m_currentPanel = m_pairingPanel;
		} else {
			FadeSWLogo(1, 1);
			FadeHeadsetConnectedPanel(1, 1, delegate{
				ToggleInputBlocker(false);
			});
		}
	}

	private void TogglePanelInteractable(CanvasGroup p_canvasGroup, bool p_bToggle) {
		// The chained assignment sets both flags to the same value, so a panel either takes clicks
		// and raycasts or ignores both.
		p_canvasGroup.interactable = 
		p_canvasGroup.blocksRaycasts = p_bToggle;
	}

	#region UserLabelsFunctions
	public void InitializeUserLabels() {
        // Profiles are rearranged first so the slot indices used below match the stored names.
        GameData.instance.RearrangeProfiles();

        for (int l_i = 0; l_i < m_userTexts.Length; l_i++) {
			// Slot 0 is skipped. Slot i uses label i and new-user button i-1, so m_newUserButtons
			// needs at least m_userTexts.Length - 1 entries. An empty name shows the button, and a
			// stored name shows the label.
			if (l_i > 0) {
				GameObject l_newProfileButton 	= m_newUserButtons[l_i - 1];
                Text l_userLabel     = m_userTexts[l_i];

				if (GameData.instance.GetPlayerName(l_i) == string.Empty) {
                    l_newProfileButton.gameObject.SetActive(true);
                    l_userLabel.gameObject.SetActive(false);
				} else {
                    l_newProfileButton.gameObject.SetActive(false);
                    l_userLabel.gameObject.SetActive(true);

                    l_userLabel.text = GameData.instance.GetPlayerName(l_i);
				}
			}
		}
	}

	public void InitializePlaceOnBaseLabel() {
		// The difficulty enum value indexes the rank strings. A setting of 1 with player name Ann
		// gives the second rank string, a space, then Ann.
		m_rankAndUserLabel.text = m_difficultyStrings[(int) GameData.instance.GetDifficultySetting()] + " " + GameData.instance.GetPlayerName();
	}

    public bool UserProfileInputNameIsValid(bool p_bIsDoneTyping) {
        string l_newUsername = m_userProfileInputField.text;
        string l_defaultname = string.Empty;
        // A name that is empty or only spaces is rejected; Trim(' ') strips only space characters,
        // so a name made of tabs passes.
        bool l_bIsInvalid    = l_newUsername == string.Empty || l_newUsername.Trim(' ') == string.Empty;

        if (l_bIsInvalid || l_newUsername == l_defaultname) {
			ToggleUserProfileDoneButton(false);

            // Only when typing has finished is an invalid entry replaced with an empty field, so
            // the field isn't rewritten while the user is still typing.
            if (p_bIsDoneTyping && l_bIsInvalid) {
                m_userProfileInputField.text = l_defaultname;
            }

            return false;
		} else {
			ToggleUserProfileDoneButton(true);
			return true;
		}
    }

	public void ToggleUserProfileInputNameButton(bool p_bIsActive) {
		m_userInputText.color = p_bIsActive ? Color.white : m_disabledColor;
	}

	public void ToggleUserProfileDoneButton(bool p_bIsActive) {
        m_userProfileDone.interactable = p_bIsActive;
	}

	public void ToggleUserProfileDeleteProfile(bool p_bIsActive) {
        m_userProfileDeleteProfile.interactable = p_bIsActive;
	}
	#endregion

	#region UserProfilePanelFunctions
	public void InitializeRegisteredUserProfilePanel(int p_index) {
		// The new-user flag is cleared before SelectDifficulty runs, so that call also updates the
		// selected panel's label colors.
		m_bIsNewUser = false;
        m_userProfileInputField.gameObject.SetActive(false);
        m_userProfileText.gameObject.SetActive(true);
		// The name comes from the slot p_index, but the difficulty comes from the current GameData
		// setting, so the active profile should already match this slot.
		m_userProfileText.text = GameData.instance.GetProfileNames()[p_index];

        SelectDifficulty((int)GameData.instance.GetDifficultySetting());
        ToggleUserProfileDoneButton(true);
    }

    public void InitializeNewUserProfilePanel() {
		// Set before SelectDifficulty(0) so the label-color update for registered users is
		// skipped.
		m_bIsNewUser = true;
        m_userProfileInputField.gameObject.SetActive(true);
        m_userProfileText.gameObject.SetActive(false);

        SelectDifficulty(0);
    	m_userProfileInputField.text = string.Empty;
    	m_playerSkillLevel.text = TextLocalization.Get("RANK_PADAWAN");

        ToggleUserProfileInputNameButton(false);
        ToggleUserProfileDoneButton(false);
	}

	/// <summary>
	/// Counts the true entries in the array; an empty array gives 0.
	/// </summary>
	private int GetTheForceAwakensProgress(bool[] theForceAwakensArray) {
		int l_count = 0;
    	for (int l_i = 0; l_i < theForceAwakensArray.Length; l_i++) {
    		if (theForceAwakensArray[l_i])
    			l_count++;
    	}
    	return l_count;
	}

    /// <summary>
    /// Fills the same four progress texts into two label sets (indices 0–3 and 4–7). Each rank also
    /// fills two bars, 30 units per step: the first holds steps 1–3 and the second the rest. With
    /// padawan progress 5, bar 0 is 3×30 = 90 and bar 1 is clamp(5-3, 0, 5)×30 = 60. The last two
    /// bars read p_theForceAwakensArray[0] and [1], so that array needs at least two entries.
    /// </summary>
    public void SetUserProfileProgressLabels(int p_padawanProgress, int p_jediKnightProgress, int p_jediMasterProgress, bool[] p_theForceAwakensArray) {
        int theForceAwakensProgress = GetTheForceAwakensProgress(p_theForceAwakensArray);

        // Counts are clamped to each rank's total before display, so a jedi knight count of 12
        // shows as 9/9 and fills bars 2 and 3 to 90 and 180.
        p_padawanProgress 	 = Mathf.Clamp(p_padawanProgress, 	 0, 8);
	  	p_jediKnightProgress = Mathf.Clamp(p_jediKnightProgress, 0, 9);
	  	p_jediMasterProgress = Mathf.Clamp(p_jediMasterProgress, 0, 10);

	  	m_skillProgress[0].text = p_padawanProgress.ToString() + "/8";
	  	m_skillProgress[1].text = p_jediKnightProgress.ToString() + "/9";
	  	m_skillProgress[2].text = p_jediMasterProgress.ToString() + "/10";
		m_skillProgress[3].text = theForceAwakensProgress.ToString() + "/2";

		m_skillProgress[4].text = p_padawanProgress.ToString() + "/8";
	  	m_skillProgress[5].text = p_jediKnightProgress.ToString() + "/9";
	  	m_skillProgress[6].text = p_jediMasterProgress.ToString() + "/10";
		m_skillProgress[7].text = theForceAwakensProgress.ToString() + "/2";

		Vector2 l_rtSize;
		float l_fStepHeight = 30;

		l_rtSize = m_rtCompletionBar[0].sizeDelta;
		l_rtSize.y = Mathf.Clamp(p_padawanProgress, 0, 3) * l_fStepHeight;
		m_rtCompletionBar[0].sizeDelta = l_rtSize;

		l_rtSize = m_rtCompletionBar[1].sizeDelta;
		l_rtSize.y = Mathf.Clamp(p_padawanProgress - 3, 0, 5) * l_fStepHeight;
		m_rtCompletionBar[1].sizeDelta = l_rtSize;

		l_rtSize = m_rtCompletionBar[2].sizeDelta;
		l_rtSize.y = Mathf.Clamp(p_jediKnightProgress, 0, 3) * l_fStepHeight;
		m_rtCompletionBar[2].sizeDelta = l_rtSize;

		l_rtSize = m_rtCompletionBar[3].sizeDelta;
		l_rtSize.y = Mathf.Clamp(p_jediKnightProgress - 3, 0, 6) * l_fStepHeight;
		m_rtCompletionBar[3].sizeDelta = l_rtSize;

		l_rtSize = m_rtCompletionBar[4].sizeDelta;
		l_rtSize.y = Mathf.Clamp(p_jediMasterProgress, 0, 3) * l_fStepHeight;
		m_rtCompletionBar[4].sizeDelta = l_rtSize;

		l_rtSize = m_rtCompletionBar[5].sizeDelta;
		l_rtSize.y = Mathf.Clamp(p_jediMasterProgress - 3, 0, 7) * l_fStepHeight;
		m_rtCompletionBar[5].sizeDelta = l_rtSize;

		l_rtSize = m_rtCompletionBar[6].sizeDelta;
		l_rtSize.y = p_theForceAwakensArray[0] ? l_fStepHeight : 0;
		m_rtCompletionBar[6].sizeDelta = l_rtSize;

		l_rtSize = m_rtCompletionBar[7].sizeDelta;
		l_rtSize.y = p_theForceAwakensArray[1] ? l_fStepHeight : 0;
		m_rtCompletionBar[7].sizeDelta = l_rtSize;
	}

    public void SetCurrentUserIndex(int p_currentUserIndex) {
        m_currentUserIndex = p_currentUserIndex;
    }

    public void SetUserName() {
        // The profile is selected first so the name, difficulty and save below all apply to slot
        // m_currentUserIndex.
        GameData.instance.SetPlayerProfile(m_currentUserIndex);

        // A registered user keeps their stored name; only a new profile takes the typed text.
        if (m_bIsNewUser) {
            GameData.instance.SetPlayerName(m_userProfileInputField.text);
        }

    	GameData.instance.SetDifficultySetting((DifficultySetting)m_selectedDifficulty);
    	GameData.instance.SaveCurrentProfile();
    }
	#endregion

	public void ToggleHoloRing(bool p_bIsActive) {
		m_holoRingAnimator.gameObject.SetActive(p_bIsActive);
	}

	public void SetSidebarUIs(RectTransform p_rt) {
		// Returns early when the same button is framed again, so a repeated tap doesn't restart
		// the tween.
		if (m_rtCurrentHighlightedSidebarButton == p_rt) { return; }

		m_rtCurrentHighlightedSidebarButton = p_rt;

		// Sizes the two sidebar bars so they stop m_setupButtonOffset short of the button on each
		// side. With a panel height of 600, a button at y -200 and an offset of 22.5, the upper
		// bar becomes 177.5, the lower bar 377.5, and a 45-unit gap frames the button.
		float l_fSetupPanelHeight		 = m_rtSetupPanel.rect.height;
		float l_fHighlightedButtonOffsetY = Mathf.Abs(p_rt.anchoredPosition.y);  // abs

		float l_fOffset = m_setupButtonOffset;

		Vector2 l_upperInitSize  = m_rtUpperSidebar.sizeDelta;
		Vector2 l_lowerInitSize  = m_rtLowerSidebar.sizeDelta;
		Vector2 l_upperTargetSize = m_rtUpperSidebar.sizeDelta;
		l_upperTargetSize.y = l_fHighlightedButtonOffsetY - l_fOffset;
		Vector2 l_lowerTargetSize = m_rtLowerSidebar.sizeDelta;
		l_lowerTargetSize.y = l_fSetupPanelHeight - (l_fHighlightedButtonOffsetY + l_fOffset);

		// The setup panel ignores input during the 0.5 s resize and is re-enabled when the tween
		// completes, so a second button can't start an overlapping tween.
		TogglePanelInteractable(m_setupPanel, false);
		// The start sizes are captured before the tween, so each frame lerps from the bars' sizes
		// at the moment of the call.
		TweenCustom.Add(m_setupPanel.gameObject, 0, 1, 0.5f, delegate(float p_percent) {
			m_rtUpperSidebar.sizeDelta = Vector2.Lerp(l_upperInitSize, l_upperTargetSize, p_percent);
			m_rtLowerSidebar.sizeDelta = Vector2.Lerp(l_lowerInitSize, l_lowerTargetSize, p_percent);
		}, GGEaseFunctions.CubicEaseOut, delegate {
			TogglePanelInteractable(m_setupPanel, true);
		}, false);
	}

	public void InitializeSidebarUIs() {
		// Hides all sidebar content and collapses the upper bar to 0 with the lower bar at full
		// height, so the tween grows both bars from the top. If the pairing button is already
		// recorded as highlighted, SetSidebarUIs returns early and the bars keep these reset
		// sizes.
		ClearSidebarPanels();

		Vector2 l_rtSize = m_rtUpperSidebar.sizeDelta;
		l_rtSize.y = 0;
		m_rtUpperSidebar.sizeDelta = l_rtSize;

		l_rtSize.y = m_rtSetupPanel.rect.height;
		m_rtLowerSidebar.sizeDelta = l_rtSize;
		
		SetSidebarUIs(m_pairingButton);
		FadePairingPanel(1, 0.3f);
	}

	/// <summary>
	/// Sets alpha directly with no tween and leaves the interactable and raycast flags as they are.
	/// </summary>
	public void ClearSidebarPanels() {
		m_pairingPanel.alpha 				= 0;
		m_usingTheHeadsetPanel.alpha 		= 0;
		m_properHeadsetFitPanel.alpha 		= 0;
		m_gameKeyPanel.alpha 				= 0;
		m_navigationPanel.alpha 			= 0;
		for (int l_i = 0; l_i < m_tabletPositionSequencesPanel.Length; l_i++) {
			m_tabletPositionSequencesPanel[l_i].alpha = 0;
		}
	}

	#region Images
	public void SelectDifficulty(int p_index) {
        m_selectedDifficulty = p_index;

        // Only the chosen background gets the selected color; every select panel is reset before
        // the registered-user branch recolors the chosen one. p_index must be 0–2 for the rank
        // string lookup.
        for (int l_i = 0; l_i < m_difficultyBackgrounds.Length; l_i++) {
            m_difficultyBackgrounds[l_i].color = l_i == p_index ? m_selectedDifficultyColor : m_nonSelectedDifficultyColor;
            m_playerSkillLevel.text = m_difficultyStrings[p_index];
            m_difficultySelectPanels[l_i].resetDifficultyPanelColors();
        }
        if (!m_bIsNewUser) {
            m_difficultySelectPanels[m_selectedDifficulty].updateLabelColors();
        }
    }

	public void SetPyramidImage(Sprite p_sprite) { m_imgPyramid.sprite = p_sprite; }
	#endregion

	#region Panels
	#region GeneralFadeFunctions
	/// <summary>
	/// Both panels are driven by the tween value times 4, so they reach full alpha once the value
	/// passes 0.25. The rest of the tween holds them on screen before the callback.
	/// </summary>
	void FadeInSWLogoCopyrightPanel(float p_duration, Action p_callback = null) {
		TweenCustom.Add(this.gameObject, m_swsLogoPanel.alpha, 1, p_duration, delegate(float p_percent) {
			float l_to = Mathf.Clamp01(p_percent * 4.0f);
			m_swsLogoPanel.alpha = l_to;
			m_copyrightPanel.alpha = l_to;
		}, p_callback, true);
	}

	public void FadeSWLogo(float p_to, float p_duration, Action p_callback = null) {
		TweenCustom.Add(this.gameObject, m_swsLogoPanel.alpha, p_to, p_duration, delegate(float p_percent) {
			m_swsLogoPanel.alpha = p_percent;
		}, p_callback, true);
	}

	public void FadeBGPanel(float p_to, float p_duration, Action p_callback = null) {
		FadePanel(m_bgPanel, p_to, p_duration, p_callback);
	}

	/// <summary>
	/// Like the other recording Fade functions, fading to exactly 1 makes this the current panel;
	/// any other target leaves m_currentPanel unchanged.
	/// </summary>
	void FadeCopyrightPanel(float p_to, float p_duration, Action p_callback = null) {
		if (p_to == 1) {
			m_currentPanel = m_copyrightPanel;
		}
		FadePanel(m_copyrightPanel, p_to, p_duration, p_callback);
	}

	public void FadeNoHeadsetConnectionPanel(float p_to, float p_duration, Action p_callback = null) {
		if (p_to == 1) {
			m_currentPanel = m_noHeadsetConnectedPanel;
		}
		FadePanel(m_noHeadsetConnectedPanel, p_to, p_duration, p_callback);
	}
	#endregion

	#region SetupFadeFunctions
	/// <summary>
	/// Fading out also clears the highlighted sidebar button, so the next SetSidebarUIs call is not
	/// skipped.
	/// </summary>
	public void FadeSetupPanel(float p_to, float p_duration, Action p_callback = null) {
		if (p_to == 1) {
			m_currentPanel = m_setupPanel;
		}
		if (p_to == 0) {
			m_rtCurrentHighlightedSidebarButton = null;
		}
		FadePanel(m_setupPanel, p_to, p_duration, p_callback);
	}

	public void FadeLanguagePanel(float p_to, float p_duration, Action p_callback = null) {
		if (p_to == 1) {
			m_currentPanel = m_languagePanel;
		}
		if (p_to == 0) {
			m_rtCurrentHighlightedSidebarButton = null;
		}
		FadePanel(m_languagePanel, p_to, p_duration, p_callback);
	}

	public void FadePairingPanel(float p_to, float p_duration, Action p_callback = null) {
		if (p_to == 1) {
			m_currentPanel = m_pairingPanel;
		}
		FadePanel(m_pairingPanel, p_to, p_duration, p_callback);
	}

	public void FadeUsingTheHeadsetPanel(float p_to, float p_duration, Action p_callback = null) {
		if (p_to == 1) {
			m_currentPanel = m_usingTheHeadsetPanel;
		}
		FadePanel(m_usingTheHeadsetPanel, p_to, p_duration, p_callback);
	}

	public void FadeProperHeadsetFitPanel(float p_to, float p_duration, Action p_callback = null) {
		if (p_to == 1) {
			m_currentPanel = m_properHeadsetFitPanel;
		}
		FadePanel(m_properHeadsetFitPanel, p_to, p_duration, p_callback);
	}

	public void FadeGameKeyPanel(float p_to, float p_duration, Action p_callback = null) {
		if (p_to == 1) {
			m_currentPanel = m_gameKeyPanel;
		}
		FadePanel(m_gameKeyPanel, p_to, p_duration, p_callback);
	}

	public void FadeNavigationPanel(float p_to, float p_duration, Action p_callback = null) {
		if (p_to == 1) {
			m_currentPanel = m_navigationPanel;
			// The navigation animations start as the panel begins fading in; FadeCurrentPanel
			// removes them after a fade-out.
			m_navigationAnimationController.StartAnimations();
		}
		FadePanel(m_navigationPanel, p_to, p_duration, p_callback);
	}

	/// <summary>
	/// A fade-in always shows sequence 0. A fade-out fades m_currentPanel instead, which hides
	/// whichever tablet sequence FadeTabletPositionSequences last moved to.
	/// </summary>
	public void FadeTabletPositionPanel(float p_to, float p_duration, Action p_callback = null) {
		if (p_to == 1) {
			m_currentPanel = m_tabletPositionSequencesPanel[0];
		}
		FadePanel(p_to == 1 ? m_tabletPositionSequencesPanel[0] : m_currentPanel, p_to, p_duration, p_callback);
	}

	/// <summary>
	/// Cross-fades from the current panel to the target sequence and records the target. The same
	/// callback is attached to both fades, so it runs twice.
	/// </summary>
	public void FadeTabletPositionSequences(int p_targetIndex, float p_duration, Action p_callback = null) {
		FadePanel(m_currentPanel, 0, p_duration, p_callback);
		FadePanel(m_tabletPositionSequencesPanel[p_targetIndex], 1, p_duration, p_callback);
		m_currentPanel = m_tabletPositionSequencesPanel[p_targetIndex];
	}

	public void FadeHeadsetConnectedPanel(float p_to, float p_duration, Action p_callback = null) {
		if (p_to == 1) {
			m_currentPanel = m_headsetConnectedPanel;
		}
		FadePanel(m_headsetConnectedPanel, p_to, p_duration, p_callback);
	}

	public void FadeUserPanel(float p_to, float p_duration, Action p_callback = null) {
		if (p_to == 1) {
			m_currentPanel = m_userPanel;
		}
		FadePanel(m_userPanel, p_to, p_duration, p_callback);
	}

    public void FadeUserProfilePanel(float p_to, float p_duration, Action p_callback = null) {
    	if (p_to == 1) {
			m_currentPanel = m_userProfilePanel;
		}
    	FadePanel(m_userProfilePanel, p_to, p_duration, p_callback);
    }

    public void FadeDifficultyPanel(float p_to, float p_duration, Action p_callback = null) {
    	if (p_to == 1) {
			m_currentPanel = m_difficultyPanel;
		}
    	FadePanel(m_difficultyPanel, p_to, p_duration, p_callback);
    }

    /// <summary>
    /// Calibration, place-on-base, delete-feedback and tutorial panels do not record
    /// m_currentPanel, so fading them in or out leaves the reconnection handling aimed at the panel
    /// beneath.
    /// </summary>
    public void FadeCalibrationPanel(float p_to, float p_duration, Action p_callback = null) {
		FadePanel(m_calibrationPanel, p_to, p_duration, p_callback);
	}

	public void FadePlaceOnBasePanel(float p_to, float p_duration, Action p_callback = null) {
		FadePanel(m_placeOnBasePanel, p_to, p_duration, p_callback);
    }

    public void FadeDeleteUserPromptPanel(float p_to, float p_duration, Action p_callback = null) {
		if (p_to == 1) {
			m_currentPanel = m_deleteUserPromptPanel;
		}
		FadePanel(m_deleteUserPromptPanel, p_to, p_duration, p_callback);
    }

    /// <summary>
    /// The label text is set before the fade starts, so the prompt never shows old text while
    /// fading in.
    /// </summary>
    public void FadeDeleteFeedbackPromptPanel(float p_to, float p_duration, string p_str, Action p_callback = null) {
    	m_deleteFeedbackPromptLabel.text = p_str;
    	FadePanel(m_deleteFeedbackPromptPanel, p_to, p_duration, p_callback);
    }

    public void FadeDeleteFeedbackPromptPanel(float p_to, float p_duration, Action p_callback = null) {
    	FadePanel(m_deleteFeedbackPromptPanel, p_to, p_duration, p_callback);
    }

    public void FadeTutorialSequence(int p_index, float p_to, float p_duration, Action p_callback = null) {
    	FadePanel(m_tutorialSequencesPanel[p_index], p_to, p_duration, p_callback);
    }

    /// <summary>
    /// Cross-fades two tutorial sequences with one shared callback, which runs once after each
    /// fade, so twice in total.
    /// </summary>
    void FadeTutorialSequences(int p_fromIndex, int p_toIndex, float p_duration, Action p_callback = null) {
    	FadePanel(m_tutorialSequencesPanel[p_fromIndex], 0, p_duration, p_callback);
    	FadePanel(m_tutorialSequencesPanel[p_toIndex], 1, p_duration, p_callback);
    }

    public void FadeCurrentPanel(float p_to, float p_duration, Action p_callback = null) {
		// The removal is appended after the caller's callback, so the navigation animations stop
		// only once the panel is fully hidden.
		if (p_to == 0 && m_currentPanel == m_navigationPanel) {
			p_callback += delegate {
				m_navigationAnimationController.RemoveAnimations();
			};
		}
    	FadePanel(m_currentPanel, p_to, p_duration, p_callback);
    }
	#endregion

	#region ButtonFadeFunctions
	public void FadeLearnMorePanel(float p_to, float p_duration, Action p_callback = null) {
		if (p_to == 1) {
			m_currentPanel = m_learnMorePanel;
		}
		FadePanel(m_learnMorePanel, p_to, p_duration, p_callback);
	}
	#endregion

	public void FadeBlockers(float p_to, float p_duration, Action p_callback = null) {
		// Tweens from the blocker's current center alpha to p_to, keyed on the blocker object
		// rather than this one.
		TweenCustom.Add(m_menuBlocker.gameObject, m_menuBlocker.GetAlphaCenter(), p_to, p_duration, delegate(float p_percent){
			m_menuBlocker.SetAlpha(p_percent);
		}, p_callback, false);
	}

	/// <summary>
	/// Every panel fade goes through here. Fading to 0 disables input at once, so a panel on its
	/// way out can't be clicked, and disables it again on completion. Any other target, even 0.5,
	/// enables input only on completion, so a panel can't be used mid-fade. The interactable toggle
	/// is appended after the caller's callback.
	/// </summary>
	public void FadePanel(CanvasGroup p_canvasGroup, float p_to, float p_duration, Action p_callback = null) {
		float l_fInitAlpha = p_canvasGroup.alpha;
		if (p_to == 0) {
			TogglePanelInteractable(p_canvasGroup, false);
			p_callback += delegate {
				TogglePanelInteractable(p_canvasGroup, false);
			};
		} else {
			p_callback += delegate {
				TogglePanelInteractable(p_canvasGroup, true);
			};
		}
		TweenCustom.Add(this.gameObject, l_fInitAlpha, p_to, p_duration, delegate(float p_percent) {
			p_canvasGroup.alpha = p_percent;
		}, delegate {
			if (p_callback != null)
				p_callback();
		}, true);
	}
	#endregion

	#region TutorialSequenceFunctions
	public override void TapToSelect() {
		if (m_bIsFadingToPause) {
			return;
		}

		// Taps advance only steps 2 to 4, and each starts one cross-fade to the next sequence.
		if (m_bIsInTutorialSequence && m_tutorialSequenceCounter >= 2 && m_tutorialSequenceCounter < 5) {
			m_bIsFadingToPause = true;

			switch(m_tutorialSequenceCounter) {
				// Step 2 also fades the holo ring out.
				case 2:
					HoloRingAnimator.Instance.FadeOut(0.5f);
					FadeTutorialSequences(m_tutorialSequenceCounter, m_tutorialSequenceCounter+1, 0.5f, delegate {
						m_bIsFadingToPause = false;
					});
					break;
				case 3:
					FadeTutorialSequences(m_tutorialSequenceCounter, m_tutorialSequenceCounter+1, 0.5f, delegate {
						// After step 3's fade, the game is frozen with a time scale of 0 until the
						// next tap.
						Time.timeScale = 0;
						m_bIsFadingToPause = false;
					});
					break;
				case 4:
					// Normal time is restored before the blocker and sequence fades start, and the
					// training ball is hidden once the blockers are fully opaque.
					Time.timeScale = 1;
					FadeBlockers(1, 0.5f, delegate {
						m_trainingBall.SetActive(false);
					});

					FadeTutorialSequences(m_tutorialSequenceCounter, m_tutorialSequenceCounter+1, 0.5f, delegate {
						m_bIsFadingToPause = false;
					});
					break;
				default:
					FadeTutorialSequences(m_tutorialSequenceCounter, m_tutorialSequenceCounter+1, 0.5f, delegate {
						m_bIsFadingToPause = false;
					});
					break;
			}
			// The counter advances when the fade starts, not when it ends; the lock flag keeps
			// further input out until the fade completes.
			m_tutorialSequenceCounter++;
		} else
		if (m_tutorialSequenceCounter == 5) {
			m_bIsFadingToPause = true;
			FadeTutorialSequence(m_tutorialSequenceCounter, 0, 1, delegate {
				m_bIsFadingToPause = false;
				Application.LoadLevel("SplashScreen");
			});
			ToggleIsInTutorialSequenceScreen(false);
		}
	}

	public override void SwipeLeft() {
		if (m_bIsFadingToPause) {
			return;
		}
		
		// Step 0 needs a swipe left, which starts the ring rotating with false and moves to
		// sequence 1.
		if (m_bIsInTutorialSequence && m_tutorialSequenceCounter == 0) {
			m_bIsFadingToPause = true;

			HoloRingAnimator.Instance.StartRotation(false);
			FadeTutorialSequences(0, 1, 0.5f, delegate {
				m_bIsFadingToPause = false;
			});
			m_tutorialSequenceCounter++;
		} 
	}

	public override void SwipeRight() {
		if (m_bIsFadingToPause) {
			return;
		}

		// Step 1 needs a swipe right. It starts the ring rotating with true, lets the training
		// ball move, and fades the blockers from fully opaque to clear over 1 second.
		if (m_bIsInTutorialSequence && m_tutorialSequenceCounter == 1) {
			m_bIsFadingToPause = true;

			HoloRingAnimator.Instance.StartRotation(true);
			m_trainingBall.SetActive(true);
			m_trainingBall.GetComponentInChildren<TrainingRemoteMove>().allowMovement = true;
			m_menuBlocker.SetAlpha(1);
			FadeBlockers(0, 1);

			FadeTutorialSequences(1, 2, 0.5f, delegate {
				m_bIsFadingToPause = false;
			});
			m_tutorialSequenceCounter++;
		} 
	}
	#endregion

    /// <summary>
    /// Call this after a language change so the rank names and signal labels use the new language.
    /// </summary>
    public void updateDifficultyStrings()
    {
        // Rebuilt in the same order as in Start, because Update, SelectDifficulty and
        // InitializePlaceOnBaseLabel index these arrays by position.
        m_signalLabels = new string[3] {TextLocalization.Get("UI_GAME_KEY_GOOD_SIGNAL"), TextLocalization.Get("UI_GAME_KEY_POOR_SIGNAL"),
                                        TextLocalization.Get("UI_GAME_KEY_NO_CONNECTION")};
        m_difficultyStrings = new string[3] {TextLocalization.Get("RANK_PADAWAN"), 
                                             TextLocalization.Get("RANK_JEDI"),
                                             TextLocalization.Get("RANK_MASTER")};

    }

}
