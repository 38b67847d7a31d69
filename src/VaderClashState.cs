/// <summary>
/// Clash states from REST, set explicitly to zero, through CLASHING to losing or winning.
/// </summary>
public enum VaderClashState
{
    REST = 0,
    CLASHING,
    CLASH_LOSE,
    CLASH_WIN
}
