using UnityEngine;

/// <summary>
/// Brings the BB8 minigame in under its "BB8-Container" object (made by MainScreenController) and
/// takes it down again in ExitScreen. Touches do nothing in this minigame.
/// </summary>
public class BB8ScreenLoader : TouchHandler
{

	void Awake()
	{
		MainScreenController.Instance.SetLoadingAlpha(0f);
		// The rendering leaves the screen black; the scene fades in.
		HoloMirrorCombiner.instance.SelectRenderingForMinigame(Minigames.BB8);
		UIController.Instance.FadeScreenToColor(Color.clear, 2f);
		Instantiate(Resources.Load("Minigames/BB8"), transform);
	}

	/// <summary>
	/// Stops a droid sound that may still be playing.
	/// </summary>
	public override void ExitScreen()
	{
		SoundManager.instance.StopAllSFX();
	}
}
