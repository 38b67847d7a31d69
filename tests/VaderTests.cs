using System.Linq;
using Xunit;

// The Vader duel and the Emperor minigame, started from the game screen's menu by a player who has
// come that far.
public class VaderTests
{
	static GameData Data { get { return GameData.instance; } }

	// From the title screen to the game screen, the menu turned to the given entry (0 = first).
	static void ToMenuEntry(DifficultySetting p_difficulty, Minigames p_progress, int p_entry)
	{
		TestGame.Start("TitleScreen");
		TestGame.Do("signal 0", "press GameData.SetPlayerProfile 1", "press GameData.SetDifficultySetting " + p_difficulty,
			"press GameData.Debug_SetCurrentProgress " + p_progress, "wait 5", "tap", "wait 8");
		TestGame.Do(Enumerable.Repeat("swipe left", p_entry).ToArray());
	}

	[Fact]
	public void VaderDuelIsLostWithoutFocusThenWonWithIt()
	{
		ToMenuEntry(DifficultySetting.JediKnight, Minigames.Dagobah, 9);
		string l_out = TestGame.Do("attention 20", "tap", "wait 100", "show");
		Assert.Contains("Retry", l_out);
		Assert.Equal(0, Data.GetWinCountForDifficulty(Minigames.Vader, DifficultySetting.JediKnight));

		l_out = TestGame.Do("attention 80", "tap", "wait 200", "show");
		Assert.Contains("JEDI KNIGHT TRAINING COMPLETE", l_out);
		Assert.Equal(1, Data.GetWinCountForDifficulty(Minigames.Vader, DifficultySetting.JediKnight));
		Assert.Equal(Minigames.Emperor, Data.currentMinigame);
		Assert.Empty(UnityEngine.StandIn.Engine.Errors);
	}

	[Fact]
	public void EmperorIsLostWithoutFocusThenWonByBlockingNineShots()
	{
		ToMenuEntry(DifficultySetting.JediMaster, Minigames.Vader, 10);
		string l_out = TestGame.Do("attention 20", "tap", "wait 300", "show");
		Assert.Contains("Challenge failed", l_out);
		// The fallen player's blade went out and back down to its start pose.
		EmperorDefenderLightsaber l_blade = UnityEngine.Object.FindObjectOfType<EmperorDefenderLightsaber>();
		Assert.True(UnityEngine.Vector3.Distance(l_blade.m_startPosition, l_blade.transform.localPosition) < 0.1f);

		l_out = TestGame.Do("attention 85", "tap", "wait 330", "show");
		Assert.Contains("Challenge complete!", l_out);
		Assert.Equal(1, Data.GetWinCountForDifficulty(Minigames.Emperor, DifficultySetting.JediMaster));
		// The first win of the last main minigame is progress and an unlock.
		Assert.Equal(Minigames.Emperor, Data.GetCurrentProgress());
		Assert.True(Data.unlockedMinigame);
		Assert.Empty(UnityEngine.StandIn.Engine.Errors);
	}
}
