/*
 * Routes the title screen's buttons, toggles and input events to TitleScreenController, GameData,
 * SoundManager and the holo helpers, and keeps no state of its own. Most actions come in fade
 * pairs: one panel fades out while another fades in. Input stays blocked, or touch input stays
 * removed, until a fade's completion callback restores it, and the guard flags make repeated taps
 * return early. Settings toggles write straight into GameData.GetSettings(), and SaveSettings
 * writes them to file. Starting the game fades the canvas, may play the intro movie, and then
 * loads the game scene after a one-second delay.
 */
using UnityEngine;

/// <summary>
/// Callbacks manager for all UI interactions in Title Screen.
/// </summary>
public class CallbacksManagerTitleScreen : MonoBehaviour
{
	/// <summary>
	/// Reached through Invoke by its string name in ActStart, so renaming it would break that
	/// delayed load without any compile error.
	/// </summary>
	private void LoadMainScreen ()
	{
        Application.LoadLevel ("GameScreen");
	}

	#region Callback methods

	public void StartTitleScreen ()
	{
		TitleScreenController.Instance.InitTitleScreen ();

		TitleScreenController.Instance.FadeOutNoMindwaveUI(1f, null);
	}


	public void AboutForceTrainerII ()
	{
		Application.OpenURL ("http://store.neurosky.com/products/mindwave-mobile");
	}

	public void MindwaveSetupInstructions ()
	{

	}


	/// <summary>
	/// Returns early while user-panel input is blocked or a switch is running. Otherwise it stores
	/// the index in both the settings and GameData and refreshes the lightsaber display. It then
	/// blocks the panel before fading it out, so repeated taps during the one-second fade do
	/// nothing.
	/// </summary>
	public void SelectUser (int p_index)
	{
		// Check if we are switching...
		if (TitleScreenController.Instance.m_bUserPanelInputIsBlocked || TitleScreenController.Instance.m_bIsBusySwitching) {
			return;
		}

		// Both lightsabers are hidden before the profile changes and shown again after it, and
		// SelectLightsaberParts then runs with the newly set profile.
		TitleScreenController.Instance.ToggleLightsaberHolo(false);
		TitleScreenController.Instance.ToggleLightsaberStandard(false);
		GameData.GetSettings().current_profile = p_index;
		GameData.instance.SetPlayerProfile(p_index);

		TitleScreenController.Instance.ToggleLightsaberHolo(true);
		TitleScreenController.Instance.ToggleLightsaberStandard(true);
		TitleScreenController.Instance.SelectLightsaberParts();
		HoloRingAnimator.Instance.gameObject.SetActive (true);
		TitleScreenController.Instance.BlockUserPanelInput (true);
		TitleScreenController.Instance.FadeOutUserPanel (1f, null);
		TitleScreenController.Instance.FadeInPlaceOnBasePanel(1f, null);
	}

	/// <summary>
	/// Reverses ActViewProgress. Profile-panel input is blocked at once, and touch input comes back
	/// only when the progress panel finishes fading out, through AddTouchInput as the completion
	/// callback.
	/// </summary>
	public void BackFromViewProfile ()
	{
		if (TitleScreenController.Instance.m_bProfilePanelInputIsBlocked || TitleScreenController.Instance.m_bIsBusySwitching) {
			return;
		}

		TitleScreenController.Instance.BlockProfilePanelInput (true);
		HoloRingAnimator.Instance.gameObject.SetActive (true);
		TitleScreenController.Instance.FadeInForProgressView (1f, null);

		TitleScreenController.Instance.FadeOutProgressPanel(1f, TitleScreenController.Instance.AddTouchInput);
		TitleScreenController.Instance.FadeOutLightsaberAndCrystal (1f, null);
	}

	public void ToggleScreenView ()
	{
		TitleScreenController.Instance.ToggleScreenView ();
	}

	public void SaveSettings ()
	{
		// We have to save current profile and settings
		GameData.instance.SaveCurrentProfile ();
		// The profile is saved first, then the settings; both are written on every call, whether
		// or not anything changed.
		GameData.GetSettings ().SaveToFile ();
	}
        
