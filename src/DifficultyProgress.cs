/// <summary>
/// Progress milestones, compared with GameData.GetCurrentProgress() (the last minigame won).
/// </summary>
public static class DifficultyProgress
{
	// The cave is won: the player owns a crystal.
	public const Minigames Awakened = Minigames.CrystalCave;
	// The parts are chosen: the lightsaber can be shown whole.
	public const Minigames FinalSwingUnlocked = Minigames.LightsaberParts;
}
