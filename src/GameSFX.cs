/// <summary>
/// SoundManager alternate (synchronised) SFX sources by index.
/// </summary>
public enum GameSFX
{
	SYNC3 = 3
}
