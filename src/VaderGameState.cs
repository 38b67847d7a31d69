/// <summary>
/// Game phases Deflect, Return, PreLightsaber and Lightsaber, plus the Win and Lose outcomes.
/// </summary>
public enum VaderGameState
{
    Deflect,
    Return,
    PreLightsaber,
    Lightsaber,
    Win,
    Lose
}
