using UnityEngine;

/// <summary>Brings the Dagobah minigame in under its "Dagobah-Container" object (made by
/// MainScreenController), passes touches to it and takes it down again in ExitScreen.</summary>
public class DagobahScreenLoader : TouchHandler
{

	void Awake()
	{
		Instantiate(Resources.Load("Minigames/Dagobah"), transform);
		MainScreenController.Instance.SetLoadingAlpha(0f);
	}

	/// <summary>A tap skips the intro once this minigame has been played before.</summary>
	public override void TapToSelect()
	{
		XWingController l_xwing = XWingController.instance;
		if (l_xwing != null && l_xwing.bIsIntroPlaying && !GameData.instance.isFirstPlayMinigame())
		{
			l_xwing.cancelIntro();
		}
	}

	/// <summary>Puts back the cameras and light as the minigame's own end does.</summary>
	public override void ExitScreen()
	{
		CamerasController.Instance.SetToInitPos();
		FindObjectOfType<Light>().intensity = 1f;
	}
}
