/*
 * Drives the game screen's ring menu, minigame loading, pause, end-of-game panel, headset notice,
 * music and hologram effects through the test host. Each test begins with ToMenu, which starts the
 * title screen with readings, runs any extra title commands (such as unlocking everything or
 * picking a difficulty) and presses Start. Swipes move the highlight around the ring and tap opens
 * the highlighted entry. EndOfGame skips play by calling the controller directly. Singletons such
 * as SoundManager.instance and HoloMirrorCombiner.instance are read directly to check their
 * fields.
 */
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// The game screen, reached from the title screen's Start on a fresh save folder (the guest profile).
public class GameScreenTests
{
	/// <summary>
	/// Listed in the order of the Minigames values 1 to 13: the loop below expects entry i to load
	/// minigame i + 1 and this container.
	/// </summary>
	static readonly string[] s_containers = { "TR1-Container", "TR2-Container", "TR3Container", "TR3Endless-Container",
		"LightsaberCrystal-Container", "LightsaberParts-Container", "LightsaberAssembly-Container", "DroidArmy-Container",
		"Dagobah-Container", "Vader-Container", "Emperor-Container", "BB8-Container", "KyloRen-Container" };

	// The title screen with a worn headset, then Start.
	static string ToMenu(params string[] p_onTitle)
	{
		TestGame.Start("TitleScreen");
		TestGame.Do("signal 0", "attention 50", "meditation 50", "wait 3");
		TestGame.Do(p_onTitle);
		// wait 6 lets the game screen load before show dumps it for the caller.
		return TestGame.Do("press CallbacksManagerTitleScreen.ActStart", "wait 6", "show");
	}

	// Taps the highlighted entry (Training Remote I at first) and waits for its loader.
	static void PlayFirst() { TestGame.Do("tap", "wait 5"); }

	static void EndOfGame(Minigames p_played, Minigames p_next, bool p_won)
	{
		// Calls the controller as a finished minigame would, without playing it; the wait lets the
		// end-of-game panel appear.
		MainScreenController.Instance.EndOfGame(p_played, p_next, p_won, true);
		TestGame.Do("wait 1");
	}

