using UnityEngine;
using UnityEngine.UI;

// The front end's scenes: the intro (SplashScreen) and the title menu (TitleScreen).
public static partial class Scenes {
	static void SplashScreen() {
		Cameras(true);
		TouchController l_touch = Add<TouchController>("TouchController", null);
		Sound(null, 4);
		GameObject l_logo = Make("Logo", null, typeof(LogoFader));
		Set(l_logo.GetComponent<LogoFader>(), "m_holoLogo", Make("Holo Logo", l_logo.transform, typeof(MeshRenderer), typeof(LogoAnimator)).transform,
			"m_altLogo", Make("Alt Logo", l_logo.transform, typeof(MeshRenderer)).transform);
		HoloRingAnimator l_ring = HoloRing(null);
		l_ring.gameObject.SetActive(false);

		Transform l_c = Canvas();
		IntroScreenController l_intro = Add<IntroScreenController>("IntroScreen", null);
		Set(l_intro, "m_swTexts", new[] { Label("Train your mind", l_c, "Intro Text 1"), Label("Hologram experience", l_c, "Intro Text 2") },
			"m_SWSLogo", l_logo.GetComponent<LogoFader>(),
			"m_holoRing", l_ring.gameObject,
			"m_screenfader", Add<Image>("ScreenFader", l_c),
			"m_fadeInTimes", new[] { 1f, 1f, 1f, 1f },
			"m_fadeOutTimes", new[] { 1f, 1f, 1f, 1f },
			"m_touchController", l_touch);
	}

