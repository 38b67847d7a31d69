using UnityEngine;

/// <summary>Brings the training remote minigame in under its container object (made by
/// MainScreenController), passes touches to it and takes it down again in ExitScreen. One prefab
/// serves the four stages: GameData's current minigame picks the rules.</summary>
public class GameScreenLoader : TouchHandler
{

	void Awake()
	{
		MainScreenController.Instance.SetLoadingAlpha(0f);
		Instantiate(Resources.Load("Minigames/TrainingRemote"), transform);
		BallMinigameManager.instance.setMinigame(GameData.instance.currentMinigame);
		// SelectRenderingForMinigame (in setMinigame) leaves the screen black; the ball fades in.
		UIController.Instance.FadeScreenToColor(Color.clear, 2f);
	}

	/// <summary>A tap skips the intro once this stage has been played before.</summary>
	public override void TapToSelect()
	{
		if (BallMinigameManager.instance.bIsIntroPlaying && !GameData.instance.isFirstPlayMinigame())
		{
			BallMinigameManager.instance.cancelIntro();
		}
	}

	/// <summary>The tutorial hides the scene's holo projection; it comes back for the menu.</summary>
	public override void ExitScreen()
	{
		HoloProjectionEffect.instance.gameObject.SetActive(true);
	}
}
