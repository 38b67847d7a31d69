/// <summary>
/// Enums shared by the training remote minigames.
/// </summary>
public static class MinigameConstants
{
	public enum Difficulty { EASY, MEDIUM, HARD }

	// Values index HoloRing's x positions: RIGHT 10, LEFT -10.
	public enum FieldSide { RIGHT, LEFT }
}
