using UnityEngine;

/// <summary>
/// Game-wide tuning values. Mindwave values are on the headset's 0-100 scale. Arrays "per
/// difficulty" are indexed by (int)DifficultySetting, arrays "per droid" by (int)DroidType.
/// </summary>
public static class Constants
{
	// Language codes in Language enum order; each names a file under Resources/Localization.
	public static readonly string[] LANGUAGE_CODES = { "en", "fr", "es" };

	public const string PLAYERPREFSKEY_FIRST_TIME_OPENED = "FIRST_TIME_OPENED";
	// The profile index is appended.
	public const string PLAYERPREFSKEY_FIRST_PLAY_MINIGAME = "FIRST_PLAY_MINIGAME_";

	public static bool HAS_MINDWAVE = false;

	// Headset signal: 0 live, 1 poor, 2 none.
	public static readonly Color[] SIGNAL_COLORS = {
		new Color(0.2f, 0.9f, 0.3f, 1f),
		new Color(1f, 0.75f, 0.1f, 1f),
		new Color(0.9f, 0.15f, 0.15f, 1f)
	};

	public static readonly Color FONT_COLOR = new Color(0.286f, 0.835f, 0.933f, 1f);
	public static readonly Color FONT_UNSELECTED = new Color(0.16f, 0.47f, 0.53f, 1f);
	public static readonly Color FONT_DISABLED = new Color(0.078f, 0.255f, 0.286f, 1f);

	public static readonly Color HOLO_COLOR = new Color(0.35f, 0.75f, 1f, 1f);
	public static readonly Color HOLO_RING_COLOR = new Color(0.3f, 0.9f, 1f, 1f);
	public static readonly Color VADER_COLOR = new Color(1f, 0.1f, 0.05f, 1f);
	public static readonly Color EMPEROR_COLOR = new Color(0.55f, 0.35f, 1f, 1f);
	public static readonly Color DAGOBAH_COLOR = new Color(0.45f, 0.7f, 0.35f, 1f);
	public static readonly Color KYLOREN_COLOR = new Color(1f, 0.25f, 0.1f, 1f);
	public static readonly Color KYLOREN_CAMERA_BG_COLOR = new Color(0.02f, 0.03f, 0.06f, 1f);

	// Indexed by CaveCrystalColor and by the saved lightsaber colour. Index 0 is the neutral white;
	// 1-4 match ParticlesLightsaber.BladeColor (Blue, Green, White, Purple). The cave draws from
	// 1-2 on Padawan, 1-3 on Jedi Knight and 1-4 on Jedi Master.
	public static readonly Color[] CRYSTAL_COLORS = {
		new Color(1f, 1f, 1f, 1f),
		new Color(0.2f, 0.45f, 1f, 1f),
		new Color(0.2f, 1f, 0.3f, 1f),
		new Color(0.8f, 0.85f, 0.9f, 1f),
		new Color(0.65f, 0.25f, 1f, 1f)
	};

	public static readonly string[] KYLOREN_ANIM_STRUGGLE = { "Struggle1", "Struggle2", "Struggle3" };

	// Per difficulty: attention needed (the clash check adds 20 on top, so at most 80).
	public static readonly int[] VADER_MINDWAVE_BASE = { 40, 50, 60 };
	public static readonly int[] DAGOBAH_MINDWAVE_BASE = { 40, 50, 60 };
	public static readonly int[] ASSEMBLY_MINDWAVE_BASE = { 40, 50, 60 };
	public static readonly int[] PARTS_MINDWAVE_BASE = { 40, 50, 60 };

	// Per difficulty, crystal cave meditation: walk, then focus on, free, and draw the crystal.
	public static readonly int[] CAVE_MINDWAVE_BASE = { 30, 40, 50 };
	public static readonly int[] CAVE_FOCUS_THRESHOLD = { 30, 40, 50 };
	public static readonly int[] CAVE_FLOAT_THRESHOLD = { 40, 50, 60 };
	public static readonly int[] CAVE_MOVE_THRESHOLD = { 50, 60, 70 };

	// Per difficulty: training remote 2 pass points to win (15 a ring).
	public static readonly int[] TR2_GOAL_COUNT = { 75, 120, 150 };

	// Per difficulty: waves to win (the wave script wins after 3, 6 and 9 waves).
	public static readonly int[] DROID_MAX_WAVES = { 3, 6, 9 };

	// Attention to push droids back, by wave tier (B1, B2, droideka waves).
	public static readonly int[] DROIDARMY_ATN_PUSH = { 40, 50, 60 };

	// Per DroidType (B1_DROID, B2_SUPER, DROIDEKA).
	public static readonly int[] DROIDARMY_DAMAGE = { 10, 15, 20 };
	public static readonly int[] DROIDARMY_ATN_DEFLECT = { 40, 50, 60 };
	public static readonly int[] DROIDARMY_ACURACY = { 50, 65, 80 };
	public static readonly int[] DROIDARMY_HEALTH = { 100, 150, 200 };

	// Harmless shots before a real one: { min, max exclusive }.
	public static readonly int[] DROIDARMY_DUMMYSHOTS_BD = { 1, 4 };
	public static readonly int[] DROIDARMY_DUMMYSHOTS_SBD = { 1, 3 };
	public static readonly int[] DROIDARMY_DUMMYSHOTS_DROIDEKA = { 1, 3 };

	// Scoring actions of the Vader game: deflect, return, lightsaber.
	public static readonly int[] VADER_ACTIONS_COUNT = { 4, 3, 3 };
}
