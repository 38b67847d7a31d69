/// <summary>
/// Integer-backed screen identifiers, covering the splash, loading, settings and menu screens and
/// each minigame screen.
/// </summary>
public enum ActiveScreen :int 
{
	SplashScreen,
	LoadingScreen,
	SettingsScreen,
	UserSelectScreen,
	MainMenuScreen,
	MiniGameSelectScreen,
	MiniGameTrainingBall1Screen,
	MiniGameTrainingBall2Screen,
	MiniGameTrainingBall3Screen,
	MiniGameCaveScreen,
	MiniGameDagobahScreen,
	MiniGameDroidArmyScreen
}
