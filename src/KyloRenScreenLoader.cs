using UnityEngine;

/// <summary>
/// Brings the Kylo Ren minigame in under its "KyloRen-Container" object (made by
/// MainScreenController) and takes it down again in ExitScreen. Touches do nothing in this
/// minigame.
/// </summary>
public class KyloRenScreenLoader : TouchHandler
{
	GameObject m_minigame;

	void Awake()
	{
		HoloMirrorCombiner.instance.SelectRenderingForMinigame(Minigames.KyloRen);
		m_minigame = (GameObject)Instantiate(Resources.Load("Minigames/KyloRen"), transform);
	}

	/// <summary>
	/// Stops the minigame's looping wind and hum sounds, unflips the screen and puts back the
	/// cameras that the minigame moved.
	/// </summary>
	public override void ExitScreen()
	{
		SoundManager.instance.StopAllSFX();
		HoloMirrorCombiner.instance.ReverseFragScreen(false);
		CamerasController.Instance.SetToInitPos();
		HoloMirrorCombiner.instance.ResetSideCamerasPosition();
	}
}
