/*
 * Checks which device-check panel shows for the headset's state, and one rule of minigame
 * progress. The headset test turns wobble off so readings change only when a command sets them,
 * and restarts on the same save folder to play a returning install.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	static float Alpha(string p_panel) { return GameObject.Find(p_panel).GetComponent<CanvasGroup>().alpha; }

	[Fact]
	public void DeviceCheckFollowsTheHeadset()
	{
		TestGame.Start();
		// Wobble off: held readings stand still, so with no signal sent the headset reads as
		// absent.
		ThinkGearDevice.Wobble = 0;
		TestGame.Do("wait 7");
		Assert.Equal(1f, Alpha("NoHeadsetConnectedPanel"));

		// First connection of a new install: the setup guide; later starts: the connected panel.
		TestGame.Do("signal 0", "attention 40", "wait 1", "attention 55", "wait 2");
		Assert.Equal(1f, Alpha("SetupPanel"));
		TestGame.Start(p_keepData: true);
		ThinkGearDevice.Wobble = 0;
		// The attention value changes again within 3 s each time, so the still readings never read
		// as off before the check.
		TestGame.Do("signal 0", "attention 40", "wait 1", "attention 55", "wait 1", "attention 50", "wait 3", "attention 45", "wait 2");
		Assert.Equal(1f, Alpha("HeadsetConnectedPanel"));
		Assert.Equal(0f, Alpha("NoHeadsetConnectedPanel"));

		// Readings that stop changing for 3 s: the headset counts as off again.
		TestGame.Do("wait 5");
		Assert.True(ThinkGearData.Instance.bIsTurnedOff);
		Assert.Equal(1f, Alpha("NoHeadsetConnectedPanel"));
		Assert.Empty(UnityEngine.StandIn.Engine.Errors);
	}
}

public class ProgressRulesTests
{
	[Fact]
	public void ReplayingAnEarlierMinigameKeepsLaterOnesPlayed()
	{
		TestGame.Start("GameScreen");
		GameData.instance.currentMinigame = Minigames.DroidArmy;
		GameData.instance.setFirstPlayMinigame();
		GameData.instance.currentMinigame = Minigames.TrainingRemote1;
		GameData.instance.setFirstPlayMinigame();
		GameData.instance.currentMinigame = Minigames.DroidArmy;
		Assert.False(GameData.instance.isFirstPlayMinigame());
	}
}
