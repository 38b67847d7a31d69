/*
 * Holds the button callbacks for the device check screen. Each handler mostly tells the
 * DeviceCheckScreenController singleton which panels to fade out and in, and some handlers first
 * update GameData's current profile. The screen runs as a flow: the headset status panels lead to
 * setup, learn-more or the user list. Choosing a user opens the profile panel, and its done step
 * leads on to the place-on-base and calibration panels. In the fade calls, a first argument of 1
 * fades a panel in and 0 fades it out, as the inline comments pair them. The second argument is 1
 * for the main panel swaps and 0.3 or 0.5 for smaller ones. Back handlers pick their return panel
 * from HasHeadsetConnected().
 */
using UnityEngine;

public class CallbacksManagerDeviceCheckScreen : MonoBehaviour 
{
	#region NO_HEADSET_CONNECTION_PANEL_CALLBACKS
	/// <summary>
	/// InitializeSidebarUIs runs after the fade calls, so the sidebar is prepared while the setup
	/// panel appears.
	/// </summary>
	public void NoHeadsetConnectionPanelSetup()
	{
		//fade out no headset connection panel, fade in setup panel
		DeviceCheckScreenController.Instance.FadeNoHeadsetConnectionPanel(0, 1);
		DeviceCheckScreenController.Instance.FadeSWLogo(0, 1);
		DeviceCheckScreenController.Instance.FadeSetupPanel(1, 1);
		DeviceCheckScreenController.Instance.InitializeSidebarUIs();
	}

