/// <summary>
/// Three droid kinds, in this order: B1_DROID, B2_SUPER and DROIDEKA.
/// </summary>
public enum DroidType
{
    B1_DROID,
    B2_SUPER,
    DROIDEKA
}
