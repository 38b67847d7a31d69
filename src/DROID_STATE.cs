/// <summary>
/// Droid states: DELAY, READY, AIM, FIRE, DOWN, VICTORY and AIMLESS_FIRE.
/// </summary>
public enum DROID_STATE
{
    DELAY,
    READY,
    AIM,
    FIRE,
    DOWN,
    VICTORY,
    AIMLESS_FIRE
};
