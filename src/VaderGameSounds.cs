/// <summary>
/// Gameplay clip indices of the Vader minigame's SoundManager. Indices 0-5 and 12 are played by
/// number (ignition, background, hum, defender clips, intro, end).
/// </summary>
public enum VaderGameSounds
{
	BoxThrowing = 6,
	Clash,
	SaberLoop,
	Buzz,
	VaderWin,
	VaderLose
}