	/// <summary>
	/// SwitchUser gets the 0-based index and SelectUser gets it plus one, so input at index 0
	/// selects profile 1; nothing is selected when SwitchUser returns false.
	/// </summary>
	public void UserProfileNameInputDone (int p_index)
	{
		if (TitleScreenController.Instance.SwitchUser (p_index)) {
			SelectUser (p_index + 1); // because index is 0-based
		}
	}

	public void TapPlaceOnBasePanel ()
	{
		TitleScreenController.Instance.FadeOutPlaceOnBasePanel (1f, null);
		TitleScreenController.Instance.FadeInGeneralCanvas (3f, null);
		TitleScreenController.Instance.FadeInCanvas (3f, TitleScreenController.Instance.AddTouchInput);
		// BGM starts only when the base source is idle, so a second tap does not restart music
		// that is already playing.
		if(!SoundManager.instance.IsBaseSourceBusy())
		{
			SoundManager.instance.StartBGM(1f, 3f);
		}
	}

	public void ActStart ()
	{
        HoloMirrorCombiner.instance.SetLightColor(Color.black);
        HoloRingAnimator.Instance.FadeOut(1f);
		TitleScreenController.Instance.FadeOutGeneralCanvas (1f, null);
		// Everything in this callback runs only after the canvas has finished its one-second
		// fade-out.
		TitleScreenController.Instance.FadeOutCanvas (1f, delegate {
			TitleScreenController.Instance.m_isMoviePlaying = true;

			if (GameData.instance.GetDifficultySetting () == DifficultySetting.JediMaster) {
				SoundManager.instance.StopBGMSources ();
                // Only JediMaster plays the movie, after stopping BGM. On the first play of
                // TrainingRemote1 at any difficulty the controls are hidden, so the movie cannot
                // be cancelled; after that, a tap cancels it.
                Handheld.PlayFullScreenMovie ("yoda_full_intro.mp4", Color.black, GameData.instance.IsFirstTimeMinigameAllDifficulty(Minigames.TrainingRemote1) ? 
                    FullScreenMovieControlMode.Hidden : FullScreenMovieControlMode.CancelOnInput);		// Full Yoda intro video when for first time game
			}
			GameData.instance.currentMinigame = Minigames.None; // For deciding which minigame the game will start with.

			Invoke("LoadMainScreen", 1f);
		});
	}

	public void ActUserSelection ()
	{
		// Time scale persists across scene loads, so it is reset to 1 here so that a paused or
		// slowed title screen does not carry into the next scene.
		Time.timeScale = 1;
		Application.LoadLevel("DeviceCheckScreen");
	}

	/// <summary>
	/// Touch input is removed here and restored by BackFromViewProfile; profile-panel input is
	/// unblocked only once the progress panel has fully faded in.
	/// </summary>
	public void ActViewProgress ()
	{
		TitleScreenController.Instance.RemoveTouchInput();
		TitleScreenController.Instance.FadeOutForProgressView (1f, null);
		TitleScreenController.Instance.FadeInProgressPanel (1f, delegate {
			TitleScreenController.Instance.BlockProfilePanelInput (false);
		});

		TitleScreenController.Instance.FadeInLightsaberAndCrystal(1f, null);
	}

	public void ActUnlocks ()
	{

	}

	public void ActExtras ()
	{

	}

	/// <summary>
	/// Touch input stays removed until CreditsBack adds it back in its fade-out callback.
	/// </summary>
	public void ActCredits ()
	{
		TitleScreenController.Instance.RemoveTouchInput();		// Remove touch input while rolling credits
		TitleScreenController.Instance.FadeInCreditsPanel (1f, null);	// Fade credits panel in
		TitleScreenController.Instance.RollCredits ();
        SoundManager.instance.StartBGM(1f, 3f);       // start BGM for credits
        SoundManager.instance.StopSFXSource(); 
	}

	/// <summary>
	/// After the current profile is reset, the user panel stays blocked until its one-second
	/// fade-in completes; its callback then unblocks input and calls SetHighlightToStart.
	/// </summary>
	public void ActDeleteData ()
	{
		GameData.instance.ResetCurrentProfile();
		TitleScreenController.Instance.BlockUserPanelInput(true);

		TitleScreenController.Instance.FadeInUserPanel (1f, delegate {
			TitleScreenController.Instance.BlockUserPanelInput (false);
			TitleScreenController.Instance.SetHighlightToStart ();
		});

		TitleScreenController.Instance.FadeOutCanvas (1f, null);
		TitleScreenController.Instance.FadeOutGeneralCanvas(1f, null);
	}

