/// <summary>
/// Integer-backed difficulty levels, from Padawan at zero to JediMaster at two.
/// </summary>
public enum DifficultySetting : int
{
    Padawan,
    JediKnight,
    JediMaster
}
