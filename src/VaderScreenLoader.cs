using UnityEngine;

/// <summary>Brings the Vader duel in under its "Vader-Container" object (made by MainScreenController),
/// passes touches to it and takes it down again in ExitScreen.</summary>
public class VaderScreenLoader : TouchHandler
{
	public static VaderScreenLoader Instance;

	void Awake()
	{
		MainScreenController.Instance.SetLoadingAlpha(0f);
		Instance = this;
		Instantiate(Resources.Load("Minigames/Vader"), transform);
		HoloMirrorCombiner.instance.SelectRenderingForMinigame(Minigames.Vader);
	}

	/// <summary>The duel is over for the player while the end-of-game screen shows.</summary>
	public bool IsLevelDone()
	{
		return MainScreenController.Instance.IsEndOfGame();
	}

	/// <summary>A tap skips the intro once this minigame has been played before.</summary>
	public override void TapToSelect()
	{
		VaderGameController l_game = VaderGameController.Instance;
		if (l_game != null && l_game.bIsIntroPlaying && !GameData.instance.isFirstPlayMinigame())
		{
			l_game.cancelIntro();
		}
	}

	/// <summary>Stops the duel's sounds and puts back the health bar and the side cameras that
	/// Vader's moves pulled along.</summary>
	public override void ExitScreen()
	{
		SoundManager.instance.StopAllSFX();
		SoundManager.instance.StopBGMSources();
		UIController.Instance.ToggleHealthUI(false);
		HoloMirrorCombiner.instance.ResetSideCamerasPosition();
	}
}
