/// <summary>
/// Crystal colours; the values index Constants.CRYSTAL_COLORS.
/// </summary>
public enum CaveCrystalColor
{
	White
}
