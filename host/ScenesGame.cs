/*
 * Builds the whole game screen in code in one static method: cameras, light, touch input, sounds
 * and holo effects first, then the minigame ring, whose entries each get a callback and a hidden
 * menu object, then the main canvas labels and panels, and last the HUD widgets. Each piece is
 * created first and then handed to its controller by field name through Set or Kids, so it must
 * exist before the call that names it. One TouchController serves both MainScreenController and
 * UIController, and the HUD canvas holds the pause, end-of-game and credits panels as well as the
 * UIController.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The game screen: the minigame ring menu, the HUD, pause, end-of-game and credits panels. The
// minigames come in through MainScreenController's loaders (host/Minigame*.cs).
public static partial class Scenes {
	/// <summary>
	/// s_games and s_titleCards are parallel: ring entry i takes its name from s_games[i] and its
	/// title card from s_titleCards[i]. Both must keep the same length and order, because a shorter
	/// title card list makes the loop below throw.
	/// </summary>
	static readonly string[] s_games = { "TrainingRemote1", "TrainingRemote2", "TrainingRemote3", "TrainingRemote4", "CrystalCave",
		"LightsaberParts", "LightsaberAssembly", "DroidArmy", "Dagobah", "Vader", "Emperor", "BB8", "KyloRen", "BackToTitle" };
	static readonly string[] s_titleCards = { "TITLECARD_TRAINING1", "TITLECARD_TRAINING2", "TITLECARD_TRAINING3", "TITLECARD_TRAINING4A",
		"TITLECARD_CAVE", "TITLECARD_PARTS", "TITLECARD_ASSEMBLY", "TITLECARD_DROIDARMY", "TITLECARD_DAGOBAH", "TITLECARD_VADER",
		"TITLECARD_EMPEROR", "TITLECARD_BB8", "TITLECARD_KYLOREN", "MENU_EXIT" };

	static void GameScreen() {
		GameObject l_cam = Cameras(true);
		l_cam.AddComponent<FlipCamera>();
		Kids(Add<RootCameraHolderController>("RootCameraHolder", null), "m_tBobPivot", "m_tLookPivot");
		Make("Directional Light", null, typeof(Light));
		// This one TouchController is handed to both MainScreenController and UIController further
		// down.
		TouchController l_touch = Add<TouchController>("TouchController", null);
		Sound(null, 46, "Cheer_1", "MoveToBreak_1", "HeadSpin_1", "KyloRen_Voice1", "KyloRen_Voice2",
			"SFX_ForceTrainer_Wind_Filtered1", "SFX_ForceTrainer_Wind_Filtered2");
		GameObject l_projection = Make("HologramProjection", null, typeof(MeshRenderer), typeof(HoloProjectionEffect));
		Kids(l_projection.GetComponent<HoloProjectionEffect>(), "m_holoGlowParticles", "m_holoRaysParticles", 2);
		BlinkFlashEffect l_blink = Add<BlinkFlashEffect>("BlinkFlash", null, typeof(MeshRenderer));
		Set(l_blink, "m_renderer", l_blink.GetComponent<MeshRenderer>());
		HoloRing(null);
		MenuBlocker l_blocker = Blocker(null);

		// The ring: the thirteen minigames in enum order, then back to the title; each entry has a
		// menu object (a remote ball for the training ones).
		GameObject l_go = Make("GameScreen", null, typeof(CallbacksManagerMainScreen));
		CallbacksManagerMainScreen l_cb = l_go.GetComponent<CallbacksManagerMainScreen>();
		MainScreenController l_main = l_go.AddComponent<MainScreenController>();
		Transform l_m = Make("Menu", null).transform;
		MenuObjectsManager l_objects = Add<MenuObjectsManager>("MenuObjects", null);
		MenuEntry[] l_entries = new MenuEntry[s_games.Length];
		GameObject[] l_menuObjects = new GameObject[s_games.Length];
		// Only the first four ring entries, the training remotes, get a ball, so this length must
		// match the l_i < 4 test below.
		TrainingRemoteMove[] l_balls = new TrainingRemoteMove[4];
		for (int l_i = 0; l_i < s_games.Length; l_i++) {
			// The callback is bound by name to a method on the callbacks component, such as
			// ActDagobah for "Dagobah". CreateDelegate throws if CallbacksManagerMainScreen has no
			// matching method, so adding a game here needs that method too. The last argument
			// counts from 1: the first entry passes 1 and BackToTitle passes 14.
			l_entries[l_i] = Entry("Act" + s_games[l_i], l_m, s_titleCards[l_i], MenuType.Activatable,
				(UnityAction)Delegate.CreateDelegate(typeof(UnityAction), l_cb, "Act" + s_games[l_i]), l_i + 1);
			// The chained assignment puts the same object into the entry and into the array that
			// MenuObjectsManager receives.
			l_menuObjects[l_i] = l_entries[l_i].m_goMenuObject = Make("MenuObject " + s_games[l_i], l_objects.transform);
			l_menuObjects[l_i].SetActive(false);
			if (l_i < 4)
				l_balls[l_i] = Add<TrainingRemoteMove>("Ball", l_menuObjects[l_i].transform);
		}
		Ring(l_entries);
		// Field names and values alternate here; index i of l_balls belongs to menu object i, for
		// the four training entries.
		Set(l_objects, "m_menuObjects", l_menuObjects, "m_trMoveListeners", l_balls);

		Transform l_c = Canvas();
		CanvasGroup l_mainCanvas = Panel("MainCanvas", l_c, null);
		Transform l_hud = Canvas("HUD");
		GameObject l_pause = Make("PausePanel", l_hud, typeof(PauseController));
		Set(l_pause.GetComponent<PauseController>(), "m_backdrop", Add<Image>("Backdrop", l_pause.transform),
			"m_texts", new[] { Label("Paused - tap to resume", l_pause.transform) });
		// Each panel is wired to its controller first and then left inactive.
		l_pause.SetActive(false);
		GameObject l_end = Make("EndOfGamePanel", l_hud, typeof(EndOfGameController));
		Kids(l_end.GetComponent<EndOfGameController>(), "m_completion", "m_unlockedLabel", "m_unlockedName", "m_instruction", "m_menu",
			"m_jediLogo", "m_backdrop");
		l_end.SetActive(false);
		// The controller wakes with the scene (the headset check reads CreditsController.instance);
		// its list is what rolls in.
		CreditsController l_creditsCtl = Credits(l_hud);
		// Only the component is disabled, so its object stays active; its first child is hidden
		// instead and stored as m_goCredits. GetChild(0) throws if Credits makes no child.
		l_creditsCtl.enabled = false;
		GameObject l_credits = l_creditsCtl.transform.GetChild(0).gameObject;
		l_credits.SetActive(false);
		// The indices here are fixed by s_games: 0 is TrainingRemote1, 7 is DroidArmy and Length -
		// 1 is BackToTitle, so reordering s_games means updating them. The first entry starts as
		// the current menu, and one CreditsController fills both credit fields.
		Set(l_main, "m_touchController", l_touch,
			"m_menuLabelCenter", Label("", l_mainCanvas.transform, "MenuLabel Center"),
			"m_menuLabelLeft", Label("", l_mainCanvas.transform, "MenuLabel Left"),
			"m_menuLabelRight", Label("", l_mainCanvas.transform, "MenuLabel Right"),
			"m_lockedLabelCenter", Label("Locked", l_mainCanvas.transform, "Locked Center"),
			"m_lockedLabelLeft", Label("Locked", l_mainCanvas.transform, "Locked Left"),
			"m_lockedLabelRight", Label("Locked", l_mainCanvas.transform, "Locked Right"),
			"m_instructionsLabelCenter", Label("", l_mainCanvas.transform, "Instructions Center"),
			"m_instructionsLabelLeft", Label("", l_mainCanvas.transform, "Instructions Left"),
			"m_instructionsLabelRight", Label("", l_mainCanvas.transform, "Instructions Right"),
			"m_tr1Entry", l_entries[0], "m_currentMenu", l_entries[0], "m_backTR", l_entries[0],
			"m_backToTitleMenu", l_entries[s_games.Length - 1], "m_menuDroidArmy", l_entries[7],
			"m_mainCanvasGroup", l_mainCanvas,
			"m_loadingCanvasGroup", Panel("Loading", l_c, "Loading"),
			"m_standardLoadingCanvasGroup", Panel("StandardLoading", l_c, "Loading"),
			"m_menuObjectsManager", l_objects,
			"m_menuBlocker", l_blocker,
			"m_goPausePanel", l_pause,
			"m_pauseBackdropColorTo", new Color(0, 0, 0, 0.8f), "m_pauseTextColorTo", Color.white,
			"m_goEndOfGamePanel", l_end, "m_endOfGameTextColorTo", Color.white,
			"m_goCredits", l_credits, "m_creditsTouchHandler", l_creditsCtl, "m_creditsController", l_creditsCtl,
			"m_logoEmpire", Add<Image>("Logo Empire", l_c), "m_logoSith", Add<Image>("Logo Sith", l_c),
			"m_holoBlockers", Panel("HoloBlockers", l_c, null),
			"m_lblSkillLevel", Label("", l_mainCanvas.transform, "SkillLevel"),
			"m_sourceHum", Source("Hum", l_go.transform, true), "m_sourceVO", Source("Training Remote VO", l_go.transform),
			"m_sourceVOWelcome", Add<AudioSource>("Welcome VO", l_go.transform),
			"m_welcomeKnight", new AudioClip { name = "Welcome Knight" }, "m_welcomeMaster", new AudioClip { name = "Welcome Master" });

		// The HUD over the minigames.
		UIController l_ui = l_hud.gameObject.AddComponent<UIController>();
		CanvasGroup l_barGroup = Panel("MindwaveBarGroup", l_hud, null, 1);
		MindwaveBarUIController l_bar = Add<MindwaveBarUIController>("MindwaveBar", l_barGroup.transform, typeof(Image));
		// The bar's Image sits on the bar's own object and is assigned straight to the public
		// field rather than through Set.
		l_bar.m_mindwaveBar = l_bar.GetComponent<Image>();
		LevelProgressBarManager l_progress = Add<LevelProgressBarManager>("LevelProgress", l_hud);
		Kids(l_progress, "m_imgProgressIcons", 5);
		BallStatsHUDManager l_ballHud = Add<BallStatsHUDManager>("TrainingBallHUD", l_hud);
		Transform l_b = l_ballHud.transform;
		Set(l_ballHud, "m_passLabel", Label("Passes", l_b, "PassLabel"), "m_passValueLabel", Label("", l_b, "PassValue"),
			"m_timeTitleLabel", Label("Time", l_b, "TimeTitle"), "m_timeLabel", Label("", l_b, "Time"),
			"m_livesLabel", Label("Lives", l_b, "LivesLabel"), "m_livesValueLabel", Label("", l_b, "LivesValue"),
			"m_levelIndicatorLabel", Label("", l_b, "Level"));
		Kids(l_ballHud, "m_timeMeter", "m_timeMeterOutline");
		HealthUIController l_health = Add<HealthUIController>("HealthUI", l_hud);
		// FGBar is only parented under HealthUI; no field in this method receives it.
		Add<Image>("FGBar", l_health.transform);
		GameObject l_noMindwave = Make("NoMindwavePanel", l_hud, typeof(MindwaveDisconnectionController));
		ThinkgearSignalController l_signal = Add<ThinkgearSignalController>("SignalLight", l_hud, typeof(Image));
		Set(l_signal, "m_signalImage", l_signal.GetComponent<Image>());
		// UIController gets the HUD pieces built above; the no-headset text is a child of its own
		// panel.
		Set(l_ui, "m_screenFader", Add<Image>("ScreenFader", l_hud), "m_fadingText", Label("", l_hud, "FadingText"),
			"m_mindwaveBar", l_bar, "m_mindwaveBarGroup", l_barGroup, "m_mindwaveBarMark", Make("Mark", l_bar.transform),
			"m_levelProgress", l_progress, "m_trainingBallHUD", l_ballHud, "m_healthUI", l_health,
			"m_vignette", Add<Image>("Vignette", l_hud), "m_vignetteSecondary", Add<Image>("VignetteSecondary", l_hud),
			"m_noMindwavePanel", l_noMindwave, "m_noMindwaveText", Label("", l_noMindwave.transform), "m_touchController", l_touch);
	}
}
