using UnityEngine;

/// <summary>Brings the crystal cave minigame in under its "LightsaberCrystal-Container" object (made by
/// MainScreenController), passes touches to it and takes it down again in ExitScreen.</summary>
public class CaveScreenLoader : TouchHandler
{
	public static CaveScreenLoader Instance;

	void Awake()
	{
		Instance = this;
		MainScreenController.Instance.SetLoadingAlpha(0f);
		HoloMirrorCombiner.instance.SelectRenderingForMinigame(Minigames.CrystalCave);
		UIController.Instance.FadeScreenToColor(Color.clear, 2f);
		Instantiate(Resources.Load("Minigames/CrystalCave"), transform);
	}

	/// <summary>The parent of the cave's forks and end caves.</summary>
	public Transform GetTransform()
	{
		return transform;
	}

	/// <summary>True once the cave's end has begun.</summary>
	public bool IsLevelDone()
	{
		return MainScreenController.Instance.IsAtEndOfMinigame();
	}

	/// <summary>A tap skips the intro once this minigame has been played before.</summary>
	public override void TapToSelect()
	{
		if (CameraController.instance.bIsIntroPlaying && !GameData.instance.isFirstPlayMinigame())
			CameraController.instance.cancelIntro();
	}

	public override void ExitScreen()
	{
		// The camera rig hangs under the player's look pivot: take it back before the cave goes.
		CamerasController.Instance.SetToInitPos();
		SoundManager.instance.StopAllSFX();
		SoundManager.instance.StopBGMSources();
	}
}
