using UnityEngine;

/// <summary>Brings the Emperor minigame in under its "Emperor-Container" object (made by
/// MainScreenController), passes touches to it and takes it down again in ExitScreen.</summary>
public class EmperorScreenLoader : TouchHandler
{

	void Awake()
	{
		MainScreenController.Instance.SetLoadingAlpha(0f);
		Instantiate(Resources.Load("Minigames/Emperor"), transform);
		HoloMirrorCombiner.instance.SelectRenderingForMinigame(Minigames.Emperor);
	}

	/// <summary>A tap skips the intro once this minigame has been played before.</summary>
	public override void TapToSelect()
	{
		EmperorController l_game = EmperorController.instance;
		if (l_game != null && l_game.bIsIntroPlaying && !GameData.instance.isFirstPlayMinigame())
		{
			l_game.cancelIntro();
		}
	}

	/// <summary>Stops the minigame's sounds and hides the health bar.</summary>
	public override void ExitScreen()
	{
		SoundManager.instance.StopAllSFX();
		SoundManager.instance.StopBGMSources();
		UIController.Instance.ToggleHealthUI(false);
	}
}
