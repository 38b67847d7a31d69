/*
 * Drives the device-check screen through the test host with press, type, tap and wait commands,
 * then checks screen text, component state and the save folder's text files. Open starts the
 * program and must come first in each test. With p_keep true it reuses the save folder, which is
 * how the tests show that profiles, difficulty and language survive a restart. NewProfile,
 * Calibrate and Tutorial are command sequences the tests reuse; each returns the host's output,
 * including any screen dump from show.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// The device-check screen's jobs, from the start, with the saved files read back after a restart.
public class DeviceCheckTests
{
	/// <summary>
	/// Prefix for the host's press command; a method name and any arguments are appended, as in Cb
	/// + "SelectNewUser 1".
	/// </summary>
	const string Cb = "press CallbacksManagerDeviceCheckScreen.";

	// Starts the program (p_keep: on the same save folder) and gets to the headset-connected panel
	// (a first launch shows the setup guide first).
	public static string Open(bool p_keep = false)
	{
		TestGame.Start("DeviceCheckScreen", p_keep);
		// signal 0 gives a headset reading. Without it, a restart lands on the no-headset panel,
		// as the end of SetupGuideAndLearnMore shows.
		return TestGame.Do("signal 0", "wait 6", Cb + "SetUpBack", "wait 1.5");
	}

	public static string NewProfile(int p_slot, string p_name)
	{
		// Ends with show so callers can check the title the profile got, for example "Padawan Rey"
		// when no difficulty was picked.
		return TestGame.Do(Cb + "HeadsetConnectedPanelUser", Cb + "SelectNewUser " + p_slot, "type " + p_name, Cb + "UserProfileNameCheck true", Cb + "UserProfileDone", "wait 1.2", "show");
	}

	/// <summary>
	/// The returned dump shows where calibration leads: for a new profile, the tutorial's first
	/// hint (see CalibrateAndGoOn).
	/// </summary>
	public static string Calibrate() { return TestGame.Do(Cb + "PlaceOnBaseTap", "wait 1.2", "tap", "wait 1.2", "show"); }

	// A new player's tutorial, after which the intro loads.
	public static string Tutorial()
	{
		return TestGame.Do("swipe left", "wait 0.6", "swipe right", "wait 0.6", "tap", "wait 0.6", "tap", "wait 0.6", "tap", "wait 0.6", "tap", "wait 1.2");
	}

	/// <summary>
	/// Reads a save file as text; the tests look for whole key=value lines such as "name=Rey\n".
	/// </summary>
	public static string Saved(string p_file) { return File.ReadAllText(Path.Combine(TestGame.DataDir, p_file)); }

	public static string Printed(params string[] p_commands)
	{
		// Lines such as [OpenURL] and [Movie] are read from the console. The console is therefore
		// swapped for a StringWriter while the commands run and put back afterwards, so each call
		// captures only its own commands' output.
		TextWriter l_old = Console.Out;
		StringWriter l_out = new StringWriter();
		Console.SetOut(l_out);
		TestGame.Do(p_commands);
		Console.SetOut(l_old);
		return l_out.ToString();
	}

	public static T Find<T>(string p_name) where T : Component { return GameObject.Find(p_name).GetComponent<T>(); }

	[Fact]
	public void CreateProfile()
	{
		Open();
		// A name made only of spaces must leave Done disabled, even when the name check is passed
		// true.
		TestGame.Do(Cb + "HeadsetConnectedPanelUser", Cb + "SelectNewUser 1", "type  ", Cb + "UserProfileNameCheck true");
		Assert.False(Find<Button>("Button MENU_DONE").interactable);
		Assert.Contains("text \"Padawan Rey\"", NewProfile(1, "Rey"));
		Assert.Contains("name=Rey\n", Saved("profile1.txt"));
		Open(true);
		// Picking difficulty 2 before Done gives the Jedi Master title.
		Assert.Contains("\"Jedi Master Finn\"", TestGame.Do(Cb + "HeadsetConnectedPanelUser", Cb + "SelectNewUser 3", "type Finn",
			Cb + "UserProfileNameCheck true", Cb + "UserProfileSelectDifficulty", Cb + "DifficultySelectDifficulty 2", Cb + "UserProfileDone", "show"));
		Open(true);
		// The slice takes entries 1 to 3. Finn, made from SelectNewUser 3, is stored next after
		// Rey, and as the last profile made it is still the current one after the restart.
		Assert.Equal(new[] { "Rey", "Finn", "" }, GameData.instance.GetProfileNames()[1..4]);
		Assert.Equal(2, GameData.instance.GetPlayerProfile());
		Assert.Contains("current_profile=2\n", Saved("settings.txt"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DoneIsRefusedForABlankName()
	{
		Open();
		// Pressing a disabled button does not throw out of Do. The host reports an error line in
		// its output, and the current profile stays 0.
		string l_out = TestGame.Do(Cb + "HeadsetConnectedPanelUser", Cb + "SelectNewUser 1", "type   ", Cb + "UserProfileNameCheck false", "show", Cb + "UserProfileDone");
		Assert.Contains("disabled \"Button MENU_DONE\"", l_out);
		Assert.Contains("error: InvalidOperationException: \"Button MENU_DONE\" is disabled", l_out);
		Assert.Equal(0, GameData.instance.GetPlayerProfile());
	}

	[Fact]
	public void PickProfile()
	{
		Open();
		NewProfile(1, "Rey");
		NewProfile(2, "Finn");
		// Records five wins, TrainingRemote1 and the four minigames after it in enum order, on
		// Finn, the profile made last. Rey has none, hence 0/8 below.
		for (int l_i = 0; l_i < 5; l_i++) GameData.instance.WonMinigame(Minigames.TrainingRemote1 + l_i);
		Open(true);
		string l_shown = TestGame.Do(Cb + "HeadsetConnectedPanelUser", Cb + "SelectUser 2", "wait 1.2", "show");
		Assert.Contains("text \"Finn\"", l_shown);
		Assert.Contains("text \"4/8\"", l_shown);
		Assert.Equal(90f, Find<RectTransform>("CompletionBar 0").sizeDelta.y);
		Assert.Equal(30f, Find<RectTransform>("CompletionBar 1").sizeDelta.y);
		Assert.Contains("text \"Select a profile\"", TestGame.Do(Cb + "UserProfileCancel", "wait 1.2", "show"));
		Assert.Contains("text \"0/8\"", TestGame.Do(Cb + "SelectUser 1", "wait 1.2", "show"));
		Assert.Contains("text \"Headset connected\"", TestGame.Do(Cb + "UserProfileCancel", Cb + "UserBack", "wait 1.2", "show"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PickDifficulty()
	{
		Open();
		NewProfile(1, "Rey");
		// The pick shows at once on the buttons but is only written by UserProfileDone. The file
		// still holds difficulty=0 until then, and after Done and a restart the profile is Jedi
		// Knight.
		TestGame.Do(Cb + "SelectUser 1", Cb + "UserProfileSelectDifficulty", "wait 0.5", Cb + "DifficultySelectDifficulty 1");
		Assert.Equal(new Color(1f, 1f, 1f, 0.4f), Find<Image>("Difficulty 1").color);
		Assert.Equal(Constants.FONT_COLOR, Find<Image>("Difficulty 1").GetComponentInChildren<Text>().color);
		Assert.Equal(Constants.FONT_UNSELECTED, Find<Image>("Difficulty 0").GetComponentInChildren<Text>().color);
		Assert.Contains("text \"Jedi Knight\"", TestGame.Do(Cb + "DifficultyBack", "wait 0.5", "show"));
		Assert.Contains("difficulty=0\n", Saved("profile1.txt"));
		TestGame.Do(Cb + "UserProfileDone");
		Open(true);
		Assert.Equal(DifficultySetting.JediKnight, GameData.instance.GetDifficultySetting());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DeleteProfile()
	{
		Open();
		NewProfile(1, "Rey");
		NewProfile(2, "Finn");
		// DeleteUser false cancels the delete, so Rey's file still holds the name.
		TestGame.Do(Cb + "SelectUser 1", Cb + "UserProfileDeleteProfile", "wait 0.5", Cb + "DeleteUser false", "wait 0.5");
		Assert.Contains("name=Rey\n", Saved("profile1.txt"));
		string l_shown = TestGame.Do(Cb + "UserProfileDeleteProfile", "wait 0.5", Cb + "DeleteUser true", "wait 0.5", "show");
		Assert.Contains("text \"\"Rey\"\\nhas been deleted.\"", l_shown);
		// The file keeps an empty name rather than going away, yet after the restart Finn is
		// listed in the first entry.
		Assert.Contains("name=\n", Saved("profile1.txt"));
		Assert.Contains("text \"Select a profile\"", TestGame.Do(Cb + "FeedbackPrompt", "wait 0.5", "show"));
		Open(true);
		Assert.Equal(new[] { "Finn", "" }, GameData.instance.GetProfileNames()[1..3]);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SetupGuideAndLearnMore()
	{
		// No scene and no kept folder: a first launch, which opens on the setup guide.
		TestGame.Start();
		Assert.Contains("Switch the headset on", TestGame.Do("signal 0", "wait 6", "show"));
		TestGame.Do(Cb + "SetupProperHeadsetFit", "wait 0.5");
		Assert.Equal("Good signal", Find<Text>("SignalLabel").text);
		// ThinkGearDevice.Wobble is static and outlives this test, so it is set back to 1 right
		// after the colour check.
		ThinkGearDevice.Wobble = 0;
		TestGame.Do("wait 2.4");
		Assert.Equal(Constants.SIGNAL_COLORS[1], Find<Image>("Signal").color);
		ThinkGearDevice.Wobble = 1;
		TestGame.Do(Cb + "SidebarButtonClicked Button SETUP_GAMEKEY", "wait 0.6");
		Assert.Equal(257.5f, Find<RectTransform>("UpperSidebar").sizeDelta.y, 3);
		Vector3 l_hand = Find<RectTransform>("Swipe").localPosition;
		Assert.Contains("text \"Swipe to turn the ring, tap to select.\"", TestGame.Do(Cb + "SetupNavigation", "wait 0.5", "show"));
		Assert.NotEqual(l_hand, Find<RectTransform>("Swipe").localPosition);
		TestGame.Do(Cb + "SetupTabletPosition", "wait 0.5", Cb + "TabletPositionSequence 2", "wait 0.5");
		Assert.Equal(1f, Find<CanvasGroup>("TabletPosition 2").alpha);
		Assert.Equal(0f, Find<CanvasGroup>("TabletPosition 0").alpha);
		Assert.Contains("text \"Headset connected\"", TestGame.Do(Cb + "SetupPairing", Cb + "SetupUsingTheHeadset", Cb + "SetUpBack", "wait 1.2", "show"));
		Assert.Contains("[OpenURL]", Printed(Cb + "HeadsetConnectedPanelLearnMore"));
		Assert.Contains("[Movie] FT2_learnmore.mp4", Printed(Cb + "NoHeadsetConnectionPanelLearnMore", "wait 2.2"));
		Assert.Equal(1f, Find<CanvasGroup>("LearnMorePanel").alpha);
		Assert.Contains("[OpenURL]", Printed(Cb + "LearnMoreLink"));
		Assert.Contains("text \"Headset connected\"", TestGame.Do(Cb + "LearnMoreBack", "wait 1.2", "show"));
		// Restarts on the same folder without signal 0, so the no-headset panel comes up, and its
		// Setup button leads to pairing.
		TestGame.Start("DeviceCheckScreen", true);
		Assert.Contains("text \"Pairing\"", TestGame.Do("wait 6", Cb + "NoHeadsetConnectionPanelSetup", "wait 1.2", "show"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SwitchLanguage()
	{
		Open();
		// ToggleLanguage 1 gives French and 2 gives Spanish. The choice is saved in settings.txt
		// and kept across the restart.
		Assert.Contains("text \"Casque connecté\"", TestGame.Do(Cb + "ToggleLanguage 1", "wait 1.2", "show"));
		Assert.Contains("text \"Choisissez un profil\"", TestGame.Do(Cb + "HeadsetConnectedPanelUser", "wait 1.2", "show"));
		Assert.Contains("current_language=FRENCH\n", Saved("settings.txt"));
		Open(true);
		Assert.Contains("text \"Casque connecté\"", TestGame.Do("show"));
		Assert.Contains("text \"Casco conectado\"", TestGame.Do(Cb + "ToggleLanguage 2", "wait 1.2", "show"));
		TestGame.Do(Cb + "HeadsetConnectedPanelSetup", "wait 1.2", Cb + "SetupProperHeadsetFit", "wait 0.5");
		Assert.Equal("Buena señal", Find<Text>("SignalLabel").text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CalibrateAndGoOn()
	{
		Open();
		NewProfile(1, "Rey");
		Assert.Contains("text \"Swipe left to turn the ring\"", Calibrate());
		Tutorial();
		// A new profile goes through calibration and the tutorial to the splash screen. Finn,
		// given a win first, reaches it straight from Calibrate with no tutorial.
		Assert.Equal("SplashScreen", Engine.CurrentScene);
		Open(true);
		NewProfile(2, "Finn");
		GameData.instance.WonMinigame(Minigames.TrainingRemote1);
		Calibrate();
		Assert.Equal("SplashScreen", Engine.CurrentScene);
		Assert.Empty(Engine.Errors);
	}
}
