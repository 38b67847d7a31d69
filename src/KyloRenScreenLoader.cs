using UnityEngine;

/// <summary>
/// Brings the Kylo Ren minigame in under its "KyloRen-Container" object (made by
/// MainScreenController) and takes it down again in ExitScreen. Touches do nothing in this
/// minigame.
/// </summary>
public class KyloRenScreenLoader : TouchHandler
{
	Color m_camerasBGColor;

	void Awake()
	{
		m_camerasBGColor = CamerasController.Instance.GetFrontCamera().backgroundColor;
		MainScreenController.Instance.SetLoadingAlpha(0f);
		// The rendering leaves the screen black; the scene fades in.
		HoloMirrorCombiner.instance.SelectRenderingForMinigame(Minigames.KyloRen);
		UIController.Instance.FadeScreenToColor(Color.clear, 2f);
		Instantiate(Resources.Load("Minigames/KyloRen"), transform);
	}

	/// <summary>
	/// Stops the minigame's looping wind and hum sounds, unflips the screen and puts back the
	/// cameras that the minigame moved and coloured.
	/// </summary>
	public override void ExitScreen()
	{
		SoundManager.instance.StopAllSFX();
		HoloMirrorCombiner.instance.ReverseFragScreen(false);
		CamerasController.Instance.SetToInitPos();
		HoloMirrorCombiner.instance.ResetSideCamerasPosition();
		HoloMirrorCombiner.instance.SetHoloCamerasBGColor(m_camerasBGColor);
	}
}
