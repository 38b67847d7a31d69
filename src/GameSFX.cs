/// <summary>
/// SoundManager alternate (synchronised) SFX sources by index.
/// </summary>
public enum GameSFX
{
	SYNC0,
	SYNC1,
	SYNC2,
	SYNC3
}
