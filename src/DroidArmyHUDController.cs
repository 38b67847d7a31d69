using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Update health gauge on the player's HUD
/// </summary>
public class DroidArmyHUDController : MonoBehaviour {

	#region VARIABLES
	
	public static DroidArmyHUDController instance;

	Canvas m_hudCanvas;
	Image m_healthGauge;

	#endregion

	void Awake () {

		// Make this script a singleton
		if (instance) {
			// Destroy only takes effect at the end of the frame, so a duplicate returns here and
			// leaves instance on the first.
			Destroy(this.gameObject);
			return;
		}
		instance = this;

		// Setup all variables
		m_hudCanvas = GetComponent<Canvas> ();
		m_healthGauge = transform.Find ("HealthGauge").GetComponent<Image>();

		// Setup canvas for HUD 3D
		m_hudCanvas.worldCamera = CamerasController.Instance.GetUICamera();
	}

	public void updateHealthGauge() {
		// Health 0..100 maps to an x scale of 0..-1, so full health gives -1 and half health -0.5;
		// the negative sign mirrors the gauge, and y and z are kept as set in the prefab.
		m_healthGauge.rectTransform.localScale = new Vector3 (-(float)DroidPlayerStats.instance.playerHealth / 100, m_healthGauge.rectTransform.localScale.y, m_healthGauge.rectTransform.localScale.z);
	}
}