	[Fact]
	public void MenuSwipesShowLockedEntriesAndExitGoesToTitle()
	{
		string l_menu = ToMenu();
		Assert.Equal("GameScreen", Engine.CurrentScene);
		Assert.Contains("text \"Training Remote I\"", l_menu);
		Assert.DoesNotContain("Locked", l_menu);
		// On a fresh save only the first entry is open: the next one shows Locked, and tapping it
		// starts nothing.
		string l_next = TestGame.Do("swipe left", "wait 1", "show");
		Assert.Contains("text \"Training Remote II\"", l_next);
		Assert.Contains("text \"Locked\"", l_next);
		TestGame.Do("tap", "wait 5");
		Assert.Equal(Minigames.None, GameData.instance.currentMinigame);
		Assert.Contains("text \"Exit\"", TestGame.Do("swipe right", "swipe right", "wait 1", "show"));
		TestGame.Do("tap", "wait 3");
		Assert.Equal("TitleScreen", Engine.CurrentScene);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EveryMinigameLoadsItsScreenAndReturnsToTheMenu()
	{
		ToMenu("press CallbacksManagerTitleScreen.ToggleUnlockAll true");
		for (int l_i = 0; l_i < s_containers.Length; l_i++)
		{
			TestGame.Do("tap", "wait 10");
			// Entry l_i loads minigame l_i + 1; for example, l_i 0 is TrainingRemote1, the value
			// 1.
			Assert.Equal((Minigames)(l_i + 1), GameData.instance.currentMinigame);
			Assert.NotNull(GameObject.Find(s_containers[l_i]).GetComponent<TouchHandler>());
			// Only the first four entries, the training remote minigames, show the ball HUD.
			Assert.Equal(l_i < 4, GameObject.Find("TrainingBallHUD") != null);
			TestGame.Do("press MainScreenController.SwitchToMainScreen", "wait 3");
			Assert.Null(GameObject.Find(s_containers[l_i]));
			Assert.True(MainScreenController.Instance.m_bInMenu);
			// Moves the highlight to the next entry for the next round.
			TestGame.Do("swipe left");
		}
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PauseFreezesTimeAndAudioUntilTapped()
	{
		ToMenu();
		// Pause is refused while the screen fades in.
		TestGame.Do("tap", "wait 8");
		SoundManager.instance.StartBGM();
		string l_paused = TestGame.Do("press MainScreenController.PauseGame", "wait 1", "show");
		Assert.Contains("text \"Paused - tap to resume\"", l_paused);
		// Pausing sets the time scale to 0 and stops the base music; the resuming tap puts both
		// back.
		Assert.Equal(0f, Time.timeScale);
		Assert.False(SoundManager.instance.m_bgmBase.isPlaying);
		TestGame.Do("tap", "wait 1");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(SoundManager.instance.m_bgmBase.isPlaying);
		Assert.False(MainScreenController.Instance.IsPaused());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ShowListsTheStartedMusicUnlessMusicIsOff()
	{
		ToMenu();
		Assert.Contains("audio \"bgm base\" playing loop", TestGame.Do("tap", "wait 8", "show"));
		ToMenu("press CallbacksManagerTitleScreen.ToggleBGM false");
		// With music switched off on the title screen, no bgm source appears in the dump.
		Assert.DoesNotContain("audio \"bgm", TestGame.Do("tap", "wait 8", "show"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EndOfGameOffersReplayAndRankPromotion()
	{
		ToMenu();
		PlayFirst();
		EndOfGame(Minigames.TrainingRemote1, Minigames.TrainingRemote2, true);
		Assert.Contains("text \"Challenge complete!\"", TestGame.Do("show"));
		Assert.Equal(0f, Time.timeScale);
		// Swiping right on the end panel selects Continue. Tapping it here reloads Training Remote
		// I: the old container compares equal to null once destroyed, and a new one is found.
		Assert.Contains("text \"Continue\"", TestGame.Do("swipe right", "show"));
		GameObject l_first = GameObject.Find("TR1-Container");
		TestGame.Do("tap", "wait 5");
		Assert.True(l_first == null && GameObject.Find("TR1-Container") != null);
		// Winning Dagobah on Padawan offers the extra challenges, and swiping right offers
		// promotion. Tapping that raises the difficulty to Jedi Knight and returns to the menu.
		EndOfGame(Minigames.Dagobah, Minigames.Vader, true);
		Assert.Contains("text \"Proceed to the extra challenges\"", TestGame.Do("show"));
		Assert.Contains("text \"Tap to advance to Jedi Knight\"", TestGame.Do("swipe right", "show"));
		TestGame.Do("tap", "wait 5");
		Assert.Equal(DifficultySetting.JediKnight, GameData.instance.GetDifficultySetting());
		Assert.True(MainScreenController.Instance.m_bInMenu);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CreditsRollAfterTheLastMasterChallengeAndCloseOnATap()
	{
		// Difficulty 2 is Jedi Master. Winning the Emperor there brings up the credits on the next
		// tap, and a further tap closes them.
		ToMenu("press CallbacksManagerTitleScreen.SelectDifficulty 2");
		PlayFirst();
		EndOfGame(Minigames.Emperor, Minigames.Emperor, true);
		string l_credits = TestGame.Do("tap", "wait 3", "show");
		Assert.Contains("text \"Credits\"", l_credits);
		Assert.True(CreditsController.instance.creditsActive);
		Assert.DoesNotContain("text \"Credits\"", TestGame.Do("tap", "wait 3", "show"));
		Assert.True(MainScreenController.Instance.m_bInMenu);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HeadsetOffShowsTheNoticeUntilReadingsComeBack()
	{
		ToMenu();
		Image l_light = GameObject.Find("SignalLight").GetComponent<Image>();
		// signal 200 brings up the disconnected notice and turns the light to colour 2. signal 0
		// restores readings, and the light is back at colour 0 five seconds later.
		Assert.Contains("text \"Headset disconnected.\\nCheck that it is switched on.\"", TestGame.Do("signal 200", "wait 5", "show"));
		Assert.Equal(Constants.SIGNAL_COLORS[2], l_light.color);
		TestGame.Do("signal 0", "wait 1", "tap");
		Assert.DoesNotContain("Headset disconnected", TestGame.Do("show"));
		Assert.False(ThinkGearData.Instance.bIsTurnedOff);
		TestGame.Do("wait 5");
		Assert.Equal(Constants.SIGNAL_COLORS[0], l_light.color);
		// The tap was the notice's alone: the menu's next tap starts the highlighted entry.
		Assert.Equal(Minigames.None, GameData.instance.currentMinigame);
		PlayFirst();
		Assert.Equal(Minigames.TrainingRemote1, GameData.instance.currentMinigame);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SoundLoopsAndHologramFollowTheGame()
	{
		ToMenu();
		SoundManager l_sound = SoundManager.instance;
		// The loop volumes below are compared with 0.49 and 0.01, just under the 0.5 given here
		// and just above silence.
		l_sound.StartBGM(0.5f, 3f);
		l_sound.TransitionBGMLoopTo(SoundManager.BgmLoop.Succeeding, 5f);
		TestGame.Do("wait 5.5");
		Assert.True(l_sound.m_bgmBase.volume < 0.01f && l_sound.m_bgmSucceed.volume > 0.49f);
		// The clip at index 3 ducks the playing loop to 0.2 while it plays; two seconds later the
		// loop is back near full.
		l_sound.PlayGameplayClipAtIndex(3, 0f, 0.2f);
		TestGame.Do("wait 0.5");
		Assert.True(l_sound.m_gameplaySource.isPlaying);
		Assert.Equal(0.2f, l_sound.m_bgmSucceed.volume, 3);
		TestGame.Do("wait 2");
		Assert.True(l_sound.m_bgmSucceed.volume > 0.49f);
		// A transition to the loop already playing leaves it playing; a duck during a crossfade
		// still fades the old loop out.
		l_sound.TransitionBGMLoopTo(SoundManager.BgmLoop.Succeeding, 5f);
		TestGame.Do("wait 5.5");
		Assert.True(l_sound.m_bgmSucceed.volume > 0.49f);
		l_sound.TransitionBGMLoopTo(SoundManager.BgmLoop.Base, 5f);
		l_sound.PlayGameplayClipAtIndex(3, 0f, 0.2f);
		TestGame.Do("wait 5.5");
		Assert.True(l_sound.m_bgmSucceed.volume < 0.01f && l_sound.m_bgmBase.volume > 0.49f);

		HoloMirrorCombiner l_holo = HoloMirrorCombiner.instance;
		// Faded from black towards the holo colour over the menu's first second.
		Assert.InRange(l_holo.m_lightColor.b, 0.9f, 1f);
		TestGame.Do("tap", "wait 1");
		// The menu tap switches distortion on, and four seconds later it is off again.
		Assert.Equal(1, l_holo.m_distortionSwitch);
		TestGame.Do("wait 4");
		Assert.Equal(0, l_holo.m_distortionSwitch);
		// A second pulse during the first ends on the settings from before both.
		float l_threshold = l_holo.m_distortionThreshold;
		l_holo.DoDistortionPulse(0.2f, 0f, 50f);
		TestGame.Do("wait 0.1");
		l_holo.DoDistortionPulse(0.2f, 0f, 50f);
		TestGame.Do("wait 1");
		Assert.Equal(l_threshold, l_holo.m_distortionThreshold);
		// Selecting Dagobah's rendering sets its light colour and a black screen; going back to
		// the menu sets the screen to clear and the light to black.
		l_holo.SelectRenderingForMinigame(Minigames.Dagobah);
		Assert.Equal(Constants.DAGOBAH_COLOR, l_holo.m_lightColor);
		Assert.Equal(Color.black, UIController.Instance.GetScreenColor());
		TestGame.Do("press MainScreenController.SwitchToMainScreen", "wait 3");
		Assert.Equal(Color.clear, UIController.Instance.GetScreenColor());
		Assert.Equal(Color.black, l_holo.m_lightColor);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BackgroundReturnsTheMenuToTrainingRemoteIAndALongOneReloadsTheDeviceCheck()
	{
		ToMenu();
		// A two-second background only resets the menu to its first entry, while eleven seconds
		// reloads the device-check screen.
		Assert.Contains("text \"Training Remote I\"", TestGame.Do("swipe left", "background 2", "wait 1", "show"));
		Assert.Equal("GameScreen", Engine.CurrentScene);
		TestGame.Do("background 11");
		Assert.Equal("DeviceCheckScreen", Engine.CurrentScene);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PauseDuringTheLightsaberPartsVoiceOverKeepsItsLoad()
	{
		ToMenu("press CallbacksManagerTitleScreen.ToggleUnlockAll true");
		TestGame.Do("swipe left", "swipe left", "swipe left", "swipe left", "swipe left", "tap", "wait 5");
		// Pausing and resuming during its opening must not cancel the load: eight seconds later
		// the container is still there.
		TestGame.Do("press MainScreenController.PauseGame", "wait 1", "tap", "wait 8");
		Assert.NotNull(GameObject.Find("LightsaberParts-Container"));
		Assert.Empty(Engine.Errors);
	}
}