	/// <summary>
	/// Same flow as ActDeleteData, except that GameData.ResetAll runs instead of resetting only the
	/// current profile.
	/// </summary>
	public void ActResetAll ()
	{
		GameData.instance.ResetAll();
		TitleScreenController.Instance.BlockUserPanelInput(true);

		TitleScreenController.Instance.FadeInUserPanel (1f, delegate {
			TitleScreenController.Instance.BlockUserPanelInput (false);
			TitleScreenController.Instance.SetHighlightToStart ();
		});

		TitleScreenController.Instance.FadeOutCanvas (1f, null);
		TitleScreenController.Instance.FadeOutGeneralCanvas(1f, null);
	}

	/// <summary>
	/// BGM stops only when it is turned off while the base source is busy, and passing true always
	/// calls StartBGM. For example, false with an idle source just stores the setting.
	/// </summary>
	public void ToggleBGM (bool p_bIsTrue)
	{
		GameData.GetSettings ().bgm = p_bIsTrue;

        if (SoundManager.instance.IsBaseSourceBusy() && !p_bIsTrue)
        {
            SoundManager.instance.StopBGMSources();
        }
        else if(p_bIsTrue)
        {
            SoundManager.instance.StartBGM(1f, 3f);
        }
	}

	public void ToggleSFX (bool p_bIsTrue)
	{
		GameData.GetSettings ().sfx = p_bIsTrue;
	}

    public void ToggleHUD(bool p_bIsTrue)
    {
        GameData.GetSettings().hud = p_bIsTrue;
    }

	public void ToggleLanguage (int p_languageIndex)
	{
		// The same index selects both the language code and the Language enum value, so both must
		// list languages in the same order; an index past the end of LANGUAGE_CODES throws.
		TextLocalization.SelectLanguage(Constants.LANGUAGE_CODES[p_languageIndex]);
		GameData.GetSettings().current_language = (Language)p_languageIndex;

		// Localizations are rebuilt after the new language is selected, before UpdateMenuLabel
		// refreshes the menu text.
		LocalizationManager.Instance.InitLocalizations();

		TitleScreenController.Instance.UpdateMenuLabel ();
	}

	public void ToggleUnlockAll (bool p_bIsTrue)
	{
		GameData.GetSettings ().debug_unlockAll = p_bIsTrue;
	}
        
    public void ToggleMindwave (bool p_bIsTrue)
    {
        GameData.GetSettings ().debug_useMindWave = p_bIsTrue;
    }

    public void ToggleShowMindwaveUI (bool p_bIsTrue)
    {
        GameData.GetSettings ().debug_showMinWavevalues = p_bIsTrue;
    }

    public void ToggleMindwaveDisconnectUI (bool p_bIsTrue)
    {
        GameData.GetSettings ().debug_mindwaveDisconnectUI = p_bIsTrue;
    }
        
    public void ToggleBallMove (bool p_bIsTrue)
    {
        GameData.GetSettings ().debug_ballGravityMove = p_bIsTrue;
    }

	public void ToggleEditDifficulty (int p_difficulty)
	{
		GameData.instance.SetDifficultySetting ((DifficultySetting)p_difficulty);
	}

	public void CreditsBack ()
	{
        // The BGM loop fades to none over five seconds while gameplay clip 0 starts. Touch input
        // returns only after the credits panel fades out and the credits controller is switched
        // off.
        SoundManager.instance.TransitionBGMLoopTo(SoundManager.BgmLoop.None, 5f);
        SoundManager.instance.PlayGameplayClipAtIndex(0, 1f, 1f, 0.25f, true, -1, true); // start holo hum

		TitleScreenController.Instance.FadeOutCreditsPanel (1f, delegate {
			TitleScreenController.Instance.ToggleCreditsController (false);
			TitleScreenController.Instance.AddTouchInput ();
		});
	}

	public void SelectDifficulty (int p_difficultyLevel)
	{
		// The value is clamped before the cast, so 5 selects value 2 and -1 selects value 0.
		p_difficultyLevel = Mathf.Clamp(p_difficultyLevel, 0, 2);

		GameData.instance.SetDifficultySetting((DifficultySetting)p_difficultyLevel);
	}

	#endregion
}
