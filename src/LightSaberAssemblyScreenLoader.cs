using UnityEngine;

/// <summary>Brings the lightsaber assembly minigame in under its "LightsaberAssembly-Container"
/// object (made by MainScreenController) and passes touches to it; the container's end takes
/// everything the minigame made.</summary>
public class LightSaberAssemblyScreenLoader : TouchHandler
{
	void Awake()
	{
		MainScreenController.Instance.SetLoadingAlpha(0f);
		Instantiate(Resources.Load("Minigames/LightsaberAssembly"), transform);
	}

	/// <summary>A tap skips the intro once this minigame has been played before.</summary>
	public override void TapToSelect()
	{
		LightSaberAssembly l_game = LightSaberAssembly.instance;
		if (l_game != null && l_game.bIsIntroPlaying && !GameData.instance.isFirstPlayMinigame())
		{
			l_game.cancelIntro();
		}
	}
}
