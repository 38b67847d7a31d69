using UnityEngine;

/// <summary>Brings the droid army minigame in under its "DroidArmy-Container" object (made by
/// MainScreenController), passes touches to it and takes it down again in ExitScreen.</summary>
public class DroidArmyScreenLoader : TouchHandler
{

	void Awake()
	{
		Instantiate(Resources.Load("Minigames/DroidArmy"), transform);
		MainScreenController.Instance.SetLoadingAlpha(0f);
		UIController.Instance.ToggleHealthUI(true);
	}

	/// <summary>A tap skips the intro once this minigame has been played before.</summary>
	public override void TapToSelect()
	{
		DroidMinigameController l_game = DroidMinigameController.instance;
		if (l_game != null && l_game.bIsIntroPlaying && !GameData.instance.isFirstPlayMinigame())
		{
			l_game.cancelIntro();
		}
	}

	/// <summary>Undoes what the minigame changed outside itself when it is left before its own end.</summary>
	public override void ExitScreen()
	{
		UIController.Instance.ToggleHealthUI(false);
		HoloMirrorCombiner.instance.SetRedColor(1f);
		Physics.gravity = new Vector3(0, -9.81f, 0);
		FindObjectOfType<Light>().intensity = 1f;
	}
}
