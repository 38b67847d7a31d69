using UnityEngine.StandIn;
using Xunit;

// The lightsaber parts carrousel and the lightsaber assembly, started from the game screen's menu.
public class SaberTests
{
	// The game screen, a steady reading, then the menu entry's button.
	static void Play(string p_act)
	{
		TestGame.Start("GameScreen");
		TestGame.Do("signal 0", "attention 70", "wait 3", "press CallbacksManagerMainScreen." + p_act);
	}

	[Fact]
	public void PartsFocusChoosesFourUpgradesAndWins()
	{
		Play("ActLightsaberParts");
		TestGame.Do("wait 110");
		// Held above 60 all along, every row picks one of its upgrade parts (4 and 5 in the host).
		Assert.All(GameData.instance.GetLightsaberParts(), p_part => Assert.InRange(p_part, 4, 5));
		Assert.Equal(1, GameData.instance.GetWinCount((int)Minigames.LightsaberParts));
		Assert.True(MainScreenController.Instance.IsEndOfGame());
		Assert.Equal(Minigames.LightsaberAssembly, GameData.instance.currentMinigame);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PartsFocusBelowTheUpgradeLevelChoosesPlainParts()
	{
		Play("ActLightsaberParts");
		TestGame.Do("attention 50", "wait 110");
		Assert.All(GameData.instance.GetLightsaberParts(), p_part => Assert.InRange(p_part, 0, 3));
		Assert.Equal(1, GameData.instance.GetWinCount((int)Minigames.LightsaberParts));
	}

	[Fact]
	public void AssemblyFocusLiftsAssemblesAndIgnites()
	{
		Play("ActLightsaberAssembly");
		GameData.instance.SetLightsaberCrystal(0, 2);
		// A dip 16 s into the 25 s lift starts it over: no win yet where any steady run has won.
		TestGame.Do("wait 42", "attention 20", "wait 2", "attention 70", "wait 50");
		Assert.Equal(0, GameData.instance.GetWinCount((int)Minigames.LightsaberAssembly));
		TestGame.Do("wait 40");
		Assert.Equal(1, GameData.instance.GetWinCount((int)Minigames.LightsaberAssembly));
		Assert.Equal(ParticlesLightsaber.BladeColor.Green, UnityEngine.Object.FindObjectOfType<ParticlesLightsaber>().m_bladeColor);
		Assert.True(MainScreenController.Instance.IsEndOfGame());
		Assert.Equal(Minigames.DroidArmy, GameData.instance.currentMinigame);
		Assert.Empty(Engine.Errors);
	}
}
