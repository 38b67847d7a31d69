using UnityEngine;

/// <summary>Brings the lightsaber parts minigame in under its "LightsaberParts-Container" object
/// (made by MainScreenController), passes touches to it and takes it down again in ExitScreen.</summary>
public class LightSaberPartsScreenLoader : TouchHandler
{

	void Awake()
	{
		MainScreenController.Instance.SetLoadingAlpha(0f);
		Instantiate(Resources.Load("Minigames/LightsaberParts"), transform);
	}

	/// <summary>A tap skips the intro once this minigame has been played before.</summary>
	public override void TapToSelect()
	{
		LightsaberPartsManager l_game = LightsaberPartsManager.instance;
		if (l_game != null && l_game.bIsIntroPlaying && !GameData.instance.isFirstPlayMinigame())
		{
			l_game.cancelIntro();
		}
	}

	/// <summary>Puts out the holo projection that the carrousel lit.</summary>
	public override void ExitScreen()
	{
		HoloProjectionEffect.instance.deactivate();
	}
}
