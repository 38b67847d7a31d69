/*
 * Drives the title screen with host commands: swipes turn the ring menu, taps choose an entry, and
 * Cb presses call title callbacks by name. Setup comes from the DeviceCheckTests helpers; ToTitle
 * runs them for fresh players, while other tests set save data before calibrating. Results are
 * read from the menu label, panel alphas, saved files and the engine's error list.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static DeviceCheckTests;

// The intro and the title menu, reached from the start through the device-check screen.
public class TitleTests
{
	const string Cb = "press CallbacksManagerTitleScreen.";

	// A new player "Rey" (and p_more more) goes through the device check and the intro to the title.
	static void ToTitle(params string[] p_more)
	{
		Open();
		NewProfile(1, "Rey");
		// Rey holds profile 1, so extra names take slots 2 onward; ToTitle("Finn") puts Finn in
		// slot 2.
		for (int l_i = 0; l_i < p_more.Length; l_i++) NewProfile(2 + l_i, p_more[l_i]);
		Calibrate();
		Tutorial();
		TestGame.Do("wait 15");
		Assert.Equal("TitleScreen", Engine.CurrentScene);
	}

	static string Label() { return TitleScreenController.Instance.m_menuLabel.text; }

	[Fact]
	public void Intro()
	{
		Open();
		NewProfile(1, "Rey");
		Calibrate();
		Tutorial();
		// A tap 4 s into the first intro doesn't leave the splash: Intro Text 1 is fully shown 2 s
		// later, and the title follows after 5 s more.
		TestGame.Do("wait 4", "tap", "wait 2");
		Assert.Equal("SplashScreen", Engine.CurrentScene);
		Assert.Equal(1f, Find<UnityEngine.UI.Text>("Intro Text 1").color.a);
		TestGame.Do("wait 5");
		Assert.Equal("TitleScreen", Engine.CurrentScene);
		Open(true);
		// This pass records a win before calibrating, and its tap reaches the title within 2 s.
		GameData.instance.WonMinigame(Minigames.TrainingRemote1);
		Calibrate();
		// A skip tap while the second intro text fades in.
		TestGame.Do("wait 6", "tap", "wait 2");
		Assert.Equal("TitleScreen", Engine.CurrentScene);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RingMenu()
	{
		ToTitle();
		Assert.Equal("Start", Label());
		TestGame.Do("swipe right");
		Assert.Equal("View progress", Label());
		// The cursor fades out once the finger lifts.
		TestGame.Do("wait 1");
		Assert.Equal(0f, Find<UnityEngine.UI.Image>("CursorImage").color.a);
		// Two swipes left from View progress pass Start and land on Profiles: the ring wraps past
		// its first entry.
		TestGame.Do("swipe left", "swipe left");
		Assert.Equal("Profiles", Label());
		// Three swipes right from Profiles land two past Start; its tap opens a submenu led by the
		// music toggle.
		TestGame.Do("swipe right", "swipe right", "swipe right", "tap");
		Assert.Equal("Music : On", Label());
		TestGame.Do("tap");
		Assert.Equal("Music : Off", Label());
		Assert.False(GameData.GetSettings().bgm);
		TestGame.Do("swipe left", "tap", "swipe right", "tap", "swipe right");
		Assert.Equal("Jedi Knight", Label());
		TestGame.Do("tap");
		Assert.Contains("difficulty=1\n", Saved("profile1.txt"));
		Assert.Contains("bgm=False\n", Saved("settings.txt"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void StartTheGame()
	{
		ToTitle();
		TestGame.Do(Cb + "SelectDifficulty 2");
		// Set to Vader first, so the last check shows that starting the game resets it to None.
		GameData.instance.currentMinigame = Minigames.Vader;
		Assert.Contains("[Movie] yoda_full_intro.mp4", Printed("tap", "wait 2.5"));
		Assert.Equal("GameScreen", Engine.CurrentScene);
		Assert.Equal(Minigames.None, GameData.instance.currentMinigame);
	}

	[Fact]
	public void SwitchUserAndResetData()
	{
		ToTitle("Finn");
		TestGame.Do(Cb + "ActDeleteData", "wait 1.2");
		Assert.Contains("name=\n", Saved("profile2.txt"));
		TestGame.Do(Cb + "SelectUser 1", "wait 1.2", Cb + "TapPlaceOnBasePanel", "wait 3.2");
		Assert.Equal("Rey", GameData.instance.GetPlayerName());
		TestGame.Do(Cb + "ActResetAll", "wait 1.2", "type Poe", Cb + "UserProfileNameInputDone 0", "wait 1.2", Cb + "ActUserSelection", "wait 0.1");
		Assert.Equal("DeviceCheckScreen", Engine.CurrentScene);
		Open(true);
		// The range 1..5 takes slots 1 to 4: after the reset only Poe, typed into slot 1, has a
		// name, and slot 1 is the current player.
		Assert.Equal(new[] { "Poe", "", "", "" }, GameData.instance.GetProfileNames()[1..5]);
		Assert.Equal(1, GameData.instance.GetPlayerProfile());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ViewProgressAndCredits()
	{
		Open();
		NewProfile(1, "Rey");
		// Every minigame from TrainingRemote1 through LightsaberParts is won, which the progress
		// view counts as 6 trials completed.
		for (Minigames l_m = Minigames.TrainingRemote1; l_m <= Minigames.LightsaberParts; l_m++) GameData.instance.WonMinigame(l_m);
		GameData.instance.SetBallScore(120);
		Calibrate();
		TestGame.Do("wait 14", Cb + "ActViewProgress", "wait 1.2");
		string l_shown = TestGame.Do("show");
		foreach (string l_text in new[] { "User : Rey", "Trials completed : 6", "Training remote best : 120", "Rank : Padawan" })
			Assert.Contains("text \"" + l_text + "\"", l_shown);
		// The fourth holo part is opaque while the holo view shows; after ToggleScreenView it
		// fades to 0, the standard camera view is enabled and the button reads Holo view.
		Renderer l_part = TitleScreenController.Instance.m_partsHolderHolo[3].GetComponentInChildren<Renderer>();
		Assert.Equal(1f, l_part.material.color.a);
		TestGame.Do(Cb + "BackFromViewProfile", "wait 1.2", Cb + "ToggleScreenView", "wait 1.2");
		Assert.Equal(0f, l_part.material.color.a);
		Assert.Equal("Holo view", TitleScreenController.Instance.m_switchViewText.text);
		Assert.True(StandardCameraView.Instance.enabled);
		TestGame.Do(Cb + "ActCredits", "wait 1.2");
		Assert.InRange(Find<Transform>("List").localPosition.y, -49.5f, -48f);
		Assert.Equal(1f, Find<CanvasGroup>("CreditsPanel").alpha);
		TestGame.Do(Cb + "CreditsBack", "wait 1.2");
		Assert.Equal(0f, Find<CanvasGroup>("CreditsPanel").alpha);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Settings()
	{
		ToTitle();
		TestGame.Do("swipe right", "swipe right", "tap", "tap", "swipe right", "tap", "swipe right", "tap", "swipe right", "tap");
		Assert.Equal("Langue : Français", Label());
		TestGame.Do("swipe right", "swipe right", "swipe right", "swipe right", "tap");
		for (int l_i = 0; l_i < 6; l_i++) TestGame.Do("tap", "swipe right");
		Assert.Contains("[OpenURL]", Printed("tap", "swipe right", "tap"));
		TestGame.Do("swipe right", "tap");
		// A restart on the same data checks that the toggles, language and difficulty were saved;
		// the music label comes back in French.
		TestGame.Start("TitleScreen", true);
		TestGame.Do("wait 1");
		SettingsData l_s = GameData.GetSettings();
		Assert.Equal(new[] { false, false, false, true, false, true, false, true },
			new[] { l_s.bgm, l_s.sfx, l_s.hud, l_s.debug_unlockAll, l_s.debug_useMindWave, l_s.debug_showMinWavevalues, l_s.debug_mindwaveDisconnectUI,
				l_s.debug_ballGravityMove });
		Assert.Equal(Language.FRENCH, l_s.current_language);
		Assert.Equal(DifficultySetting.JediKnight, GameData.instance.GetDifficultySetting());
		Assert.Equal("Musique : Non", Find<MenuEntry>("ToggleBGM").GetLabel());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HeadsetReadout()
	{
		ToTitle();
		// Wobble off, so the readout shows the exact values sent, 61 then 72; toggled off, show
		// prints no gui line.
		ThinkGearDevice.Wobble = 0;
		Assert.Contains("gui \"Attention:61\"", TestGame.Do(Cb + "ToggleShowMindwaveUI true", "attention 61", "wait 1", "show"));
		Assert.Contains("gui \"Attention:72\"", TestGame.Do("attention 72", "wait 1", "show"));
		Assert.DoesNotContain("gui ", TestGame.Do(Cb + "ToggleShowMindwaveUI false", "show"));
	}

	[Fact]
	public void KeyQSwitchesTheViewAndFacingDownFadesTheUsersBlockerIn()
	{
		ToTitle();
		// Key Q leaves the button reading Holo view, as ToggleScreenView does.
		TestGame.Do("key Q", "wait 1.2");
		Assert.Equal("Holo view", TitleScreenController.Instance.m_switchViewText.text);
		TestGame.Do(Cb + "ActDeleteData", "wait 1.2", "orientation FaceDown", "wait 1");
		Assert.Equal(1f, Find<CanvasGroup>("UsersBlocker").alpha);
	}
}
