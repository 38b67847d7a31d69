using Xunit;

// The droid army and Dagobah minigames, started from the game screen's menu on Padawan.
public class DroidTests
{
	// Starts the minigame as its menu entry does (the menu stops taking touches once an entry is tapped).
	static void Start(string p_act, int p_attention)
	{
		TestGame.Start("GameScreen");
		TestGame.Do("signal 0", "attention " + p_attention, "wait 2", "press CallbacksManagerMainScreen." + p_act,
			"press MainScreenController.RemoveTouchInput");
	}

	[Fact]
	public void DroidArmyLostOnPoorFocusThenRetriedAndWon()
	{
		Start("ActDroidArmy", 20);
		TestGame.Do("wait 150");
		Assert.True(MainScreenController.Instance.IsEndOfGame());
		Assert.Equal(0, GameData.instance.GetWinCountForDifficulty(Minigames.DroidArmy, DifficultySetting.Padawan));
		Assert.Equal(100, DroidPlayerStats.instance.playerHealth);
		Assert.Equal(0, DroidMinigameController.instance.currentWave);
		// Retry: the game carries on from its checkpoint, now with a focused player.
		TestGame.Do("tap", "attention 80", "wait 60");
		Assert.Equal(1, GameData.instance.GetWinCountForDifficulty(Minigames.DroidArmy, DifficultySetting.Padawan));
		Assert.True(MainScreenController.Instance.IsEndOfGame());
		Assert.Equal(Minigames.Dagobah, GameData.instance.currentMinigame);
		Assert.Empty(UnityEngine.StandIn.Engine.Errors);
	}

	[Fact]
	public void DagobahRaisedByFocusAndWon()
	{
		Start("ActDagobah", 80);
		TestGame.Do("wait 150");
		Assert.Equal(Minigames.Dagobah, GameData.instance.GetCurrentProgress());
		Assert.Equal(1, GameData.instance.GetWinCountForDifficulty(Minigames.Dagobah, DifficultySetting.Padawan));
		Assert.True(MainScreenController.Instance.IsEndOfGame());
		Assert.Equal(Minigames.Vader, GameData.instance.currentMinigame);
		Assert.Empty(UnityEngine.StandIn.Engine.Errors);
	}
}