	/// <summary>
	/// Hides the logo and whichever headset status panel applies, then fades the background out.
	/// The movie plays and the learn-more panel appears only in that fade's completion delegate, so
	/// both start over an emptied screen.
	/// </summary>
	public void NoHeadsetConnectionPanelLearnMore()
	{
		DeviceCheckScreenController.Instance.FadeHeadsetConnectedPanel(0, 1);
		DeviceCheckScreenController.Instance.FadeSWLogo(0, 1);
		if(DeviceCheckScreenController.Instance.HasHeadsetConnected())
		{
			DeviceCheckScreenController.Instance.FadeHeadsetConnectedPanel(0, 1);
		}
		else
		{
			DeviceCheckScreenController.Instance.FadeNoHeadsetConnectionPanel(0, 1);
		}
		DeviceCheckScreenController.Instance.FadeBGPanel(0,1, delegate() 
		                                                 {
			// CancelOnInput lets a touch end the full-screen movie early.
			Handheld.PlayFullScreenMovie ("FT2_learnmore.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
			DeviceCheckScreenController.Instance.FadeLearnMorePanel(1, 1);
		});
	}
	#endregion

	#region HEADSET_CONNECTED_PANEL_CALLBACKS
	/// <summary>
	/// InitializeUserLabels refreshes the user entries as the user panel fades in.
	/// </summary>
	public void HeadsetConnectedPanelUser()
	{
		//fade out headset connected panel, fade in user panel
		DeviceCheckScreenController.Instance.FadeHeadsetConnectedPanel(0, 1);
		DeviceCheckScreenController.Instance.FadeSWLogo(0, 1);
		DeviceCheckScreenController.Instance.FadeUserPanel(1, 1);
		DeviceCheckScreenController.Instance.InitializeUserLabels();
	}

	/// <summary>
	/// Same switch to the setup panel as NoHeadsetConnectionPanelSetup, but starting from the
	/// headset-connected panel.
	/// </summary>
	public void HeadsetConnectedPanelSetup()
	{
		//fade out headset connected panel, fade in setup panel
		DeviceCheckScreenController.Instance.FadeHeadsetConnectedPanel(0, 1);
		DeviceCheckScreenController.Instance.FadeSWLogo(0, 1);
		DeviceCheckScreenController.Instance.FadeSetupPanel(1, 1);
		DeviceCheckScreenController.Instance.InitializeSidebarUIs();
	}

	/// <summary>
	/// Opens an external web page through Application.OpenURL and leaves the panels unchanged.
	/// </summary>
	public void HeadsetConnectedPanelLearnMore()
	{
		Application.OpenURL("http://www.toymaker.example");
	}
	#endregion

	#region SETUP PANEL
	/// <summary>
	/// Each setup sub-panel handler follows one pattern: fade out whatever FadeCurrentPanel refers
	/// to, then fade the chosen sub-panel in over 0.3.
	/// </summary>
	public void SetupPairing()
	{
		DeviceCheckScreenController.Instance.FadeCurrentPanel(0, 0.3f);
		DeviceCheckScreenController.Instance.FadePairingPanel(1, 0.3f);
	}

	public void SetupUsingTheHeadset()
	{
		DeviceCheckScreenController.Instance.FadeCurrentPanel(0, 0.3f);
		DeviceCheckScreenController.Instance.FadeUsingTheHeadsetPanel(1, 0.3f);
	}

	public void SetupProperHeadsetFit()
	{
		DeviceCheckScreenController.Instance.FadeCurrentPanel(0, 0.3f);
		DeviceCheckScreenController.Instance.FadeProperHeadsetFitPanel(1, 0.3f);
	}

	public void SetupGameKey()
	{
		DeviceCheckScreenController.Instance.FadeCurrentPanel(0, 0.3f);
		DeviceCheckScreenController.Instance.FadeGameKeyPanel(1, 0.3f);
	}

	public void SetupNavigation()
	{
		DeviceCheckScreenController.Instance.FadeCurrentPanel(0, 0.3f);
		DeviceCheckScreenController.Instance.FadeNavigationPanel(1, 0.3f);
	}

	public void SetupTabletPosition()
	{
		DeviceCheckScreenController.Instance.FadeCurrentPanel(0, 0.3f);
		DeviceCheckScreenController.Instance.FadeTabletPositionPanel(1, 0.3f);
	}

	/// <summary>
	/// The return panel is chosen by HasHeadsetConnected when Back is pressed, not by the panel
	/// setup was entered from.
	/// </summary>
	public void SetUpBack()
	{
		//fade out setup panel, back to the main panels
		DeviceCheckScreenController.Instance.FadeSetupPanel(0, 1);
		DeviceCheckScreenController.Instance.FadeSWLogo(1, 1);
		if(DeviceCheckScreenController.Instance.HasHeadsetConnected())
		{
			DeviceCheckScreenController.Instance.FadeHeadsetConnectedPanel(1, 1);
		}
		else
		{
			DeviceCheckScreenController.Instance.FadeNoHeadsetConnectionPanel(1, 1);
		}
	}

	/// <summary>
	/// These three are pass-throughs for inspector-wired buttons: the sprite, the clicked sidebar
	/// RectTransform or the sequence index goes straight to the controller.
	/// </summary>
	public void SetupSetPyramidImage(Sprite p_img)
	{
		DeviceCheckScreenController.Instance.SetPyramidImage(p_img);
	}

	public void SidebarButtonClicked(RectTransform p_rt)
	{
		DeviceCheckScreenController.Instance.SetSidebarUIs(p_rt);
	}

	public void TabletPositionSequence(int p_targetIndex)
	{
		DeviceCheckScreenController.Instance.FadeTabletPositionSequences(p_targetIndex, 0.3f);
	}
	#endregion

	#region LEARN_MORE_PANEL_CALLBACKS
	public void LearnMoreLink()
	{
		Application.OpenURL("http://www.toymaker.example");
	}

	/// <summary>
	/// Reverses NoHeadsetConnectionPanelLearnMore: the background returns together with the logo
	/// and the status panel that matches the headset state.
	/// </summary>
	public void LearnMoreBack()
	{
		//fade out learn more panel, back to no headset connection panel
		DeviceCheckScreenController.Instance.FadeLearnMorePanel(0, 1);
		DeviceCheckScreenController.Instance.FadeSWLogo(1, 1);
		DeviceCheckScreenController.Instance.FadeBGPanel(1, 1);
		if(DeviceCheckScreenController.Instance.HasHeadsetConnected())
		{
			DeviceCheckScreenController.Instance.FadeHeadsetConnectedPanel(1, 1);
		}
		else
		{
			DeviceCheckScreenController.Instance.FadeNoHeadsetConnectionPanel(1, 1);
		}
	}
	#endregion

	#region USER
	/// <summary>
	/// GameData is switched to profile p_index before any label is filled. The progress values for
	/// the three difficulties and the extra-challenge flags are read from GameData, so they come
	/// from that profile.
	/// </summary>
	public void SelectUser(int p_index)
	{
		GameData.instance.SetPlayerProfile(p_index);
		DeviceCheckScreenController.Instance.SetCurrentUserIndex(p_index);
		//fade out user panel, fade in user profile panel
		DeviceCheckScreenController.Instance.FadeUserPanel(0, 1);
		DeviceCheckScreenController.Instance.FadeUserProfilePanel(1, 1);
		// Index 0 is treated differently: its skill-level achievements and its delete button are
		// hidden, while any other index shows both.
		DeviceCheckScreenController.Instance.ToggleSkillLevelAchievementsGameObject(p_index != 0);
		DeviceCheckScreenController.Instance.SetUserProfileProgressLabels(GameData.instance.GetProgressForDifficulty(DifficultySetting.Padawan), GameData.instance.GetProgressForDifficulty(DifficultySetting.JediKnight), GameData.instance.GetProgressForDifficulty(DifficultySetting.JediMaster), GameData.instance.GetExtraChallengesArray());
		DeviceCheckScreenController.Instance.InitializeRegisteredUserProfilePanel(p_index);
		DeviceCheckScreenController.Instance.ToggleUserProfileDeleteProfile(p_index != 0);
		DeviceCheckScreenController.Instance.ToggleUserProfileDoneButton(true);
	}

	/// <summary>
	/// Opens the profile panel for an empty slot without calling SetPlayerProfile, so GameData
	/// keeps whichever profile was set before. The labels show zero progress and two
	/// extra-challenge flags, both false from new bool[2], and deleting is hidden.
	/// </summary>
	public void SelectNewUser(int p_index)
	{
		DeviceCheckScreenController.Instance.SetCurrentUserIndex(p_index);
		//fade out user panel, fade in user profile panel
		DeviceCheckScreenController.Instance.FadeUserPanel(0, 1);
		DeviceCheckScreenController.Instance.FadeUserProfilePanel(1, 1);
		DeviceCheckScreenController.Instance.ToggleSkillLevelAchievementsGameObject(true);
		DeviceCheckScreenController.Instance.SetUserProfileProgressLabels(0, 0, 0, new bool[2]);
		DeviceCheckScreenController.Instance.ToggleUserProfileDeleteProfile(false);
		DeviceCheckScreenController.Instance.InitializeNewUserProfilePanel();
	}

	/// <summary>
	/// Unlike the other back handlers, this one always returns to the headset-connected panel
	/// without checking HasHeadsetConnected.
	/// </summary>
	public void UserBack()
	{
		//fade out user panel, fade in the sw logo, back to the headset connection panel
		DeviceCheckScreenController.Instance.FadeUserPanel(0, 1);
		DeviceCheckScreenController.Instance.FadeSWLogo(1, 1);
		DeviceCheckScreenController.Instance.FadeHeadsetConnectedPanel(1, 1);
	}
	#endregion

	#region USER PROFILE

	/// <summary>
	/// Handles both answers of the delete prompt: the prompt fades out either way. Only on yes is
	/// the profile reset, and the name is read before ResetCurrentProfile so the message can quote
	/// the profile being removed.
	/// </summary>
	public void DeleteUser(bool p_bYes)
	{
		//fade out delete user prompt panel
		DeviceCheckScreenController.Instance.FadeDeleteUserPromptPanel(0, 0.3f);

		if(p_bYes)
		{
			string playerName = GameData.instance.GetPlayerName();
			GameData.instance.ResetCurrentProfile();

			// For a name Guest, the text is Guest in double quotes, a line break, then has been
			// deleted.
			DeviceCheckScreenController.Instance.FadeDeleteFeedbackPromptPanel(1, 0.3f, ("\"" + playerName + "\"" + "\n" + "has been deleted."), null);
		}
	}

	/// <summary>
	/// The name confirm button is enabled exactly when the controller's validity check passes for
	/// the current input, and disabled otherwise.
	/// </summary>
	public void UserProfileNameCheck(bool p_bIsDoneTyping)
	{
		if(DeviceCheckScreenController.Instance.UserProfileInputNameIsValid(p_bIsDoneTyping))
		{
			DeviceCheckScreenController.Instance.ToggleUserProfileInputNameButton(true);
		}
		else
		{
			DeviceCheckScreenController.Instance.ToggleUserProfileInputNameButton(false);
		}
	}

	public void UserProfileSelectDifficulty()
	{
		//fade out user profile panel, fade in difficulty panel
		DeviceCheckScreenController.Instance.FadeUserProfilePanel(0, 0.3f);
		DeviceCheckScreenController.Instance.FadeDifficultyPanel(1, 0.3f);
	}

	public void UserProfileDeleteProfile()
	{
		//fade in delete user prompt panel
		DeviceCheckScreenController.Instance.FadeDeleteUserPromptPanel(1, 0.3f);
	}

	/// <summary>
	/// SetUserName runs first. For a new slot only, RearrangeProfiles then returns the index the
	/// profile ends up at, and that index becomes the active profile. An existing user keeps the
	/// profile SelectUser already set.
	/// </summary>
	public void UserProfileDone() //this really converts a new profile to a registered profile
	{
		DeviceCheckScreenController.Instance.SetUserName();
		if(DeviceCheckScreenController.Instance.IsNewUser())
		{
			int index = GameData.instance.RearrangeProfiles();
			GameData.instance.SetPlayerProfile(index);
		}

		DeviceCheckScreenController.Instance.InitializePlaceOnBaseLabel();
		DeviceCheckScreenController.Instance.FadeUserProfilePanel(0, 1);
		DeviceCheckScreenController.Instance.FadePlaceOnBasePanel(1, 1);

	}

	public void UserProfileCancel()
	{
		//fade out user profile panel, fade in back to user panel
		DeviceCheckScreenController.Instance.FadeUserProfilePanel(0, 1);
		DeviceCheckScreenController.Instance.FadeUserPanel(1, 1);

	}
	#endregion

	/// <summary>
	/// Closes the deletion message and the profile panel together and returns to the user list.
	/// InitializeUserLabels rebuilds the entries after DeleteUser's profile reset.
	/// </summary>
	public void FeedbackPrompt()
	{
		//fade out user feedback prompt panel, fade out user profile panel
		DeviceCheckScreenController.Instance.FadeDeleteFeedbackPromptPanel(0, 0.3f, null);
		DeviceCheckScreenController.Instance.FadeUserProfilePanel(0, 0.3f);
		DeviceCheckScreenController.Instance.FadeUserPanel(1, 0.3f);
		DeviceCheckScreenController.Instance.InitializeUserLabels();
	}

	#region DIFFICULTY PANEL
	public void DifficultyBack()
	{
		//fade out difficulty panel, fade in back to user profile panel
		DeviceCheckScreenController.Instance.FadeDifficultyPanel(0, 0.3f);
		DeviceCheckScreenController.Instance.FadeUserProfilePanel(1, 0.3f);
	}

	public void DifficultySelectDifficulty(int p_difficultySetting)
	{
		DeviceCheckScreenController.Instance.SelectDifficulty(p_difficultySetting);
	}
	#endregion

	/// <summary>
	/// The calibration flag is set only in the calibration fade's completion delegate, so it turns
	/// on after the panel has appeared, not at tap time.
	/// </summary>
	public void PlaceOnBaseTap()
	{
		DeviceCheckScreenController.Instance.FadePlaceOnBasePanel(0,1);
		DeviceCheckScreenController.Instance.FadeCalibrationPanel(1, 1, delegate() 
		                                                          {
			DeviceCheckScreenController.Instance.ToggleIsInCalibrationScreen(true);
		});
	}

	#region LANGUAGE PANEL
	/// <summary>
	/// TextLocalization gets the code at p_languageIndex in Constants.LANGUAGE_CODES, and the
	/// settings store the same index cast to Language. Both lists must therefore share one order.
	/// LocalizationManager then relabels its assigned entries.
	/// </summary>
	public void ToggleLanguage(int p_languageIndex)
	{
		TextLocalization.SelectLanguage(Constants.LANGUAGE_CODES[p_languageIndex]);
		GameData.GetSettings().current_language = (Language)p_languageIndex;

		LocalizationManager.Instance.InitLocalizations();

		// FindObjectsOfType returns every active TextLocalize in the scene, so texts not assigned
		// to LocalizationManager are relabelled too.
		TextLocalize[] textes = FindObjectsOfType<TextLocalize>();
		for(int i = 0; i < textes.Length; ++i)
		{
			textes[i].OnLocalize();
		}

		DeviceCheckScreenController.Instance.updateDifficultyStrings();
		DeviceCheckScreenController.Instance.FadeLanguagePanel(0, 0.5f);
		DeviceCheckScreenController.Instance.CheckMindwave();
	}
	#endregion
}
