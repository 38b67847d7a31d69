/*
 * Drives the crystal cave through the test host and checks what a win or a loss leaves behind.
 * EnterCave must come first in each test: it starts the game screen, starts the headset stream,
 * sets one meditation reading and presses the cave's menu entry. After that, TestGame.Do moves
 * time on and changes the reading, and the asserts read the cave, the player and the save data
 * from their singletons. Both tests end by checking that the engine logged no errors.
 */
using UnityEngine;
using Xunit;

// The crystal cave from the game screen's menu, on meditation readings (Padawan: walk 30, focus 30,
// float 40, pull 50).
public class CaveTests
{
	static void EnterCave(int p_meditation)
	{
		TestGame.Start("GameScreen");
		UnityThinkGear.StartStream(); // as the device check screen left it
		TestGame.Do("signal 0", "wait 3", "meditation " + p_meditation, "press CallbacksManagerMainScreen.ActCrystalCave");
	}

	[Fact]
	public void CaveGoodMeditationWinsTheCrystal()
	{
		EnterCave(80);
		TestGame.Do("wait 130");
		GameData l_gd = GameData.instance;
		CrystalCave l_cave = CaveManager.instance.GetCrystalCave();
		Assert.Equal(1, l_gd.GetWinCount((int)Minigames.CrystalCave));
		Assert.Equal(l_cave.GetChosenCrystalColor(), l_gd.GetLightsaberColor());
		Assert.True(MainScreenController.Instance.IsEndOfGame());
		Assert.Equal(Minigames.LightsaberParts, l_gd.currentMinigame);
		Assert.Empty(UnityEngine.StandIn.Engine.Errors);
	}

	[Fact]
	public void CavePoorMeditationHoldsTheWalkAndSendsTheCrystalBack()
	{
		EnterCave(20);
		TestGame.Do("wait 35");
		Vector3 l_at = CavePlayerController.Instance.transform.position;
		TestGame.Do("wait 10");
		// Meditation 20 is under the walk level of 30, so the player has not moved over these ten
		// seconds.
		Assert.Equal(l_at, CavePlayerController.Instance.transform.position);

		// Walk in and draw the crystal, then let the mind wander.
		TestGame.Do("meditation 80");
		// Steps one second at a time until the cave exists and its progress is at most 0.8. It
		// gives up after 120 seconds, so the asserts still run if that never happens.
		for (int l_i = 0; l_i < 120 && (CaveManager.instance.GetCrystalCave() == null
			|| CaveManager.instance.GetCrystalCave().GetProgress() > 0.8f); l_i++)
			TestGame.Do("wait 1");
		TestGame.Do("meditation 20", "wait 2");
		CrystalCave l_cave = CaveManager.instance.GetCrystalCave();
		float l_distance = l_cave.GetDistanceToGoal();
		TestGame.Do("wait 60");
		// Back at meditation 20, the distance to the goal grows, the drawn crystal stays white and
		// no win is recorded.
		Assert.True(l_cave.GetDistanceToGoal() > l_distance);
		Assert.Equal((int)CaveCrystalColor.White, l_cave.GetChosenCrystalComponent().m_crystalColorIndex);
		Assert.Equal(0, GameData.instance.GetWinCount((int)Minigames.CrystalCave));
		Assert.False(MainScreenController.Instance.IsEndOfGame());
		Assert.Empty(UnityEngine.StandIn.Engine.Errors);
	}
}
