/// <summary>
/// Profile slot indices, compared with GameData.GetPlayerProfile(). Slot 0 is the guest, a new
/// player with no saved file.
/// </summary>
public static class PlayerProfile
{
	public const int New = 0;
}