	static void TitleScreen() {
		GameObject l_go = Make("TitleScreen", null, typeof(LocalizationManager), typeof(CallbacksManagerTitleScreen));
		CallbacksManagerTitleScreen l_cb = l_go.GetComponent<CallbacksManagerTitleScreen>();
		TitleScreenController l_title = l_go.AddComponent<TitleScreenController>();
		GameObject l_cam = Cameras(true);
		l_title.m_touchController = Add<TouchController>("TouchController", null);
		Sound(null, 10);
		HoloRing(null);
		Make("Logo", null, typeof(MeshRenderer), typeof(LogoAnimator));
		Blocker(null);
		Add<MenuObjectsManager>("MenuObjects", null);

		// The menu ring, its options ring and its difficulty ring (label colours read indices 3-5).
		Transform l_m = Make("Menu", null).transform;
		MenuEntry l_start = Entry("ActStart", l_m, "MENU_START", MenuType.Activatable, l_cb.ActStart);
		MenuEntry l_options = Entry("Options", l_m, "MENU_SETTINGS", MenuType.Parent);
		MenuEntry l_difficulty = Entry("Difficulty", l_m, "MENU_DIFFICULTY", MenuType.Parent);
		MenuEntry l_users = Entry("ActUserSelection", l_m, "MENU_USERS", MenuType.Activatable, l_cb.ActUserSelection);
		Ring(l_start, Entry("ActViewProgress", l_m, "MENU_PROGRESS", MenuType.Activatable, l_cb.ActViewProgress),
			l_options, l_difficulty, Entry("ActCredits", l_m, "MENU_CREDITS", MenuType.Activatable, l_cb.ActCredits), l_users);
		string[] l_onOff = { "MENU_ON", "MENU_OFF" };
		MenuEntry l_bgm = Toggle("ToggleBGM", l_m, "MENU_MUSIC", l_onOff, () => l_cb.ToggleBGM(true), () => l_cb.ToggleBGM(false));
		MenuEntry l_sfx = Toggle("ToggleSFX", l_m, "MENU_SOUND", l_onOff, () => l_cb.ToggleSFX(true), () => l_cb.ToggleSFX(false));
		MenuEntry l_hud = Toggle("ToggleHUD", l_m, "MENU_HUD", l_onOff, () => l_cb.ToggleHUD(true), () => l_cb.ToggleHUD(false));
		MenuEntry l_language = Toggle("ToggleLanguage", l_m, "MENU_LANGUAGE", new[] { "LANGUAGE_ENGLISH", "LANGUAGE_FRENCH", "LANGUAGE_SPANISH" },
			() => l_cb.ToggleLanguage(0), () => l_cb.ToggleLanguage(1), () => l_cb.ToggleLanguage(2));
		MenuEntry l_optionsBack = Entry("OptionsBack", l_m, "MENU_BACK", MenuType.Parent, l_cb.SaveSettings);
		// The debug settings' own ring: On/Off toggles and the difficulty of the current profile.
		MenuEntry[] l_debug = {
			Toggle("ToggleUnlockAll", l_m, "MENU_DEBUG_UNLOCKALL", l_onOff, () => l_cb.ToggleUnlockAll(true), () => l_cb.ToggleUnlockAll(false)),
			Toggle("ToggleMindwave", l_m, "MENU_DEBUG_MINDWAVE", l_onOff, () => l_cb.ToggleMindwave(true), () => l_cb.ToggleMindwave(false)),
			Toggle("ToggleShowMindwaveUI", l_m, "MENU_DEBUG_SHOWVALUES", l_onOff, () => l_cb.ToggleShowMindwaveUI(true), () => l_cb.ToggleShowMindwaveUI(false)),
			Toggle("ToggleMindwaveDisconnectUI", l_m, "MENU_DEBUG_DISCONNECTUI", l_onOff, () => l_cb.ToggleMindwaveDisconnectUI(true),
				() => l_cb.ToggleMindwaveDisconnectUI(false)),
			Toggle("ToggleBallMove", l_m, "MENU_DEBUG_BALLMOVE", l_onOff, () => l_cb.ToggleBallMove(true), () => l_cb.ToggleBallMove(false)),
			Toggle("ToggleEditDifficulty", l_m, "MENU_DIFFICULTY", new[] { "RANK_PADAWAN", "RANK_JEDI", "RANK_MASTER" },
				() => l_cb.ToggleEditDifficulty(0), () => l_cb.ToggleEditDifficulty(1), () => l_cb.ToggleEditDifficulty(2)),
			Entry("DebugBack", l_m, "MENU_BACK", MenuType.Parent, l_cb.SaveSettings) };
		Ring(l_debug);
		MenuEntry l_debugMenu = Entry("Debug", l_m, "MENU_DEBUG", MenuType.Parent);
		l_debugMenu.m_child = l_debug[0];
		l_debug[6].m_child = l_debugMenu;
		Ring(l_bgm, l_sfx, l_hud, l_language, Entry("ToggleScreenView", l_m, "MENUMODE_STANDARD", MenuType.Activatable, l_cb.ToggleScreenView),
			Entry("ActDeleteData", l_m, "MENU_DELETEDATA", MenuType.Activatable, l_cb.ActDeleteData),
			Entry("ActResetAll", l_m, "MENU_RESETALL", MenuType.Activatable, l_cb.ActResetAll), l_debugMenu,
			Entry("About", l_m, "MENU_ABOUT", MenuType.Activatable, l_cb.AboutForceTrainerII), l_optionsBack);
		MenuEntry l_padawan = Entry("Padawan", l_m, "RANK_PADAWAN", MenuType.Activatable, () => l_cb.SelectDifficulty(0), 3);
		MenuEntry l_difficultyBack = Entry("DifficultyBack", l_m, "MENU_BACK", MenuType.Parent);
		Ring(l_padawan, Entry("Jedi", l_m, "RANK_JEDI", MenuType.Activatable, () => l_cb.SelectDifficulty(1), 4),
			Entry("Master", l_m, "RANK_MASTER", MenuType.Activatable, () => l_cb.SelectDifficulty(2), 5), l_difficultyBack);
		l_options.m_child = l_bgm;
		l_optionsBack.m_child = l_options;
		l_difficulty.m_child = l_padawan;
		l_difficultyBack.m_child = l_difficulty;
		l_title.m_actStartMenu = l_start;
		l_title.m_userSelectionMenu = l_users;
		LocalizationManager l_loc = l_go.GetComponent<LocalizationManager>();
		l_loc.m_menuEntries = l_m.GetComponentsInChildren<MenuEntry>(true);
		l_loc.m_toggleSelections = l_m.GetComponentsInChildren<ToggleSelections>(true);
		Set(l_title, "m_bgm", l_bgm.GetComponent<ToggleSelections>(), "m_sfx", l_sfx.GetComponent<ToggleSelections>(),
			"m_hud", l_hud.GetComponent<ToggleSelections>(), "m_currentLanguage", l_language.GetComponent<ToggleSelections>(),
			"m_debugUnlockAll", l_debug[0].GetComponent<ToggleSelections>(), "m_debugUseMindwave", l_debug[1].GetComponent<ToggleSelections>(),
			"m_debugShowMindwaveValues", l_debug[2].GetComponent<ToggleSelections>(), "m_debugMindwaveDisconnectUI", l_debug[3].GetComponent<ToggleSelections>(),
			"m_debugBallMove", l_debug[4].GetComponent<ToggleSelections>(), "m_debugDifficulty", l_debug[5].GetComponent<ToggleSelections>());

		Transform l_c = Canvas();
		CanvasGroup l_titleCanvas = Panel("TitleCanvas", l_c, null);
		l_title.m_menuLabel = Label(TextLocalization.Get(l_start.m_locKey), l_titleCanvas.transform, "MenuLabel");
		CanvasGroup l_user = Panel("UserPanel", l_c, "PROFILE_SELECT");
		l_title.m_userTexts = Many<Text>(5, "User", l_user.transform);
		l_title.m_userTexts[0].text = "PROFILE_GUEST";
		l_title.m_userTexts[0].gameObject.AddComponent<TextLocalize>();
		l_title.m_userTextInputFields = Many<InputField>(4, "NameInput", l_user.transform);
		CanvasGroup l_holoCenter = Panel("ProgressHoloCenter", l_c, null);
		CanvasGroup l_standard = Panel("ProgressStandard", l_c, null);
		l_title.m_profileText = Label("", l_holoCenter.transform, "Profile");
		l_title.m_trialsCompleted = new[] { Label("", l_holoCenter.transform, "Trials"), Label("", l_standard.transform, "Trials") };
		l_title.m_trainingRemote = new[] { Label("", l_holoCenter.transform, "Remote"), Label("", l_standard.transform, "Remote") };
		l_title.m_rank = new[] { Label("", l_holoCenter.transform, "Rank"), Label("", l_standard.transform, "Rank") };
		CanvasGroup l_general = Panel("GeneralCanvas", l_c, null);
		l_title.m_switchViewText = Label(TextLocalization.Get("MENUMODE_STANDARD"), l_general.transform, "SwitchView");
		CanvasGroup l_credits = Panel("CreditsPanel", l_c, null);
		CreditsController l_creditsCtl = Credits(l_credits.transform);
		l_creditsCtl.enabled = false;
		Set(l_title, "m_noMindwaveCanvasGroup", Panel("NoMindwave", l_c, "DEVICE_NO_HEADSET"),
			"m_userCanvasGroup", l_user,
			"m_usersBlockerPanel", Panel("UsersBlocker", l_c, null),
			"m_placeOnBasePanel", Panel("PlaceOnBasePanel", l_c, "DEVICE_PLACE_ON_BASE"),
			"m_titleCanvasGroup", l_titleCanvas,
			"m_creditsCanvasGroup", l_credits,
			"m_progressPanelHoloCanvasCenter", l_holoCenter,
			"m_progressPanelHoloCanvasLeft", Panel("ProgressHoloLeft", l_c, null),
			"m_progressPanelHoloCanvasRight", Panel("ProgressHoloRight", l_c, null),
			"m_progressPanelStandardCanvas", l_standard,
			"m_generalCanvas", l_general,
			"m_loadingCanvas", Panel("Loading", l_c, "Loading"),
			"m_creditsController", l_creditsCtl);
		Kids(l_title, "m_swImage", "m_menuSpotlight", "m_crystalHolderHolo", "m_crystalHolderStandard", "m_lightsaberHolderHolo",
			"m_lightsaberHolderStandard", "m_partsHolderHolo", 4, "m_partsHolderStandard", 4);

		l_loc.m_texts = l_c.GetComponentsInChildren<TextLocalize>(true);
		Cursor l_cursor = Add<Cursor>("Cursor", l_c);
		Set(l_cursor, "m_cam", l_cam.GetComponent<Camera>(), "m_rtCursorPanelCanvas", l_c, "m_rtCursor", Add<Image>("CursorImage", l_c).transform);
	}

	// A rolling credits list with one entry.
	static CreditsController Credits(Transform p_parent) {
		CreditsController l_credits = Add<CreditsController>("Credits", p_parent);
		Transform l_list = Make("List", l_credits.transform).transform;
		Text l_last = Label("Credits", l_list, "Entry");
		Set(l_credits, "m_rtCredits", l_list, "m_rtLastEntry", l_last.transform);
		return l_credits;
	}
}
